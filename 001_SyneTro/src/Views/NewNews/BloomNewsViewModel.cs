using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Linq;
using SyneTro.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.Views.NewNews
{
    /// <summary>
    /// Headlines of the external feed chosen on NewsOptionPage (saved in the "newsdetail"
    /// preference); picking another feed in the combo box loads that one.
    /// </summary>
    public class BloomNewsViewModel : BaseViewModel
    {
        string searchText;

        public BloomNewsPage BloomNewsPage { get; internal set; }

        public ObservableCollection<NewsDetail> NewsDetails { get; } = VertexAppManager.Instance.GetNewsDetails();

        public ObservableCollection<BloomNewsItem> BloomNewsList { get; } = new ObservableCollection<BloomNewsItem>();

        NewsDetail newsDetail;
        public NewsDetail NewsDetail
        {
            get => newsDetail;
            set
            {
                // Null is ignored so a cleared combo box keeps the current feed. SetProperty is
                // true only on a real change, so picking the same feed again neither rewrites the
                // preference nor reloads.
                if (value != null && SetProperty(ref newsDetail, value))
                {
                    Preferences.Set("newsdetail", Newtonsoft.Json.JsonConvert.SerializeObject(value));
                    // Not awaited. LoadNews catches its own exceptions, so none escape unobserved.
                    _ = LoadNews(value.NewsUrl);
                }
            }
        }

        bool isListEmpty = true;
        public bool IsListEmpty
        {
            get => isListEmpty;
            set => SetProperty(ref isListEmpty, value);
        }

        public ICommand BackToHomeCommand => new Command(GoToHome);
        public ICommand NewsSearchCommand => new Command<string>(ExecuteNewsSearch);
        public ICommand TapCommand => new Command<Syncfusion.ListView.XForms.ItemTappedEventArgs>(query => OpenNews((query?.ItemData as BloomNewsItem)?.NewsUrl));
        public ICommand LoomMenuViewItemTapCommand => new Command<string>(OpenNews);

        public BloomNewsViewModel()
        {
            var saved = Preferences.Get("newsdetail", "");
            var detail = string.IsNullOrEmpty(saved) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<NewsDetail>(saved);
            // Matching is by NewsUrl because the deserialized object is never the same instance as
            // a list entry. If nothing was saved or the saved feed is no longer listed, the first
            // feed is used. With an empty list nothing loads.
            NewsDetail = NewsDetails.FirstOrDefault(x => x.NewsUrl == detail?.NewsUrl) ?? NewsDetails.FirstOrDefault();
        }

        async Task LoadNews(string url)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) })
                {
                    var feed = XDocument.Parse(await client.GetStringAsync(url));
                    // Matches RSS "item" and Atom "entry" by local name, so namespaces are
                    // ignored. A missing child element leaves that field null.
                    var items = feed.Descendants().Where(x => x.Name.LocalName == "item" || x.Name.LocalName == "entry").Select(x => new BloomNewsItem
                    {
                        NewsTitle = x.Elements().FirstOrDefault(e => e.Name.LocalName == "title")?.Value,
                        NewsUrl = x.Elements().FirstOrDefault(e => e.Name.LocalName == "link")?.Value,
                        OnDate = x.Elements().FirstOrDefault(e => e.Name.LocalName == "pubDate" || e.Name.LocalName == "updated")?.Value
                    }).ToList();
                    // The bound collection and flag are changed only on the main thread.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        BloomNewsList.Clear();
                        items.ForEach(BloomNewsList.Add);
                        IsListEmpty = BloomNewsList.Count == 0;
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures, including the 20-second timeout and unparsable XML, clear the list.
                // Without this, the previous feed's headlines would stay under the newly chosen
                // feed.
                VertexAppManager.Instance.TrackError(ex);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    BloomNewsList.Clear();
                    IsListEmpty = true;
                });
            }
        }

        void ExecuteNewsSearch(string query)
        {
            searchText = query;
            if (BloomNewsPage?.DataSource != null)
            {
                // An empty query shows everything. A null title counts as "", so it never matches
                // a non-empty query.
                BloomNewsPage.DataSource.Filter = obj => string.IsNullOrEmpty(searchText) || ((obj as BloomNewsItem)?.NewsTitle ?? "").IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0;
                BloomNewsPage.DataSource.RefreshFilter();
                // Reflects the filtered rows, not the whole list.
                IsListEmpty = BloomNewsPage.DataSource.DisplayItems.Count == 0;
            }
        }

        void OpenNews(string url)
        {
            // Items without a link are ignored.
            if (!string.IsNullOrEmpty(url))
            {
                _ = Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
            }
        }

        public void GoToHome(object obj)
        {
            VertexAppManager.Instance.Navigation.PopAsync();
        }

        public override void OnCallBack()
        {
        }
    }
}
