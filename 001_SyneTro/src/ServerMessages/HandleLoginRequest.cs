/*
 * Processes the server's reply to a login attempt. The first field is the client ID: a negative ID
 * rolls the session back, and any other ID marks the matching stored user as current and loads the
 * session settings from the reply. On rejection it empties the data buffers, drops the user from
 * the saved lists and the local database unless the login was silent, and returns to the login
 * page if the flyout page is on top. On success, a hidden login only restarts prices and
 * positions. Otherwise it resets buffers and selections, reads session values by fixed field
 * position, and then opens the OTP page, opens the disclaimer page or requests accounts, in that
 * order of priority.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using SyneTro.Views;
using Acr.UserDialogs;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    class HandleLoginRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;

        }
        public void DoAction(List<string> ProcessParameters)
        {
            // Cleared first, so both the rejection path and the success path leave no login marked
            // as in progress.
            VertexAppManager.Instance.ClientService.IsLogining = false;

            // TryParse writes straight into the shared field. If field 0 is not a number the field
            // becomes 0, which is not negative, so the reply is handled as a success.
            long.TryParse(ProcessParameters[0], out VertexAppManager.Instance.ClientService.LoginClientID);
            // A negative client ID is the rejection case.
            if (VertexAppManager.Instance.ClientService.LoginClientID < 0)
            {
                App.SaveInJournal("Invalid Username or Password");
                UserDialogs.Instance.HideLoading();
                // Every buffer, including SymbolsBuffer, is emptied so no data from an earlier
                // session is left behind after the failed login.
                VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.PrivsBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.ProvidersBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.FixedOrdersBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.PositionsBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.MailsBuffers.Clear();
                VertexAppManager.Instance.DataBuffer.AlertsBuffers.Clear();
                VertexAppManager.Instance.DataBuffer.NewsBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.DepartmentsBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.NetTradeBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer.Clear();
                VertexAppManager.Instance.DataBuffer.AccountsBuffer.Clear();

                VertexAppManager.Instance.DataBuffer.AmountUnitsBuffer.Clear();




                // Stops the login spinner and blanks its message, and marks the user as
                // disconnected.
                VertexAppManager.Instance.ClientService.LoginViewModel.Loading = false;
                VertexAppManager.Instance.ClientService.LoginViewModel.LoadingMsg = "";
                VertexAppManager.Instance.LoginViewModel.UserInfo.Connected = false;
                // A silent login leaves the saved user lists and the database untouched; only a
                // non-silent rejection removes the user.
                if (!VertexAppManager.Instance.ClientService.isSilentLogin)
                {
                    // The rejected user is taken now: UserInfo is replaced below before the main thread runs the removal.
                    var rejected = VertexAppManager.Instance.LoginViewModel.UserInfo;
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        VertexAppManager.Instance.LoginViewModel.AllUsersInfoList.Remove(rejected);
                        VertexAppManager.Instance.LoginViewModel.ServerUsersInfoList.Remove(rejected);
                    });
                    // The whole UserInfo table is replaced: all rows are deleted, AllUsersInfoList
                    // is inserted and the change is committed.
                    VertexAppManager.Instance.DBConn.db.DeleteAll<UserInfo>();
                    VertexAppManager.Instance.DBConn.db.InsertAll(VertexAppManager.Instance.LoginViewModel.AllUsersInfoList, typeof(UserInfo));
                    VertexAppManager.Instance.DBConn.db.Commit();
                }
                // From here on, UserInfo is an empty record ready for the next attempt.
                VertexAppManager.Instance.LoginViewModel.UserInfo = new UserInfo();
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {


                    // Index of the top page, taken from the main page's stack: a stack of 3 pages
                    // gives index 2.
                    int lastmainpageindex = Application.Current.MainPage.Navigation.NavigationStack.Count - 1;

                    Type cp = VertexAppManager.Instance.Navigation.NavigationStack[lastmainpageindex].GetType();
                    // The app root is swapped for a fresh login page inside a new NavigationPage
                    // only when the flyout page is on top; on any other page nothing changes.
                    if (VertexAppManager.Instance.FlyoutPage1 != null && cp == VertexAppManager.Instance.FlyoutPage1.GetType())
                    {
                        Application.Current.MainPage = new NavigationPage(new LoginPage());
                    }

                });
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidUsernamePassword"), true, false);
                App.SaveInJournal(LocalizationResourceManager.Current.GetValue("InvalidUsernamePassword") + $" for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");

                return;

            }

            // Success path: each stored user is marked as the current login only when both its
            // server name and username match the user who just logged in, and every other stored
            // user is unmarked.
            var l = VertexAppManager.Instance.DBConn.SelectUsernames();
            var list = new List<UserInfo>();
            foreach (var item in l)
            {
                if (item.ServerName == VertexAppManager.Instance.LoginViewModel.UserInfo.ServerName && item.Username == VertexAppManager.Instance.LoginViewModel.UserInfo.Username)
                {
                    item.IsCurrentLogin = true;
                }
                else
                {
                    item.IsCurrentLogin = false;
                }
                list.Add(item);
            }
            // The marked list replaces the whole UserInfo table in one delete, insert and commit.
            VertexAppManager.Instance.DBConn.db.DeleteAll<UserInfo>();
            VertexAppManager.Instance.DBConn.db.InsertAll(list, typeof(UserInfo));
            VertexAppManager.Instance.DBConn.db.Commit();

            // A hidden login keeps the current buffers and selections. It only marks the
            // connection as up, restarts price sending and requests open positions, and it skips
            // all the session setup below.
            if (VertexAppManager.Instance.ClientService.IsHiddenLogin)
            {
                VertexAppManager.Instance.ClientService.IsConnectedToServer = true;
                VertexAppManager.Instance.ClientService.StartSendPrices();
                VertexAppManager.Instance.ClientService.GetOpenPositions();
                return;
            }

            // A visible login starts from empty buffers. Unlike the rejection path, SymbolsBuffer
            // is kept here.
            VertexAppManager.Instance.DataBuffer.PrivsBuffer.Clear();
            VertexAppManager.Instance.DataBuffer.ProvidersBuffer.Clear();
            VertexAppManager.Instance.DataBuffer.FixedOrdersBuffer.Clear();
            VertexAppManager.Instance.DataBuffer.PositionsBuffer.Clear();
            VertexAppManager.Instance.DataBuffer.MailsBuffers.Clear();
            VertexAppManager.Instance.DataBuffer.AlertsBuffers.Clear();
            VertexAppManager.Instance.DataBuffer.NewsBuffer.Clear();
            VertexAppManager.Instance.DataBuffer.DepartmentsBuffer.Clear();
            VertexAppManager.Instance.DataBuffer.NetTradeBuffer.Clear();
            VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Clear();
            VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer.Clear();
            VertexAppManager.Instance.DataBuffer.AccountsBuffer.Clear();

            VertexAppManager.Instance.DataBuffer.AmountUnitsBuffer.Clear();
            // Both the manager's copy and the buffer's copy of the selected account are reset to
            // 0, along with the selected client and the account summary.
            VertexAppManager.Instance.SelectedAccount = 0;
            VertexAppManager.Instance.DataBuffer.SelectedAccount = 0;
            VertexAppManager.Instance.DataBuffer.SelectedClient = 0;
            VertexAppManager.Instance.DataBuffer.AccountSummary.ClearData();
            VertexAppManager.Instance.ClientService.IsConnectedToServer = true;
            // Field 36 is read only for servers flagged isNewDelivery; otherwise OTPEnabled keeps
            // the value UserInfo already holds.
            if (VertexAppManager.Instance.SelectedServer.isNewDelivery)
            {
                VertexAppManager.Instance.LoginViewModel.UserInfo.OTPEnabled = ProcessParameters[36] == "1";
            }
            // Session values sit at fixed positions in the reply: 1 is SID, 3 goes to SetGlobals,
            // 14 and 15 are the GMT offsets, 16, 18 and 30 are "1"-means-true flags, 20 is the
            // last tick time and 27 is GWStep. Unlike field 1, the double and long fields are
            // parsed strictly and throw on bad text.
            long.TryParse(ProcessParameters[1], out VertexAppManager.Instance.ClientService.SID);
            VertexAppManager.Instance.ClientService.SetGlobals(ProcessParameters[3]);
            VertexAppManager.Instance.DataBuffer.GmtOffset = double.Parse(ProcessParameters[14]);
            VertexAppManager.Instance.DataBuffer.ReadOnly = ProcessParameters[16] == "1";
            VertexAppManager.Instance.DataBuffer.EnableNews = ProcessParameters[18] == "1";
            VertexAppManager.Instance.DataBuffer.GWStep = long.Parse(ProcessParameters[27]);
            VertexAppManager.Instance.DataBuffer.TermsAccepted = ProcessParameters[30] == "1";
            VertexAppManager.Instance.DataBuffer.LastTickTime = ProcessParameters[20];
            VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ServerGmt = double.Parse(ProcessParameters[15]);
            VertexAppManager.Instance.LoginViewModel.UserInfo.Connected = true;
            App.SaveInJournal($"Client {VertexAppManager.Instance.LoginViewModel.UserInfo.Username} is Connected Under {VertexAppManager.Instance.LoginViewModel.UserInfo.ServerName} Server.");
            // OTP takes priority. TermsAccepted is set to true, the OTP page is pushed on the main
            // thread, and the method returns without requesting accounts.
            if (VertexAppManager.Instance.LoginViewModel.UserInfo.OTPEnabled)
            {
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
                {
                    VertexAppManager.Instance.DataBuffer.TermsAccepted = true;
                    await VertexAppManager.Instance.Navigation.PushAsync(new OTPPage());
                });
                return;
            }

            // Accounts are requested at once only when terms were already accepted. Otherwise
            // TermsAccepted is set to true and the disclaimer page for the selected server's
            // domain is pushed.
            if (VertexAppManager.Instance.DataBuffer.TermsAccepted)
            {
                VertexAppManager.Instance.ClientService.getAccounts();
            }
            else
            {

                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
                {

                    VertexAppManager.Instance.DataBuffer.TermsAccepted = true;
                    await VertexAppManager.Instance.Navigation.PushAsync(new DisclaimerPage(VertexAppManager.Instance.SelectedServer.svrDomain));

                });

            }
        }
    }
}
