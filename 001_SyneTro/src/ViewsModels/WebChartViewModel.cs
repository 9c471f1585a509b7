using SyneTro.Responses;

namespace SyneTro.ViewsModels
{
    /// <summary>
    /// Chart page state. LoadData asks the server for a symbol's bars; OnCallBack, run when the
    /// reply has been handled, hands the bars to the chart script waiting on ChartPage.tcs.
    /// </summary>
    public class WebChartViewModel : ViewModels.BaseViewModel
    {
        /// <summary>
        /// OnCallBack reads the history from this field, so it holds the most recent LoadData
        /// symbol, not necessarily the one whose reply arrived.
        /// </summary>
        MWSymbol loadingSymbol;

        public WebChartPage ChartPage { get; set; }

        MWSymbol symbol;
        public MWSymbol Symbol
        {
            get => symbol;
            set => SetProperty(ref symbol, value);
        }

        bool enableDrawing;
        public bool EnableDrawing
        {
            get => enableDrawing;
            set => SetProperty(ref enableDrawing, value);
        }

        string amount = "1";
        public string Amount
        {
            get => amount;
            set => SetProperty(ref amount, value);
        }

        public long ValidLotsLocation => VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ValidLotsLocation;

        public System.Windows.Input.ICommand BuyCommand => new Xamarin.Forms.Command(() => PlaceOrder(1));

        public System.Windows.Input.ICommand SellCommand => new Xamarin.Forms.Command(() => PlaceOrder(-1));

        void PlaceOrder(int buySell)
        {
            // An amount that does not parse is ignored silently. Parsing is invariant, so "0.5" is
            // accepted and "0,5" is not.
            if (Symbol == null || !decimal.TryParse(Amount, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out decimal lots))
                return;
            var buffer = VertexAppManager.Instance.DataBuffer;
            // For example, a non-margin account with Balance 1000, Credit 50 and NetProfit 200
            // gives 850.
            decimal freeMargin = buffer.CurrentAccount.MarginAccount
                ? buffer.AccountSummary.FreeMargin + buffer.AccountSummary.FloatingPL
                : buffer.AccountSummary.Balance + buffer.AccountSummary.Credit - buffer.AccountSummary.NetProfit;
            if (buySell == 1)
                VertexAppManager.Instance.ClientService.NewBuyOrder(Symbol.Id, 1, lots, Symbol.AskWithSpread, freeMargin, buffer.LastTickTime, Symbol.LastQuoteTime, "", "", "", 0, -1, "", "");
            else
                VertexAppManager.Instance.ClientService.newSellOrder(Symbol.Id, -1, lots, Symbol.BidWithSpread, freeMargin, buffer.LastTickTime, Symbol.LastQuoteTime, "", "", "", 0, -1, "", "");
        }

        public void LoadData(MWSymbol symbol, int interval, string endDate, string startDate, bool getHalfTick)
        {
            loadingSymbol = symbol;
            VertexAppManager.Instance.ClientService.GetChartHistory(symbol.Id, interval, startDate, endDate, this, getHalfTick);
        }

        public override void OnCallBack()
        {
            // With the history answered, ticks move the live bar.
            if (ChartPage != null)
                ChartPage.IsReady = true;
            // TrySetResult leaves an already completed tcs unchanged, so a repeated callback does
            // not throw. A missing symbol or history hands over "".
            ChartPage?.tcs?.TrySetResult(loadingSymbol?.ChartHistory ?? "");
        }
    }
}
