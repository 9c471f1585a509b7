// Stand-in for Plugin.FirebasePushNotification's implementation: the device token is made the first
// time someone listens for it, kept in a file of the app's data folder and announced then by
// OnTokenRefresh; a "Phone.Push" message {title, body} from the phone stand-in is shown as a
// notification and arrives with "title" and "body" data.
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Plugin.FirebasePushNotification
{
    internal sealed class PhonePushNotification : IFirebasePushNotification
    {
        private readonly object gate = new object();
        private FirebasePushNotificationTokenEventHandler tokenRefresh;

        public PhonePushNotification()
        {
            MessagingCenter.Subscribe<object, string[]>(this, "Phone.Push", (sender, message) =>
            {
                PhoneScreen.Show("Notification: " + string.Join(": ", message));
                OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(new Dictionary<string, object>
                {
                    { "title", message.Length > 0 ? message[0] : string.Empty },
                    { "body", message.Length > 1 ? message[1] : string.Empty }
                }));
            });
        }

        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh
        {
            add
            {
                lock (gate)
                    tokenRefresh += value;
                MakeToken();
            }
            remove
            {
                lock (gate)
                    tokenRefresh -= value;
            }
        }

        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;

        public void ClearAllNotifications()
        {
            PhoneScreen.Show("Notifications: cleared");
        }

        private void MakeToken()
        {
            string token;
            FirebasePushNotificationTokenEventHandler handlers;
            lock (gate)
            {
                var path = Path.Combine(FileSystem.AppDataDirectory, "push-token.txt");
                if (File.Exists(path))
                    return;
                token = Guid.NewGuid().ToString("N");
                File.WriteAllText(path, token);
                handlers = tokenRefresh;
            }
            handlers?.Invoke(this, new FirebasePushNotificationTokenEventArgs(token));
        }
    }
}
