// Stand-in for Syncfusion.SfChart.XForms.SplineAreaSeries: a filled curve through the points.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class SplineAreaSeries : XyDataSeries
    {
        public Color StrokeColor { get; set; }
        public double StrokeWidth { get; set; }
        public ChartDataMarker DataMarker { get; set; }
    }
}
