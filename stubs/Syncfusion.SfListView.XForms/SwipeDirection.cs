// Stand-in for Syncfusion.ListView.XForms.SwipeDirection.
namespace Syncfusion.ListView.XForms
{
    public enum SwipeDirection
    {
        Left,
        Right
    }
}
