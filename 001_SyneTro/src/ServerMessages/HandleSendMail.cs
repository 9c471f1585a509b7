/*
 * On a send-mail reply, pops the current page from the app's navigation stack, queued to the main
 * thread because navigation is UI work; the parameters are not read.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleSendMail : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            MainThread.BeginInvokeOnMainThread(() => 
            {
                VertexAppManager.Instance.Navigation.PopAsync();
            });
        }
    }
}
