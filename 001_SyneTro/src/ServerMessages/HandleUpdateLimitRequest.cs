/*
 * Reports the server's answer to a limit-order update. Each answer produces a toast and a journal
 * line carrying the user name and account id. Field 0 is either the order number or a negative
 * code. The codes -51, -50, -5, -1 and -2 each have their own localized message. Any other
 * negative code falls to the generic CannotMakeLimitOrder text, with the code added to the journal
 * line. Zero and positive values count as a successful update of that order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    class HandleUpdateLimitRequest : ServerResult, IServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // long.Parse throws on a missing or non-numeric field, and the exception leaves this
            // method.
            var OrderNumber = long.Parse(ProcessParameters[0]);
            var OrderReason = ProcessParameters[1];

            switch (OrderNumber)
            {
                case -51:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("BadConnection"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("BadConnection") + String.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                case -50:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("MarketConditionViolated"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("MarketConditionViolated") + String.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                case -5:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("TradingClosed"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("TradingClosed") + String.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                case -1:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("CannotMakeLimitOrder"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("CannotMakeLimitOrder") + String.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                case -2:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("DeleteOrDone"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("DeleteOrDone") + String.Format(" for {0}: {1}", VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                // Catches negatives without their own case: -7 shows CannotMakeLimitOrder and
                // journals " (code -7)". It must stay below the specific cases, because cases are
                // tried in order and an earlier guarded case would take them.
                case long code when code < 0:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("CannotMakeLimitOrder"), true);
                    App.SaveInJournal(LocalizationResourceManager.Current.GetValue("CannotMakeLimitOrder") + String.Format(" (code {0}) for {1}: {2}", code, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;
                // Any other number is reported as a successful update of that order.

                default:
                    // The toast is built from the localized "Order" and "HasUpdated" texts around
                    // " #n ". The journal line is a fixed English sentence.
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("Order") + String.Format(" #{0} ",OrderNumber) + LocalizationResourceManager.Current.GetValue("HasUpdated"));
                    App.SaveInJournal(String.Format("Order #{0} has been updated for {1}: {2}", OrderNumber, VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                    break;

            }
            return;
          
        }
    }
}
