// Stand-in for Syncfusion.SfNumericUpDown.XForms.ParsingMode: how typed text is read into Value.
namespace Syncfusion.SfNumericUpDown.XForms
{
    public enum ParsingMode
    {
        Double,
        Decimal
    }
}
