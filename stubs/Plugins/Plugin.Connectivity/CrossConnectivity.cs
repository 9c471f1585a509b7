// Stand-in for Plugin.Connectivity.CrossConnectivity: connectivity as Xamarin.Essentials reports it.
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new EssentialsConnectivity();
    }
}
