using Xamarin.Forms;

namespace SyneTro.CustomControls
{
    /// <summary>
    /// Adds no behaviour to Entry, giving renderers a distinct type to target.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}
