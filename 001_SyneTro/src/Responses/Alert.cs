using System.ComponentModel;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.Responses
{
    /// <summary>
    /// Price alert on a symbol. Condition 1..4 is bid above, bid below, ask above, ask below
    /// Value. CurrentPrice follows the watched side of the symbol's price.
    /// </summary>
    public class Alert : MvvmHelpers.ObservableObject
    {
        /// <summary>
        /// Index 0 is a blank so that Condition 1..4 indexes the keys directly.
        /// </summary>
        private static readonly string[] ConditionKeys = { "", "BidGreaterThan", "BidLessThan", "AskGreaterThan", "AskLessThan" };

        public long AlertId { get; set; }
        public int Type { get; set; }

        private MWSymbol _symbol;
        private string _symbolID;
        public string SymbolID
        {
            get { return _symbolID; }
            set
            {
                _symbolID = value;
                // Unsubscribe from the old symbol first, or it would keep raising CurrentPrice on
                // this alert after the id changed.
                if (_symbol != null)
                    _symbol.PropertyChanged -= Symbol_PropertyChanged;
                long id;
                // Cleared so that an id that doesn't parse leaves no symbol from before.
                _symbol = null;
                if (long.TryParse(value, out id))
                    VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(id, out _symbol);
                if (_symbol != null)
                    _symbol.PropertyChanged += Symbol_PropertyChanged;
                // Both depend on the symbol, so they are raised after the new one is in place.
                OnPropertyChanged(nameof(SymbolName));
                OnPropertyChanged(nameof(CurrentPrice));
            }
        }
        public string SymbolName
        {
            // Unknown ids show the raw id text.
            get { return _symbol != null ? _symbol.Name : SymbolID; }
        }

        private int _condition;
        public int Condition
        {
            get { return _condition; }
            set
            {
                _condition = value;
                OnPropertyChanged(nameof(ConditionDescription));
                OnPropertyChanged(nameof(CurrentPrice));
            }
        }
        private decimal _value;
        public decimal Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged(nameof(ConditionDescription));
            }
        }
        /// <summary>
        /// E.g. "Bid Greater Than 1.10000" in the current language.
        /// </summary>
        public string ConditionDescription
        {
            get
            {
                // Conditions outside 1..4 get no label, leaving only the formatted value.
                string condition = Condition > 0 && Condition < ConditionKeys.Length ? LocalizationResourceManager.Current[ConditionKeys[Condition]] : "";
                return (condition + " " + VFXUtils.SetPrice(Value, _symbol)).Trim();
            }
        }
        /// <summary>
        /// The bid for bid conditions, the ask for ask conditions.
        /// </summary>
        public string CurrentPrice
        {
            get
            {
                if (_symbol == null)
                    return "";
                // Anything up to 2, including 0 and negatives, watches the bid; 3 and above watch
                // the ask.
                return Condition <= 2 ? _symbol.FormattedBidWithSpread : _symbol.FormattedAskWithSpread;
            }
        }

        private bool _enabled;
        public bool Enabled
        {
            get { return _enabled; }
            set { SetProperty(ref _enabled, value); }
        }
        private string _hitTime;
        public string HitTime
        {
            get { return _hitTime; }
            set
            {
                if (SetProperty(ref _hitTime, value))
                {
                    OnPropertyChanged(nameof(AlertHit));
                    OnPropertyChanged(nameof(HitDate));
                }
            }
        }
        private string _hitPrice;
        public string HitPrice
        {
            get { return _hitPrice; }
            set
            {
                if (SetProperty(ref _hitPrice, value))
                    OnPropertyChanged(nameof(HitDate));
            }
        }
        public bool AlertHit
        {
            // A blank or whitespace hit time means the alert has not been hit.
            get { return !string.IsNullOrWhiteSpace(HitTime); }
        }
        public string HitDate
        {
            get { return AlertHit ? HitTime + " @ " + HitPrice : ""; }
        }

        private void Symbol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the two spread prices feed CurrentPrice; other symbol changes are ignored.
            if (e.PropertyName == nameof(MWSymbol.FormattedBidWithSpread) || e.PropertyName == nameof(MWSymbol.FormattedAskWithSpread))
                OnPropertyChanged(nameof(CurrentPrice));
        }
    }
}
