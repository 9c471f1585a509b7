/*
 * Updates one account in the shared account buffer from the message, selecting it by the id in
 * [1]. It then sets the account type and the demo, locked, liquidated, margin and margin-account
 * fields, with each flag true only for "1". The account must be present, or the first assignment
 * throws.
 */
using System.Collections.Generic;
using System.Linq;
using SyneTro.Views;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class UpdateAccountInfoResponse : ServerResult
    {

        public System.Threading.Tasks.Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            var account =
                VertexAppManager.Instance.DataBuffer.AccountsBuffer.FirstOrDefault(
                    x => x.AccountId == long.Parse(ProcessParameters[1]));

            account.AccountType = long.Parse(ProcessParameters[2]);
            account.IsDemo = (ProcessParameters[3] == "1");
            // The displayed name is refreshed after the type and demo flag are set but before the
            // remaining fields.
            VertexAppManager.Instance.FlyoutPage1Flyout.SetUsername(account);
            if (VertexAppManager.Instance.UsersViewModel != null)
            {
                VertexAppManager.Instance.UsersViewModel.SetUsername(account);
            }
            account.isLocked = (ProcessParameters[4] == "1");
            account.Liquidated = (ProcessParameters[5] == "1");
            account.Margin = long.Parse(ProcessParameters[6]);
            account.MarginAccount = (ProcessParameters[8] == "1");
        }
    }
}
