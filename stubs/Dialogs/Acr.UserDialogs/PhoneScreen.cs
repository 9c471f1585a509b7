// Stand-in for Acr.UserDialogs' toasts and loading indicator: sends a line to the phone stand-in's
// screen ("Phone.Show").
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    internal static class PhoneScreen
    {
        private static readonly object Sender = new object();

        public static void Show(string text)
        {
            MessagingCenter.Send<object, string>(Sender, "Phone.Show", text);
        }
    }
}
