/*
 * Backs a news-source picker: the list comes from the shared app manager, and tapping an item
 * serializes that entry to JSON, saves it in preferences under "newsdetail" and pushes a
 * BloomNewsPage.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using SyneTro.ViewModels;
using Xamarin.Forms;

namespace SyneTro.Views.NewNews
{
    public class NewsOptionViewModel : BaseViewModel
    {

        public NewsOptionPage NewsOptionPage { get; internal set; }
        /// <summary>
        /// Each read calls the manager again rather than holding its own copy.
        /// </summary>
        public ObservableCollection<NewsDetail> NewsDetails => VertexAppManager.Instance.GetNewsDetails();

        public ICommand OpenNewsListCommand { get; private set; }


        public NewsOptionViewModel()
        {
            OpenNewsListCommand = new Command<Syncfusion.ListView.XForms.ItemTappedEventArgs>(query =>
            {
                // The cast throws if the tapped item is not a NewsDetail.
                OpenNewsListPage((NewsDetail)query.ItemData);
            });

        }

        private void OpenNewsListPage(NewsDetail newsdetail)
        {
            // A null entry does nothing: nothing is saved and no page opens.
            if (newsdetail != null)
            {
                string jsonValue = Newtonsoft.Json.JsonConvert.SerializeObject(newsdetail);
                // Overwrites any earlier value under this key, so only the latest tap is kept.
                Xamarin.Essentials.Preferences.Set("newsdetail", jsonValue);
                VertexAppManager.Instance.Navigation.PushAsync(new BloomNewsPage());
            }
        }

        public override void OnCallBack()
        {

        }
    }

    public class NewsDetail
    {
        public string NewsName { get; set; }
        public string InternalName { get; set; }
        public string NewsLogo { get; set; }
        public string NewsUrl { get; set; }
    }
}
