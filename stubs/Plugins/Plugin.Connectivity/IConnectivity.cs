// Stand-in for Plugin.Connectivity.Abstractions.IConnectivity.
namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}
