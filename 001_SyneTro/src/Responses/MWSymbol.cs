using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SyneTro.Responses
{
    /// <summary>
    /// Market watch symbol. The spread prices raise PropertyChanged, colour the tick up or down and
    /// keep their formatted text in step; positions and view models follow them.
    /// </summary>
    public class MWSymbol : MvvmHelpers.ObservableObject
    {
        public enum CommissionTypeEnum
        {
            NoCommission = 0,
            PerTrade = 1,
            PerLot = 2,
            TurnOver = 3
        }

        // Field 29 of the symbol record: 1 is the buy-only fixing symbol.
        public enum TrdaingTypeEnum
        {
            Normal = 0,
            Fixing = 1
        }

        private static readonly Color UpColor = Color.FromHex("66A659");
        private static readonly Color DownColor = Color.FromHex("C4453E");

        public MWSymbol()
        {
            // Collections start empty and Spread as "", so a new symbol has no null lists or
            // Spread before the first server record.
            SimpleChartData = new ObservableCollection<Model>();
            ChartHistoryList = new List<ChartData>();
            DeliveryItems = new List<DeliveryItem>();
            Spread = "";
        }

        #region Identity and settings
        public long Id { get; set; }
        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        private string _symbolDesc;
        public string SymbolDesc
        {
            get { return _symbolDesc; }
            set { SetProperty(ref _symbolDesc, value); }
        }
        public int Type { get; set; }
        public long ParentId { get; set; }
        public string GroupHeader { get; set; }
        public int PipLocation { get; set; }
        /// <summary>
        /// Price of one pip: PipLocation -4 gives 0.0001.
        /// </summary>
        public decimal PipValue
        {
            // Recomputed on each read: PipLocation 0 gives 1 and 2 gives 100.
            get { return (decimal)Math.Pow(10, PipLocation); }
        }
        public long TickPip { get; set; }
        public int MaxDigits { get; set; }
        public string Spread { get; set; }
        public int SpreadType { get; set; }
        public long SpreadOffset { get; set; }
        public decimal SpreadDifference { get; set; }
        public string OffsetType { get; set; }
        public decimal SourcePlus { get; set; }
        public decimal PriceOffset { get; set; }
        public decimal LimitOffset { get; set; }
        public decimal LimitOffsetValue { get; set; }
        public decimal StopOffset { get; set; }
        public decimal StopOffsetValue { get; set; }
        public decimal SymbolFactor { get; set; }
        public decimal PriceCase { get; set; }
        public decimal RefPriceCase { get; set; }
        public int RefSymbol { get; set; }
        /// <summary>
        /// Set apart from RefSymbol; DealProfit uses it only when RefSymbol isn't 1.
        /// </summary>
        public MWSymbol ReferenceSymbol { get; set; }
        public long AmountUnitId { get; set; }
        public string AmountUnitDescription { get; set; }
        public decimal MainUnitFactor { get; set; }
        public string ExpDate { get; set; }
        public bool Reqoutable { get; set; }
        public bool HasPriv { get; set; }
        public bool IsDelivery { get; set; }
        public List<DeliveryItem> DeliveryItems { get; set; }
        public string BinaryPayout { get; set; }
        public string BinaryPeriod { get; set; }
        public string InitialMargin { get; set; }
        public string MaxQuantity { get; set; }
        public bool StopTradeIfNoPrices { get; set; }
        public string StopTradeAfterSeconds { get; set; }
        public Color MwColor { get; set; }

        private bool _buyOnly;
        public bool BuyOnly
        {
            get { return _buyOnly; }
            set
            {
                // SellButtonDisabled mirrors BuyOnly, so its change is raised only when BuyOnly
                // actually changes.
                if (SetProperty(ref _buyOnly, value))
                    OnPropertyChanged(nameof(SellButtonDisabled));
            }
        }
        /// <summary>
        /// True for buy-only symbols, whose sell button is disabled.
        /// </summary>
        public bool SellButtonDisabled
        {
            get { return BuyOnly; }
        }
        private TrdaingTypeEnum _tradingType;
        public TrdaingTypeEnum TradingType
        {
            get { return _tradingType; }
            set
            {
                // BuyText depends only on TradingType, so raising it here keeps the button text in
                // step.
                if (SetProperty(ref _tradingType, value))
                    OnPropertyChanged(nameof(BuyText));
            }
        }
        /// <summary>
        /// Resource key of the buy button: "BuyFixing" for fixing symbols, otherwise "BUY".
        /// </summary>
        public string BuyText
        {
            get { return TradingType == TrdaingTypeEnum.Fixing ? "BuyFixing" : "BUY"; }
        }

        private bool _justClose;
        public bool JustClose
        {
            get { return _justClose; }
            set { SetProperty(ref _justClose, value); }
        }
        private bool _tradingStatus;
        public bool TradingStatus
        {
            get { return _tradingStatus; }
            set { SetProperty(ref _tradingStatus, value); }
        }
        private bool _symbolIsLocked;
        public bool SymbolIsLocked
        {
            get { return _symbolIsLocked; }
            set { SetProperty(ref _symbolIsLocked, value); }
        }
        private bool _symbolIsClosed;
        public bool SymbolIsClosed
        {
            get { return _symbolIsClosed; }
            set { SetProperty(ref _symbolIsClosed, value); }
        }
        public bool SymbolIsClosedToday { get; set; }
        #endregion

        #region Commissions
        private CommissionTypeEnum _openCommissionType;
        public CommissionTypeEnum OpenCommissionType
        {
            get { return _openCommissionType; }
            set { SetProperty(ref _openCommissionType, value); }
        }
        private decimal _openCommissionValue;
        public decimal OpenCommissionValue
        {
            get { return _openCommissionValue; }
            set { SetProperty(ref _openCommissionValue, value); }
        }
        private CommissionTypeEnum _closeCommissionType;
        public CommissionTypeEnum CloseCommissionType
        {
            get { return _closeCommissionType; }
            set { SetProperty(ref _closeCommissionType, value); }
        }
        private decimal _closeCommissionValue;
        public decimal CloseCommissionValue
        {
            get { return _closeCommissionValue; }
            set { SetProperty(ref _closeCommissionValue, value); }
        }
        #endregion

        #region Amounts
        private decimal _minAmountPerDeal;
        public decimal MinAmountPerDeal
        {
            get { return _minAmountPerDeal; }
            set
            {
                if (SetProperty(ref _minAmountPerDeal, value))
                    OnPropertyChanged(nameof(FormattedMinAmount));
            }
        }
        private decimal _maxAmountPerDeal;
        public decimal MaxAmountPerDeal
        {
            get { return _maxAmountPerDeal; }
            set
            {
                if (SetProperty(ref _maxAmountPerDeal, value))
                    OnPropertyChanged(nameof(FormattedMaxAmount));
            }
        }
        public string FormattedMinAmount
        {
            // Formats with this symbol's own settings and is raised only when the amount changes.
            get { return VFXUtils.SetAmmount(MinAmountPerDeal, this); }
        }
        public string FormattedMaxAmount
        {
            get { return VFXUtils.SetAmmount(MaxAmountPerDeal, this); }
        }
        public string MinAmountWithUnit { get; set; }
        public string MaxAmountWithUnit { get; set; }
        #endregion

        #region Prices
        public decimal Ask { get; set; }
        public decimal Bid { get; set; }
        public decimal ClosePrice { get; set; }

        private decimal _high;
        public decimal High
        {
            get { return _high; }
            set
            {
                if (SetProperty(ref _high, value))
                    OnPropertyChanged(nameof(TextHigh));
            }
        }
        private decimal _low;
        public decimal Low
        {
            get { return _low; }
            set
            {
                if (SetProperty(ref _low, value))
                    OnPropertyChanged(nameof(TextLow));
            }
        }
        public string TextHigh
        {
            get { return VFXUtils.SetPrice(High, this); }
        }
        public string TextLow
        {
            get { return VFXUtils.SetPrice(Low, this); }
        }

        private decimal _askWithSpread;
        /// <summary>
        /// A rise colours the ask green and a fall red; the formatted text follows the value and is
        /// set before the value's change is raised, so handlers of that change read the new text.
        /// </summary>
        public decimal AskWithSpread
        {
            get { return _askWithSpread; }
            set
            {
                // Read before SetProperty overwrites the field, since the colour compares the new
                // price against the old one.
                decimal old = _askWithSpread;
                // Formatted on every call, so the text is redone even for a repeated price.
                FormattedAskWithSpread = VFXUtils.SetPrice(value, this);
                if (!SetProperty(ref _askWithSpread, value))
                    return;
                // A first price after zero has nothing to compare with, and an equal price returns
                // above, so both leave the colours as they were. E.g. 1.1000 to 1.1002 is green,
                // then to 1.0998 red.
                if (old != 0)
                {
                    AskColor = value > old ? UpColor : DownColor;
                    // AskProMWBgColor takes the same tick colour.
                    AskProMWBgColor = AskColor;
                }
            }
        }
        private decimal _bidWithSpread;
        public decimal BidWithSpread
        {
            get { return _bidWithSpread; }
            set
            {
                // Same rules as AskWithSpread, for the bid side.
                decimal old = _bidWithSpread;
                FormattedBidWithSpread = VFXUtils.SetPrice(value, this);
                if (!SetProperty(ref _bidWithSpread, value))
                    return;
                if (old != 0)
                {
                    BidColor = value > old ? UpColor : DownColor;
                    BidProMWBgColor = BidColor;
                }
            }
        }
        private string _formattedAskWithSpread;
        public string FormattedAskWithSpread
        {
            get { return _formattedAskWithSpread; }
            set { SetProperty(ref _formattedAskWithSpread, value); }
        }
        private string _formattedBidWithSpread;
        public string FormattedBidWithSpread
        {
            get { return _formattedBidWithSpread; }
            set { SetProperty(ref _formattedBidWithSpread, value); }
        }
        private Color _askColor;
        public Color AskColor
        {
            get { return _askColor; }
            set { SetProperty(ref _askColor, value); }
        }
        private Color _bidColor;
        public Color BidColor
        {
            get { return _bidColor; }
            set { SetProperty(ref _bidColor, value); }
        }
        private Color _askProMWBgColor;
        public Color AskProMWBgColor
        {
            get { return _askProMWBgColor; }
            set { SetProperty(ref _askProMWBgColor, value); }
        }
        private Color _bidProMWBgColor;
        public Color BidProMWBgColor
        {
            get { return _bidProMWBgColor; }
            set { SetProperty(ref _bidProMWBgColor, value); }
        }
        private Color _askProMWTextColor;
        public Color AskProMWTextColor
        {
            get { return _askProMWTextColor; }
            set { SetProperty(ref _askProMWTextColor, value); }
        }
        private Color _bidProMWTextColor;
        public Color BidProMWTextColor
        {
            get { return _bidProMWTextColor; }
            set { SetProperty(ref _bidProMWTextColor, value); }
        }
        private string _priceSpread;
        public string PriceSpread
        {
            get { return _priceSpread; }
            set { SetProperty(ref _priceSpread, value); }
        }
        private string _priceDiff;
        public string PriceDiff
        {
            get { return _priceDiff; }
            set { SetProperty(ref _priceDiff, value); }
        }
        public DateTime LastQuote { get; set; }
        private string _lastQuoteTime;
        public string LastQuoteTime
        {
            get { return _lastQuoteTime; }
            set { SetProperty(ref _lastQuoteTime, value); }
        }
        private string _lastQuoteTime1;
        public string LastQuoteTime1
        {
            get { return _lastQuoteTime1; }
            set { SetProperty(ref _lastQuoteTime1, value); }
        }
        #endregion

        #region Market watch state
        private bool _isUsed;
        public bool IsUsed
        {
            get { return _isUsed; }
            set { SetProperty(ref _isUsed, value); }
        }
        private bool _isDisplay;
        public bool IsDisplay
        {
            get { return _isDisplay; }
            set
            {
                // Every set of IsDisplay, changed or not, overwrites TempIsDisplay. Setting
                // TempIsDisplay never touches IsDisplay.
                SetProperty(ref _isDisplay, value);
                TempIsDisplay = value;
            }
        }
        private bool _tempIsDisplay;
        public bool TempIsDisplay
        {
            get { return _tempIsDisplay; }
            set { SetProperty(ref _tempIsDisplay, value); }
        }
        private bool _isVisible;
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value); }
        }
        private bool _isFavorite;
        public bool IsFavorite
        {
            get { return _isFavorite; }
            set { SetProperty(ref _isFavorite, value); }
        }
        private int _allIndex;
        public int AllIndex
        {
            get { return _allIndex; }
            set { SetProperty(ref _allIndex, value); }
        }
        private int _favoritIndex;
        public int FavoritIndex
        {
            get { return _favoritIndex; }
            set { SetProperty(ref _favoritIndex, value); }
        }
        private int _groupingIndex;
        public int GroupingIndex
        {
            get { return _groupingIndex; }
            set { SetProperty(ref _groupingIndex, value); }
        }
        #endregion

        #region Sessions
        public TimeSpan DailyOpenTime1 { get; set; }
        public TimeSpan DailyCloseTime1 { get; set; }
        public TimeSpan DailyOpenTime2 { get; set; }
        public TimeSpan DailyCloseTime2 { get; set; }
        public TimeSpan DailyOpenTime3 { get; set; }
        public TimeSpan DailyCloseTime3 { get; set; }
        public TimeSpan WeeklyOpenTime { get; set; }
        public TimeSpan WeeklyCloseTime { get; set; }
        // Day numbers as sent by the server, "0" being Sunday.
        public string _WeeklyOpenDay;
        public string _WeeklyCloseDay;
        public string WeeklyOpenDay
        {
            get { return _WeeklyOpenDay; }
            set { _WeeklyOpenDay = value; }
        }
        public string WeeklyCloseDay
        {
            get { return _WeeklyCloseDay; }
            set { _WeeklyCloseDay = value; }
        }
        public string OpenDayNumber { get; set; }
        public string CloseDayNumber { get; set; }
        #endregion

        #region Charts
        public ObservableCollection<Model> SimpleChartData { get; set; }
        private double _dataMinimum;
        public double DataMinimum
        {
            get { return _dataMinimum; }
            set { SetProperty(ref _dataMinimum, value); }
        }
        public string ChartHistory { get; set; }
        public List<ChartData> ChartHistoryList { get; set; }
        public int ChartPeriod { get; set; }
        /// <summary>
        /// The candle being built for the shown chart period; null when none was requested.
        /// </summary>
        public ChartData ChartHalfTick { get; set; }

        /// <summary>
        /// Replaces the history's last candle with the closed one and starts the next candle. A
        /// loaded half tick (the chart's live bar) moves on to the new candle.
        /// </summary>
        public void RefreshChartData(ChartData last, ChartData current, int period)
        {
            // An update for any period but the one shown is dropped, and nothing changes.
            if (ChartPeriod != period)
                return;
            // The list has a public setter, so it may have been replaced by null.
            if (ChartHistoryList == null)
                ChartHistoryList = new List<ChartData>();
            // Old entries with either time go first, so a repeated update leaves no duplicate
            // candles. The pair ends up last, closed candle before the new one.
            ChartHistoryList.RemoveAll(x => x.time == last.time || x.time == current.time);
            ChartHistoryList.Add(last);
            ChartHistoryList.Add(current);
            // Only a loaded half tick moves on; a null one stays null, since none was requested.
            if (ChartHalfTick != null)
                ChartHalfTick = current;
            // The JSON text is rebuilt from the whole list each call, so ChartHistory matches the
            // list after every update here.
            ChartHistory = Newtonsoft.Json.JsonConvert.SerializeObject(ChartHistoryList);
        }
        #endregion

        #region Calculations
        /// <summary>
        /// Factor that turns an amount in the symbol's currency into the account currency, given
        /// the reference symbol's price: RefPriceCase 2 divides by the price, any other case
        /// multiplies by it.
        /// </summary>
        public decimal RefPriceCaseVal(decimal refPrice)
        {
            // E.g. a reference price of 1.25 gives 0.8. A zero price gives 0 instead of a
            // divide-by-zero error.
            if (RefPriceCase == 2)
                return refPrice == 0 ? 0 : 1 / refPrice;
            // Any case but 2, including 0, multiplies by the price as it stands.
            return refPrice;
        }

        /// <summary>
        /// Profit of amount lots opened at openPrice and closed at closePrice; buySell is 1 for buy
        /// and -1 for sell. PriceCase 2 quotes the profit in the base currency (divided by the close
        /// price). With withCharges, interest is added and the commission taken off.
        /// </summary>
        public decimal DealProfit(decimal openPrice, decimal closePrice, decimal amount, int buySell, decimal interest, decimal commission, bool withCharges)
        {
            // E.g. buy 2 lots from 1.1000 to 1.1050 with SymbolFactor 100000: 0.005 × 2 × 100000 ×
            // 1 = 1000. A sell gives -1000.
            decimal profit = (closePrice - openPrice) * amount * SymbolFactor * buySell;
            // E.g. 1000 / 1.1050 ≈ 904.977. A zero close price gives 0 rather than an error.
            if (PriceCase == 2)
                profit = closePrice == 0 ? 0 : profit / closePrice;
            decimal refPrice = 1;
            // With no reference symbol, or with RefSymbol 1, refPrice stays 1 and the profit is
            // not converted, in either RefPriceCase.
            if (ReferenceSymbol != null && RefSymbol != 1)
                refPrice = buySell == 1 ? ReferenceSymbol.BidWithSpread : ReferenceSymbol.AskWithSpread;
            profit = profit * RefPriceCaseVal(refPrice);
            // The commission is taken off as its absolute value, so 7 and -7 both reduce the
            // profit: 1000 + (-3) - 7 = 990.
            if (withCharges)
                profit = profit + interest - Math.Abs(commission);
            // Two decimals, halves away from zero: 904.977 becomes 904.98, 0.005 becomes 0.01 and
            // -0.005 becomes -0.01.
            return Math.Round(profit, 2, MidpointRounding.AwayFromZero);
        }
        #endregion
    }
}
