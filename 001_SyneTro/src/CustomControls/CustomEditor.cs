using Xamarin.Forms;

namespace SyneTro.CustomControls
{
    /// <summary>
    /// Adds no behaviour to Editor, giving renderers a distinct type to target.
    /// </summary>
    public class CustomEditor : Editor
    {
    }
}
