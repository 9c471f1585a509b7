using Xamarin.Forms;

namespace SyneTro
{
    /// <summary>
    /// The tabbed detail of FlyoutPage1. Tab order is fixed: 0 quotes, 1 chart, 2 trades,
    /// 3 history, 4 net trades; other code reaches the tabs by these indexes.
    /// </summary>
    public class MainPage : TabbedPage
    {
        public MainPage()
        {
            VertexAppManager.Instance.MainPage = this;
            // The page's navigation forwards to the NavigationPage that hosts FlyoutPage1.
            VertexAppManager.Instance.Navigation = Navigation;
            Children.Add(new QuotesLazyViewPage());
            Children.Add(new WebChartPage());
            Children.Add(new TradesLazyViewPage());
            Children.Add(new HistoryLazyViewPage());
            Children.Add(new NetTradeLazyViewPage());
        }
    }
}
