// Stand-in for Syncfusion.ListView.XForms.AutoFitMode.
namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode
    {
        None,
        Height,
        DynamicHeight
    }
}
