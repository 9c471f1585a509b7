/*
 * Removes the provider named by field 0 from ProvidersBuffer, with both the lookup and the removal
 * on the calling thread.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Models.Responses;

namespace SyneTro.ServerMessages
{
    class HandleDeleteProviderRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            Provider Selectedprovider = VertexAppManager.Instance.DataBuffer.GetProvider(ProcessParameters[0]);
            VertexAppManager.Instance.DataBuffer.ProvidersBuffer.Remove(Selectedprovider);
        }
    }
}
