/*
 * Backs the login screen: it holds the chosen server, the username and password fields and the
 * saved accounts, and turns button commands into navigation, a biometric check and the login
 * itself. Setting SelectedServer stores the choice, sizes the account-creation buttons, and on a
 * background task loads the saved accounts, filters them by the server's CompanyName and fills the
 * fields from the current-login account. A login press runs LoginButtonClicked, then
 * AskForFingerprintLogin when biometrics apply, then DirectLogin, which checks for an update,
 * validates the fields, marks one account as current, rewrites the UserInfo table and opens a
 * ClientSession. AllUsersInfoList and ServerUsersInfoList are kept in step by hand, and the
 * database is always rewritten from AllUsersInfoList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Fingerprint.Abstractions;
using SyneTro.Responses;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = System.Drawing.Color;

namespace SyneTro.ViewModels
{
    /// <summary>
    /// Every bindable property stores its value through SetProperty from BaseViewModel.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for UserInfo: the account whose credentials fill the fields, or null when
        /// the selected server has no current-login account.
        /// </summary>
        UserInfo test;
        public UserInfo UserInfo
        {
            get => test;
            set => SetProperty(ref test, value);
        }

        /// <summary>
        /// Accounts for the selected server only. The SelectedServer task either assigns a new
        /// collection or, when one exists, clears and refills it on the main thread.
        /// </summary>
        public ObservableCollection<UserInfo> ServerUsersInfoList
        {
            get
            {
                return serverusersinfolist;
            }
            set
            {
                SetProperty(ref serverusersinfolist, value);
            }
        }

        /// <summary>
        /// Every saved account across all servers. DirectLogin, DeleteButtonClicked and the
        /// SelectedServer fallback rewrite the whole table from this list, so an entry missing here
        /// leaves storage on the next rewrite.
        /// </summary>
        public List<UserInfo> AllUsersInfoList;
        ObservableCollection<UserInfo> serverusersinfolist;


        public ICommand LoginButtonCommand { get; }
        public ICommand DemoButtonCommand { get; }
        public ICommand RealAccountButtonCommand { get; }
        public ICommand SelectServerCommand { get; }

        bool isSolleFenServerSelected;
        public bool IsSolleFenServerSelected
        {
            get => isSolleFenServerSelected;
            set => SetProperty(ref isSolleFenServerSelected, value);
        }

        /// <summary>
        /// Label texts come from LocalizationResourceManager. With CurrentVersion 2.1 and
        /// CurrentBuild 57, iOS shows the Version label and 57, while every other platform shows
        /// the Version label, 2.1, then the Build label and 57 in parentheses.
        /// </summary>
        public string Version
        {
            get
            {
                switch (Xamarin.Forms.Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return LocalizationResourceManager.Current.GetValue("Version") + " " + VersionTracking.CurrentBuild;
                    case Device.Android:
                        return LocalizationResourceManager.Current.GetValue("Version") + " " + VersionTracking.CurrentVersion + " (" + LocalizationResourceManager.Current.GetValue("Build") + " " + VersionTracking.CurrentBuild + ")";
                    default:
                        return LocalizationResourceManager.Current.GetValue("Version") + " " + VersionTracking.CurrentVersion + " (" + LocalizationResourceManager.Current.GetValue("Build") + " " + VersionTracking.CurrentBuild + ")";
                }

            }
        }

        string usernamestring = "";
        public string UsernameString
        {
            get => usernamestring;
            // Clearing the username also clears the password, so no password is left against an
            // empty name. A non-empty name leaves the password untouched.
            set
            {
                SetProperty(ref usernamestring, value);
                if (string.IsNullOrEmpty(value))
                {
                    PasswordString = value;
                }
            }
        }

        string passwordstring = "";
        public string PasswordString
        {
            get => passwordstring;
            set
            {
                SetProperty(ref passwordstring, value);
            }
        }

        string loadingmsg;
        public string LoadingMsg
        {
            get => loadingmsg;
            set
            {
                SetProperty(ref loadingmsg, value);
            }
        }

        bool loading;
        public bool Loading
        {
            get => loading;
            set
            {
                SetProperty(ref loading, value);
            }
        }

        bool autologin;
        public bool AutoLogin
        {
            get => autologin;
            set
            {
                SetProperty(ref autologin, value);
            }
        }

        bool _isServerSelected;
        public bool IsServerSelected
        {
            get => _isServerSelected;
            set
            {
                SetProperty(ref _isServerSelected, value);
            }
        }

        Server selectederver;
        public Server SelectedServer
        {
            get
            {
                return selectederver;
            }
            // All work on a non-null server happens here. The background task below is not
            // awaited, so the setter returns before the lists and fields are filled.
            set
            {

                // A null value clears IsServerSelected and stores null, leaving preferences, lists
                // and fields as they were.
                if (value != null)
                {
                    SetProperty(ref selectederver, value);

                    // The whole server object is saved as JSON under the "SelectedServer"
                    // preference key.
                    App.SavePreferences("SelectedServer", JsonConvert.SerializeObject(value));

                    IsServerSelected = true;
                    // Sizing needs the page, so it is skipped while page is null. With both
                    // account kinds allowed each button gets half the section width minus 6: a
                    // 300-wide section gives 144 each. With one kind only, that button gets the
                    // full width and the other keeps its last width.
                    if (page != null)
                    {
                        if (value.CanCreateRealAccount && value.CreateDemo)
                        {
                            DemoWidthRequest = ((page.createaccountsection.Width) / 2) - 6;
                            LiveWidthRequest = ((page.createaccountsection.Width) / 2) - 6;
                        }
                        else if (value.CanCreateRealAccount)
                        {
                            LiveWidthRequest = page.createaccountsection.Width;
                        }
                        else if (value.CreateDemo)
                        {
                            DemoWidthRequest = page.createaccountsection.Width;
                        }
                    }

                    // Read synchronously so AllUsersInfoList is non-null when the task checks
                    // Count. The task then reads it again.
                    AllUsersInfoList = VertexAppManager.Instance.DBConn.SelectUsernames();
                    // Runs off the UI thread. The IsSolleFenServerSelected step after it does not
                    // wait for it.
                    Task.Run(() =>
                    {
                        if (AllUsersInfoList.Count > 0)
                        {
                            AllUsersInfoList = VertexAppManager.Instance.DBConn.SelectUsernames();
                            if (ServerUsersInfoList != null)
                            {
                                // An existing collection is cleared and refilled on the main
                                // thread, since it may be bound to the view. When the collection
                                // is null, a new one is built and assigned through the property
                                // instead.
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    ServerUsersInfoList.Clear();
                                    foreach (UserInfo item in AllUsersInfoList.FindAll(ui => ui.ServerName == value.CompanyName))
                                    {
                                        ServerUsersInfoList.Add(item);
                                    }
                                });
                            }
                            else
                            {
                                ServerUsersInfoList = new ObservableCollection<UserInfo>(AllUsersInfoList.FindAll(ui => ui.ServerName == value.CompanyName));
                            }



                            // Takes the first account of this server flagged IsCurrentLogin. When
                            // none is flagged, UserInfo becomes null and both fields are cleared
                            // below.
                            UserInfo = AllUsersInfoList.FindAll(ui => ui.ServerName == value.CompanyName).FirstOrDefault(x => x.IsCurrentLogin);

                        }
                        else
                        {
                            // With no saved accounts, the Username, Password and AutoLogin
                            // preferences are the fallback. Only when a Username preference exists
                            // is it turned into an account for this server, added to both lists
                            // and written to the table.
                            ServerUsersInfoList = new ObservableCollection<UserInfo>();
                            // TryParse leaves autoautologin false when the preference is missing
                            // or unparsable.
                            _ = bool.TryParse(App.ReadPreferences("AutoLogin"), out bool autoautologin);
                            if (!string.IsNullOrEmpty(App.ReadPreferences("Username")))
                            {
                                UserInfo = new UserInfo()
                                {
                                    AutoLogin = autoautologin,
                                    Username = App.ReadPreferences("Username"),
                                    Password = App.ReadPreferences("Password"),
                                    ServerName = value.CompanyName
                                };
                                AllUsersInfoList.ForEach(item => item.IsCurrentLogin = false);
                                ServerUsersInfoList.ToList().ForEach(item => item.IsCurrentLogin = false);
                                AllUsersInfoList.Add(UserInfo);
                                ServerUsersInfoList.Add(UserInfo);
                                VertexAppManager.Instance.DBConn.db.DeleteAll<UserInfo>();
                                VertexAppManager.Instance.DBConn.db.InsertAll(AllUsersInfoList, typeof(UserInfo), true);
                                VertexAppManager.Instance.DBConn.db.Commit();
                            }
                        }

                        // The password is restored only for accounts with AutoLogin set. Otherwise
                        // the field is emptied and the user must type it.
                        if (UserInfo != null)
                        {
                            UsernameString = UserInfo.Username;
                            if (UserInfo.AutoLogin)
                            {
                                PasswordString = UserInfo.Password;
                            }
                            else
                            {
                                PasswordString = string.Empty;
                            }
                        }
                        else
                        {
                            UsernameString = string.Empty;
                            PasswordString = string.Empty;
                        }
                    });

                    // Servers that cannot create real accounts always set IsSolleFenServerSelected
                    // to false.
                    if (SelectedServer.CanCreateRealAccount)
                    {
                        IsSolleFenServerSelected = SelectedServer.CompanyName == "";
                    }
                    else
                    {
                        IsSolleFenServerSelected = false;
                    }
                }
                else
                {
                    IsServerSelected = false;
                    SetProperty(ref selectederver, value);
                }

            }
        }

        /// <summary>
        /// Passes this view model to SelectServerPage and pushes it without animation.
        /// </summary>
        async void SelectServerClicked()
        {
            await VertexAppManager.Instance.Navigation.PushAsync(new SyneTro.Views.SelectServerPage(this), false);
        }

        /// <summary>
        /// Without a selected server, shows a toast, writes the journal and stays on the page.
        /// </summary>
        public async void CreateDemoClicked()
        {
            if (selectederver == null)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("SelectServer"), true, false);
                App.SaveInJournal(LocalizationResourceManager.Current.GetValue("SelectServer"));
                return;
            }
            await VertexAppManager.Instance.Navigation.PushAsync(new CreateDemoPage(selectederver, this), true);
        }

        /// <summary>
        /// After the same server check, opens CreateAccountPage when
        /// VertexAppManager.Instance.SelectedServer has a CreateRealAccountURL, and
        /// RequestCreateAccountPage otherwise.
        /// </summary>
        public void RealAccountClicked()
        {
            if (selectederver == null)
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("SelectServer"), true, false);
                App.SaveInJournal(LocalizationResourceManager.Current.GetValue("SelectServer"));
                return;
            }

            if (!string.IsNullOrEmpty(VertexAppManager.Instance.SelectedServer.CreateRealAccountURL))
            {
                VertexAppManager.Instance.Navigation.PushAsync(new CreateAccountPage(selectederver.CreateRealAccountURL), true);
            }
            else
            {
                VertexAppManager.Instance.Navigation.PushAsync(new RequestCreateAccountPage(), true);
            }
        }

        /// <summary>
        /// The biometric path needs all three: the device reports fingerprint support, AutoLogin is
        /// on, and the IsFingerprintEnabled preference equals "true" ignoring case. Every other
        /// case goes straight to DirectLogin.
        /// </summary>
        private async void LoginButtonClicked()
        {
            LoginClicked = true;
            if (await Plugin.Fingerprint.CrossFingerprint.Current.IsAvailableAsync())
            {
                if (AutoLogin && string.Equals(App.ReadPreferences("IsFingerprintEnabled"), "true", System.StringComparison.OrdinalIgnoreCase))
                {
                    AskForFingerprintLogin();
                    return;
                }
            }
            DirectLogin();
        }

        private async void AskForFingerprintLogin()
        {
            // Checked before the prompt, so no biometric prompt appears for fields DirectLogin
            // would reject. Trim makes whitespace-only input count as empty.
            if (string.IsNullOrEmpty(UsernameString.Trim()) || string.IsNullOrEmpty(PasswordString.Trim()))
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("EmptyUsernamePassword"), true, false);
                App.SaveInJournal(LocalizationResourceManager.Current.GetValue("EmptyUsernamePassword"));
                return;
            }
            AuthenticationRequestConfiguration conf = new AuthenticationRequestConfiguration(LocalizationResourceManager.Current.GetValue("Biometric"), LocalizationResourceManager.Current.GetValue("UseBiometric"));
            var result = await Plugin.Fingerprint.CrossFingerprint.Current.AuthenticateAsync(conf);
            // On failure the main page is replaced with a fresh LoginPage and IsFingerprintEnabled
            // is set to "false", so the next press skips the prompt in LoginButtonClicked.
            if (result.Authenticated)
            {
                DirectLogin();
            }
            else
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    App.Current.MainPage = new NavigationPage(new LoginPage());
                    App.SaveInJournal("Can't Authenticate your Identification");
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("CantAuthenticate"), true, false);
                    App.SavePreferences("IsFingerprintEnabled", "false");
                });
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("CantAuthenticate"), true, false);
                App.SaveInJournal("Can't Authenticate your Identification");
                return;
            }
        }


        /// <summary>
        /// Steps run in this order: server check, update check, field check, re-entry guard,
        /// internet check, then account bookkeeping and the session. Any exception is caught at the
        /// end, reported and tracked.
        /// </summary>
        private async void DirectLogin()
        {
            try
            {
                if (selectederver == null)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("SelectServer"), true, false);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("SelectServer"));
                    IsServerEmpty = true;
                    return;
                }

                string URI = SyneTro.Helpers.Constant.UpdateUrl;

                // Besides the local selectederver, the server held by VertexAppManager must be
                // set, because the update data below is read from it.
                if (VertexAppManager.Instance.SelectedServer == null)
                {
                    App.ToastMSG("Unable to find server", true, false);
                    return;
                }

                // A remote CurrentBuild of 58 against a local build of "57" shows the dialog. A
                // non-numeric local build makes int.Parse throw, which the catch reports as a
                // login failure.
                if (VertexAppManager.Instance.SelectedServer.CurrentBuild > int.Parse(VersionTracking.CurrentBuild))
                {
                    // Each "#*#" in WhatsNew becomes a line break. The dialog gets a Cancel button
                    // only when ForceUpgrade is off.
                    ConfirmConfig confirmconfig = new ConfirmConfig
                    {
                        Title = "New Update",
                        Message = VertexAppManager.Instance.SelectedServer.WhatsNew.Replace("#*#", Environment.NewLine),
                        OkText = "Update",
                    };
                    if (!VertexAppManager.Instance.SelectedServer.ForceUpgrade)
                    {
                        confirmconfig.CancelText = "Later";
                    }

                    // Accepting opens the update URL in the browser, and login then carries on.
                    // Declining stops only when selectederver.ForceUpgrade is set.
                    if (await UserDialogs.Instance.ConfirmAsync(confirmconfig))
                    {
                        await Browser.OpenAsync(URI, new BrowserLaunchOptions
                        {
                            LaunchMode = BrowserLaunchMode.SystemPreferred,
                            TitleMode = BrowserTitleMode.Show,
                            PreferredToolbarColor = Color.AliceBlue,
                            PreferredControlColor = Color.Violet
                        });
                    }
                    else
                    {
                        if (selectederver.ForceUpgrade)
                        {
                            return;
                        }
                    }
                }


                // These flags let the view mark empty fields. The server flag is cleared because
                // the server check has already passed.
                IsUNEmpty = string.IsNullOrEmpty(UsernameString.Trim());
                IsPWEmpty = string.IsNullOrEmpty(PasswordString.Trim());
                IsServerEmpty = false;
                if (string.IsNullOrEmpty(UsernameString.Trim()) || string.IsNullOrEmpty(PasswordString.Trim()))
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("EmptyUsernamePassword"), true, false);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("EmptyUsernamePassword"));
                    return;
                }

                // Loading still true means an attempt is in progress. A loading dialog is shown
                // and no second session is started.
                if (Loading)
                {
                    UserDialogs.Instance.ShowLoading("");
                    return;
                }

                // Without internet the method returns without changing any state.
                if (!App.HasInternetAsync())
                {
                    return;
                }
                // Loading is reset only in the catch below. On success it stays true in this
                // method.
                Loading = true;
                IsLoading = true;
                LoadingMsg = "Login...";

                // Any saved "CartData" preference is dropped before each login attempt.
                Xamarin.Essentials.Preferences.Remove("CartData");

                // The username is matched ignoring case and outer spaces, within the selected
                // server's accounts only.
                UserInfo userInfo = ServerUsersInfoList.FirstOrDefault(ui => ui.Username.Trim().ToUpper() == UsernameString.Trim().ToUpper());

                // A known account takes the typed credentials and AutoLogin choice. Then, in both
                // lists, only the entry matching its username and server name has IsCurrentLogin
                // set.
                if (userInfo != null)
                {
                    userInfo.Username = UsernameString;
                    userInfo.Password = PasswordString;
                    userInfo.AutoLogin = AutoLogin;
                    userInfo.IsCurrentLogin = true;
                    AllUsersInfoList.ForEach(item =>
                    {
                        if (item.Username.Trim().ToUpper() == userInfo.Username.ToUpper() && item.ServerName.Trim().ToLower() == userInfo.ServerName.Trim().ToLower())
                        {
                            item.IsCurrentLogin = true;
                        }
                        else
                        {
                            item.IsCurrentLogin = false;
                        }
                    });
                    // ToList iterates a copy of the collection, but the flags are set on the same
                    // UserInfo objects the bound collection holds.
                    ServerUsersInfoList.ToList().ForEach(item =>
                    {
                        if (item.Username.Trim().ToUpper() == userInfo.Username.ToUpper() && item.ServerName.Trim().ToLower() == userInfo.ServerName.Trim().ToLower())
                        {
                            item.IsCurrentLogin = true;
                        }
                        else
                        {
                            item.IsCurrentLogin = false;
                        }
                    });
                }
                else
                {
                    // An unknown username becomes a new account for the selected server. The flags
                    // are reset in both lists before it is added to each.
                    userInfo = new UserInfo()
                    {
                        ServerName = SelectedServer.CompanyName,
                        Username = UsernameString,
                        Password = PasswordString,
                        AutoLogin = AutoLogin,
                        IsCurrentLogin = true
                    };

                    AllUsersInfoList.ForEach(item =>
                    {
                        if (item.Username.Trim().ToUpper() == userInfo.Username.ToUpper() && item.ServerName.Trim().ToLower() == userInfo.ServerName.Trim().ToLower())
                        {
                            item.IsCurrentLogin = true;
                        }
                        else
                        {
                            item.IsCurrentLogin = false;
                        }
                    });
                    ServerUsersInfoList.ToList().ForEach(item =>
                    {
                        if (item.Username.Trim().ToUpper() == userInfo.Username.ToUpper() && item.ServerName.Trim().ToLower() == userInfo.ServerName.Trim().ToLower())
                        {
                            item.IsCurrentLogin = true;
                        }
                        else
                        {
                            item.IsCurrentLogin = false;
                        }
                    });
                    ServerUsersInfoList.Add(userInfo);
                    AllUsersInfoList.Add(userInfo);
                }


                // The table is emptied, refilled from AllUsersInfoList and committed, so the
                // stored accounts match the in-memory list.
                VertexAppManager.Instance.DBConn.db.DeleteAll<UserInfo>();
                VertexAppManager.Instance.DBConn.db.InsertAll(AllUsersInfoList, typeof(UserInfo), true);
                VertexAppManager.Instance.DBConn.db.Commit();

                // The chosen account is also shared as VertexAppManager's CurrentUserData.
                UserInfo = userInfo;
                VertexAppManager.Instance.CurrentUserData = userInfo;

                foreach (UserInfo user in VertexAppManager.Instance.LoginViewModel.AllUsersInfoList.Where(user => user.Username != userInfo.Username && user.ServerName != userInfo.ServerName))
                {
                    user.IsCurrentLogin = false;
                }
                this.UserInfo = userInfo;

                // The session is built from the server's ip, its port parsed as an int, the stored
                // credentials, WLID and the FCMToken preference. A non-numeric port throws into
                // the catch.
                VertexAppManager.Instance.ClientService = new ClientSession(
                    ip: selectederver.ip, port: int.Parse(selectederver.port),
                    username: this.UserInfo.Username, password: this.UserInfo.Password,
                    WLID: selectederver.WLID, parent: this, FcmToken: App.ReadPreferences("FCMToken"));
            }
            catch (Exception ex)
            {
                // Resetting both flags keeps the Loading guard from blocking the next attempt.
                Loading = false;
                IsLoading = false;
                VertexAppManager.Instance.TrackError(ex);
                App.AlertMSG("Unable to login, " + ex.Message);
            }

        }

        bool isunempty;
        public bool IsUNEmpty
        {
            get => isunempty;
            set
            {
                SetProperty(ref isunempty, value);
            }
        }
        double livewidthrequest;
        public double LiveWidthRequest
        {
            get => livewidthrequest;
            set => SetProperty(ref livewidthrequest, value);
        }
        double demowidthrequest;
        public double DemoWidthRequest
        {
            get => demowidthrequest;
            set => SetProperty(ref demowidthrequest, value);
        }
        /// <summary>
        /// Each read builds a new Command that calls DeleteButtonClicked with the bound UserInfo.
        /// </summary>
        public ICommand FavoriteCommand => new Command<UserInfo>(userinfo => DeleteButtonClicked(userinfo));
        public ICommand DeleteButtonCommand => new Command<UserInfo>(userinfo => DeleteButtonClicked(userinfo));


        bool isserverempty;
        public bool IsServerEmpty
        {
            get => isserverempty;
            set
            {
                SetProperty(ref isserverempty, value);
            }
        }
        bool ispwempty;
        public bool IsPWEmpty
        {
            get => ispwempty;
            set
            {
                SetProperty(ref ispwempty, value);
            }
        }
        /// <summary>
        /// Set on every login press and not reset in this class.
        /// </summary>
        public bool LoginClicked { get; internal set; }
        /// <summary>
        /// Used by the SelectedServer setter to size the account buttons. While null, sizing is
        /// skipped.
        /// </summary>
        internal LoginPage page;

        /// <summary>
        /// Each command wraps one handler. The async void handlers are not awaited.
        /// </summary>
        public LoginViewModel()
        {
            LoginButtonCommand = new Command(() => LoginButtonClicked());
            SelectServerCommand = new Command(() => SelectServerClicked());
            DemoButtonCommand = new Command(() => CreateDemoClicked());
            RealAccountButtonCommand = new Command(() => RealAccountClicked());
        }

        public override void OnCallBack()
        {
        }

        /// <summary>
        /// Removing an account that is not in a list just returns false, which is ignored. The
        /// table is then rewritten from AllUsersInfoList so the removal persists.
        /// </summary>
        private void DeleteButtonClicked(UserInfo userinfo)
        {
            _ = ServerUsersInfoList.Remove(userinfo);
            _ = AllUsersInfoList.Remove(userinfo);

            VertexAppManager.Instance.DBConn.db.DeleteAll<UserInfo>();
            VertexAppManager.Instance.DBConn.db.InsertAll(AllUsersInfoList, typeof(UserInfo), true);
            VertexAppManager.Instance.DBConn.db.Commit();
        }
    }
}
