/*
 * Holds the state for closing a position by hedging it against opposite positions in the same
 * symbol. The constructor collects every buffered position with the same SymbolId and the other
 * BuySell side. It caps the editable amount at the smaller of the position's amount and the
 * symbol's per-deal maximum, and sets the lower bound to the per-deal minimum, or to that cap if
 * lower. Amount is text; each assignment re-parses and range-checks it, and the error flag drives
 * isEnabled. Live ask and bid prices and colors follow the symbol through its PropertyChanged
 * event.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using SyneTro.Responses;
using SyneTro.ViewModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace SyneTro.ViewsModels
{
    class CloseByHedgeViewModel : BaseViewModel, INotifyPropertyChanged, INotifyCollectionChanged
    {
        List<OpenPosition> _Positions = new List<OpenPosition>();
        OpenPosition pos;
        decimal amount;
        string _AskPrice = "";
        String _AmountError;
        bool _AmountHasError;
        string _BidPrice = "";
        System.Drawing.Color _AskColor;
        Xamarin.Forms.Color _BidColor;
        String _Amount;
        String amountUnit;
        Boolean _isEnabled;
        public Double _MaxAmount;
        String _AmountHelperText = "";
        public Double minamount;
        public CloseByHedgeViewModel(OpenPosition pos1)
        {
            foreach (OpenPosition item in VertexAppManager.Instance.DataBuffer.PositionsBuffer)
            {
                if (item.SymbolId == pos1.SymbolId && item.BuySell != pos1.BuySell)
                {
                    _Positions.Add(item);
                }
            }
            this.Positions = _Positions;
            Position = pos1;

            Position.PosSymbol.PropertyChanged += PosSymbol_PropertyChanged;
            AmountUnit = Position.PosSymbol.AmountUnitDescription;
            // Cap example: position amount 5 and MaxAmountPerDeal 3 give MaxAmount 3. Position
            // must already be set, because the MaxAmount setter reads Position.PosSymbol to
            // rebuild the helper text.
            if (Position.Amount > Position.PosSymbol.MaxAmountPerDeal)
                MaxAmount = (Double)Position.PosSymbol.MaxAmountPerDeal;
            else
                MaxAmount = (Double)Position.Amount;
            AskPrice = Position.PosSymbol.FormattedAskWithSpread;
            AskColor = Position.PosSymbol.AskColor;
            BidPrice = Position.PosSymbol.FormattedBidWithSpread;
            BidColor = Position.PosSymbol.BidColor;
            // Amount is assigned before MinAmount, so this first validation runs with a lower
            // bound of 0 and with helper text built from a minimum of 0.
            Amount = VFXUtils.SetAmmount((decimal)MaxAmount, Position.PosSymbol);
            // Floor example: MaxAmount 0.5 with MinAmountPerDeal 1 gives MinAmount 0.5, so a
            // position smaller than one deal can still be closed in full.
            if (MaxAmount < (Double)Position.PosSymbol.MinAmountPerDeal)
            {
                MinAmount = MaxAmount;
            }
            else
            {
                MinAmount = (Double)Position.PosSymbol.MinAmountPerDeal;
            }
            // Rebuilt here because the MaxAmount setter built the text before MinAmount was set;
            // Max shows the formatted Amount, which equals MaxAmount at this point.
            AmountHelperText = LocalizationResourceManager.Current.GetValue("Min") + ":" + VFXUtils.SetAmmount((decimal)MinAmount, Position.PosSymbol) + ", " + LocalizationResourceManager.Current.GetValue("Max") + ":" + Amount + " " + AmountUnit;
        }
        public ICommand IncreaseAmountCommand => new Command(IncreaseAmount);
        public ICommand DecreaseAmountCommand => new Command(DecreaseAmount);
        /// <summary>
        /// Both steps parse Amount with decimal.TryParse in the current culture and reuse the
        /// amount field as scratch space.
        /// </summary>
        void IncreaseAmount()
        {
            // Steps by MinAmountPerDeal. Any result outside [MinAmountPerDeal, MaxAmount] snaps to
            // MaxAmount, or to MinAmount when a decrease goes below the minimum: with min 1 and max 3,
            // decreasing from 1 gives 1. Text that does not parse leaves Amount unchanged.
            if (decimal.TryParse(Amount, out this.amount))
            {
                // Increase example: with min per deal 1 and max 3, amount 2 becomes 3; from 3 the
                // sum 4 is over the cap and snaps back to 3.
                this.amount = this.amount + Position.PosSymbol.MinAmountPerDeal;
                if (this.Amount != null && this.amount >= Position.PosSymbol.MinAmountPerDeal && this.amount <= (decimal)MaxAmount)
                {
                    Amount = VFXUtils.SetAmmount(this.amount, Position.PosSymbol);
                }
                else
                    Amount = VFXUtils.SetAmmount((decimal)MaxAmount, Position.PosSymbol);
            }
        }
        void DecreaseAmount()
        {
            if (decimal.TryParse(Amount, out this.amount))
            {
                this.amount = this.amount - Position.PosSymbol.MinAmountPerDeal;
                if (this.Amount != null && this.amount >= Position.PosSymbol.MinAmountPerDeal && this.amount <= (decimal)MaxAmount)
                {
                    Amount = VFXUtils.SetAmmount(this.amount, Position.PosSymbol);
                }
                else
                    Amount = VFXUtils.SetAmmount(this.amount < Position.PosSymbol.MinAmountPerDeal ? (decimal)MinAmount : (decimal)MaxAmount, Position.PosSymbol);
            }
        }
        /******************* Properties *******************/

        private void PosSymbol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Only the two spread-adjusted price properties are handled; other symbol changes are
            // ignored.
            switch (e.PropertyName)
            {
                case "AskWithSpread":
                    AskPrice = Position.PosSymbol.FormattedAskWithSpread;
                    AskColor = Position.PosSymbol.AskColor;
                    break;
                case "BidWithSpread":
                    BidPrice = Position.PosSymbol.FormattedBidWithSpread;
                    BidColor = Position.PosSymbol.BidColor;
                    break;
            }
        }

        public List<OpenPosition> Positions
        {
            get { return _Positions; }
            set { SetProperty(ref _Positions, value); }
        }
        public OpenPosition Position
        {
            get { return pos; }
            set { SetProperty(ref pos, value); }
        }
        public string AskPrice
        {
            get { return _AskPrice; }
            set { SetProperty(ref _AskPrice, value); }
        }
        public string AmountHelperText
        {
            get { return _AmountHelperText; }
            set { SetProperty(ref _AmountHelperText, value); }
        }
        public String AmountError
        {
            get { return _AmountError; }
            set { SetProperty(ref _AmountError, value); }
        }
        public bool AmountHasError
        {
            get { return _AmountHasError; }
            set
            {
                SetProperty(ref _AmountHasError, value);
                // The close button is enabled exactly when the amount is valid.
                isEnabled = !value; ;
            }
        }
        public string BidPrice
        {
            get { return _BidPrice; }
            set { SetProperty(ref _BidPrice, value); }
        }

        public Xamarin.Forms.Color AskColor
        {
            get { return _AskColor; }
            set { SetProperty(ref _AskColor, (System.Drawing.Color)value); }
        }

        public Xamarin.Forms.Color BidColor
        {
            get { return _BidColor; }
            set { SetProperty(ref _BidColor, value); }
        }
        public String AmountUnit
        {
            get { return amountUnit; }
            set { SetProperty(ref amountUnit, value); }
        }
        public Boolean isEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }
        public String Amount
        {
            get { return _Amount; }
            set
            {
                // Writes the field and notifies without SetProperty, so validation and
                // notification happen on every assignment, even of the same text. Parsing uses
                // NumberStyles.Float in the current culture, so thousands separators make the text
                // invalid. The error text embeds the current AmountHelperText.
                _Amount = value;
                OnPropertyChanged("Amount");
                decimal parsedAmount;
                if (!decimal.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.CurrentInfo, out parsedAmount) || parsedAmount > (decimal)MaxAmount || parsedAmount < (decimal)MinAmount)
                {
                    AmountHasError = true;
                    AmountError = LocalizationResourceManager.Current.GetValue("InvalidAmount") + " (" + AmountHelperText + ")";
                }
                else
                {
                    AmountHasError = false;
                }
            }
        }
        public Double MaxAmount
        {
            get { return _MaxAmount; }
            set
            {
                // Every change of the cap rebuilds the helper text from MinAmount as it is now and
                // the new value.
                SetProperty(ref _MaxAmount, value);
                AmountHelperText = LocalizationResourceManager.Current.GetValue("Min") + ":" + VFXUtils.SetAmmount((decimal)MinAmount, Position.PosSymbol) + ", " + LocalizationResourceManager.Current.GetValue("Max") + ":" + VFXUtils.SetAmmount((decimal)value, Position.PosSymbol) + " " + AmountUnit;
            }
        }
        public Double MinAmount
        {
            get { return minamount; }
            // Changing MinAmount alone does not rebuild AmountHelperText or re-validate Amount.
            set { SetProperty(ref minamount, value); }
        }

        #region MVVMHelper
        /// <summary>
        /// Returns false and raises nothing when the value is unchanged under the default equality
        /// comparer.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs changeAction) => CollectionChanged?.Invoke(this, changeAction);

        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public override void OnCallBack()
        {
        }
    }
}
