/*
 * Handles the resend-OTP reply without reading its parameters or changing any state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleResendOTPRequest : ServerResult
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
