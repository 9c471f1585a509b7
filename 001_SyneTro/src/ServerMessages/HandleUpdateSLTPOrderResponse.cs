/*
 * Reports the result of a stop-loss/take-profit order update to the user and to the journal. The
 * first parameter is a result code: the listed negative values select a localized error message,
 * and any other value is taken as the updated order's number. Each branch shows a toast and writes
 * a journal line naming the logged-in user and account.
 */
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    class HandleUpdateSLTPOrderResponse : ServerResult
    {

        public System.Threading.Tasks.Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // long.Parse throws on a non-numeric code, before any message is shown.
            long RECID = long.Parse(ProcessParameters[0]);
            string SERVTYPE = ProcessParameters[1];
            switch (RECID)
            {
                // Each error branch passes true as the second toast argument, while the success
                // branch passes false, false.
                case -51:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("BadConnection"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("BadConnection") + " for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -50:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("MarketConditionViolated"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("MarketConditionViolated") + " for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -5:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("TradingClosed"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("TradingClosed") + " for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -1:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("NotFound"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("NotFound") + " for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -2:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("InvalidAmount") + " for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -4:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("DoneOrCancelled"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("DoneOrCancelled") + " for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -3:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("OrderPended"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("OrderPended") + " for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                // Any code outside the listed ones, including other negative values, is reported
                // as an update. For example, 1234 gives "Order #1234" followed by the localized
                // update text. The journal line here is fixed English rather than a localized
                // string.
                default:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + string.Format(" #{0} ", RECID) + LocalizationResourceManager.Current.GetValue("HasUpdated"), false, false);
                    App.SaveInJournal(string.Format("Order #{0} has been updated for {1}: {2}", RECID, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));

                    break;
            }
        }
    }
}
