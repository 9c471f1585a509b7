// Stand-in for Xamarin.CommunityToolkit.UI.Views.Options.SnackBarActionOptions.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    public class SnackBarActionOptions
    {
        public string Text { get; set; }

        public Font Font { get; set; } = Font.Default;

        public Color ForegroundColor { get; set; } = Color.Default;
    }
}
