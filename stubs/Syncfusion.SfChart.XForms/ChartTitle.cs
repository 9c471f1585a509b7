// Stand-in for Syncfusion.SfChart.XForms.ChartTitle: the chart's title text.
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public class ChartTitle : Label
    {
    }
}
