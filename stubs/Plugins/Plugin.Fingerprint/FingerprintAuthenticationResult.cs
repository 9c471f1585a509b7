// Stand-in for Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResult.
namespace Plugin.Fingerprint.Abstractions
{
    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }
    }
}
