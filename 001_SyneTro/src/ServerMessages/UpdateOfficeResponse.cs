/*
 * Accepts the office-update message and does nothing with it: DoAction has an empty body and
 * DoActionAsync returns null.
 */
using System.Collections.Generic;

namespace SyneTro.ServerMessages
{
    class UpdateOfficeResponse : ServerResult
    {
        public System.Threading.Tasks.Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
        }
    }
}
