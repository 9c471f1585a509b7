using SyneTro.Responses;

namespace SyneTro.ViewsModels
{
    /// <summary>
    /// Chart page state. LoadData asks the server for a symbol's bars; OnCallBack, run when the
    /// reply has been handled, hands the bars to the chart script waiting on ChartPage.tcs.
    /// </summary>
    public class WebChartViewModel : ViewModels.BaseViewModel
    {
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

        public void LoadData(MWSymbol symbol, int interval, string endDate, string startDate, bool getHalfTick)
        {
            loadingSymbol = symbol;
            VertexAppManager.Instance.ClientService.GetChartHistory(symbol.Id, interval, startDate, endDate, this, getHalfTick);
        }

        public override void OnCallBack()
        {
            ChartPage?.tcs?.TrySetResult(loadingSymbol?.ChartHistory ?? "");
        }
    }
}
