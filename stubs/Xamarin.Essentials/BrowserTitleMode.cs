// Stand-in for Xamarin.Essentials.BrowserTitleMode.
namespace Xamarin.Essentials
{
    public enum BrowserTitleMode
    {
        Default,
        Show,
        Hide
    }
}
