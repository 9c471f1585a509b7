/*
 * Drives a trading screen over three shared lists, open positions, pending orders and fixed
 * orders, which it reads straight from VertexAppManager.Instance.DataBuffer instead of keeping
 * copies. Commands built in the constructor open action sheets, and the localized label the user
 * picks selects a call on VertexAppManager.Instance.ClientService, such as closing, hedging,
 * doubling, inverting, cancelling or requesting delivery items. Bulk actions read isChecked flags
 * or profit signs on buffer items and send parallel comma-separated lists in one request. Search
 * commands store a query in a field and install a filter predicate on the trade page's data
 * sources.
 */
using Acr.UserDialogs;
using FFImageLoading;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfNavigationDrawer.XForms;
using Syncfusion.XForms.ComboBox;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VFXConnections;
using SyneTro.Responses;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyneTro.ViewModels
{
    /// <summary>
    /// Each property here with a backing field is set through the base's SetProperty helper.
    /// IsLoading, which the amount checks clear on failure, is not declared in this class and comes
    /// from BaseViewModel. State that must outlive a single call, such as the shared edit pages,
    /// the delivery targets and the list of ids being inverted, is kept on
    /// VertexAppManager.Instance rather than in this object, so a new instance of this view model
    /// sees the same pages and buffers.
    /// </summary>
    public class TradeViewModel1111 : BaseViewModel
    {
        /// <summary>
        /// Holds the button text returned by the most recent action sheet. ShowFixedDetails,
        /// ShowOrderDetails and ShowDetails each overwrite it right after their await and compare
        /// it straight away, so its value only matters between those two steps and nothing else in
        /// the class reads it.
        /// </summary>
        string Result;
        /// <summary>
        /// Scratch values used by the three bulk close methods when they append the second and
        /// later positions; the first position writes the local strings directly. After a bulk
        /// close they hold the reference ask of the last appended position, or "1" when that symbol
        /// has no reference symbol. They are plain auto properties, so writing them raises no
        /// change notification.
        /// </summary>
        public string TemprefAskPrices { get; private set; }
        /// <summary>
        /// Bid-side twin of TemprefAskPrices, written at the same points with the reference
        /// symbol's BidWithSpread, so the two always come from the same position.
        /// </summary>
        public string TemprefBidPrices { get; private set; }
        /// <summary>
        /// Starts as the localized SelectAll text. Within this class it is only ever written back
        /// to that same text, by CloseSelected: after the close request is sent, after the
        /// no-selection toast, or when every symbol group fails its max-per-deal check.
        /// SelectAllCommand does not touch it.
        /// </summary>
        private string _selectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
        public string SelectUnselectText
        {
            get
            {
                return _selectUnselectText;
            }

            set
            {
                SetProperty(ref _selectUnselectText, value);
            }
        }
        private long _selectedIndex;
        public long selectedIndex
        {
            get
            {
                return _selectedIndex;
            }

            set
            {
                SetProperty(ref _selectedIndex, value);
            }
        }
        /// <summary>
        /// Starts as the localized SelectAll text and is reset to it by CancelSelected each time a
        /// limit or a stop cancel request goes out. OrderSelectAllCommand flips IsAllOrdersSelected
        /// but leaves this text unchanged.
        /// </summary>
        private string _ordersSelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
        public string OrdersSelectUnselectText
        {
            get
            {
                return _ordersSelectUnselectText;
            }

            set
            {
                SetProperty(ref _ordersSelectUnselectText, value);
            }
        }

        /// <summary>
        /// Each read goes to the shared buffer, so this view model holds no list of its own, and
        /// items that other code adds to or removes from the collection reach bound views through
        /// its collection-changed events.
        /// </summary>
        public ObservableCollection<OpenPosition> Positions => VertexAppManager.Instance.DataBuffer.PositionsBuffer;
        /// <summary>
        /// Plain English text rather than a localized value, and nothing in this class changes it
        /// after construction.
        /// </summary>
        private string _closeButtonText = "Close Selected";
        public string CloseButtonText
        {
            get
            {
                return _closeButtonText;
            }

            set
            {
                SetProperty(ref _closeButtonText, value);
            }
        }
        /// <summary>
        /// Pending orders come from the same shared buffer that CancelSelected walks, so the check
        /// marks set through the list and by OrderSelectAllCommand are exactly the ones the cancel
        /// reads.
        /// </summary>
        public ObservableCollection<PendingOrder> PendingOrders => VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer;

        /// <summary>
        /// Fixed orders are only shown, searched through FilterFixed and opened through
        /// ShowFixedDetails; no bulk action in this class walks this list.
        /// </summary>
        public ObservableCollection<FixedOrder> FixedOrders => VertexAppManager.Instance.DataBuffer.FixedOrdersBuffer;

        /// <summary>
        /// Computed on each read with no backing field, so no change notification is raised from
        /// here when the selected server or its DisableCloseAll flag changes; a binding only picks
        /// up a new value when it reads the property again.
        /// </summary>
        public bool EnableCloseAll
        {
            get
            {
                // With no server selected, close-all stays enabled.
                if (VertexAppManager.Instance.SelectedServer == null)
                {
                    return true;
                }

                // With a server present, close-all is allowed exactly when DisableCloseAll is
                // false. ShowDetails reads the same server flag to decide whether the profitable
                // and unprofitable close-all entries appear in the sheet.
                return !VertexAppManager.Instance.SelectedServer.DisableCloseAll;
            }
        }
        public OperationResult.Result<long, string> Res1 { get; private set; }
        /// <summary>
        /// Set at construction from the raw pending-order count and afterwards only by
        /// ExecuteOrderSearch, from the filtered view after a refresh. Orders added to or removed
        /// from the buffer between searches do not update it from this class.
        /// </summary>
        private bool _isOrderListEmpty;
        public bool IsOrderListEmpty
        {
            get
            {
                return _isOrderListEmpty;
            }

            set
            {
                SetProperty(ref _isOrderListEmpty, value);
            }
        }

        /// <summary>
        /// Written once in the constructor from the selected server's isNewDelivery flag.
        /// ShowDetails reads that same server flag directly when it chooses between the
        /// delivery-item request and the cart page, so the two stay in line as long as the server
        /// is not changed.
        /// </summary>
        private bool _isFixingEnabled;
        public bool IsFixingEnabled
        {
            get
            {
                return _isFixingEnabled;
            }

            set
            {
                SetProperty(ref _isFixingEnabled, value);
                // The segment control shows a third tab only when fixing is enabled.
                if (value == true)
                {
                    SegmantItemsCount = 3;
                }
                else
                {
                    SegmantItemsCount = 2;
                }
            }
        }


        /// <summary>
        /// Only the IsFixingEnabled setter writes this, so after construction it holds 3 or 2; it
        /// sits at the default 0 only until that first write in the constructor.
        /// </summary>
        private int _segmantItemsCount;
        public int SegmantItemsCount
        {
            get
            {
                return _segmantItemsCount;
            }

            set
            {
                SetProperty(ref _segmantItemsCount, value);
            }
        }

        /// <summary>
        /// Only SelectAllCommand writes this flag, once per call. Toggling single positions with
        /// SelectItemAsync, or the unchecking that CloseSelected does for positions that fail its
        /// checks, leaves it as it was.
        /// </summary>
        private bool _IsAllPosSelected;
        public bool IsAllPosSelected
        {
            get
            {
                return _IsAllPosSelected;
            }

            set
            {

                SetProperty(ref _IsAllPosSelected, value);

            }
        }
        /// <summary>
        /// Written only by OrderSelectAllCommand. CancelSelected leaves both this flag and the
        /// orders' check marks as they were after it sends its requests.
        /// </summary>
        private bool _IsAllOrdersSelected;
        public bool IsAllOrdersSelected
        {
            get
            {
                return _IsAllOrdersSelected;
            }

            set
            {
                SetProperty(ref _IsAllOrdersSelected, value);
            }
        }

        /// <summary>
        /// Set at construction from the raw position count and afterwards only after a trade search
        /// refreshes the filter, so positions opened or closed between searches do not update it
        /// from this class.
        /// </summary>
        private bool _isTradeListEmpty;
        public bool IsTradeListEmpty
        {
            get
            {
                return _isTradeListEmpty;
            }

            set
            {

                SetProperty(ref _isTradeListEmpty, value);
            }
        }

        public ICommand TradeSearchCommand { get; private set; }
        public ICommand ShowFixedDetailsCommand { get; private set; }
        public ICommand OrderSearchCommand { get; private set; }
        /// <summary>
        /// Every command except SelectItemCommand and OrdersSelectAll is created once here; those
        /// two build a fresh Command on each get. The empty-list flags are set last, from the
        /// unfiltered counts, because no search query exists yet and every item is visible.
        /// </summary>
        public TradeViewModel1111()
        {
            // Command runs this async lambda without awaiting it: Execute returns at the first
            // await inside ShowFixedDetails, and the chosen action is carried out later, when the
            // sheet closes.
            ShowFixedDetailsCommand = new Command<FixedOrder>(async (FixedOrder order) => await ShowFixedDetails(order));
            // A null parameter is stored as the query just like text; FilterTrades treats null and
            // empty alike and lets every row through.
            TradeSearchCommand = new Command<string>((string query) =>
            {
                ExecuteTradeSearch(query);
            });
            OrderSearchCommand = new Command<string>((string query) =>
            {
                ExecuteOrderSearch(query);
            });
            FixedSearchCommand = new Command<string>((string query) =>
            {
                ExecuteFixedSearch(query);
            });
            // SelectedServer is read here without a null check, so it has to be set before this
            // view model is created.
            IsFixingEnabled = VertexAppManager.Instance.SelectedServer.isNewDelivery;
            SelectAll = new Command(SelectAllCommand);
            // The double and inverse commands call their methods directly, so they skip both the
            // action sheet and the ClientService null check that ShowDetails performs before
            // making the same calls.
            DoublePositionCommand = new Command<OpenPosition>((OpenPosition position) => { DoublePosition(position); });
            InversePositionsCommand = new Command<OpenPosition>((OpenPosition position) => { InversePosition(position); });
            CloseSelectedCommand = new Command(CloseSelected);
            CancelSelectedCommand = new Command(CancelSelected);
            // The details commands are async lambdas like the fixed-order one; each opens an
            // action sheet for the tapped item, and the command returns before the user has
            // chosen.
            ShowDetailsCommand = new Command<OpenPosition>(async (OpenPosition pos1111) => await ShowDetails(pos1111));
            ShowOrderDetailsCommand = new Command<PendingOrder>(async (PendingOrder order) => await ShowOrderDetails(order));
            IsOrderListEmpty = PendingOrders.Count == 0;
            IsTradeListEmpty = Positions.Count == 0;
        }
        /// <summary>
        /// A new Command is built on every read of this property, so each binding gets its own
        /// instance.
        /// </summary>
        public ICommand SelectItemCommand
        {
            get { return new Command<OpenPosition>(SelectItemAsync); }
        }

        /// <summary>
        /// Toggles the check mark on one position. The bulk close reads these flags later.
        /// </summary>
        public void SelectItemAsync(OpenPosition OpenPosition)
        {
            // Flips only this one item's flag. IsAllPosSelected and SelectUnselectText are left
            // alone, and no request is sent; the flag only matters when CloseSelected later reads
            // it.
            OpenPosition.isChecked = !OpenPosition.isChecked;
        }
        /// <summary>
        /// Only fixed orders whose symbol allows delivery offer a menu. For any other order, the
        /// tap does nothing.
        /// </summary>
        async Task ShowFixedDetails(FixedOrder order)
        {
            if (order.OrderSymbol.IsDelivery == false)
            {
                return;
            }
            // The sheet offers a single option. Its cancel label is the fixed English "Cancel",
            // unlike the localized cancel text used by the other two sheets, and picking it leaves
            // Result unequal to "Delivery", so the method ends without doing anything.
            Result = await UserDialogs.Instance.ActionSheetAsync(order.SymbolName, "Cancel", null, null, new[] { "Delivery" });
            if (Result == "Delivery")
            {
                // Delivery needs a live client service. Without one, the choice is dropped
                // quietly.
                if (VertexAppManager.Instance.ClientService == null)
                    return;
                // The order is stored and isFixing is set before the delivery items are requested.
                // That way whatever handles the reply can tell a fixed-order delivery from a
                // position delivery, which sets isFixing to false.
                VertexAppManager.Instance.DataBuffer.DeliveryFixedOrder = order;
                VertexAppManager.Instance.DataBuffer.isFixing = true;
                // Nothing here waits for the reply. If a position delivery is started from
                // ShowDetails before the reply arrives, that path sets isFixing back to false and
                // overwrites the marker set just above.
                VertexAppManager.Instance.ClientService.GetSymbolDeliveryItems(order.Symbol);

            }
        }

        /// <summary>
        /// The base's callback hook is a no-op for this view model.
        /// </summary>
        public override void OnCallBack()
        {

        }
        #region Filter Handler
        /// <summary>
        /// Latest trade query, read by FilterTrades on every refresh. It is stored even when the
        /// data source does not exist yet, but the filter is attached to a source only by a later
        /// ExecuteTradeSearch call that finds one.
        /// </summary>
        string tradesearch;
        /// <summary>
        /// Stores the query for FilterTrades, re-applies the filter, and updates the empty-list
        /// flag from the items left visible. If the page's data source is not created yet, only the
        /// query is kept.
        /// </summary>
        private void ExecuteTradeSearch(string query)
        {
            tradesearch = query;
            if (VertexAppManager.Instance.TradePage.TradeListDataSource != null)
            {
                // The same method is attached on every search. RefreshFilter then re-evaluates
                // each item against the new query, and DisplayItems is read only after that, so
                // the empty flag reflects the result of the new query rather than the old one.
                VertexAppManager.Instance.TradePage.TradeListDataSource.Filter = FilterTrades;
                VertexAppManager.Instance.TradePage.TradeListDataSource.RefreshFilter();
                IsTradeListEmpty = (VertexAppManager.Instance.TradePage.TradeListDataSource.DisplayItems.Count == 0);
            }

        }
        string orderSearch;
        /// <summary>
        /// An empty or null query lets every row through. Otherwise a row matches when the query
        /// appears anywhere in the symbol name or the ticket id, ignoring case. For example, "12"
        /// matches ticket 3124 and symbol "EUR12".
        /// </summary>
        private bool FilterTrades(object obj)
        {
            if (string.IsNullOrEmpty(tradesearch))
                return true;
            else
            {
                OpenPosition s = obj as OpenPosition;
                if (s.SymbolName.IndexOf(tradesearch, StringComparison.OrdinalIgnoreCase) >= 0 || s.Id.ToString().IndexOf(tradesearch, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The chosen action is matched against the same localized strings used to build the sheet.
        /// The labels and the comparisons must stay in step. "Go To Market" is offered only for
        /// limit ("LO") orders.
        /// </summary>
        private async Task ShowOrderDetails(PendingOrder order)
        {
            // Labels are fetched on each call, so a language change applies to the next sheet. "Go
            // To Market" is a fixed English literal, so that entry reads the same in every
            // language, and the comparison below matches that literal.
            string ModifyOrder = LocalizationResourceManager.Current.GetValue("ModifyOrder");
            string CancelOrder = LocalizationResourceManager.Current.GetValue("CancelOrder");
            string GoToMarket = "Go To Market";
            string Cancel = LocalizationResourceManager.Current.GetValue("Cancel").ToString();
            // The sheet lists Cancel Order and Modify Order for every order type; only limit
            // orders get the third entry. Market and delivery orders still see both entries and
            // are turned away with a toast after the choice.
            if (order.TransType == "LO")
            {
                Result = await UserDialogs.Instance.ActionSheetAsync(order.OrderDesc, Cancel, null, null, new[] { CancelOrder, ModifyOrder, GoToMarket });
            }
            else
            {
                Result = await UserDialogs.Instance.ActionSheetAsync(order.OrderDesc, Cancel, null, null, new[] { CancelOrder, ModifyOrder });
            }
            // Tapping the sheet's cancel button returns the cancel label itself, which equals none
            // of the three labels compared below, so the method falls through every branch and
            // ends with no action.
            if (Result.Equals(ModifyOrder))
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;
                // Stop ("ST") orders open the manage editor, and limit ("LO") orders open the
                // order editor. Any other type is rejected with a toast. Delivery ("DL") orders
                // get a second, more specific toast.
                if (order.TransType == "ST")
                {
                    // A new ModifyManagePage is created on each choice and not stored anywhere,
                    // unlike the limit-order editor, which is kept on VertexAppManager.
                    await Application.Current.MainPage.Navigation.PushAsync(new ModifyManagePage(order));
                }
                else if (order.TransType == "LO")
                {
                    // Both branches replace the shared ModifyOrderPage with a fresh page for this
                    // order. A page built for an earlier order is never reused.
                    if (VertexAppManager.Instance.ModifyOrderPage == null)
                    {
                        VertexAppManager.Instance.ModifyOrderPage = new ModifyOrderPage(order);
                        await Application.Current.MainPage.Navigation.PushAsync(VertexAppManager.Instance.ModifyOrderPage);
                    }
                    else
                    {
                        VertexAppManager.Instance.ModifyOrderPage = new ModifyOrderPage(order);
                        await Application.Current.MainPage.Navigation.PushAsync(VertexAppManager.Instance.ModifyOrderPage);
                    }
                }
                else
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("EditErrorOnMarketOrder"), true);
                    if (order.TransType == "DL")
                    {

                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("EditErrorOnDeliveryOrder"), true);
                    }
                }
            }
            else if (Result.Equals(CancelOrder))
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;

                // Limit and stop orders are cancelled through separate service calls. Market and
                // delivery orders cannot be cancelled here and only show a toast.
                if (order.TransType == "LO")
                {
                    // The single id is sent as a one-entry list through the same service calls
                    // that CancelSelected uses with comma-joined ids. Nothing here removes the
                    // order from PendingOrders.
                    VertexAppManager.Instance.ClientService.CancelSelectedLimits(order.Id.ToString());
                }
                else if (order.TransType == "ST")
                {
                    VertexAppManager.Instance.ClientService.CancelSelectedManages(order.Id.ToString());
                }
                else
                {
                    if (order.TransType == "DL")
                    {

                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("CancelErrorOnDeliveryOrder"), true);
                    }
                    else
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("CancelErrorOnMarketOrder"), true);
                    }
                }
            }
            else if (Result.Equals(GoToMarket))
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;
                // Going to market cancels the limit order first, then sends a market order for the
                // same symbol, amount and side at the current quote.
                if (order.TransType == "LO")
                {
                    // The cancel and the market order are sent back to back with no await between
                    // them, so the market order is sent without waiting for the cancel to be
                    // confirmed.
                    VertexAppManager.Instance.ClientService.CancelSelectedLimits(order.Id.ToString());
                    #region
                    // This is a temporary position that exists only to carry the order's fields
                    // into GoToMarketCall. It is never added to the positions buffer.
                    OpenPosition pos = new OpenPosition()
                    {
                        SymbolId = order.Symbol,
                        PosSymbol = order.OrderSymbol,
                        Amount = order.Amount,
                        BuySell = (int)order.BuySell,
                    };
                    // BuySell is cast to int for the temporary position, and GoToMarketCall maps 1
                    // or 2 to a buy. The order's OrderSymbol supplies the amount limits and the
                    // quote prices used there.
                    GoToMarketCall(pos);
                    #endregion
                }
            }

        }
        /// <summary>
        /// Sends a market order for pos.Amount. The amount must lie within the symbol's min and max
        /// per deal and be a whole multiple of the minimum. For example, with a minimum of 0.5, the
        /// amount 1.5 passes and 1.2 is rejected.
        /// </summary>
        private void GoToMarketCall(OpenPosition pos)
        {
            // Both failed checks clear IsLoading and show the localized InvalidAmount message.
            // Unlike DoublePosition and InversePosition, this path writes no journal line.
            if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
            {
                IsLoading = false;
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"), true);
                return;
            }
            // decimal.Remainder is exact for decimal values, so a minimum of 0.1 with an amount of
            // 0.3 gives 0 and passes. A MinAmountPerDeal of 0 makes it throw
            // DivideByZeroException, and the exception leaves this method.
            if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != 0)
            {
                IsLoading = false;
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"), true);
                return;
            }
            // Margin accounts use free margin. Other accounts use balance plus credit minus net
            // profit, for example 1000 + 200 - 50 = 1150.
            decimal AvailableBuyingPower;
            // CurrentAccount and AccountSummary are read from the buffer at the moment of sending,
            // so the buying power passed to the service is whatever the buffer last held.
            if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
            {
                AvailableBuyingPower = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin;
            }
            else
            {
                AvailableBuyingPower = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit - VertexAppManager.Instance.DataBuffer.AccountSummary.NetProfit;
            }
            // BuySell 1 or 2 sends a buy. Every other value sends a sell.
            if (pos.BuySell == 1 || pos.BuySell == 2)
                VertexAppManager.Instance.ClientService.NewBuyOrder(pos.SymbolId, 1, pos.Amount, pos.PosSymbol.AskWithSpread, AvailableBuyingPower, VertexAppManager.Instance.DataBuffer.LastTickTime, pos.PosSymbol.LastQuoteTime, "", "", "", 0, -1);
            else
                VertexAppManager.Instance.ClientService.newSellOrder(pos.SymbolId, -1, pos.Amount, pos.PosSymbol.BidWithSpread, AvailableBuyingPower, VertexAppManager.Instance.DataBuffer.LastTickTime, pos.PosSymbol.LastQuoteTime, "", "", "", 0, -1);
        }
        /// <summary>
        /// These commands are assigned once in the constructor and never replaced, so every binding
        /// that reads them gets the same instance.
        /// </summary>
        public ICommand SelectAll { get; private set; }
        public ICommand CloseSelectedCommand { get; private set; }
        public ICommand ShowDetailsCommand { get; private set; }
        public ICommand ShowOrderDetailsCommand { get; private set; }
        public ICommand CancelSelectedCommand { get; private set; }
        public ICommand DoublePositionCommand { get; private set; }
        public ICommand InversePositionsCommand { get; private set; }

        /// <summary>
        /// Builds the action list from three things: whether the symbol allows delivery, whether
        /// the server disables the close-all actions, and whether the symbol is visible. Inverse
        /// and Double are offered only for visible symbols, and the profit and loss close-all
        /// entries only when close-all is enabled.
        /// </summary>
        private async Task ShowDetails(OpenPosition pos)
        {
            // Eight fixed arrays cover the three yes-or-no factors. For example, a visible
            // delivery symbol on a server with close-all enabled gets all nine entries, while a
            // hidden non-delivery symbol with close-all disabled gets four. Delivery, when
            // present, is always the last entry.
            string[] options;
            if (pos.PosSymbol.IsDelivery)
            {
                if (VertexAppManager.Instance.SelectedServer.DisableCloseAll)
                {
                    if (pos.PosSymbol.IsVisible)
                    {

                        options = new[] {
                        LocalizationResourceManager.Current.GetValue("ClosePosition"),
                        LocalizationResourceManager.Current.GetValue("CloseByHedge"),
                        LocalizationResourceManager.Current.GetValue("CloseAllByHedge")+" (" + pos.PosSymbol.Name + ")",
                        LocalizationResourceManager.Current.GetValue("InversePosition"),
                        LocalizationResourceManager.Current.GetValue("DoublePosition"),
                        LocalizationResourceManager.Current.GetValue("ManagePosition"),
                        LocalizationResourceManager.Current.GetValue("Delivery"),
                        };
                    }
                    else
                    {
                        options = new[] {
                        LocalizationResourceManager.Current.GetValue("ClosePosition"),
                        LocalizationResourceManager.Current.GetValue("CloseByHedge"),
                        LocalizationResourceManager.Current.GetValue("CloseAllByHedge")+" (" + pos.PosSymbol.Name + ")",
                        LocalizationResourceManager.Current.GetValue("ManagePosition"),
                        LocalizationResourceManager.Current.GetValue("Delivery"),
                        };
                    }
                }
                else
                {
                    if (pos.PosSymbol.IsVisible)
                    {
                        options = new[] {
                        LocalizationResourceManager.Current.GetValue("ClosePosition"),
                        LocalizationResourceManager.Current.GetValue("CloseByHedge"),
                        LocalizationResourceManager.Current.GetValue("CloseAllByHedge")+" (" + pos.PosSymbol.Name + ")",
                        LocalizationResourceManager.Current.GetValue("CloseAllProfitablePositions"),
                        LocalizationResourceManager.Current.GetValue("CloseAllUnprofitablePositions"),
                        LocalizationResourceManager.Current.GetValue("InversePosition"),
                        LocalizationResourceManager.Current.GetValue("DoublePosition"),
                        LocalizationResourceManager.Current.GetValue("ManagePosition"),
                        LocalizationResourceManager.Current.GetValue("Delivery"),
                        };
                    }
                    else
                    {
                        options = new[] {
                        LocalizationResourceManager.Current.GetValue("ClosePosition"),
                        LocalizationResourceManager.Current.GetValue("CloseByHedge"),
                        LocalizationResourceManager.Current.GetValue("CloseAllByHedge")+" (" + pos.PosSymbol.Name + ")",
                        LocalizationResourceManager.Current.GetValue("CloseAllProfitablePositions"),
                        LocalizationResourceManager.Current.GetValue("CloseAllUnprofitablePositions"),
                        LocalizationResourceManager.Current.GetValue("ManagePosition"),
                        LocalizationResourceManager.Current.GetValue("Delivery"),
                        };
                    }
                }
            }
            else
            {
                if (VertexAppManager.Instance.SelectedServer.DisableCloseAll)
                {
                    if (pos.PosSymbol.IsVisible)
                    {
                        options = new[] {
                        LocalizationResourceManager.Current.GetValue("ClosePosition"),
                        LocalizationResourceManager.Current.GetValue("CloseByHedge"),
                        LocalizationResourceManager.Current.GetValue("CloseAllByHedge")+" (" + pos.PosSymbol.Name + ")",
                        LocalizationResourceManager.Current.GetValue("InversePosition"),
                        LocalizationResourceManager.Current.GetValue("DoublePosition"),
                        LocalizationResourceManager.Current.GetValue("ManagePosition"),
                        };
                    }
                    else
                    {
                        options = new[] {
                        LocalizationResourceManager.Current.GetValue("ClosePosition"),
                        LocalizationResourceManager.Current.GetValue("CloseByHedge"),
                        LocalizationResourceManager.Current.GetValue("CloseAllByHedge")+" (" + pos.PosSymbol.Name + ")",
                        LocalizationResourceManager.Current.GetValue("ManagePosition"),
                        };
                    }
                }
                else
                {

                    if (pos.PosSymbol.IsVisible)
                    {
                        options = new[] {
                        LocalizationResourceManager.Current.GetValue("ClosePosition"),
                        LocalizationResourceManager.Current.GetValue("CloseByHedge"),
                        LocalizationResourceManager.Current.GetValue("CloseAllByHedge")+" (" + pos.PosSymbol.Name + ")",
                        LocalizationResourceManager.Current.GetValue("CloseAllProfitablePositions"),
                        LocalizationResourceManager.Current.GetValue("CloseAllUnprofitablePositions"),
                        LocalizationResourceManager.Current.GetValue("InversePosition"),
                        LocalizationResourceManager.Current.GetValue("DoublePosition"),
                        LocalizationResourceManager.Current.GetValue("ManagePosition"),
                        };
                    }
                    else
                    {
                        options = new[] {
                        LocalizationResourceManager.Current.GetValue("ClosePosition"),
                        LocalizationResourceManager.Current.GetValue("CloseByHedge"),
                        LocalizationResourceManager.Current.GetValue("CloseAllByHedge")+" (" + pos.PosSymbol.Name + ")",
                        LocalizationResourceManager.Current.GetValue("CloseAllProfitablePositions"),
                        LocalizationResourceManager.Current.GetValue("CloseAllUnprofitablePositions"),
                        LocalizationResourceManager.Current.GetValue("ManagePosition"),
                        };
                    }
                }
            }


            // Each branch below compares the result with a localized label. An option whose text
            // matches none of them does nothing.
            Result = await UserDialogs.Instance.ActionSheetAsync(pos.PosDesc, LocalizationResourceManager.Current.GetValue("Cancel"), null, null, options);
            // Labels are fetched again for each comparison rather than reused from the options
            // array, so the resource manager must return the same strings as when the sheet was
            // built, or the choice matches nothing.
            if (LocalizationResourceManager.Current.GetValue("ClosePosition") == Result)
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;
                // One PartialClosePage is shared across calls. On reuse, its view model's position
                // and its fields are refreshed before it is pushed again.
                if (VertexAppManager.Instance.PartialClosePage == null)
                {

                    // The new page is stored on VertexAppManager before it is pushed, so the next
                    // ClosePosition choice takes the reuse branch below instead of building
                    // another page.
                    VertexAppManager.Instance.PartialClosePage = new PartialClosePage(pos);
                    VertexAppManager.Instance.PartialClosePage.FillData(pos);
                    // Pushed with animation through VertexAppManager.Instance.Navigation, not
                    // through Application.Current.MainPage.Navigation as in ShowOrderDetails.
                    await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.PartialClosePage, true);
                }
                else
                {
                    VertexAppManager.Instance.PartialClosePage.PartialCloseViewModel.Position = pos;
                    VertexAppManager.Instance.PartialClosePage.FillData(pos);
                    await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.PartialClosePage, true);
                }
            }
            else if (LocalizationResourceManager.Current.GetValue("CloseByHedge") == Result)
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;
                // This only counts positions in the same symbol on the opposite side. The list
                // itself is not shown, and the hedge page does its own pairing.
                var Options = new List<ActionSheetOption>();
                VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach(HPos =>
                {
                    // Opposite side here means any BuySell value different from this position's,
                    // with the same SymbolId. Frozen positions are counted too, although
                    // CloseAllByHedge leaves them out of its pairing.
                    if (HPos.SymbolId == pos.SymbolId && HPos.BuySell != pos.BuySell)
                    {
                        Options.Add(new ActionSheetOption(HPos.ToString()));
                    }
                });
                if (Options.Count != 0)
                {
                    // Only the tapped position is passed; the page receives no list of candidate
                    // pairs from here.
                    await VertexAppManager.Instance.Navigation.PushAsync(new CloseByHedgePage(pos), true);

                }
                else
                {
                    App.ToastMSG("No pairs found", true);
                    // The journal line records the logged-in username and account id from
                    // LoginViewModel.UserInfo, as every journal entry in this class does.
                    App.SaveInJournal($"Cannot Hedge positions, No Pairs found for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }
            }
            else if (LocalizationResourceManager.Current.GetValue("ManagePosition") == Result)
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;
                //Check Manage Amount

                decimal managedAmount = 0;
                decimal remainingAmount = 0;
                pos.ManageOrders.ForEach(x =>
                {
                    managedAmount += x.Amount;
                });
                // For example, a position of 5 with manage orders of 2 and 3 leaves 0 and only
                // shows the toast, while a single manage order of 2 leaves 3 and goes on to the
                // freeze check.
                remainingAmount = pos.Amount - managedAmount;

                // The remaining amount is compared as a parsed double against zero. Any non-zero
                // leftover opens the manage page unless the position is frozen.
                if (double.Parse(remainingAmount.ToString(), System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    App.ToastMSG("All amount are managed", true);
                    App.SaveInJournal($"All amount are managed for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }
                else if (pos.IsFreezed)
                {
                    App.ToastMSG("Position is freezed", true);
                    App.SaveInJournal($"Cannot Close position; position is freezed for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }
                else
                    await VertexAppManager.Instance.Navigation.PushAsync(new ManagePage(pos), true);
            }
            else if (LocalizationResourceManager.Current.GetValue("Delivery") == Result)
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;
                // With new-style delivery, the position is stored and items are requested from the
                // server. Otherwise the cart page opens directly.
                if (VertexAppManager.Instance.SelectedServer.isNewDelivery)
                {
                    // The position is kept in DeliveryOrder, while DeliveryFixedOrder keeps
                    // whatever an earlier fixed-order request left in it; isFixing is what
                    // separates the two cases.
                    VertexAppManager.Instance.DataBuffer.isFixing = false;
                    VertexAppManager.Instance.DataBuffer.DeliveryOrder = pos;
                    VertexAppManager.Instance.ClientService.GetSymbolDeliveryItems(pos.SymbolId);
                }
                else
                {
                    // Pushed without animation; no delivery request is sent from this branch.
                    await VertexAppManager.Instance.Navigation.PushAsync(new CartPage(pos), false);
                }
            }
            else if (LocalizationResourceManager.Current.GetValue("CloseAllProfitablePositions") == Result)
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;

                // Runs on every profitable, unfrozen position in the buffer, not only on the
                // tapped position's symbol, and ignores check marks.
                CloseProfitSelected();
            }
            else if (LocalizationResourceManager.Current.GetValue("CloseAllUnprofitablePositions") == Result)
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;

                // Likewise covers every losing, unfrozen position across all symbols, regardless
                // of which position opened the sheet.
                CloseUnProfitSelected();
            }
            else if (LocalizationResourceManager.Current.GetValue("InversePosition") == Result)
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;

                // Goes through the same checks as the command path; a failed check clears
                // IsLoading and writes a journal entry before returning.
                InversePosition(pos);
            }
            else if (LocalizationResourceManager.Current.GetValue("DoublePosition") == Result)
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;

                DoublePosition(pos);
            }
            else if ((LocalizationResourceManager.Current.GetValue("CloseAllByHedge")+" (" + pos.PosSymbol.Name + ")") == Result)
            {
                if (VertexAppManager.Instance.ClientService == null)
                    return;
                CloseAllByHedge(pos);
            }
        }
        /// <summary>
        /// Pairs every unfrozen buy against every unfrozen sell of the same symbol and sends one
        /// hedge close. BuyTickets, SellTickets and Lots are parallel comma lists with one entry
        /// per matched pair. A ticket repeats when it pairs with more than one opposite ticket.
        /// </summary>
        private void CloseAllByHedge(OpenPosition pos)
        {
            string Lots = "";
            string BuyTickets = "";
            string SellTickets = "";
            List<HedgePosition> BuyLots = new List<HedgePosition>();
            List<HedgePosition> SellLots = new List<HedgePosition>();
            // The strings built in this loop are discarded further down. Only BuyLots and
            // SellLots, which hold mutable copies of the amounts, are carried into the matching
            // step.
            VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach(
                    position =>
                    {
                        // Only positions of the tapped symbol take part, and frozen ones are left
                        // out, so a frozen ticket is never named in the hedge request.
                        if (pos.SymbolId == position.SymbolId && position.IsFreezed == false)
                        {
                            if (Lots == "")
                            {
                                Lots = position.Amount.ToString();
                            }
                            else
                            {
                                Lots = Lots + "," + position.FormattedAmount;
                            }
                            // Only BuySell 1 goes to the buy list; every other value goes to the
                            // sell list.
                            if (position.BuySell == 1)
                            {
                                if (BuyTickets == "")
                                {
                                    BuyTickets = position.Id.ToString();
                                }
                                else
                                {
                                    BuyTickets = BuyTickets + "," + position.Id.ToString();
                                }
                                HedgePosition o = new HedgePosition()
                                {
                                    Amount = position.Amount,
                                    TicketID = position.Id.ToString(),
                                };
                                BuyLots.Add(o);

                            }
                            else
                            {
                                if (SellTickets == "")
                                {
                                    SellTickets = position.Id.ToString();
                                }
                                else
                                {
                                    SellTickets = SellTickets + "," + position.Id.ToString();
                                }
                                HedgePosition o = new HedgePosition()
                                {
                                    Amount = position.Amount,
                                    TicketID = position.Id.ToString(),
                                };
                                SellLots.Add(o);

                            }
                        }
                    }
                    );
            // Both lists are sorted ascending and walked from the end, so the largest buy is
            // matched first against the largest sells.
            BuyLots.Sort(delegate (HedgePosition x, HedgePosition y)
            {
                return x.Amount.CompareTo(y.Amount);
            });
            SellLots.Sort(delegate (HedgePosition x, HedgePosition y)
            {
                return x.Amount.CompareTo(y.Amount);
            });
            SellTickets = "";
            BuyTickets = "";
            Lots = "";

            // Each pair closes the smaller of the two amounts, and that much is deducted from both
            // sides. For example, buys 5 and 2 against a sell of 3 give one pair (5, 3) with lot
            // 3. The leftover buy of 2 finds no sell with an amount above zero, so it is not
            // included.
            for (int i = BuyLots.Count - 1; i >= 0; i--)
            {
                for (int j = SellLots.Count - 1; j >= 0; j--)
                {
                    // A pair forms only while both sides still have an amount above zero. A buy
                    // that reaches zero is passed over for the remaining sells, and a sell emptied
                    // by one buy is passed over by every later buy.
                    if (BuyLots[i].Amount > 0 && SellLots[j].Amount > 0)
                    {
                        // Each pair appends one entry to BuyTickets, SellTickets and Lots in the
                        // same pass, which keeps the three lists the same length and in the same
                        // order.
                        if (BuyTickets == "")
                        {
                            BuyTickets = BuyLots[i].TicketID;
                        }
                        else
                        {
                            BuyTickets = BuyTickets + "," + BuyLots[i].TicketID;
                        }
                        if (SellTickets == "")
                        {
                            SellTickets = SellLots[j].TicketID;
                        }
                        else
                        {
                            SellTickets = SellTickets + "," + SellLots[j].TicketID;
                        }
                        // Equal amounts take this branch: a buy of 4 against a sell of 4 gives lot
                        // 4 and leaves both at zero, so neither ticket pairs again.
                        if (BuyLots[i].Amount >= SellLots[j].Amount)
                        {
                            BuyLots[i].Amount = BuyLots[i].Amount - SellLots[j].Amount;
                            if (Lots == "")
                            {
                                // The lot is appended before the sell amount is set to zero, so it
                                // records the amount actually closed by this pair.
                                Lots = SellLots[j].Amount.ToString();
                            }
                            else
                            {
                                Lots = Lots + "," + SellLots[j].Amount.ToString();
                            }
                            SellLots[j].Amount = 0;
                        }
                        else
                        {
                            // For a buy of 2 against a sell of 5, the sell drops to 3, the lot 2
                            // is appended from the buy amount, and only then is the buy set to
                            // zero.
                            SellLots[j].Amount = SellLots[j].Amount - BuyLots[i].Amount;
                            if (Lots == "")
                            {
                                Lots = BuyLots[i].Amount.ToString();
                            }
                            else
                            {
                                Lots = Lots + "," + BuyLots[i].Amount.ToString();
                            }
                            BuyLots[i].Amount = 0;
                        }
                        
                    }

                }
            }
            // If either side is empty, there is nothing to pair and no request is sent.
            if (BuyTickets == "")
            {
                
                App.ToastMSG("No pairs found", true);
                App.SaveInJournal($"Cannot Hedge positions, No Pairs found for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            if (SellTickets == "")
            {
                
                App.ToastMSG("No pairs found", true);
                App.SaveInJournal($"Cannot Hedge positions, No Pairs found for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            // A symbol without a reference symbol sends 1 as its reference ask and bid, as the
            // bulk close methods do.
            VertexAppManager.Instance.ClientService.CloseByHedge(BuyTickets, SellTickets, Lots, pos.PosSymbol.ReferenceSymbol?.AskWithSpread ?? 1, pos.PosSymbol.ReferenceSymbol?.BidWithSpread ?? 1);
        }
        /// <summary>
        /// Checks run in order: buy-only symbol, frozen position, amount range, amount step. The
        /// first failure stops the method and clears the loading state.
        /// </summary>
        private void InversePosition(OpenPosition pos)
        {
            if (pos.PosSymbol.BuyOnly)
            {
                App.ToastMSG("Buy Only", true);
                App.SaveInJournal($"Cannot place sell position, Symbol is on buy only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                // IsLoading is cleared on each failed check; the success path instead hides the
                // UserDialogs loading indicator.
                IsLoading = false;
                return;
            }
            if (pos.IsFreezed)
            {
                App.ToastMSG("Position is Freezed", true);
                App.SaveInJournal($"Cannot Close position; position is freezed for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                IsLoading = false;
                return;
            }
            if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
            {
                App.ToastMSG("Invalid Amount", true);
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                IsLoading = false;
                return;
            }
            if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != 0)
            {
                App.ToastMSG("Invalid Amount", true);
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                IsLoading = false;
                return;
            }
            // The id is added to InversePositions before the close is sent. This marks the close
            // as part of an inversion rather than a plain close.
            VertexAppManager.Instance.DataBuffer.InversePositions.Add(pos.Id);
            // No opposite-side order is sent by this method. After the close goes out, the loading
            // dialog is hidden at once, without waiting for a reply.
            VertexAppManager.Instance.ClientService.CloseOrder(VertexAppManager.Instance.DataBuffer.SelectedAccount, pos.Amount.ToString(), pos.Id);
            UserDialogs.Instance.HideLoading();
        }
        /// <summary>
        /// Opens a second order with the same symbol, side and amount. The comment field names the
        /// source ticket. BuySell 1 buys, -1 sells, and any other value sends nothing.
        /// </summary>
        private void DoublePosition(OpenPosition pos)
        {
            // The same range and step checks as GoToMarketCall, but with English toast text and a
            // journal entry for each failure.
            if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
            {
                IsLoading = false;
                App.ToastMSG("Invalid Amount", true);
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != 0)
            {
                IsLoading = false;
                App.ToastMSG("Invalid Amount", true);
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            decimal AvailableBuyingPower;
            if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
            {
                AvailableBuyingPower = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin;
            }
            else
            {
                AvailableBuyingPower = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit - VertexAppManager.Instance.DataBuffer.AccountSummary.NetProfit;
            }
            if (pos.BuySell == 1)
                VertexAppManager.Instance.ClientService.NewBuyOrder(pos.SymbolId, 1, pos.Amount, pos.PosSymbol.AskWithSpread, AvailableBuyingPower, VertexAppManager.Instance.DataBuffer.LastTickTime, pos.PosSymbol.LastQuoteTime, "", $"Double of position #{pos.Id}", "", 0, -1);
            if (pos.BuySell == -1)
                VertexAppManager.Instance.ClientService.newSellOrder(pos.SymbolId, -1, pos.Amount, pos.PosSymbol.BidWithSpread, AvailableBuyingPower, VertexAppManager.Instance.DataBuffer.LastTickTime, pos.PosSymbol.LastQuoteTime, "", $"Double of position #{pos.Id}", "", 0, -1);
        }
        /// <summary>
        /// Checks or unchecks every position and then flips IsAllPosSelected. The flag is what
        /// decides the next direction, not the current checks.
        /// </summary>
        void SelectAllCommand()
        {
            // With an empty buffer nothing is checked, yet the flag still flips to true, so the
            // next call takes the uncheck branch.
            if (IsAllPosSelected == false)
            {
                if (VertexAppManager.Instance.DataBuffer.PositionsBuffer.Count > 0)
                {
                    VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach(x =>
                    {
                        x.isChecked = true;
                    });
                }
            }
            else
            {
                // Unchecking runs over every position, frozen or not.
                VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach(x =>
                {
                    x.isChecked = false;
                });
            }
            IsAllPosSelected = !IsAllPosSelected;
        }
        /// <summary>
        /// Closes all checked, unfrozen positions in one request. Any exception is only tracked, so a
        /// failure shows no message.
        /// </summary>
        void CloseSelected()
        {
            try
            {
                string TickeID = "";
                string Lots = "";
                string ReferenceSymbolID = "";
                string CurrentPrice = "";
                string RefAskPrices = "";
                string RefBidPrices = "";
                string TimeStamps = "";
                bool IsInvalid = false;
                // Checked positions are summed per symbol. If a symbol's total is over its max per
                // deal, every position in that group is unchecked. For example, 60 + 50 against a
                // max of 100 drops both.
                var groups = VertexAppManager.Instance.DataBuffer.PositionsBuffer.Where(pos => pos.isChecked == true && !pos.IsFreezed)
                                                                                          .GroupBy(t => t.PosSymbol)
                                                                                          .Select(t => new
                                                                                          {
                                                                                              Symbol = t.Key,
                                                                                              Amount = t.Sum(ta => ta.Amount),
                                                                                              positions = t.ToList()
                                                                                          }).ToList();
                bool AnyLegal = false;
                // With no checked, unfrozen position the method stops at this toast;
                // SelectUnselectText is not reset and no journal line is written on this path.
                if (groups.Count == 0)
                {
                    App.ToastMSG("No Selected Trades", true);
                    return;
                }
                // Groups are compared with the max only. The group total is never compared with
                // MinAmountPerDeal; the per-position pass below handles the minimum and the step.
                for (int i = 0; i < groups.Count; i++)
                {
                    var item = groups[i];
                    if (item.Amount > item.Symbol.MaxAmountPerDeal)
                    {
                        App.ToastMSG("Invalid Amount " + item.Symbol.Name, true);
                        App.SaveInJournal($"Cannot place order, invalid Amount {item.Symbol.Name} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                        item.positions.ForEach(pos =>
                        {
                            // Unchecking is how a failed group is kept out of the request: the
                            // per-position loop below only takes positions that are still checked.
                            pos.isChecked = false;
                        });
                        continue;
                    }
                    else
                    {
                        AnyLegal = true;
                    }
                }
                // When every group failed, no request is made, and only the select label is reset.
                if (AnyLegal == false)
                {
                    SelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
                    return;
                }
                // The per-position pass repeats the range and step checks. Failing positions are
                // unchecked and skipped. IsInvalid then suppresses the "no selection" toast,
                // because an invalid-amount toast has already shown.
                foreach (OpenPosition pos in VertexAppManager.Instance.DataBuffer.PositionsBuffer)
                {
                    if (pos.isChecked == true && !pos.IsFreezed)
                    {
                        // With non-negative amounts, a position in a passing group already lies at
                        // or below the max, so this check mainly catches amounts under
                        // MinAmountPerDeal.
                        if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
                        {
                            App.ToastMSG("Invalid Amount", true);
                            App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                            IsInvalid = true;
                            pos.isChecked = false;
                            continue;
                        }
                        // The step check is per position. Positions of 1.5 and 1.2 in a symbol
                        // with a minimum of 0.5 send only the first; the second is unchecked and
                        // IsInvalid is set.
                        if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != 0)
                        {
                            App.ToastMSG("Invalid Amount", true);
                            App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                            IsInvalid = true;
                            pos.isChecked = false;
                            continue;
                        }
                        // All six lists are comma-joined in the same order, so index n in each
                        // list belongs to the same position.
                        if (TickeID == "")
                        {
                            TickeID = pos.Id.ToString();
                            Lots = pos.Amount.ToString();
                            ReferenceSymbolID = pos.SymbolId.ToString();
                            CurrentPrice = pos.CurrentPrice.ToString();
                            // A symbol without a reference symbol sends "1" as both its reference
                            // ask and bid.
                            if (pos.PosSymbol.ReferenceSymbol == null)
                            {
                                RefAskPrices = "1";
                                RefBidPrices = "1";
                            }
                            else
                            {
                                RefAskPrices = pos.PosSymbol.ReferenceSymbol.AskWithSpread.ToString();
                                RefBidPrices = pos.PosSymbol.ReferenceSymbol.BidWithSpread.ToString();
                            }
                            // LastQuoteTime is appended as given, so TimeStamps carries one entry
                            // per ticket like the other lists.
                            TimeStamps = pos.PosSymbol.LastQuoteTime;
                        }
                        else
                        {
                            TickeID = TickeID + "," + pos.Id.ToString();
                            Lots = Lots + "," + pos.Amount.ToString();
                            ReferenceSymbolID = ReferenceSymbolID + "," + pos.SymbolId.ToString();
                            CurrentPrice = CurrentPrice + "," + pos.CurrentPrice.ToString();
                            if (pos.PosSymbol.ReferenceSymbol == null)
                            {
                                // The Tempref properties hold this position's reference prices
                                // just long enough to be appended to the two lists below.
                                TemprefAskPrices = "1";
                                TemprefBidPrices = "1";
                            }
                            else
                            {
                                TemprefAskPrices = pos.PosSymbol.ReferenceSymbol.AskWithSpread.ToString();
                                TemprefBidPrices = pos.PosSymbol.ReferenceSymbol.BidWithSpread.ToString();
                            }
                            RefAskPrices = RefAskPrices + "," + TemprefAskPrices;
                            RefBidPrices = RefBidPrices + "," + TemprefBidPrices;
                            TimeStamps = TimeStamps + "," + pos.PosSymbol.LastQuoteTime;
                        }

                    }
                }
                if (TickeID != "")
                {
                    // The argument order is ticket ids, symbol ids, current prices, reference
                    // asks, lots, timestamps, an empty string and reference bids, so lots and bids
                    // do not sit in the order the lists were built.
                    VertexAppManager.Instance.ClientService.CloseSelectedOrders(TickeID, ReferenceSymbolID, CurrentPrice, RefAskPrices, Lots, TimeStamps, "", RefBidPrices);
                }
                else
                {
                    // When every checked position failed a per-position check, the invalid-amount
                    // toasts already explain why; this return also skips the label reset below.
                    if (IsInvalid)
                    {
                        return;
                    }
                    App.ToastMSG("No Selected positions", true);

                    App.SaveInJournal($"Cannot Close positions, no selected positions for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }
                SelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the service call, is only reported
                // through TrackError. The user sees no message, and check marks stay as they were
                // at that point.
                VertexAppManager.Instance.TrackError(ex);
            }
        }
        /// <summary>
        /// Same request shape as CloseSelected, but it covers positions with ProfitLoss above zero
        /// and ignores the check marks. A symbol whose total is over its max per deal only gets a
        /// toast here. Its positions are skipped in the loop below.
        /// </summary>
        void CloseProfitSelected()
        {
            try
            {
                string TickeID = "";
                string ReferenceSymbolID = "";
                string CurrentPrice = "";
                string RefAskPrices = "";
                string RefBidPrices = "";
                string Lots = "";
                string TimeStamps = "";
                bool IsInvalid = false;
                // A position with ProfitLoss exactly 0 matches neither this filter nor the one in
                // CloseUnProfitSelected, so neither method closes it.
                var groups = VertexAppManager.Instance.DataBuffer.PositionsBuffer.Where(pos => pos.ProfitLoss > 0 && !pos.IsFreezed)
                                                                                          .GroupBy(t => t.PosSymbol)
                                                                                          .Select(t => new
                                                                                          {
                                                                                              Symbol = t.Key,
                                                                                              Amount = t.Sum(ta => ta.Amount),
                                                                                              positions = t.ToList()
                                                                                          }).ToList();
                // Each over-limit symbol gets one toast and one journal line here, before any
                // single position is looked at.
                for (int i = 0; i < groups.Count; i++)
                {
                    var item = groups[i];
                    if (item.Amount > item.Symbol.MaxAmountPerDeal)
                    {
                        App.ToastMSG("Invalid Amount " + item.Symbol.Name, true);
                        App.SaveInJournal($"Cannot place order, invalid Amount {item.Symbol.Name} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                        continue;
                    }
                }

                // Positions are visited in buffer order, so the entries in the comma lists follow
                // PositionsBuffer order.
                foreach (OpenPosition pos in VertexAppManager.Instance.DataBuffer.PositionsBuffer)
                {
                    if (pos.ProfitLoss > 0 && !pos.IsFreezed)
                    {
                        // The group is looked up by symbol name, while grouping used the symbol
                        // object. If no group exists, the position is skipped.
                        var item = groups.FirstOrDefault(a => a.Symbol.Name == pos.PosSymbol.Name);
                        // For example, profitable positions of 60 and 50 in one symbol with a max
                        // of 100 sum to 110. Both are skipped here without another toast and
                        // IsInvalid stays false, so if nothing else qualifies the "No Selected
                        // positions" toast follows the invalid-amount one.
                        if (item == null || item.Amount > pos.PosSymbol.MaxAmountPerDeal)
                        {
                            continue;
                        }
                        // The per-position checks only toast and set IsInvalid; this method
                        // neither reads nor changes check marks.
                        if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
                        {
                            App.ToastMSG("Invalid Amount", true);
                            App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                            IsInvalid = true;
                            continue;
                        }
                        if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != 0)
                        {
                            App.ToastMSG("Invalid Amount", true);
                            App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                            IsInvalid = true;
                            continue;
                        }
                        if (TickeID == "")
                        {
                            TickeID = pos.Id.ToString();
                            Lots = pos.Amount.ToString();
                            ReferenceSymbolID = pos.SymbolId.ToString();
                            CurrentPrice = pos.CurrentPrice.ToString();
                            if (pos.PosSymbol.ReferenceSymbol == null)
                            {
                                RefAskPrices = "1";
                                RefBidPrices = "1";
                            }
                            else
                            {
                                RefAskPrices = pos.PosSymbol.ReferenceSymbol.AskWithSpread.ToString();
                                RefBidPrices = pos.PosSymbol.ReferenceSymbol.BidWithSpread.ToString();
                            }
                            TimeStamps = pos.PosSymbol.LastQuoteTime;
                        }
                        else
                        {
                            TickeID = TickeID + "," + pos.Id.ToString();
                            Lots = Lots + "," + pos.Amount.ToString();
                            ReferenceSymbolID = ReferenceSymbolID + "," + pos.SymbolId.ToString();
                            CurrentPrice = CurrentPrice + "," + pos.CurrentPrice.ToString();
                            if (pos.PosSymbol.ReferenceSymbol == null)
                            {
                                TemprefAskPrices = "1";
                                TemprefBidPrices = "1";
                            }
                            else
                            {
                                TemprefAskPrices = pos.PosSymbol.ReferenceSymbol.AskWithSpread.ToString();
                                TemprefBidPrices = pos.PosSymbol.ReferenceSymbol.BidWithSpread.ToString();
                            }
                            RefAskPrices = RefAskPrices + "," + TemprefAskPrices;
                            RefBidPrices = RefBidPrices + "," + TemprefBidPrices;
                            TimeStamps = TimeStamps + "," + pos.PosSymbol.LastQuoteTime;
                        }

                    }
                }
                if (TickeID != "")
                {
                    // Unlike CloseSelected, no label is reset after sending or after the
                    // no-selection toast.
                    VertexAppManager.Instance.ClientService.CloseSelectedOrders(TickeID, ReferenceSymbolID, CurrentPrice, RefAskPrices, Lots, TimeStamps, "", RefBidPrices);
                }
                else
                {
                    if (IsInvalid)
                    {
                        return;
                    }
                    App.ToastMSG("No Selected positions", true);

                    App.SaveInJournal($"Cannot Close positions, no selected positions for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }
        /// <summary>
        /// Mirror of CloseProfitSelected for positions with ProfitLoss below zero. It uses the same
        /// group limit and the same per-position checks.
        /// </summary>
        void CloseUnProfitSelected()
        {
            try
            {
                string TickeID = "";
                string ReferenceSymbolID = "";
                string CurrentPrice = "";
                string RefAskPrices = "";
                string RefBidPrices = "";
                string TimeStamps = "";
                string Lots = "";
                bool IsInvalid = false;
                // Groups are built from losing, unfrozen positions only, so a symbol's profitable
                // positions do not count towards its total here.
                var groups = VertexAppManager.Instance.DataBuffer.PositionsBuffer.Where(pos => pos.ProfitLoss < 0 && !pos.IsFreezed)
                                                                                          .GroupBy(t => t.PosSymbol)
                                                                                          .Select(t => new
                                                                                          {
                                                                                              Symbol = t.Key,
                                                                                              Amount = t.Sum(ta => ta.Amount),
                                                                                              positions = t.ToList()
                                                                                          }).ToList();
                // Same one-toast-per-symbol report as in CloseProfitSelected.
                for (int i = 0; i < groups.Count; i++)
                {
                    var item = groups[i];
                    if (item.Amount > item.Symbol.MaxAmountPerDeal)
                    {
                        App.ToastMSG("Invalid Amount " + item.Symbol.Name, true);
                        App.SaveInJournal($"Cannot place order, invalid Amount {item.Symbol.Name} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                        continue;
                    }
                }

                foreach (OpenPosition pos in VertexAppManager.Instance.DataBuffer.PositionsBuffer)
                {
                    if (pos.ProfitLoss < 0 && !pos.IsFreezed)
                    {
                        // Looked up by symbol name as in the profitable version; a symbol over its
                        // limit is skipped without a second toast, and IsInvalid stays false.
                        var item = groups.FirstOrDefault(a => a.Symbol.Name == pos.PosSymbol.Name);
                        if (item == null || item.Amount > pos.PosSymbol.MaxAmountPerDeal)
                        {
                            continue;
                        }
                        if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
                        {
                            App.ToastMSG("Invalid Amount", true);
                            App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                            IsInvalid = true;
                            continue;
                        }
                        if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != 0)
                        {
                            App.ToastMSG("Invalid Amount", true);
                            App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                            IsInvalid = true;
                            continue;
                        }
                        if (TickeID == "")
                        {
                            TickeID = pos.Id.ToString();
                            Lots = pos.Amount.ToString();
                            ReferenceSymbolID = pos.SymbolId.ToString();
                            CurrentPrice = pos.CurrentPrice.ToString();
                            if (pos.PosSymbol.ReferenceSymbol == null)
                            {
                                RefAskPrices = "1";
                                RefBidPrices = "1";
                            }
                            else
                            {
                                RefAskPrices = pos.PosSymbol.ReferenceSymbol.AskWithSpread.ToString();
                                RefBidPrices = pos.PosSymbol.ReferenceSymbol.BidWithSpread.ToString();
                            }
                            TimeStamps = pos.PosSymbol.LastQuoteTime;
                        }
                        else
                        {
                            TickeID = TickeID + "," + pos.Id.ToString();
                            Lots = Lots + "," + pos.Amount.ToString();
                            ReferenceSymbolID = ReferenceSymbolID + "," + pos.SymbolId.ToString();
                            CurrentPrice = CurrentPrice + "," + pos.CurrentPrice.ToString();
                            if (pos.PosSymbol.ReferenceSymbol == null)
                            {
                                TemprefAskPrices = "1";
                                TemprefBidPrices = "1";
                            }
                            else
                            {
                                TemprefAskPrices = pos.PosSymbol.ReferenceSymbol.AskWithSpread.ToString();
                                TemprefBidPrices = pos.PosSymbol.ReferenceSymbol.BidWithSpread.ToString();
                            }
                            RefAskPrices = RefAskPrices + "," + TemprefAskPrices;
                            RefBidPrices = RefBidPrices + "," + TemprefBidPrices;
                            TimeStamps = TimeStamps + "," + pos.PosSymbol.LastQuoteTime;
                        }

                    }
                }
                if (TickeID != "")
                {
                    // Sent with the same argument order as the other two bulk closes.
                    VertexAppManager.Instance.ClientService.CloseSelectedOrders(TickeID, ReferenceSymbolID, CurrentPrice, RefAskPrices, Lots, TimeStamps, "", RefBidPrices);
                }
                else
                {
                    if (IsInvalid)
                    {
                        return;
                    }
                    // Reached when no losing position qualified, for example when the account
                    // holds only profitable or zero-result positions, or when every losing symbol
                    // is over its limit.
                    App.ToastMSG("No Selected positions", true);
                    App.SaveInJournal($"Cannot Close positions, no selected positions for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }
        /// <summary>
        /// Checks profitable, unfrozen positions and then goes through CloseSelected. Positions
        /// that were already checked stay in the close as well.
        /// </summary>
        void CloseProfitablePositions()
        {
            // Check marks set here persist: CloseSelected unchecks only positions that fail its
            // checks, so positions sent in the request stay checked afterwards.
            try
            {
                foreach (OpenPosition pos in VertexAppManager.Instance.DataBuffer.PositionsBuffer)
                {
                    if (pos.ProfitLoss > 0 && !pos.IsFreezed)
                    {
                        pos.isChecked = true;
                    }
                }
                CloseSelected();
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }
        /// <summary>
        /// Checks losing positions, including frozen ones, and then calls CloseSelected.
        /// CloseSelected excludes frozen positions from its groups.
        /// </summary>
        void CloseUnProfitablePositions()
        {
            try
            {
                foreach (OpenPosition pos in VertexAppManager.Instance.DataBuffer.PositionsBuffer)
                {
                    // Frozen losing positions are checked here but never sent. CloseSelected skips
                    // frozen positions without unchecking them, so they stay checked afterwards.
                    if (pos.ProfitLoss < 0)
                    {
                        pos.isChecked = true;
                    }
                }
                CloseSelected();
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }
        /// <summary>
        /// Same flow as the trade search, applied to pending orders and the order-empty flag.
        /// </summary>
        private void ExecuteOrderSearch(string query)
        {
            // Stored before the source check, so a query typed before the order list exists is
            // kept but not applied until the next search.
            orderSearch = query;
            if (VertexAppManager.Instance.TradePage.OrderListDataSource != null)
            {
                VertexAppManager.Instance.TradePage.OrderListDataSource.Filter = FilterPendingOrders;
                VertexAppManager.Instance.TradePage.OrderListDataSource.RefreshFilter();
                // The flag follows DisplayItems after the refresh, so a query matching nothing
                // sets IsOrderListEmpty to true even when pending orders exist.
                IsOrderListEmpty = (VertexAppManager.Instance.TradePage.OrderListDataSource.DisplayItems.Count == 0);
            }

        }
        /// <summary>
        /// Only re-filters the fixed list. No empty flag is updated for it.
        /// </summary>
        private void ExecuteFixedSearch(string query)
        {
            // fixsearch is a field declared just below this method; C# allows a field to be used
            // before its declaration in the class body.
            fixsearch = query;
            if (VertexAppManager.Instance.TradePage.FixedOrderListDataSource != null)
            {
                VertexAppManager.Instance.TradePage.FixedOrderListDataSource.Filter = FilterFixed;
                VertexAppManager.Instance.TradePage.FixedOrderListDataSource.RefreshFilter();
            }

        }
        /// <summary>
        /// Latest fixed-order query, read only by FilterFixed.
        /// </summary>
        string fixsearch;
        /// <summary>
        /// Matches a case-insensitive substring of the symbol name or the ticket id. An empty query
        /// shows everything.
        /// </summary>
        private bool FilterPendingOrders(object obj)
        {
            if (string.IsNullOrEmpty(orderSearch))
                return true;
            else
            {
                PendingOrder s = obj as PendingOrder;
                if (s.SymbolName.IndexOf(orderSearch, StringComparison.OrdinalIgnoreCase) >= 0 || s.Id.ToString().IndexOf(orderSearch, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Same match as the other filters, done by lowering both sides with the invariant culture.
        /// </summary>
        private bool FilterFixed(object obj)
        {
            if (string.IsNullOrEmpty(fixsearch))
                return true;
            else
            {
                FixedOrder s = obj as FixedOrder;
                // Both sides are lowered on every call, so the query is lowered once per item
                // rather than once per search.
                if (s.SymbolName.ToLowerInvariant().Contains(fixsearch.ToLowerInvariant()) || s.Id.ToString().ToLowerInvariant().Contains(fixsearch.ToLowerInvariant()))
                    return true;
                else
                    return false;
            }
        }
        #endregion

        /// <summary>
        /// A new Command is built on each read, as with SelectItemCommand.
        /// </summary>
        public ICommand OrdersSelectAll
        {
            get
            {
                return new Command(OrderSelectAllCommand);
            }
        }
        /// <summary>
        /// Toggles check marks on every pending order, then flips IsAllOrdersSelected.
        /// </summary>
        void OrderSelectAllCommand()
        {
            if (IsAllOrdersSelected == false)
            {
                // With no pending orders nothing is checked, but the flag still flips, so the next
                // call takes the uncheck branch.
                if (PendingOrders != null && PendingOrders.Count > 0)
                {
                    PendingOrders.ForEach(x =>
                    {
                        x.isChecked = true;
                    });
                }
            }
            else
            {
                PendingOrders.ForEach(x =>
                {
                    x.isChecked = false;
                });
            }
            IsAllOrdersSelected = !IsAllOrdersSelected;
        }
        /// <summary>
        /// Assigned in the constructor to run ExecuteFixedSearch with the command parameter as the
        /// query.
        /// </summary>
        public ICommand FixedSearchCommand { get; private set; }

        /// <summary>
        /// Gathers checked limit ("LO") and stop ("ST") ids into two comma lists and cancels each
        /// list with its own call. Other checked types are only counted, so selecting only market
        /// or delivery orders gives the "cannot cancel" toast instead of "no selection".
        /// </summary>
        void CancelSelected()
        {
            try
            {
                string TickeLimitsID = "";
                string TicketManageID = "";
                // Counts every checked order of any type; at the end it is what separates the
                // "cannot cancel" toast from the "no selection" toast.
                int countselect = 0;
                foreach (var item in VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer)
                {

                    if (item.isChecked)
                    {
                        countselect++;
                        if (item.TransType == "LO")
                        {
                            if (TickeLimitsID == "")
                                TickeLimitsID = item.Id.ToString();
                            else
                                TickeLimitsID = TickeLimitsID + "," + item.Id.ToString();
                        }
                        else if (item.TransType == "ST")
                        {
                            if (TicketManageID == "")
                                TicketManageID = item.Id.ToString();
                            else
                                TicketManageID = TicketManageID + "," + item.Id.ToString();
                        }
                    }
                }
                // For example, checked limit orders 11 and 12, stop order 20 and one market order
                // give "11,12" and "20". Both calls go out, and the market order is left out
                // without a message.
                if (TickeLimitsID != "")
                {
                    VertexAppManager.Instance.ClientService.CancelSelectedLimits(TickeLimitsID);
                    OrdersSelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
                }
                if (TicketManageID != "")
                {
                    VertexAppManager.Instance.ClientService.CancelSelectedManages(TicketManageID);
                    OrdersSelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
                }
                if (TickeLimitsID == "" && TicketManageID == "")
                {
                    if (countselect != 0)
                    {
                        App.ToastMSG("You cannot cancel market orders Or delivery Orders", true);
                        App.SaveInJournal($"You cannot cancel market orders Or delivery Orders for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                    }
                    else
                    {
                        App.ToastMSG("No Selected Orders", true);
                        App.SaveInJournal($"Cannot Cancel orders, No selected orders for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only passed to TrackError; no toast is shown.
                VertexAppManager.Instance.TrackError(ex);
            }
        }
        /// <summary>
        /// Working copy of one ticket for hedge matching. Amount is reduced in place as pairs
        /// consume it.
        /// </summary>
        private class HedgePosition
        {
            /// <summary>
            /// This value goes down to zero during matching. Once it reaches zero, the ticket is
            /// skipped in later pairs.
            /// </summary>
            public decimal Amount;
            /// <summary>
            /// The ticket id is kept as text so it can be joined straight into the comma lists sent
            /// to CloseByHedge.
            /// </summary>
            public string TicketID;
        }
    }
}
