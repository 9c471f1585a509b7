// Stand-in for Syncfusion.XForms.PopupLayout.PopupView: the popup itself. When its layout opens, it builds an optional header with a
// Close button, the content from ContentTemplate and a footer whose accept button runs AcceptCommand and closes the popup.
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public class PopupView : ContentView
    {
        public static readonly BindableProperty AcceptButtonTextProperty = BindableProperty.Create("AcceptButtonText", typeof(string), typeof(PopupView), "ACCEPT");
        public static readonly BindableProperty AcceptCommandProperty = BindableProperty.Create("AcceptCommand", typeof(ICommand), typeof(PopupView));

        public AnimationMode AnimationMode { get; set; }
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowHeader { get; set; } = true;
        public DataTemplate ContentTemplate { get; set; }

        public PopupStyle PopupStyle { get; set; }

        internal void Open(SfPopupLayout layout)
        {
            var style = PopupStyle ?? new PopupStyle();
            // Parented now that the popup is on the page, so that the style's dynamic resources resolve.
            style.Parent = null;
            style.Parent = this;
            var body = new StackLayout { Spacing = 0 };
            if (ShowHeader)
            {
                var header = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = style.HeaderBackgroundColor };
                if (ShowCloseButton)
                {
                    var close = new Button { Text = "Close", HorizontalOptions = LayoutOptions.EndAndExpand };
                    close.Clicked += (s, e) => layout.IsOpen = false;
                    header.Children.Add(close);
                }
                body.Children.Add(header);
            }
            if (ContentTemplate?.CreateContent() is View content)
            {
                body.Children.Add(content);
            }
            var accept = new Button
            {
                Text = (string)GetValue(AcceptButtonTextProperty),
                TextColor = style.AcceptButtonTextColor,
                BackgroundColor = style.AcceptButtonBackgroundColor,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            accept.Clicked += (s, e) =>
            {
                var command = (ICommand)GetValue(AcceptCommandProperty);
                if (command?.CanExecute(null) == true)
                {
                    command.Execute(null);
                }
                layout.IsOpen = false;
            };
            body.Children.Add(new StackLayout { BackgroundColor = style.FooterBackgroundColor, Children = { accept } });
            Content = body;
        }
    }
}
