// Stand-in for Syncfusion.ListView.XForms.Control.VisualContainer: the layout that holds an SfListView's rows
// (the stand-in list is its own container).
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms.Control
{
    public class VisualContainer : StackLayout
    {
    }
}
