// Stand-in for Syncfusion.SfDataGrid.XForms.GridNumericColumn: a column of numbers, shown with two decimals.
using System;

namespace Syncfusion.SfDataGrid.XForms
{
    public class GridNumericColumn : GridColumn
    {
        internal override string Format(object value)
        {
            return value is IConvertible && double.TryParse(Convert.ToString(value), out double number) ? number.ToString("N2") : base.Format(value);
        }
    }
}
