/*
 * Extends the Forms web view client so that a fixed script runs after each page finishes loading.
 * The renderer passes the invokeCSharpAction definition, so that function is defined again after
 * every navigation.
 */
using Android.Webkit;
using Java.Interop;
using Xamarin.Forms.Platform.Android;
using static Android.Webkit.WebView;

namespace SyneTro.Droid
{
    public class JavascriptWebViewClient : FormsWebViewClient
    {
        string _javascript;

        public JavascriptWebViewClient(HybridWebViewRenderer renderer, string javascript) : base(renderer)
        {
            _javascript = javascript;
        }

        public override void OnPageFinished(Android.Webkit.WebView view, string url)
        {
            base.OnPageFinished(view, url);
            view.EvaluateJavascript(_javascript, null);
        }
    }

}
