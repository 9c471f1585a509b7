/*
 * Handles the notice that the client was transferred. It shows a localized toast, writes a journal
 * entry for the current user and account, and then navigates to the home page with false, without
 * reading the message parameters.
 */
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    class TransferClientResponse : ServerResult
    {
        public System.Threading.Tasks.Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            App.ToastMSG(LocalizationResourceManager.Current.GetValue("ClientTransfered"), true);
            App.SaveInJournal("Client Transfered , Disconnecting... for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
            App.NavigateToHomePage(false);
        }
    }
}
