/*
 * Builds in code the view cell used as a group header in the page's list: a tappable selection
 * image beside a bold uppercase group name, in a horizontal stack. LoadDataTemplate reads root for
 * the converter parameter, the tap handler and resource lookup, so root must be set before it is
 * called. Resources are looked up on the page first, then on the application.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SyneTro.Views
{
    public partial class CustomizeMWPage : ContentPage
    {
        private sealed partial class GroupHeaderTemplate
        {
            internal object[] parentValues;
            internal CustomizeMWPage root;

            internal object LoadDataTemplate()
            {
                var selectionGroupHeaderImage = new Image
                {
                    StyleId = "selectionGroupHeaderImage",
                    Margin = new Thickness(10, 0, 0, 0),
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent,
                    HeightRequest =
                        20,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 30
                };
                // Path "." passes the whole group object to the converter, with the page's list
                // view as parameter, so the image source depends on both.
                selectionGroupHeaderImage.SetBinding(Image.SourceProperty, new Binding
                {
                    Converter = (IValueConverter)FindResource("GroupingSelectionConverter"),
                    ConverterParameter = root.listView,
                    Path = "."
                });
                var headerTapGesture = new TapGestureRecognizer();
                // Each call adds a new subscription to the page's handler for the cell it builds.
                headerTapGesture.Tapped += root.HeaderGroupTapped;
                selectionGroupHeaderImage.GestureRecognizers.Add(headerTapGesture);

                var groupNameLabel = new Label
                {
                    StyleId = "groupNameLabel",
                    Margin = new Thickness(16, 8, 2, 8),
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = "Calibrilight",
                    FontSize = 20,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextTransform = TextTransform.Uppercase,
                    VerticalOptions =
                        LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The group object is expected to expose Key, which becomes the header text.
                groupNameLabel.SetBinding(Label.TextProperty, new Binding { Path = "Key" });
                // The same color is given for the light and dark themes, so the text color does
                // not change with the theme.
                groupNameLabel.SetAppThemeColor(Label.TextColorProperty,
                    (Color)FindResource("DefaultWhiteColor"),
                    (Color)FindResource("DefaultWhiteColor"));

                var headerLayout = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    MinimumHeightRequest = 120,
                    Orientation = StackOrientation.Horizontal,
                    Spacing =
                        0,
                    Children =
                    {
                        selectionGroupHeaderImage,
                        groupNameLabel
                    }
                };
                // A dynamic resource rather than a fixed value, so the background follows later
                // changes to PrimaryColor.
                headerLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PrimaryColor");

                var viewCell = new ViewCell
                {
                    View = headerLayout
                };
                // Registering both views in a scope owned by the cell lets each header resolve its
                // own views by name.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(viewCell, nameScope);
                nameScope.RegisterName("selectionGroupHeaderImage", selectionGroupHeaderImage);
                nameScope.RegisterName("groupNameLabel", groupNameLabel);
                return viewCell;
            }

            /// <summary>
            /// If neither dictionary holds the key, null is returned; callers casting to Color then
            /// throw on unboxing.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources.TryGetValue(key, out var value))
                    return value;
                Application.Current.Resources.TryGetValue(key, out value);
                return value;
            }
        }
    }
}
