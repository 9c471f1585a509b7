using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace SyneTro.Views.NewNews
{
    /// <summary>
    /// Disclaimer shown before external news. isRefresh is raised with a boxed true sender when the
    /// user accepts and false when he declines.
    /// </summary>
    public class DesclaimerPopup : PopupPage
    {
        /// <summary>
        /// The sender is the boxed accept result (true or false), not the popup. Handlers must cast
        /// it to bool.
        /// </summary>
        public event EventHandler isRefresh;

        public DesclaimerPopup()
        {
            var accept = new Button { Text = "Accept" };
            accept.Clicked += (s, e) => Close(true);
            var decline = new Button { Text = "Decline" };
            decline.Clicked += (s, e) => Close(false);
            var frame = new Frame
            {
                Margin = new Thickness(20),
                VerticalOptions = LayoutOptions.Center,
                Content = new StackLayout
                {
                    Children =
                    {
                        new Label { Text = "Disclaimer", FontAttributes = FontAttributes.Bold },
                        new Label { Text = "News comes from third-party sources. It is for information only and is not investment advice." },
                        new StackLayout { Orientation = StackOrientation.Horizontal, Children = { decline, accept } }
                    }
                }
            };
            frame.SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
            Content = frame;
        }

        private async void Close(bool accepted)
        {
            // The popup is removed before the event is raised, so handlers run with it gone and
            // can navigate.
            await PopupNavigation.Instance.PopAsync();
            isRefresh?.Invoke(accepted, EventArgs.Empty);
        }
    }
}
