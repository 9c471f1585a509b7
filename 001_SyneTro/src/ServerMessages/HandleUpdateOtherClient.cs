/*
 * When field 0 equals this login's client id, sets the buffer's ReadOnly flag from field 3.
 * Messages for any other client leave ReadOnly unchanged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace SyneTro.ServerMessages
{
    class HandleUpdateOtherClient : ServerResult, IServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // The ids are compared as strings, so "007" does not match client id 7.
            if(ProcessParameters[0] == VertexAppManager.Instance.ClientService.LoginClientID.ToString())
            {
                // Only "1" turns read-only on; any other value turns it off.
                VertexAppManager.Instance.DataBuffer.ReadOnly = ProcessParameters[3] == "1" ? true : false;
            }

            VertexAppManager.Instance.DataBuffer.AccountsBuffer.ForEach(account =>
            {
            });
        }
    }
}
