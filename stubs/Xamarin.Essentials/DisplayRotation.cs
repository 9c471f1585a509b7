// Stand-in for Xamarin.Essentials.DisplayRotation.
namespace Xamarin.Essentials
{
    public enum DisplayRotation
    {
        Unknown,
        Rotation0,
        Rotation90,
        Rotation180,
        Rotation270
    }
}
