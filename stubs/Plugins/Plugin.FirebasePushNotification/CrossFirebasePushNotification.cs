// Stand-in for Plugin.FirebasePushNotification.CrossFirebasePushNotification: push messages that the
// phone stand-in sends.
namespace Plugin.FirebasePushNotification
{
    public static class CrossFirebasePushNotification
    {
        public static IFirebasePushNotification Current { get; } = new PhonePushNotification();
    }
}
