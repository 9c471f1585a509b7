// Stand-in for Syncfusion.SfNumericUpDown.XForms.SpinButtonAlignment: where the up and down buttons sit.
namespace Syncfusion.SfNumericUpDown.XForms
{
    public enum SpinButtonAlignment
    {
        Right,
        Left,
        Both
    }
}
