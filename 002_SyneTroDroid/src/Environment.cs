/*
 * Implements the shared IEnvironment service for Android, registered with the Xamarin.Forms
 * DependencyService, and recolors the status bar of whatever activity is current.
 */
using System.Drawing;
using Android.Content;
using Android.Graphics;
using Android.Hardware.Lights;
using Android.OS;
using Android.Views;
using SyneTro.Helper;
using Xamarin.Essentials;
using static Xamarin.Essentials.Platform;

[assembly: Xamarin.Forms.Dependency(typeof(SyneTro.Droid.Environment))]

namespace SyneTro.Droid
{


    public class Environment : IEnvironment
    {
        public void SetStatusBarColor(System.Drawing.Color color, bool darkStatusBarTint)
        {
            // Below API 21, Window.SetStatusBarColor does not exist, so the call does nothing.
            if ((int)Build.VERSION.SdkInt < 21)
                return;

            var window = CurrentActivity.Window;
            // The window only paints the status bar color if it draws system bar backgrounds and
            // the bar is not translucent.
            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            window.SetStatusBarColor(color.ToPlatformColor());

            if ((int)Build.VERSION.SdkInt >= 23)
            {
                var flag = StatusBarVisibility.LightStatusBar;
                // LightStatusBar asks for dark icons. Assigning 0 replaces the whole
                // SystemUiVisibility value, not just this flag.
                window.DecorView.SystemUiVisibility = darkStatusBarTint ? flag : 0;
            }
        }
    }
}
