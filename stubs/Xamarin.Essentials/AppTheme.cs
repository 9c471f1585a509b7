// Stand-in for Xamarin.Essentials.AppTheme.
namespace Xamarin.Essentials
{
    public enum AppTheme
    {
        Unspecified,
        Light,
        Dark
    }
}
