namespace SyneTro.Responses
{
    /// <summary>
    /// Physical item a delivery symbol can be taken as. The cart edits Quantity, CurrentMarkup and
    /// the input state, so those raise PropertyChanged.
    /// </summary>
    public class DeliveryItem : MvvmHelpers.ObservableObject
    {
        /// <summary>
        /// These fields come with the item and raise no change, so a binding shows the value
        /// present when it was bound.
        /// </summary>
        public long SymbolID { get; set; }
        public string ItemID { get; set; }
        public int ItemNumber { get; set; }
        public string ItemName { get; set; }
        public string ItemDesc { get; set; }
        public string ItemProvider { get; set; }
        public string ProviderName { get; set; }
        public string ImageLink { get; set; }
        public double ItemWeight { get; set; }
        /// <summary>
        /// Number of pieces the provider has.
        /// </summary>
        public long NOP { get; set; }
        /// <summary>
        /// Markup stays as received; the cart edits CurrentMarkup instead.
        /// </summary>
        public decimal Markup { get; set; }
        public bool ItemEnabled { get; set; }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }
        private long _quantity;
        public long Quantity
        {
            get { return _quantity; }
            // The setter takes any value. Quantity is not held to MaximumQuantity, NOP or zero
            // here.
            set { SetProperty(ref _quantity, value); }
        }
        private long _maximumQuantity;
        public long MaximumQuantity
        {
            get { return _maximumQuantity; }
            set { SetProperty(ref _maximumQuantity, value); }
        }
        private decimal _currentMarkup;
        public decimal CurrentMarkup
        {
            get { return _currentMarkup; }
            set { SetProperty(ref _currentMarkup, value); }
        }
        private bool _isAddtoCartButtonClicked;
        public bool IsAddtoCartButtonClicked
        {
            get { return _isAddtoCartButtonClicked; }
            // These setters raise a change only when the value differs, so reassigning the same
            // flag or text does nothing.
            set { SetProperty(ref _isAddtoCartButtonClicked, value); }
        }
        private bool _isInputLayoutError;
        public bool IsInputLayoutError
        {
            get { return _isInputLayoutError; }
            set { SetProperty(ref _isInputLayoutError, value); }
        }
        private string _errorText;
        public string ErrorText
        {
            get { return _errorText; }
            set { SetProperty(ref _errorText, value); }
        }
        private string _hintText;
        public string HintText
        {
            get { return _hintText; }
            set { SetProperty(ref _hintText, value); }
        }
    }
}
