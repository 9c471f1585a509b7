/*
 * Models one open trading position deserialized from JSON and bound to the UI. Setting SymbolId
 * finds the matching symbol in the shared symbols buffer and subscribes to its property changes.
 * Setting Amount reads that symbol's live prices to work out the reference price, the close and
 * open commissions and the profit/loss, then formats the display strings on the main thread. Later
 * bid/ask changes redo part of this work, but only for the price that closes the position and only
 * while certain pages are showing. Pending orders tied to the position are kept in ManageOrders,
 * and their SL/TP prices are joined into comma-separated strings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.Responses
{
    public class OpenPosition : INotifyPropertyChanged, INotifyCollectionChanged
    {
        #region Methods
        /// <summary>
        /// Holds the pending orders that updateSLTP attaches to this position. BuildSLTPString
        /// reads them to rebuild SLValues and TPValues.
        /// </summary>
        public ObservableCollection<PendingOrder> ManageOrders;

        public OpenPosition()
        {
            this.ManageOrders = new ObservableCollection<PendingOrder>();
        }
        public bool EnableCloseAll
        {
            get
            {
                // With no server selected the close-all action stays enabled. Otherwise the
                // server's DisableCloseAll flag decides.
                if (VertexAppManager.Instance.SelectedServer == null)
                    return true;

                return !VertexAppManager.Instance.SelectedServer.DisableCloseAll;
            }
        }
        #endregion
        #region Properties
        public string Key
        {
            get; set;
        }
        [JsonProperty("ClosePrice")]
        public decimal ClosePrice
        {
            get;
            set;
        }
        private decimal PL;
        [JsonProperty("ProfitLoss")]
        public decimal ProfitLoss
        {
            get
            {
                return PL;
            }
            set
            {
                // Any positive value gets the first colour. Zero and losses get the second. The
                // colour is set before the value is stored, so a bound colour can change before
                // the new P/L is announced.
                if (value > 0)
                {
                    ProfitColor =
                     (System.Drawing.Color)Color.FromHex("66A659");
                }
                else
                {
                    ProfitColor = (System.Drawing.Color)Color.FromHex("C4453E");
                }
                SetProperty(ref PL, value);
            }
        }

        private decimal _openCommission;
        [JsonProperty("Commission")]
        public decimal OpenCommission
        {
            get
            {
                return _openCommission;
            }
            set
            {

                // Rounds to two places with midpoint away from zero, e.g. 1.005 becomes 1.01 and
                // -1.005 becomes -1.01. This applies to all three commission/interest setters.
                SetProperty(ref _openCommission, Math.Round(value, 2, MidpointRounding.AwayFromZero));
            }
        }
        private decimal _closeCommission;

        public decimal CloseCommission
        {
            get
            {
                return _closeCommission;
            }
            set
            {

                SetProperty(ref _closeCommission, Math.Round(value, 2, MidpointRounding.AwayFromZero));
            }
        }
        private decimal _interest;
        [JsonProperty("Interest")]
        public decimal Interest
        {
            get
            {
                return _interest;
            }
            set
            {
                SetProperty(ref _interest, Math.Round(value, 2, MidpointRounding.AwayFromZero));
                // Passes the rounded value as text, so FormatedInterest always receives a
                // parseable number from this path.
                FormatedInterest = _interest.ToString();
            }
        }
        private string formatedinterest;

        public string FormatedInterest
        {
            get { return formatedinterest; }
            set
            {
                // Null or empty text is treated as zero, so it displays "0.00".
                if (string.IsNullOrEmpty(value))
                {
                    value = "0";
                }
                // Parses with the current culture and formats with digit grouping and two
                // decimals, e.g. "1234.5" becomes "1,234.50" when the culture uses comma grouping.
                SetProperty(ref formatedinterest, decimal.Parse(value).ToString("#,##0.00"));
            }
        }
        private long _SymbolID;
        [JsonProperty("IsFreezed")]
        public bool IsFreezed
        {
            get;
            set;
        }
        [JsonProperty("OpenPrice")]
        public decimal OpenPrice
        {
            get;
            set;
        }
        [JsonProperty("CurrentPrice")]
        public decimal CurrentPrice
        {
            get
            {
                // A buy (1) is valued at the bid and any other side at the ask. This throws if
                // PosSymbol has not been resolved through SymbolId yet.
                if (BuySell == 1)
                {
                    return PosSymbol.BidWithSpread;
                }
                return PosSymbol.AskWithSpread;

            }
        }
        [JsonProperty("Symbol")]
        public long SymbolId
        {
            get { return _SymbolID; }
            set
            {
                try
                {
                    _SymbolID = value;
                    // Zero or negative ids leave PosSymbol untouched. A positive id with no match
                    // in the buffer leaves _PosSymbol null, so SymbolName is not updated and
                    // nothing is subscribed.
                    if (value > 0)
                    {
                        VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(this.SymbolId, out _PosSymbol);
                        if (_PosSymbol != null)
                            this.SymbolName = _PosSymbol.Name;
                        if (this.PosSymbol != null)
                        {
                            // From here on, the symbol's price changes drive
                            // Symbol_PropertyChanged for this position.
                            this.PosSymbol.PropertyChanged += Symbol_PropertyChanged;
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
        [JsonProperty("SL")]
        public decimal Sl
        {
            get;
            set;
        }
        [JsonProperty("TP")]
        public decimal Tp
        {
            get;
            set;
        }
        [JsonProperty("SymbolName")]
        public string SymbolName
        {
            get;
            set;
        }
        private int buysell;
        [JsonProperty("BuySell")]
        public int BuySell
        {
            get
            {
                return buysell;
            }
            set
            {
                buysell = value;
                // 1 means buy and any other value means sell. The localized description and chart
                // colour are both chosen here.
                if (value == 1)
                {
                    BuySellDesc = LocalizationResourceManager.Current["BUY"];
                    ChartColor = Color.Blue;
                }
                else
                {
                    BuySellDesc = LocalizationResourceManager.Current["SELL"];
                    ChartColor = Color.Maroon;
                }

            }
        }

        private string formattedProfit;
        public string FormattedProfit
        {
            get { return formattedProfit; }
            set
            {
                SetProperty(ref formattedProfit, value);
            }
        }
        private string _FormattedOpenAndCurrent;
        public string FormattedOpenAndCurrent
        {
            get { return _FormattedOpenAndCurrent; }
            set
            {
                SetProperty(ref _FormattedOpenAndCurrent, value);
            }
        }
        /// <summary>
        /// Counted by other code. When it is positive and the account summary is expanded, price
        /// updates recompute this position even off the pages that Symbol_PropertyChanged checks.
        /// </summary>
        public long PosCounts;
        [JsonProperty("Note")]
        private string note;
        [JsonProperty("RefPrice")]
        public decimal RefPrice
        {
            get;
            set;
        }
        public string Note
        {
            get
            {
                return note;
            }
            set
            {
                SetProperty(ref note, value);
            }
        }
        [JsonProperty("ID")]
        public long Id
        {
            get;
            set;
        }
        [JsonProperty("Time")]
        public string Ftime;
        private string time;
        private string _NetHedge = "";
        public string NetHedge
        {
            get
            {
                return _NetHedge;
            }
            set
            {
                SetProperty(ref _NetHedge, value);
            }
        }
        public string slValue = "";
        public string SLValues
        {
            get
            {
                return slValue;
            }
            set
            {
                SetProperty(ref slValue, value);
            }
        }
        public string tPValue = "";
        public string TPValues
        {
            get
            {
                return tPValue;
            }
            set
            {
                SetProperty(ref tPValue, value);
            }
        }
        // to check whether the argument order is exist in the ManageOrders collection and change the SL/TP of order.
        //if order is not founded, then the argument order is added into ManageOrders collection.
        public void updateSLTP(PendingOrder pendingOrder)
        {
            // A known order is updated in place and the summary strings are rebuilt from
            // ManageOrders. An unknown one is re-added and its prices are appended. For example,
            // SLValues "1.2000" plus a new SL of 1.1950 gives "1.2000,1.1950"; an SL or TP of zero
            // adds nothing.
            PendingOrder order = VertexAppManager.Instance.DataBuffer.GetOrder(pendingOrder.Id);
            if (order != null)
            {
                order.Sl = pendingOrder.Sl;
                order.Tp = pendingOrder.Tp;
                order.Amount = pendingOrder.Amount;
                BuildSLTPString();
            }
            else
            {
                // Removes any copy that is already in ManageOrders, using PendingOrder's equality,
                // before adding it, so the same order is not listed twice.
                RemoveSLTPOrder(pendingOrder);
                ManageOrders.Add(pendingOrder);
                if (SLValues.Equals(""))
                {
                    if (!pendingOrder.Sl.Equals((decimal)0.0))
                    {
                        SLValues = DALTETIXUtils.SetPrice(pendingOrder.Sl, pendingOrder.OrderSymbol);
                    }
                }
                else if (!pendingOrder.Sl.Equals((decimal)0.0))
                {
                    SLValues = SLValues + "," + DALTETIXUtils.SetPrice(pendingOrder.Sl, pendingOrder.OrderSymbol);
                }

                if (TPValues.Equals(""))
                {
                    if (!pendingOrder.Tp.Equals((decimal)0.0))
                    {
                        TPValues = DALTETIXUtils.SetPrice(pendingOrder.Tp, pendingOrder.OrderSymbol);
                    }
                }
                else if (!pendingOrder.Tp.Equals((decimal)0.0))
                {
                    TPValues = TPValues + "," + DALTETIXUtils.SetPrice(pendingOrder.Tp, pendingOrder.OrderSymbol);
                }
            }

        }
        // To remove order from Manageorders collection
        public void RemoveSLTPOrder(PendingOrder order)
        {
            // Only the empty string is skipped here. A null ManagedTktid still passes and is
            // removed.
            if (order.ManagedTktid != "")
            {
                ManageOrders.Remove(order);
                BuildSLTPString();

            }
        }

        /// <summary>
        /// Rebuilds both strings from scratch in collection order, skipping zero prices. The first
        /// non-zero price starts each string and later ones are joined with commas. An empty
        /// ManageOrders gives two empty strings.
        /// </summary>
        public void BuildSLTPString()
        {
            string tpstring = "";
            string slstring = "";
            foreach (var order in ManageOrders)
            {
                if (slstring.Equals(""))
                {
                    if (!order.Sl.Equals((decimal)0.0))
                    {
                        slstring = DALTETIXUtils.SetPrice(order.Sl, order.OrderSymbol);
                    }
                }
                else if (!order.Sl.Equals((decimal)0.0))
                {
                    slstring = slstring + "," + DALTETIXUtils.SetPrice(order.Sl, order.OrderSymbol);
                }

                if (tpstring.Equals(""))
                {
                    if (!order.Tp.Equals((decimal)0.0))
                    {
                        tpstring = DALTETIXUtils.SetPrice(order.Tp, order.OrderSymbol);
                    }
                }
                else if (!order.Tp.Equals((decimal)0.0))
                {
                    tpstring = tpstring + "," + DALTETIXUtils.SetPrice(order.Tp, order.OrderSymbol);
                }
            }

            SLValues = slstring;
            TPValues = tpstring;
        }
        public string Time
        {
            get
            {
                return Ftime;
            }
            set
            {
                // Converts the raw time using the server GMT and the local offset into "dd/MM/yyyy
                // HH:mm:ss" before storing it. The getter returns the converted text.
                value = DALTETIXUtils.FormatDate(value, VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ServerGmt, VertexAppManager.Instance.DataBuffer.GmtOffset, "dd/MM/yyyy HH:mm:ss", "Open Position");
                SetProperty(ref Ftime, value);
            }
        }
        public string PosDesc
        {
            get
            {
                // Joins side, formatted amount, symbol name, the localized "At" and the raw open
                // price with spaces. ChartPosDesc below is the same without the symbol name.
                return string.Format("{0} {1} {2} {3} {4}", BuySellDesc, FormattedAmount, SymbolName, LocalizationResourceManager.Current["At"], OpenPrice);
            }
        }
        public string ChartPosDesc
        {
            get
            {
                return string.Format("{0} {1} {2} {3}", BuySellDesc, FormattedAmount, LocalizationResourceManager.Current["At"], OpenPrice);
            }
        }
        private string _CloseButtonDesc = "";
        public string CloseButtonDesc
        {
            get
            {
                return _CloseButtonDesc;
            }
            set
            {
                SetProperty(ref _CloseButtonDesc, value);
            }
        }
        private decimal amount;
        [JsonProperty("Amount")]
        public decimal Amount
        {
            get
            {
                return amount;
            }
            set
            {
                try
                {
                    // Everything after this runs even when the amount is unchanged. Reassigning
                    // Amount to itself is therefore how other code forces the commissions and P/L
                    // to be recomputed.
                    SetProperty(ref amount, value);
                    decimal CurrVal;
                    // The closing price for the position: the bid for a buy, the ask otherwise.
                    // PosSymbol must already be set, or the throw lands in the catch below.
                    if (BuySell == (int)OrderBuySell.BUY)
                    {
                        CurrVal = PosSymbol.BidWithSpread;
                    }
                    else
                    {
                        CurrVal = PosSymbol.AskWithSpread;
                    }
                    // With no reference symbol, or when RefSymbol is 1, no conversion applies and
                    // the reference price is 1. Otherwise the reference symbol's bid or ask is
                    // used on the same side rule.
                    if (PosSymbol.ReferenceSymbol == null || PosSymbol.RefSymbol == 1)
                    {
                        RefPrice = 1;
                    }
                    else
                    {
                        if (BuySell == (int)OrderBuySell.BUY)
                        {
                            RefPrice = PosSymbol.ReferenceSymbol.BidWithSpread;
                        }
                        else
                        {
                            RefPrice = PosSymbol.ReferenceSymbol.AskWithSpread;
                        }
                    }
                    // A commission type not listed here leaves CloseCommission unchanged.
                    switch (PosSymbol.CloseCommissionType)
                    {
                        case MWSymbol.CommissionTypeEnum.NoCommission:
                            CloseCommission = 0;
                            break;
                        case MWSymbol.CommissionTypeEnum.PerTrade:
                            CloseCommission = PosSymbol.CloseCommissionValue;
                            break;
                        case MWSymbol.CommissionTypeEnum.PerLot:
                            // For example, a value of 3.5 per lot and an amount of 2 gives 7.00.
                            CloseCommission = PosSymbol.CloseCommissionValue * value;
                            break;
                        case MWSymbol.CommissionTypeEnum.TurnOver:
                            // Turnover is amount × factor × current price × 1% × commission value,
                            // scaled by RefPriceCaseVal. For example, 1 × 100 × 50 × 0.01 × 0.1 =
                            // 5 before that scaling.
                            CloseCommission = value * PosSymbol.SymbolFactor * CurrentPrice * ((decimal)0.01) * PosSymbol.CloseCommissionValue * PosSymbol.RefPriceCaseVal(RefPrice);
                            break;
                    }

                    // The open commission is only recalculated when the complement step is not 20
                    // and the account charges commission on open. Otherwise the deserialized value
                    // is kept.
                    if (VertexAppManager.Instance.DataBuffer.ComplementStep != 20)
                    {
                        if (VertexAppManager.Instance.DataBuffer.CurrentAccount.ComCalcType == Account.CommCalTypeEnum.ON_OPEN_TYPE)
                        {
                            OpenCommission = PosSymbol.OpenCommissionValue * value;
                        }
                    }
                    // Uses the backing field amount, which already holds the new value, together
                    // with the interest and close commission worked out above. The ProfitLoss
                    // setter then picks the colour.
                    ProfitLoss = PosSymbol.DealProfit(OpenPrice, CurrVal, amount, BuySell, Interest, CloseCommission, true);
                    // Formatting is posted to the main thread because it raises bound property
                    // changes.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        FormatValues();
                    });
                }
                catch (Exception ex)
                {
                    // Any failure is reported and swallowed. The amount stays stored even if later
                    // steps did not run.
                    VertexAppManager.Instance.TrackError(ex);
                }
            }

        }

        private string formattedAmount;

        public string FormattedAmount
        {
            get { return formattedAmount; }
            set { SetProperty(ref formattedAmount, value); }
        }

        public string formattedCurrentPrice;
        public string FormattedCurrrentPrice
        {
            get { return formattedCurrentPrice; }
            set { SetProperty(ref formattedCurrentPrice, value); }
        }

        public string FormattedOpenVal;
        public string FormattedClosePrice;

        private System.Drawing.Color profitColor;

        public string formattedOpenPrice;
        public string FormattedOpenPrice
        {
            get { return formattedOpenPrice; }
            set
            {
                // Uses the formattedCurrentPrice field as it is at this moment. That is why
                // FormatValues sets that field before assigning FormattedOpenPrice.
                FormattedOpenAndCurrent = value + "-->" + formattedCurrentPrice;
                SetProperty(ref formattedOpenPrice, value);
            }
        }
        public Color ChartColor;
        public System.Drawing.Color ProfitColor
        {
            get
            {
                return profitColor;
            }
            set
            {
                SetProperty(ref profitColor, value);
            }
        }
        public string FormattedStopLoss;
        public string FormattedTakeProfit;
        private string _BuySellDesc;
        public string BuySellDesc
        {
            get
            {
                // The getter ignores the stored text and rebuilds it from BuySell on every read.
                // The setter is used only to raise a change notification.
                if (BuySell == (int)OrderBuySell.BUY)
                {
                    return _BuySellDesc = LocalizationResourceManager.Current["BUY"];
                }
                else
                {
                    return _BuySellDesc = LocalizationResourceManager.Current["SELL"];
                }

            }
            set { SetProperty(ref _BuySellDesc, value); }
        }
        public string FormattedRefPrice;
        [JsonProperty("TransType")]
        public string TransType
        {
            get; set;
        }
        private MWSymbol _PosSymbol;
        public MWSymbol PosSymbol
        {
            get
            {
                return _PosSymbol;
            }
            set
            {
                _PosSymbol = value;
            }
        }
        private bool _isChecked;
        private PendingOrder _MOrder;

        public PendingOrder MOrder
        {
            get { return _MOrder; }
            set { _MOrder = value; }
        }

        public bool isChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }


        private void Symbol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ask changes matter only to sells (-1) and bid changes only to buys (1), since those
            // prices close the position. Either is handled only when tab 4 or 2 is current, or the
            // summary is expanded with PosCounts above zero, and the top of the navigation stack
            // has FlyoutPage1's type.
            switch (e.PropertyName)
            {
                case "AskWithSpread":
                    decimal refval;
                    if (this.BuySell == -1 && (VertexAppManager.Instance.MainPage.CurrentPage == VertexAppManager.Instance.MainPage.Children[4] ||
                        VertexAppManager.Instance.MainPage.CurrentPage == VertexAppManager.Instance.MainPage.Children[2] ||
                        (VertexAppManager.Instance.DataBuffer.AccountSummary.isExpaneded && PosCounts > 0)) && (Application.Current.MainPage.Navigation.NavigationStack.Last().GetType() == VertexAppManager.Instance.FlyoutPage1.GetType()))
                    {
                        // The reference value follows the same rule as the Amount setter: 1 when
                        // there is no reference symbol or RefSymbol is 1.
                        if (PosSymbol.ReferenceSymbol == null || PosSymbol.RefSymbol == 1)
                        {
                            refval = 1;
                        }
                        else
                        {
                            refval = PosSymbol.ReferenceSymbol.AskWithSpread;
                        }
                        // Only turnover commission depends on price. Other commission types keep
                        // the value set by the Amount setter.
                        if (PosSymbol.CloseCommissionType == MWSymbol.CommissionTypeEnum.TurnOver)
                        {
                            CloseCommission = amount * this.PosSymbol.SymbolFactor * this.PosSymbol.AskWithSpread
                           * PosSymbol.CloseCommissionValue * ((decimal)0.01) * PosSymbol.RefPriceCaseVal(refval);
                        }
                        // Recomputes P/L at the new ask without going through the Amount setter,
                        // so the open commission and RefPrice are not updated here.
                        ProfitLoss = this.PosSymbol.DealProfit(this.OpenPrice, this.PosSymbol.AskWithSpread, this.Amount, this.BuySell, this.Interest, this.CloseCommission, true);
                        FormattedCurrrentPrice = this.PosSymbol.FormattedAskWithSpread;
                        // Rebuilt by hand because FormattedOpenPrice has not changed and its
                        // setter would not run.
                        FormattedOpenAndCurrent = formattedOpenPrice + "-->" + formattedCurrentPrice;
                    }

                    break;
                case "BidWithSpread":

                    if (this.BuySell == 1 && (VertexAppManager.Instance.MainPage.CurrentPage == VertexAppManager.Instance.MainPage.Children[4] ||
                        VertexAppManager.Instance.MainPage.CurrentPage == VertexAppManager.Instance.MainPage.Children[2] ||
                        (VertexAppManager.Instance.DataBuffer.AccountSummary.isExpaneded && PosCounts > 0)) && (Application.Current.MainPage.Navigation.NavigationStack.Last().GetType() == VertexAppManager.Instance.FlyoutPage1.GetType()))
                    {
                        if (PosSymbol.ReferenceSymbol == null || PosSymbol.RefSymbol == 1)
                        {
                            refval = 1;
                        }
                        else
                        {
                            refval = this.PosSymbol.ReferenceSymbol.BidWithSpread;
                        }
                        if (PosSymbol.CloseCommissionType == MWSymbol.CommissionTypeEnum.TurnOver)
                        {
                            CloseCommission = amount * this.PosSymbol.SymbolFactor * this.PosSymbol.BidWithSpread
                            * PosSymbol.CloseCommissionValue * ((decimal)0.01) * PosSymbol.RefPriceCaseVal(refval);
                        }
                        ProfitLoss = this.PosSymbol.DealProfit(OpenPrice, this.PosSymbol.BidWithSpread, Amount, this.BuySell, this.Interest, this.CloseCommission, true);
                        FormattedCurrrentPrice = this.PosSymbol.FormattedBidWithSpread;
                        FormattedOpenAndCurrent = formattedOpenPrice + "-->" + formattedCurrentPrice;
                    }
                    break;
                case "CloseCommissionType":
                    // Self-assignment reruns the whole Amount setter, which picks up the new
                    // commission settings.
                    this.Amount = this.Amount;
                    break;
                case "CloseCommissionValue":
                    this.Amount = this.Amount;
                    break;
            }
        }
        public void FormatValues()
        {
            // Written to the field, not the property, so no change is raised for
            // FormattedCurrrentPrice here. It has to come first because the FormattedOpenPrice
            // setter reads it.
            formattedCurrentPrice = DALTETIXUtils.SetPrice(CurrentPrice, PosSymbol);
            FormattedAmount = DALTETIXUtils.SetAmmount(this.Amount, PosSymbol);
            FormattedClosePrice = DALTETIXUtils.SetPrice(this.ClosePrice, PosSymbol);
            FormattedOpenPrice = DALTETIXUtils.SetPrice(this.OpenPrice, PosSymbol);
            FormattedRefPrice = DALTETIXUtils.SetPrice(RefPrice, PosSymbol);
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs under the default
        /// equality. onChanged runs before the notification.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
        #endregion

        #region Implements INotifyPropertyChanged

        /// <summary>
        ///PropertyChanged event for notify to View
        /// PropertyChanged Call MVVM Pattern
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Implements INotifPropertyChanged

        /// <summary>
        /// Occurs when a collection changes.
        /// </summary>
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Called when a property is changed to notify and update the changed value to UI
        /// </summary>
        /// <param name="propertyName">Current property name which calls this method</param>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
