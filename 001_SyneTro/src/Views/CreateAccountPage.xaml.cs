/*
 * Shows the given URL in a web view, covering each page load with a loading overlay and going back
 * a page when tapped.
 */
using System;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SyneTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateAccountPage : ContentPage
    {
        public CreateAccountPage(string URL)
        {
            InitializeComponent();
            // Assigning a string works through Xamarin.Forms' implicit conversion to a URL web
            // view source.
            WebView.Source = URL;
        }
        private void webOnNavigating(object sender, WebNavigatingEventArgs e)
        {
            // The overlay stays up until webOnEndNavigating hides it after the load finishes.
            UserDialogs.Instance.ShowLoading("");
        }
        private void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
        {
            UserDialogs.Instance.HideLoading();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Pops the app's main page navigation stack rather than this page's own, without
            // awaiting the returned task.
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
