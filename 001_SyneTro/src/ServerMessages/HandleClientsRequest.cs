using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// The reply to a clients request: rows in the account row layout. A row whose client and
    /// account ids are not buffered yet is added; buffered entries keep their state.
    /// </summary>
    class HandleClientsRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            var Accounts = VertexAppManager.Instance.DataBuffer.AccountsBuffer;
            foreach (string row in ProcessParameters.Where(x => x.Contains("R,@")))
            {
                Account client = HandleAccountsRequest.ParseAccount(row);
                if (!Accounts.Any(x => x.ClientId == client.ClientId && x.AccountId == client.AccountId))
                    Accounts.Add(client);
            }
        }
    }
}
