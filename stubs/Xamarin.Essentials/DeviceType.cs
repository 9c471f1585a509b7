// Stand-in for Xamarin.Essentials.DeviceType.
namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Unknown,
        Physical,
        Virtual
    }
}
