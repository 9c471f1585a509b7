// Stand-in for Syncfusion.ListView.XForms.SelectionMode.
namespace Syncfusion.ListView.XForms
{
    public enum SelectionMode
    {
        None,
        Single,
        SingleDeselect,
        Multiple
    }
}
