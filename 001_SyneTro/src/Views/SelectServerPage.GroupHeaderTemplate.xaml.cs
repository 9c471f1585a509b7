/*
 * Builds the group header cell for the page's server list in code, with a bold label bound to each
 * group's Key inside a transparent, rounded, shadowless frame, all wrapped in a stack layout and
 * returned as a ViewCell.
 */
using Syncfusion.ListView.XForms;
using SyneTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    public partial class SelectServerPage : ContentPage
    {
        global::Xamarin.Forms.SearchBar searchBar;
        global::Syncfusion.ListView.XForms.SfListView list;

        private sealed class GroupHeaderTemplate
        {
            internal object[] parentValues;
            internal SelectServerPage root;

            /// <summary>
            /// Each call creates a fresh label, frame, layout and cell, so no two headers share
            /// view instances; the result is typed as object, and the caller receives the ViewCell.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var nameLabel = new Label
                {
                    Margin = new Thickness(5, 8, 2, 8),
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = "Calibrilight",
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.Black,
                    TextTransform = TextTransform.Default,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The path is resolved against whatever binding context the cell is given, so the
                // header text shows that object's Key value.
                nameLabel.SetBinding(Label.TextProperty, "Key");

                // MinimumHeightRequest gives each header a floor of 100 units.
                var card = new Frame
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    CornerRadius = 10f,
                    HasShadow = false,
                    MinimumHeightRequest = 100,
                    Content = nameLabel
                };

                var layout = new StackLayout();
                layout.Children.Add(card);

                return new ViewCell { View = layout };
            }
        }

        private sealed partial class SecondaryItemTemplate
        {
            internal object[] parentValues;
            internal SelectServerPage root;
        }
    }
}
