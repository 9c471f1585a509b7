/*
 * Holds the app's in-memory trading state: accounts, symbols, open positions, orders, mail,
 * alerts, news, statement data and session flags. The constructor creates the collections and
 * hooks handlers on six of them. Each handler queues work on the main thread that sets an
 * empty-list flag on a view model reached through VertexAppManager.Instance. The positions handler
 * also maintains NetTradeBuffer as one aggregate row per symbol and side, with a hedge label.
 * SetSymbolsBuffer merges a fresh symbol list into SymbolsBuffer in place and can choose the chart
 * symbol. The Get methods are linear searches by id over the shared DataBuffer instance, and
 * within this class only the AccountSummary setter raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SyneTro.Responses;


using SyneTro.Models;
using Xamarin.Forms;
using MvvmHelpers;
using SyneTro.Models.Responses;
using SyneTro.Views;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;
using SyneTro.ViewModels;

namespace SyneTro
{
    /// <summary>
    /// Implements INotifyPropertyChanged, but most members are plain auto-properties or public
    /// fields that raise no change event, so bindings to them see only the value present when they
    /// were bound.
    /// </summary>
    public class Buffers : INotifyPropertyChanged
    {
        //Globals
        public double GmtOffset { get; internal set; } = 0;
        /// <summary>
        /// A public field rather than a property, so changes to it never notify.
        /// </summary>
        public bool isLoadingAccount = false;
        public long GWStep { get; internal set; }=0;
        public bool TermsAccepted { get; internal set; } = false;
        public long SelectedAccount { get; internal set; }
        public long SelectedClient { get; internal set; }
        public string LastTickTime { get; internal set; }

        public Account CurrentAccount { get; internal set; }
        public bool EnableNews { get; internal set; } = false;
        /// <summary>
        /// Created in the constructor and never reassigned in this class.
        /// </summary>
        public Globals GlobalsBuffer;

        public bool ReadOnly { get; internal set; }

        public bool isFixing { get; internal set; } = false;
        public bool SelectedAccountChanged { get; internal set; } = false;



        /*data buffers*/
        public ObservableCollection<Account> AccountsBuffer { get; set; }
        /// <summary>
        /// Keyed by symbol Id, and SetSymbolsBuffer relies on that: it looks symbols up by Id and
        /// adds new ones under Id.
        /// </summary>
        public ObservableDictionary<long, MWSymbol> SymbolsBuffer { get; set; }
        public ObservableDictionary<string, string> PrivsBuffer { get; set; }
        public ObservableCollection<OpenPosition> PositionsBuffer { get; set; } 
        public ObservableCollection<DeliveryItem> DeliveryItems { get; set; }
        /// <summary>
        /// Holds position ids only; GetInversePosition checks membership by returning the id
        /// itself, or 0 when it is absent.
        /// </summary>
        public List<long> InversePositions { get; set; }
        /// <summary>
        /// Each row is an aggregate built by PositionsBuffers_CollectionChanged, and its Key has
        /// the form "SymbolId,BuySell", so a buy on symbol 42 is stored under "42,1".
        /// </summary>
        public ObservableCollection<OpenPosition> NetTradeBuffer { get; set; } 
        public ObservableCollection<PendingOrder> PendingOrdersBuffer { get; set; } 
        public ObservableCollection<Provider> ProvidersBuffer { get; set; } 
        public ObservableCollection<FixedOrder> FixedOrdersBuffer { get; set; } 
        /// <summary>
        /// Computed on every read from the history page's view model, so it is null until that view
        /// model exists; both GetHitoryRow overloads check for this.
        /// </summary>
        public ObservableCollection<AccountHistory> HistoryBuffer { get{ return VertexAppManager.Instance.HistoryPageViewModel?.History; } }
        public ObservableCollection<AccountHistory> HistoryAnalyticsBuffer { get; set; } 
        public ObservableCollection<Mail> MailsBuffers { get; set; } 
        public ObservableCollection<Alert> AlertsBuffers { get; set; } 
        public ObservableCollection<News> NewsBuffer { get; set; } 
        public ObservableCollection<Departement> DepartmentsBuffer { get; set; } 
        public Summary StatementReportSummary;
        public ObservableCollection<OpenPosition> StatementPositionsBuffer { get; set; } 
        public ObservableCollection<StatementHistory> StatementTransBuffer { get; set; } 
        public ObservableDictionary<long, StatementReport> StatementReports { get; set; } 

        public string ReportFromDate { get; internal set; }
        public string ReportTODate { get; internal set; }
        public string ReportSelectedAccount { get; internal set; }
        public List<Account> StatementReportAccounts { get; internal set; }
        public bool ReportWithCancelledOrders { get; internal set; } = false;

        public FixedOrder DeliveryFixedOrder { get; internal set; }
        public OpenPosition DeliveryOrder { get; internal set; }

        public int ComplementStep { get; internal set; }
        public Account ReportAccount { get; internal set; }
        public GridPage ReportsPage { get; internal set; }

      
        public List<Unit> AmountUnitsBuffer { get; set; }



        /// <summary>
        /// Backing field for the only property here that goes through SetProperty and raises
        /// PropertyChanged.
        /// </summary>
        private Summary _AccountSummary;
        public Summary AccountSummary{
            get
            {
                return _AccountSummary;
            }
            set
            {
                SetProperty(ref _AccountSummary, value);
            }
        }

        public string oldtick { get; internal set; }

        /// <summary>
        /// HistoryBuffer is derived, and StatementReportSummary, CurrentAccount and the report
        /// fields start as null; only the collections created here are ready for use right after
        /// construction.
        /// </summary>
        public Buffers()
        {
            GlobalsBuffer = new Globals();
            SymbolsBuffer = new ObservableDictionary<long, MWSymbol>();
            PrivsBuffer = new ObservableDictionary<string, string>();
            AccountsBuffer = new ObservableCollection<Account>();
            PositionsBuffer = new ObservableCollection<OpenPosition>();
            DeliveryItems = new ObservableCollection<DeliveryItem>();
            InversePositions = new List<long>();
            MailsBuffers = new ObservableCollection<Mail>();
            AlertsBuffers = new ObservableCollection<Alert>();
            NewsBuffer = new ObservableCollection<News>();
            DepartmentsBuffer = new ObservableCollection<Departement>();
            NetTradeBuffer = new ObservableCollection<OpenPosition>();
            PendingOrdersBuffer = new ObservableCollection<PendingOrder>();
            HistoryAnalyticsBuffer = new ObservableCollection<AccountHistory>();
            ProvidersBuffer = new ObservableCollection<Provider>();
            FixedOrdersBuffer = new ObservableCollection<FixedOrder>();
            AmountUnitsBuffer = new List<Unit>();
            AccountSummary = new Summary();
            StatementPositionsBuffer = new ObservableCollection<OpenPosition>();
            StatementReports = new ObservableDictionary<long, StatementReport>();
            StatementTransBuffer = new ObservableCollection<StatementHistory>();

            // The handlers are attached to these collection instances only, so a collection
            // assigned later through a public setter starts without them.
            this.PositionsBuffer.CollectionChanged += PositionsBuffers_CollectionChanged;
            this.PendingOrdersBuffer.CollectionChanged += PendingOrdersBuffer_CollectionChanged;
            this.NetTradeBuffer.CollectionChanged += NetTradeBuffer_CollectionChanged;
            this.AlertsBuffers.CollectionChanged += AlertsBuffers_CollectionChanged;
            this.NewsBuffer.CollectionChanged += NewsBuffer_CollectionChanged;
            this.MailsBuffers.CollectionChanged += MailsBuffers_CollectionChanged;
        }

        /// <summary>
        /// The lookup and assignment run later on the main thread. The surrounding try covers only
        /// the queuing call; the lambda body runs outside it.
        /// </summary>
        private void MailsBuffers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The mail view model may not exist yet; in that case the flag update is
                    // skipped and is not repeated when the view model is created.
                    if(VertexAppManager.Instance.MailViewModel !=null)
                    VertexAppManager.Instance.MailViewModel.IsListEmpty = MailsBuffers.Count == 0;
                });
            }
            catch(Exception e1)
            {
                VertexAppManager.Instance.TrackError(e1);
            }
        }

        /// <summary>
        /// Works the same way as the mail handler, but for news and NewsViewModel.
        /// </summary>
        private void NewsBuffer_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (VertexAppManager.Instance.NewsViewModel!=null)
                        VertexAppManager.Instance.NewsViewModel.IsListEmpty = NewsBuffer.Count == 0;
                });
            }
            catch (Exception e1)
            {
                VertexAppManager.Instance.TrackError(e1);
            }
        }

        /// <summary>
        /// Works the same way as the mail handler, but for alerts and AlertsViewModel.
        /// </summary>
        private void AlertsBuffers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (VertexAppManager.Instance.AlertsViewModel != null)
                        VertexAppManager.Instance.AlertsViewModel.IsListEmpty = AlertsBuffers.Count == 0;
                });
            }
            catch (Exception e1)
            {
                VertexAppManager.Instance.TrackError(e1);
            }
        }

        /// <summary>
        /// Fires both when the positions handler below adds or removes net rows and on any other
        /// change to NetTradeBuffer.
        /// </summary>
        private void NetTradeBuffer_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (VertexAppManager.Instance.NetTradeViewModel != null)
                        VertexAppManager.Instance.NetTradeViewModel.IsListEmpty = NetTradeBuffer.Count == 0;
                });
            }
            catch (Exception e1)
            {
                VertexAppManager.Instance.TrackError(e1);
            }
        }

        /// <summary>
        /// Sets IsOrderListEmpty; the positions handler sets IsTradeListEmpty on the same
        /// TradeViewModel.
        /// </summary>
        private void PendingOrdersBuffer_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (VertexAppManager.Instance.TradeViewModel !=null)
                    VertexAppManager.Instance.TradeViewModel.IsOrderListEmpty = PendingOrdersBuffer.Count == 0;
                });
            }
            catch (Exception e1)
            {
                VertexAppManager.Instance.TrackError(e1);
            }
        }

        /// <summary>
        /// Keeps NetTradeBuffer in step with PositionsBuffer. Each added or removed position is
        /// folded into the net row for its symbol and side. Then the NetHedge labels of that row
        /// and of the opposite-side row on the same symbol are recomputed.
        /// </summary>
        private void PositionsBuffers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Set to +1 for an add and -1 for a remove, so the same arithmetic below either
                // adds the position's values or subtracts them.
                int operation = 0;
                OpenPosition pos = new OpenPosition();
                // Only the first item of NewItems or OldItems is read, so a change carrying
                // several items is counted as one position.
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    pos = (OpenPosition)e.NewItems[0];
                    operation = 1;
                }
                else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                {
                    pos = (OpenPosition)e.OldItems[0];
                    operation = -1;
                }
                // Replace, Move and Reset give operation 0 and stop here. Clearing PositionsBuffer
                // raises Reset, so NetTradeBuffer is not cleared by this handler.
                if (operation == 0) return;
                // pos and operation are captured by the lambda, so the aggregation uses the values
                // taken from the event even though it runs later.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // BuySell is negated below to find the opposite side, so it is treated as +1
                    // or -1. For symbol 42 bought, key is "42,1" and key2 is "-42,-1" without the
                    // minus on the id, that is "42,-1".
                    string key = pos.SymbolId.ToString() + "," + pos.BuySell.ToString();
                    OpenPosition net = VertexAppManager.Instance.DataBuffer.GetNetTradePosition(key);



                    string key2 = pos.SymbolId.ToString() + "," + (-1 * pos.BuySell).ToString();
                    OpenPosition other = VertexAppManager.Instance.DataBuffer.GetNetTradePosition(key2);



                    // No row exists yet. A removal then has nothing to subtract and returns early,
                    // also skipping the IsTradeListEmpty refresh at the end.
                    if (net == null)
                    {
                        if (operation == -1) return;
                        net = new OpenPosition();
                        net.Key = key;
                        net.BuySell = pos.BuySell;
                        net.BuySellDesc = pos.BuySellDesc;
                        net.ClosePrice = pos.ClosePrice;
                        net.CloseCommission = pos.CloseCommission;
                        net.Interest = pos.Interest;
                        net.OpenPrice = pos.OpenPrice;
                        net.SymbolId = pos.SymbolId;
                        net.SymbolName = pos.SymbolName;
                        net.Time = pos.Time;
                        // A new row starts from this single position, so its count is 1 and its
                        // amount and open price are the position's own.
                        net.PosCounts = 1;
                        net.Amount = pos.Amount;
                        net.FormatValues();

                        // The list data source is refreshed by hand after the add, in addition to
                        // the collection's own change event.
                        VertexAppManager.Instance.DataBuffer.NetTradeBuffer.Add(net);
                        if (VertexAppManager.Instance.NetTradePage != null)
                        {
                             VertexAppManager.Instance.NetTradePage.TradeListDataSource.Refresh();
                        }
                    }
                    else if (net.PosCounts + operation == 0)
                    {
                        if (other != null)
                            other.NetHedge = VFXUtils.SetAmmount(other.Amount, other.PosSymbol);
                        net.ProfitLoss = 0;
                        NetTradeBuffer.Remove(net);
                        if (VertexAppManager.Instance.NetTradePage != null)
                        {
                            VertexAppManager.Instance.NetTradePage.TradeListDataSource.Refresh();
                        }
                        // Setting net to null sends control to the branch below that only relabels
                        // the opposite side.
                        net = null;
                    }
                    else
                    {
                        // Weighted average open price. With a row of amount 2 at 100, adding
                        // amount 1 at 106 gives (200 + 106) / 3 = 102. Removing that same position
                        // gives (306 - 106) / 2 = 100. Amount is updated after this line because
                        // the formula needs the old net.Amount.
                        net.OpenPrice = (net.OpenPrice * net.Amount + pos.OpenPrice * pos.Amount * operation) / (net.Amount + pos.Amount * operation);
                        net.PosCounts = net.PosCounts + operation;
                        net.CloseCommission = net.CloseCommission + pos.CloseCommission * operation;
                        net.Interest = net.Interest + pos.Interest * operation;
                        net.Amount = net.Amount + pos.Amount * operation;
                        net.NetHedge = "";
                        net.FormatValues();
                    }

                    // With this side gone, the opposite side carries the whole net exposure, shown
                    // as its amount with a leading "-" when it is the sell side.
                    if (net == null)
                    {
                        if (other != null)
                        {
                            if (other.BuySell == 1)
                            {
                                other.NetHedge = VFXUtils.SetAmmount(other.Amount, other.PosSymbol);
                            }
                            else
                            {
                                other.NetHedge = "-" + VFXUtils.SetAmmount(other.Amount, other.PosSymbol);
                            }
                        }
                        if (VertexAppManager.Instance.TradeViewModel != null)
                            VertexAppManager.Instance.TradeViewModel.IsTradeListEmpty = PositionsBuffer.Count == 0;
                        return;
                    }
                    else if (other == null)
                    {
                        if (net.BuySell == 1)
                        {
                            net.NetHedge = net.FormattedAmount;
                        }
                        else
                        {
                            net.NetHedge = "-" + net.FormattedAmount;
                        }
                    }
                    else
                    {
                        // Both sides are open, so the larger one carries the difference and the
                        // smaller one gets an empty label. Example: buy row of 3 and sell row of
                        // 5, with other being the sell side. The sell branch then passes 3 - 5 =
                        // -2 to SetAmmount, so the sign comes from the order of subtraction rather
                        // than from a prefix.
                        if(other.Amount > net.Amount)
                        {
                            if (other.BuySell == 1)
                            {
                                other.NetHedge = VFXUtils.SetAmmount(other.Amount - net.Amount, other.PosSymbol);
                                net.NetHedge = "";
                            }
                            else
                            {
                                other.NetHedge = VFXUtils.SetAmmount(net.Amount - other.Amount, other.PosSymbol);
                                net.NetHedge = "";
                            }
                            
                        }
                        else if (other.Amount < net.Amount)
                        {
                            if (net.BuySell == 1)
                            {
                                net.NetHedge = VFXUtils.SetAmmount(net.Amount - other.Amount, net.PosSymbol);
                                other.NetHedge = "";
                            }
                            else
                            {
                                net.NetHedge = VFXUtils.SetAmmount(other.Amount - net.Amount, net.PosSymbol);
                                other.NetHedge = "";
                            }
                        }
                        else
                        {
                            // Equal amounts on both sides give a fully hedged symbol, so both
                            // labels are cleared.
                            other.NetHedge = "";
                            net.NetHedge = "";
                        }
                        

                    }
                    // Refreshed only after a row was updated or created; the branches that return
                    // earlier refresh it themselves or skip it.
                    if (VertexAppManager.Instance.TradeViewModel != null)
                        VertexAppManager.Instance.TradeViewModel.IsTradeListEmpty = PositionsBuffer.Count == 0;
                });
            }
            catch (Exception e1)
            {
                VertexAppManager.Instance.TrackError(e1);
            }
        }

        /// <summary>
        /// Merges a symbol list from the server into SymbolsBuffer. Known ids are updated field by
        /// field on the existing object, so anything already bound to that MWSymbol sees the new
        /// values. Unknown ids are added, and ids missing from the list are removed. Any exception,
        /// including a null symbols list, is passed to TrackError and the rest of the work is
        /// skipped.
        /// </summary>
        public void SetSymbolsBuffer(List<MWSymbol> symbols, bool updateChart = false)
        {
            try
            {
                // Collects the ids to drop before the buffer is changed, so the removal does not
                // alter the dictionary while it is being enumerated.
                List<long> ids = new List<long> { };

                if (VertexAppManager.Instance.DataBuffer.SymbolsBuffer != null)
                    foreach (MWSymbol sym in VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values)
                    {
                        // A linear search per existing symbol, so the cost grows with the product
                        // of the two list sizes.
                        if (symbols.FirstOrDefault(a => a.Id == sym.Id) == null)
                        {
                            ids.Add(sym.Id);
                        }
                    }

                // The removal of stale ids sits inside this loop. With an empty incoming list the
                // loop body never runs, so nothing is removed even though every existing id was
                // collected.
                foreach (MWSymbol symbol in symbols)
                {
                    if (VertexAppManager.Instance.DataBuffer.SymbolsBuffer.ContainsKey(symbol.Id))
                    {
                        MWSymbol tmpSmbl;
                        VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(symbol.Id, out tmpSmbl);
                        {
                            // Copies into the cached object instead of replacing it, because
                            // replacing the dictionary value would leave existing bindings
                            // pointing at the old instance.
                            tmpSmbl.AllIndex = symbol.AllIndex;
                            tmpSmbl.ChartHistoryList = symbol.ChartHistoryList;
                            tmpSmbl.SimpleChartData = symbol.SimpleChartData;
                            tmpSmbl.GroupingIndex = symbol.GroupingIndex;
                            tmpSmbl.FavoritIndex = symbol.FavoritIndex;
                            tmpSmbl.SourcePlus = symbol.SourcePlus;
                            tmpSmbl.PipLocation = symbol.PipLocation;
                            tmpSmbl.Id = symbol.Id;
                            tmpSmbl.Name = symbol.Name;
                            tmpSmbl.Spread = symbol.Spread;
                            tmpSmbl.RefPriceCase = symbol.RefPriceCase;
                            tmpSmbl.PriceCase = symbol.PriceCase;
                            tmpSmbl.SymbolFactor = symbol.SymbolFactor;
                            tmpSmbl.LastQuoteTime = symbol.LastQuoteTime;
                            tmpSmbl.Low = symbol.Low;
                            tmpSmbl.High = symbol.High;
                            tmpSmbl.Bid = symbol.Bid;
                            tmpSmbl.Ask = symbol.Ask;
                            tmpSmbl.ChartHalfTick = symbol.ChartHalfTick;
                            tmpSmbl.BidWithSpread = symbol.BidWithSpread;
                            tmpSmbl.AskWithSpread = symbol.AskWithSpread;
                            tmpSmbl.AskColor = symbol.AskColor;
                            tmpSmbl.LastQuoteTime1 = symbol.LastQuoteTime1;
                            tmpSmbl.BidColor = symbol.BidColor;
                            tmpSmbl.IsUsed = symbol.IsUsed;
                            tmpSmbl.IsDisplay = symbol.IsDisplay;
                            tmpSmbl.IsVisible = symbol.IsVisible;
                            tmpSmbl.RefSymbol = symbol.RefSymbol;
                            tmpSmbl.Type = symbol.Type;
                            tmpSmbl.ExpDate = symbol.ExpDate;
                            tmpSmbl.PriceOffset = symbol.PriceOffset;
                            tmpSmbl.SpreadOffset = symbol.SpreadOffset;
                            tmpSmbl.AmountUnitId = symbol.AmountUnitId;
                            tmpSmbl.ParentId = symbol.ParentId;
                            tmpSmbl.GroupHeader = symbol.GroupHeader;
                            tmpSmbl.Reqoutable = symbol.Reqoutable;
                            tmpSmbl.SymbolDesc = symbol.SymbolDesc;
                            tmpSmbl.SpreadType = symbol.SpreadType;
                            tmpSmbl.JustClose = symbol.JustClose;
                            tmpSmbl.MinAmountWithUnit = symbol.MinAmountWithUnit;
                            tmpSmbl.MaxAmountWithUnit = symbol.MaxAmountWithUnit;
                            tmpSmbl.MinAmountPerDeal = symbol.MinAmountPerDeal;
                            tmpSmbl.MaxAmountPerDeal = symbol.MaxAmountPerDeal;
                            tmpSmbl.BuyOnly = symbol.BuyOnly;
                            tmpSmbl.HasPriv = symbol.HasPriv;
                            tmpSmbl.CloseCommissionType = symbol.CloseCommissionType;
                            tmpSmbl.OpenCommissionType = symbol.OpenCommissionType;
                            tmpSmbl.OpenCommissionValue = symbol.OpenCommissionValue;
                            tmpSmbl.CloseCommissionValue = symbol.CloseCommissionValue;
                            tmpSmbl.TickPip = symbol.TickPip;
                            tmpSmbl._WeeklyCloseDay = symbol._WeeklyCloseDay;
                            tmpSmbl._WeeklyOpenDay = symbol._WeeklyOpenDay;
                            tmpSmbl.DailyCloseTime1 = symbol.DailyCloseTime1;
                            tmpSmbl.DailyOpenTime1 = symbol.DailyOpenTime1;
                            tmpSmbl.DailyCloseTime2 = symbol.DailyCloseTime2;
                            tmpSmbl.DailyOpenTime2 = symbol.DailyOpenTime2;
                            tmpSmbl.DailyCloseTime3 = symbol.DailyCloseTime3;
                            tmpSmbl.DailyOpenTime3 = symbol.DailyOpenTime3;
                            tmpSmbl.WeeklyOpenTime = symbol.WeeklyOpenTime;
                            tmpSmbl.WeeklyCloseTime = symbol.WeeklyCloseTime;
                            tmpSmbl.SymbolIsLocked = symbol.SymbolIsLocked;
                            tmpSmbl.TradingStatus = symbol.TradingStatus;
                            tmpSmbl.SymbolIsClosed = symbol.SymbolIsClosed;
                            tmpSmbl.SymbolIsClosedToday = symbol.SymbolIsClosedToday;
                            tmpSmbl.IsFavorite = symbol.IsFavorite;
                            tmpSmbl.AmountUnitDescription = symbol.AmountUnitDescription;
                            tmpSmbl.MaxDigits = symbol.MaxDigits;
                            tmpSmbl.LimitOffset = symbol.LimitOffset;
                            tmpSmbl.PipLocation = symbol.PipLocation;
                            tmpSmbl.IsDelivery = symbol.IsDelivery;
                            tmpSmbl.MainUnitFactor = symbol.MainUnitFactor;
                            tmpSmbl.BinaryPayout = symbol.BinaryPayout;
                            tmpSmbl.BinaryPeriod = symbol.BinaryPeriod;
                            tmpSmbl.MaxQuantity = symbol.MaxQuantity;
                            tmpSmbl.MwColor = symbol.MwColor;
                            tmpSmbl.DataMinimum = symbol.DataMinimum;
                            // The two Pro background colours are reset to gray instead of being
                            // copied, so any highlight they carried is cleared on each merge.
                            tmpSmbl.AskProMWBgColor = Xamarin.Forms.Color.Gray;
                            tmpSmbl.BidProMWBgColor = Xamarin.Forms.Color.Gray;
                            tmpSmbl.TradingType = symbol.TradingType;
                           
                            

                        }
                    }
                    else
                    {
                        // A symbol seen for the first time is stored as the same object that was
                        // passed in, not a copy.
                        VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Add(symbol.Id, symbol);
                    }
                    foreach (long k in ids)
                    {
                        VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Remove(k);
                    }

                }
                //update chart
                if (updateChart && VertexAppManager.Instance.ClientService.isSilentLogin)
                {
                    // The chart symbol is chosen only when updateChart is set and the client is in
                    // a silent login.
                    MWSymbol Symbol;
                    // The preference holds the symbol Id as a string and is compared against
                    // Id.ToString() below.
                    String SymbolID = App.ReadPreferences("ChartSymbol");
                    if (String.IsNullOrEmpty(SymbolID))
                    {
                        //take the first symbol available
                        Symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Type == 1 && x.IsDisplay && x.IsUsed);


                    }
                    else
                    {
                        Symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Id.ToString() == SymbolID && x.IsUsed);
                    }
                    // Fallback order: the saved id if that symbol is in use, then the first
                    // displayed and used symbol of Type 1, then any used symbol of Type 1.
                    if (Symbol == null)
                    {
                        Symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Type == 1 && x.IsDisplay && x.IsUsed);

                    }
                    if (Symbol == null)
                    {
                        Symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Type == 1 && x.IsUsed);

                    }
                    // The preference is rewritten only when a symbol was found, so a saved id that
                    // matches nothing is kept whenever no fallback exists either.
                    if (Symbol != null)
                    {
                        App.SavePreferences("ChartSymbol", Symbol.Id.ToString());
                    }




                    // Queued on the main thread and not awaited, so this method returns before
                    // SetSymbol runs. Symbol may still be null when it is passed.
                    Device.InvokeOnMainThreadAsync(() =>
                    {
                        if (VertexAppManager.Instance.WebChartPage != null)
                        {
                            VertexAppManager.Instance.WebChartPage.SetSymbol(Symbol, true);
                        }
                    });
                }

            }
            catch (Exception e)
            {
                VertexAppManager.Instance.TrackError(e);
            }
        }


        /// <summary>
        /// The id is parsed inside the predicate, once per element. A non-numeric ID throws a
        /// FormatException only when the buffer has items, and that exception is turned into a null
        /// result.
        /// </summary>
        public OpenPosition GetOpenPosition(string ID)
        {
            try
            {
                // ToList takes a snapshot, so the search runs over a copy even if the collection
                // changes meanwhile.
                return VertexAppManager.Instance.DataBuffer.PositionsBuffer.ToList().FirstOrDefault(x => x.Id == long.Parse(ID));
            }
            catch (Exception)
            {
                return null;

            }
        }

        /// <summary>
        /// Compares ItemID as a string, so no parsing is involved; any exception gives null.
        /// </summary>
        public DeliveryItem GetDeliveryItem(string ID)
        {
            try
            {
                return VertexAppManager.Instance.DataBuffer.DeliveryItems.ToList().FirstOrDefault(x => x.ItemID == ID);
            }
            catch (Exception)
            {
                return null;

            }
        }

        /// <summary>
        /// Has no try, so a non-numeric ID throws to the caller whenever AlertsBuffers is not
        /// empty.
        /// </summary>
        public Alert GetAlert(string ID)
        {
            return AlertsBuffers.ToList().FirstOrDefault(x => x.AlertId == long.Parse(ID));
        }

        /// <summary>
        /// The long overload needs no parsing; the catch guards only the search itself.
        /// </summary>
        public OpenPosition GetOpenPosition(long ID)
        {
            try
            {
                return VertexAppManager.Instance.DataBuffer.PositionsBuffer.ToList().FirstOrDefault(x => x.Id == ID);
            }
            catch (Exception)
            {
                return null;

            }
        }

        /// <summary>
        /// Returns the id itself when it is in InversePositions and 0 otherwise, because
        /// FirstOrDefault on a list of longs defaults to 0. With [7, 9], ID 9 gives 9 and ID 8
        /// gives 0; an ID of 0 gives 0 either way.
        /// </summary>
        public long GetInversePosition(long ID)
        {
            try
            {
                return VertexAppManager.Instance.DataBuffer.InversePositions.FirstOrDefault(x => x == ID);
            }
            catch (Exception)
            {
                return 0;

            }
        }

        /// <summary>
        /// Same membership test after parsing; a non-numeric ID gives 0 only if the list is
        /// non-empty, since the predicate never runs on an empty list.
        /// </summary>
        public long GetInversePosition(string ID)
        {
            try
            {
                return VertexAppManager.Instance.DataBuffer.InversePositions.FirstOrDefault(x => x == long.Parse(ID));
            }
            catch (Exception)
            {
                return 0;

            }
        }



        public PendingOrder GetOrder(string ID)
        {
            // Has no try. A non-numeric ID throws a FormatException to the caller when there are
            // pending orders, and returns null when there are none.
            return VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.ToList().FirstOrDefault(x => x.Id == long.Parse(ID));
        }

        public PendingOrder GetOrder(long ID)
        {
            return VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.ToList().FirstOrDefault(x => x.Id == ID);
        }
        //Providers
        public Provider GetProvider(long ID)
        {
            // Matches on ProvidertId, spelled as in the model.
            return VertexAppManager.Instance.DataBuffer.ProvidersBuffer.ToList().FirstOrDefault(x => x.ProvidertId == ID);
        }
        /// <summary>
        /// The string overload parses inside the predicate and has no try, so it throws like
        /// GetOrder(string).
        /// </summary>
        public Provider GetProvider(string ID)
        {
            return VertexAppManager.Instance.DataBuffer.ProvidersBuffer.ToList().FirstOrDefault(x => x.ProvidertId == long.Parse(ID));
        }

        //Fixed Orders
        public FixedOrder GetFixedOrder(string ID)
        {
            // Parses per element with no try, so a bad ID throws only when FixedOrdersBuffer has
            // items.
            return VertexAppManager.Instance.DataBuffer.FixedOrdersBuffer.ToList().FirstOrDefault(x => x.Id == long.Parse(ID));
        }

        //Fixed Orders
        public FixedOrder GetFixedOrder(long ID)
        {
            // Searches the collection through a ToList snapshot, like the other order lookups.
            return VertexAppManager.Instance.DataBuffer.FixedOrdersBuffer.ToList().FirstOrDefault(x => x.Id == ID);
        }

        //Messages
        public Mail GetMail(string ID)
        {
            // Compares the text form of the mail ID with ID, so "007" does not match an ID of 7.
            return VertexAppManager.Instance.DataBuffer.MailsBuffers.FirstOrDefault(x => x.ID.ToString() == ID);
        }

        //Deirtments
        public Departement GetDepartment(long ID)
        {
            // Searches the live collection directly, with no ToList snapshot.
            return VertexAppManager.Instance.DataBuffer.DepartmentsBuffer.FirstOrDefault(x => x.ID == ID);
        }

        //History
        public AccountHistory GetHitoryRow(long ID)
        {
            try
            {
                // HistoryBuffer is read through the history view model twice here, once for the
                // null check and once for the search.
                if (VertexAppManager.Instance.DataBuffer.HistoryBuffer == null) return null;

                return VertexAppManager.Instance.DataBuffer.HistoryBuffer.FirstOrDefault(x => x.Ticket == ID);
            }
            catch (Exception e)
            {
                VertexAppManager.Instance.TrackError(e);
                return null;
            }
        }

        /// <summary>
        /// Unlike the long overload, this has no try, so a parse failure reaches the caller.
        /// </summary>
        public AccountHistory GetHitoryRow(string ID)
        {
            if (VertexAppManager.Instance.DataBuffer.HistoryBuffer == null) return null;

            return VertexAppManager.Instance.DataBuffer.HistoryBuffer.FirstOrDefault(x => x.Ticket == long.Parse(ID));
        }

        /// <summary>
        /// Looks up the aggregate row by its "SymbolId,BuySell" key; the positions handler calls
        /// this for both sides of a symbol.
        /// </summary>
        public OpenPosition GetNetTradePosition(string ID)
        {
            try
            {
                return VertexAppManager.Instance.DataBuffer.NetTradeBuffer.FirstOrDefault(x => x.Key == ID);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Plain auto-properties with no change notification; nothing in this class reads or writes
        /// them.
        /// </summary>
        public bool fromPeriod { get; set; }
        public string prevData { get; set; }
        public string resolution { get; set; }
        public string chartData { get; set; }


        /// <summary>
        /// Returns false and raises nothing when the value is equal under the type's default
        /// comparer. Otherwise it stores the value, runs onChanged before notifying, and then
        /// raises PropertyChanged under the caller's member name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;



        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {

            // Copies the delegate to a local first, so a handler removed between the null check
            // and the call cannot make Invoke run on null.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Not set anywhere in this class; writing it is limited to this assembly.
        /// </summary>
        public System.DateTime LastShakeMsgTime { get; internal set; }
        private bool _Handeshakerecieved=false;
        private bool _relogging=false;
        /// <summary>
        /// Both flags are plain wrappers over their fields with no notification or side effect, so
        /// setting them has no effect beyond storing the value.
        /// </summary>
        public bool Handeshakerecieved
        {
            set
            {
                _Handeshakerecieved = value;
            }
            get
            {
                return _Handeshakerecieved;
            }
        }
        public bool Relogging
        {
            set
            {
                _relogging = value;
            }
            get
            {
                return _relogging;
            }
        }
    }
}
