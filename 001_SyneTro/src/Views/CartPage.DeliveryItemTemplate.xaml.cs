/*
 * Builds, in code, the visual tree for one delivery item in the cart: a bordered frame around a
 * six-row grid with the product image, name, description, number, weight, a separator, and a
 * bottom row shared by a quantity spinner and an add-to-cart button. Values come from bindings on
 * the item's binding context, and most colours come from dynamic resources, so a replaced theme
 * colour is picked up without rebuilding. The spinner's ValueChanged and the button's Clicked call
 * handlers on the owning CartPage held in root, so root must be set before LoadDataTemplate runs.
 * Four children are registered in a name scope attached to the frame, so they can be found by name
 * from that frame.
 */
using Syncfusion.SfNumericUpDown.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using SyneTro.CustomControls;
using SyneTro.ViewsModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    public partial class CartPage : ContentPage
    {
        private sealed partial class DeliveryItemTemplate
        {
            /// <summary>
            /// Owning page: LoadDataTemplate subscribes its handlers, and FindResource reads its
            /// Resources, so a null value makes both throw NullReferenceException.
            /// </summary>
            internal CartPage root;

            /// <summary>
            /// Each call creates new controls, a new name scope and new event subscriptions, so
            /// instances returned by separate calls share no controls or state.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var frame = new Frame()
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    CornerRadius = 10,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // A dynamic resource rather than a fixed colour keeps the border in step with
                // whatever "SecoundaryColor" currently holds.
                frame.SetDynamicResource(Frame.BorderColorProperty, "SecoundaryColor");

                // Every row and column is Auto, so sizes follow content: column 0 holds the image,
                // columns 1 and 2 the text, and row 5 holds both the quantity input and the
                // button.
                var item = new Grid()
                {
                    StyleId = "item",
                    Margin = new Thickness(2, 5, 2, 2),
                    Padding = new Thickness(0),
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto }
                    }
                };

                var image = new Image()
                {
                    Margin = new Thickness(3, 0, 3, 0),
                    HeightRequest = 100,
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = 100
                };
                image.SetBinding(Image.SourceProperty, "ImageLink");
                Grid.SetRow(image, 0);
                // Spanning all six rows keeps the image beside the whole text stack instead of
                // stretching row 0 to the image height.
                Grid.SetRowSpan(image, 6);
                Grid.SetColumn(image, 0);
                item.Children.Add(image);

                var itemNameLabel = new Label()
                {
                    Margin = new Thickness(0, 0, 3, 0),
                    FontFamily = "Calibrilight",
                    FontSize = 16,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                itemNameLabel.SetBinding(Label.TextProperty, "ItemName");
                itemNameLabel.SetDynamicResource(Label.TextColorProperty, "SecoundaryColor");
                Grid.SetRow(itemNameLabel, 0);
                Grid.SetColumn(itemNameLabel, 1);
                Grid.SetColumnSpan(itemNameLabel, 2);
                item.Children.Add(itemNameLabel);

                var itemDescLabel = new Label()
                {
                    Margin = new Thickness(0, 1, 3, 1),
                    FontFamily = "Calibrilight",
                    FontSize = 11,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                itemDescLabel.SetBinding(Label.TextProperty, "ItemDesc");
                itemDescLabel.SetDynamicResource(Label.TextColorProperty, "SecoundaryColor");
                Grid.SetRow(itemDescLabel, 1);
                Grid.SetColumn(itemDescLabel, 1);
                Grid.SetColumnSpan(itemDescLabel, 2);
                item.Children.Add(itemDescLabel);

                var itemIdLabel = new Label()
                {
                    Margin = new Thickness(2, 0, 2, 0),
                    FontFamily = "Calibrilight",
                    FontSize = 13,
                    HorizontalOptions = LayoutOptions.Start
                };
                // The format wraps the bound value, so an ItemID of 42 shows as "Number: 42".
                itemIdLabel.SetBinding(Label.TextProperty, "ItemID", stringFormat: "Number: {0}");
                itemIdLabel.SetDynamicResource(Label.TextColorProperty, "SecoundaryColor");
                Grid.SetRow(itemIdLabel, 2);
                Grid.SetColumn(itemIdLabel, 1);
                Grid.SetColumnSpan(itemIdLabel, 2);
                item.Children.Add(itemIdLabel);

                var separator = new BoxView()
                {
                    Margin = new Thickness(5, 0, 1, 0),
                    HeightRequest = 1,
                    Opacity = 0.8,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                separator.SetDynamicResource(BoxView.ColorProperty, "SecoundaryColor");
                Grid.SetRow(separator, 4);
                Grid.SetColumn(separator, 1);
                Grid.SetColumnSpan(separator, 3);
                item.Children.Add(separator);

                var weightCaptionLabel = new Label
                {
                    FontFamily = "Calibrilight",
                    FontSize = 12,
                    Text = "Weight:"
                };
                weightCaptionLabel.SetDynamicResource(Label.TextColorProperty, "SecoundaryColor");

                var weightLabel = new Label()
                {
                    Margin = new Thickness(0, -1, 0, 0),
                    FontFamily = "Calibrilight",
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.End,
                    TextColor = Color.Goldenrod
                };
                // No format or converter is applied, so ItemWeight appears as the bound value
                // converts to text, and its colour stays Goldenrod regardless of theme.
                weightLabel.SetBinding(Label.TextProperty, "ItemWeight");

                var weightLayout = new StackLayout()
                {
                    Margin = new Thickness(2, 0, 2, 0),
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Children =
                    {
                        weightCaptionLabel,
                        weightLabel
                    }
                };
                // Unlike the labels above it, the weight row occupies column 1 only.
                Grid.SetRow(weightLayout, 3);
                Grid.SetColumn(weightLayout, 1);
                item.Children.Add(weightLayout);

                var incrementButtonSettings = new UpDownButtonSettings()
                {
                    Margin = new Thickness(0, 3, 0, 0),
                    ButtonFontIcon = "▲",
                    ButtonFontSize = 20,
                    ButtonHeight = 30,
                    ButtonWidth = 50,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                incrementButtonSettings.SetDynamicResource(UpDownButtonSettings.ButtonFontColorProperty, "SecoundaryColor");

                var decrementButtonSettings = new UpDownButtonSettings()
                {
                    Margin = new Thickness(0, 3, 0, 0),
                    ButtonFontIcon = "▼",
                    ButtonFontSize = 20,
                    ButtonHeight = 30,
                    ButtonWidth = 50,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                decrementButtonSettings.SetDynamicResource(UpDownButtonSettings.ButtonFontColorProperty, "SecoundaryColor");

                // Minimum 0 with no decimal digits keeps the spinner on whole quantities,
                // AllowNull false means it always holds a number, and the upper limit comes from
                // the item binding just below.
                var quantityNumeric = new SfNumericUpDown()
                {
                    StyleId = "quantityNumeric",
                    AllowNull = false,
                    BackgroundColor = Color.Transparent,
                    FontFamily = "Calibrilight",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    MaximumDecimalDigits = 0,
                    Minimum = 0,
                    SpinButtonAlignment = SpinButtonAlignment.Both,
                    SpinValidation = SpinValidation.None,
                    TextAlignment = TextAlignment.Center,
                    ValueChangeMode = ValueChangeMode.OnKeyFocus,
                    VerticalOptions = LayoutOptions.Center,
                    IncrementButtonSettings = incrementButtonSettings,
                    DecrementButtonSettings = decrementButtonSettings
                };
                quantityNumeric.SetBinding(SfNumericUpDown.MaximumProperty, "MaximumQuantity");
                quantityNumeric.SetDynamicResource(SfNumericUpDown.TextColorProperty, "SecoundaryColor");
                // The handler belongs to the page, so one method serves every item's spinner and
                // must tell items apart from the sender or its binding context.
                quantityNumeric.ValueChanged += root.quantityNumeric_ValueChanged;
                quantityNumeric.SetBinding(SfNumericUpDown.WatermarkProperty, "ItemID");
                // TwoWay writes each spinner change back into the item's Quantity, so the bound
                // item holds the amount the user picked.
                quantityNumeric.SetBinding(SfNumericUpDown.ValueProperty, "Quantity", BindingMode.TwoWay);

                var textInputLayout = new SfTextInputLayout()
                {
                    StyleId = "textInputLayout",
                    Margin = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    ContainerBackgroundColor = Color.Transparent,
                    ContainerType = ContainerType.None,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    InputViewPadding = new Thickness(2),
                    OutlineCornerRadius = 10,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 130,
                    InputView = quantityNumeric
                };
                // Error text, error state and helper text are all bound, so the validation display
                // is driven entirely by the item's ErrorText, IsInputLayoutError and HintText
                // values.
                textInputLayout.SetBinding(SfTextInputLayout.ErrorTextProperty, "ErrorText");
                textInputLayout.SetBinding(SfTextInputLayout.HasErrorProperty, "IsInputLayoutError");
                textInputLayout.SetBinding(SfTextInputLayout.HelperTextProperty, "HintText");
                // The input layout and the add-to-cart button sit in the same cell (row 5, column
                // 1) and both take their visibility from IsAddtoCartButtonClicked; the button's
                // binding passes through the BoolConverter resource.
                textInputLayout.SetBinding(VisualElement.IsVisibleProperty, "IsAddtoCartButtonClicked");
                Grid.SetRow(textInputLayout, 5);
                Grid.SetColumn(textInputLayout, 1);
                Grid.SetColumnSpan(textInputLayout, 3);
                item.Children.Add(textInputLayout);

                var addtoCartButton = new AddtoCartButton()
                {
                    StyleId = "addtoCartButton",
                    Margin = new Thickness(5),
                    EnableRippleEffect = true,
                    FontFamily = "Calibrilight",
                    FontSize = 14,
                    HeightRequest = 40,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ImageSource = ImageSource.FromFile("plus.png"),
                    ShowIcon = true,
                    WidthRequest = 130
                };
                // Like the spinner, the click goes to a single page-level handler.
                addtoCartButton.Clicked += root.addToCartButton_Clicked;
                // Binding to "." makes the whole item the CommandParameter, so the handler can
                // reach the clicked item through the button.
                addtoCartButton.SetBinding(SfButton.CommandParameterProperty, ".");
                // The enabled and disabled images and styles are separate properties of
                // AddtoCartButton; plain image files are set as values, while the styles follow
                // dynamic resource keys.
                addtoCartButton.SetValue(AddtoCartButton.DisabledImageProperty, ImageSource.FromFile("plusblack.png"));
                addtoCartButton.SetDynamicResource(AddtoCartButton.DisabledStyleProperty, "AddtoCartButtonDisabled");
                addtoCartButton.SetValue(AddtoCartButton.EnabledImageProperty, ImageSource.FromFile("plus.png"));
                addtoCartButton.SetDynamicResource(AddtoCartButton.EnabledStyleProperty, "AddtoCartButton");
                // IsEnabled follows the item's IsEnabled value, which lets the control use its
                // disabled image and style set above.
                addtoCartButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
                // FindResource runs once while the template is built, so the converter is resolved
                // at that moment rather than tracked like a dynamic resource.
                addtoCartButton.SetBinding(VisualElement.IsVisibleProperty, "IsAddtoCartButtonClicked", converter: (IValueConverter)FindResource("BoolConverter"));
                addtoCartButton.SetDynamicResource(VisualElement.StyleProperty, "AddtoCartButton");
                // The translation extension is turned directly into a binding for the key
                // "AddToCart", so the button text comes from that extension rather than from a
                // literal string.
                addtoCartButton.SetBinding(SfButton.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "AddToCart" }).ProvideValue(null));
                Grid.SetRow(addtoCartButton, 5);
                Grid.SetColumn(addtoCartButton, 1);
                Grid.SetColumnSpan(addtoCartButton, 3);
                item.Children.Add(addtoCartButton);

                // The scope is attached to the frame that is returned, so each template instance
                // gets its own scope and the same four names can repeat across items without
                // clashing; the registered names match the StyleId values set earlier.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(frame, nameScope);
                nameScope.RegisterName("item", item);
                nameScope.RegisterName("textInputLayout", textInputLayout);
                nameScope.RegisterName("quantityNumeric", quantityNumeric);
                nameScope.RegisterName("addtoCartButton", addtoCartButton);

                // The grid becomes the frame's content only after every child has been added and
                // the names registered, and the frame is what callers receive.
                frame.Content = item;
                return frame;
            }

            /// <summary>
            /// Looks up a resource in the page's own dictionary first, then in the application's;
            /// it does not search any other level between them.
            /// </summary>
            private object FindResource(string key)
            {
                if (root.Resources != null && root.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
                // Reached when the page has no dictionary or no entry under the key; the
                // application dictionary's indexer is used directly, so a key missing there too
                // throws KeyNotFoundException instead of returning null.
                return Application.Current.Resources[key];
            }
        }
    }
}
