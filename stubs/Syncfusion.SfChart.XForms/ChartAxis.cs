// Stand-in for Syncfusion.SfChart.XForms.ChartAxis: the settings of a chart axis.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public abstract class ChartAxis : Element
    {
        public bool ShowMajorGridLines { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public double FontSize { get; set; }
        public EdgeLabelsDrawingMode EdgeLabelsDrawingMode { get; set; }
    }
}
