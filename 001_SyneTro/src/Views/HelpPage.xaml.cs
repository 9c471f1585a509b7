 /*
  * Shows a fixed help web address in a web view, covers each page load with a loading indicator,
  * and returns to the previous page when tapped.
  */
 using Acr.UserDialogs;
 using System;
 using VFXConnections;
 using Xamarin.Forms;
 
 namespace SyneTro.Views
 {
     public partial class HelpPage : ContentPage
     {
         public HelpPage(string domain)
         {
             InitializeComponent();
             WebView.Source = "https://docs.example/knowledgebase/mobile-trader-help-index/";
         }
 
         private void webOnNavigating(object sender, WebNavigatingEventArgs e)
         {
             // Each navigation start shows the indicator; the matching hide comes from
             // webOnEndNavigating when that navigation completes.
             UserDialogs.Instance.ShowLoading("");
         }
 
         private void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
         {
             UserDialogs.Instance.HideLoading();
         }
 
         private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
         {
             // Pops from the app's main page stack, not this page's own.
             Application.Current.MainPage.Navigation.PopAsync();
         }
     }
 }
