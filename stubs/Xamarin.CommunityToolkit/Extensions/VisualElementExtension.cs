// Stand-in for Xamarin.CommunityToolkit.Extensions' snackbar: shown on the phone stand-in's screen
// ("Phone.Show") for its duration; the result tells whether an action was chosen (never, here).
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class VisualElementExtension
    {
        public static async Task<bool> DisplaySnackBarAsync(this VisualElement visualElement, SnackBarOptions snackBarOptions)
        {
            var actions = string.Join(" ", snackBarOptions.Actions.Select(a => "[" + a.Text + "]"));
            MessagingCenter.Send<object, string>(visualElement, "Phone.Show", ("Snackbar: " + snackBarOptions.MessageOptions.Message + " " + actions).TrimEnd());
            await Task.Delay(snackBarOptions.Duration);
            return false;
        }
    }
}
