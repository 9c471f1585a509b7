using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    class GetPrivsResponse : ServerResult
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
