// Stand-in for Syncfusion.SfChart.XForms.ChartDataMarker: markers and labels on a series' points.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartDataMarker
    {
        public Color MarkerBorderColor { get; set; }
        public double MarkerBorderWidth { get; set; }
        public Color MarkerColor { get; set; }
        public double MarkerHeight { get; set; }
        public double MarkerWidth { get; set; }
        public bool ShowLabel { get; set; }
        public bool ShowMarker { get; set; }
        public DataMarkerLabelStyle LabelStyle { get; set; }
    }
}
