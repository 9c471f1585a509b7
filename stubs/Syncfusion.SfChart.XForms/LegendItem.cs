// Part of the chart stand-in: what a legend item's template binds to.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    internal class LegendItem
    {
        public object DataPoint { get; set; }
        public Color IconColor { get; set; }
        public string Label { get; set; }
    }
}
