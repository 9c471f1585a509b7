using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using SyneTro.Responses;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ViewModels
{
    /// <summary>
    /// Broker list of SelectServerPage. The chosen server goes to whichever view model opened the
    /// page (demo account, saved login or login), then the page closes.
    /// </summary>
    public class SelectServerViewModel : BaseViewModel
    {
        public SelectServerPage SelectServerPage { get; set; }
        public LoginViewModel LoginViewModel { get; set; }
        public CreateDemoViewModel CreateDemoViewModel { get; set; }
        public AddUserViewModel AddClientViewModel { get; set; }

        public ObservableCollection<Server> Servers { get; } = new ObservableCollection<Server>();

        /// <summary>
        /// A new Command is created on every read of this property.
        /// </summary>
        public ICommand SearchCommand => new Command<string>(ExecuteSearch);

        public string Version => AppInfo.VersionString;

        bool isListEmpty;
        public bool IsListEmpty
        {
            get => isListEmpty;
            set => SetProperty(ref isListEmpty, value);
        }

        /// <summary>
        /// Fills Servers with the brokers whose name contains the text; the list is downloaded on
        /// first use. Recently chosen brokers are headed RecentBrokers, the rest Results.
        /// </summary>
        public void ExecuteSearch(string text)
        {
            // A missing list triggers a download before filtering. If Servers is still null
            // afterwards, the loop sees an empty sequence and IsListEmpty becomes true.
            if (VertexAppManager.Instance.Servers == null)
            {
                VertexAppManager.Instance.GetAllServers("");
            }
            // Recent brokers are matched by company name against the stored server names.
            var recent = VertexAppManager.Instance.DBConn.SelectRecentServers().Select(x => x.ServerName).ToList();
            Servers.Clear();
            foreach (var server in VertexAppManager.Instance.Servers?.ServersList ?? Enumerable.Empty<Server>())
            {
                // An empty text keeps every server. Otherwise this is a case-insensitive substring
                // match on CompanyName, so "ex" matches "Example Broker".
                if (string.IsNullOrEmpty(text) || server.CompanyName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    server.HeaderTitle = recent.Contains(server.CompanyName) ? LocalizationResourceManager.Current.GetValue("RecentBrokers") : "Results";
                    Servers.Add(server);
                }
            }
            IsListEmpty = Servers.Count == 0;
        }

        public async void SelectServer(string companyName)
        {
            // The server is looked up by company name among the results shown. An unknown name
            // does nothing, and the page stays open.
            var server = Servers.FirstOrDefault(x => x.CompanyName == companyName);
            if (server == null)
            {
                return;
            }
            // Only one target receives the server, checked in this order: demo creation, added
            // user, then the global selection together with the login view model. The global
            // SelectedServer is set only in the last case.
            if (CreateDemoViewModel != null)
            {
                CreateDemoViewModel.SelectedServer = server;
            }
            else if (AddClientViewModel != null)
            {
                AddClientViewModel.SelectedServer = server;
            }
            else
            {
                VertexAppManager.Instance.SelectedServer = server;
                if (LoginViewModel != null)
                {
                    LoginViewModel.SelectedServer = server;
                }
            }
            await VertexAppManager.Instance.Navigation.PopAsync();
        }

        public override void OnCallBack()
        {
        }
    }
}
