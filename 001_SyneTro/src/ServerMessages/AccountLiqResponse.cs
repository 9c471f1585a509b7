/*
 * Reports that a trading account was liquidated. The account number from the second message
 * parameter goes into a localized toast, and the journal entry records it with the logged-in
 * user's name and account ID.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    internal class AccountLiqResponse : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            App.ToastMSG(LocalizationResourceManager.Current.GetValue("Account") + " #" + ProcessParameters[1] + " " +
                LocalizationResourceManager.Current.GetValue("BeenLiquidated"), true);

            App.SaveInJournal($"Account #{ProcessParameters[1]} has been Liquidated for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
        }
    }
}
