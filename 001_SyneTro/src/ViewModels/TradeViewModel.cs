/*
 * Runs the trade screen's three lists: open positions, pending orders and fixed orders. They are
 * read from VertexAppManager.Instance.DataBuffer and narrowed by search text. A tap opens a
 * UserDialogs action sheet, and the caption of the chosen button is compared with freshly
 * localized strings to pick an action. That action either pushes a page cached on
 * VertexAppManager.Instance or sends a request through ClientService, often with comma-separated
 * ticket, amount and price lists. Bulk actions read the isChecked flag of buffered items, which
 * the select-one and select-all commands set, and run local amount checks before sending.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Syncfusion.SfNumericUpDown.XForms;
using Syncfusion.XForms.Buttons;
using SyneTro.Responses;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SyneTro.ViewModels
{
    /// <summary>
    /// Every bindable property is set through SetProperty so the view is notified. Commands and
    /// list views reach the shared application state only through VertexAppManager.Instance.
    /// </summary>
    public class TradeViewModel : BaseViewModel
    {
        /// <summary>
        /// Caption of the last action-sheet choice. ShowFixedDetails, ShowOrderDetails and
        /// ShowDetails each overwrite it and test it right after the await, so its value only
        /// matters inside one of those calls.
        /// </summary>
        private System.String Result;
        /// <summary>
        /// Scratch values used by the close-selected builders. Each position after the first puts
        /// its reference ask and bid here before they are appended to the comma lists. After a run
        /// they hold the last appended pair, or "1" when that symbol had no ReferenceSymbol.
        /// </summary>
        public System.String TemprefAskPrices { get; private set; }
        public System.String TemprefBidPrices { get; private set; }
        /// <summary>
        /// CloseSelected stores the comma-separated tickets of its last request here.
        /// SelectedOrderIDs and SelectedManagedIDs get the same from CancelSelected for the two
        /// kinds of order it can cancel.
        /// </summary>
        public System.String TicketIDs;
        public System.String SelectedOrderIDs;
        public System.String SelectedManagedIDs;

        /// <summary>
        /// Holds three segment captions (Trade, Orders, Fixing) for servers where IsFixingEnabled
        /// is true. segmantItems below carries only the first two, which matches SegmantItemsCount
        /// being 3 or 2.
        /// </summary>
        public ObservableCollection<SfSegmentItem> segmantItemsWithFixed
        {
            get;
            set;
        }

        public ObservableCollection<SfSegmentItem> segmantItems
        {
            get;
            set;
        }

        /// <summary>
        /// Both select-all captions start as the localized SelectAll text. The bulk close and
        /// cancel paths reset them to it after they build a request.
        /// </summary>
        private System.String _selectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
        public System.String SelectUnselectText
        {
            get { return _selectUnselectText; }
            set { SetProperty(ref _selectUnselectText, value); }
        }

        private System.String _TradesWithCount;

        public System.String TradesWithCount
        {
            get { return _TradesWithCount; }
            set { SetProperty(ref _TradesWithCount, value); }

        }

        private System.Int64 _selectedIndex;

        public System.Int64 selectedIndex
        {
            get { return this._selectedIndex; }
            set { SetProperty(ref _selectedIndex, value); }
        }
        private System.String _ordersSelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");

        public System.String OrdersSelectUnselectText
        {
            get { return _ordersSelectUnselectText; }
            set { SetProperty(ref _ordersSelectUnselectText, value); }
        }
        /// <summary>
        /// These expression-bodied properties read VertexAppManager.Instance.DataBuffer again on
        /// every access. Item changes made through them land in the same buffers that
        /// CloseSelected, CancelSelected and the hedge logic walk.
        /// </summary>
        public ObservableCollection<OpenPosition> Positions => VertexAppManager.Instance.DataBuffer.PositionsBuffer;
        private System.String _closeButtonText = "Close Selected";
        public System.String CloseButtonText
        {
            get { return _closeButtonText; }
            set { SetProperty(ref _closeButtonText, value); }

        }
        public ObservableCollection<PendingOrder> PendingOrders => VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer;
        public ObservableCollection<FixedOrder> FixedOrders => VertexAppManager.Instance.DataBuffer.FixedOrdersBuffer;

        /// <summary>
        /// Close-all actions stay enabled when no server is selected. Otherwise they follow the
        /// inverse of the server's DisableCloseAll flag, the same flag ShowDetails uses to drop the
        /// close-all-profitable and close-all-unprofitable entries.
        /// </summary>
        public Boolean EnableCloseAll
        {
            get
            {
                if (VertexAppManager.Instance.SelectedServer == null)
                {
                    return true;
                }
                else
                {
                    return !VertexAppManager.Instance.SelectedServer.DisableCloseAll;
                }

            }


        }
        /// <summary>
        /// The commands with a private setter are assigned once in the constructor.
        /// SelectItemCommand, SelectOrderItemCommand and OrdersSelectAll instead build a new
        /// Command every time their getter runs.
        /// </summary>
        public Command TradeSearchCommand { get; private set; }
        public OperationResult.Result<Int64, String> Res1 { get; private set; }
        public Command ShowFixedDetailsCommand { get; private set; }
        public Command OrderSearchCommand { get; private set; }
        public Command SelectAll { get; private set; }
        public Command CloseSelectedCommand { get; private set; }
        public Command ShowDetailsCommand { get; private set; }
        public Command ShowOrderDetailsCommand { get; private set; }
        public Command CancelSelectedCommand { get; private set; }
        public Command DoublePositionCommand { get; private set; }
        public Command InversePositionsCommand { get; private set; }
        public Command FixedSearchCommand { get; private set; }
        /// <summary>
        /// The tapped OpenPosition arrives as the command parameter and is handed to
        /// SelectItemAsync, which only flips its check mark.
        /// </summary>
        public Command SelectItemCommand
        {
            get
            {
                return new Command<OpenPosition>(this.SelectItemAsync);
            }
        }
        public Command SelectOrderItemCommand
        {
            get
            {
                return new Command<PendingOrder>(this.SelectOrderItemAsync);
            }
        }

        private Boolean _isOrderListEmpty;

        public Boolean IsOrderListEmpty
        {
            get { return this._isOrderListEmpty; }
            set { SetProperty(ref _isOrderListEmpty, value); }
        }

        private Boolean _isFixingEnabled;

        /// <summary>
        /// Setting this also sets SegmantItemsCount: true gives 3 segments and false gives 2. The
        /// count is assigned after SetProperty on every set, even when the flag value did not
        /// change.
        /// </summary>
        public Boolean IsFixingEnabled
        {
            get
            {
                return _isFixingEnabled;
            }
            set
            {
                SetProperty(ref _isFixingEnabled, value);
                if (value)
                {
                    SegmantItemsCount = 3;
                }
                else
                    SegmantItemsCount = 2;

            }
        }
        private Int32 _segmantItemsCount;

        public Int32 SegmantItemsCount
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
        /// Each get returns a fresh Command bound to OrderSelectAllCommand, which toggles every
        /// pending order's check mark.
        /// </summary>
        public Command OrdersSelectAll
        {
            get
            {
                return new Command(OrderSelectAllCommand);
            }
        }
        /// <summary>
        /// Segment captions are read from LocalizationResourceManager once here and stored as plain
        /// strings in the SfSegmentItem objects.
        /// </summary>
        public TradeViewModel()
        {
            segmantItemsWithFixed = new ObservableCollection<SfSegmentItem>()
            {
                new SfSegmentItem()
                {
                    Text = LocalizationResourceManager.Current.GetValue("Trade"),
                },

                new SfSegmentItem()
                {
                    Text = LocalizationResourceManager.Current.GetValue("Orders"),
                },

                new SfSegmentItem()
                {
                    Text = LocalizationResourceManager.Current.GetValue("Fixing"),

                }
            };

            segmantItems = new ObservableCollection<SfSegmentItem>()
            {
                new SfSegmentItem()
                {
                    Text = LocalizationResourceManager.Current.GetValue("Trade"),
                },

                new SfSegmentItem()
                {

                    Text = LocalizationResourceManager.Current.GetValue("Orders"),
                }
            };
            ShowFixedDetailsCommand = new Command<FixedOrder>(async (order) => await ShowFixedDetails(order));
            TradeSearchCommand = new Command<String>((query) => ExecuteTradeSearch(query));
            OrderSearchCommand = new Command<String>((query) => ExecuteOrderSearch(query));
            FixedSearchCommand = new Command<String>((query) => ExecuteFixedSearch(query));
            // SelectedServer is read without a null check, so a server must already be selected
            // when this view model is built. The IsFixingEnabled setter then fixes the segment
            // count.
            IsFixingEnabled = VertexAppManager.Instance.SelectedServer.isNewDelivery;
            SelectAll = new Command(SelectAllCommand);
            DoublePositionCommand = new Command<OpenPosition>((position) => DoublePosition(position));
            InversePositionsCommand = new Command<OpenPosition>((position) => InversePosition(position));
            CloseSelectedCommand = new Command(CloseSelected);
            CancelSelectedCommand = new Command(CancelSelected);
            ShowDetailsCommand = new Command<OpenPosition>(async (pos1111) => await ShowDetails(pos1111));
            ShowOrderDetailsCommand = new Command<PendingOrder>(async (order) => await ShowOrderDetails(order));
            // The empty flags start from the current buffer counts. After that, within this class,
            // only the trade and order search methods update them.
            IsOrderListEmpty = PendingOrders.Count == 0;
            IsTradeListEmpty = Positions.Count == 0;
        }
        /// <summary>
        /// Flips the position's isChecked. CloseSelected later sends only positions whose flag is
        /// set and that are not frozen.
        /// </summary>
        public void SelectItemAsync(OpenPosition OpenPosition)
        {


            OpenPosition.isChecked = !(OpenPosition.isChecked);
        }
        /// <summary>
        /// Same toggle for a pending order. CancelSelected collects the orders whose flag is set.
        /// </summary>
        public void SelectOrderItemAsync(PendingOrder order)
        {

            order.isChecked = !(order.isChecked);
        }
        /// <summary>
        /// Offers Delivery for a fixed order only when its symbol has IsDelivery set; otherwise a
        /// DeliveryNotEnabled toast appears and no sheet opens. Choosing Delivery while
        /// ClientService is null does nothing.
        /// </summary>
        private async Task ShowFixedDetails(FixedOrder order)
        {
            if (!order.OrderSymbol.IsDelivery)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("DeliveryNotEnabled"));
                return;
            }
            // Concatenating with an empty string turns a null symbol name or caption into an empty
            // string. The Delivery caption is fetched again below for the comparison.
            Result = await UserDialogs.Instance.ActionSheetAsync("" + order.SymbolName, "" + LocalizationResourceManager.Current.GetValue("Cancel"), null, null,
                "" + LocalizationResourceManager.Current.GetValue("Delivery"));
            if (Result == "" + LocalizationResourceManager.Current.GetValue("Delivery"))
            {

                if (VertexAppManager.Instance.ClientService == null)
                {
                    return;
                }
                else
                {
                    // The fixed order and isFixing = true are written to the shared buffer before
                    // GetSymbolDeliveryItems is called. The position Delivery branch in
                    // ShowDetails writes DeliveryOrder and isFixing = false to the same buffer, so
                    // these fields record which flow made the last request.
                    VertexAppManager.Instance.DataBuffer.DeliveryFixedOrder = order;
                    VertexAppManager.Instance.DataBuffer.isFixing = true;
                    // The loading overlay is shown here and is not hidden anywhere in this method.
                    UserDialogs.Instance.ShowLoading("");
                    VertexAppManager.Instance.ClientService.GetSymbolDeliveryItems(order.Symbol);
                }


            }
        }
        public override void OnCallBack()
        {

        }
        /// <summary>
        /// Query read by FilterTrades on every call. It persists between searches, so any later
        /// RefreshFilter on the trade source applies it again.
        /// </summary>
        private System.String tradesearch;
        /// <summary>
        /// Stores the query, then reapplies the filter on the trade page's list source. If
        /// TradePage has no TradeListDataSource yet, the query is stored but nothing is filtered
        /// and IsTradeListEmpty keeps its value.
        /// </summary>
        private void ExecuteTradeSearch(string query)
        {
            tradesearch = query;

            if (VertexAppManager.Instance.TradePage.TradeListDataSource != null)
            {
                // The filter delegate is set before RefreshFilter. The empty flag is taken from
                // DisplayItems after the refresh, so it counts only rows that match the query.
                VertexAppManager.Instance.TradePage.TradeListDataSource.Filter = FilterTrades;
                VertexAppManager.Instance.TradePage.TradeListDataSource.RefreshFilter();
                IsTradeListEmpty = VertexAppManager.Instance.TradePage.TradeListDataSource.DisplayItems.Count == 0;
            }

        }
        /// <summary>
        /// A null or empty search keeps every row. Otherwise a row matches when the text appears
        /// anywhere in the symbol name or in the ticket Id, ignoring case. For example, "eur"
        /// matches EURUSD and "25" matches Id 1254.
        /// </summary>
        private Boolean FilterTrades(object obj)
        {

            if (String.IsNullOrEmpty(tradesearch))
            {
                return true;
            }
            else
            {
                // The cast expects every row to be an OpenPosition; any other item becomes null
                // here.
                var position = obj as OpenPosition;
                if (position.SymbolName.IndexOf(tradesearch, StringComparison.OrdinalIgnoreCase) >= 0 || position.Id.ToString().IndexOf(tradesearch, StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
                else
                    return false;
            }

        }
        /// <summary>
        /// Shows the action sheet for a pending order; only TransType "LO" gets the GoToMarket
        /// button. Modify opens an edit page for "ST" and "LO", and every other type gets an
        /// edit-error toast. Cancel sends CancelSelectedLimits for "LO" and CancelSelectedManages
        /// for "ST", and other types get a cancel-error toast.
        /// </summary>
        private async Task ShowOrderDetails(PendingOrder order)
        {
            // Each caption is fetched once and used both as a sheet button and for matching
            // Result, so both sides of each comparison are the same string.
            String ModifyOrder = LocalizationResourceManager.Current.GetValue("ModifyOrder");
            String CancelOrder = LocalizationResourceManager.Current.GetValue("CancelOrder");
            String GoToMarket = LocalizationResourceManager.Current.GetValue("GoToMarket");
            String CancelString = LocalizationResourceManager.Current.GetValue("Cancel").ToString();
            if (order.TransType == "LO")
            {
                Result = await UserDialogs.Instance.ActionSheetAsync(order.OrderDesc, CancelString, null, null,
                 "" + CancelOrder, "" + ModifyOrder, "" + GoToMarket);
            }
            else
            {
                Result = await UserDialogs.Instance.ActionSheetAsync(order.OrderDesc, CancelString, null, null,
               "" + CancelOrder, "" + ModifyOrder);
            }
            // Result is the caption of the button pressed. The sheet's own Cancel caption matches
            // none of these branches, so dismissing the sheet does nothing.
            if (Result.Equals(ModifyOrder))
            {
                if (VertexAppManager.Instance.ClientService == null)
                {
                    return;
                }
                else if (order.TransType == "ST")
                {


                    // The ModifyManagePage instance is kept on VertexAppManager and reused. An
                    // existing page is refilled with this order; if refilling or pushing throws, a
                    // fresh page is built and pushed instead.
                    if (VertexAppManager.Instance.ModifyManagePage == null)
                    {
                        VertexAppManager.Instance.ModifyManagePage = new ModifyManagePage(order);
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(VertexAppManager.Instance.ModifyManagePage);
                    }
                    else
                    {
                        try
                        {
                            VertexAppManager.Instance.ModifyManagePage.FillData(order);
                            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(VertexAppManager.Instance.ModifyManagePage);
                        }
                        catch (Exception ex)
                        {
                            VertexAppManager.Instance.ModifyManagePage = new ModifyManagePage(order);
                            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(VertexAppManager.Instance.ModifyManagePage);
                        }
                    }

                }
                else if (order.TransType == "LO")
                {
                    // Unlike the "ST" path, both branches build a new ModifyOrderPage and replace
                    // any stored instance before pushing it.
                    if (VertexAppManager.Instance.ModifyOrderPage == null)
                    {
                        VertexAppManager.Instance.ModifyOrderPage = new ModifyOrderPage(order);
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(VertexAppManager.Instance.ModifyOrderPage);
                    }
                    else
                    {
                        VertexAppManager.Instance.ModifyOrderPage = new ModifyOrderPage(order);
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(VertexAppManager.Instance.ModifyOrderPage);
                    }
                }
                else
                {
                    // Modify is refused with a delivery-specific toast for "DL" and a market-order
                    // toast for every remaining type.
                    if (order.TransType == "DL")
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("EditErrorOnDeliveryOrder"));
                    }
                    else
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("EditErrorOnMarketOrder"));
                    }
                }
            }
            else if (Result.Equals(CancelOrder))
            {
                if (VertexAppManager.Instance.ClientService == null)
                {
                    return;
                }
                else if (order.TransType == "LO")
                {
                    // The single order Id is sent as a one-item comma list, the same format
                    // CancelSelected builds for several tickets.
                    VertexAppManager.Instance.ClientService.CancelSelectedLimits(order.Id.ToString());
                }
                else if (order.TransType == "ST")
                {

                    VertexAppManager.Instance.ClientService.CancelSelectedManages(order.Id.ToString());

                }
                else
                {
                    String message = LocalizationResourceManager.Current.GetValue("CancelErrorOnMarketOrder");
                    if (order.TransType == "DL")
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("CancelErrorOnDeliveryOrder"));
                    }
                    else
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("CancelErrorOnMarketOrder"));
                    }
                }
            }
            else if (Result.Equals(GoToMarket))
            {
                if (VertexAppManager.Instance.ClientService == null)
                {
                    return;
                }
                else if (order.TransType == "LO")
                {
                    // GoToMarket cancels the limit first, then builds a temporary OpenPosition so
                    // GoToMarketCall can place a market order. The cancel has already been sent
                    // when GoToMarketCall runs its amount checks, and those checks can stop it
                    // before any new order.
                    VertexAppManager.Instance.ClientService.CancelSelectedLimits(order.Id.ToString());
                    // The pending order's symbol, symbol object, amount and side are copied, with
                    // BuySell cast to int. GoToMarketCall treats 1 and 2 as buy and any other
                    // value as sell.
                    OpenPosition deal = new OpenPosition
                    {
                        SymbolId = order.Symbol,
                        PosSymbol = order.OrderSymbol,
                        Amount = order.Amount,
                        BuySell = (int)order.BuySell,

                    };
                    GoToMarketCall(deal);

                }
            }
        }    

        /// <summary>
        /// Checks the amount against the symbol's deal range and lot step, works out free margin,
        /// then places a market order. Example with MinAmountPerDeal 0.5 and MaxAmountPerDeal 10:
        /// 2.5 passes, 2.3 fails the step check, 12 fails the range check. Each failure clears
        /// IsLoading and shows an InvalidAmount toast without journaling.
        /// </summary>
        private void GoToMarketCall(OpenPosition pos)
        {
            if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
            {
                IsLoading = false;
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));

                return;
            }
            // decimal.Remainder keeps the step test exact. With a step of 0.1, an amount of 0.3
            // leaves exactly 0 in decimal, which a floating-point remainder would not guarantee.
            if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != decimal.Zero)
            {
                IsLoading = false;
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                return;
            }
            decimal freeMargin;

            // Margin accounts send the reported FreeMargin. Other accounts send Balance + Credit -
            // NetProfit; for example, a balance of 1000, credit of 200 and net profit of 50 give
            // 1150.
            if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
            {
                freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin;
            }
            else
            {
                freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance
                       + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit
                       - VertexAppManager.Instance.DataBuffer.AccountSummary.NetProfit;
            }

            // BuySell 1 or 2 goes out as a buy at the symbol's AskWithSpread with direction 1. Any
            // other value goes out as a sell at BidWithSpread with direction -1.
            if (pos.BuySell == 1 || pos.BuySell == 2)
            {
                // Besides symbol, direction, amount, price and free margin, the call passes the
                // buffer's LastTickTime and the symbol's LastQuoteTime, then fixed empty strings,
                // 0 and -1.
                VertexAppManager.Instance.ClientService.NewBuyOrder(pos.SymbolId, 1, pos.Amount, pos.PosSymbol.AskWithSpread,
                            freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, pos.PosSymbol.LastQuoteTime, "", "", "", 0, -1, "", "");
            }
            else
            {
                VertexAppManager.Instance.ClientService.newSellOrder(pos.SymbolId, -1, pos.Amount, pos.PosSymbol.BidWithSpread,
                            freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, pos.PosSymbol.LastQuoteTime, "", "", "", 0, -1, "", "");
            }
        }
        /// <summary>
        /// Builds the position menu, shows it, and acts on the chosen caption. Delivery is added
        /// only for delivery symbols on a position with BuySell 1. The close-all-profitable and
        /// close-all-unprofitable entries appear only when DisableCloseAll is false, and Inverse
        /// and Double only when the symbol IsVisible. Every action returns without effect when
        /// ClientService is null.
        /// </summary>
        private async Task ShowDetails(OpenPosition pos)
        {

            try
            {

                string[] Options;
                // Picks one of eight fixed option arrays from three flags: delivery buy, the
                // server's DisableCloseAll, and the symbol's IsVisible. Entry order is the same
                // across arrays, with Delivery always last when present.
                if (pos.PosSymbol.IsDelivery && pos.BuySell == 1)
                {
                    if (VertexAppManager.Instance.SelectedServer.DisableCloseAll)
                    {
                        if (pos.PosSymbol.IsVisible)
                        {
                            // Delivery buy, close-all disabled, visible symbol: seven entries,
                            // including Inverse, Double and Delivery.
                            Options = new string[] { LocalizationResourceManager.Current.GetValue("ClosePosition"), LocalizationResourceManager.Current.GetValue("CloseByHedge"), LocalizationResourceManager.Current.GetValue("CloseAllByHedge") + " (" + pos.PosSymbol.Name + ")", LocalizationResourceManager.Current.GetValue("InversePosition"), LocalizationResourceManager.Current.GetValue("DoublePosition"), LocalizationResourceManager.Current.GetValue("ManagePosition"), LocalizationResourceManager.Current.GetValue("Delivery") };
                        }
                        else
                        {
                            // The hidden symbol drops Inverse and Double, leaving five entries.
                            Options = new string[] { LocalizationResourceManager.Current.GetValue("ClosePosition"), LocalizationResourceManager.Current.GetValue("CloseByHedge"), LocalizationResourceManager.Current.GetValue("CloseAllByHedge") + " (" + pos.PosSymbol.Name + ")", LocalizationResourceManager.Current.GetValue("ManagePosition"), LocalizationResourceManager.Current.GetValue("Delivery") };
                        }
                    }
                    else
                    {
                        if (pos.PosSymbol.IsVisible)
                        {
                            // Close-all allowed and symbol visible: the full nine-entry list.
                            Options = new string[] { LocalizationResourceManager.Current.GetValue("ClosePosition"), LocalizationResourceManager.Current.GetValue("CloseByHedge"), LocalizationResourceManager.Current.GetValue("CloseAllByHedge") + " (" + pos.PosSymbol.Name + ")", LocalizationResourceManager.Current.GetValue("CloseAllProfitablePositions"), LocalizationResourceManager.Current.GetValue("CloseAllUnprofitablePositions"), LocalizationResourceManager.Current.GetValue("InversePosition"), LocalizationResourceManager.Current.GetValue("DoublePosition"), LocalizationResourceManager.Current.GetValue("ManagePosition"), LocalizationResourceManager.Current.GetValue("Delivery")};
                        }
                        else
                        {
                            Options = new string[] { LocalizationResourceManager.Current.GetValue("ClosePosition"), LocalizationResourceManager.Current.GetValue("CloseByHedge"), LocalizationResourceManager.Current.GetValue("CloseAllByHedge") + " (" + pos.PosSymbol.Name + ")", LocalizationResourceManager.Current.GetValue("CloseAllProfitablePositions"), LocalizationResourceManager.Current.GetValue("CloseAllUnprofitablePositions"), LocalizationResourceManager.Current.GetValue("ManagePosition"), LocalizationResourceManager.Current.GetValue("Delivery")};
                        }

                    }

                }
                else
                {
                    // Positions that are not delivery buys never get a Delivery entry, whatever
                    // the other two flags are.
                    if (VertexAppManager.Instance.SelectedServer.DisableCloseAll)
                    {
                        if (pos.PosSymbol.IsVisible)
                        {
                            Options = new string[] { LocalizationResourceManager.Current.GetValue("ClosePosition"), LocalizationResourceManager.Current.GetValue("CloseByHedge"), LocalizationResourceManager.Current.GetValue("CloseAllByHedge") + " (" + pos.PosSymbol.Name + ")", LocalizationResourceManager.Current.GetValue("InversePosition"), LocalizationResourceManager.Current.GetValue("DoublePosition"), LocalizationResourceManager.Current.GetValue("ManagePosition") };
                        }
                        else
                        {
                            // Close-all disabled and symbol hidden: the shortest menu, with four
                            // entries.
                            Options = new string[] { LocalizationResourceManager.Current.GetValue("ClosePosition"), LocalizationResourceManager.Current.GetValue("CloseByHedge"), LocalizationResourceManager.Current.GetValue("CloseAllByHedge") + " (" + pos.PosSymbol.Name + ")", LocalizationResourceManager.Current.GetValue("ManagePosition") };
                        }

                    }
                    else
                    {
                        if (pos.PosSymbol.IsVisible)
                        {
                            Options = new string[] { LocalizationResourceManager.Current.GetValue("ClosePosition"), LocalizationResourceManager.Current.GetValue("CloseByHedge"), LocalizationResourceManager.Current.GetValue("CloseAllByHedge") + " (" + pos.PosSymbol.Name + ")", LocalizationResourceManager.Current.GetValue("CloseAllProfitablePositions"), LocalizationResourceManager.Current.GetValue("CloseAllUnprofitablePositions"), LocalizationResourceManager.Current.GetValue("InversePosition"), LocalizationResourceManager.Current.GetValue("DoublePosition"), LocalizationResourceManager.Current.GetValue("ManagePosition") };
                        }
                        else
                        {
                            Options = new string[] { LocalizationResourceManager.Current.GetValue("ClosePosition"), LocalizationResourceManager.Current.GetValue("CloseByHedge"), LocalizationResourceManager.Current.GetValue("CloseAllByHedge") + " (" + pos.PosSymbol.Name + ")", LocalizationResourceManager.Current.GetValue("CloseAllProfitablePositions"), LocalizationResourceManager.Current.GetValue("CloseAllUnprofitablePositions"), LocalizationResourceManager.Current.GetValue("ManagePosition") };
                        }

                    }
                }

                // The CloseAllByHedge caption carries the symbol name in parentheses, so its
                // comparison below rebuilds that exact string. Every other entry is matched
                // against a fresh GetValue of its key.
                Result = await UserDialogs.Instance.ActionSheetAsync(pos.PosDesc, "" + LocalizationResourceManager.Current.GetValue("Cancel"), null, null, Options);
                if (LocalizationResourceManager.Current.GetValue("ClosePosition") == Result)
                {
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }
                    else
                    {


                        // PartialClosePage is cached on VertexAppManager. A new page gets FillData
                        // right after construction. A reused page is marked visible and has the
                        // position set on its view model before FillData, then is pushed again
                        // with animation.
                        if (VertexAppManager.Instance.PartialClosePage == null)
                        {
                            VertexAppManager.Instance.PartialClosePage = new PartialClosePage(pos);
                            VertexAppManager.Instance.PartialClosePage.FillData(pos);
                            await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.PartialClosePage, true);
                        }
                        else
                        {
                            VertexAppManager.Instance.PartialClosePage.PageVisible = true;
                            VertexAppManager.Instance.PartialClosePage.PartialCloseViewModel.Position = pos;
                            VertexAppManager.Instance.PartialClosePage.FillData(pos);
                            await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.PartialClosePage, true);
                        }
                    }
                }
                else if (LocalizationResourceManager.Current.GetValue("CloseByHedge") == Result)
                {
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }
                    else
                    {
                        // Collects positions on the same symbol with the opposite BuySell, but
                        // only the count is used. A non-zero count opens CloseByHedgePage for the
                        // tapped position; zero gives a NoPairsFound toast and a journal entry.
                        var Options1 = new List<ActionSheetOption> { };
                        VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach(delegate (OpenPosition HPos)
                        {
                            if (HPos.SymbolId == pos.SymbolId && HPos.BuySell != pos.BuySell)
                            {
                                Options1.Add(new ActionSheetOption(HPos.ToString()));
                            }
                        });
                        if (Options1.Count != 0)
                        {
                            await VertexAppManager.Instance.Navigation.PushAsync(new CloseByHedgePage(pos), true);
                        }
                        else
                        {
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoPairsFound"));
                            App.SaveInJournal($"Cannot Hedge positions, No Pairs found for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");


                        }
                    }
                }
                else if (LocalizationResourceManager.Current.GetValue("ManagePosition") == Result)
                {
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }
                    else
                    {
                        // The unmanaged amount is the position amount minus the sum of its
                        // ManageOrders amounts. An amount of 5 with manage orders of 2 and 3
                        // leaves 0, which blocks the page with AllAmountManaged. This test runs
                        // before the frozen check, so a fully managed frozen position reports
                        // AllAmountManaged.
                        decimal managedAmount = default;
                        managedAmount = 0;
                        decimal pendingAmount;
                        pendingAmount = 0;
                        pos.ManageOrders.ForEach(delegate (PendingOrder x)
                        {
                            managedAmount = managedAmount + x.Amount;
                        });
                        pendingAmount = pos.Amount - managedAmount;
                        if (double.Parse(pendingAmount.ToString(), System.Globalization.CultureInfo.InvariantCulture) == 0)
                        {
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("AllAmountManaged"));
                            App.SaveInJournal($"All amount are managed for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                        }
                        else if (pos.IsFreezed) { App.ToastMSG(LocalizationResourceManager.Current.GetValue("PositionFreezed")); App.SaveInJournal($"Cannot Close position; position is freezed for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}"); }
                        else
                        {
                            // ManagePage is cached like ModifyManagePage. A reused page and its
                            // manageOrderViewModel are both refilled, and any exception there
                            // rebuilds the page before it is pushed.
                            if (VertexAppManager.Instance.ManagePage == null)
                            {
                                VertexAppManager.Instance.ManagePage = new ManagePage(pos);
                                await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.ManagePage, true);
                            }
                            else
                            {

                                try
                                {
                                    VertexAppManager.Instance.ManagePage.FillData(pos);
                                    VertexAppManager.Instance.ManagePage.manageOrderViewModel.FillData(pos);
                                    await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.ManagePage, true);
                                }
                                catch (Exception ex)
                                {
                                    VertexAppManager.Instance.ManagePage = new ManagePage(pos);
                                    await VertexAppManager.Instance.Navigation.PushAsync(VertexAppManager.Instance.ManagePage, true);
                                }

                            }
                        }

                    }
                }
                else if (LocalizationResourceManager.Current.GetValue("Delivery") == Result)
                {
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }
                    else
                    {
                        // With isNewDelivery, the position goes into DeliveryOrder, isFixing is
                        // cleared, and the symbol's delivery items are requested, with no page
                        // pushed. Otherwise a CartPage for the position is pushed without
                        // animation.
                        if (VertexAppManager.Instance.SelectedServer.isNewDelivery)
                        {
                            VertexAppManager.Instance.DataBuffer.isFixing = false;
                            VertexAppManager.Instance.DataBuffer.DeliveryOrder = pos;
                            VertexAppManager.Instance.ClientService.GetSymbolDeliveryItems(pos.SymbolId);
                        }
                        else
                        {
                            await VertexAppManager.Instance.Navigation.PushAsync(new CartPage(pos), false);
                        }



                    }
                }
                else if (LocalizationResourceManager.Current.GetValue("CloseAllProfitablePositions") == Result)
                {
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }
                    else
                    {
                        // CloseProfitSelected and CloseUnProfitSelected act on every open position
                        // with positive or negative ProfitLoss. They ignore which row was tapped
                        // and what is checked.
                        CloseProfitSelected();

                    }
                }
                else if (LocalizationResourceManager.Current.GetValue("CloseAllUnprofitablePositions") == Result)
                {
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }
                    else
                    {

                        CloseUnProfitSelected();
                    }
                }
                else if (LocalizationResourceManager.Current.GetValue("InversePosition") == Result)
                {
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }
                    else
                    {
                        InversePosition(pos);
                    }
                }
                else if (LocalizationResourceManager.Current.GetValue("DoublePosition") == Result)
                {
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }
                    else
                    {
                        DoublePosition(pos);
                    }
                }
                else if ((LocalizationResourceManager.Current.GetValue("CloseAllByHedge") + " (" + pos.PosSymbol.Name + ")") == Result)
                {
                    // This branch matches the caption-plus-symbol-name string built into Options
                    // above, so a menu for another symbol cannot trigger it.
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }
                    else
                    {
                        CloseAllByHedge(pos);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Pairs buy and sell positions of the tapped position's symbol (frozen ones excluded) into
        /// ticket-against-ticket closes. The first pass splits them into BuyLots and SellLots. The
        /// matching pass walks both from largest to smallest, consuming amounts and adding one
        /// entry to BuyTickets, SellTickets and Lots per pair. If no pair forms, a NoPairsFound
        /// toast and a journal entry replace the request.
        /// </summary>
        private void CloseAllByHedge(OpenPosition pos)
        {
            String Lots = "";
            String BuyTickets = "";
            String SellTickets = "";
            List<HedgePosition> BuyLots = new List<HedgePosition> { };
            List<HedgePosition> SellLots = new List<HedgePosition> { };
            // A position with BuySell 1 goes to the buy side; every other BuySell value goes to
            // the sell side.
            VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach(delegate (OpenPosition position)
            {
                if (pos.SymbolId == position.SymbolId && !position.IsFreezed)
                {
                    if (Lots == "")
                    {
                        Lots = position.Amount.ToString();
                    }
                    else
                    {
                        Lots = Lots + "," + position.FormattedAmount;
                    }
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
                        HedgePosition hedgePosition = new HedgePosition
                        {
                            Amount = position.Amount,
                            TicketID = position.Id.ToString(),
                        };
                        BuyLots.Add(hedgePosition);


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
                        HedgePosition hedgePosition = new HedgePosition
                        {
                            Amount = position.Amount,
                            TicketID = position.Id.ToString(),
                        };
                        SellLots.Add(hedgePosition);
                    }
                }
            });
            // Both lists are sorted by amount, ascending, so the reverse loops below start from
            // the largest lots.
            BuyLots.Sort(delegate (HedgePosition x, HedgePosition y)
              {
                  return x.Amount.CompareTo(y.Amount);
              });
            SellLots.Sort(delegate (HedgePosition x, HedgePosition y)
              {
                  return x.Amount.CompareTo(y.Amount);
              });
            // The strings built during the first pass are cleared here; only BuyLots and SellLots
            // carry into the matching.
            SellTickets = "";
            BuyTickets = "";
            Lots = "";
            // Each pair closes the smaller remaining amount, and that side drops to zero. Example:
            // buys B1=1 and B3=3, sells S1=2 and S2=2 (S2 sorted last). The pairs are B3/S2 lot 2,
            // B3/S1 lot 1, then B1/S1 lot 1. That gives BuyTickets "B3,B3,B1", SellTickets
            // "S2,S1,S1" and Lots "2,1,1", so a ticket can repeat while the three lists stay
            // aligned.
            for (int i = BuyLots.Count - 1; i >= 0; i--)
            {
                for (int j = SellLots.Count - 1; j >= 0; j--)
                {
                    if (BuyLots[i].Amount > 0 && SellLots[j].Amount > 0)
                    {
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
                        // When the buy remainder is at least the sell remainder, the whole sell
                        // remainder becomes the lot. Otherwise the whole buy remainder does, and
                        // the other side keeps the difference for later pairs.
                        if (BuyLots[i].Amount >= SellLots[j].Amount)
                        {
                            BuyLots[i].Amount = BuyLots[i].Amount - SellLots[j].Amount;
                            if (Lots == "")
                            {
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
            // Both ticket strings are filled together inside the loop, so either one being empty
            // means no pair formed.
            if (BuyTickets == "")
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoPairsFound"));
                App.SaveInJournal($"Cannot Hedge positions, No Pairs found for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            if (SellTickets == "")
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoPairsFound"));
                App.SaveInJournal($"Cannot Hedge positions, No Pairs found for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;
            }
            // Both reference prices are passed. As in the close-selected paths, 1 is sent for both
            // when the tapped position's symbol has no ReferenceSymbol.
            VertexAppManager.Instance.ClientService.CloseByHedge(BuyTickets, SellTickets, Lots, pos.PosSymbol.ReferenceSymbol == null ? 1 : pos.PosSymbol.ReferenceSymbol.AskWithSpread, pos.PosSymbol.ReferenceSymbol == null ? 1 : pos.PosSymbol.ReferenceSymbol.BidWithSpread);

        }
        /// <summary>
        /// Validates the position, then closes it in full with CloseOrder; no opposite order is
        /// placed in this method. It refuses BuyOnly symbols first, then frozen positions, then
        /// amounts outside the deal range, then amounts off the lot step. Each refusal shows a
        /// toast, writes a journal entry and clears IsLoading.
        /// </summary>
        private void InversePosition(OpenPosition pos)
        {
            if (pos.PosSymbol.BuyOnly)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("BuyOnly"));
                App.SaveInJournal($"Cannot place sell position, Symbol is on buy only for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                IsLoading = false;
            }
            else if (pos.IsFreezed) { App.ToastMSG(LocalizationResourceManager.Current.GetValue("PositionFreezed")); App.SaveInJournal($"Cannot Close position; position is freezed for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}"); IsLoading = false; }
            else if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                IsLoading = false;
            }
            else if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != decimal.Zero)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                IsLoading = false;
            }

            else
            {
                // The Id is added to InversePositions before CloseOrder is called, so it is
                // already recorded when the close request is sent.
                VertexAppManager.Instance.DataBuffer.InversePositions.Add(pos.Id);
                VertexAppManager.Instance.ClientService.CloseOrder(VertexAppManager.Instance.DataBuffer.SelectedAccount, pos.Amount.ToString(), pos.Id, "");
                // Only this success path hides the UserDialogs loading overlay; the refusal paths
                // clear IsLoading instead.
                UserDialogs.Instance.HideLoading();
            }
        }
        /// <summary>
        /// Opens a second order with the same symbol, side and amount as the position, after the
        /// same range and lot-step checks as GoToMarketCall; failures are journaled here as well.
        /// The order comment names the source position, for example "Double of position #1254".
        /// </summary>
        private void DoublePosition(OpenPosition pos)
        {
            if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
            {
                IsLoading = false;
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");

                return;
            }
            else if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != decimal.Zero)
            {
                IsLoading = false;
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return;

            }
            else
            {
                decimal freeMargin;

                if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
                {
                    freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin;
                }
                else
                {
                    freeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance
                           + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit
                           - VertexAppManager.Instance.DataBuffer.AccountSummary.NetProfit;
                }
                // Only BuySell 1 (buy at AskWithSpread) and -1 (sell at BidWithSpread) place an
                // order. Any other value passes the checks and sends nothing.
                if (pos.BuySell == 1)
                {
                    VertexAppManager.Instance.ClientService.NewBuyOrder(pos.SymbolId, 1, pos.Amount,
                        pos.PosSymbol.AskWithSpread, freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, pos.PosSymbol.LastQuoteTime, "", $"Double of position #{pos.Id}", "", 0, -1, "", "");
                }

                if (pos.BuySell == -1)
                {
                    VertexAppManager.Instance.ClientService.newSellOrder(pos.SymbolId, -1, pos.Amount,
                        pos.PosSymbol.BidWithSpread, freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, pos.PosSymbol.LastQuoteTime, "", $"Double of position #{pos.Id}", "", 0, -1, "", "");

                }

            }
        }

        /// <summary>
        /// State of the positions select-all toggle. SelectAllCommand flips it, and CloseSelected
        /// sets it to false at the end of a run that gets past its own checks.
        /// </summary>
        private bool _IsAllPosSelected;
        public bool IsAllPosSelected
        {
            get { return this._IsAllPosSelected; }
            set { SetProperty(ref _IsAllPosSelected, value); }
        }
        private bool _IsAllOrdersSelected;

        public bool IsAllOrdersSelected
        {
            get { return this._IsAllOrdersSelected; }
            set { SetProperty(ref _IsAllOrdersSelected, value); }
        }
        private bool _isTradeListEmpty;

        public bool IsTradeListEmpty
        {
            get { return this._isTradeListEmpty; }
            set { SetProperty(ref _isTradeListEmpty, value); }
        }
        /// <summary>
        /// Set true just before CloseSelected sends its CloseSelectedOrders request.
        /// </summary>
        private bool _busyIndicatorVisible;

        public bool BusyIndicatorVisible
        {
            get { return this._busyIndicatorVisible; }
            set { SetProperty(ref _busyIndicatorVisible, value); }
        }
        /// <summary>
        /// CancelSelected sets this true when a cancel request goes out and false when nothing
        /// could be cancelled.
        /// </summary>
        private bool _busyIndicatorOrdersVisible;

        public bool BusyIndicatorOrdersVisible
        {
            get { return this._busyIndicatorOrdersVisible; }
            set { SetProperty(ref _busyIndicatorOrdersVisible, value); }
        }
        /// <summary>
        /// Sets or clears isChecked on every buffered position, frozen ones included, then flips
        /// IsAllPosSelected. SelectUnselectText is left unchanged.
        /// </summary>
        private void SelectAllCommand()
        {
            if (!IsAllPosSelected)
            {
                if (VertexAppManager.Instance.DataBuffer.PositionsBuffer.Count > 0)
                    VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach(delegate (OpenPosition x)
                    {
                        x.isChecked = true;
                    });
            }
            else
            {
                VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach(delegate (OpenPosition x)
                {
                    x.isChecked = false;
                });
            }
            IsAllPosSelected = !IsAllPosSelected;
        }
        /// <summary>
        /// Closes all checked positions in one CloseSelectedOrders request, after the per-symbol
        /// and per-position amount checks. Any exception is only tracked, so a failure leaves the
        /// selection unchanged and shows nothing.
        /// </summary>
        private void CloseSelected()
        {

            try
            {
                String TicketIDs = "";
                String Amounts = "";
                String Symbols = "";
                String Prices = "";
                String askPrices = "";
                String bidPrices = "";
                String date = "";
                bool checkConditions = false;
                bool AllIsFreezed = true;

                //group by symbol
                var t = VertexAppManager.Instance.DataBuffer.PositionsBuffer.Where(pos => pos.isChecked && !pos.IsFreezed)
                    .GroupBy(t => t.PosSymbol)
                    .Select(t => new
                    {
                        Symbol = t.Key,
                        Amount = t.Sum(ta => ta.Amount),
                        positions = t.ToList()
                    }).ToList();


                // Set when at least one symbol group stays within MaxAmountPerDeal. If no group
                // does, the method resets only SelectUnselectText and returns.
                bool selected = false;

                // AllIsFreezed stays true unless some position is both checked and not frozen.
                // That includes the case where nothing is checked at all, and the method then
                // stops with a toast.
                VertexAppManager.Instance.DataBuffer.PositionsBuffer.ForEach(delegate (OpenPosition pos)
                   {
                       if (!pos.IsFreezed)
                       {
                           if (pos.isChecked)
                           {
                               AllIsFreezed = false;
                           }
                       }
                   });
                if (AllIsFreezed)
                {
                    App.ToastMSG("All selected positions are freezed");
                    return;
                }
                if (
              t.Count == 0)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoSelectedTrades"));
                    return;
                }
                else
                {
                    // A symbol's checked amounts are summed and compared with its
                    // MaxAmountPerDeal. With a maximum of 5, two checked positions of 3 on one
                    // symbol total 6, so both are unchecked and neither is sent, while other
                    // symbols continue.
                    for (int i = 0; i < t.Count; i++)
                    {
                        if (t[i].Amount > t[i].Symbol.MaxAmountPerDeal)
                        {
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount") + " " + t[i].Symbol.Name);
                            App.SaveInJournal($"Cannot place order, invalid Amount {t[i].Symbol.Name} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                            t[i].positions.ForEach(delegate (OpenPosition pos)
                            {
                                pos.isChecked = false;
                            });
                        }
                        else
                        {

                            selected = true;
                        }
                    }
                    if (!selected)
                    {
                        SelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
                        return;
                    }
                    else
                    {
                        // Frozen positions are skipped here even when checked. Each position then
                        // also has to pass its own min/max
                        // range and lot-step checks, and failing positions are unchecked.
                        foreach (OpenPosition pos in VertexAppManager.Instance.DataBuffer.PositionsBuffer)
                        {
                            if (pos.isChecked && !pos.IsFreezed)
                            {
                                // Per-position range check: with MinAmountPerDeal 0.5 and
                                // MaxAmountPerDeal 10, an amount of 0.3 or 12 is unchecked and
                                // skipped. checkConditions records that at least one position
                                // failed.
                                if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
                                {
                                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                                    App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                                    checkConditions = true;
                                    pos.isChecked = false;

                                }
                                else if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != decimal.Zero)
                                {
                                    // Lot-step check: 1.25 against a step of 0.5 leaves 0.25 and
                                    // fails, while 1.5 leaves 0 and passes.
                                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                                    App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                                    checkConditions = true;
                                    pos.isChecked = false;

                                }
                                else if (TicketIDs == "")
                                {
                                    // The first accepted position starts all seven lists and later
                                    // ones append with a comma. Entry k of TicketIDs, Amounts,
                                    // Symbols, Prices, askPrices, bidPrices and date therefore
                                    // belongs to the same position.
                                    TicketIDs = pos.Id.ToString();
                                    Amounts = pos.Amount.ToString();
                                    Symbols = pos.SymbolId.ToString();
                                    Prices = pos.CurrentPrice.ToString();
                                    // A symbol without a ReferenceSymbol contributes "1" as both
                                    // of its reference prices.
                                    if (pos.PosSymbol.ReferenceSymbol == null)
                                    {
                                        askPrices = "1";
                                        bidPrices = "1";
                                    }
                                    else
                                    {
                                        askPrices = pos.PosSymbol.ReferenceSymbol.AskWithSpread.ToString();
                                        bidPrices = pos.PosSymbol.ReferenceSymbol.BidWithSpread.ToString();
                                    }
                                    date = pos.PosSymbol.LastQuoteTime;

                                }
                                else
                                {
                                    TicketIDs = TicketIDs + "," + pos.Id.ToString();
                                    Amounts = Amounts + "," + pos.Amount.ToString();
                                    Symbols = Symbols + "," + pos.SymbolId.ToString();
                                    Prices = Prices + "," + pos.CurrentPrice.ToString();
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
                                    askPrices = askPrices + "," + TemprefAskPrices;
                                    bidPrices = bidPrices + "," + TemprefBidPrices;
                                    date = date + "," + pos.PosSymbol.LastQuoteTime;
                                }

                            }
                        }
                        // A request goes out only if at least one position passed every check;
                        // that one request then carries every accepted ticket.
                        if (TicketIDs != "")
                        {

                            string[] TempTickets = TicketIDs.Split(new string[] { "," }, StringSplitOptions.None);
                            // The local TicketIDs shadows the field, so the list is copied into
                            // the field explicitly before sending.
                            this.TicketIDs = TicketIDs;
                            BusyIndicatorVisible = true;
                            // The lists are passed in this order: tickets, symbols, current
                            // prices, reference ask prices, amounts, quote times, an empty string,
                            // then reference bid prices.
                            VertexAppManager.Instance.ClientService.CloseSelectedOrders(TicketIDs, Symbols, Prices,
                                  askPrices, Amounts, date, "", bidPrices);

                        }
                        else if (checkConditions)
                        {
                            // Every checked position failed its own checks; their toasts are
                            // already shown, and the selection text and toggle are left as they
                            // are.
                            return;
                        }
                        else
                        {
                            App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoSelectedPositions"));
                            App.SaveInJournal($"Cannot Close positions, no selected positions for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                        }
                        // Reached after a request is sent or after the NoSelectedPositions toast,
                        // and returns the select-all caption and toggle to their unselected state.
                        SelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
                        IsAllPosSelected = false;
                    }



                }

            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }

        /// <summary>
        /// Sends one CloseSelectedOrders request for all unfrozen positions with ProfitLoss above
        /// zero, without reading or changing isChecked. A symbol whose profitable positions
        /// together exceed MaxAmountPerDeal gets one toast, and none of its positions are sent. The
        /// rest pass the same per-position checks as CloseSelected and build the same aligned comma
        /// lists.
        /// </summary>
        private void CloseProfitSelected()
        {

            try
            {
                String TicketIDs = "";
                String Amounts = "";
                String Symbols = "";
                String Prices = "";
                String askPrices = "";
                String bidPrices = "";
                String date = "";
                bool checkConditions = false;
                //group by symbol
                var t = VertexAppManager.Instance.DataBuffer.PositionsBuffer.Where(pos => pos.ProfitLoss > 0 && !pos.IsFreezed)
                    .GroupBy(t => t.PosSymbol)
                    .Select(t => new
                    {
                        Symbol = t.Key,
                        Amount = t.Sum(ta => ta.Amount),
                        positions = t.ToList()
                    }).ToList();



                // This pass only reports over-limit symbols. The skip itself happens in the loop
                // below, where the group total is compared again.
                for (int i = 0; i < t.Count; i++)
                {
                    if (t[i].Amount > t[i].Symbol.MaxAmountPerDeal)
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount") + " " + t[i].Symbol.Name);
                        App.SaveInJournal($"Cannot place order, invalid Amount {t[i].Symbol.Name} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                    }
                }
                foreach (OpenPosition pos in VertexAppManager.Instance.DataBuffer.PositionsBuffer)
                {
                    if (pos.ProfitLoss > 0 && !pos.IsFreezed)
                    {
                        // Groups are looked up by symbol name, not by symbol object. Frozen
                        // profitable positions are skipped by the check above and are never
                        // sent.
                        var Temp = t.FirstOrDefault(a => a.Symbol.Name == pos.PosSymbol.Name);
                        if (Temp != null)
                        {
                            // An over-limit group was already reported above, so its positions are
                            // left out with no further message.
                            if (Temp.Amount > pos.PosSymbol.MaxAmountPerDeal)
                            {

                            }
                            else
                            {
                                if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
                                {
                                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                                    App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                                    checkConditions = true;

                                }
                                else if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != decimal.Zero)
                                {
                                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                                    App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                                    checkConditions = true;

                                }
                                else if (TicketIDs == "")
                                {
                                    TicketIDs = pos.Id.ToString();
                                    Amounts = pos.Amount.ToString();
                                    Symbols = pos.SymbolId.ToString();
                                    Prices = pos.CurrentPrice.ToString();
                                    if (pos.PosSymbol.ReferenceSymbol == null)
                                    {
                                        askPrices = "1";
                                        bidPrices = "1";
                                    }
                                    else
                                    {
                                        askPrices = pos.PosSymbol.ReferenceSymbol.AskWithSpread.ToString();
                                        bidPrices = pos.PosSymbol.ReferenceSymbol.BidWithSpread.ToString();
                                    }
                                    date = pos.PosSymbol.LastQuoteTime;

                                }
                                else
                                {
                                    TicketIDs = TicketIDs + "," + pos.Id.ToString();
                                    Amounts = Amounts + "," + pos.Amount.ToString();
                                    Symbols = Symbols + "," + pos.SymbolId.ToString();
                                    Prices = Prices + "," + pos.CurrentPrice.ToString();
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
                                    askPrices = askPrices + "," + TemprefAskPrices;
                                    bidPrices = bidPrices + "," + TemprefBidPrices;
                                    date = date + "," + pos.PosSymbol.LastQuoteTime;
                                }
                            }
                        }
                    }
                }

                // Unlike CloseSelected, this path sets no busy indicator and resets no selection
                // state.
                if (TicketIDs != "")
                {



                    VertexAppManager.Instance.ClientService.CloseSelectedOrders(TicketIDs, Symbols, Prices,
                          askPrices, Amounts, date, "", bidPrices);
                }
                else if (!checkConditions)
                {
                    // The NoSelectedPositions toast appears only when nothing was sent and no
                    // position failed a check. That happens when there are no profitable positions
                    // or when every symbol was over its limit.
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoSelectedPositions"));
                    App.SaveInJournal($"Cannot Close positions, no selected positions for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }

            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }
        /// <summary>
        /// Mirror of CloseProfitSelected for unfrozen positions with ProfitLoss below zero.
        /// Positions at exactly zero belong to neither path.
        /// </summary>
        private void CloseUnProfitSelected()
        {

            try
            {
                String TicketIDs = "";
                String Amounts = "";
                String Symbols = "";
                String Prices = "";
                String askPrices = "";
                String bidPrices = "";
                String date = "";
                bool checkConditions = false;

                var t = VertexAppManager.Instance.DataBuffer.PositionsBuffer.Where(pos => pos.ProfitLoss < 0 && !pos.IsFreezed)
                   .GroupBy(t => t.PosSymbol)
                   .Select(t => new
                   {
                       Symbol = t.Key,
                       Amount = t.Sum(ta => ta.Amount),
                       positions = t.ToList()
                   }).ToList();



                for (int i = 0; i < t.Count; i++)
                {
                    if (t[i].Amount > t[i].Symbol.MaxAmountPerDeal)
                    {
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount") + " " + t[i].Symbol.Name);
                        App.SaveInJournal($"Cannot place order, invalid Amount {t[i].Symbol.Name} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                    }
                }
                // As in CloseProfitSelected, positions are matched to their group by symbol name,
                // and over-limit groups are skipped without another toast.
                foreach (OpenPosition pos in VertexAppManager.Instance.DataBuffer.PositionsBuffer)
                {
                    if (pos.ProfitLoss < 0 && !pos.IsFreezed)
                    {
                        var Temp = t.FirstOrDefault(a => a.Symbol.Name == pos.PosSymbol.Name);
                        if (Temp != null)
                        {
                            if (Temp.Amount > pos.PosSymbol.MaxAmountPerDeal)
                            {

                            }
                            else
                            {
                                if (pos.Amount > pos.PosSymbol.MaxAmountPerDeal || pos.Amount < pos.PosSymbol.MinAmountPerDeal)
                                {
                                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                                    App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                                    checkConditions = true;

                                }
                                else if (decimal.Remainder(pos.Amount, pos.PosSymbol.MinAmountPerDeal) != decimal.Zero)
                                {
                                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                                    App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                                    checkConditions = true;

                                }
                                else if (TicketIDs == "")
                                {
                                    TicketIDs = pos.Id.ToString();
                                    Amounts = pos.Amount.ToString();
                                    Symbols = pos.SymbolId.ToString();
                                    Prices = pos.CurrentPrice.ToString();
                                    if (pos.PosSymbol.ReferenceSymbol == null)
                                    {
                                        askPrices = "1";
                                        bidPrices = "1";
                                    }
                                    else
                                    {
                                        askPrices = pos.PosSymbol.ReferenceSymbol.AskWithSpread.ToString();
                                        bidPrices = pos.PosSymbol.ReferenceSymbol.BidWithSpread.ToString();
                                    }
                                    date = pos.PosSymbol.LastQuoteTime;

                                }
                                else
                                {
                                    TicketIDs = TicketIDs + "," + pos.Id.ToString();
                                    Amounts = Amounts + "," + pos.Amount.ToString();
                                    Symbols = Symbols + "," + pos.SymbolId.ToString();
                                    Prices = Prices + "," + pos.CurrentPrice.ToString();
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
                                    askPrices = askPrices + "," + TemprefAskPrices;
                                    bidPrices = bidPrices + "," + TemprefBidPrices;
                                    date = date + "," + pos.PosSymbol.LastQuoteTime;
                                }
                            }
                        }
                    }
                }

                if (TicketIDs != "")
                {
                    VertexAppManager.Instance.ClientService.CloseSelectedOrders(TicketIDs, Symbols, Prices,
                          askPrices, Amounts, date, "", bidPrices);
                }
                else if (!checkConditions)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoSelectedPositions"));
                    App.SaveInJournal($"Cannot Close positions, no selected positions for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }

            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }


        /// <summary>
        /// Checks every unfrozen profitable position, then runs CloseSelected. Positions the user
        /// had already checked are closed with them, and all of CloseSelected's checks and resets
        /// apply.
        /// </summary>
        private void CloseProfitablePositions()
        {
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
        /// Checks every position with negative ProfitLoss, frozen ones included. CloseSelected then
        /// leaves frozen positions out of the request, but they stay checked.
        /// </summary>
        private void CloseUnProfitablePositions()
        {
            try
            {
                foreach (OpenPosition pos in VertexAppManager.Instance.DataBuffer.PositionsBuffer)
                {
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
        /// Working copy of a position's ticket and amount. CloseAllByHedge lowers Amount as it
        /// pairs lots, leaving the buffered positions unchanged.
        /// </summary>
        private class HedgePosition
        {
            public string TicketID;
            public decimal Amount;
        }
        /// <summary>
        /// Current queries for the pending-order and fixed-order filters, read by
        /// FilterPendingOrders and FilterFixed on each refresh.
        /// </summary>
        private System.String orderSearch;
        private System.String fixsearch;
        /// <summary>
        /// Same flow as ExecuteTradeSearch for the pending-order list. IsOrderListEmpty is updated
        /// from the rows left after the refresh.
        /// </summary>
        private void ExecuteOrderSearch(string query)
        {
            orderSearch = query;
            if (VertexAppManager.Instance.TradePage.OrderListDataSource != null)
            {
                VertexAppManager.Instance.TradePage.OrderListDataSource.Filter = FilterPendingOrders;
                VertexAppManager.Instance.TradePage.OrderListDataSource.RefreshFilter();
                IsOrderListEmpty = VertexAppManager.Instance.TradePage.OrderListDataSource.DisplayItems.Count == 0;

            }
        }
        /// <summary>
        /// Filters the fixed-order list the same way, but no empty flag is kept for it.
        /// </summary>
        private void ExecuteFixedSearch(string query)
        {
            fixsearch = query;

            if (VertexAppManager.Instance.TradePage.FixedOrderListDataSource != null)
            {
                VertexAppManager.Instance.TradePage.FixedOrderListDataSource.Filter = FilterFixed;
                VertexAppManager.Instance.TradePage.FixedOrderListDataSource.RefreshFilter();

            }

        }
        /// <summary>
        /// Same matching as FilterTrades for PendingOrder rows: the query must appear in the symbol
        /// name or the Id, with case ignored.
        /// </summary>
        private Boolean FilterPendingOrders(object obj)
        {

            if (String.IsNullOrEmpty(orderSearch))
            {
                return true;
            }
            else
            {
                var order = obj as PendingOrder;
                if (order.SymbolName.IndexOf(orderSearch, StringComparison.OrdinalIgnoreCase) >= 0 || order.Id.ToString().IndexOf(orderSearch, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }
        private Boolean FilterFixed(object obj)
        {

            if (String.IsNullOrEmpty(fixsearch))
            {
                return true;
            }
            else
            {
                var order = obj as FixedOrder;

                // Lower-casing both sides with the invariant culture makes this a case-insensitive
                // substring test on symbol name and Id, like the other two filters.
                if (order.SymbolName.ToLowerInvariant().Contains(fixsearch.ToLowerInvariant()) || order.Id.ToString().ToLowerInvariant().Contains(fixsearch.ToLowerInvariant()))
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Sets or clears isChecked on every pending order and flips IsAllOrdersSelected. The
        /// select branch skips a null or empty list, while the deselect branch iterates the list
        /// directly.
        /// </summary>
        private void OrderSelectAllCommand()
        {

            if (!IsAllOrdersSelected)
            {
                if (PendingOrders != null)
                    if (PendingOrders.Count > 0)
                        PendingOrders.ForEach(delegate (PendingOrder x)
                        {
                            x.isChecked = true;
                        });
            }
            else
            {
                PendingOrders.ForEach(delegate (PendingOrder x)
                {
                    x.isChecked = false;
                });
            }
            IsAllOrdersSelected = !IsAllOrdersSelected;

        }
        /// <summary>
        /// Splits checked pending orders by TransType: "LO" tickets go to CancelSelectedLimits and
        /// "ST" tickets to CancelSelectedManages, one request per non-empty list, so both can go
        /// out. Example: checked LO 11, ST 12, LO 13 and DL 14 send limits "11,13" and manages
        /// "12". A selection of only DL 14 sends nothing and shows
        /// CancelErrorOnMarketDeliveryOrders.
        /// </summary>
        private void CancelSelected()
        {

            try
            {
                String LimitTickets = "";
                String ManageTickets = "";

                int selectedOrders = 0;
                foreach (PendingOrder order in VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer)
                {
                    if (order.isChecked)
                    {
                        selectedOrders++;
                        if (order.TransType == "LO")
                        {
                            if (LimitTickets == "")
                            {
                                LimitTickets = order.Id.ToString();
                            }
                            else
                            {
                                LimitTickets = LimitTickets + "," + order.Id.ToString();
                            }

                        }
                        else if (order.TransType == "ST")
                        {
                            if (ManageTickets == "")
                            {
                                ManageTickets = order.Id.ToString();
                            }
                            else
                            {
                                ManageTickets = ManageTickets + "," + order.Id.ToString();
                            }
                        }
                    }
                }
                if (LimitTickets != "")
                {
                    // The busy indicator is turned on and the ticket list kept in SelectedOrderIDs
                    // before the request. The caption returns to SelectAll, but
                    // IsAllOrdersSelected and the isChecked flags are not reset here.
                    BusyIndicatorOrdersVisible = true;
                    SelectedOrderIDs = LimitTickets;
                    VertexAppManager.Instance.ClientService.CancelSelectedLimits(LimitTickets);
                    OrdersSelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
                }
                if (ManageTickets != "")
                {
                    BusyIndicatorOrdersVisible = true;
                    SelectedManagedIDs = ManageTickets;
                    VertexAppManager.Instance.ClientService.CancelSelectedManages(ManageTickets);
                    OrdersSelectUnselectText = LocalizationResourceManager.Current.GetValue("SelectAll");
                }
                int count = selectedOrders;
                int pendingOrdersCount = VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Count;

                // Nothing was sent. A non-zero selectedOrders means only types that cannot be
                // cancelled were checked; zero means nothing was checked, and each case gets its
                // own toast and journal entry.
                if (LimitTickets == "" && ManageTickets == "")
                {

                    if (selectedOrders != 0)
                    {
                        BusyIndicatorOrdersVisible = false;
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("CancelErrorOnMarketDeliveryOrders"));
                        App.SaveInJournal($"You cannot cancel market orders Or delivery Orders for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");

                    }
                    else
                    {
                        BusyIndicatorOrdersVisible = false;
                        App.ToastMSG(LocalizationResourceManager.Current.GetValue("NoSelectedOrders"));
                        App.SaveInJournal($"Cannot Cancel orders, No selected orders for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");

                    }

                }
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);

            }
        }

    }
}
