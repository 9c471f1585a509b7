/*
 * Fills in the body of a mail already held in the data buffer. Field 1 selects the mail by ID, and
 * field 2 becomes its content, which is set on the main thread. A reply for a mail not in the
 * buffer is ignored.
 */
using SyneTro.Responses;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Helpers;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Acr.UserDialogs;
using SyneTro.Models.Responses;
using SyneTro.Models;
using Newtonsoft.Json;
using System.Net.Http;

namespace SyneTro.ServerMessages
{
    class HandleMailBodyRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            var mail = VertexAppManager.Instance.DataBuffer.GetMail(ProcessParameters[1]);
            if (mail != null)
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    mail.MailContent = ProcessParameters[2];
                });

            }

        }

    }
}
