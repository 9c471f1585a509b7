// Stand-in for Syncfusion.SfDataGrid.XForms.Columns: the columns of a grid.
using System.Collections.ObjectModel;

namespace Syncfusion.SfDataGrid.XForms
{
    public class Columns : ObservableCollection<GridColumn>
    {
    }
}
