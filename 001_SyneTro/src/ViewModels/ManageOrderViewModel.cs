using System.Globalization;
using System.Linq;
using System.Windows.Input;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ViewModels
{
    /// <summary>
    /// Sets SL/TP on an open position for the amount not yet managed, sent with NewManageSLTP.
    /// </summary>
    public class ManageOrderViewModel : BaseViewModel
    {
        public OpenPosition Position { get; private set; }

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

        string amountHelperText;
        public string AmountHelperText
        {
            get => amountHelperText;
            set => SetProperty(ref amountHelperText, value);
        }

        public ICommand ManageCommand { get; }

        public ManageOrderViewModel()
        {
            ManageCommand = new Command(Manage);
        }

        /// <summary>
        /// What is still unmanaged: the position amount minus the amounts of its SL/TP orders. No
        /// orders counts as 0. For example, 10 - (3 + 2) = 5.
        /// </summary>
        decimal FreeAmount => Position.Amount - (Position.ManageOrders?.Sum(x => x.Amount) ?? 0);

        public void FillData(OpenPosition position)
        {
            Position = position;
            // The form starts at the whole free amount, with SL and TP cleared.
            Amount = (double)FreeAmount;
            SL = null;
            TP = null;
            AmountHelperText = $"{LocalizationResourceManager.Current.GetValue("Min")}: {position.PosSymbol.MinAmountPerDeal}, {LocalizationResourceManager.Current.GetValue("Max")}: {FreeAmount} {position.PosSymbol.AmountUnitDescription}";
        }

        void Manage()
        {
            // The amount may not exceed the free amount, and at least one of SL and TP must be
            // set.
            if (Amount == null || (decimal)Amount.Value > FreeAmount || (SL == null && TP == null))
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                return;
            }
            // The values go out as text in the order amount, TP, SL.
            VertexAppManager.Instance.ClientService.NewManageSLTP(Position.Id.ToString(), Position.SymbolId.ToString(), ToText(Amount), ToText(TP), ToText(SL), Position.PosSymbol.LastQuoteTime);
            VertexAppManager.Instance.Navigation.PopAsync();
        }

        static string ToText(double? value)
        {
            // Null goes out as an empty string. Numbers use the invariant culture, so the decimal
            // separator is always a dot.
            return value == null ? "" : ((decimal)value.Value).ToString(CultureInfo.InvariantCulture);
        }

        public override void OnCallBack()
        {
        }
    }
}
