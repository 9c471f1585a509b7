// Stand-in for Xamarin.Essentials.Vibration: the vibration is recorded on the phone's screen.
using System;

namespace Xamarin.Essentials
{
    public static class Vibration
    {
        public static void Vibrate(TimeSpan duration)
        {
            PhoneScreen.Show("Vibrate: " + (int)duration.TotalMilliseconds + " ms");
        }
    }
}
