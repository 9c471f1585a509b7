// Stand-in for Syncfusion.SfChart.XForms.ChartSeriesCollection: the series of a chart.
using System.Collections.ObjectModel;

namespace Syncfusion.SfChart.XForms
{
    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }
}
