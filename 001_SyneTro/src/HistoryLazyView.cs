using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro
{
    /// <summary>
    /// Lazily builds the history tab: a new HistoryPageViewModel is put on the manager before the
    /// view, which binds to it, is created.
    /// </summary>
    public class HistoryLazyView<TView> : Xamarin.CommunityToolkit.UI.Views.BaseLazyView where TView : View, new()
    {
        public override async ValueTask LoadViewAsync()
        {
            await Task.Delay(1000).ConfigureAwait(true);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                VertexAppManager.Instance.HistoryPageViewModel = new ViewsModels.HistoryPageViewModel();
                Content = new TView { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                SetIsLoaded(true);
            });
        }
    }
}
