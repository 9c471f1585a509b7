// Stand-in for Syncfusion.ListView.XForms.ScrollState.
namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// Two states only; Syncfusion's enum also has Fling and Programmatic.
    /// </summary>
    public enum ScrollState
    {
        Idle,
        Dragging
    }
}
