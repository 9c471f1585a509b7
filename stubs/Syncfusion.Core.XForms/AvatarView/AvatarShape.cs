// Stand-in for Syncfusion.XForms.AvatarView.AvatarShape: the outline of an avatar.
namespace Syncfusion.XForms.AvatarView
{
    public enum AvatarShape
    {
        Circle
    }
}
