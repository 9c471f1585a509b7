/*
 * Handles this server reply as a no-op: DoAction has an empty body, and neither member reads the
 * parameter list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    class CreateNewAccountResponse : ServerResult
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
