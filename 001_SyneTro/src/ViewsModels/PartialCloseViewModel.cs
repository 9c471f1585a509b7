/*
 * Drives the partial-close screen for one open position, with MinAmount and MaxAmount as the
 * allowed range. FillData copies the position's prices and colours and subscribes to its symbol so
 * live quotes keep updating. Each Amount assignment validates range and lot multiple, sets the
 * error, enabled and helper text, and rebuilds ButtonDesc with the profit for that amount.
 * CloseButtonClicked repeats the checks against the position size and sends the close order.
 */
using MvvmHelpers.Commands;
using System.Windows.Input;
using Xamarin.Forms;
using SyneTro.Responses;
using Color = Xamarin.Forms.Color;
using System.ComponentModel;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ViewsModels
{
    public class PartialCloseViewModel : ViewModels.BaseViewModel
    {
        /// <summary>
        /// Public fields read by the Amount setter and CloseButtonClicked; they must be set before
        /// Amount, and MinAmount must not be zero, because decimal % by zero throws
        /// DivideByZeroException.
        /// </summary>
        public decimal MaxAmount;
        public decimal MinAmount;
        Color _AskColor;
        public Color AskColor
        {
            get { return _AskColor; }
            set { SetProperty(ref _AskColor, value); }
        }
        Color _BidColor;
        public Color BidColor
        {
            get { return _BidColor; }
            set { SetProperty(ref _BidColor, value); }
        }
        string _AmountHelperText;
        public string AmountHelperText
        {
            get { return _AmountHelperText; }
            set { SetProperty(ref _AmountHelperText, value); }
        }
        /// <summary>
        /// Set by FillData; the Amount setter and quote handler read Position and Symbol, so
        /// FillData must run before a positive Amount is assigned.
        /// </summary>
        public OpenPosition Position { get; internal set; }

        MWSymbol symbol;
        public MWSymbol Symbol
        {
            get { return symbol; }
            set { SetProperty(ref symbol, value); }
        }

        double amount;
        public double Amount
        {
            get { return amount; }
            set
            {
                SetProperty(ref amount, value);
                // The double is cast to decimal for the checks. Example with MinAmount 0.01 and
                // MaxAmount 5: 7 fails the range, 0.015 leaves remainder 0.005 and fails the
                // multiple test, 0.02 passes.
                if ((decimal)value > MaxAmount || (decimal)value < MinAmount)
                {
                    isEnabled = false;
                    AmountHasError = true;
                    // Appends the current AmountHelperText, which holds the min/max text from the
                    // last valid amount or whatever was assigned before.
                    AmountError = $"{LocalizationResourceManager.Current.GetValue("InvalidAmount")}"+ $" ({AmountHelperText})";
                }
                else if (((decimal)value % MinAmount) != 0)
                {
                    AmountError = $"{LocalizationResourceManager.Current.GetValue("AmountMustBeMultiplicationOf")}" + $" {MinAmount}";
                    AmountHasError = true;
                    isEnabled = false;
                    // Only the multiple failure returns early; an out-of-range amount still falls
                    // through and can refresh ButtonDesc below.
                    return;
                }
                else
                {
                    isEnabled = true;
                    AmountHasError = false;
                    // Helper text is rebuilt only here, on a valid amount.
                    AmountHelperText = $"{LocalizationResourceManager.Current.GetValue("Min")}" + $": {MinAmount}," + $"{LocalizationResourceManager.Current.GetValue("Max")}" + $": {MaxAmount} {Unit}";
                }
                // The profit text is built only for an amount between zero and the position's full
                // size, whether or not the validation above passed.
                if (Amount > 0 && Amount <= (double)Position.Amount)
                {

                    // Profit for the partial amount from the open price to the position's current
                    // price, passing the position's side, interest and close commission.
                    decimal profit = Symbol.DealProfit(OpenPrice, Position.CurrentPrice, (decimal)Amount, Position.BuySell, Position.Interest, Position.CloseCommission, true);

                    // The wording follows the sign of the whole position's ProfitLoss, zero
                    // counting as loss, while the number is the partial profit in #,##0.00 format,
                    // so 1234.5 shows as 1,234.50.
                    if (Position.ProfitLoss > 0)
                    {
                        ButtonDesc = $"{LocalizationResourceManager.Current.GetValue("Close")}" + " " + VFXUtils.SetAmmount((decimal)Amount, Position.PosSymbol) + " " + $"{LocalizationResourceManager.Current.GetValue("WithProfit")}" + " " + profit.ToString("#,##0.00");
                    }
                    else
                    {
                        ButtonDesc = $"{LocalizationResourceManager.Current.GetValue("Close")}" + " " + VFXUtils.SetAmmount((decimal)Amount, Position.PosSymbol) + " " + $"{LocalizationResourceManager.Current.GetValue("WithLoss")}" + " " + profit.ToString("#,##0.00");
                    }
                }
            }
        }

        string unit;
        public string Unit
        {
            get { return unit; }
            set { SetProperty(ref unit, value); }
        }

        decimal openPrice;
        public decimal OpenPrice
        {
            get { return openPrice; }
            set { SetProperty(ref openPrice, value); }
        }

        bool isbuy;
        public bool IsBuy
        {
            get { return isbuy; }
            set { SetProperty(ref isbuy, value); }
        }

        bool issell;
        public bool IsSell
        {
            get { return issell; }
            set { SetProperty(ref issell, value); }
        }

        bool _CloseBtn;
        public bool CloseBtn
        {
            get { return _CloseBtn; }
            set { SetProperty(ref _CloseBtn, value); }
        }
        string _ButtonDesc = "";
        public string ButtonDesc
        {
            get { return _ButtonDesc; }
            set { SetProperty(ref _ButtonDesc, value); }
        }


        string _AskPrice = "";
        public string AskPrice
        {
            get { return _AskPrice; }
            set { SetProperty(ref _AskPrice, value); }
        }
        string _BidPrice = "";
        public string BidPrice
        {
            get { return _BidPrice; }
            set { SetProperty(ref _BidPrice, value); }
        }

        bool _IsEnabled;
        /// <summary>
        /// Bound as "isEnabled"; false whenever the last Amount failed validation.
        /// </summary>
        public bool isEnabled
        {
            get { return _IsEnabled; }
            set { SetProperty(ref _IsEnabled, value); }
        }

        bool _AmountHasError;
        public bool AmountHasError
        {
            get { return _AmountHasError; }
            set { SetProperty(ref _AmountHasError, value); }
        }
        string _AmountError;
        public string AmountError
        {
            get { return _AmountError; }
            set { SetProperty(ref _AmountError, value); }

        }
        public ICommand CloseButtonCommand { get; }

        public PartialCloseViewModel()
        {
            CloseButtonCommand = new Xamarin.Forms.Command(CloseButtonClicked);
        }

        public void FillData(OpenPosition OpenPosition)
        {
            Position = OpenPosition;
            AskPrice = Position.PosSymbol.FormattedAskWithSpread;
            BidPrice = Position.PosSymbol.FormattedBidWithSpread;
            AskColor = Position.PosSymbol.AskColor;
            BidColor = Position.PosSymbol.BidColor;
            // Removing before adding keeps one handler when FillData is called again for the same
            // symbol.
            Position.PosSymbol.PropertyChanged -= PosSymbol_PropertyChanged;
            Position.PosSymbol.PropertyChanged += PosSymbol_PropertyChanged;
            OpenPrice = Position.OpenPrice;
            Symbol = Position.PosSymbol;
            // BuySell 1 marks a buy and -1 a sell; any other value leaves both flags false.
            IsBuy = Position.BuySell == 1;
            IsSell = Position.BuySell == -1;

        }
        public void PosSymbol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Quote updates are ignored while the partial-close page is not visible.
            if (!VertexAppManager.Instance.PartialClosePage.PageVisible)
                return;
            switch (e.PropertyName)
            {
                // An ask change refreshes the ask text and colour and, for an amount within the
                // position size, the button text, using the same profit rules as the Amount
                // setter.
                case "AskWithSpread":

                    AskPrice = Position.PosSymbol.FormattedAskWithSpread;
                    AskColor = Position.PosSymbol.AskColor;
                    if (Amount > 0 && Amount <= (double)Position.Amount)
                    {

                        decimal profit = Symbol.DealProfit(OpenPrice, Position.CurrentPrice, (decimal)Amount, Position.BuySell, Position.Interest, Position.CloseCommission, true);

                        if (Position.ProfitLoss > 0)
                        {
                            ButtonDesc = $"{LocalizationResourceManager.Current.GetValue("Close")}" + " " + VFXUtils.SetAmmount((decimal)Amount, Position.PosSymbol) + " " + $"{LocalizationResourceManager.Current.GetValue("WithProfit")}" + " " + profit.ToString("#,##0.00");
                        }
                        else
                        {
                            ButtonDesc = $"{LocalizationResourceManager.Current.GetValue("Close")}" + " " + VFXUtils.SetAmmount((decimal)Amount, Position.PosSymbol) + " " + $"{LocalizationResourceManager.Current.GetValue("WithLoss")}" + " " + profit.ToString("#,##0.00");
                        }
                    }
                    break;
                // Mirrors the ask case for the bid side.
                case "BidWithSpread":

                    BidPrice = Position.PosSymbol.FormattedBidWithSpread;
                    BidColor = Position.PosSymbol.BidColor;
                    if (Amount > 0 && Amount <= (double)Position.Amount)
                    {

                        decimal profit = Symbol.DealProfit(OpenPrice, Position.CurrentPrice, (decimal)Amount, Position.BuySell, Position.Interest, Position.CloseCommission, true);

                        if (Position.ProfitLoss > 0)
                        {
                            ButtonDesc = $"{LocalizationResourceManager.Current.GetValue("Close")}" + " " + VFXUtils.SetAmmount((decimal)Amount, Position.PosSymbol) + " " + $"{LocalizationResourceManager.Current.GetValue("WithProfit")}" + " " + profit.ToString("#,##0.00");
                        }
                        else
                        {
                            ButtonDesc = $"{LocalizationResourceManager.Current.GetValue("Close")}" + " " + VFXUtils.SetAmmount((decimal)Amount, Position.PosSymbol) + " " + $"{LocalizationResourceManager.Current.GetValue("WithLoss")}" + " " + profit.ToString("#,##0.00");
                        }
                    }
                    break;
                // All other symbol properties are ignored.
                default:
                    break;
            }

        }
        void CloseButtonClicked()
        {
            // The setter's checks are repeated here, plus a cap at the position's size: with
            // position 2, MinAmount 0.1 and MaxAmount 5, an amount of 3 is rejected and 1.5 is
            // sent.
            decimal closedAmount = (decimal)Amount;
            if (closedAmount <= Position.Amount && closedAmount >= MinAmount && closedAmount <= MaxAmount)
            {
                if (closedAmount % MinAmount == 0)
                {
                    // The close request carries the selected account, the amount as a string and
                    // the position Id; the page is popped right after without inspecting any
                    // result.
                    VertexAppManager.Instance.ClientService.CloseOrder(VertexAppManager.Instance.DataBuffer.SelectedAccount, closedAmount.ToString(), Position.Id, "");
                    VertexAppManager.Instance.Navigation.PopAsync();
                }
                else
                {
                    // A non-multiple and an out-of-range amount get the same toast and journal
                    // line.
                    App.ToastMSG(message: $"{LocalizationResourceManager.Current.GetValue("InvalidAmount")}");
                    App.SaveInJournal("Cannot place order, invalid Amount for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                }
            }
            else
            {
                App.ToastMSG(message: $"{LocalizationResourceManager.Current.GetValue("InvalidAmount")}");
                App.SaveInJournal("Cannot place order, invalid Amount for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
            }
        }

        public override void OnCallBack()
        {
            
        }
    }
}
