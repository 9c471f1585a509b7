using Syncfusion.SfNumericUpDown.XForms;

namespace SyneTro.CustomControls
{
    /// <summary>
    /// Adds no behaviour to SfNumericUpDown, giving renderers a distinct type to target.
    /// </summary>
    public class CustomNumericUpDown : SfNumericUpDown
    {
    }
}
