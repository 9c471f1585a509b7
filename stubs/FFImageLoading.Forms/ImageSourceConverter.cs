// Stand-in for FFImageLoading.Forms.ImageSourceConverter: a file name or an address as an image
// source, as Xamarin.Forms reads it.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            return new Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString(value);
        }
    }
}
