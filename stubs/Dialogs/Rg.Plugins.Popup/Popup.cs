// Stand-in for Rg.Plugins.Popup.Popup's Android set-up call: PopupNavigation needs no set-up.
namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(object context)
        {
        }
    }
}
