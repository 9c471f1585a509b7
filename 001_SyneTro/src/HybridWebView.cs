/*
 * Extends the Xamarin.Forms WebView with a bindable Uri string, a WebChartPage reference and a
 * single string callback slot. A caller registers the callback, clears it with Cleanup and fires
 * it through InvokeAction.
 */
using System;
using System.IO;

using Xamarin.Forms;

namespace SyneTro
{
    public class HybridWebView : WebView
    {
        private Action<string> action;
        /// <summary>
        /// Uri defaults to null and is stored through the bindable property system, so it can be
        /// set by binding as well as directly.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
          propertyName: "Uri",
          returnType: typeof(string),
          declaringType: typeof(HybridWebView),
          defaultValue: default(string));

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }

        WebChartPage webchartpage;
        public WebChartPage WebChartPage
        {
            get { return webchartpage;}
            set { webchartpage = value; }
        }

        /// <summary>
        /// Holds one callback only; a later call replaces the earlier one.
        /// </summary>
        public void RegisterAction(Action <string> callback)
        {
            action = callback;
        }

        public void Cleanup()
        {
            action = null;
        }

        /// <summary>
        /// Does nothing when no callback is registered or when data is null.
        /// </summary>
        public void InvokeAction (string data)
        {
            if (action == null || data == null)
            {
                return;
            }
            action.Invoke (data);
           

        }
    }

}
