// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init installs Xamarin.Forms' platform services (a UI
// thread with its dispatcher, real timers, device info, system resources) as the Android platform does;
// FormsAppCompatActivity hosts the application; WebViewRenderer and FormsWebViewClient back the chart's web
// view. Nothing is drawn: the phone stand-in (stubs/Phone) prints the pages, and Screen keeps what it shows
// (open alerts, action sheets and prompts, renderers of the elements on screen).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Android.OS
{
    /// <summary>The main (UI) thread: one thread that runs posted work in order.</summary>
    public sealed class Looper : SynchronizationContext
    {
        static readonly Lazy<Looper> main = new Lazy<Looper>(() => new Looper());
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;

        Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static Looper MainLooper => main.Value;

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) { queue.Add((d, state)); }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrentThread)
                d(state);
            else
                Run(() => { d(state); return true; });
        }

        public void Post(Action action) { Post(_ => action(), null); }

        /// <summary>Runs the function on the main thread and waits for it, and for the task it returns.</summary>
        public T Run<T>(Func<T> function)
        {
            if (IsCurrentThread)
                return function();
            var done = new TaskCompletionSource<T>();
            Post(() =>
            {
                try { done.SetResult(function()); }
                catch (Exception ex) { done.SetException(ex); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
            {
                // Work that throws is only reported here and the loop goes on; on Android an
                // unhandled exception on the main thread ends the app.
                try { callback(state); }
                catch (Exception ex) { Xamarin.Forms.MessagingCenter.Send<object, string>(this, "Phone.Show", "unhandled: " + ex); }
            }
        }
    }
}

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static Android.Content.Context Context { get; private set; }

        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
                return;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            Screen.Listen();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    class AndroidPlatformServices : IPlatformServices
    {
        static readonly Dictionary<NamedSize, double> sizes = new Dictionary<NamedSize, double>
        {
            { NamedSize.Default, 14 }, { NamedSize.Micro, 10 }, { NamedSize.Small, 12 }, { NamedSize.Medium, 16 },
            { NamedSize.Large, 20 }, { NamedSize.Body, 14 }, { NamedSize.Caption, 12 }, { NamedSize.Header, 20 },
            { NamedSize.Subtitle, 16 }, { NamedSize.Title, 24 }
        };
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !global::Android.OS.Looper.MainLooper.IsCurrentThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here; Android reports Dark when the device's night mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) { global::Android.OS.Looper.MainLooper.Post(action); }

        public Ticker CreateTicker() { return new AndroidTicker(); }

        public Assembly[] GetAssemblies() { return AppDomain.CurrentDomain.GetAssemblies(); }

        public string GetHash(string input) { return GetMD5Hash(input); }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) { return sizes[size]; }

        public Color GetNamedColor(string name) { return Color.Default; }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) { return http.GetStreamAsync(uri); }

        public IIsolatedStorageFile GetUserStoreForApplication() { return new AppStorage(); }

        /// <summary>
        /// Only announces the link here; Android opens it with a view intent in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) { MessagingCenter.Send<object, string>(this, "Phone.Show", "open " + uri); }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback())
                    timer.Dispose();
                else
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Only announces the quit here; Android finishes the activity.
        /// </summary>
        public void QuitApplication() { MessagingCenter.Send<object, string>(this, "Phone.Show", "quit"); }

        /// <summary>Text takes 7 units a character and 18 a line; other views take 40 by 40.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? (view as Editor)?.Text;
            if (text == null)
                return new SizeRequest(new Size(40, 40));
            double width = Math.Max(7 * text.Length, 20);
            double lines = 1;
            if (!double.IsInfinity(widthConstraint) && widthConstraint > 0 && width > widthConstraint)
            {
                lines = Math.Ceiling(width / widthConstraint);
                width = widthConstraint;
            }
            return new SizeRequest(new Size(width, 18 * lines + 8));
        }
    }

    class AndroidTicker : Ticker
    {
        Timer timer;

        protected override void EnableTimer()
        {
            timer = new Timer(_ => global::Android.OS.Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed sizes of one phone here; Android reads them from the device's display metrics.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 2340);

        public override Size ScaledScreenSize => new Size(360, 780);

        public override double ScalingFactor => 3;
    }

    class AndroidSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            foreach (var (key, size) in new[] { (Device.Styles.TitleStyleKey, 24.0), (Device.Styles.SubtitleStyleKey, 16.0),
                (Device.Styles.BodyStyleKey, 14.0), (Device.Styles.CaptionStyleKey, 12.0),
                (Device.Styles.ListItemTextStyleKey, 16.0), (Device.Styles.ListItemDetailTextStyleKey, 14.0) })
            {
                var style = new Style(typeof(Label));
                style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = size });
                resources[key] = style;
            }
            return resources;
        }
    }

    /// <summary>Application.Properties, kept in a folder under the app's data folder.</summary>
    class AppStorage : IIsolatedStorageFile
    {
        static string Root => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IsolatedStorage");

        static string Full(string path) { return Path.Combine(Root, path); }

        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }

        public Task<bool> GetDirectoryExistsAsync(string path) { return Task.FromResult(Directory.Exists(Full(path))); }

        public Task<bool> GetFileExistsAsync(string path) { return Task.FromResult(File.Exists(Full(path))); }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) { return Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path)))); }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) { return OpenFileAsync(path, mode, access, FileShare.None); }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    /// <summary>
    /// What the phone's screen shows besides the page: the open alerts, action sheets and prompts (each
    /// answered through its SetResult), and the renderers made for the elements on the visible pages.
    /// Refresh, run on the main thread, sends Appearing and Disappearing as pages come and go and makes
    /// or disposes renderers, as Android's platform does when it draws.
    /// </summary>
    public static class Screen
    {
        static readonly List<Page> visible = new List<Page>();
        static readonly Dictionary<Element, IDisposable> renderers = new Dictionary<Element, IDisposable>();
        static bool listening;

        public static List<object> Dialogs { get; } = new List<object>();

        public static bool IsBusy { get; private set; }

        public static IReadOnlyDictionary<Element, IDisposable> Renderers => renderers;

        public static IReadOnlyList<Page> VisiblePages => visible;

        internal static void Listen()
        {
            if (listening)
                return;
            listening = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(Dialogs, Page.AlertSignalName, (page, args) => Open(args, args.Result.Task));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Dialogs, Page.ActionSheetSignalName, (page, args) => Open(args, args.Result.Task));
            MessagingCenter.Subscribe<Page, PromptArguments>(Dialogs, Page.PromptSignalName, (page, args) => Open(args, args.Result.Task));
            MessagingCenter.Subscribe<Page, bool>(Dialogs, Page.BusySetSignalName, (page, busy) => IsBusy = busy);
        }

        static void Open(object dialog, Task answered)
        {
            lock (Dialogs)
                Dialogs.Add(dialog);
            answered.ContinueWith(_ => { lock (Dialogs) Dialogs.Remove(dialog); });
        }

        public static void Refresh()
        {
            var app = Application.Current;
            var now = new List<Page>();
            var root = app?.MainPage;
            if (root != null)
                AddVisible(root.Navigation.ModalStack.LastOrDefault() ?? root, now);
            foreach (var page in now)
                page.IsPlatformEnabled = true;
            foreach (var page in visible.Except(now).ToList())
                page.SendDisappearing();
            foreach (var page in now.Except(visible).ToList())
                page.SendAppearing();
            visible.Clear();
            visible.AddRange(now);

            var elements = new HashSet<Element>();
            foreach (var page in now)
                Collect(page, elements);
            foreach (var gone in renderers.Keys.Where(e => !elements.Contains(e)).ToList())
            {
                renderers[gone].Dispose();
                renderers.Remove(gone);
            }
            foreach (var element in elements.Where(e => !renderers.ContainsKey(e)))
            {
                var type = Registrar.Registered.GetHandlerType(element.GetType());
                if (type == null || !typeof(IRenderer).IsAssignableFrom(type))
                    continue;
                var renderer = (IRenderer)Activator.CreateInstance(type, Forms.Context);
                renderers[element] = renderer;
                renderer.SetElement(element);
            }
        }

        static void AddVisible(Page page, List<Page> pages)
        {
            pages.Add(page);
            switch (page)
            {
                case FlyoutPage flyout:
                    if (flyout.Flyout != null)
                        AddVisible(flyout.Flyout, pages);
                    if (flyout.Detail != null)
                        AddVisible(flyout.Detail, pages);
                    break;
                case NavigationPage navigation:
                    if (navigation.CurrentPage != null)
                        AddVisible(navigation.CurrentPage, pages);
                    break;
                case TabbedPage tabs:
                    if (tabs.CurrentPage != null)
                        AddVisible(tabs.CurrentPage, pages);
                    break;
                case CarouselPage carousel:
                    if (carousel.CurrentPage != null)
                        AddVisible(carousel.CurrentPage, pages);
                    break;
            }
        }

        static void Collect(Element element, HashSet<Element> elements)
        {
            elements.Add(element);
            if (element is Page && !(element is ContentPage))
                return;
            foreach (var child in ((IElementController)element).LogicalChildren)
                Collect(child, elements);
        }
    }

    interface IRenderer : IDisposable
    {
        void SetElement(Element element);
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    /// <summary>The chart's web view renderer base: Control is the web view that holds the page's script objects.</summary>
    public class WebViewRenderer : IRenderer
    {
        public WebViewRenderer(global::Android.Content.Context context) { Context = context; }

        protected global::Android.Content.Context Context { get; }

        public Xamarin.Forms.WebView Element { get; private set; }

        public global::Android.Webkit.WebView Control { get; private set; }

        void IRenderer.SetElement(Element element)
        {
            var old = Element;
            if (old != null)
                ((IWebViewController)old).EvaluateJavaScriptRequested -= Evaluate;
            Element = (Xamarin.Forms.WebView)element;
            if (Element != null)
                ((IWebViewController)Element).EvaluateJavaScriptRequested += Evaluate;
            OnElementChanged(new ElementChangedEventArgs<Xamarin.Forms.WebView>(old, Element));
        }

        Task<string> Evaluate(string script)
        {
            Control?.EvaluateJavascript(script, null);
            // The answer is always an empty string here; Android's renderer returns the script's
            // result from the web view's callback.
            return Task.FromResult("");
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            if (Control == null && e.NewElement != null)
                Control = new global::Android.Webkit.WebView(Context);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                ((IWebViewController)Element).EvaluateJavaScriptRequested -= Evaluate;
        }
    }

    public class FormsWebViewClient : global::Android.Webkit.WebViewClient
    {
        public FormsWebViewClient(WebViewRenderer renderer) { Renderer = renderer; }

        protected WebViewRenderer Renderer { get; }

        public override void OnPageFinished(global::Android.Webkit.WebView view, string url)
        {
            if (Renderer.Element != null)
                ((IWebViewController)Renderer.Element).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, Renderer.Element.Source, url, WebNavigationResult.Success));
        }
    }

    /// <summary>Hosts a Xamarin.Forms application in an activity and passes the activity's lifecycle on to it.</summary>
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started, paused;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            if (Application.Current != application)
                Application.SetCurrentApplication(application);
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
            {
                Screen.Refresh();
                return true;
            });
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (started || application == null)
                return;
            started = true;
            application.SendStart();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (paused)
                application?.SendResume();
            paused = false;
            // As on Android, the resumed activity's window shows the main page at once: Appearing comes within the launch.
            Screen.Refresh();
        }

        protected override void OnPause()
        {
            paused = true;
            application?.SendSleep();
            base.OnPause();
        }

        public override void OnBackPressed()
        {
            var root = application?.MainPage;
            var top = root?.Navigation.ModalStack.LastOrDefault();
            if (top != null)
            {
                if (!top.SendBackButtonPressed())
                    root.Navigation.PopModalAsync();
                return;
            }
            root?.SendBackButtonPressed();
        }
    }
}

namespace Xamarin.Essentials
{
    /// <summary>Xamarin.Essentials' Android entry points: the current activity.</summary>
    public static class Platform
    {
        public static global::Android.App.Activity CurrentActivity { get; private set; }

        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) { CurrentActivity = activity; }

        /// <summary>
        /// Does nothing here; Xamarin.Essentials completes the waiting permission requests with
        /// these results.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }

    public static class AndroidColorExtensions
    {
        public static global::Android.Graphics.Color ToPlatformColor(this System.Drawing.Color color)
        {
            return new global::Android.Graphics.Color(color.R, color.G, color.B, color.A);
        }
    }
}
