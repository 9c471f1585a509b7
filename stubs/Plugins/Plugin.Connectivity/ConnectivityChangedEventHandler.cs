// Stand-in for Plugin.Connectivity.Abstractions.ConnectivityChangedEventHandler.
namespace Plugin.Connectivity.Abstractions
{
    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);
}
