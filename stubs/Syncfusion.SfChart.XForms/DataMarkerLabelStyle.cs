// Stand-in for Syncfusion.SfChart.XForms.DataMarkerLabelStyle: the look of data marker labels.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class DataMarkerLabelStyle
    {
        public Color BackgroundColor { get; set; }
        public string LabelFormat { get; set; }
        public double OffsetY { get; set; }
    }
}
