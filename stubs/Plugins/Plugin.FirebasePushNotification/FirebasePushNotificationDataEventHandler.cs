// Stand-in for Plugin.FirebasePushNotification.FirebasePushNotificationDataEventHandler.
namespace Plugin.FirebasePushNotification
{
    public delegate void FirebasePushNotificationDataEventHandler(object source, FirebasePushNotificationDataEventArgs e);
}
