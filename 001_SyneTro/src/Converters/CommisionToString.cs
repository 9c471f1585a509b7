using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyneTro.Converters
{
    public class CommisionToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // Always two decimals: 1234.5 shows as "1,234.50" and 0.005 as "0.01"; text that does
            // not parse is shown unchanged.
            return decimal.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal number) ? number.ToString("#,##0.00", CultureInfo.InvariantCulture) : value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or unparseable input becomes 0 rather than failing the binding.
            return decimal.TryParse(value?.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal number) ? number : 0m;
        }
    }
}
