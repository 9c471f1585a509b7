// Stand-in for Syncfusion.ListView.XForms.DragAction.
namespace Syncfusion.ListView.XForms
{
    public enum DragAction
    {
        Start,
        Drop
    }
}
