// Stand-in for Syncfusion.SfChart.XForms.ChartColorModel: the palette, or the custom gradients, of a chart or series.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    [ContentProperty(nameof(CustomGradientColors))]
    public class ChartColorModel
    {
        public ChartColorPalette Palette { get; set; }
        public IList<ChartGradientColor> CustomGradientColors { get; } = new List<ChartGradientColor>();
    }
}
