/*
 * Renders the shared HybridWebView as an Android WebView that loads a local charting page and
 * gives its script a JSBridge object. When an element attaches, a client is installed that defines
 * invokeCSharpAction after each page load, so page script can call into C# through jsBridge. Data
 * flows back through a MessagingCenter "callback" message from WebChartPage, which is passed to
 * setChartData on the main thread.
 */
using System;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using static Android.Webkit.WebView;

[assembly: Xamarin.Forms.ExportRenderer(typeof(SyneTro.HybridWebView), typeof(SyneTro.Droid.HybridWebViewRenderer))]

namespace SyneTro.Droid
{
    public class HybridWebViewRenderer : WebViewRenderer
    {
        /// <summary>
        /// The function forwards to the object registered as "jsBridge", so that name must match
        /// the one given to AddJavascriptInterface.
        /// </summary>
        const string JavascriptFunction = @"function invokeCSharpAction(action, data, resolution){return jsBridge.invokeAction(action, data, resolution);}";
        Context _context;
        Android.Webkit.WebView webView;

        public HybridWebViewRenderer(Context context) : base(context)
        {
            _context = context;

            // This subscription lasts until Dispose. The argument is inserted into the script text
            // unquoted, so it must already be valid JavaScript.
            Xamarin.Forms.MessagingCenter.Subscribe<WebChartPage, string>(this, "callback", (send, arg) =>
            {
                _ = Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
                {
                    Element.EvaluateJavaScriptAsync("setChartData(7, " + arg + ")");
                });
            });
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.Settings.AllowUniversalAccessFromFileURLs = true;
            }

            if (e.OldElement != null)
            {
                // Detaches the bridge so the old element no longer receives calls.
                Control.RemoveJavascriptInterface("jsBridge");

                var hybridWebView = (HybridWebView)Element;
                hybridWebView.Cleanup();
            }

            if (e.NewElement != null)
            {
                Control.SetWebViewClient(new JavascriptWebViewClient(this, $"javascript: {JavascriptFunction}"));
                Control.AddJavascriptInterface(new JSBridge(this, (HybridWebView)e.NewElement), "jsBridge");
                Control.LoadUrl($"file:///android_asset/Content/charting_library/" + ((HybridWebView)Element).Uri);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Xamarin.Forms.MessagingCenter.Unsubscribe<WebChartPage, string>(this, "callback");
                var hybridWebView = (HybridWebView)Element;
                hybridWebView.Cleanup();
            }

            base.Dispose(disposing);
        }
    }
}
