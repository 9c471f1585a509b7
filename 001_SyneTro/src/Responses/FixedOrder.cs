namespace SyneTro.Responses
{
    /// <summary>
    /// Fixing order whose amount is delivered in parts; RemainingAmount is what is left to deliver.
    /// </summary>
    public class FixedOrder : MvvmHelpers.ObservableObject
    {
        public long Id { get; set; }
        public long MainTicket { get; set; }
        public decimal Amount { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal DeliveredAmount { get; set; }
        public decimal RemainingAmount { get; set; }

        private long _symbol;
        public long Symbol
        {
            get { return _symbol; }
            set
            {
                _symbol = value;
                MWSymbol symbol;
                // A zero, negative or unknown id keeps the previous OrderSymbol and SymbolName.
                // Nothing in this setter raises a change.
                if (value > 0 && VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(value, out symbol))
                {
                    OrderSymbol = symbol;
                    SymbolName = symbol.Name;
                }
            }
        }
        /// <summary>
        /// Stays null when no known symbol was ever set; FormatValues still passes it on.
        /// </summary>
        public MWSymbol OrderSymbol { get; set; }
        public string SymbolName { get; set; }

        private string _time;
        public string Time
        {
            get { return _time; }
            set { SetProperty(ref _time, value); }
        }
        private string _note;
        public string Note
        {
            get { return _note; }
            set { SetProperty(ref _note, value); }
        }
        private string _formattedAmount;
        public string FormattedAmount
        {
            get { return _formattedAmount; }
            set { SetProperty(ref _formattedAmount, value); }
        }
        private string _formattedRemainingAmount;
        public string FormattedRemainingAmount
        {
            get { return _formattedRemainingAmount; }
            set { SetProperty(ref _formattedRemainingAmount, value); }
        }
        private string _formattedOpenPrice;
        public string FormattedOpenPrice
        {
            get { return _formattedOpenPrice; }
            set { SetProperty(ref _formattedOpenPrice, value); }
        }

        /// <summary>
        /// Call after Amount, RemainingAmount, OpenPrice and Symbol are set, since those setters
        /// don't refresh the formatted texts.
        /// </summary>
        public void FormatValues()
        {
            // Each assignment raises its own change, so bound views update as soon as this runs.
            FormattedAmount = VFXUtils.SetAmmount(Amount, OrderSymbol);
            FormattedRemainingAmount = VFXUtils.SetAmmount(RemainingAmount, OrderSymbol);
            FormattedOpenPrice = VFXUtils.SetPrice(OpenPrice, OrderSymbol);
        }
    }
}
