// Stand-in for Syncfusion.DataSource.SortDescriptor: sorts a DataSource by a property path.
namespace Syncfusion.DataSource
{
    public class SortDescriptor
    {
        public string PropertyName { get; set; }

        public ListSortDirection Direction { get; set; }
    }
}
