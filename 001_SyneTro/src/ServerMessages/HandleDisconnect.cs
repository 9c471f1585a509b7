/*
 * Answers a disconnect message by sending the app back to its home page; the parameters are
 * ignored.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    class HandleDisconnect : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            App.NavigateToHomePage();
        }
    }
}
