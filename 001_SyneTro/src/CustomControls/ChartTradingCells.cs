/*
 * A XAML-defined view whose constructor loads its markup; the property-change override only passes
 * each change on to the base class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PancakeView;
using SyneTro.Converters;
using Syncfusion.SfNumericUpDown.XForms;

namespace SyneTro.CustomControls
{
    public partial class ChartTradingCells : ContentView
    {
        public ChartTradingCells()
        {
            // This must run before any named child element is used, since those elements are
            // created while the XAML loads.
            InitializeComponent();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }
    }
}
