using Xamarin.Forms;

namespace SyneTro.CustomControls
{
    /// <summary>
    /// Adds no behaviour to TimePicker, giving renderers a distinct type to target.
    /// </summary>
    public class BorderlessTimePicker : TimePicker
    {
        public BorderlessTimePicker()
        {

        }
    }
}
