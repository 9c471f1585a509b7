using SyneTro.Converters;
using SyneTro.ViewsModels;
using Xamarin.Forms;

namespace SyneTro.Views
{
    /// <summary>
    /// One-time password entry after login. Submit is possible while the 3-minute countdown runs;
    /// once it ends, Resend asks for a new code and restarts it.
    /// </summary>
    public class OTPPage : ContentPage
    {
        private readonly OTPViewModel viewModel = new OTPViewModel();
        private readonly Entry code = new Entry { Placeholder = "OTP", Keyboard = Keyboard.Numeric };

        public OTPPage()
        {
            BindingContext = viewModel;
            Title = "OTP";
            // With no back button, the page is left only through the login flow or Resend.
            NavigationPage.SetHasBackButton(this, false);
            SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            SetDynamicResource(FlowDirectionProperty, "FlowDirction");
            var countdown = new Label { HorizontalOptions = LayoutOptions.Center };
            // Shows minutes and seconds, e.g. 02:59.
            countdown.SetBinding(Label.TextProperty, nameof(OTPViewModel.Counter), stringFormat: "{0:mm:ss}");
            var submit = new Button { Text = "Submit" };
            // The inverse converter enables Submit exactly while Resend is disabled, i.e. while
            // the countdown runs.
            submit.SetBinding(IsEnabledProperty, nameof(OTPViewModel.ResendEnabled), converter: new InverseBoolConverter());
            submit.Clicked += (s, e) =>
            {
                // Blank input is ignored, and the code is trimmed before sending.
                if (!string.IsNullOrWhiteSpace(code.Text))
                {
                    VertexAppManager.Instance.ClientService.SubmitOTP(code.Text.Trim());
                }
            };
            var resend = new Button { Text = "Resend" };
            resend.SetBinding(IsEnabledProperty, nameof(OTPViewModel.ResendEnabled));
            resend.Clicked += (s, e) =>
            {
                VertexAppManager.Instance.ClientService.ResendOTP();
                // The page is replaced by a fresh OTPPage with a new view model, which restarts
                // the countdown. Inserting before popping keeps an OTP page on the stack
                // throughout.
                Navigation.InsertPageBefore(new OTPPage(), this);
                Navigation.PopAsync();
            };
            Content = new StackLayout { Padding = 10, Children = { new Label { Text = "Enter the code sent to you" }, code, countdown, submit, resend } };
        }
    }
}
