// Stand-in for Syncfusion.SfDataGrid.XForms.QueryRowHeightEventArgs: lets the app set a row's height (row 0 is the header).
using System;

namespace Syncfusion.SfDataGrid.XForms
{
    public class QueryRowHeightEventArgs : EventArgs
    {
        internal QueryRowHeightEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }

        public int RowIndex { get; }
        public double Height { get; set; }
        public bool Handled { get; set; }
    }
}
