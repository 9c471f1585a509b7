// Stand-in for Xamarin.Essentials.DeviceIdiom.
namespace Xamarin.Essentials
{
    public readonly struct DeviceIdiom
    {
        private readonly string name;

        private DeviceIdiom(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Only Phone; the real struct also has Tablet, Desktop, TV, Watch and Unknown.
        /// </summary>
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public override string ToString()
        {
            return name ?? string.Empty;
        }
    }
}
