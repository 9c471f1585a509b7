// Stand-in for Syncfusion.SfDataGrid.XForms.GridModel: maps the grid's row indexes (0: header) to records.
using System.Collections.Generic;

namespace Syncfusion.SfDataGrid.XForms
{
    public class GridModel
    {
        internal List<object> Records { get; set; } = new List<object>();

        public object GetRecordAtRowIndex(int rowIndex)
        {
            return rowIndex >= 1 && rowIndex <= Records.Count ? Records[rowIndex - 1] : null;
        }
    }
}
