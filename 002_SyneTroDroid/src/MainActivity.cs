/*
 * Starts the app as its launcher activity. It fixes the culture to en-US, initializes the Xamarin
 * and plugin libraries, handles any push-notification intent, loads the shared App, and colors the
 * status bar. The static mac field gives other code access to the running instance. Permission
 * results are forwarded to Xamarin.Essentials before the base handler runs.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Android.Graphics;
using Plugin.FirebasePushNotification;
using Syncfusion.XForms.Android.PopupLayout;

namespace SyneTro.Droid
{
    /// <summary>
    /// Because these configuration changes are listed, rotation, resizing and UI-mode changes are
    /// handled by the running activity and do not rerun OnCreate.
    /// </summary>
    [Activity(Label = "VFX Trader", Icon = "@mipmap/ic_launcher", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public static MainActivity mac;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Setting the default culture before any other setup makes threads that inherit the
            // defaults format numbers and dates as en-US, whatever the device locale.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo("en-US");
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("en-US");
            base.OnCreate(savedInstanceState);
            mac = this;

            Acr.UserDialogs.UserDialogs.Init(this);
            // Essentials must be initialized before CurrentActivity is used, which includes the
            // fingerprint resolver below.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            Rg.Plugins.Popup.Popup.Init(this);
            FFImageLoading.Forms.Platform.CachedImageRenderer.InitImageViewHandler();

            // Passes the launch intent to the push plugin so a notification that opened the app
            // gets processed.
            FirebasePushNotificationManager.ProcessIntent(this, Intent, true);
            SfPopupLayoutRenderer.Init();
            SfPopupLayoutRenderer.Init();
            Plugin.Fingerprint.CrossFingerprint.SetCurrentActivityResolver(() => Xamarin.Essentials.Platform.CurrentActivity);
            LoadApplication(new App());
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                this.Window.SetStatusBarColor(new Android.Graphics.Color(32, 56, 123));
            }
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
