// Stand-in for Syncfusion.SfNumericUpDown.XForms.ValueChangeMode: when typed text becomes Value.
namespace Syncfusion.SfNumericUpDown.XForms
{
    public enum ValueChangeMode
    {
        OnLostFocus,
        OnKeyFocus
    }
}
