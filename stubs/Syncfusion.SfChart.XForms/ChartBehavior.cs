// Stand-in for Syncfusion.SfChart.XForms.ChartBehavior: an interaction added to a chart.
namespace Syncfusion.SfChart.XForms
{
    public abstract class ChartBehavior
    {
    }
}
