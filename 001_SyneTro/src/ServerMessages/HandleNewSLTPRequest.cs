/*
 * Handles the server's reply to a new stop-loss/take-profit (managed order) request by reading the
 * first parameter as a long code. The negative codes -51, -50, -5, -4, -3 and -2 each produce a
 * localized error toast and a journal line that carries the user's name and account ID. Any other
 * value is taken as the id of the managed order that was placed and reported as a success. All the
 * work is in DoAction, and DoActionAsync does none.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// This class handle the response when a new SL and TP request is sent.
    /// </summary>
    internal class HandleNewSLTPRequest : ServerResult
    {
#pragma warning disable RCS1046
        public Task DoActionAsync(List<string> ProcessParameters)
#pragma warning restore RCS1046
        {
            return null;
        }

        public void DoAction (List<string> ProcessParameters)
        {
            // long.Parse throws on an empty or non-numeric value, and nothing here catches it.
            // Index 0 must exist.
            long orderId = long.Parse(ProcessParameters[0]);

            string logoutFlag = ProcessParameters[1];
#pragma warning disable RCS1046
            switch (orderId)
            {
                // Each error case passes true as the second ToastMSG argument. Only the success
                // path in the default case passes false.
                case -51:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("BadConnection"),true,false);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("BadConnection") + string.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                case -50:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("MarketConditionViolated"),true,false);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("MarketConditionViolated") + string.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                case -5:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("TradingClosed"),true,false);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("TradingClosed") + string.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                case -4:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("AllLotsAreManaged"),true,false);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("AllLotsAreManaged") +string.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                case -3:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"),true,false);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("InvalidAmount") + string.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                case -2:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("PositionIsClosed"),true,false);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("PositionIsClosed") + string.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                default:
                    // Any non-listed code, including zero and positive ids, lands here. For
                    // orderId 1234 the toast reads the "ManageOrder" text, then " #1234 ", then
                    // the "HasPlaced" text, and the journal gets "Manage Order #1234 has been
                    // placed for …".
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("ManageOrder") +  string.Format(" #{0} ", orderId) + LocalizationResourceManager.Current.GetValue("HasPlaced"),false,false);
                    App.SaveInJournal(string.Format("Manage Order #{0} has been placed for {1}: {2}",orderId, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
            }
#pragma warning restore RCS1046
        }
    }
}
