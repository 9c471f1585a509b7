/*
 * Adds a saved login (username, password, auto-login flag and server) to the shared user list and
 * switches the app to it at once. Login first looks for an entry with the same username and
 * selected server. A new entry is appended, then RefreshingAndLogout ends the current session,
 * logs in with the new entry and updates the login view model and flyout header, and
 * RefreshUserInfoDatabase rewrites the stored user table. A duplicate only produces a toast.
 */
using Acr.UserDialogs;
using MvvmHelpers;
using MvvmHelpers.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ViewsModels
{
    public class AddClientViewModel : BaseViewModel
    {
        /// <summary>
        /// Both initializers read VertexAppManager when the view model is built: the first listed
        /// server (null if the list is empty) and the company name of the server already selected
        /// in the app.
        /// </summary>
        private Server _selectedServer = VertexAppManager.Instance.Servers.ServersList.FirstOrDefault();

        public Server SelectedServer
        {
            get { return _selectedServer; }
            set { SetProperty(ref _selectedServer, value); }
        }
        private string _ServerName = VertexAppManager.Instance.SelectedServer.CompanyName;

        public string ServerName
        {
            get { return _ServerName; }
            set { SetProperty(ref _ServerName, value); }
        }

        private string _UsernameString;

        public string UsernameString
        {
            get { return _UsernameString; }
            set { SetProperty(ref _UsernameString, value); }
        }

        private bool _AutoLogin;

        public bool AutoLogin
        {
            get { return _AutoLogin; }
            set { SetProperty(ref _AutoLogin, value); }
        }

        private string _PasswordString;

        public string PasswordString
        {
            get { return _PasswordString; }
            set { SetProperty(ref _PasswordString, value); }
        }

        public ICommand SelectServerCommand { get; }
        public AddClientViewModel()
        {
            SelectServerCommand = new MvvmHelpers.Commands.Command(() => SelectServerClicked());
            LoginButtonCommand = new MvvmHelpers.Commands.Command(Login);
        }
        async void SelectServerClicked()
        {
        }

        public void Login()
        {
            // An entry counts as a duplicate when the username and SelectedServer's company name
            // both match; the password is not compared, so re-adding a known user with another
            // password is refused. The new entry takes its server name from ServerName instead.
            var Userinfo = VertexAppManager.Instance.LoginViewModel.AllUsersInfoList.Where(a => { return a.Username == UsernameString && a.ServerName == SelectedServer.CompanyName; }).FirstOrDefault();
            if (Userinfo == null)
            {
                Userinfo = new UserInfo
                {
                    AutoLogin = AutoLogin,
                    Username = UsernameString,
                    Password = PasswordString,
                    ServerName = ServerName
                };
                // The entry is appended before the database rewrite, because
                // RefreshUserInfoDatabase saves this list as a whole.
                VertexAppManager.Instance.ClientService.LoginViewModel.AllUsersInfoList.Add(Userinfo);
                RefreshingAndLogout(Userinfo);

                RefreshUserInfoDatabase();
            }
            else
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientExist"), false, false);
            }
        }
        public ICommand LoginButtonCommand { get; }

        private void RefreshingAndLogout(UserInfo selectedUser)
        {
            UserDialogs.Instance.ShowLoading("");
            // This local SelectedServer hides the property; it is found by the user's server name,
            // and the flyout logo and name below are read from it.
            Server SelectedServer = VertexAppManager.Instance.Servers.ServersList.Where(a => { return a.CompanyName == selectedUser.ServerName; }).FirstOrDefault();
            // IsLogining is set before Logout, and ChangeLogin runs only after Logout, so the old
            // session ends before the new credentials and server are applied.
            VertexAppManager.Instance.ClientService.IsLogining = true;
            VertexAppManager.Instance.ClientService.Logout();
            VertexAppManager.Instance.ClientService.ChangeLogin(selectedUser, SelectedServer);
            VertexAppManager.Instance.ClientService.AccountSwitched = true;
            VertexAppManager.Instance.LoginViewModel.UsernameString = selectedUser.Username;
            VertexAppManager.Instance.LoginViewModel.PasswordString = selectedUser.Password;
            VertexAppManager.Instance.LoginViewModel.AutoLogin = selectedUser.AutoLogin;
            VertexAppManager.Instance.FlyoutPage1Flyout.CompanyLogo.Source = (ImageSource)SelectedServer.CompanyLogo;
            VertexAppManager.Instance.FlyoutPage1Flyout.CompanyName.Text = SelectedServer.CompanyName;
            // Entries matching both username and server name are flagged current and every other
            // entry is cleared, e.g. adding "bob" on server A unflags a previously current
            // "alice".
            foreach (var item in VertexAppManager.Instance.LoginViewModel.AllUsersInfoList)
            {
                if (item.Username == selectedUser.Username && item.ServerName == selectedUser.ServerName)
                {
                    item.IsCurrentLogin = true;
                }
                else
                {
                    item.IsCurrentLogin = false;
                }
            }
        }
        private void RefreshUserInfoDatabase()
        {
            // Deleting every stored UserInfo row and inserting the whole in-memory list leaves the
            // table as a copy of the list, not just the old rows plus the new entry.
            VertexAppManager.Instance.DBConn.db.DeleteAll<UserInfo>();
            VertexAppManager.Instance.DBConn.db.InsertAll(VertexAppManager.Instance.ClientService.LoginViewModel.AllUsersInfoList, typeof(UserInfo), true);
            VertexAppManager.Instance.DBConn.db.Commit();
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs changeAction)
        {
            CollectionChanged?.Invoke(this, changeAction);
        }

        /// <summary>
        /// Returns false and raises nothing when the default comparer finds the values equal;
        /// otherwise it stores the value, runs onChanged, then raises PropertyChanged with the
        /// caller's name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        #endregion
    }
}
