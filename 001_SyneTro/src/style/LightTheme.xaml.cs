/*
 * Resource dictionary that loads its paired, precompiled XAML resources when constructed.
 */
using SyneTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            // Adds the resources declared in the XAML; without this call the dictionary stays
            // empty.
            InitializeComponent();
        }
    }
}
