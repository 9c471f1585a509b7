/*
 * Adds another saved login to the app's account list and switches the session to it. Login looks
 * for an entry with the same Username and SelectedServer's CompanyName. When none exists, it
 * builds a UserInfo from the bound fields and appends it to the client service's user list. It
 * then rewrites the UserInfo table from that list, switches the session through
 * RefreshingAndLogout, and pops this page. The static helpers are internal, so other screens can
 * reuse the same persist-then-switch sequence. SelectedServer starts as the login screen's server
 * and can be replaced through the server picker page, which receives this view model.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows.Input;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ViewModels
{
    public class AddUserViewModel : BaseViewModel
    {
        #region Properties

        public LoginViewModel LoginViewModel { get; set; }

        public ICommand CreateButtonCommand { get; }
        public ICommand LoginButtonCommand { get; }
        public ICommand SelectServerCommand { get; }


        private string _UsernameString;
        private bool _AutoLogin;
        private string _PasswordString;
        public string UsernameString
        {
            get { return _UsernameString; }
            set
            {
                SetProperty(ref _UsernameString, value);

            }
        }

        public bool AutoLogin
        {
            get { return _AutoLogin; }
            set
            {
                SetProperty(ref _AutoLogin, value);

            }
        }

        public string PasswordString
        {
            get { return _PasswordString; }
            set
            {
                SetProperty(ref _PasswordString, value);

            }
        }

        #endregion

        public void Login()
        {
            // Duplicates are matched on Username plus server CompanyName, so the same username on
            // two servers counts as two accounts. SelectedServer must be non-null here.
            UserInfo tempUser = VertexAppManager.Instance.LoginViewModel.AllUsersInfoList.Where(a => a.Username == UsernameString && a.ServerName == SelectedServer.CompanyName).FirstOrDefault();
            if (tempUser == null)
            {
                tempUser = new UserInfo();

                tempUser.AutoLogin = AutoLogin;
                tempUser.Username = UsernameString;
                tempUser.Password = PasswordString;
                tempUser.ServerName = SelectedServer.CompanyName;

                // The stored list is rewritten before the session is switched: the login reply
                // rewrites the table too, marking the new user as the current login.
                VertexAppManager.Instance.ClientService.LoginViewModel.AllUsersInfoList.Add(tempUser);
                RefreshUserInfoDatabase();
                RefreshingAndLogout(tempUser);
                // The discard starts the page pop without awaiting it, so Login returns before
                // navigation finishes.
                _ = LoginButtonClicked();
            }
            else
            {
                // An existing entry is left unchanged; the user only sees the localized
                // ClientExist toast.
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientExist"), false);
            }
        }


        /// <summary>
        /// Shows a loading dialog, sets IsLogining, logs out, then calls ChangeLogin with the user
        /// and the server found by its ServerName. After that it sets AccountSwitched and copies
        /// the user's credentials into the login view model. selectedServer must resolve, because
        /// its logo and name go straight into the flyout header.
        /// </summary>
        internal static void RefreshingAndLogout(UserInfo selectedUser)
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("");

            var selectedServer = VertexAppManager.Instance.Servers.ServersList.FirstOrDefault(a => a.CompanyName == selectedUser.ServerName);
            VertexAppManager.Instance.ClientService.IsLogining = true;
            VertexAppManager.Instance.ClientService.Logout();
            VertexAppManager.Instance.LoginViewModel.UserInfo = selectedUser;
            VertexAppManager.Instance.ClientService.ChangeLogin(selectedUser, selectedServer);
            VertexAppManager.Instance.ClientService.AccountSwitched = true;
            VertexAppManager.Instance.LoginViewModel.UsernameString = selectedUser.Username;
            VertexAppManager.Instance.LoginViewModel.PasswordString = selectedUser.Password;
            VertexAppManager.Instance.LoginViewModel.AutoLogin = selectedUser.AutoLogin;
            VertexAppManager.Instance.FlyoutPage1Flyout.CompanyLogo.Source = selectedServer.CompanyLogo;
            VertexAppManager.Instance.FlyoutPage1Flyout.CompanyName.Text = selectedServer.CompanyName;
            // The flyout username comes from DataBuffer.CurrentAccount as it stands once
            // ChangeLogin has returned, not from selectedUser.
            VertexAppManager.Instance.FlyoutPage1Flyout.SetUsername(VertexAppManager.Instance.DataBuffer.CurrentAccount);

            // Every entry matching both Username and ServerName is marked current and all others
            // are cleared, so a list without duplicates ends with exactly one current login.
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

        /// <summary>
        /// Rewrites the whole UserInfo table: DeleteAll, then InsertAll of the in-memory list, then
        /// Commit. The table ends as a copy of the list, including whatever IsCurrentLogin flags it
        /// holds at the moment of the call.
        /// </summary>
        internal static void RefreshUserInfoDatabase()
        {
            VertexAppManager.Instance.DBConn.db.DeleteAll<UserInfo>();
            VertexAppManager.Instance.DBConn.db.InsertAll(VertexAppManager.Instance.ClientService.LoginViewModel.AllUsersInfoList, typeof(UserInfo));
            VertexAppManager.Instance.DBConn.db.Commit();
        }




        #region PublicDataProperties

        private string fullname = "";
        private bool _isEnabled = true;
        private string country = "";
        private string deposit;
        private string address;
        private string phone;
        private string email;
        /// <summary>
        /// The field initializer reads the login view model's server when the instance is created,
        /// so that object must exist before this view model is constructed.
        /// </summary>
        private Server _selectedServer = VertexAppManager.Instance.LoginViewModel.SelectedServer;

        public AddUserViewModel():base()
        {
            // The login button runs Login, which creates and switches to the account rather than
            // only navigating back.
            LoginButtonCommand = new Command(() => Login());
            SelectServerCommand = new Command(() => SelectServerClicked());
        }

        public string FullName
        {
            get
            {
                return fullname;
            }
            set
            {
                SetProperty(ref fullname, value);
            }
        }

        public bool isEnabled
        {
            get { return _isEnabled; }
            set
            {
                SetProperty(ref _isEnabled, value);
            }
        }

        public string Country
        {
            get
            {
                return country;
            }
            set
            {
                SetProperty(ref country, value);
            }
        }
        public string Deposit
        {
            get
            {
                return deposit;
            }
            set
            {
                SetProperty(ref deposit, value);
            }
        }
        public string Address
        {
            get
            {
                return address;
            }
            set
            {
                SetProperty(ref address, value);
            }
        }
        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                SetProperty(ref phone, value);
            }
        }
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                SetProperty(ref email, value);
            }
        }

        public Server SelectedServer
        {
            get
            {
                return _selectedServer;
            }
            set
            {
                SetProperty(ref _selectedServer, value);
            }
        }



        #endregion

        private async void SelectServerClicked()
        {
            // Pushes the server picker onto the app navigation stack and gives it this view model.
            await VertexAppManager.Instance.Navigation.PushAsync(new Views.SelectServerPage(this));
        }

        private bool IsValidEmail(string email)
        {
            try
            {
                var addr = new MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Pops the current page from VertexAppManager's navigation stack.
        /// </summary>
        private async Task LoginButtonClicked()
        {
            await VertexAppManager.Instance.Navigation.PopAsync();
        }







        public override void OnCallBack()
        {
        }

    }
}
