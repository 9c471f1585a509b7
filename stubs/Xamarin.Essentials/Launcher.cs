// Stand-in for Xamarin.Essentials.Launcher: the address opened is recorded on the phone's screen.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            PhoneScreen.Show("Launcher: " + uri);
            return Task.CompletedTask;
        }
    }
}
