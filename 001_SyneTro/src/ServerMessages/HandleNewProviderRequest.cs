/*
 * Builds a provider record from seven message parameters in fixed order: id, name, description,
 * email, mobile, address and enabled flag. It then appends the record to the shared providers
 * buffer on the calling thread, with no check for an existing id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Models.Responses;

namespace SyneTro.ServerMessages
{
    class HandleNewProviderRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            Provider NewProvider = new Provider();
            NewProvider.ProvidertId = long.Parse(ProcessParameters[0]);
            NewProvider.ProvidertName = ProcessParameters[1];
            NewProvider.ProviderDescription = ProcessParameters[2];
            NewProvider.ProviderEmail = ProcessParameters[3];
            NewProvider.ProviderMobile = ProcessParameters[4];
            NewProvider.ProviderAddress = ProcessParameters[5];
            // Only the exact text "1" enables the provider; "0", "true" or an empty string all
            // leave it disabled.
            NewProvider.isEnabled = ProcessParameters[6] == "1";
            VertexAppManager.Instance.DataBuffer.ProvidersBuffer.Add(NewProvider);
        }
    }
}
