using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyneTro.Converters
{
    public class DataMarkerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only IFormattable values get "#,##0.##" (1234.567 → "1,234.57"); other values show
            // their ToString, and null stays null.
            return value is IFormattable number ? number.ToString("#,##0.##", CultureInfo.InvariantCulture) : value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported; a two-way binding here would throw.
            throw new NotSupportedException();
        }
    }
}
