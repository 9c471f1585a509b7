// Stand-in for Xamarin.Essentials.Connectivity: online unless the phone stand-in says otherwise
// with the "Phone.Online" message.
using System;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class Connectivity
    {
        private static readonly object Subscriber = new object();
        private static bool online = true;

        static Connectivity()
        {
            MessagingCenter.Subscribe<object, bool>(Subscriber, "Phone.Online", (sender, value) =>
            {
                if (value == online)
                    return;
                online = value;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(NetworkAccess));
            });
        }

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static NetworkAccess NetworkAccess
        {
            // Gives only Internet or None, never Local, ConstrainedInternet or Unknown.
            get { return online ? NetworkAccess.Internet : NetworkAccess.None; }
        }
    }
}
