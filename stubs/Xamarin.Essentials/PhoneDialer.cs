// Stand-in for Xamarin.Essentials.PhoneDialer: the number dialled is recorded on the phone's screen.
namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            PhoneScreen.Show("Dialer: " + number);
        }
    }
}
