/*
 * Backs a net-trade list: it exposes the shared net-trade buffer, filters the page's list by
 * symbol name, and turns a tapped row into an action sheet. Choosing close sends every open
 * position on that symbol and side in one request built from comma-joined fields. Choosing hedge
 * compares the row with the opposite-side net entry and offers one market order for the
 * difference. Choosing delivery either requests delivery items or opens a cart page. State is
 * shared through VertexAppManager.Instance's data buffer and client service, and NetTradePage must
 * be assigned before a search runs because ExecuteSearch reads it without a null check.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmHelpers.Commands;
using SyneTro.Responses;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ViewModels
{
    public class NetTradeViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the last query passed to SearchCommand; FilterSearch reads it on every filter
        /// refresh, so it must be set before RefreshFilter is called.
        /// </summary>
        string searchText;
        bool _isListEmpty;

        /// <summary>
        /// Assigned from inside the assembly; ExecuteSearch reaches the list's data source through
        /// it.
        /// </summary>
        public NetTradeView NetTradePage { get; internal set; }
        /// <summary>
        /// Reads NetTradeBuffer from the shared data buffer on every access instead of storing it
        /// in a field.
        /// </summary>
        public ObservableCollection<OpenPosition> NetTrades { get => VertexAppManager.Instance.DataBuffer.NetTradeBuffer; }

        /// <summary>
        /// Set once at construction from the unfiltered buffer, and afterwards only by
        /// ExecuteSearch from the filtered display count.
        /// </summary>
        public bool IsListEmpty
        {
            get { return _isListEmpty; }
            set { SetProperty(ref _isListEmpty, value); }
        }

        public System.Windows.Input.ICommand ShowDetailsCommand { get; }
        public System.Windows.Input.ICommand SearchCommand { get; }

        public NetTradeViewModel()
        {
            // The command parameter is cast to string in ExecuteSearch, so a non-string argument
            // throws there; null is accepted.
            SearchCommand = new MvvmHelpers.Commands.Command((obj) => ExecuteSearch(obj));
            // Wraps the asynchronous ShowDetails so a tapped row opens the action sheet.
            ShowDetailsCommand = new MvvmHelpers.Commands.Command<OpenPosition>(async (OpenPosition position) => await ShowDetails(position));
            IsListEmpty = NetTrades.Count == 0;
        }

        void ExecuteSearch(object obj)
        {
            this.searchText = (string)obj;
            if (NetTradePage.TradeListDataSource != null)
            {
                // The filter is reassigned on every search and then refreshed, so the displayed
                // items always reflect the current searchText. Example: the query "eur" over
                // EURUSD and GBPUSD leaves one row, so IsListEmpty becomes false.
                this.NetTradePage.TradeListDataSource.Filter = this.FilterSearch;
                this.NetTradePage.TradeListDataSource.RefreshFilter();
                IsListEmpty = NetTradePage.TradeListDataSource.DisplayItems.Count == 0;
            }
        }

        /// <summary>
        /// Case-insensitive substring match on SymbolName; for example, "usd" matches "EURUSD",
        /// while a null or empty query keeps every row.
        /// </summary>
        private bool FilterSearch(object obj)
        {
            if (string.IsNullOrEmpty(searchText))
                return true;
            else if ((obj as OpenPosition).SymbolName.IndexOf(this.searchText, StringComparison.OrdinalIgnoreCase) >= 0)
                return true;
            return false;
        }

        /// <summary>
        /// Collects each position in PositionsBuffer with the given symbol id and side, and builds
        /// parallel comma-separated lists. Entry i of every list describes the same position, and
        /// the lists go to CloseSelectedOrders in a single call.
        /// </summary>
        void CloseSelected(long symID, int buySell)
        {
            try
            {
                string refAsk = "";
                string refBid = "";
                string allIds = "";
                string allAmounts = "";
                string allSymbolIds = "";
                string allPrices = "";
                string allRefAsks = "";
                string allRefBids = "";
                string allLastTimes = "";
                decimal allAmt = 0;
                bool isMaxAmountExceeded = false;
                MWSymbol refSymbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer[symID];
                // ToList iterates over a snapshot, so changes to the buffer during the loop cannot
                // break the enumeration.
                foreach (var item in VertexAppManager.Instance.DataBuffer.PositionsBuffer.ToList())
                {
                    if (item.SymbolId == symID && item.BuySell == buySell)
                    {
                        // The running total is checked against each matching position's
                        // MaxAmountPerDeal, and the loop stops at the first excess. Example:
                        // amounts 3 then 4 with a maximum of 5 give 3, which is kept, then 7,
                        // which is flagged; one id is already collected, so the InvalidAmount
                        // branch runs and nothing is sent.
                        allAmt += item.Amount;
                        if (allAmt > item.PosSymbol.MaxAmountPerDeal)
                        {
                            isMaxAmountExceeded = true;
                            break;
                        }
                        // The first match starts each list without a leading comma; later matches
                        // append ",value".
                        if (allIds == "")
                        {
                            allIds = item.Id.ToString();
                            allAmounts = item.Amount.ToString();
                            allSymbolIds = item.SymbolId.ToString();
                            allPrices = item.CurrentPrice.ToString();
                            // A symbol without a reference symbol contributes "1" to both
                            // reference lists, so those lists keep one entry per position.
                            if (item.PosSymbol.ReferenceSymbol == null)
                            {
                                allRefAsks = "1";
                                allRefBids = "1";
                            }
                            else
                            {
                                allRefAsks = item.PosSymbol.ReferenceSymbol.AskWithSpread.ToString();
                                allRefBids = item.PosSymbol.ReferenceSymbol.BidWithSpread.ToString();
                            }
                            allLastTimes = item.PosSymbol.LastQuoteTime;
                        }
                        else
                        {
                            allIds = allIds + "," + item.Id.ToString();
                            allAmounts = allAmounts + "," + item.Amount.ToString();
                            allSymbolIds = allSymbolIds + "," + item.SymbolId.ToString();
                            allPrices = allPrices + "," + item.CurrentPrice.ToString();
                            if (item.PosSymbol.ReferenceSymbol == null)
                            {
                                refAsk = "1";
                                refBid = "1";
                            }
                            else
                            {
                                refAsk = item.PosSymbol.ReferenceSymbol.AskWithSpread.ToString();
                                refBid = item.PosSymbol.ReferenceSymbol.BidWithSpread.ToString();
                            }
                            // Reference prices and quote times are appended in the same step as
                            // ids and amounts, which keeps all lists the same length.
                            allRefAsks = allRefAsks + "," + refAsk;
                            allRefBids = allRefBids + "," + refBid;
                            allLastTimes = allLastTimes + "," + item.PosSymbol.LastQuoteTime;
                        }

                    }
                }
                // allIds is empty when nothing matched, and also when the very first match alone
                // exceeds its maximum, because the break happens before its id is added; both
                // cases end in the NoPositions message.
                if (allIds != "")
                {
                    if (isMaxAmountExceeded)
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"), true);
                        App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                        return;
                    }
                    VertexAppManager.Instance.ClientService.CloseSelectedOrders(allIds, allSymbolIds, allPrices, allRefAsks, allAmounts, allLastTimes, "", allRefBids);
                }
                else
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoPositions"), true);
                    App.SaveInJournal($"No positions for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }
            }
            catch (Exception e)
            {
                // Failures are passed to TrackError and not rethrown, so the caller's dialog flow
                // ends quietly.
                VertexAppManager.Instance.TrackError(e);
            }
        }

        private void HedgeNetPos(OpenPosition NetTrade)
        {
            decimal aSellTotal = 0, aBuyTotal = 0; int BuySell = -1; decimal diffAmt = 0;
            // Looks up the opposite-side net entry by "symbolId,side" with the side negated.
            // Example: SymbolId 12 and BuySell 1 give the key "12,-1".
            var fNetTrade = VertexAppManager.Instance.DataBuffer.GetNetTradePosition($"{NetTrade.SymbolId},{(NetTrade.BuySell * -1) + ""}");
            if (NetTrade != null)
            {
                // Side 1 fills aSellTotal and any other side fills aBuyTotal; the opposite entry
                // below fills the other total.
                if (NetTrade.BuySell == 1)
                {
                    aSellTotal = NetTrade.Amount;
                }
                else
                    aBuyTotal = NetTrade.Amount;
            }
            if (fNetTrade != null)
            {
                if (fNetTrade.BuySell == 1)
                {
                    aSellTotal = fNetTrade.Amount;
                }
                else
                    aBuyTotal = fNetTrade.Amount;
            }
            // The larger total decides the order side, and the difference is the amount. Example:
            // a row of 10 on side 1 against 4 on the other side gives aSellTotal 10 and aBuyTotal
            // 4, so a side -1 order for 6. Equal totals only show the AllPositionsHedged alert.
            if (aSellTotal > aBuyTotal)
            {
                BuySell = -1;
                diffAmt = aSellTotal - aBuyTotal;
            }
            else if (aSellTotal < aBuyTotal)
            {
                BuySell = 1;
                diffAmt = aBuyTotal - aSellTotal;
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    UserDialogs.Instance.Alert(LocalizationResourceManager.Current.GetValue("AllPositionsHedged"), LocalizationResourceManager.Current.GetValue("Alert"), LocalizationResourceManager.Current.GetValue("OK"));
                });
                return;
            }
            // The confirmation and order placement run on the main thread, after the totals have
            // been computed on the caller's thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                ConfirmConfig config = new ConfirmConfig();
                config.SetMessage($"{LocalizationResourceManager.Current.GetValue("HedgeRemNetPos")} [{LocalizationResourceManager.Current.GetValue("Amount")}: {Math.Abs(diffAmt)}]");
                config.SetCancelText(LocalizationResourceManager.Current.GetValue("Cancel"));
                config.SetOkText(LocalizationResourceManager.Current.GetValue("Yes"));
                if (await UserDialogs.Instance.ConfirmAsync(config))
                {
                    // The symbol is matched by name ignoring case, so the order uses the buffer's
                    // symbol id and prices.
                    var sym = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Name.ToUpper() == NetTrade.SymbolName.ToUpper());
                    // Margin accounts use FreeMargin plus FloatingPL; other accounts use Balance
                    // plus Credit minus NetProfit.
                    decimal freeMargin = VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount ? VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin + VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL :
                    VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit - VertexAppManager.Instance.DataBuffer.AccountSummary.NetProfit;

                    if (BuySell == -1)
                    {
                        // The hedge goes out as one order, so its amount is checked against the
                        // symbol's MaxAmountPerDeal before sending; side -1 uses BidWithSpread and
                        // side 1 uses AskWithSpread.
                        if (diffAmt > sym.MaxAmountPerDeal)
                        {
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"), true);
                            App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                        }
                        else
                            VertexAppManager.Instance.ClientService.newSellOrder(sym.Id, -1, Math.Abs(diffAmt), sym.BidWithSpread, freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, sym.LastQuoteTime, "", "", "", 0, -1, "", "");
                    }
                    else
                    {
                        if (diffAmt > sym.MaxAmountPerDeal)
                        {
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"), true);
                            App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                        }
                        else
                            VertexAppManager.Instance.ClientService.NewBuyOrder(sym.Id, 1, Math.Abs(diffAmt), sym.AskWithSpread, freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, sym.LastQuoteTime, "", "", "", 0, -1, "", "");
                    }
                }
            });
        }

        /// <summary>
        /// Delivery is offered only for delivery symbols on side 1, and CloseSelected is left out
        /// when the selected server has DisableCloseAll set.
        /// </summary>
        async Task ShowDetails(OpenPosition position)
        {
            string[] actionsheetOps;
            if (position.PosSymbol.IsDelivery && position.BuySell == 1)
            {
                if (VertexAppManager.Instance.SelectedServer.DisableCloseAll)
                    actionsheetOps = new string[2] { LocalizationResourceManager.Current.GetValue("HedgeNetPositions"), LocalizationResourceManager.Current.GetValue("Delivery") };
                else
                    actionsheetOps = new string[3] { LocalizationResourceManager.Current.GetValue("CloseSelected"), LocalizationResourceManager.Current.GetValue("HedgeNetPositions"), LocalizationResourceManager.Current.GetValue("Delivery") };
            }
            else if (VertexAppManager.Instance.SelectedServer.DisableCloseAll)
                actionsheetOps = new string[1] { LocalizationResourceManager.Current.GetValue("HedgeNetPositions") };
            else
                actionsheetOps = new string[2] { LocalizationResourceManager.Current.GetValue("CloseSelected"), LocalizationResourceManager.Current.GetValue("HedgeNetPositions") };

            // The sheet title is the localized side label, the formatted amount and the symbol
            // name.
            string actionResult = await UserDialogs.Instance.ActionSheetAsync($"{(position.BuySell == 1 ? LocalizationResourceManager.Current.GetValue("BUY") : LocalizationResourceManager.Current.GetValue("SELL"))} {position.FormattedAmount} {position.SymbolName}", LocalizationResourceManager.Current.GetValue("Cancel"), null, null, actionsheetOps);
            // The choice is identified by comparing it with freshly localized strings, so it must
            // match the text used to build the sheet; Cancel matches none of them and does
            // nothing.
            if (LocalizationResourceManager.Current.GetValue("CloseSelected") == actionResult)
            {
                // Without a client service, the close option returns without showing anything.
                if (VertexAppManager.Instance.ClientService == null) return;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    ConfirmConfig config = new ConfirmConfig();
                    config.SetMessage($"{LocalizationResourceManager.Current.GetValue("CloseNetTrade")}{(position.BuySell == 1 ? LocalizationResourceManager.Current.GetValue("BUY") : LocalizationResourceManager.Current.GetValue("SELL"))} {position.SymbolName}");
                    config.SetCancelText(LocalizationResourceManager.Current.GetValue("Cancel"));
                    config.SetOkText(LocalizationResourceManager.Current.GetValue("Yes"));
                    if (await UserDialogs.Instance.ConfirmAsync(config))
                    {
                        CloseSelected(position.SymbolId, position.BuySell);
                    }
                });
            }
            else if (LocalizationResourceManager.Current.GetValue("HedgeNetPositions") == actionResult)
            {
                if (VertexAppManager.Instance.ClientService == null) return;
                HedgeNetPos(position);
            }
            else if (LocalizationResourceManager.Current.GetValue("Delivery") == actionResult)
            {
                // The new delivery flow stores the position in the shared buffer and clears
                // isFixing before requesting the symbol's delivery items.
                if (VertexAppManager.Instance.SelectedServer.isNewDelivery)
                {
                    VertexAppManager.Instance.DataBuffer.isFixing = false;
                    VertexAppManager.Instance.DataBuffer.DeliveryOrder = position;
                    VertexAppManager.Instance.ClientService.GetSymbolDeliveryItems(position.SymbolId);
                }
                else
                {
                    // Otherwise a cart page for the position is pushed without animation.
                    await VertexAppManager.Instance.Navigation.PushAsync(new CartPage(position), false);
                }
            }
        }

        /// <summary>
        /// Left with an empty body, so callbacks routed to this view model have no effect.
        /// </summary>
        public override void OnCallBack()
        {
        }
    }
}
