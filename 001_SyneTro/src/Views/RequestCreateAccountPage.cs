using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.Views
{
    /// <summary>
    /// Live-account request for brokers without a sign-up site: the broker's contacts, with
    /// buttons to mail or call it.
    /// </summary>
    public class RequestCreateAccountPage : ContentPage
    {
        public RequestCreateAccountPage()
        {
            // May be null. The labels then stay blank and both buttons are disabled.
            var server = VertexAppManager.Instance.SelectedServer;
            Title = "Open Live Account";
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            SetDynamicResource(FlowDirectionProperty, "FlowDirction");
            // Disabled when the contact is missing, so the handlers' server.Email and
            // server.PhoneNumber dereferences only run with a server and a value.
            var mail = new Button { Text = "Email " + server?.Email, IsEnabled = !string.IsNullOrEmpty(server?.Email) };
            // A mailto: URI hands off to the device's mail app.
            mail.Clicked += async (s, e) => await Launcher.OpenAsync("mailto:" + server.Email);
            var call = new Button { Text = "Call " + server?.PhoneNumber, IsEnabled = !string.IsNullOrEmpty(server?.PhoneNumber) };
            call.Clicked += (s, e) => PhoneDialer.Open(server.PhoneNumber);
            Content = new StackLayout
            {
                Padding = 10,
                Children =
                {
                    new Label { Text = server?.CompanyName, FontSize = 18, FontAttributes = FontAttributes.Bold },
                    new Label { Text = "To open a live account, contact your broker." },
                    new Label { Text = server?.Address1 },
                    new Label { Text = server?.Site },
                    mail,
                    call
                }
            };
        }
    }
}
