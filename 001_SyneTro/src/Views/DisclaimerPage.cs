using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.Views
{
    /// <summary>
    /// High-risk disclaimer shown after a first login. Accepting records it on the server and
    /// goes on to load the accounts; declining logs out. The constructor does nothing else, as
    /// callers also build one only to compare page types.
    /// </summary>
    public class DisclaimerPage : ContentPage
    {
        public DisclaimerPage(string svrDomain)
        {
            Title = LocalizationResourceManager.Current.GetValue("HighRiskDisclaimer");
            // The navigation bar gets no back button, and OnBackButtonPressed below swallows the
            // hardware one, so the page is left only through Accept or Decline.
            NavigationPage.SetHasBackButton(this, false);
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            SetDynamicResource(FlowDirectionProperty, "FlowDirction");
            var accept = new Button { Text = "Accept" };
            accept.Clicked += Accept_Clicked;
            var decline = new Button { Text = "Decline" };
            decline.Clicked += Decline_Clicked;
            Content = new ScrollView
            {
                Content = new StackLayout
                {
                    Padding = 10,
                    Children =
                    {
                        new Label { Text = Title, FontSize = 18, FontAttributes = FontAttributes.Bold },
                        new Label { Text = "Trading leveraged products carries a high level of risk and may not be suitable for all investors. You may lose more than your initial deposit." },
                        new Label { Text = svrDomain },
                        accept,
                        decline
                    }
                }
            };
        }

        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        private async void Accept_Clicked(object sender, System.EventArgs e)
        {
            // Neither service call is awaited, so the page pops right after calling them.
            VertexAppManager.Instance.ClientService.AcceptTerms();
            VertexAppManager.Instance.ClientService.getAccounts();
            await VertexAppManager.Instance.Navigation.PopAsync();
        }

        private void Decline_Clicked(object sender, System.EventArgs e)
        {
            VertexAppManager.Instance.ClientService.Logout();
            // Replacing MainPage drops the whole navigation stack, so nothing from the logged-in
            // session stays reachable by going back.
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }
    }
}
