// Stand-in for Syncfusion.SfChart.XForms.CategoryAxis: an axis of the points' x values as categories.
namespace Syncfusion.SfChart.XForms
{
    public class CategoryAxis : ChartAxis
    {
    }
}
