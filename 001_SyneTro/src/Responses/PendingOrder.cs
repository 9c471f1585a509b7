/*
 * Holds one pending order and keeps its display texts in step with its numbers and its symbol's
 * live quote. Setting Amount, OpenPrice, Sl or Tp reformats with the precision of OrderSymbol.
 * Setting Symbol looks the symbol up in the shared symbols buffer and subscribes to its changes,
 * so the current price follows the quote. Setting Symbol does not reformat anything, so values set
 * before it keep the text formatted without a symbol until FormatValues runs again.
 */
using System.ComponentModel;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.Responses
{
    /// <summary>
    /// Limit, stop or SL/TP order. Setting Symbol finds the order's symbol; FormatValues builds the
    /// texts the order list shows, and setting a price calls it. A positive BuySell is a buy.
    /// </summary>
    public class PendingOrder : MvvmHelpers.ObservableObject
    {
        public long Id { get; set; }
        public string Time { get; set; }
        private decimal _amount;
        /// <summary>
        /// Only FormattedAmount raises a change notification here; Amount itself does not.
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set
            {
                _amount = value;
                FormattedAmount = VFXUtils.SetAmmount(value, OrderSymbol);
            }
        }
        private decimal _openPrice, _sl, _tp;
        /// <summary>
        /// Each price setter runs the whole FormatValues, so every text is rebuilt, not just this
        /// price's own.
        /// </summary>
        public decimal OpenPrice { get { return _openPrice; } set { _openPrice = value; FormatValues(); } }
        public decimal Sl { get { return _sl; } set { _sl = value; FormatValues(); } }
        public decimal Tp { get { return _tp; } set { _tp = value; FormatValues(); } }
        public string TypeDesc { get; set; }
        /// <summary>
        /// Order kind as the server names it, e.g. "LO" limit, "ST" stop, "DL" delivery.
        /// </summary>
        public string TransType { get; set; }
        /// <summary>
        /// Ticket of the open position an SL/TP order manages; empty for other orders.
        /// </summary>
        public string ManagedTktid { get; set; } = "";
        /// <summary>
        /// Looked up in the data buffer on every read, so it reflects the position as buffered now,
        /// or null when no ticket is set.
        /// </summary>
        public OpenPosition ManagedPosition
        {
            get
            {
                if (string.IsNullOrEmpty(ManagedTktid))
                    return null;
                return VertexAppManager.Instance.DataBuffer.GetOpenPosition(ManagedTktid);
            }
        }

        private long _symbol;
        public long Symbol
        {
            get { return _symbol; }
            set
            {
                _symbol = value;
                MWSymbol symbol;
                // A zero, negative or unknown id still updates _symbol but leaves OrderSymbol,
                // SymbolName and the subscription as they were.
                if (value > 0 && VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(value, out symbol))
                {
                    // Unhooks the previous symbol first, so the order stops following its quotes.
                    // Setting the same symbol twice removes and re-adds the one handler, leaving
                    // exactly one subscription.
                    if (OrderSymbol != null)
                        OrderSymbol.PropertyChanged -= OrderSymbol_PropertyChanged;
                    OrderSymbol = symbol;
                    SymbolName = symbol.Name;
                    symbol.PropertyChanged += OrderSymbol_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Keeps the current price of a priced order in step with the symbol's quote.
        /// </summary>
        private void OrderSymbol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skips orders whose prices were never formatted. A combined text of "Market" is never
            // produced by this class, so one set from elsewhere is kept rather than overwritten by
            // the quote.
            if (FormattedOpenPrice == null || FormattedCurrentAndOpenPrice == "Market")
                return;
            // A buy follows the ask and a sell follows the bid; a BuySell of 0 counts as a sell.
            // Changes to any other symbol property are ignored.
            if ((BuySell > 0 && e.PropertyName == nameof(MWSymbol.FormattedAskWithSpread)) || (BuySell <= 0 && e.PropertyName == nameof(MWSymbol.FormattedBidWithSpread)))
            {
                FormattedCurrrentPrice = BuySell > 0 ? OrderSymbol.FormattedAskWithSpread : OrderSymbol.FormattedBidWithSpread;
                FormattedCurrentAndOpenPrice = FormattedCurrrentPrice + "-->" + FormattedOpenPrice;
            }
        }
        public MWSymbol OrderSymbol { get; set; }
        public string SymbolName { get; set; }

        private long _buySell;
        public long BuySell
        {
            get { return _buySell; }
            set
            {
                _buySell = value;
                // ChartColor changes without a notification; only BuySellDesc is re-announced.
                ChartColor = value > 0 ? Color.Blue : Color.Maroon;
                OnPropertyChanged(nameof(BuySellDesc));
            }
        }
        public string BuySellDesc
        {
            get { return LocalizationResourceManager.Current[BuySell > 0 ? "BUY" : "SELL"]; }
        }
        public Color ChartColor { get; set; }

        private string _note;
        public string Note
        {
            get { return _note; }
            set { SetProperty(ref _note, value); }
        }
        private bool _isChecked;
        public bool isChecked
        {
            get { return _isChecked; }
            set { SetProperty(ref _isChecked, value); }
        }

        private string _formattedAmount;
        public string FormattedAmount
        {
            get { return _formattedAmount; }
            set { SetProperty(ref _formattedAmount, value); }
        }
        private string _formattedOpenPrice;
        public string FormattedOpenPrice
        {
            get { return _formattedOpenPrice; }
            set { SetProperty(ref _formattedOpenPrice, value); }
        }
        private string _formattedCurrrentPrice;
        public string FormattedCurrrentPrice
        {
            get { return _formattedCurrrentPrice; }
            set { SetProperty(ref _formattedCurrrentPrice, value); }
        }
        private string _formattedCurrentAndOpenPrice;
        public string FormattedCurrentAndOpenPrice
        {
            get { return _formattedCurrentAndOpenPrice; }
            set { SetProperty(ref _formattedCurrentAndOpenPrice, value); }
        }
        private string _formattedStopLoss;
        public string FormattedStopLoss
        {
            get { return _formattedStopLoss; }
            set { SetProperty(ref _formattedStopLoss, value); }
        }
        private string _formattedTakeProfit;
        public string FormattedTakeProfit
        {
            get { return _formattedTakeProfit; }
            set { SetProperty(ref _formattedTakeProfit, value); }
        }

        /// <summary>
        /// Title of the order's action sheet, e.g. "BUY 1.00 EUR/USD LO At 1.10000".
        /// </summary>
        public string OrderDesc
        {
            // Computed on each read and never announced, so a bound view only sees a new value
            // when it reads the property again.
            get { return string.Format("{0} {1} {2} {3} {4} {5}", BuySellDesc, FormattedAmount, SymbolName, TypeDesc, LocalizationResourceManager.Current["At"], FormattedOpenPrice); }
        }
        public string ChartOrderDesc
        {
            get { return string.Format("{0} {1} {2} {3} {4}", TypeDesc, BuySellDesc, FormattedAmount, LocalizationResourceManager.Current["At"], FormattedOpenPrice); }
        }

        /// <summary>
        /// Formats amount and prices with the symbol's precision. The current price is the one the
        /// order would fill at: the ask for a buy, the bid for a sell.
        /// </summary>
        public void FormatValues()
        {
            FormattedAmount = VFXUtils.SetAmmount(Amount, OrderSymbol);
            FormattedOpenPrice = VFXUtils.SetPrice(OpenPrice, OrderSymbol);
            // A zero stop loss or take profit means none is set and shows as an empty text.
            FormattedStopLoss = Sl == 0 ? "" : VFXUtils.SetPrice(Sl, OrderSymbol);
            FormattedTakeProfit = Tp == 0 ? "" : VFXUtils.SetPrice(Tp, OrderSymbol);
            // Without a symbol the current price keeps its earlier value, which is null at first.
            // In that case the combined text becomes "-->" followed by the open price, for example
            // "-->1.10000".
            if (OrderSymbol != null)
                FormattedCurrrentPrice = BuySell > 0 ? OrderSymbol.FormattedAskWithSpread : OrderSymbol.FormattedBidWithSpread;
            FormattedCurrentAndOpenPrice = FormattedCurrrentPrice + "-->" + FormattedOpenPrice;
        }
    }
}
