// Stand-in for Syncfusion.SfBusyIndicator.XForms.AnimationTypes: the busy animations.
namespace Syncfusion.SfBusyIndicator.XForms
{
    public enum AnimationTypes
    {
        Print
    }
}
