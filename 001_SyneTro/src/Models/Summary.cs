using System;
using SyneTro.Responses;

namespace SyneTro.Models
{
    /// <summary>
    /// Account summary (the information box) or, for statements, the statement's totals. Money
    /// values raise PropertyChanged together with their "#,##0.00" text.
    /// </summary>
    public class Summary : MvvmHelpers.ObservableObject
    {
        /// <summary>
        /// Raised on every assignment of SelectedAccount, even when the same account is set again.
        /// </summary>
        public event EventHandler SelectedAccountChanged;

        private Account _selectedAccount;
        /// <summary>
        /// Changing the account raises SelectedAccountChanged, since margin and cash accounts show
        /// different figures.
        /// </summary>
        public Account SelectedAccount
        {
            get { return _selectedAccount; }
            set
            {
                // No equality check here, unlike the other properties, so both notifications
                // always fire.
                _selectedAccount = value;
                OnPropertyChanged();
                SelectedAccountChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private bool _isExpaneded;
        public bool isExpaneded
        {
            get { return _isExpaneded; }
            set { SetProperty(ref _isExpaneded, value); }
        }
        private bool _labelsVisibility;
        public bool LabelsVisibility
        {
            get { return _labelsVisibility; }
            set { SetProperty(ref _labelsVisibility, value); }
        }

        private decimal _balance;
        public decimal Balance
        {
            get { return _balance; }
            set { SetProperty(ref _balance, value); }
        }
        private decimal _credit;
        public decimal Credit
        {
            get { return _credit; }
            set { SetProperty(ref _credit, value); }
        }
        private decimal _equity;
        public decimal Equity
        {
            get { return _equity; }
            set
            {
                // SetProperty returns false for an equal value, so FormattedEquity is notified
                // only on a real change.
                if (SetProperty(ref _equity, value))
                    OnPropertyChanged(nameof(FormattedEquity));
            }
        }
        private decimal _freeMargin;
        public decimal FreeMargin
        {
            get { return _freeMargin; }
            set
            {
                if (SetProperty(ref _freeMargin, value))
                    OnPropertyChanged(nameof(FormattedFreeMargin));
            }
        }
        private decimal _reqMargin;
        public decimal ReqMargin
        {
            get { return _reqMargin; }
            set { SetProperty(ref _reqMargin, value); }
        }
        private decimal _floatingPL;
        public decimal FloatingPL
        {
            get { return _floatingPL; }
            set { SetProperty(ref _floatingPL, value); }
        }
        private decimal _netProfit;
        public decimal NetProfit
        {
            get { return _netProfit; }
            set { SetProperty(ref _netProfit, value); }
        }
        private decimal _holdingValue;
        public decimal HoldingValue
        {
            get { return _holdingValue; }
            set { SetProperty(ref _holdingValue, value); }
        }
        private decimal _cash;
        public decimal Cash
        {
            get { return _cash; }
            set
            {
                if (SetProperty(ref _cash, value))
                    OnPropertyChanged(nameof(FormattedCash));
            }
        }
        private decimal _assetsValue;
        public decimal AssetsValue
        {
            get { return _assetsValue; }
            set
            {
                if (SetProperty(ref _assetsValue, value))
                    OnPropertyChanged(nameof(FormattedAssetsValue));
            }
        }
        private decimal _marginLevel;
        /// <summary>
        /// Equity as a percentage of the required margin; 0 while no margin is used.
        /// </summary>
        public decimal MarginLevel
        {
            get { return _marginLevel; }
            set { SetProperty(ref _marginLevel, value); }
        }

        /// <summary>
        /// No culture is passed, so the current culture picks the separators; the converters format
        /// with the invariant culture instead.
        /// </summary>
        public string FormattedEquity => Equity.ToString("#,##0.00");
        public string FormattedFreeMargin => FreeMargin.ToString("#,##0.00");
        public string FormattedCash => Cash.ToString("#,##0.00");
        public string FormattedAssetsValue => AssetsValue.ToString("#,##0.00");

        // Statement figures.
        public string AccountId { get; set; }
        /// <summary>
        /// Plain auto-properties: they raise no PropertyChanged, so bound views see only values set
        /// before binding.
        /// </summary>
        public int AccountType { get; set; }
        public decimal PrevMargin { get; set; }
        public decimal Deposit { get; set; }
        public decimal TradingPL { get; set; }
        public decimal TotalTradingPL { get; set; }
        public decimal Commission { get; set; }
        public decimal Interest { get; set; }
        /// <summary>
        /// Held as text, unlike the other money figures.
        /// </summary>
        public string UsedMargin { get; set; }
        public decimal EffMargin { get; set; }
        /// <summary>
        /// Ledger balance of the statement's account.
        /// </summary>
        public decimal led { get; set; }

        public void CalculateMarginLevel()
        {
            // Equity 1500 and ReqMargin 1000 give 150.00; rounding is to two places, half away
            // from zero. ReqMargin 0 gives 0, avoiding division by zero. Not recomputed
            // automatically, so call after Equity and ReqMargin change.
            MarginLevel = ReqMargin == 0 ? 0 : Math.Round(Equity / ReqMargin * 100, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Zeroes the live figures, e.g. before another account's summary is loaded.
        /// </summary>
        public void ClearData()
        {
            // Goes through the setters, so bindings and formatted texts refresh; the account,
            // flags and statement figures are left unchanged.
            Balance = 0;
            Credit = 0;
            Equity = 0;
            FreeMargin = 0;
            ReqMargin = 0;
            FloatingPL = 0;
            NetProfit = 0;
            HoldingValue = 0;
            Cash = 0;
            AssetsValue = 0;
            MarginLevel = 0;
        }
    }
}
