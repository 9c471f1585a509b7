// Stand-in for Syncfusion.SfDataGrid.XForms.GridColumn: a column showing one property (MappingName) of each record.
using System;

namespace Syncfusion.SfDataGrid.XForms
{
    public abstract class GridColumn
    {
        public string HeaderText { get; set; }
        public string MappingName { get; set; }
        public double Width { get; set; } = double.NaN;

        internal virtual string Format(object value)
        {
            return Convert.ToString(value);
        }
    }
}
