using System;
using System.Globalization;
using Xamarin.Forms;

namespace SyneTro.Helper
{
    public class SelectionBoolToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a true bool picks "Selected"; null or any other value shows "NotSelected".
            return ImageSource.FromFile(value is bool b && b ? "Selected" : "NotSelected");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; converting back throws.
            throw new NotSupportedException();
        }
    }
}
