/*
 * Hosts a trade view that is built lazily and, each time the page appears, either loads it or
 * refreshes the loaded one. All state lives on the VertexAppManager.Instance singleton: DataBuffer
 * holds the position and order lists, TradeViewModel holds the labels and selection, and
 * ReloadTrade chooses between refreshing and reloading. A refresh clears selections and labels on
 * the UI thread, then reprices every net trade and position on a background task. LoadPage does a
 * similar reset without repricing and also collapses both information boxes.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
namespace SyneTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TradesLazyViewPage : ContentPage
    {
        public TradesLazyViewPage()
        {
            InitializeComponent();
            
        }

        protected override void OnAppearing()
        {
            // Without a DataBuffer there is nothing to show, so the view is neither loaded nor
            // refreshed.
            if (VertexAppManager.Instance.DataBuffer is null)
            {
                return;
            }

            // A pending ReloadTrade sends control to the else branch, which reloads the view even
            // when it is already loaded.
            if (lazyView.IsLoaded && !VertexAppManager.Instance.ReloadTrade)
            {
                VertexAppManager.Instance.TradeViewModel.SelectUnselectText = Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("SelectAll");
                VertexAppManager.Instance.TradeViewModel.OrdersSelectUnselectText = Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.GetValue("UnselectAll");
                // Clearing every check flag matches the "SelectAll" label just set, so no earlier
                // selection carries over to this visit.
                VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach(x => x.isChecked = false);
                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.ForEach(x => x.isChecked = false);
                var view = lazyView.Content as TradeView;
                // Each box ends up visible, but only after passing through a hidden state.
                view.informationBox1.IsVisible = false;
                view.informationBox1.IsVisible = true;
                view.informationBox2.IsVisible = false;
                view.informationBox2.IsVisible = true;
                VertexAppManager.Instance.TradeViewModel.IsTradeListEmpty = VertexAppManager.Instance.TradeViewModel.Positions.Count == 0;
                view.informationBox1.BindingContext = view.informationBox1.BindingContext;
                // With fixing disabled, a selection left on index 2 is moved back to index 0.
                if (VertexAppManager.Instance.TradeViewModel.IsFixingEnabled == false)
                {
                    if (VertexAppManager.Instance.TradeViewModel.selectedIndex == 2)
                    {
                        VertexAppManager.Instance.TradeViewModel.selectedIndex = 0;
                    }
                }
                // The repricing runs on a worker thread, and OnAppearing returns without waiting
                // for it; ReloadTrade is cleared inside that task.
                Task.Run(() =>
                {
                    VertexAppManager.Instance.ReloadTrade = false;

                    VertexAppManager.Instance.DataBuffer.NetTradeBuffer.ForEach((pos) =>
                    {

                        // A BuySell of -1 is priced against the ask with spread and 1 against the
                        // bid with spread; any other value leaves the entry unchanged. For
                        // example, an open price shown as "1.1000" with an ask shown as "1.1005"
                        // gives "1.1000-->1.1005".
                        if (pos.BuySell == -1)
                        {
                            pos.ProfitLoss = pos.PosSymbol.DealProfit(pos.OpenPrice, pos.PosSymbol.AskWithSpread, pos.Amount, pos.BuySell, pos.Interest, pos.CloseCommission, true);
                            pos.FormattedCurrrentPrice = pos.PosSymbol.FormattedAskWithSpread;
                            pos.FormattedOpenAndCurrent = pos.FormattedOpenPrice + "-->" + pos.FormattedCurrrentPrice;
                        }
                        else if (pos.BuySell == 1)
                        {
                            pos.ProfitLoss = pos.PosSymbol.DealProfit(pos.OpenPrice, pos.PosSymbol.BidWithSpread, pos.Amount, pos.BuySell, pos.Interest, pos.CloseCommission, true);
                            pos.FormattedCurrrentPrice = pos.PosSymbol.FormattedBidWithSpread;
                            pos.FormattedOpenAndCurrent = pos.FormattedOpenPrice + "-->" + pos.FormattedCurrrentPrice;

                        }

                    });

                    // The same repricing rule is applied to the positions list that the view's
                    // checkboxes use.
                    VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach((pos) =>
                    {

                        if (pos.BuySell == -1)
                        {
                            pos.ProfitLoss = pos.PosSymbol.DealProfit(pos.OpenPrice, pos.PosSymbol.AskWithSpread, pos.Amount, pos.BuySell, pos.Interest, pos.CloseCommission, true);
                            pos.FormattedCurrrentPrice = pos.PosSymbol.FormattedAskWithSpread;
                            pos.FormattedOpenAndCurrent = pos.FormattedOpenPrice + "-->" + pos.FormattedCurrrentPrice;
                        }
                        else if (pos.BuySell == 1)
                        {
                            pos.ProfitLoss = pos.PosSymbol.DealProfit(pos.OpenPrice, pos.PosSymbol.BidWithSpread, pos.Amount, pos.BuySell, pos.Interest, pos.CloseCommission, true);
                            pos.FormattedCurrrentPrice = pos.PosSymbol.FormattedBidWithSpread;
                            pos.FormattedOpenAndCurrent = pos.FormattedOpenPrice + "-->" + pos.FormattedCurrrentPrice;
                        }
                    });


                });
            }
            else
            {
                // LoadViewAsync is not awaited, so the page can appear before its content exists.
                lazyView.LoadViewAsync();
            }
        }

        /// <summary>
        /// Unlike OnAppearing, this does not check DataBuffer for null, so a loaded view needs a
        /// DataBuffer here.
        /// </summary>
        public void LoadPage()
        {
            if (lazyView.IsLoaded)
            {
                VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach(x => x.isChecked = false);
                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.ForEach(x => x.isChecked = false);
                var view = lazyView.Content as TradeView;
                view.informationBox1.IsVisible = false;
                view.informationBox1.IsVisible = true;
                view.informationBox2.IsVisible = false;
                view.informationBox2.IsVisible = true;
                // Collapsing both expanders is the one step that OnAppearing does not do.
                view.informationBox1.MainExpander.IsExpanded = false;
                view.informationBox2.MainExpander.IsExpanded = false;
                view.informationBox1.BindingContext = view.informationBox1.BindingContext;
            }
            else
            {
                lazyView.LoadViewAsync();
            }
        }

        /// <summary>
        /// This is null until the lazy view has loaded or if its content is not a TradeView.
        /// </summary>
        public TradeView TradeView => lazyView.Content as TradeView;
    }
}
