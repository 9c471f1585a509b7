/*
 * Subclasses the Xamarin.Forms DatePicker, adding no behavior or state of its own.
 */
using Xamarin.Forms;

namespace SyneTro.CustomControls
{
    public class BorderlessDatePicker : DatePicker
    {
        public BorderlessDatePicker()
        {

        }
    }
}
