// Stand-in for Syncfusion.XForms.AvatarView.InitialsType: how many initials an avatar shows.
namespace Syncfusion.XForms.AvatarView
{
    public enum InitialsType
    {
        SingleCharacter,
        DoubleCharacter
    }
}
