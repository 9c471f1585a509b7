/*
 * Handles a forced session disconnect by showing a localized toast, writing a journal entry and
 * returning to the home page. When parameter 0 is 1, the message says the session was replaced by
 * another connection. Any other value gets the general message and also dismisses the loading
 * dialog.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    class DisconnectSessionResponse : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            if (ProcessParameters[0] == "1")
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("SessionDisconnected1"), true);
                App.SaveInJournal($"Session has been disconnected due to another session connection");
            }
            else
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("SessionDisconnected2"), true);
                App.SaveInJournal($"Session Disconnected for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                UserDialogs.Instance.HideLoading();
            }
            // Navigation to the home page happens in both branches.
            App.NavigateToHomePage(false);
        }
    }
}
