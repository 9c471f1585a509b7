// Stand-in for Syncfusion.SfChart.XForms.ChartTooltipBehavior: tooltips on touched points (nothing is drawn here).
namespace Syncfusion.SfChart.XForms
{
    public class ChartTooltipBehavior : ChartBehavior
    {
    }
}
