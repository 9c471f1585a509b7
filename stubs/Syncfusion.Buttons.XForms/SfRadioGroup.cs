// Stand-in for Syncfusion.XForms.Buttons.SfRadioGroup: a stack of radio buttons of which one is checked.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfRadioGroup : StackLayout
    {
    }
}
