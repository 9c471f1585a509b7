// Stand-in for Plugin.FirebasePushNotification.FirebasePushNotificationManager's Android calls: the
// stand-in needs no set-up and takes no notification from the launch intent.
namespace Plugin.FirebasePushNotification
{
    public static class FirebasePushNotificationManager
    {
        public static void Initialize(object context, bool resetToken)
        {
        }

        public static void ProcessIntent(object activity, object intent, bool enableDelayedResponse = true)
        {
        }
    }
}
