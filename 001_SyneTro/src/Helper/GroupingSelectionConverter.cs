using System;
using System.Globalization;
using System.Linq;
using Syncfusion.DataSource;
using SyneTro.Responses;
using Xamarin.Forms;

namespace SyneTro.Helper
{
    /// <summary>
    /// Group header image: Selected when every symbol of the group is ticked, Intermediate when
    /// some are, NotSelected when none are.
    /// </summary>
    public class GroupingSelectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var symbols = (value as GroupResult)?.Items?.OfType<MWSymbol>().ToList();
            if (symbols == null || symbols.Count == 0 || !symbols.Any(s => s.TempIsDisplay))
            {
                return ImageSource.FromFile("NotSelected");
            }
            return ImageSource.FromFile(symbols.All(s => s.TempIsDisplay) ? "Selected" : "Intermediate");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
