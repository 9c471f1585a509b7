// Stand-in for the Android renderer of the popup layout: there is nothing to register off the device, so Init does nothing.
namespace Syncfusion.XForms.Android.PopupLayout
{
    public class SfPopupLayoutRenderer
    {
        public static void Init()
        {
        }
    }
}
