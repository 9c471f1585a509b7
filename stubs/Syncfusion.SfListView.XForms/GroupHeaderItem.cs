// Stand-in for Syncfusion.ListView.XForms.GroupHeaderItem: a group header row of an SfListView (BindingContext: its GroupResult).
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class GroupHeaderItem : ContentView
    {
    }
}
