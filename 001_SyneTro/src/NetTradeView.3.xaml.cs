using Syncfusion.ListView.XForms;
using SyneTro.InteractionServices.PopUpServices;
using SyneTro.LazyViews.EditPositionView;
using SyneTro.Responses;
using SyneTro.Services.CommandService;
using SyneTro.Services.Dependency.IToastMessage;
using SyneTro.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NetTradeView : ContentView
    {
        public NetTradeView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, since searchBar and TradesView are created there
            // and would still be null before it.
            ApplyBindings();
        }

        private void ApplyBindings()
        {
            // Bindings use property names only, so they resolve against whatever BindingContext
            // this view inherits from its parent.
            searchBar.SetBinding(SearchBar.SearchCommandProperty, nameof(NetTradeViewModel.SearchCommand));
            TradesView.SetBinding(SfListView.ItemsSourceProperty, nameof(NetTradeViewModel.NetTrades));
        }
    }
}
