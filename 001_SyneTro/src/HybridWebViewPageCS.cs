/*
 * Builds a page showing a HybridWebView on index.html, with 40 units of top padding; its callback
 * pops up an alert greeting the received data.
 */
using Xamarin.Forms;

namespace SyneTro
{
    public class HybridWebViewPageCS : ContentPage
    {
        public HybridWebViewPageCS ()
        {
            var hybridWebView = new HybridWebView {
                Uri = "index.html"
            };
            hybridWebView.RegisterAction(data => DisplayAlert("Alert", "Hello " + data, "OK"));
           
            Padding = new Thickness(0, 40, 0, 0);
           
            Content = hybridWebView;
        }
    }
}
