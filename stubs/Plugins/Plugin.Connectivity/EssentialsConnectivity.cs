// Stand-in for Plugin.Connectivity's implementation: passes on Xamarin.Essentials' connectivity
// changes (which come from the phone stand-in).
using Plugin.Connectivity.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Connectivity
{
    internal sealed class EssentialsConnectivity : IConnectivity
    {
        public EssentialsConnectivity()
        {
            Xamarin.Essentials.Connectivity.ConnectivityChanged += (sender, e) =>
                ConnectivityChanged?.Invoke(this, new Abstractions.ConnectivityChangedEventArgs { IsConnected = e.NetworkAccess == NetworkAccess.Internet });
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}
