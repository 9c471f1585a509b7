// Stand-in for Syncfusion.SfDataGrid.XForms.ColumnSizer: how columns share the grid's width.
namespace Syncfusion.SfDataGrid.XForms
{
    public enum ColumnSizer
    {
        None,
        Star
    }
}
