using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ViewsModels
{
    /// <summary>
    /// Edits a pending limit/stop order: price, amount, SL, TP and comment, sent with
    /// UpdateLimitOrder.
    /// </summary>
    public class ModifyOrderViewModel : ViewModels.BaseViewModel
    {
        public PendingOrder Order { get; private set; }

        double? atPrice;
        public double? AtPrice
        {
            get => atPrice;
            set => SetProperty(ref atPrice, value);
        }

        double? amount;
        public double? Amount
        {
            get => amount;
            set => SetProperty(ref amount, value);
        }

        double? sl;
        public double? SL
        {
            get => sl;
            set => SetProperty(ref sl, value);
        }

        double? tp;
        public double? TP
        {
            get => tp;
            set => SetProperty(ref tp, value);
        }

        string comment;
        public string Comment
        {
            get => comment;
            set => SetProperty(ref comment, value);
        }

        string currentPrice;
        public string CurrentPrice
        {
            get => currentPrice;
            set => SetProperty(ref currentPrice, value);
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
            set => SetProperty(ref hasAmountError, value);
        }

        public ICommand ModifyCommand { get; }

        public ModifyOrderViewModel(PendingOrder order)
        {
            Order = order;
            ModifyCommand = new Command(Modify);
        }

        public void FillData(PendingOrder order)
        {
            // Detach from the previous order's symbol first, so repeated FillData calls leave one
            // subscription, on the current symbol only.
            if (Order?.OrderSymbol != null)
            {
                Order.OrderSymbol.PropertyChanged -= OrderSymbol_PropertyChanged;
            }
            Order = order;
            AtPrice = (double)order.OpenPrice;
            Amount = (double)order.Amount;
            // Zero means no SL/TP and shows as an empty field. Modify turns null back into "0".
            SL = order.Sl == 0 ? (double?)null : (double)order.Sl;
            TP = order.Tp == 0 ? (double?)null : (double)order.Tp;
            Comment = order.Note;
            HasAmountError = false;
            AmountHelperText = $"{LocalizationResourceManager.Current.GetValue("Min")}: {order.OrderSymbol.MinAmountPerDeal}, {LocalizationResourceManager.Current.GetValue("Max")}: {order.OrderSymbol.MaxAmountPerDeal} {order.OrderSymbol.AmountUnitDescription}";
            order.OrderSymbol.PropertyChanged += OrderSymbol_PropertyChanged;
            // Run once by hand so CurrentPrice is filled before the symbol's first change.
            OrderSymbol_PropertyChanged(order.OrderSymbol, new PropertyChangedEventArgs(null));
        }

        /// <summary>
        /// Keeps the shown market price of the order's side current.
        /// </summary>
        public void OrderSymbol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // BuySell > 0 is a buy, which shows the ask; anything else shows the bid.
            CurrentPrice = Order.BuySell > 0 ? Order.OrderSymbol.FormattedAskWithSpread : Order.OrderSymbol.FormattedBidWithSpread;
        }

        /// <summary>
        /// The opposite side to CurrentPrice: bid for a buy, ask for a sell. IncreaseSL and
        /// IncreaseTP copy it as is.
        /// </summary>
        decimal MarketPrice => Order.BuySell > 0 ? Order.OrderSymbol.BidWithSpread : Order.OrderSymbol.AskWithSpread;

        public void IncreaseSL()
        {
            SL = (double)MarketPrice;
        }

        public void IncreaseTP()
        {
            TP = (double)MarketPrice;
        }

        void Modify()
        {
            // SL and TP may be empty, but amount and price may not. HasAmountError is cleared by
            // FillData and is set only by other code.
            if (HasAmountError || Amount == null || AtPrice == null)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                return;
            }
            VertexAppManager.Instance.ClientService.UpdateLimitOrder(Order.Symbol, Order.Id, Order.BuySell,
                ToText(Amount), ToText(AtPrice), ToText(SL), ToText(TP),
                VertexAppManager.Instance.DataBuffer.LastTickTime, Order.OrderSymbol.LastQuoteTime, "", Comment ?? "");
            // The page closes without waiting for the server's answer to the update.
            VertexAppManager.Instance.Navigation.PopAsync();
        }

        static string ToText(double? value)
        {
            // Going through decimal keeps small values out of exponent form: 0.00001 gives
            // "0.00001", not "1E-05". Null gives "0". The decimal cast throws on NaN or infinity.
            return ((decimal)(value ?? 0)).ToString(CultureInfo.InvariantCulture);
        }

        public override void OnCallBack()
        {
        }
    }
}
