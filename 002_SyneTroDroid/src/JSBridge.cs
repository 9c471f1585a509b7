/*
 * Receives calls from the chart page's JavaScript and dispatches them by action code to the
 * WebChartPage of the HybridWebView it was built for. The renderer is held through a
 * WeakReference, so the bridge does not keep it alive. Between calls, action "2" keeps the
 * previous payload and the fromPeriod flag so it can skip repeated history payloads. Action "11"
 * sets that flag when it switches symbol and resolution.
 */
using System;
using System.Linq;
using Java.Interop;
using Android.Webkit;
using Java.Lang;

using static Android.Webkit.WebView;
using Android.Runtime;
using Android.Views;
using Android.Content;
using Android.Graphics;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;
using SyneTro;

namespace SyneTro.Droid
{
    

    public class JSBridge : Java.Lang.Object
    {
        readonly WeakReference<HybridWebViewRenderer> hybridWebViewRenderer;
        private WebChartPage hPage;
        private bool fromPeriod = false;
        /// <summary>
        /// Payloads are fields joined by "#*#". The first field identifies the series, and the last
        /// field is a "0" or "1" marker.
        /// </summary>
        private string prevData = "";
        private string PrevResolution = "";

        public JSBridge(HybridWebViewRenderer hybridRenderer, HybridWebView hybridwebview)
        {
            hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
            hPage = hybridwebview.WebChartPage;
        }

        /// <summary>
        /// The two attributes expose this method to page script as jsBridge.invokeAction. The
        /// returned string goes back to the JavaScript caller.
        /// </summary>
        [JavascriptInterface]
        [Export("invokeAction")]
        public string InvokeAction(string action, string data, string resolution)
        {
            try
            {
                var result = "";
                switch (action)
                {
                    case "1":
                        result = hPage.SetPIP(data);
                        break;

                    case "2":
                        var d = data.Split("#*#");
                        // A payload is skipped when a previous one exists, no period change has
                        // happened, its first field matches, and its last field is "1". For
                        // example, "EURUSD#*#…#*#1" after "EURUSD#*#…" is only stored, and the
                        // result stays "". Once action 11 sets fromPeriod, this skip stops
                        // applying for this bridge.
                        if (prevData != "" && d != null && d.Length > 0)
                        {
                            var cl = prevData.Split("#*#")[0];
                            if (!fromPeriod)
                            {
                                if (cl == d[0] && d[d.Length - 1] == "1")
                                {
                                    prevData = data;
                                    break;
                                }
                            }
                        }
                        result = hPage.SetChartHistory(data, resolution);

                        // A final field of "0" also saves the chart once the history is applied.
                        if (d[d.Length - 1] == "0")
                        {
                            hPage.SaveChart();
                        }

                        prevData = data;
                        break;

                    case "3":
                        result = hPage.SetSymbolSearchData(data);
                        break;

                    case "4":
                        result = hPage.GetLiveBar();
                        break;

                    case "5":
                        // A non-numeric resolution throws here and ends in the catch, which
                        // returns "".
                        result = hPage.SetSingleBar(data, long.Parse(resolution));
                        break;

                    case "6":
                        result = hPage.SyncOrderPos();
                        break;
                    case "7":
                        hPage.UpdateOrder(data, resolution);
                        break;
                    case "8":
                        hPage.CancelOrder(data);
                        break;
                    case "9":
                        hPage.ClosePosition(data);
                        break;
                    case "10":
                        hPage.NewSLTPOrder(data, resolution);
                        break;
                    case "11":
                        hPage.SaveChart();
                        fromPeriod = true;
                        // Picks the first buffered symbol whose Name equals the payload's first
                        // field, or null if none matches.
                        var symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.Where(Symbol => Symbol.Name == data.Split("#*#")[0]).FirstOrDefault();

                        hPage.SetSymbol(symbol, true);
                        VertexAppManager.Instance.WebChartPage.Init2(resolution);
                        break;
                }

                return result;
            }
            catch (System.Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
                return "";
            }

        }
    }
}
