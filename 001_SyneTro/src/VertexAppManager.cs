/*
 * Single shared state object for the app. It holds the database, the server list, the data
 * buffers, the client session, and the pages and view models that screens register and read
 * through Instance. The server-list methods download the list XML, fall back through other sources
 * on failure, re-select the current server by company name and return the raw text, which App
 * caches on disk. KillInstance ends a session by disconnecting and clearing buffers and
 * references, and TrackError reports exceptions to AppCenter with device details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using SyneTro.Views;
using SyneTro.Views.NewNews;
using SyneTro.ViewModels;
using SyneTro.Responses;
using SyneTro.ViewsModels;
using System.IO;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Xml.Serialization;
using System.Xml;
using SyneTro.Models;

namespace SyneTro
{
    public sealed class VertexAppManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Lazy creates the one instance on first access to Instance; in its default mode only one
        /// thread runs the factory, and every caller gets the same object.
        /// </summary>
        static readonly Lazy<VertexAppManager> lazy =
        new Lazy<VertexAppManager>(() => new VertexAppManager());

        public static VertexAppManager Instance { get { return lazy.Value; } }

        private Responses.Server _selectedServer;
        public INavigation Navigation { get; internal set; }
        public SqliteDB DBConn { get; internal set; }
        /// <summary>
        /// Raises PropertyChanged only when the server changes. After that, a non-null server
        /// copies its isNewDelivery flag to TradeViewModel.IsFixingEnabled when that view model
        /// exists. The copy runs even when the same server is set again, and a null server leaves
        /// the flag alone.
        /// </summary>
        public Responses.Server SelectedServer
        {
            get { return _selectedServer; }

            set
            {
                SetProperty(ref _selectedServer, value);

                if (TradeViewModel != null && value != null)
                {
                    TradeViewModel.IsFixingEnabled = value.isNewDelivery;
                }
            }
        }
        /// <summary>
        /// References that screens fill in themselves; KillInstance sets many of them back to null
        /// when a session ends.
        /// </summary>
        public PartialClosePage PartialClosePage;
        public AlertPage AlertPage;
        public EditAlertPage EditAlertPage;
        public ManagePage ManagePage;
        public ModifyManagePage ModifyManagePage;
        public ModifyOrderPage ModifyOrderPage;
        public CloseByHedgePage CloseByHedgePage;
        public SyneTro.Views.AddTradesPage.AddTradePage AddTradePage;
        public Responses.Servers Servers { get; set; }
        public ClientSession ClientService { get; set; }
        public ClientService ClientDemoService { get; set; }
        public Buffers DataBuffer { get; set; }
        /// <summary>
        /// KillInstance sets it back to 0.
        /// </summary>
        public long SelectedAccount { get; set; }
        public HistoryPageViewModel HistoryPageViewModel { get; set; }
        public QuoteViewModel QuoteViewModel { get; set; }
        public CartViewModel CartViewModel { get; set; }
        public SettingViewModel SettingViewModel { get; set; }
        public NetTradeViewModel NetTradeViewModel { get; set; }
        public TradeViewModel TradeViewModel { get; set; }
        public LoginViewModel LoginViewModel { get; internal set; }
        public FlyoutPage1FlyoutViewModel FlyoutPage1FlyoutViewModel { get; set; }

        public UsersViewModel UsersViewModel { get; set; }
        public JournalViewModel JournalViewModel { get; set; }
        public MailViewModel MailViewModel { get; set; }
        public NewsViewModel NewsViewModel { get; set; }
        public TreeViewModel TreeViewModel { get; set; }
        public AlertsViewModel AlertsViewModel { get; set; }
        public SyneTro.Views.AddTradesPage.AddTradesViewModel NewTradeViewModel { get; set; }

        public UsersPage UsersPage { get; set; }
        public NetTradeView NetTradePage { get; set; }
        public TradeView TradePage { get; set; }
        public HistoryView HistoryPage { get; set; }
        public FlyoutPage1Flyout FlyoutPage1Flyout { get; set; }
        public FlyoutPage1 FlyoutPage1 { get; set; }
        public QuoteView QuotePage { get; set; }
        public WebChartPage WebChartPage { get; set; }

        public MainPage MainPage { get; internal set; }
        public JournalPage JournalPage { get; internal set; }
        public MailPage MailPage { get; internal set; }
        public NewsPage NewsPage { get; internal set; }
        public TreePage TreePage { get; internal set; }
        public AlertsPage AlertsPage { get; internal set; }
        public BloomNewsPage BloomNewsPage { get; internal set; }
        public BloomNewsViewModel BloomNewsViewModel { get; internal set; }
        public NewsOptionPage NewsOptionPage { get; internal set; }
        public NewsOptionViewModel NewsOptionViewModel { get; internal set; }


        /// <summary>
        /// Private, so Instance is the only way in. The database, an empty server list and the
        /// buffers exist before any screen runs, so App can read saved logins straight away.
        /// </summary>
        VertexAppManager()
        {
            DBConn = new SqliteDB();
            Servers = new Responses.Servers();
            DataBuffer = new Buffers();
        }

        /// <summary>
        /// Sends an Exception event to Analytics and the exception to Crashes with version and
        /// device properties. Username and CompanyName are added only while the client reports a
        /// server connection. Any error while gathering properties, such as a null LoginViewModel,
        /// is swallowed and that report is dropped.
        /// </summary>
        public void TrackError(Exception ex)
        {
            try
            {
                Analytics.TrackEvent("Exception");
                if (ClientService?.IsConnectedToServer == true)
                {
                    Crashes.TrackError(ex, new Dictionary<string, string>
                    {
                        { "Username", Instance.LoginViewModel.UsernameString },
                        { "CompanyName", Instance.SelectedServer.CompanyName },
                        { "CurrentVersion", VersionTracking.CurrentVersion },
                        { "CurrentBuild", VersionTracking.CurrentBuild },
                        { "FirstInstalledBuild", VersionTracking.FirstInstalledBuild },
                        { "FirstInstalledVersion", VersionTracking.FirstInstalledVersion },
                        { "IsFirstLaunchEver", VersionTracking.IsFirstLaunchEver.ToString() },
                        { "IsFirstLaunchForCurrentBuild", VersionTracking.IsFirstLaunchForCurrentBuild.ToString() },
                        { "IsFirstLaunchForCurrentVersion", VersionTracking.IsFirstLaunchForCurrentVersion.ToString() },

                        { "DeviceType", DeviceInfo.DeviceType.ToString() },
                        { "Manufacturer", DeviceInfo.Manufacturer },
                        { "Model", DeviceInfo.Model },
                        { "Name", DeviceInfo.Name },
                        { "Platform", DeviceInfo.Platform.ToString() },
                        { "Idiom", DeviceInfo.Idiom.ToString() },
                        { "DeviceVersion", DeviceInfo.VersionString.ToString() },
                        { "Height", DeviceDisplay.MainDisplayInfo.Height.ToString() },
                        { "Width", DeviceDisplay.MainDisplayInfo.Width.ToString() },
                        { "Orientation", DeviceDisplay.MainDisplayInfo.Orientation.ToString() },
                        { "Rotation", DeviceDisplay.MainDisplayInfo.Rotation.ToString() },
                        { "Density", DeviceDisplay.MainDisplayInfo.Density.ToString() },

                        {"CurrentUICulture", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName }
                    });
                }
                else
                {
                    Crashes.TrackError(ex, new Dictionary<string, string>
                    {
                        { "CurrentVersion", VersionTracking.CurrentVersion },
                        { "CurrentBuild", VersionTracking.CurrentBuild },
                        { "FirstInstalledBuild", VersionTracking.FirstInstalledBuild },
                        { "FirstInstalledVersion", VersionTracking.FirstInstalledVersion },
                        { "IsFirstLaunchEver", VersionTracking.IsFirstLaunchEver.ToString() },
                        { "IsFirstLaunchForCurrentBuild", VersionTracking.IsFirstLaunchForCurrentBuild.ToString() },
                        { "IsFirstLaunchForCurrentVersion", VersionTracking.IsFirstLaunchForCurrentVersion.ToString() },

                        { "DeviceType", DeviceInfo.DeviceType.ToString() },
                        { "Manufacturer", DeviceInfo.Manufacturer },
                        { "Model", DeviceInfo.Model },
                        { "Name", DeviceInfo.Name },
                        { "Platform", DeviceInfo.Platform.ToString() },
                        { "Idiom", DeviceInfo.Idiom.ToString() },
                        { "DeviceVersion", DeviceInfo.VersionString.ToString() },
                        { "Height", DeviceDisplay.MainDisplayInfo.Height.ToString() },
                        { "Width", DeviceDisplay.MainDisplayInfo.Width.ToString() },
                        { "Orientation", DeviceDisplay.MainDisplayInfo.Orientation.ToString() },
                        { "Rotation", DeviceDisplay.MainDisplayInfo.Rotation.ToString() },
                        { "Density", DeviceDisplay.MainDisplayInfo.Density.ToString() },

                        {"CurrentUICulture", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName }
                    });
                }
            }
            catch { }
        }
        /// <summary>
        /// First of three sources tried in turn: this one, then GetAllBackupServers, then
        /// GetAllServersFromFirebase, which returns an empty string on failure. Each success
        /// replaces Servers, points SelectedServer at the entry with the same CompanyName, or
        /// clears it and its saved preference, and returns the raw XML. Everything runs
        /// synchronously, so a call on the UI thread blocks for the whole download.
        /// </summary>
        public string GetAllServers(string Path)
        {
            try
            {
                WebClientWithTimeout client = new WebClientWithTimeout();
                client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
                var random = new Random();
                // Random.Next(1, 100000) gives 1 to 99999. Appended as a query string, for example
                // ?4821, it makes each request a new URL, so no cache along the way serves an old
                // list; BypassCache covers the local cache.
                var generated = random.Next(1, 100000);
                string responseString = client.DownloadString(new Uri("http://webtrader.vendor.example/webtrader/ServerDetailsV2.xml?" + generated));
                XmlSerializer ser = new XmlSerializer(typeof(Responses.Servers));
                // XmlResolver null keeps the reader from fetching external resources named in the
                // document.
                Instance.Servers = (Responses.Servers)ser.Deserialize(new XmlTextReader(new StringReader(responseString)) { XmlResolver = null });
                Responses.Server curServer = null;
                if (SelectedServer != null)
                {
                    curServer = Servers.ServersList.FirstOrDefault(x => x.CompanyName == SelectedServer.CompanyName);
                }
                // When the previous server is absent from the new list, SelectedServer is cleared
                // and the SelectedServer preference removed.
                if (curServer != null)
                {
                    SelectedServer = curServer;
                    LoginViewModel.SelectedServer = curServer;
                }
                else
                {
                    SelectedServer = null;
                    App.RemovePreferences("SelectedServer");
                }
                return responseString;
            }
            catch (Exception ex)
            {
                TrackError(ex);
                // Any failure, from the network, the parse or the selection step, is tracked and
                // falls through to the next source.
                return GetAllBackupServers(Path);
            }
        }
        /// <summary>
        /// Second source, with the same steps and random query as GetAllServers; SelectedServer is
        /// looked up by its old CompanyName in the new list.
        /// </summary>
        public string GetAllBackupServers(string path)
        {
            try
            {
                WebClientWithTimeout client = new WebClientWithTimeout();
                client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
                var random = new Random();
                var generated = random.Next(1, 100000);
                string responseString = client.DownloadString(new Uri("http://www.vendor.example/downloads/ServerDetailsV2.xml?" + generated));
                XmlSerializer ser = new XmlSerializer(typeof(Responses.Servers));
                Instance.Servers = (Responses.Servers)ser.Deserialize(new XmlTextReader(new StringReader(responseString)) { XmlResolver = null });
                Instance.SelectedServer = Instance.Servers.ServersList.Where(a => a.CompanyName == SelectedServer?.CompanyName).FirstOrDefault();
                Responses.Server curServer = null;
                if (SelectedServer != null)
                {
                    curServer = Servers.ServersList.FirstOrDefault(x => x.CompanyName == SelectedServer.CompanyName);
                }
                if (curServer != null)
                {
                    SelectedServer = curServer;
                    LoginViewModel.SelectedServer = curServer;
                }
                else
                {
                    SelectedServer = null;
                    App.RemovePreferences("SelectedServer");
                }
                return responseString;

            }
            catch (Exception ex)
            {
                TrackError(ex);
                // Failure here falls through to the last source.
                return GetAllServersFromFirebase(path);
            }
        }
        /// <summary>
        /// Last source: a fixed URL with no random query. On failure it tracks the error and
        /// returns an empty string, which App treats as nothing to write.
        /// </summary>
        public string GetAllServersFromFirebase(string Path)
        {
            try
            {
                WebClientWithTimeout client = new WebClientWithTimeout();
                client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
                string responseString = client.DownloadString(new Uri("https://firebasestorage.googleapis.com/v0/b/example-bucket.appspot.com/o/ServerDetailsV2.xml?alt=media&token=YOUR_STORAGE_TOKEN"));
                XmlSerializer ser = new XmlSerializer(typeof(Responses.Servers));
                Instance.Servers = (Responses.Servers)ser.Deserialize(new XmlTextReader(new StringReader(responseString)) { XmlResolver = null });
                Responses.Server curServer = null;
                if (SelectedServer != null)
                {
                    curServer = Servers.ServersList.FirstOrDefault(x => x.CompanyName == SelectedServer.CompanyName);
                }
                if (curServer != null)
                {
                    SelectedServer = curServer;
                    LoginViewModel.SelectedServer = curServer;
                }
                else
                {
                    SelectedServer = null;
                    App.RemovePreferences("SelectedServer");
                }
                return responseString;
            }
            catch (Exception ex)
            {
                TrackError(ex);
                return "";
            }
        }
        /// <summary>
        /// Asynchronous lookup of one company: downloads the list, replaces Servers and selects the
        /// entry whose CompanyName equals companyname. It returns true when the entry is found, and
        /// false, with SelectedServer cleared and its preference removed, when the list lacks it.
        /// Only an exception moves on to GetBackupServers, so a list that downloads fine but lacks
        /// the company never tries the backup.
        /// </summary>
        public async Task<bool> GetServers(string companyname)
        {
            try
            {
                WebClientWithTimeout client = new WebClientWithTimeout();
                client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
                string responseString = await client.DownloadStringTaskAsync(new Uri("https://203.0.113.10/webtrader/ServerDetailsV2.xml"));

                XmlSerializer ser = new XmlSerializer(typeof(Servers));
                Servers = (Servers)ser.Deserialize(new XmlTextReader(new StringReader(responseString)) { XmlResolver = null });
                Responses.Server curServer = Servers.ServersList.FirstOrDefault(x => x.CompanyName == companyname);
                if (curServer != null)
                {
                    SelectedServer = curServer;
                    LoginViewModel.SelectedServer = curServer;
                    return true;
                }
                else
                {
                    SelectedServer = null;
                    App.RemovePreferences("SelectedServer");
                    return false;
                }
            }
            catch (Exception ex)
            {
                TrackError(ex);
                return await GetBackupServers(companyname);
            }
        }
        /// <summary>
        /// Fallback for GetServers with a random query string and a plain WebClient. When the
        /// download or parse fails it reports the error and returns false, leaving Servers as it
        /// was.
        /// </summary>
        public async Task<bool> GetBackupServers(string companyname)
        {
            try
            {
                System.Net.WebClient client = new System.Net.WebClient();
                client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.BypassCache);
                var random = new Random();
                var generated = random.Next(1, 100000);
                string responseString = await client.DownloadStringTaskAsync(new Uri("https://webtrader.vendor.example/webtrader/ServerDetailsV2.xml?" + generated));

                XmlSerializer ser = new XmlSerializer(typeof(Servers));
                Servers = (Servers)ser.Deserialize(new XmlTextReader(new StringReader(responseString)) { XmlResolver = null });
                Responses.Server curServer = Servers.ServersList.FirstOrDefault(x => x.CompanyName == companyname);
                if (curServer != null)
                {
                    SelectedServer = curServer;
                    LoginViewModel.SelectedServer = curServer;
                    return true;
                }
                else
                {
                    SelectedServer = null;
                    App.RemovePreferences("SelectedServer");
                    return false;
                }
            }
            catch (Exception ex)
            {
                TrackError(ex);
                return false;
            }
        }

        /// <summary>
        /// Ends the session: disconnects the client, resets the login loading state, empties every
        /// data buffer, sets the selected account and client back to 0, and drops the references to
        /// the client, pages and view models. Errors are reported through TrackError.
        /// </summary>
        public void KillInstance()
        {
            try
            {
                if (ClientService != null)
                {
                    ClientService.Disconnect();
                    if (ClientService.LoginViewModel != null)
                    {
                        ClientService.LoginViewModel.Loading = false;
                        ClientService.LoginViewModel.LoadingMsg = "";
                    }
                }
                AddTradePage = null;
                if (Instance.DataBuffer != null)
                {
                    DataBuffer.SymbolsBuffer.Clear();
                    DataBuffer.ProvidersBuffer.Clear();
                    DataBuffer.FixedOrdersBuffer.Clear();
                    DataBuffer.PrivsBuffer.Clear();
                    DataBuffer.PositionsBuffer.Clear();
                    DataBuffer.MailsBuffers.Clear();
                    DataBuffer.AlertsBuffers.Clear();
                    DataBuffer.NewsBuffer.Clear();
                    DataBuffer.DepartmentsBuffer.Clear();
                    DataBuffer.NetTradeBuffer.Clear();
                    DataBuffer.PendingOrdersBuffer.Clear();
                    DataBuffer.HistoryAnalyticsBuffer.Clear();
                    DataBuffer.AccountsBuffer.Clear();
                    DataBuffer.AmountUnitsBuffer.Clear();
                }
                SelectedAccount = 0;
                DataBuffer.SelectedAccount = 0;
                DataBuffer.SelectedClient = 0;
                DataBuffer.LastTickTime = "";
                // Clearing the handshake flag stops App's polling loop from starting a reconnect
                // after the session has ended.
                DataBuffer.Handeshakerecieved = false;

                NetTradePage = null;
                TradePage = null;
                HistoryPage = null;
                QuotePage = null;
                WebChartPage = null;
                // ClientService being null is how App's polling loop, its connectivity handler and
                // NavigateToHomePage tell that no session exists.
                ClientService = null;

                MailViewModel = null;
                NewsViewModel = null;
                AlertPage = null;

                HistoryPageViewModel = null;
                QuoteViewModel = null;
                TradeViewModel = null;
                CartViewModel = null;
                NetTradeViewModel = null;
                FlyoutPage1FlyoutViewModel = null;
                SettingViewModel = null;


            }
            catch (Exception ex)
            {
                Instance.TrackError(ex);
            }
        }

        private bool _isCartVisible;
        /// <summary>
        /// Mirrors the value into QuoteViewModel when one exists, even if the value did not change.
        /// </summary>
        public bool IsCartVisible
        {
            get { return _isCartVisible; }

            set
            {
                SetProperty(ref _isCartVisible, value);

                if (QuoteViewModel != null)
                {
                    QuoteViewModel.IsCartVisible = value;
                }
            }
        }
        /// <summary>
        /// Login picked for auto-login in the App constructor.
        /// </summary>
        public UserInfo CurrentUserData { get; internal set; }

        /// <summary>
        /// Language code last passed to Languages.FillLanguage.
        /// </summary>
        public string SelectedLanguage { get; internal set; }
        internal bool firstLaunch;
        public bool LangChanged { get; internal set; }
        public bool ReloadHistory { get; internal set; }
        public bool ReloadTrade { get; internal set; }
        public bool ReloadNetTrade { get; internal set; }
        public bool ReloadMW { get; internal set; }
        public bool ReloadChart { get; internal set; }

        public bool InfoboxFocused { get; internal set; }

        /// <summary>
        /// Returns false and raises nothing when the default comparer finds the value equal to the
        /// stored one. Otherwise it stores the value, runs onChanged, then raises PropertyChanged
        /// with the caller's property name, filled in by CallerMemberName.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberNameAttribute]string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberNameAttribute]string propertyName = "")
        {
            // Copying the handler first means an unsubscribe on another thread between the null
            // check and the call cannot lead to a null dereference.
            var changed = PropertyChanged;
            if (changed == null)
                return;
            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Builds a new list of four news feeds on each call, each with a display name, an internal
        /// key, a logo image and an RSS address; returns null if building fails.
        /// </summary>
        public ObservableCollection<NewsDetail> GetNewsDetails()
        {
            try
            {
                ObservableCollection<NewsDetail> df = new ObservableCollection<NewsDetail>();
                df.Add(new NewsDetail() { NewsName = "DailyFX News", InternalName = "dailyfx", NewsLogo = "logoDailyFx.png", NewsUrl = "https://www.dailyfx.com/feeds/market-news" });
                df.Add(new NewsDetail() { NewsName = "RTT News", InternalName = "rttnews", NewsLogo = "logoMyFxBook.png", NewsUrl = "https://www.rttnews.com/RSS/ForexTopStory.xml" });
                df.Add(new NewsDetail() { NewsName = "Daily Forex", InternalName = "dailyforex", NewsLogo = "logoDailyForex.png", NewsUrl = "https://www.dailyforex.com/rss/forexnews.xml" });
                df.Add(new NewsDetail() { NewsName = "Forex Live News", InternalName = "forexlivenews", NewsLogo = "logoForexLive.png", NewsUrl = "https://www.forexlive.com/feed/news" });
                return df;
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                return null;
            }
        }


    }
}
