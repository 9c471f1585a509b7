/*
 * Lets the user choose a server from a Syncfusion list and keeps a local SQLite table of recently
 * chosen server names. The page reads its SelectServerViewModel from BindingContext, hands the
 * view model a reference to itself and to whichever caller view model opened it, and then starts
 * an initial search. Selecting a row passes the company name to the view model and re-inserts that
 * name into the recent table. A per-row image button deletes the name from that table and relabels
 * the in-memory item.
 */
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Syncfusion.ListView.XForms;
using System;
using System.Linq;
using SyneTro.ViewModels;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Mail;
using File = System.IO.File;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectServerPage : ContentPage
    {
        /// <summary>
        /// Returns null when BindingContext is not a SelectServerViewModel, so every constructor
        /// reads it only after InitializeComponent and BuildLayout have run.
        /// </summary>
        public SelectServerViewModel SelectServerViewModel
        {
            get
            {
                return this.BindingContext as SelectServerViewModel;
            }
        }



        public SelectServerPage(LoginViewModel LoginViewModel)
        {
            InitializeComponent();
            BuildLayout();
            SelectServerViewModel.SelectServerPage = this;
            SelectServerViewModel.LoginViewModel = LoginViewModel;
            SelectServerViewModel.ExecuteSearch("");
        }
        /// <summary>
        /// The constructors differ only in which caller view model they store; any that receives no
        /// LoginViewModel takes the app-wide one from VertexAppManager.
        /// </summary>
        public SelectServerPage(CreateDemoViewModel CreateDemoViewModel)
        {
            InitializeComponent();
            BuildLayout();
            SelectServerViewModel.SelectServerPage = this;
            SelectServerViewModel.CreateDemoViewModel = CreateDemoViewModel;
            SelectServerViewModel.LoginViewModel = VertexAppManager.Instance.LoginViewModel;
            SelectServerViewModel.ExecuteSearch("");
        }
        public SelectServerPage(AddUserViewModel AddClientViewModel)
        {
            InitializeComponent();
            BuildLayout();
            SelectServerViewModel.SelectServerPage = this;
            SelectServerViewModel.AddClientViewModel = AddClientViewModel;
            SelectServerViewModel.LoginViewModel = VertexAppManager.Instance.LoginViewModel;
            SelectServerViewModel.ExecuteSearch("");
        }
        public SelectServerPage()
        {
            InitializeComponent();
            BuildLayout();
            SelectServerViewModel.SelectServerPage = this;
            SelectServerViewModel.LoginViewModel = VertexAppManager.Instance.LoginViewModel;
            SelectServerViewModel.ExecuteSearch("");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Exposes the list's data source so the row can be redrawn after an item's HeaderTitle
        /// changes, as RemoveServerFromRecentEvent does.
        /// </summary>
        public Syncfusion.DataSource.DataSource DataSource
        {
            get
            {
                return list.DataSource;
            }
        }

        /// <summary>
        /// Reports the chosen server to the view model, records it as recent, then clears the list
        /// selection so the same row can be tapped again.
        /// </summary>
        private void list_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // Skips events that carry no added item, such as a selection being cleared.
            if (e.AddedItems.Count > 0 && e.AddedItems[0] != null)
            {
                var server = e.AddedItems[0] as Server;
                SelectServerViewModel.SelectServer(server.CompanyName);

                // An existing row for this name is deleted before the insert, so the name is
                // stored once, as a newly inserted row.
                var SelectedServer = VertexAppManager.Instance.DBConn.SelectRecentServers(server.CompanyName);

                if (SelectedServer == null)
                {
                    VertexAppManager.Instance.DBConn.db.Insert(new SqliteDB.Server
                    {
                        ServerName = server.CompanyName
                    });
                }
                else
                {
                    VertexAppManager.Instance.DBConn.db.Delete(SelectedServer);
                    VertexAppManager.Instance.DBConn.db.Insert(new SqliteDB.Server
                    {
                        ServerName = server.CompanyName
                    });
                }

                // Commits the delete and insert together before the list selection is reset.
                VertexAppManager.Instance.DBConn.db.Commit();
                (sender as SfListView).SelectedItem = null;
            }
        }

        bool IsValidateEmail(string email)
        {
            try
            {
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Asks for a broker email address with localized title, message and button texts.
        /// </summary>
        private async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                var result = await DisplayPromptAsync(LocalizationResourceManager.Current.GetValue("SendMail"),LocalizationResourceManager.Current.GetValue("EnterBrokerMail"), LocalizationResourceManager.Current.GetValue("OK"), LocalizationResourceManager.Current.GetValue("Cancel"));
            }
            catch (FeatureNotSupportedException error)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("EmailNotSupported"),true);
                App.SaveInJournal(string.Format("Email is not supported on this device for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                VertexAppManager.Instance.TrackError(error);
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }

        /// <summary>
        /// CommandParameter holds the Server bound to the tapped row. Nothing changes unless that
        /// name exists in the recent table.
        /// </summary>
        private void RemoveServerFromRecentEvent(object sender, System.EventArgs e)
        {
            var sender2 = (ImageButton)sender;
            var server = (Server)sender2.CommandParameter;
            var SelectedServer = VertexAppManager.Instance.DBConn.SelectRecentServers(server.CompanyName);
            if (SelectedServer != null)
            {
                VertexAppManager.Instance.DBConn.db.Delete(SelectedServer);
                VertexAppManager.Instance.DBConn.db.Commit();
                // After the row is deleted, the matching in-memory item is relabelled "Results"
                // and the data source refreshed, so the list shows the change without a new
                // search.
                SelectServerViewModel.Servers.Where(x => x.CompanyName == server.CompanyName).FirstOrDefault().HeaderTitle = "Results";
                DataSource.Refresh();
            }
        }
    }
}
