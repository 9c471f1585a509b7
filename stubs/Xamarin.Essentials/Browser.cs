// Stand-in for Xamarin.Essentials.Browser: the page opened is recorded on the phone's screen.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchOptions options)
        {
            PhoneScreen.Show("Browser: " + uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            return OpenAsync(uri, new BrowserLaunchOptions { LaunchMode = launchMode });
        }
    }
}
