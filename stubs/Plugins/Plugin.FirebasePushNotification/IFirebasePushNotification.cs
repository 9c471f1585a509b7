// Stand-in for Plugin.FirebasePushNotification.IFirebasePushNotification.
namespace Plugin.FirebasePushNotification
{
    public interface IFirebasePushNotification
    {
        event FirebasePushNotificationTokenEventHandler OnTokenRefresh;

        event FirebasePushNotificationDataEventHandler OnNotificationReceived;

        void ClearAllNotifications();
    }
}
