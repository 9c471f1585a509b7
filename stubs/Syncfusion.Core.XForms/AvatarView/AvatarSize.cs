// Stand-in for Syncfusion.XForms.AvatarView.AvatarSize: the preset sizes of an avatar.
namespace Syncfusion.XForms.AvatarView
{
    public enum AvatarSize
    {
        Medium
    }
}
