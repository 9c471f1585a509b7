// Stand-in for Syncfusion.ListView.XForms.ListViewItem: an item row of an SfListView (BindingContext: its item).
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class ListViewItem : ContentView
    {
    }
}
