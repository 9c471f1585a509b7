/*
 * Sets the frozen state of one open position from a server message carrying a broker ID, account
 * number, ticket and flag. The message is dropped when it targets an account other than the
 * current one or a ticket with no open position. Any flag other than "1" unfreezes the position.
 */
using SyneTro.Responses;
using SyneTro.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    class HandleFreezOpenPosition : ServerResult
    {
        List<AccountHistory> HistoryRows;
        public string[] Params { get; private set; }

        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            string brokerid = ProcessParameters[0];
            long Account = long.Parse(ProcessParameters[1]);
            string ticket = ProcessParameters[2];
            string freeze = ProcessParameters[3];
            if (Account != VertexAppManager.Instance.DataBuffer.CurrentAccount.AccountId)
            {
                return;
            }
            SyneTro.Responses.OpenPosition position = VertexAppManager.Instance.DataBuffer.GetOpenPosition(ticket);

            if (position == null)
            {
                return;
            }
            position.IsFreezed = (freeze == "1");
        }
    }
}
