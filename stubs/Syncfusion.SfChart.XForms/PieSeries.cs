// Stand-in for Syncfusion.SfChart.XForms.PieSeries: a pie, one slice (and legend item) per point.
namespace Syncfusion.SfChart.XForms
{
    public class PieSeries : XyDataSeries
    {
        public bool ExplodeOnTouch { get; set; }
    }
}
