/*
 * Builds the login page's view model, links it back to the page and registers it and the page's
 * navigation on the shared VertexAppManager instance. Tapping a saved login copies that entry's
 * credentials into the view model. On first appearance the page restores the selected server from
 * preferences JSON or builds a built-in default. Either way the server is set on both the manager
 * and the view model; the default path also stores a server record in the database.
 */
using System;

using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.ComboBox;
using SyneTro.Responses;
using SyneTro.ViewModels;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace SyneTro.Views
{
    [DesignTimeVisible(false)]
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Returns null if the binding context is ever replaced with something other than a
        /// LoginViewModel.
        /// </summary>
        public LoginViewModel LoginViewModel => BindingContext as LoginViewModel;

        public LoginPage()
        {
            // The view model is created before InitializeComponent, so it already exists when the
            // XAML loads, and the LoginViewModel property used below is not null.
            BindingContext = new LoginViewModel();
            InitializeComponent();
            LoginViewModel.page = this;
            VertexAppManager.Instance.LoginViewModel = LoginViewModel;
            // The page's navigation forwards to the NavigationPage that hosts it.
            VertexAppManager.Instance.Navigation = Navigation;
        }

        /// <summary>
        /// Picking a saved login fills its username, and its password when it was saved with
        /// auto-login.
        /// </summary>
        private void SavedLogin_Clicked(object sender, EventArgs e)
        {
            // Only senders whose binding context is a UserInfo item are handled; any other tap is
            // ignored.
            if ((sender as BindableObject)?.BindingContext is UserInfo userInfo)
            {
                LoginViewModel.UserInfo = userInfo;
                LoginViewModel.UsernameString = userInfo.Username;
                LoginViewModel.AutoLogin = userInfo.AutoLogin;
                // Without auto-login the password is cleared, so a password from an earlier pick
                // does not stay in the field.
                LoginViewModel.PasswordString = userInfo.AutoLogin ? userInfo.Password : string.Empty;
            }
        }

        private async void Page_Loaded(object sender, EventArgs e)
        {
            // The handler removes itself from Appearing, so the server setup runs only on the
            // first appearance.
            Appearing -= Page_Loaded;
            try
            {
                string ServerName = App.ReadPreferences("SelectedServer");
                if (!string.IsNullOrEmpty(ServerName))
                {
                    // The settings skip null values and ignore JSON members that Server lacks, so
                    // extra fields in the stored JSON do not stop deserialization.
                    Server server = JsonConvert.DeserializeObject<Server>(ServerName, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore });
                    ServerName = server.CompanyName;
                    VertexAppManager.Instance.SelectedServer = server;
                    LoginViewModel.SelectedServer = server;
                }
                else
                {
                    ServerName = "Sample Brokers DEMO";
                    Server server = new Server()
                    {
                        CompanyName = "Sample Brokers DEMO",
                        ip = "203.0.113.10",
                        port = "4401",
                        WLID = "1,2,3,4",
                        Address1 = "1 Example Street, Sampletown, Post Code 00000, Exampleland",
                        DomainHostedUrl = "https://webtrader.broker.example/BOWebService/",
                        Site = "www.broker.example",
                        Email = "sales@broker.example",
                        svrDomain = "",
                        PhoneNumber = "+000-0-0000000",

                        Facebook = "https://www.facebook.com/ExampleTrader/",
                        Twitter = "https://twitter.com/ExampleTrader",
                        Linkedin = "https://www.linkedin.com/company/example-broker",
                        Youtube = "https://www.youtube.com/ExampleTrader",

                        OnlinePayment = false,
                        CanCreateRealAccount = true,
                        CreateRealAccountURL = "https://webtrader.broker.example/ac/Home/CreateReal",
                        DisableCloseAll = false,
                        ForceUpgrade = false,
                        CurrentBuild = 381,
                        WhatsNew = "#*#Get the latest version",
                        CreateDemo = true,
                        DemoNodeID = 2,
                        isNewDelivery = true,
                    };
                    VertexAppManager.Instance.SelectedServer = server;
                    LoginViewModel.SelectedServer = server;
                    // Only the default path writes a server row, keyed by the company name, and
                    // Commit persists it.
                    VertexAppManager.Instance.DBConn.db.Insert(new SqliteDB.Server() { ServerName = ServerName });
                    VertexAppManager.Instance.DBConn.db.Commit();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including bad stored JSON, is reported and the page stays open.
                VertexAppManager.Instance.TrackError(ex);
            }
        }
    }
}
