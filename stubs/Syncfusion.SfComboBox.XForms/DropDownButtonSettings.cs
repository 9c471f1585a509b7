// Stand-in for Syncfusion.XForms.ComboBox.DropDownButtonSettings: the look of a combo box's drop-down button.
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public class DropDownButtonSettings
    {
        public Color FontColor { get; set; }

        public string FontIcon { get; set; }
    }
}
