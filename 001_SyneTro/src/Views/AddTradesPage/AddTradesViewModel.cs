using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.Views.AddTradesPage
{
    /// <summary>
    /// New trade on one symbol: a market buy/sell (MarketView) or a limit/stop entry order with
    /// optional SL/TP (TradeEntiesView). Entry prices follow the chart's rules: limits keep
    /// LimitOffsetValue from the market, stops StopOffsetValue, and every price is a whole tick.
    /// </summary>
    public class AddTradesViewModel : ViewModels.BaseViewModel
    {
        static readonly Color HelperColor = Color.Gray;
        static readonly Color ErrorColor = Color.Red;

        /// <summary>
        /// Entry order types in the order of the picker; the side sent is 1, -1, 2, -2.
        /// </summary>
        public static List<string> OrderTypes { get; } = new List<string>
        {
            LocalizationResourceManager.Current.GetValue("OptionBuyLimit"),
            LocalizationResourceManager.Current.GetValue("OptionSellLimit"),
            LocalizationResourceManager.Current.GetValue("OptionBuyStop"),
            LocalizationResourceManager.Current.GetValue("OptionSellStop")
        };
        /// <summary>
        /// Indexed by OrderTypeIndex: 1 buy limit, -1 sell limit, 2 buy stop, -2 sell stop. Only
        /// the sign (positive buys) matters to TPLimit, SLLimit and the SL/TP checks in Validate.
        /// </summary>
        static readonly int[] Sides = { 1, -1, 2, -2 };

        MWSymbol tradeSymbol;
        public MWSymbol TradeSymbol
        {
            get => tradeSymbol;
            set
            {
                // Null and the current symbol are ignored, so the fields below are reset only on a
                // real switch.
                if (value == null || value == tradeSymbol)
                    return;
                // The old symbol's handler is removed before the new one is added, so this view
                // model listens to one symbol at a time.
                if (tradeSymbol != null)
                    tradeSymbol.PropertyChanged -= TradeSymbol_PropertyChanged;
                SetProperty(ref tradeSymbol, value);
                tradeSymbol.PropertyChanged += TradeSymbol_PropertyChanged;
                // These must follow SetProperty because Tick is derived from TradeSymbol. Prices
                // typed for the old symbol are cleared, and each setter also runs Validate.
                PipLocation = Math.Abs(value.PipLocation);
                StepValue = (double)Tick;
                Amount = value.MinAmountPerDeal;
                AtPrice = null;
                SL = null;
                TP = null;
            }
        }

        /// <summary>
        /// Starts at -1 so the constructor's assignment of 0 counts as a change and notifies the
        /// bound segment control.
        /// </summary>
        int historySegmentIndex = -1;
        public int HistorySegmentIndex
        {
            get => historySegmentIndex;
            set
            {
                SetProperty(ref historySegmentIndex, value);
                MarketViewVisible = value == 0;
            }
        }

        bool marketViewVisible;
        public bool MarketViewVisible
        {
            get => marketViewVisible;
            set => SetProperty(ref marketViewVisible, value);
        }

        public int ValidLotsLocation => (int)VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ValidLotsLocation;

        decimal amount;
        public decimal Amount
        {
            get => amount;
            set => SetProperty(ref amount, value);
        }

        string comment = "";
        public string Comment
        {
            get => comment;
            set => SetProperty(ref comment, value);
        }

        int orderTypeIndex;
        public int OrderTypeIndex
        {
            get => orderTypeIndex;
            set
            {
                // A picker with no selection reports -1; clamping to 0 keeps the Sides lookup in
                // BuySell in range.
                SetProperty(ref orderTypeIndex, value < 0 ? 0 : value);
                Validate();
            }
        }

        int BuySell => Sides[OrderTypeIndex];

        int pipLocation;
        public int PipLocation
        {
            get => pipLocation;
            set => SetProperty(ref pipLocation, value);
        }

        double stepValue;
        public double StepValue
        {
            get => stepValue;
            set => SetProperty(ref stepValue, value);
        }

        decimal? atPrice;
        public decimal? AtPrice
        {
            get => atPrice;
            set
            {
                SetProperty(ref atPrice, value);
                Validate();
            }
        }

        decimal? sl;
        public decimal? SL
        {
            get => sl;
            set
            {
                SetProperty(ref sl, value);
                Validate();
            }
        }

        decimal? tp;
        public decimal? TP
        {
            get => tp;
            set
            {
                SetProperty(ref tp, value);
                Validate();
            }
        }

        bool atPriceFocused;
        public bool AtPriceFocused
        {
            get => atPriceFocused;
            set
            {
                // Focus flags only decide whether errors show; they raise no change notification.
                atPriceFocused = value;
                Validate();
            }
        }

        bool slFocused;
        public bool SLFocused
        {
            get => slFocused;
            set
            {
                slFocused = value;
                Validate();
            }
        }

        bool tpFocused;
        public bool TPFocused
        {
            get => tpFocused;
            set
            {
                tpFocused = value;
                Validate();
            }
        }

        bool hasError;
        public bool HasError
        {
            get => hasError;
            set
            {
                SetProperty(ref hasError, value);
                AtPriceLabelColor = value ? ErrorColor : HelperColor;
            }
        }

        bool slHasError;
        public bool SLHasError
        {
            get => slHasError;
            set
            {
                SetProperty(ref slHasError, value);
                SLLabelColor = value ? ErrorColor : HelperColor;
            }
        }

        bool tpHasError;
        public bool TPHasError
        {
            get => tpHasError;
            set
            {
                SetProperty(ref tpHasError, value);
                TPLabelColor = value ? ErrorColor : HelperColor;
            }
        }

        string atPriceHelperLabel;
        public string AtPriceHelperLabel
        {
            get => atPriceHelperLabel;
            set => SetProperty(ref atPriceHelperLabel, value);
        }

        string slHelper;
        public string SLHelper
        {
            get => slHelper;
            set => SetProperty(ref slHelper, value);
        }

        string tpHelper;
        public string TPHelper
        {
            get => tpHelper;
            set => SetProperty(ref tpHelper, value);
        }

        Color atPriceLabelColor = HelperColor;
        public Color AtPriceLabelColor
        {
            get => atPriceLabelColor;
            set => SetProperty(ref atPriceLabelColor, value);
        }

        Color slLabelColor = HelperColor;
        public Color SLLabelColor
        {
            get => slLabelColor;
            set => SetProperty(ref slLabelColor, value);
        }

        Color tpLabelColor = HelperColor;
        public Color TPLabelColor
        {
            get => tpLabelColor;
            set => SetProperty(ref tpLabelColor, value);
        }

        bool placeOrderDisabled;
        /// <summary>
        /// Bound to the Place Order button's IsEnabled: true once the entry prices are valid.
        /// </summary>
        public bool PlaceOrderDisabled
        {
            get => placeOrderDisabled;
            set => SetProperty(ref placeOrderDisabled, value);
        }

        public ICommand BuyCommand { get; }
        public ICommand SellCommand { get; }
        public ICommand PlaceOrderCommand { get; }

        public AddTradesViewModel(MWSymbol symbol)
        {
            BuyCommand = new Command(() => MarketOrder(1));
            SellCommand = new Command(() => MarketOrder(-1));
            PlaceOrderCommand = new Command(PlaceOrder);
            TradeSymbol = symbol;
            HistorySegmentIndex = 0;
        }

        /// <summary>
        /// Smallest price step. Example: PipValue 0.0001 and TickPip 5 give a tick of 0.0005.
        /// </summary>
        decimal Tick => TradeSymbol.PipValue * TradeSymbol.TickPip;

        /// <summary>
        /// The limit the entry price must stay beyond, and whether it must be above it.
        /// </summary>
        decimal PriceLimit(out bool above)
        {
            // Buy limit below ask minus LimitOffsetValue, sell limit above bid plus it; buy stop
            // above ask plus StopOffsetValue, sell stop below bid minus it. Example: ask 1.2000
            // and LimitOffsetValue 0.0010 require a buy limit under 1.1990.
            switch (BuySell)
            {
                case 1:
                    above = false;
                    return TradeSymbol.AskWithSpread - TradeSymbol.LimitOffsetValue;
                case -1:
                    above = true;
                    return TradeSymbol.BidWithSpread + TradeSymbol.LimitOffsetValue;
                case 2:
                    above = true;
                    return TradeSymbol.AskWithSpread + TradeSymbol.StopOffsetValue;
                default:
                    above = false;
                    return TradeSymbol.BidWithSpread - TradeSymbol.StopOffsetValue;
            }
        }

        /// <summary>
        /// TP sits on the profit side of the entry and SL on the loss side. For a buy at 1.1980
        /// with both offsets 0.0010, TP must exceed 1.1990 and SL stay under 1.1970.
        /// </summary>
        decimal TPLimit(decimal price) => BuySell > 0 ? price + TradeSymbol.LimitOffsetValue : price - TradeSymbol.LimitOffsetValue;

        decimal SLLimit(decimal price) => BuySell > 0 ? price - TradeSymbol.StopOffsetValue : price + TradeSymbol.StopOffsetValue;

        static string Rule(bool above, decimal limit)
        {
            return LocalizationResourceManager.Current.GetValue(above ? "PriceMustBeGreaterThan" : "PriceMustBeLessThan") + " " + limit;
        }

        /// <summary>
        /// Strict comparison: a value equal to the limit fails.
        /// </summary>
        static bool Beyond(decimal value, decimal limit, bool above) => above ? value > limit : value < limit;

        /// <summary>
        /// A zero tick accepts any price and also keeps decimal % from throwing
        /// DivideByZeroException.
        /// </summary>
        bool OnTick(decimal value) => Tick == 0 || value % Tick == 0;

        /// <summary>
        /// Refreshes the helper texts and error flags of the entry fields. A field being edited
        /// keeps its error shown only after it loses focus.
        /// </summary>
        void Validate()
        {
            if (TradeSymbol == null)
                return;
            decimal limit = PriceLimit(out bool above);
            AtPriceHelperLabel = Rule(above, limit);
            // An invalid value stays unflagged while its field has focus.
            HasError = AtPrice.HasValue && !AtPriceFocused && (!Beyond(AtPrice.Value, limit, above) || !OnTick(AtPrice.Value));
            // With no entry price yet, TP and SL limits are measured from the market limit, so
            // their helpers still show a number.
            decimal price = AtPrice ?? limit;
            decimal tpLimit = TPLimit(price);
            decimal slLimit = SLLimit(price);
            TPHelper = Rule(BuySell > 0, tpLimit);
            SLHelper = Rule(BuySell < 0, slLimit);
            TPHasError = TP.HasValue && !TPFocused && (!Beyond(TP.Value, tpLimit, BuySell > 0) || !OnTick(TP.Value));
            SLHasError = SL.HasValue && !SLFocused && (!Beyond(SL.Value, slLimit, BuySell < 0) || !OnTick(SL.Value));
            // Requires an entry price; SL and TP are optional. A focused invalid field does not
            // block this, which is why PlaceOrder clears focus and revalidates.
            PlaceOrderDisabled = AtPrice.HasValue && !HasError && !TPHasError && !SLHasError;
        }

        void TradeSymbol_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only quote moves shift the limits, so other symbol changes skip validation.
            if (e.PropertyName == "AskWithSpread" || e.PropertyName == "BidWithSpread")
                Validate();
        }

        decimal RoundToTick(decimal value)
        {
            // Math.Round on decimal rounds halves to even. Example: tick 0.0005 and value 1.19903
            // give 2398.06, rounded to 2398, so 1.1990.
            return Tick == 0 ? value : Math.Round(value / Tick) * Tick;
        }

        /// <summary>
        /// Puts the nearest valid tick beyond the current limit into an empty field.
        /// </summary>
        public void IncreaseAtPrice()
        {
            decimal limit = PriceLimit(out bool above);
            // Rounds the limit to a tick, then moves one tick to the side the limit requires.
            AtPrice = RoundToTick(limit) + (above ? Tick : -Tick);
        }

        public void IncreaseSL()
        {
            // Measured from the entered price, or from the market limit when none is entered yet.
            decimal limit = SLLimit(AtPrice ?? PriceLimit(out _));
            SL = RoundToTick(limit) + (BuySell < 0 ? Tick : -Tick);
        }

        public void IncreaseTP()
        {
            decimal limit = TPLimit(AtPrice ?? PriceLimit(out _));
            TP = RoundToTick(limit) + (BuySell > 0 ? Tick : -Tick);
        }

        bool AmountIsValid()
        {
            // Amount must lie within the per-deal range and be a multiple of MinAmountPerDeal.
            // With a minimum of 0.01, 0.15 passes and 0.155 fails. A zero minimum skips the
            // multiple check, which would otherwise divide by zero.
            if (Amount < TradeSymbol.MinAmountPerDeal || Amount > TradeSymbol.MaxAmountPerDeal || (TradeSymbol.MinAmountPerDeal != 0 && Amount % TradeSymbol.MinAmountPerDeal != 0))
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"));
                App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                return false;
            }
            return true;
        }

        void MarketOrder(int buySell)
        {
            // Without a client service the order is dropped with no message.
            if (VertexAppManager.Instance.ClientService == null || !AmountIsValid())
                return;
            var summary = VertexAppManager.Instance.DataBuffer.AccountSummary;
            // Margin accounts use free margin plus floating P/L; others use balance plus credit
            // minus net profit.
            decimal freeMargin = VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount
                ? summary.FreeMargin + summary.FloatingPL
                : summary.Balance + summary.Credit - summary.NetProfit;
            if (buySell == 1)
            {
                // Buys are priced at the ask, sells at the bid, both with spread.
                VertexAppManager.Instance.ClientService.NewBuyOrder(TradeSymbol.Id, 1, Amount, TradeSymbol.AskWithSpread,
                    freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, TradeSymbol.LastQuoteTime, "", Comment ?? "", "", 0, -1, "", "");
            }
            else
            {
                VertexAppManager.Instance.ClientService.newSellOrder(TradeSymbol.Id, -1, Amount, TradeSymbol.BidWithSpread,
                    freeMargin, VertexAppManager.Instance.DataBuffer.LastTickTime, TradeSymbol.LastQuoteTime, "", Comment ?? "", "", 0, -1, "", "");
            }
            // Not awaited; the page closes as soon as the order call returns.
            VertexAppManager.Instance.Navigation.PopAsync();
        }

        void PlaceOrder()
        {
            if (VertexAppManager.Instance.ClientService == null || !AmountIsValid())
                return;
            // Clearing focus makes Validate flag fields still being edited, so nothing invalid is
            // sent from a focused field.
            AtPriceFocused = SLFocused = TPFocused = false;
            Validate();
            // Only the first failing field is reported, in the order price, SL, TP. An off-tick
            // price gets the tick-multiple message instead of the limit rule.
            if (!AtPrice.HasValue || HasError)
            {
                App.ToastMSG(AtPrice.HasValue && !OnTick(AtPrice.Value)
                    ? LocalizationResourceManager.Current.GetValue("AtPriceMustMulOf") + " " + Tick
                    : LocalizationResourceManager.Current.GetValue("InvalidPrice") + " (" + AtPriceHelperLabel + ")", true);
                return;
            }
            if (SLHasError)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("SLPriceMust") + " (" + SLHelper + ")", true);
                return;
            }
            if (TPHasError)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("TPPriceMust") + " (" + TPHelper + ")", true);
                return;
            }
            // Invariant culture keeps the decimal point whatever the device language. An empty SL
            // or TP is sent as 0.
            VertexAppManager.Instance.ClientService.newLimitOrder(TradeSymbol.Id, BuySell, Text(Amount), Text(AtPrice.Value),
                Text(SL ?? 0), Text(TP ?? 0), VertexAppManager.Instance.DataBuffer.LastTickTime, TradeSymbol.LastQuoteTime, "", Comment ?? "");
            VertexAppManager.Instance.Navigation.PopAsync();
        }

        static string Text(decimal value) => value.ToString(CultureInfo.InvariantCulture);

        public override void OnCallBack()
        {
        }
    }
}
