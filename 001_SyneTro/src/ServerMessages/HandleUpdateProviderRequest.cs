/*
 * Overwrites the stored provider matching the first parameter's id with the message's name, email,
 * description, address, mobile and enabled flag ("1" only). The provider must already exist, since
 * a missing one makes the first assignment throw.
 */
using System.Collections.Generic;

namespace SyneTro.ServerMessages
{

    class HandleUpdateProviderRequest : ServerResult
    {

        public System.Threading.Tasks.Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            var provider = VertexAppManager.Instance.DataBuffer.GetProvider(ProcessParameters[0]);
            provider.ProvidertId = long.Parse(ProcessParameters[0]);
            provider.ProvidertName = ProcessParameters[1];
            provider.ProviderDescription = ProcessParameters[3];
            provider.ProviderEmail = ProcessParameters[2];
            provider.ProviderMobile = ProcessParameters[5];
            provider.ProviderAddress = ProcessParameters[4];
            provider.isEnabled = ProcessParameters[6] == "1";
        }
    }
}
