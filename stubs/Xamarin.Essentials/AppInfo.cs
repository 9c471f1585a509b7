// Stand-in for Xamarin.Essentials.AppInfo: the stand-in phone's app is version 1.0; the theme is
// the one the phone's system asks for.
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string VersionString
        {
            get { return "1.0"; }
        }

        public static AppTheme RequestedTheme
        {
            get { return (AppTheme)(int)Device.PlatformServices.RequestedTheme; }
        }
    }
}
