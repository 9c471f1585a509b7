// Stand-in for Syncfusion.SfChart.XForms.ChartSelectionEventArgs: which series and point were selected (-1: none).
using System;

namespace Syncfusion.SfChart.XForms
{
    public class ChartSelectionEventArgs : EventArgs
    {
        internal ChartSelectionEventArgs(ChartSeries series, int index)
        {
            SelectedSeries = series;
            SelectedDataPointIndex = index;
        }

        public ChartSeries SelectedSeries { get; }
        public int SelectedDataPointIndex { get; }
    }
}
