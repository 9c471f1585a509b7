// Stand-in for Syncfusion.DataSource.ListSortDirection.
namespace Syncfusion.DataSource
{
    public enum ListSortDirection
    {
        Ascending,
        Descending
    }
}
