// Stand-in for Syncfusion.XForms.BadgeView.SfBadgeView: the app declares this namespace in XAML and uses none of its members.
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    public class SfBadgeView : ContentView
    {
    }
}
