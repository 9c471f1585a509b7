/*
 * Shows one mail's HTML content in a web view, styled for the current light or dark theme and the
 * platform, with back, delete and reply actions. The constructor binds the page to the mail,
 * subscribes to its MailLoaded event, shows a loading dialog and then asks the mail to load its
 * details. The handler adds a style block to the HTML, hands it to the web view and hides the
 * dialog. Subscribing before calling LoadMailDetails means a load that raises the event at once
 * still reaches the handler.
 */
using System;
using SyneTro.Responses;
using Xamarin.Forms;

using Acr.UserDialogs;
using Xamarin.CommunityToolkit.Extensions;

namespace SyneTro.Views
{
    public partial class MailDetailsPage : ContentPage
    {
        Mail mail;
        public MailDetailsPage(Mail mail)
        {
            this.mail = mail;
            InitializeComponent();
            BindingContext = Mail;
            mail.MailLoaded += MailLoaded;
            UserDialogs.Instance.ShowLoading("");
            Mail.LoadMailDetails();
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Back pops through the application's main page navigation, while delete and reply go
            // through VertexAppManager's navigation.
            Application.Current.MainPage.Navigation.PopAsync();
        }
        void MailLoaded(object sender, EventArgs e)
        {
            try
            {
                HtmlWebViewSource htmlWebViewSource = new HtmlWebViewSource();
                // Stays empty on any platform other than iOS or Android, so the web view then gets
                // an empty page.
                string s = "";
                if (Application.Current.UserAppTheme == OSAppTheme.Dark)
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            // Replace matches "<HEAD>" exactly and case-sensitively, so content
                            // with a lowercase "<head>" or no head tag is shown without the
                            // injected style.
                            s = this.mail.MailContent.Replace(
                            "<HEAD>",
                            "<HEAD><style>body{background-color:#1F1B24;font-size: 40px;color: #FFFFFF} p{color: #FFFFFF;font-size: 50px;}</style>");
                            break;
                        case Device.Android:
                            s = this.mail.MailContent.Replace(
                            "<HEAD>",
                            "<HEAD><style>body{background-color:#1F1B24;font-size: 15px;color: #FFFFFF} p{color: #FFFFFF;font-size: 20px;}</style>");
                            break;
                    }
                }
                else
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.iOS:
                            s = this.mail.MailContent.Replace(
                            "<HEAD>",
                            "<HEAD><style>body{background-color:#FFFFFF;font-size: 40px;color: #000000} p{color: #000000;font-size: 50px;}</style>");
                            break;
                        case Device.Android:
                            s = this.mail.MailContent.Replace(
                            "<HEAD>",
                            "<HEAD><style>body{background-color:#FFFFFF;font-size: 15px;} p{color: #000000;font-size: 20px;}</style>");
                            break;
                    }
                }
                htmlWebViewSource.Html = s;
                WebView.Source = htmlWebViewSource;
                WebView.Reload();
            }
            catch (Exception)
            {

            }
            // Runs after the try/catch, so the loading dialog closes even when building the page
            // throws and the exception is swallowed.
            UserDialogs.Instance.HideLoading();
        }
        public Mail Mail { get => mail; }

        private async void deleteButton_Clicked(object sender, EventArgs e)
        {
            VertexAppManager.Instance.ClientService.DeleteMail(Mail.ID.ToString());
            // The page is popped as soon as the DeleteMail call returns.
            await VertexAppManager.Instance.Navigation.PopAsync();
        }

        private async void replyButton_Clicked(object sender, EventArgs e)
        {
            // Opens a reply addressed to the sender with the subject prefixed, so "Hello" becomes
            // "RE: Hello".
            await VertexAppManager.Instance.Navigation.PushAsync(new SendMailPage(Mail.SenderName, "RE: " + Mail.Subject));

        }
    }
}
