/*
 * Does the same as HandleSendMail, through Device.BeginInvokeOnMainThread: it pops the top page on
 * the main thread and ignores the parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleSendMailRequest : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            Device.BeginInvokeOnMainThread(() => VertexAppManager.Instance.Navigation.PopAsync());
        }
    }
}
