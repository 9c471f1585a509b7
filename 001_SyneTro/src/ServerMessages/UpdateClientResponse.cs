/*
 * Copies client details from the message onto every account in the shared buffer whose ClientId
 * equals the first parameter. It then refreshes the displayed names for those accounts. For the
 * logged-in client's accounts, it also updates the app-wide read-only flag.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SyneTro.ServerMessages
{
    class UpdateClientResponse : ServerResult
    {
        public System.Threading.Tasks.Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {


            VertexAppManager.Instance.DataBuffer.AccountsBuffer.ForEach(account =>
            {
                // An empty id matches no account. A non-empty one is parsed again for each account
                // and throws if it is not numeric.
                if (ProcessParameters[0] != "" && long.Parse(ProcessParameters[0]) == account.ClientId)
                {
                    account.name = ProcessParameters[3];
                    // Index 2 feeds both parentId and SecondName, and index 3 feeds both name and
                    // ThirdName.
                    account.parentId = ProcessParameters[2];

                    account.FirstName = ProcessParameters[1];
                    account.SecondName = ProcessParameters[2];
                    account.ThirdName = ProcessParameters[3];
                    account.LastName = ProcessParameters[4];
                    account.Email = ProcessParameters[12];
                    account.username = ProcessParameters[5];
                    // Read-only is set only when field 15 is exactly "1".
                    account.ReadOnly = ProcessParameters[15] == "1";

                    if (account.ClientId == VertexAppManager.Instance.ClientService.LoginClientID)
                    {
                        VertexAppManager.Instance.DataBuffer.ReadOnly = account.ReadOnly;
                    }

                    VertexAppManager.Instance.FlyoutPage1Flyout.SetUsername(account);
                    if (VertexAppManager.Instance.UsersViewModel != null)
                    {
                        VertexAppManager.Instance.UsersViewModel.SetUsername(account);
                    }
                }
            });
        }
    }
}
