// Stand-in for Plugin.FirebasePushNotification.FirebasePushNotificationTokenEventHandler.
namespace Plugin.FirebasePushNotification
{
    public delegate void FirebasePushNotificationTokenEventHandler(object source, FirebasePushNotificationTokenEventArgs e);
}
