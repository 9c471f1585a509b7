/*
 * Reports the outcome of a limit order request with a toast and writes a matching journal line
 * tagged with the logged-in username and account ID. Codes -51, -50, -1 and -5 each get their own
 * text. Other negative codes share the generic rejection and put the code in the journal. Every
 * other value is treated as the order number.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// Handles the reply to a limit (entry) order: negative codes are rejections, anything
    /// else is taken as the new order id.
    /// </summary>
    class HandleNewLimitRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            // A first parameter that is not a whole number throws from long.Parse here; this
            // handler has no catch of its own.
            switch (long.Parse(ProcessParameters[0]))
            {

                case -51:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("BadConnection"), true);
                    App.SaveInJournal("Bad Connection for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -50:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("MarketConditionViolated"), true);
                    App.SaveInJournal("Market Condition Violated for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                // Code -1 shows the same toast as the generic negative case below, but its journal
                // line carries no code.
                case -1:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("CannotMakeLimitOrder"), true);
                    App.SaveInJournal("Cannot Make Limit Order for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                case -5:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("TradeIsClose"), true);
                    App.SaveInJournal("Trading is Closed for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                // This guard comes after the constant cases, so it only catches negatives not
                // matched above. For example, -7 journals "Cannot Make Limit Order (code -7) for "
                // followed by the user and account.
                case long code when code < 0:
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("CannotMakeLimitOrder"), true);
                    App.SaveInJournal("Cannot Make Limit Order (code " + code + ") for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;
                // Any code not matched above, including zero, is reported
                // as a placed order with that number.
                default:
                    // The number is echoed as the raw parameter text, not the parsed value, so any
                    // leading zeros in the reply are shown.
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("NewEntryOrder") + " #" + ProcessParameters[0] + " " + LocalizationResourceManager.Current.GetValue("WasPlaced"), false);
                    App.SaveInJournal("New Entry Order #" + ProcessParameters[0] + " was placed for " + VertexAppManager.Instance.LoginViewModel.UserInfo.Username + ": " + VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID);
                    break;


            }

        }
    }
}
