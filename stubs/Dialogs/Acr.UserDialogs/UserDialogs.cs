// Stand-in for Acr.UserDialogs.UserDialogs: the dialogs of the app's main page.
namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new FormsUserDialogs();

        public static void Init(object activity)
        {
        }
    }
}
