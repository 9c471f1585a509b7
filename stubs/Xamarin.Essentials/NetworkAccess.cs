// Stand-in for Xamarin.Essentials.NetworkAccess.
namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None = 1,
        Internet = 4
    }
}
