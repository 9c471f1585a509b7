/*
 * Removes the mail named by field 2 from the mail buffer and refreshes the mail list when that
 * page is open.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleDeleteMailRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // The lookup runs inside the main-thread callback too, so it sees the buffer as it
            // stands when the callback runs.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                Mail selectedMail = VertexAppManager.Instance.DataBuffer.GetMail(ProcessParameters[2]);
                VertexAppManager.Instance.DataBuffer.MailsBuffers.Remove(selectedMail);

                if (VertexAppManager.Instance.MailPage != null)
                {
                    VertexAppManager.Instance.MailPage.DataSource.Refresh();
                }
            });
        }


    }
}
