using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// The reply to a password change: 0 the result, 0 or more when the password was changed, else
    /// the error code. On success the new password (the request's fourth parameter) replaces the
    /// saved one, so later logins use it, and the form is closed.
    /// </summary>
    class HandleChangePassword : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            UserDialogs.Instance.HideLoading();
            long Result = long.Parse(ProcessParameters[0]);
            if (Result < 0)
            {
                App.ToastMSG(ClientService.getError(Result), true, false);
                App.SaveInJournal(string.Format("Cannot change password ({0}) for {1}", Result, VertexAppManager.Instance.LoginViewModel.UserInfo.Username));
                return;
            }
            string NewPassword = VertexAppManager.Instance.ClientService.CurrentClientRequest.ParameterList[3];
            VertexAppManager.Instance.ClientService.Password = NewPassword;
            VertexAppManager.Instance.LoginViewModel.UserInfo.Password = NewPassword;
            VertexAppManager.Instance.DBConn.db.DeleteAll<UserInfo>();
            VertexAppManager.Instance.DBConn.db.InsertAll(VertexAppManager.Instance.LoginViewModel.AllUsersInfoList, typeof(UserInfo));
            App.ToastMSG(LocalizationResourceManager.Current.GetValue("ModificationSuccessfull"), false, false);
            App.SaveInJournal(string.Format("Password changed for {0}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username));
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await VertexAppManager.Instance.Navigation.PopAsync();
            });
        }
    }
}
