// Stand-in for Syncfusion.SfNumericTextBox.XForms.FocusEventArgs: a numeric box got or lost focus.
using Xamarin.Forms;

namespace Syncfusion.SfNumericTextBox.XForms
{
    public class FocusEventArgs : Xamarin.Forms.FocusEventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) : base(visualElement, isFocused)
        {
        }
    }
}
