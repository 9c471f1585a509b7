// Stand-in for Syncfusion.SfChart.XForms.CandleSeries: a candle per point from its open, high, low and close values.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class CandleSeries : ChartSeries
    {
        public string HighValuePath { get; set; }
        public string LowValuePath { get; set; }
        public string OpenValuePath { get; set; }
        public string CloseValuePath { get; set; }
        public Color BearFillColor { get; set; }
        public Color BullFillColor { get; set; }
        public double CandleWidth { get; set; }
        public double Spacing { get; set; }
    }
}
