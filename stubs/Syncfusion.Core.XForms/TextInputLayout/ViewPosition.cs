// Stand-in for Syncfusion.XForms.TextInputLayout.ViewPosition: where a leading view sits.
namespace Syncfusion.XForms.TextInputLayout
{
    public enum ViewPosition
    {
        Inside
    }
}
