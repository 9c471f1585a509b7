// Stand-in for Syncfusion.SfChart.XForms.XyDataSeries: a series whose points have an x and a y value.
namespace Syncfusion.SfChart.XForms
{
    public abstract class XyDataSeries : ChartSeries
    {
        public string YBindingPath { get; set; }
    }
}
