// Stand-in for Plugin.Fingerprint.CrossFingerprint: the phone stand-in's fingerprint sensor.
using System;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new PhoneFingerprint();

        public static void SetCurrentActivityResolver(Func<object> resolver)
        {
        }
    }
}
