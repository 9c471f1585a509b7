// Stand-in for Syncfusion.SfNumericUpDown.XForms.FocusEventArgs: a numeric up-down got or lost focus. It derives
// from the numeric text box's, so handlers written for either kind take the up-down's Focused/Unfocused.
using Xamarin.Forms;

namespace Syncfusion.SfNumericUpDown.XForms
{
    public class FocusEventArgs : SfNumericTextBox.XForms.FocusEventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) : base(visualElement, isFocused)
        {
        }
    }
}
