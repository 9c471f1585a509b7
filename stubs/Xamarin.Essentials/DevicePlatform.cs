// Stand-in for Xamarin.Essentials.DevicePlatform.
namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform
    {
        private readonly string name;

        private DevicePlatform(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Only Android; the real struct also has iOS, UWP and others.
        /// </summary>
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString()
        {
            return name ?? string.Empty;
        }
    }
}
