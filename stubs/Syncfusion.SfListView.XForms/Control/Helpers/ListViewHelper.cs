// Stand-in for Syncfusion.ListView.XForms.Control.Helpers: reaching an SfListView's row container.
namespace Syncfusion.ListView.XForms.Control.Helpers
{
    public static class ListViewHelper
    {
        public static VisualContainer GetVisualContainer(this SfListView listView)
        {
            return listView;
        }
    }
}
