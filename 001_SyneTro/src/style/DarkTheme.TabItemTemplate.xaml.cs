using Xamarin.Forms;

namespace SyneTro.style
{
    /// <summary>
    /// These are the current main style which is being used in the complete application.
    /// </summary>
    public partial class DarkTheme : ResourceDictionary
    {
        /// <summary>
        /// Builds the content of the item template: an icon in the upper row and a caption in the lower row.
        /// </summary>
        private static object CreateIconTextItemTemplateContent()
        {
            var grid = new Grid { RowSpacing = 0 };
            // The star row gets the height left after the caption row, so the icon row shrinks
            // first.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var icon = new Image
            {
                Margin = new Thickness(3),
                HeightRequest = 38,
                WidthRequest = 60,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(icon, 0);
            // TemplateBinding reads from the control using this layout, which must expose
            // CurrentIcon; an unknown name leaves the image blank without error.
            icon.SetBinding(Image.SourceProperty, new TemplateBinding("CurrentIcon"));
            grid.Children.Add(icon);

            var caption = new Label
            {
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(caption, 1);
            // FontSize, Text and CurrentTextColor must likewise exist on that control.
            caption.SetBinding(Label.FontSizeProperty, new TemplateBinding("FontSize"));
            caption.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
            caption.SetBinding(Label.TextColorProperty, new TemplateBinding("CurrentTextColor"));
            grid.Children.Add(caption);

            return grid;
        }
    }
}
