// Stand-in for Xamarin.Essentials.DeviceInfo: the values of the stand-in phone.
namespace Xamarin.Essentials
{
    /// <summary>
    /// Every value is fixed, unlike the real class, which reads the device.
    /// </summary>
    public static class DeviceInfo
    {
        public static string Manufacturer
        {
            get { return "Stand-in"; }
        }

        public static string Model
        {
            get { return "Phone stand-in"; }
        }

        public static string Name
        {
            get { return "Phone"; }
        }

        public static string VersionString
        {
            get { return "13"; }
        }

        public static DevicePlatform Platform
        {
            get { return DevicePlatform.Android; }
        }

        public static DeviceIdiom Idiom
        {
            get { return DeviceIdiom.Phone; }
        }

        public static DeviceType DeviceType
        {
            get { return DeviceType.Virtual; }
        }
    }
}
