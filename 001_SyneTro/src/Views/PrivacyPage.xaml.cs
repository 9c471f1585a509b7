/*
 * Shows a fixed privacy policy page in a WebView, covers it with a loading indicator while each
 * navigation runs, and goes back to the previous page on a tap.
 */
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPage : ContentPage
    {
        public PrivacyPage(string domain)
        {
            InitializeComponent();
            WebView.Source = "https://policy-vendor.example/en/privacy-and-data-protection-policy-for-mobile/";
        }

        private void webOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // Hidden again by webOnEndNavigating, so the indicator spans each load from start to
            // finish.
            UserDialogs.Instance.ShowLoading("");
        }
        private void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            UserDialogs.Instance.HideLoading();
        }

        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Pops from the app's main page navigation stack rather than this page's own, and the
            // returned task is not awaited.
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
