/*
 * Replaces the provider list. ProvidersBuffer is cleared first; then each row, split on "R,@",
 * becomes a Provider built from fields 1 to 7 and is appended in message order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleProviderRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // Because of this clear, an empty message leaves the buffer empty instead of keeping
            // the old providers.
            VertexAppManager.Instance.DataBuffer.ProvidersBuffer.Clear();
            foreach (string processParamete in ProcessParameters)
            {
                var str = processParamete.Split(new string[] { "R,@" }, StringSplitOptions.None);
                // Field 0 is not read, and the provider is enabled only when field 7 is exactly
                // "1".
                SyneTro.Models.Responses.Provider provider = new SyneTro.Models.Responses.Provider()               
                {
                    ProvidertId = long.Parse(str[1]),
                    ProvidertName = str[2],
                    ProviderDescription = str[3],
                    ProviderEmail = str[4],
                    ProviderMobile = str[5],
                    ProviderAddress = str[6],
                    isEnabled = str[7] == "1" ? true : false           
                };
                VertexAppManager.Instance.DataBuffer.ProvidersBuffer.Add(provider);               
            }   
        }
    }
}
