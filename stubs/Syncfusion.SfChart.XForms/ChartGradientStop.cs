// Stand-in for Syncfusion.SfChart.XForms.ChartGradientStop: a colour at an offset of a gradient.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartGradientStop
    {
        public double Offset { get; set; }
        public Color Color { get; set; }
    }
}
