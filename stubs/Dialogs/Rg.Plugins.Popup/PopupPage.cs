// Stand-in for Rg.Plugins.Popup.Pages.PopupPage: a page shown above the others by PopupNavigation.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
