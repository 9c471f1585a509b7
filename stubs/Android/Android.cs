// Stand-in for the Mono.Android members that 002_SyneTroDroid calls: activities and their lifecycle,
// Bundle, Intent, Build.VERSION, Window, Color and the attributes. The phone stand-in (stubs/Phone)
// plays Android: it creates the application and the launcher activity and drives their lifecycle.
using System;
using System.Collections.Generic;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose() { Dispose(true); }

        protected virtual void Dispose(bool disposing) { }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute(string name) { Name = name; }

        public string Name { get; }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void PutString(string key, string value) { values[key] = value; }

        public string GetString(string key) { return values.TryGetValue(key, out var v) ? v : null; }
    }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, Q = 29, R = 30 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// SdkInt is settable here and starts at R, unlike Android, where it is read-only and
            /// reports the device's API level.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.R;
        }
    }

    public static class Environment
    {
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
    }
}

namespace Android.Hardware.Lights
{
    // Only imported by the app; a type makes the namespace exist.
    static class LightsNamespace { }
}

namespace Android.Widget
{
    static class WidgetNamespace { }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
    }

    public class Intent : Java.Lang.Object
    {
        public Intent() { Extras = new Android.OS.Bundle(); }

        public Android.OS.Bundle Extras { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800
    }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b) : this(r, g, b, 255) { }

        public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public override string ToString() { return $"#{A:X2}{R:X2}{G:X2}{B:X2}"; }
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { TranslucentStatus = 0x4000000, DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

    [Flags]
    public enum StatusBarVisibility { Visible = 0, LightStatusBar = 0x2000 }

    public class View : Java.Lang.Object
    {
        public StatusBarVisibility SystemUiVisibility { get; set; }
    }

    /// <summary>The activity's window: its flags and status bar as the app set them.</summary>
    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public Android.Graphics.Color StatusBarColor { get; private set; }
        public View DecorView { get; } = new View();

        public void AddFlags(WindowManagerFlags flags) { Flags |= flags; }

        public void ClearFlags(WindowManagerFlags flags) { Flags &= ~flags; }

        public void SetStatusBarColor(Android.Graphics.Color color) { StatusBarColor = color; }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    public class Application : Android.Content.Context
    {
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        public virtual void OnCreate() { }
    }

    /// <summary>An activity with the lifecycle Android drives: created, started, resumed, paused, stopped.</summary>
    public class Activity : Android.Content.Context
    {
        public Android.Content.Intent Intent { get; set; } = new Android.Content.Intent();
        public Android.Views.Window Window { get; } = new Android.Views.Window();

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults) { }

        public virtual void OnBackPressed() { }

        /// <summary>Runs the lifecycle calls that Android makes when it launches the activity.</summary>
        public void PerformLaunch(Android.OS.Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            OnStart();
            OnResume();
        }

        /// <summary>The user goes to the home screen: the activity is paused and stopped, and stays.</summary>
        public void PerformHome() { OnPause(); OnStop(); }

        /// <summary>The user opens the app again: the stopped activity starts and resumes.</summary>
        public void PerformOpen() { OnStart(); OnResume(); }

        public void PerformStop() { OnPause(); OnStop(); OnDestroy(); }
    }
}

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute { }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    /// <summary>
    /// A web view without a browser engine: it keeps the page address, the objects that the page's
    /// script may call, and every script that the app evaluates in it, for the phone to show.
    /// </summary>
    public class WebView : Android.Views.View
    {
        readonly Dictionary<string, Java.Lang.Object> interfaces = new Dictionary<string, Java.Lang.Object>();
        WebViewClient client;

        public WebView(Android.Content.Context context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public List<string> EvaluatedScripts { get; } = new List<string>();
        public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces => interfaces;

        public event EventHandler<string> ScriptEvaluated;

        public void SetWebViewClient(WebViewClient client) { this.client = client; }

        public void AddJavascriptInterface(Java.Lang.Object obj, string name) { interfaces[name] = obj; }

        public void RemoveJavascriptInterface(string name) { interfaces.Remove(name); }

        public void LoadUrl(string url)
        {
            // This stub fetches nothing and calls OnPageFinished at once on the caller's thread,
            // unlike Android, which loads the page asynchronously and calls OnPageFinished later.
            Url = url;
            client?.OnPageFinished(this, url);
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            // The script never runs here and resultCallback is never called, unlike Android, which
            // runs the script in the page and passes its result to the callback.
            EvaluatedScripts.Add(script);
            ScriptEvaluated?.Invoke(this, script);
        }
    }
}
