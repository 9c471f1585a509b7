using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyneTro.Converters
{
    public class IndexToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or non-numeric input leaves index at 0, so that row counts as even.
            int.TryParse(value?.ToString(), out int index);
            // Odd rows get a faint translucent grey and even rows none, giving alternating
            // stripes.
            return index % 2 == 0 ? Color.Transparent : Color.FromRgba(128, 128, 128, 40);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
