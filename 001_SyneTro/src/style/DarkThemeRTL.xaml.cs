/*
 * Loads a resource dictionary declared in XAML, with its markup compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.style
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DarkThemeRTL : ResourceDictionary
	{
		public DarkThemeRTL ()
		{
			// Fills the dictionary with the resources declared in its XAML.
			InitializeComponent ();
		}
	}
}
