// Stand-in for Syncfusion.SfChart.XForms.ChartLegendOverflowMode.
namespace Syncfusion.SfChart.XForms
{
    public enum ChartLegendOverflowMode
    {
        Wrap,
        Scroll
    }
}
