/*
 * An Application subclass whose OnCreate initializes Firebase push notifications before any
 * activity starts. The IntPtr constructor is what the Android runtime uses to create the managed
 * instance.
 */
using System;
using Android.App;
using Android.Runtime;

namespace SyneTro.Droid
{
    [Application]
    public class MainApplication : global::Android.App.Application
    {
        public MainApplication(IntPtr handle, JniHandleOwnership ownershipTransfer) : base(handle, ownershipTransfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            Plugin.FirebasePushNotification.FirebasePushNotificationManager.Initialize(this, true);
        }
    }
}
