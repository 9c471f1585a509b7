/*
 * Code-behind for a build-time-compiled XAML resource dictionary, filled when constructed.
 */
using Xamarin.Forms.Xaml;

namespace SyneTro.style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightThemeRTL : Xamarin.Forms.ResourceDictionary
    {
        public LightThemeRTL()
        {
            // Loads the entries declared in the paired XAML into this dictionary.
            InitializeComponent();
        }
    }
}
