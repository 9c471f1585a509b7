/*
 * Defines a StackLayout subclass that adds no members or behavior.
 */
using Xamarin.Forms;

namespace SyneTro.CustomControls
{
    public class KeyboardView : StackLayout
    {
        public KeyboardView() { }
    }
}
