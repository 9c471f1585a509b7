/*
 * Holds app-wide static state shared across pages, and records the lifecycle state under the
 * "app_state" preference: "foreground" on start and resume, "background" on sleep. On resume it
 * also passes "Launch" to whatever handler is assigned to handleNotification.
 */
using System;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SyneTro.DataBase;
using SyneTro.Utility;
using SyneTro.AlertNotification;

[assembly: ExportFont("Kufi-Arabic-Regular.ttf", Alias = "Kufi")]
namespace SyneTro
{
    public partial class App : Application
    {
        public static UserAccount userAccount;
        public static OnlyInstance oInstance;

        public static string DeviceID = "";
        public static Theme appTheme = new Theme();

        public static DatabaseCollections DBCollection = new DatabaseCollections();
        public static PriceAlert priceAlert;

        /// <summary>
        /// Null unless assigned; OnResume invokes it with "Launch" only when it is set.
        /// </summary>
        public static Action<string> handleNotification;

        public App()
        {
            InitializeComponent();
        }

        protected override void OnStart()
        {
            Xamarin.Essentials.Preferences.Set("app_state", "foreground");
        }

        protected override void OnSleep()
        {
            Xamarin.Essentials.Preferences.Set("app_state", "background");
            // Dismisses any loading indicator still on screen as the app goes to the background.
            UserDialogs.Instance.HideLoading();
        }

        protected override void OnResume()
        {
            Xamarin.Essentials.Preferences.Set("app_state", "foreground");
            handleNotification?.Invoke("Launch");
        }
    }
}
