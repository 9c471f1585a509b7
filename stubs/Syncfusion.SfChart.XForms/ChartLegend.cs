// Stand-in for Syncfusion.SfChart.XForms.ChartLegend: the chart shows one legend item per pie point or per other series.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartLegend
    {
        public Thickness Margin { get; set; }
        public LegendPlacement DockPosition { get; set; }
        public ChartLegendOverflowMode OverflowMode { get; set; }
        public DataTemplate ItemTemplate { get; set; }
    }
}
