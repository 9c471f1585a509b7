/*
 * Accepts this message and takes no action: DoAction has an empty body and DoActionAsync returns
 * null.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    class HandleDisconnected : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
        }
    }
}
