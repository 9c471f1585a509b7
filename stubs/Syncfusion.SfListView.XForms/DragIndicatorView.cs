// Stand-in for Syncfusion.ListView.XForms.DragIndicatorView: the handle in a row that starts a drag of that row.
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class DragIndicatorView : ContentView
    {
        public SfListView ListView { get; set; }
    }
}
