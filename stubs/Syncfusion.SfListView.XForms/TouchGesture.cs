// Stand-in for Syncfusion.ListView.XForms.TouchGesture.
namespace Syncfusion.ListView.XForms
{
    public enum TouchGesture
    {
        Tap
    }
}
