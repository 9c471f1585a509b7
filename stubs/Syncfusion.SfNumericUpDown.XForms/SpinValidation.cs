// Stand-in for Syncfusion.SfNumericUpDown.XForms.SpinValidation: whether a step is checked against the limits.
namespace Syncfusion.SfNumericUpDown.XForms
{
    public enum SpinValidation
    {
        Default,
        None
    }
}
