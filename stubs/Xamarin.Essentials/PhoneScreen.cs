// Stand-in for Xamarin.Essentials: sends a line to the phone stand-in's screen ("Phone.Show").
using Xamarin.Forms;

namespace Xamarin.Essentials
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
