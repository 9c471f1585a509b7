// Stand-in for Syncfusion.XForms.AvatarView.ContentType: what an avatar shows.
namespace Syncfusion.XForms.AvatarView
{
    public enum ContentType
    {
        Initials
    }
}
