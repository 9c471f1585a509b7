// Stand-in for Plugin.Fingerprint's implementation: the phone has a sensor; a request is shown on
// the phone stand-in's screen and waits for its "Phone.Finger" answer (true: the finger matched).
// A cancelled request is not authenticated.
using System.Threading;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Forms;

namespace Plugin.Fingerprint
{
    internal sealed class PhoneFingerprint : IFingerprint
    {
        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
        {
            return Task.FromResult(true);
        }

        public async Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancelToken = default)
        {
            var answer = new TaskCompletionSource<bool>();
            MessagingCenter.Subscribe<object, bool>(answer, "Phone.Finger", (sender, matched) => answer.TrySetResult(matched));
            try
            {
                PhoneScreen.Show("Fingerprint: " + authRequestConfig.Title + ": " + authRequestConfig.Reason);
                using (cancelToken.Register(() => answer.TrySetResult(false)))
                {
                    return new FingerprintAuthenticationResult { Authenticated = await answer.Task };
                }
            }
            finally
            {
                MessagingCenter.Unsubscribe<object, bool>(answer, "Phone.Finger");
            }
        }
    }
}
