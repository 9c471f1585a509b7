using Syncfusion.ListView.XForms;
using SyneTro.Responses;
using SyneTro.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    public partial class NetTradeView : ContentView
    {
        /// <summary>
        /// Called by the constructor after InitializeComponent, since searchBar and TradesView are
        /// created there and would still be null before it.
        /// </summary>
        private void ApplyBindings()
        {
            // Bindings use property names only, so they resolve against whatever BindingContext
            // this view inherits from its parent.
            searchBar.SetBinding(SearchBar.SearchCommandProperty, nameof(NetTradeViewModel.SearchCommand));
            TradesView.SetBinding(SfListView.ItemsSourceProperty, nameof(NetTradeViewModel.NetTrades));
        }
    }
}
