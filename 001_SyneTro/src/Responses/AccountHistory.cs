using System;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.Responses
{
    /// <summary>
    /// One history row: a money transaction, a closed position or an executed or cancelled entry
    /// order. Its general type follows from the server's type code.
    /// </summary>
    public class AccountHistory : MvvmHelpers.ObservableObject
    {
        /// <summary>
        /// History filter groups: 0 money transactions, 1 positions, 2 entry and SL/TP orders.
        /// Cash is the money group under its other name.
        /// </summary>
        public enum Types
        {
            Deal = 0,
            Cash = Deal,
            Position = 1,
            Order = 2
        }

        private static readonly string[] MoneyTypes = { "dp", "wd", "ci", "co", "aj" };
        private static readonly string[] OrderTypes = { "SL/TP", "SS", "BS", "BL", "SL" };

        public long Ticket { get; set; }
        public string OpenTicket { get; set; } = "";
        public string OpenTime { get; set; }
        public string DateTime1 { get; set; }
        public string Method { get; set; }
        public string BS { get; set; }
        public string NetPL { get; set; }
        public string Commission { get; set; }
        public string CloseCommission { get; set; }
        public string Interest { get; set; }
        public decimal OpenSl { get; set; }
        public decimal CloseTp { get; set; }
        public decimal DpWdAj { get; set; }

        private string _type;
        /// <summary>
        /// Server type code, e.g. "L" closed position, "DP" deposit, "BL" buy limit.
        /// </summary>
        public string Type
        {
            get { return _type; }
            set
            {
                if (SetProperty(ref _type, value))
                    OnPropertyChanged(nameof(FormattedType));
            }
        }
        public Types GeneralType
        {
            get
            {
                string type = Type ?? "";
                // Money codes match in any case, so "DP" and "dp" are both money rows. Order codes
                // must match exactly, so "sl" is a position row.
                if (Array.IndexOf(MoneyTypes, type.ToLower()) >= 0)
                    return Types.Deal;
                if (Array.IndexOf(OrderTypes, type) >= 0)
                    return Types.Order;
                // Anything else, a null or empty Type included, counts as a position row.
                return Types.Position;
            }
        }

        private long _symbolId;
        public long SymbolId
        {
            get { return _symbolId; }
            set
            {
                _symbolId = value;
                MWSymbol found = null;
                // An id of zero or less, or one not in the buffer, sets symbol to null rather than
                // keeping the previous symbol.
                if (value > 0)
                    VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(value, out found);
                symbol = found;
            }
        }
        public MWSymbol symbol { get; private set; }
        private string _symbolName;
        public string SymbolName
        {
            get { return _symbolName; }
            set { SetProperty(ref _symbolName, value); }
        }

        private string _buySell;
        /// <summary>
        /// "1" for buy and "-1" for sell; money rows have neither.
        /// </summary>
        public string BuySell
        {
            get { return _buySell; }
            set
            {
                if (SetProperty(ref _buySell, value))
                {
                    OnPropertyChanged(nameof(BuySellDesc));
                    OnPropertyChanged(nameof(FormattedType));
                }
            }
        }
        public string BuySellDesc
        {
            get
            {
                if (BuySell == "1")
                    return LocalizationResourceManager.Current["BUY"];
                if (BuySell == "-1")
                    return LocalizationResourceManager.Current["SELL"];
                return "";
            }
        }
        public string FormattedType
        {
            // Concatenation turns a null Type into "", and Trim drops the spare space, so a money
            // row with no side gives just "DP".
            get { return (Type + " " + BuySellDesc).Trim(); }
        }

        private decimal _amount;
        public decimal Amount
        {
            get { return _amount; }
            set
            {
                if (SetProperty(ref _amount, value))
                    OnPropertyChanged(nameof(FormattedAmount));
            }
        }
        public string FormattedAmount
        {
            // Money rows show DpWdAj with two decimals, e.g. 1500 as "1,500.00" under an English
            // culture. Other rows format Amount by the symbol.
            get { return GeneralType == Types.Deal ? DpWdAj.ToString("#,##0.00") : VFXUtils.SetAmmount(Amount, symbol); }
        }
        public string FormattedCloseTp
        {
            get { return VFXUtils.SetPrice(CloseTp, symbol); }
        }

        private string _openAndClosePrice;
        /// <summary>
        /// "open-->close" for position rows unless a handler set it (order rows get "").
        /// </summary>
        public string OpenAndClosePrice
        {
            get
            {
                // Any value a handler set wins, "" included. Setting null brings back the computed
                // text.
                if (_openAndClosePrice != null)
                    return _openAndClosePrice;
                if (GeneralType != Types.Position)
                    return "";
                // E.g. open 1.1 and close 1.105 give both prices formatted by the symbol, joined
                // by "-->".
                return VFXUtils.SetPrice(OpenSl, symbol) + "-->" + VFXUtils.SetPrice(CloseTp, symbol);
            }
            set { SetProperty(ref _openAndClosePrice, value); }
        }

        private decimal _profitLoss;
        private bool _profitTextGiven;
        /// <summary>
        /// Also sets ProfitColor, and FormattedProfitLoss ("#,##0.00") unless a handler already
        /// gave the row its own text.
        /// </summary>
        public decimal ProfitLoss
        {
            get { return _profitLoss; }
            set
            {
                SetProperty(ref _profitLoss, value);
                // Zero is coloured as a loss; only a positive profit is green. The colour is
                // reassigned on every set, changed or not.
                ProfitColor = value > 0 ? Color.FromHex("66A659") : Color.FromHex("C4453E");
                // E.g. -1234.5 gives "-1,234.50". Once FormattedProfitLoss was set directly, later
                // profits change only the value and the colour.
                if (!_profitTextGiven)
                    SetProperty(ref _formattedProfitLoss, value.ToString("#,##0.00"), nameof(FormattedProfitLoss));
            }
        }
        private string _formattedProfitLoss;
        public string FormattedProfitLoss
        {
            get { return _formattedProfitLoss; }
            set
            {
                // The flag is never cleared, so the given text stays for the life of the row, even
                // if it was set to null.
                _profitTextGiven = true;
                SetProperty(ref _formattedProfitLoss, value);
            }
        }
        private Color _profitColor;
        public Color ProfitColor
        {
            get { return _profitColor; }
            set { SetProperty(ref _profitColor, value); }
        }
        private bool _hasPL;
        public bool HasPL
        {
            get { return _hasPL; }
            set { SetProperty(ref _hasPL, value); }
        }
        private string _dateTime;
        public string DateTime
        {
            get { return _dateTime; }
            set { SetProperty(ref _dateTime, value); }
        }
        private string _note = "";
        public string Note
        {
            get { return _note; }
            set { SetProperty(ref _note, value); }
        }
    }
}
