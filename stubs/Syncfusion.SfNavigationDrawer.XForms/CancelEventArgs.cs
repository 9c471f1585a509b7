// Stand-in for Syncfusion.SfNavigationDrawer.XForms.CancelEventArgs: arguments of a drawer event that can be cancelled.
namespace Syncfusion.SfNavigationDrawer.XForms
{
    public class CancelEventArgs : System.ComponentModel.CancelEventArgs
    {
    }
}
