// Stand-in for Syncfusion.XForms.PopupLayout.AnimationMode: how the popup comes in (nothing is animated here).
namespace Syncfusion.XForms.PopupLayout
{
    public enum AnimationMode
    {
        SlideOnLeft
    }
}
