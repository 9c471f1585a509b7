// Stand-in for Syncfusion.SfChart.XForms.BarSeries: a bar per point.
namespace Syncfusion.SfChart.XForms
{
    public class BarSeries : XyDataSeries
    {
    }
}
