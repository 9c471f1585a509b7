/*
 * Builds the market view with no arguments, loading only its XAML-defined layout.
 */
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyneTro.CustomControls;
using Syncfusion.XForms.EffectsView;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SyneTro.Views.AddTradesPage
{
    public partial class MarketView : ContentView
    {
        public MarketView()
        {
            // Loads the XAML markup; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
