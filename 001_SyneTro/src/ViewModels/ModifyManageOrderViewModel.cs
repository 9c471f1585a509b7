using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ViewModels
{
    /// <summary>
    /// Edits an SL/TP (managed) order of a position: amount, SL and TP, sent with
    /// UpdateManageSLTP.
    /// </summary>
    public class ModifyManageOrderViewModel : BaseViewModel
    {
        public PendingOrder Order { get; private set; }

        public MWSymbol TradeSymbol => Order?.OrderSymbol;

        /// <summary>
        /// The amount cap: what the position's other SL/TP orders leave free, at most the symbol's
        /// per-deal maximum.
        /// </summary>
        public double MaxAmount => (double)System.Math.Min(Order.ManagedPosition.Amount - Order.ManagedPosition.ManageOrders.Where(x => x != Order).Sum(x => x.Amount), Order.OrderSymbol.MaxAmountPerDeal);

        double? amount;
        public double? Amount
        {
            get => amount;
            set => SetProperty(ref amount, value);
        }

        double? slValue;
        public double? SLvalue
        {
            get => slValue;
            set => SetProperty(ref slValue, value);
        }

        double? tpValue;
        public double? TPvalue
        {
            get => tpValue;
            set => SetProperty(ref tpValue, value);
        }

        string bidPrice;
        public string BidPrice
        {
            get => bidPrice;
            set => SetProperty(ref bidPrice, value);
        }

        string askPrice;
        public string AskPrice
        {
            get => askPrice;
            set => SetProperty(ref askPrice, value);
        }

        Color bidColor;
        public Color BidColor
        {
            get => bidColor;
            set => SetProperty(ref bidColor, value);
        }

        Color askColor;
        public Color AskColor
        {
            get => askColor;
            set => SetProperty(ref askColor, value);
        }

        string amountHelperText;
        public string AmountHelperText
        {
            get => amountHelperText;
            set => SetProperty(ref amountHelperText, value);
        }

        string amountError;
        public string AmountError
        {
            get => amountError;
            set => SetProperty(ref amountError, value);
        }

        bool hasAmountError;
        public bool HasAmountError
        {
            get => hasAmountError;
            set
            {
                SetProperty(ref hasAmountError, value);
                // An amount error also turns isEnabled off, and clearing the error turns it back
                // on.
                isEnabled = !value;
            }
        }

        bool slHasError;
        public bool SLHasError
        {
            get => slHasError;
            set => SetProperty(ref slHasError, value);
        }

        bool tpHasError;
        public bool TPHasError
        {
            get => tpHasError;
            set => SetProperty(ref tpHasError, value);
        }

        public bool SLFocused { get; set; }
        public bool TPFocused { get; set; }

        bool enabled = true;
        public bool isEnabled
        {
            get => enabled;
            set => SetProperty(ref enabled, value);
        }

        public ICommand ModifyManageComand { get; }

        public ModifyManageOrderViewModel(PendingOrder order)
        {
            Order = order;
            ModifyManageComand = new Command(Modify);
        }

        public void FillData(PendingOrder order)
        {
            // The handler is removed from the previous symbol before the order changes, so an old
            // symbol no longer updates this view. Removing a handler that was never added has no
            // effect.
            if (Order?.OrderSymbol != null)
            {
                Order.OrderSymbol.PropertyChanged -= Value_PropertyChanged;
            }
            Order = order;
            // TradeSymbol is computed from Order, so its change has to be announced by hand.
            OnPropertyChanged(nameof(TradeSymbol));
            Amount = (double)order.Amount;
            // An SL or TP of 0 means none and shows as an empty field.
            SLvalue = order.Sl == 0 ? (double?)null : (double)order.Sl;
            TPvalue = order.Tp == 0 ? (double?)null : (double)order.Tp;
            HasAmountError = false;
            // The max shown is the position's full amount, or the order's own amount when
            // ManagedPosition is null. It is not MaxAmount.
            AmountHelperText = $"{LocalizationResourceManager.Current.GetValue("Min")}: {order.OrderSymbol.MinAmountPerDeal}, {LocalizationResourceManager.Current.GetValue("Max")}: {order.ManagedPosition?.Amount ?? order.Amount} {order.OrderSymbol.AmountUnitDescription}";
            order.OrderSymbol.PropertyChanged += Value_PropertyChanged;
            // This is called once by hand so prices show before the first quote change. A null
            // property name stands for every property.
            Value_PropertyChanged(order.OrderSymbol, new PropertyChangedEventArgs(null));
        }

        /// <summary>
        /// Keeps the shown bid and ask current.
        /// </summary>
        public void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            BidPrice = Order.OrderSymbol.FormattedBidWithSpread;
            AskPrice = Order.OrderSymbol.FormattedAskWithSpread;
            BidColor = Order.OrderSymbol.BidColor;
            AskColor = Order.OrderSymbol.AskColor;
        }

        /// <summary>
        /// An order with BuySell above zero is priced at the bid, and any other order at the ask,
        /// both with spread.
        /// </summary>
        decimal ClosePrice => Order.BuySell > 0 ? Order.OrderSymbol.BidWithSpread : Order.OrderSymbol.AskWithSpread;

        /// <summary>
        /// This sets the amount to the symbol's minimum per deal. It does not add to the current
        /// amount.
        /// </summary>
        public void IncreaseAmount()
        {
            Amount = (double)Order.OrderSymbol.MinAmountPerDeal;
        }

        /// <summary>
        /// SL and TP both start from the current close price of the order's side.
        /// </summary>
        public void IncreaseSL()
        {
            SLvalue = (double)ClosePrice;
        }

        public void IncreaseTP()
        {
            TPvalue = (double)ClosePrice;
        }

        void Modify()
        {
            // Only the amount is checked here, so SL and TP may both be empty.
            if (HasAmountError || Amount == null)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                return;
            }
            VertexAppManager.Instance.ClientService.UpdateManageSLTP(Order.Id.ToString(), Order.Symbol.ToString(), ToText(Amount), ToText(TPvalue), ToText(SLvalue), Order.OrderSymbol.LastQuoteTime);
            VertexAppManager.Instance.Navigation.PopAsync();
        }

        static string ToText(double? value)
        {
            return value == null ? "" : ((decimal)value.Value).ToString(CultureInfo.InvariantCulture);
        }

        public override void OnCallBack()
        {
        }
    }
}
