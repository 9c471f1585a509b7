// Stand-in for Syncfusion.SfChart.XForms.ChartGradientColor: a gradient between two points.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartGradientColor
    {
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
        public IList<ChartGradientStop> GradientStops { get; } = new List<ChartGradientStop>();
    }
}
