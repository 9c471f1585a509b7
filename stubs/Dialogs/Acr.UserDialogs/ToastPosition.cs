// Stand-in for Acr.UserDialogs.ToastPosition.
namespace Acr.UserDialogs
{
    public enum ToastPosition
    {
        Bottom,
        Top
    }
}
