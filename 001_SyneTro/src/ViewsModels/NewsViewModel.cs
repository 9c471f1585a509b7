/*
 * Backs the news list: News is the shared news buffer from VertexAppManager, a search command
 * filters the page's data source by title, and a tap command opens the tapped item's details page.
 * NewsPage must be assigned before a search runs, because the filter is installed on its
 * DataSource.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using SyneTro.Responses;
using SyneTro.Views;
using Xamarin.Forms;

namespace SyneTro.ViewsModels
{
    public class NewsViewModel : ViewModels.BaseViewModel
    {
        bool _isListEmpty;
        public bool IsListEmpty
        {
            get { return _isListEmpty; }
            set { SetProperty(ref _isListEmpty, value); }
        }

        public ObservableCollection<News> News
        {
            get
            {
                return VertexAppManager.Instance.DataBuffer.NewsBuffer;
            }
        }

        private void NavigateToNews(News news)
        {
            if (news != null)
            {
                VertexAppManager.Instance.Navigation.PushAsync(new NewsDetailsPage(news));
            }
        }
        string searchText;
        public NewsPage NewsPage
        {
            get;
            internal set;
        }
        public ICommand NewsSearchCommand { get; private set; }
        public ICommand TapCommand { get; private set; }

        public NewsViewModel()
        {
            NewsSearchCommand = new Command<string>((query) => { ExecuteNewsSearch(query); });
            // The tapped item's data is cast to News; a null item is ignored by NavigateToNews.
            TapCommand = new Command<Syncfusion.ListView.XForms.ItemTappedEventArgs>((query) => { NavigateToNews((News)query.ItemData); });
            // IsListEmpty is set here from the buffer count and afterwards only by a search.
            IsListEmpty = News.Count == 0;
        }
       void ExecuteNewsSearch(string query)
        {
            searchText = query;
            if (NewsPage.DataSource != null)
            {
                NewsPage.DataSource.Filter = FilterNews;
                NewsPage.DataSource.RefreshFilter();
                IsListEmpty = NewsPage.DataSource.DisplayItems.Count == 0;
            }
        }
        private bool FilterNews(object obj)
        {
            // An empty or null query matches every item.
            if (string.IsNullOrEmpty(searchText))
                return true;
            else if ((obj as News).Title.IndexOf(searchText, System.StringComparison.OrdinalIgnoreCase) >= 0)
                return true;

            return false;

        }

        public override void OnCallBack()
        {
        }
    }
}
