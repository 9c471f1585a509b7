/*
 * Displays XAML-built content whose bindings resolve against the AddTradesViewModel passed to the
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views.AddTradesPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarketView : ContentView
    {
        AddTradesViewModel ViewModel;

        public MarketView(AddTradesViewModel viewModel)
        {
            InitializeComponent();
            // Child elements created by InitializeComponent inherit this context for their
            // bindings.
            BindingContext = viewModel;
            ViewModel = viewModel;
        }
    }
}
