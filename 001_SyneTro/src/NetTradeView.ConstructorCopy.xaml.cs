/*
 * A Xamarin.Forms content view whose constructor only loads its compiled XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Converters;
using Syncfusion.ListView.XForms;
using Syncfusion.Licensing;
using Syncfusion.XForms.TextInputLayout;
using SyneTro.ViewModels;

namespace SyneTro 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetTradeView : ContentView
    {
        public NetTradeView()
        {
            // Creates the XAML elements; named ones are null until this runs.
            InitializeComponent();
        }
    }
}
