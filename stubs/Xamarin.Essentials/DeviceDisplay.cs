// Stand-in for Xamarin.Essentials.DeviceDisplay: the stand-in phone's screen, upright.
namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        private static bool keepScreenOn;

        public static DisplayInfo MainDisplayInfo
        {
            // Fixed values, unlike the real class, which reads the device.
            get { return new DisplayInfo(1080, 2340, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0); }
        }

        public static bool KeepScreenOn
        {
            get
            {
                return keepScreenOn;
            }
            set
            {
                if (value != keepScreenOn)
                    PhoneScreen.Show(value ? "Screen: kept on" : "Screen: may turn off");
                keepScreenOn = value;
            }
        }
    }
}
