/*
 * Declares a Xamarin.Forms page whose constructor only builds the layout defined in its compiled
 * XAML.
 */
using SyneTro.Helper;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SyneTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Bootstrap : ContentPage
    {
        public Bootstrap()
        {
            InitializeComponent();
        }
    }
}
