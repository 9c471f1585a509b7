// Stand-in for Syncfusion.SfNavigationDrawer.XForms.SfNavigationDrawer: a view holding the page's content and a side drawer.
using Xamarin.Forms;

namespace Syncfusion.SfNavigationDrawer.XForms
{
    public class SfNavigationDrawer : ContentView
    {
    }
}
