// Stand-in for Syncfusion.XForms.TextInputLayout.ContainerType: the frame drawn around the input.
namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType
    {
        Filled,
        Outlined,
        None
    }
}
