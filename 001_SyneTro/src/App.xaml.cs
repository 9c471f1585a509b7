/*
 * Starts the application and holds its app-wide helpers. The constructor wires localization,
 * applies the saved theme and language, and picks the first page from the cached server list and
 * the saved logins. It then starts two background tasks: one registers telemetry and push handlers
 * and refreshes the server file, the other polls once a second. The polling task logs the user out
 * after a resume on the disclaimer page and reconnects when handshakes stop arriving; OnSleep and
 * OnResume feed it through page1 and AppOnBackground. The static members wrap preferences, toasts,
 * alerts, the journal and logout for the rest of the program.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Acr.UserDialogs;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;
using Plugin.FirebasePushNotification;
using VFXConnections;
using SyneTro.Responses;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro
{
    public partial class App : Application
    {
        /// <summary>
        /// Top page of the navigation stack when the app last went to sleep, set in OnSleep; the
        /// polling loop compares its Title with the localized HighRiskDisclaimer text and sets it
        /// back to null once they match.
        /// </summary>
        public ContentPage page1;
        /// <summary>
        /// True only between OnSleep and OnResume, and only when the client was connected at sleep;
        /// while it is set, the polling loop skips all its checks.
        /// </summary>
        public static bool AppOnBackground;
        /// <summary>
        /// Read and cleared by HideWaiting; the loading overlay is hidden there only while this is
        /// true.
        /// </summary>
        public static bool waitinghide;

        public static string SocialTradingToken { get; set; }

        /// <summary>
        /// Falls back to EN when no language is saved, records the theme, then lets FillLanguage
        /// merge the matching theme dictionary and load the texts. selectedTheme must be set before
        /// FillLanguage runs, because FillLanguage calls MergeThemeDictionary, which reads it.
        /// </summary>
        private void SetSelectedLanguage(OSAppTheme theme = OSAppTheme.Dark)
        {
            if (string.IsNullOrEmpty(ReadPreferences("SelectedLanguage")))
            {
                SavePreferences("SelectedLanguage", "EN");
            }
            selectedTheme = theme;
            // The second argument is false, so for AR the login-form labels are loaded as well as
            // the other texts.
            Models.Languages.FillLanguage(ReadPreferences("SelectedLanguage"), false, true);
        }

        /// <summary>
        /// Theme chosen last by SetSelectedLanguage; anything but Light, Unspecified included,
        /// makes MergeThemeDictionary pick a dark dictionary. It stays Dark until the constructor's
        /// SetAppTheme call replaces it.
        /// </summary>
        static OSAppTheme selectedTheme = OSAppTheme.Dark;

        /// <summary>
        /// Merges the dictionary of the theme last passed to SetSelectedLanguage, or its
        /// right-to-left twin; the dictionary also sets FlowDirction, which the pages bind their
        /// FlowDirection to. Languages.FillLanguage calls it, so a language change swaps it too.
        /// </summary>
        public static void MergeThemeDictionary(bool rightToLeft)
        {
            // Example: Light with rightToLeft true gives LightThemeRTL; Dark or Unspecified with
            // rightToLeft false gives DarkTheme.
            ResourceDictionary theme = selectedTheme == OSAppTheme.Light
                ? (rightToLeft ? (ResourceDictionary)new style.LightThemeRTL() : new style.LightTheme())
                : (rightToLeft ? (ResourceDictionary)new style.DarkThemeRTL() : new style.DarkTheme());
            // Clearing first leaves this single dictionary in the merged list, so a swap from
            // left-to-right to right-to-left, or from dark to light, replaces the previous
            // dictionary instead of stacking a second one.
            Current.Resources.MergedDictionaries.Clear();
            Current.Resources.MergedDictionaries.Add(theme);
        }

        public App()
        {
            // Keeps the generated resource class on the same culture as the localization manager.
            // It is subscribed before Init and before any language is applied, so the first
            // culture change is already copied.
            LocalizationResourceManager.Current.PropertyChanged += (sender, e) =>
            {
                MyResources.AppResources.Culture = LocalizationResourceManager.Current.CurrentCulture;
            };
            LocalizationResourceManager.Current.Init(MyResources.AppResources.ResourceManager);
            // A dropped connection greys out prices and a restored one triggers a reconnect; see
            // Current_ConnectivityChanged.
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;

            // The saved mode decides UserAppTheme. On first run the key is still empty, because
            // SetDefaultData writes SystemAppTheme only later in this constructor, so no branch
            // matches and UserAppTheme keeps its current value.
            if (string.Equals(ReadPreferences("AppThemeMode"), "DarkAppTheme", StringComparison.OrdinalIgnoreCase))
            {
                Application.Current.UserAppTheme = OSAppTheme.Dark;
            }
            else if (string.Equals(ReadPreferences("AppThemeMode"), "LightAppTheme", StringComparison.OrdinalIgnoreCase))
            {
                Application.Current.UserAppTheme = OSAppTheme.Light;
            }
            else if (string.Equals(ReadPreferences("AppThemeMode"), "SystemAppTheme", StringComparison.OrdinalIgnoreCase))
            {
                Application.Current.UserAppTheme = OSAppTheme.Unspecified;
            }
            // Applied before InitializeComponent, so the theme dictionary and language texts are
            // in place first; SetAppTheme resolves Unspecified to the device theme.
            SetAppTheme(Application.Current.UserAppTheme);

            // Registered before InitializeComponent and before any page with Syncfusion controls
            // is created.
            Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            InitializeComponent();

            // Servers4.txt in the local application data folder caches the server list XML from
            // the last successful download. Whether it exists decides between trying auto-login
            // and going straight to the login page.
            string serversFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Servers4.txt");
            if (File.Exists(serversFile))
            {
                string serversXml = File.ReadAllText(serversFile);
                XmlSerializer serializer = new XmlSerializer(typeof(Servers));
                // DTD processing is prohibited for the cached XML, so the file must hold plain XML
                // without a document type declaration.
                XmlTextReader serversReader = new XmlTextReader(new StringReader(serversXml)) { DtdProcessing = DtdProcessing.Prohibit };
                VertexAppManager.Instance.Servers = (Servers)serializer.Deserialize(serversReader);
                // Saved logins from the local database; only the first one marked both
                // IsCurrentLogin and AutoLogin is signed in automatically.
                List<UserInfo> users = VertexAppManager.Instance.DBConn.SelectUsernames();
                bool loggedIn = false;
                // When offline, HasInternetAsync also shows a toast and writes a journal entry,
                // and no auto-login is tried.
                if (!HasInternetAsync(false))
                {
                    MainPage = new NavigationPage(new LoginPage());
                }
                else
                {
                    foreach (UserInfo user in users)
                    {
                        if (user.IsCurrentLogin && user.AutoLogin)
                        {
                            VertexAppManager.Instance.CurrentUserData = user;
                            // The saved login keeps the server's CompanyName as ServerName. The
                            // match is exact and case-sensitive, and no match leaves
                            // SelectedServer null.
                            VertexAppManager.Instance.SelectedServer = VertexAppManager.Instance.Servers.ServersList
                                .FirstOrDefault(server => server.CompanyName == VertexAppManager.Instance.CurrentUserData.ServerName);

                            if (VertexAppManager.Instance.SelectedServer == null)
                            {
                                // On a miss the list is downloaded again, and the cache file is
                                // rewritten only when some source returned text; GetAllServers
                                // returns an empty string only after all its sources fail.
                                string servers = VertexAppManager.Instance.GetAllServers(serversFile);
                                if (!string.IsNullOrEmpty(servers))
                                {
                                    File.WriteAllText(serversFile, servers);
                                }
                            }
                            // Still no server: the user gets a toast and the login page, and the
                            // constructor returns at once, so the startup tasks, SetDefaultData
                            // and the KeepScreenOn setting below do not run on this path.
                            if (VertexAppManager.Instance.SelectedServer == null)
                            {
                                ToastMSG("Unable to find server", true, false);
                                MainPage = new NavigationPage(new LoginPage());
                                return;
                            }

                            // Auto-login goes straight to the flyout shell inside a navigation
                            // page, whose bar gets a #20387B background and white text.
                            MainPage = new NavigationPage(new FlyoutPage1());
                            NavigationPage navigationPage = Application.Current.MainPage as NavigationPage;
                            if (UserAppTheme == OSAppTheme.Dark || UserAppTheme == OSAppTheme.Unspecified && AppInfo.RequestedTheme == AppTheme.Dark)
                            {
                                navigationPage.BarBackgroundColor = Color.FromHex("#20387B");
                                navigationPage.BarTextColor = Color.White;
                            }
                            else
                            {
                                navigationPage.BarBackgroundColor = Color.FromHex("#20387B");
                                navigationPage.BarTextColor = Color.White;
                            }
                            // Setting loggedIn and breaking stops at the first matching login and
                            // keeps the fallback to the login page from running.
                            loggedIn = true;
                            break;
                        }
                    }
                    if (!loggedIn)
                    {
                        // No saved login qualified for auto-login, so the user signs in by hand.
                        MainPage = new NavigationPage(new LoginPage());
                    }
                }
            }
            else
            {
                // No cache yet: the list is downloaded on this thread before the first page is
                // set, and the file is written only when some source answered.
                string servers = VertexAppManager.Instance.GetAllServers(serversFile);
                if (!string.IsNullOrEmpty(servers))
                {
                    File.WriteAllText(serversFile, servers);
                }
                MainPage = new NavigationPage(new LoginPage());
            }

            // Runs on a thread-pool thread, so the AppCenter start, push registration and a fresh
            // server download do not delay the first page. The file it writes is the one the next
            // launch reads.
            Task.Run(() =>
            {
                AppCenter.Start("ios={ios-app-secret};android={android-app-secret};", typeof(Analytics), typeof(Crashes));
                VersionTracking.Track();
                // Subscribed from this task, so device theme changes are handled only once the
                // task has run.
                Application.Current.RequestedThemeChanged += Current_RequestedThemeChanged;
                CrossFirebasePushNotification.Current.OnTokenRefresh += Current_OnTokenRefresh;
                CrossFirebasePushNotification.Current.OnNotificationReceived += Current_OnNotificationReceived;
                // Notifications left in the tray from earlier runs are cleared on each start.
                CrossFirebasePushNotification.Current.ClearAllNotifications();
                string servers = VertexAppManager.Instance.GetAllServers(serversFile);
                if (!string.IsNullOrEmpty(servers))
                {
                    File.WriteAllText(serversFile, servers);
                }
            });

            // Defaults are written before KeepScreenOn is read, so on first run
            // IsAlwaysOnDisplayEnabled is already true and the screen stays on.
            SetDefaultData();
            DeviceDisplay.KeepScreenOn = string.Equals(ReadPreferences("IsAlwaysOnDisplayEnabled"), "true", StringComparison.OrdinalIgnoreCase);

            // Watchdog loop that runs for the life of the process and wakes every second; it does
            // nothing while AppOnBackground is set.
            Task.Run(async () =>
            {
                while (true)
                {
                    await Task.Delay(1000);
                    if (AppOnBackground)
                    {
                        continue;
                    }
                    // If the page on top at the last sleep was the high-risk disclaimer, page1 is
                    // cleared so this fires once. With a live client the session is then killed
                    // and the login page is set on the main thread.
                    if (page1 != null && page1.Title == LocalizationResourceManager.Current.GetValue("HighRiskDisclaimer"))
                    {
                        page1 = null;
                        if (VertexAppManager.Instance.ClientService != null)
                        {
                            VertexAppManager.Instance.KillInstance();
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                MainPage = new NavigationPage(new LoginPage());
                            });
                            // Skips the handshake check for this tick; KillInstance has already
                            // reset the handshake flag.
                            continue;
                        }
                    }
                    // Handshake timeout: once a handshake has been seen, a gap of more than 20
                    // seconds since LastShakeMsgTime counts as a lost link. Example: a last
                    // message 21 seconds ago gives 21 > 20, so the session logs out and
                    // ChangeLogin reconnects. At exactly 20 seconds nothing happens.
                    if (VertexAppManager.Instance.DataBuffer.Handeshakerecieved)
                    {
                        if ((DateTime.Now - VertexAppManager.Instance.DataBuffer.LastShakeMsgTime).TotalSeconds > 20)
                        {
                            // Clearing the flag first stops later ticks from repeating the
                            // reconnect until the flag is set true again.
                            VertexAppManager.Instance.DataBuffer.Handeshakerecieved = false;
                            VertexAppManager.Instance.ClientService.Logout();
                            UserDialogs.Instance.HideLoading();
                            // The server is looked up again by the login view model's ServerName;
                            // if none matches, ChangeLogin receives null.
                            Server server = VertexAppManager.Instance.Servers.ServersList
                                .FirstOrDefault(s => s.CompanyName == VertexAppManager.Instance.LoginViewModel.UserInfo.ServerName);
                            VertexAppManager.Instance.ClientService.ChangeLogin(VertexAppManager.Instance.LoginViewModel.UserInfo, server);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Maps the user's theme choice to a dictionary: Light and Dark are taken as given, and
        /// Unspecified follows the device. So a device in dark mode gives Dark and any other device
        /// theme gives Light. Nothing happens while MergedDictionaries is null.
        /// </summary>
        public void SetAppTheme(OSAppTheme oSAppTheme)
        {
            if (Application.Current.Resources.MergedDictionaries != null)
            {
                if (oSAppTheme == OSAppTheme.Light)
                {
                    SetSelectedLanguage(OSAppTheme.Light);
                    return;
                }
                if (oSAppTheme == OSAppTheme.Dark)
                {
                    SetSelectedLanguage(OSAppTheme.Dark);
                    return;
                }
                if (AppInfo.RequestedTheme == AppTheme.Dark)
                {
                    SetSelectedLanguage(OSAppTheme.Dark);
                    return;
                }
                SetSelectedLanguage(OSAppTheme.Light);
            }
        }

        private void Current_ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            try
            {
                // IsConnected is compared through its string form, so False means the network was
                // lost.
                if (e.IsConnected.ToString().Equals("False"))
                {
                    // When the connection drops, every buffered symbol's ask and bid colours turn
                    // gray on a thread-pool thread; nothing in this handler sets them back.
                    Task.Run(() =>
                    {
                        foreach (KeyValuePair<long, MWSymbol> symbol in VertexAppManager.Instance.DataBuffer.SymbolsBuffer)
                        {
                            symbol.Value.AskColor = Color.Gray;
                            symbol.Value.BidColor = Color.Gray;
                        }
                    });
                }
                else
                {
                    // On reconnect nothing happens without a client session, or while it is both
                    // busy and still connected. Otherwise it logs out and logs back in to the
                    // server named by the current login.
                    if (VertexAppManager.Instance.ClientService == null)
                    {
                        return;
                    }
                    if (VertexAppManager.Instance.ClientService.IsBusy && VertexAppManager.Instance.ClientService.IsConnectedToServer)
                    {
                        return;
                    }
                    VertexAppManager.Instance.ClientService.Logout();
                    Server server = VertexAppManager.Instance.Servers.ServersList
                        .FirstOrDefault(s => s.CompanyName == VertexAppManager.Instance.LoginViewModel.UserInfo.ServerName);
                    VertexAppManager.Instance.ClientService.ChangeLogin(VertexAppManager.Instance.LoginViewModel.UserInfo, server);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes a default only for keys that read back empty, which ReadPreferences also returns
        /// when a read fails, so saved choices are kept. For example AutoLogin starts as false,
        /// OneClickTradingAmount as 1, and AppThemeMode as SystemAppTheme, which the next start
        /// maps to Unspecified.
        /// </summary>
        private void SetDefaultData()
        {
            if (ReadPreferences("IsAppFirstTimeEnabledFingerprint") == "")
            {
                SavePreferences("IsAppFirstTimeEnabledFingerprint", "true");
            }
            if (ReadPreferences("IsFingerprintEnabled") == "")
            {
                SavePreferences("IsFingerprintEnabled", "false");
            }
            if (ReadPreferences("IsAlwaysOnDisplayEnabled") == "")
            {
                SavePreferences("IsAlwaysOnDisplayEnabled", "true");
            }
            if (ReadPreferences("IsGroupingListEnabled") == "")
            {
                SavePreferences("IsGroupingListEnabled", "false");
            }
            if (ReadPreferences("IsChartTradingEnabled") == "")
            {
                SavePreferences("IsChartTradingEnabled", "false");
            }
            if (ReadPreferences("IsOneClickTradingEnabled") == "")
            {
                SavePreferences("IsOneClickTradingEnabled", "true");
            }
            if (ReadPreferences("OneClickTradingAmount") == "")
            {
                SavePreferences("OneClickTradingAmount", "1");
            }
            if (ReadPreferences("IsAdvancedModeEnabled") == "")
            {
                SavePreferences("IsAdvancedModeEnabled", "true");
            }
            if (ReadPreferences("AutoLogin") == "")
            {
                SavePreferences("AutoLogin", "false");
            }
            if (ReadPreferences("FirstTimeOneClickTradingDisclaimer") == "")
            {
                SavePreferences("FirstTimeOneClickTradingDisclaimer", "true");
            }
            if (ReadPreferences("AppThemeMode") == "")
            {
                SavePreferences("AppThemeMode", "SystemAppTheme");
            }
        }

        /// <summary>
        /// Device theme changed: re-applies the user's choice, then colours the tab bar of
        /// VertexAppManager.MainPage and the status bar. Dark colours apply when the user chose
        /// Dark, or chose nothing and the device is dark. The navigation bar gets #20387B with
        /// white text in both cases.
        /// </summary>
        private void Current_RequestedThemeChanged(object sender, AppThemeChangedEventArgs e)
        {
            SetAppTheme(Application.Current.UserAppTheme);
            if (Application.Current.UserAppTheme == OSAppTheme.Dark || Application.Current.UserAppTheme == OSAppTheme.Unspecified && AppInfo.RequestedTheme == AppTheme.Dark)
            {
                if (VertexAppManager.Instance.MainPage != null)
                {
                    VertexAppManager.Instance.MainPage.BarBackgroundColor = Color.Black;
                    VertexAppManager.Instance.MainPage.BarTextColor = Color.White;
                    VertexAppManager.Instance.MainPage.UnselectedTabColor = Color.LightGray;
                    VertexAppManager.Instance.MainPage.SelectedTabColor = Color.White;
                }
                // The status bar call goes through DependencyService and is skipped when no
                // platform implementation is registered.
                DependencyService.Get<Helper.IEnvironment>()?.SetStatusBarColor(System.Drawing.Color.Black, false);
                NavigationPage darkNavigationPage = Application.Current.MainPage as NavigationPage;
                darkNavigationPage.BarBackgroundColor = Color.FromHex("#20387B");
                darkNavigationPage.BarTextColor = Color.White;
                return;
            }
            // Light tabs: white bar, black text, gray unselected tabs and #171E26 for the selected
            // one.
            if (VertexAppManager.Instance.MainPage != null)
            {
                VertexAppManager.Instance.MainPage.BarBackgroundColor = Color.White;
                VertexAppManager.Instance.MainPage.BarTextColor = Color.Black;
                VertexAppManager.Instance.MainPage.UnselectedTabColor = Color.Gray;
                VertexAppManager.Instance.MainPage.SelectedTabColor = Color.FromHex("#171E26");
            }
            DependencyService.Get<Helper.IEnvironment>()?.SetStatusBarColor(System.Drawing.Color.White, true);
            NavigationPage navigationPage = Application.Current.MainPage as NavigationPage;
            navigationPage.BarBackgroundColor = Color.FromHex("#20387B");
            navigationPage.BarTextColor = Color.White;
        }

        /// <summary>
        /// Each refreshed push token overwrites the one saved under FCMToken.
        /// </summary>
        private void Current_OnTokenRefresh(object source, FirebasePushNotificationTokenEventArgs e)
        {
            SavePreferences("FCMToken", e.Token);
        }

        private void Current_OnNotificationReceived(object source, FirebasePushNotificationDataEventArgs e)
        {
            // Every incoming push clears all notifications from the tray.
            CrossFirebasePushNotification.Current.ClearAllNotifications();
        }

        protected override void OnStart()
        {
        }

        /// <summary>
        /// Shows a 6-second snackbar on the main page with an OK action, then vibrates. Warnings
        /// get #CF6679 in both device themes. Other messages get a white background with black text
        /// when the device is dark, and black with white text otherwise. Colours follow the device
        /// theme, not the user's choice, and the OK text comes from the application resources, not
        /// the localization manager.
        /// </summary>
        public static void ToastMSGAndroid(string msg, bool Iswarning = true)
        {
            SnackBarOptions options = new SnackBarOptions();
            SnackBarActionOptions action;
            if (Iswarning)
            {
                if (AppInfo.RequestedTheme == AppTheme.Dark)
                {
                    options.BackgroundColor = Color.FromHex("#CF6679");
                    options.Duration = new TimeSpan(0, 0, 6);
                    options.MessageOptions = new MessageOptions { Foreground = Color.FromHex("#FFFFFF"), Message = msg, Font = Font.SystemFontOfSize(18), Padding = 10 };
                    action = new SnackBarActionOptions { Text = Application.Current.Resources["OK"].ToString(), Font = Font.SystemFontOfSize(18), ForegroundColor = Color.FromHex("#FFFFFF") };
                }
                else
                {
                    options.BackgroundColor = Color.FromHex("#CF6679");
                    options.Duration = new TimeSpan(0, 0, 6);
                    options.MessageOptions = new MessageOptions { Foreground = Color.FromHex("#FFFFFF"), Message = msg, Font = Font.SystemFontOfSize(18), Padding = 10 };
                    action = new SnackBarActionOptions { Text = Application.Current.Resources["OK"].ToString(), Font = Font.SystemFontOfSize(18), ForegroundColor = Color.FromHex("#FFFFFF") };
                }
            }
            else if (AppInfo.RequestedTheme == AppTheme.Dark)
            {
                options.BackgroundColor = Color.FromHex("#FFFFFF");
                options.Duration = new TimeSpan(0, 0, 6);
                options.MessageOptions = new MessageOptions { Foreground = Color.FromHex("#000000"), Message = msg, Font = Font.SystemFontOfSize(18), Padding = 10 };
                action = new SnackBarActionOptions { Text = Application.Current.Resources["OK"].ToString(), Font = Font.SystemFontOfSize(18), ForegroundColor = Color.FromHex("#000000") };
            }
            else
            {
                options.BackgroundColor = Color.FromHex("#000000");
                options.Duration = new TimeSpan(0, 0, 6);
                options.MessageOptions = new MessageOptions { Foreground = Color.FromHex("#FFFFFF"), Message = msg, Font = Font.SystemFontOfSize(18), Padding = 10 };
                action = new SnackBarActionOptions { Text = Application.Current.Resources["OK"].ToString(), Font = Font.SystemFontOfSize(18), ForegroundColor = Color.FromHex("#FFFFFF") };
            }
            options.Actions = new[] { action };
            options.CornerRadius = new Thickness(20, 20, 0, 0);
            Application.Current.MainPage.DisplaySnackBarAsync(options);
            Vibrate();
        }

        /// <summary>
        /// Every call goes to ToastMSGiOS with isInternetIssue true, so the toast always takes the
        /// gray colours of that branch, whatever Iswarning is.
        /// </summary>
        public static void ToastMSG(string message, bool Iswarning = true, bool isInternetIssue = false)
        {
            ToastMSGiOS(message, Iswarning, true);
        }

        /// <summary>
        /// Inserts a journal row stamped with local time and commits it at once. When the journal
        /// screen's view model exists, it is refreshed so the entry shows straight away.
        /// </summary>
        public static void SaveInJournal(string msg)
        {
            VertexAppManager.Instance.DBConn.db.Insert(new SqliteDB.Journal { DateTime = DateTime.Now, Information = msg });
            VertexAppManager.Instance.DBConn.db.Commit();
            if (VertexAppManager.Instance.JournalViewModel != null)
            {
                VertexAppManager.Instance.JournalViewModel.RefreshData();
            }
        }

        /// <summary>
        /// Sets the shared ToastConfig defaults, then shows a 6-second toast at the bottom with a
        /// localized OK action. isInternetIssue wins over Iswarning and gives gray #636363.
        /// Warnings follow the user's effective theme: #CF6679 when dark, #B00020 otherwise. Plain
        /// messages follow only the device theme. The defaults are static, so they stay set for any
        /// later toast.
        /// </summary>
        public static void ToastMSGiOS(string msg, bool Iswarning = true, bool isInternetIssue = true)
        {
            if (isInternetIssue)
            {
                ToastConfig.DefaultBackgroundColor = (System.Drawing.Color)Color.FromHex("#636363");
                ToastConfig.DefaultMessageTextColor = (System.Drawing.Color)Color.FromHex("#FFFFFF");
                ToastConfig.DefaultActionTextColor = System.Drawing.Color.White;
            }
            else if (Iswarning)
            {
                if (Application.Current.UserAppTheme == OSAppTheme.Dark || Application.Current.UserAppTheme == OSAppTheme.Unspecified && AppInfo.RequestedTheme == AppTheme.Dark)
                {
                    ToastConfig.DefaultBackgroundColor = (System.Drawing.Color)Color.FromHex("#CF6679");
                    ToastConfig.DefaultMessageTextColor = (System.Drawing.Color)Color.FromHex("#FFFFFF");
                    ToastConfig.DefaultActionTextColor = System.Drawing.Color.White;
                }
                else
                {
                    ToastConfig.DefaultBackgroundColor = (System.Drawing.Color)Color.FromHex("#B00020");
                    ToastConfig.DefaultMessageTextColor = (System.Drawing.Color)Color.FromHex("#FFFFFF");
                    ToastConfig.DefaultActionTextColor = System.Drawing.Color.White;
                }
            }
            else if (AppInfo.RequestedTheme == AppTheme.Dark)
            {
                ToastConfig.DefaultBackgroundColor = (System.Drawing.Color)Color.FromHex("#FFFFFF");
                ToastConfig.DefaultMessageTextColor = (System.Drawing.Color)Color.FromHex("#000000");
                ToastConfig.DefaultActionTextColor = (System.Drawing.Color)Color.FromHex("#000000");
            }
            else
            {
                ToastConfig.DefaultBackgroundColor = (System.Drawing.Color)Color.FromHex("#000000");
                ToastConfig.DefaultMessageTextColor = (System.Drawing.Color)Color.FromHex("#FFFFFF");
                ToastConfig.DefaultActionTextColor = (System.Drawing.Color)Color.FromHex("#FFFFFF");
            }
            // Only duration, position and action are set per toast; the colours come from the
            // defaults set just above.
            UserDialogs.Instance.Toast(new ToastConfig(msg)
                .SetDuration(new TimeSpan(0, 0, 6))
                .SetPosition(ToastPosition.Bottom)
                .SetAction(toastAction => toastAction.SetText(LocalizationResourceManager.Current.GetValue("OK"))));
            Vibrate();
        }

        /// <summary>
        /// Alert with the localized Alert title and OK button. It returns without waiting for the
        /// user to close it, then vibrates.
        /// </summary>
        public static void AlertMSG(string msg)
        {
            AlertConfig config = new AlertConfig
            {
                OkText = LocalizationResourceManager.Current.GetValue("OK"),
                Title = LocalizationResourceManager.Current.GetValue("Alert"),
                Message = msg
            };
            UserDialogs.Instance.Alert(config);
            Vibrate();
        }

        /// <summary>
        /// Same alert with a title given by the caller.
        /// </summary>
        public static void AlertMSG(string title, string msg)
        {
            AlertConfig config = new AlertConfig
            {
                OkText = LocalizationResourceManager.Current.GetValue("OK"),
                Title = title,
                Message = msg
            };
            UserDialogs.Instance.Alert(config);
            Vibrate();
        }

        /// <summary>
        /// All preference wrappers swallow exceptions, so a failed save is lost without notice and
        /// a failed read falls back to its default.
        /// </summary>
        public static void SavePreferences(string key, string value)
        {
            try
            {
                Preferences.Set(key, value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// A missing key and a failed read both give the empty string, which SetDefaultData and
        /// SetSelectedLanguage treat as not set.
        /// </summary>
        public static string ReadPreferences(string key)
        {
            try
            {
                return Preferences.Get(key, "");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Defaults to true when the key is absent or the read fails.
        /// </summary>
        public static bool ReadBoolPreferences(string key)
        {
            try
            {
                return Preferences.Get(key, true);
            }
            catch
            {
                return true;
            }
        }

        public static void RemovePreferences(string key)
        {
            try
            {
                // VertexAppManager calls this to forget SelectedServer when a downloaded list no
                // longer holds it.
                Preferences.Remove(key);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes every stored preference, SelectedLanguage and AppThemeMode included; the next
        /// start then falls back to EN and writes the defaults again.
        /// </summary>
        public static void ClearPreferences()
        {
            try
            {
                Preferences.Clear();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Half-second vibration; when the device cannot vibrate, the error is swallowed and
        /// nothing happens.
        /// </summary>
        public static void Vibrate()
        {
            try
            {
                Vibration.Vibrate(TimeSpan.FromSeconds(0.5));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only NetworkAccess.Internet counts as online. Any other level returns false after a
        /// localized toast and an English journal entry.
        /// </summary>
        public static bool HasInternetAsync(bool WithBackToLogin = false)
        {
            if (Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                return true;
            }
            ToastMSG(LocalizationResourceManager.Current.GetValue("CheckConnection"), true, false);
            SaveInJournal("Please check your Internet connection");
            return false;
        }

        /// <summary>
        /// Sends the user back to the login page on the main thread. With confirm, a Yes/No dialog
        /// comes first: Yes logs out, clears the typed credentials, saves the login list and kills
        /// the session, and No leaves everything as it was. Without confirm the session is killed
        /// at once, with no Logout call and no database write.
        /// </summary>
        public static void NavigateToHomePage(bool confirm = false)
        {
            // The try covers only the scheduling; the lambdas run later on the main thread,
            // outside it.
            try
            {
                if (confirm)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        UserDialogs.Instance.HideLoading();
                        if (VertexAppManager.Instance.QuoteViewModel != null)
                        {
                            VertexAppManager.Instance.QuoteViewModel.IsPopupVisible = false;
                        }
                        ConfirmConfig config = new ConfirmConfig();
                        config.SetMessage(LocalizationResourceManager.Current.GetValue("LogoutConfirmation"));
                        config.UseYesNo();
                        config.SetOkText(LocalizationResourceManager.Current.GetValue("Yes"));
                        config.SetCancelText(LocalizationResourceManager.Current.GetValue("No"));
                        if (await UserDialogs.Instance.ConfirmAsync(config))
                        {
                            // With no client session the confirmed logout stops here, and the
                            // login page is not shown.
                            if (VertexAppManager.Instance.ClientService == null)
                            {
                                return;
                            }
                            // The journal line and the AutoLogin change both read UserInfo, so
                            // they must run before UserInfo is set to null below.
                            SaveInJournal(string.Format("Client {0}: {1} is Disconnected.", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                            VertexAppManager.Instance.ClientService.Logout();
                            VertexAppManager.Instance.LoginViewModel.PasswordString = "";
                            VertexAppManager.Instance.LoginViewModel.UsernameString = "";
                            // The saved logins are replaced as a whole by AllUsersInfoList and
                            // committed once, with auto-login off for the login that logs out.
                            VertexAppManager.Instance.LoginViewModel.UserInfo.AutoLogin = false;
                            VertexAppManager.Instance.DBConn.db.DeleteAll<UserInfo>();
                            VertexAppManager.Instance.DBConn.db.InsertAll(VertexAppManager.Instance.LoginViewModel.AllUsersInfoList, typeof(UserInfo), true);
                            VertexAppManager.Instance.DBConn.db.Commit();
                            VertexAppManager.Instance.LoginViewModel.UserInfo = null;
                            // Clears auto-login on the client's own login view model as well,
                            // before KillInstance drops the reference to the client.
                            VertexAppManager.Instance.ClientService.LoginViewModel.AutoLogin = false;
                            VertexAppManager.Instance.KillInstance();
                            Application.Current.MainPage = new NavigationPage(new LoginPage());
                        }
                    });
                }
                else
                {
                    // Without confirm: only KillInstance, which disconnects the client, followed
                    // by the login page.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.HideLoading();
                        if (VertexAppManager.Instance.QuoteViewModel != null)
                        {
                            VertexAppManager.Instance.QuoteViewModel.IsPopupVisible = false;
                        }
                        VertexAppManager.Instance.KillInstance();
                        Application.Current.MainPage = new NavigationPage(new LoginPage());
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors from scheduling are reported to AppCenter through TrackError.
                VertexAppManager.Instance.TrackError(ex);
            }
        }

        /// <summary>
        /// Remembers the top page for the polling loop and sets AppOnBackground when the client is
        /// connected. The cast throws when the top page is not a ContentPage; the catch then still
        /// sets the flag, and page1 keeps its old value.
        /// </summary>
        protected override void OnSleep()
        {
            try
            {
                page1 = (ContentPage)Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                if (VertexAppManager.Instance.ClientService == null)
                {
                    return;
                }
                if (VertexAppManager.Instance.ClientService.IsConnectedToServer)
                {
                    AppOnBackground = true;
                }
            }
            catch (Exception)
            {
                if (VertexAppManager.Instance.ClientService == null)
                {
                    return;
                }
                if (VertexAppManager.Instance.ClientService.IsConnectedToServer)
                {
                    AppOnBackground = true;
                }
            }
        }

        protected override void OnResume()
        {
            // Clearing the flag lets the loop run its checks again on its next tick, including the
            // page1 test against the disclaimer.
            AppOnBackground = false;
        }

        /// <summary>
        /// Hides the loading overlay only when waitinghide is set, and clears the flag so a second
        /// call does nothing.
        /// </summary>
        public static void HideWaiting()
        {
            if (waitinghide)
            {
                waitinghide = false;
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Boolean setting kept as a string. The setter stores true or false in lower case, and the
        /// getter accepts true in any case, so an absent or empty value reads as false. Example:
        /// setting true saves true, and a stored TRUE still reads back as true.
        /// </summary>
        public static bool IsOneClickTradingEnabled
        {
            get { return string.Equals(ReadPreferences("IsOneClickTradingEnabled"), "true", StringComparison.OrdinalIgnoreCase); }
            set { SavePreferences("IsOneClickTradingEnabled", value.ToString().ToLower()); }
        }

        /// <summary>
        /// Same string storage as IsOneClickTradingEnabled; SetDefaultData starts it as false.
        /// </summary>
        public static bool IsGroupingListEnabled
        {
            get { return string.Equals(ReadPreferences("IsGroupingListEnabled"), "true", StringComparison.OrdinalIgnoreCase); }
            set { SavePreferences("IsGroupingListEnabled", value.ToString().ToLower()); }
        }

        /// <summary>
        /// Same string storage as IsOneClickTradingEnabled; SetDefaultData starts it as false.
        /// </summary>
        public static bool IsChartTradingEnabled
        {
            get { return string.Equals(ReadPreferences("IsChartTradingEnabled"), "true", StringComparison.OrdinalIgnoreCase); }
            set { SavePreferences("IsChartTradingEnabled", value.ToString().ToLower()); }
        }
    }
}
