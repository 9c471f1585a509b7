// Stand-in for Syncfusion.SfDataGrid.XForms.GridTextColumn: a column of text.
namespace Syncfusion.SfDataGrid.XForms
{
    public class GridTextColumn : GridColumn
    {
    }
}
