/*
 * Drops every cached account that belongs to a deleted client, identified by parameter 0. If the
 * selected account was among them, the handler either logs the user out or reports the next
 * available account. A user left without any account whose id is positive is logged out and sent
 * to the home page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    class DeleteClientResponse : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            bool SelectedDeleted = false;
            // The loop runs over a ToList copy, so removing accounts from AccountsBuffer inside it
            // does not disturb the enumeration.
            VertexAppManager.Instance.DataBuffer.AccountsBuffer.ToList().ForEach(account =>
            {
                if (long.Parse(ProcessParameters[0]) == account.ClientId) 
                {
                    if (VertexAppManager.Instance.DataBuffer.CurrentAccount.AccountId == account.AccountId)
                    {
                        SelectedDeleted = true;
                    }
                    VertexAppManager.Instance.DataBuffer.AccountsBuffer.Remove(account);
                }
            });
            // Runs once, after every account of the client has been removed.
            if (SelectedDeleted)
            {
                // The replacement is simply the first remaining account with a positive id. This
                // code only names it in the toast and the journal; it does not assign it as the
                // current account.
                Responses.Account accountlogininfo = VertexAppManager.Instance.DataBuffer.AccountsBuffer.FirstOrDefault(x => x.AccountId > 0);
                if (accountlogininfo == null)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("LogOutClientDel"), true);
                    App.SaveInJournal($"Logging out..., Client Deleted for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                    VertexAppManager.Instance.ClientService.Logout();
                    App.NavigateToHomePage(false);
                }
                else
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("SelectedAccDel") + accountlogininfo.AccountId + "selected", true);
                    App.SaveInJournal($"Selected Account Deleted , account #{accountlogininfo.AccountId} selected for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }
            }
        }
    }
}
