/*
 * Builds the visual tree for one pending-order row in code: a rounded frame holding an expander
 * whose header shows a selection checkbox, symbol, amount, buy/sell text, current price and an
 * arrow that turns when the row is expanded. LoadDataTemplate reads the enclosing TradeView
 * through the root field and looks up the element named "orderList" there. It uses that element as
 * the binding source for the view-model commands, while most other bindings resolve against the
 * row's own order item. Tapping any of the header texts runs the details command, and the checkbox
 * runs the selection command; each passes the order item as parameter. The expander's body comes
 * from a separate template factory.
 */
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    public partial class TradeView : ContentView
    {
        private sealed partial class PendingOrderTemplate
        {
            /// <summary>
            /// The TradeView whose named elements the template looks up; it has to be set before
            /// LoadDataTemplate runs, because the first step reads it.
            /// </summary>
            internal TradeView root;

            /// <summary>
            /// Each call builds a new tree of elements, so no control is shared between rows; the
            /// outer frame is returned typed as object.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Serves only as a binding source, so paths such as
                // BindingContext.SelectOrderItemCommand reach the list's own context rather than
                // the order item that becomes this row's BindingContext.
                var orderList = root.FindByName<object>("orderList");

                var frame = new Frame
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(10),
                    CornerRadius = 11,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Dynamic resources are looked up by key at runtime and follow later changes to
                // those entries, so a changed theme recolours existing rows without rebuilding
                // them.
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "TrdFrmBgColor");
                frame.SetDynamicResource(Frame.BorderColorProperty, "TrdFrmBorderColor");

                var expander = new Expander();

                var headerGrid = new Grid
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0, 0, 10, 0),
                    ColumnSpacing = 7,
                    RowSpacing = 0
                };
                // Five columns: the Auto columns at both edges size to the checkbox and the arrow,
                // and the three Star columns split the remaining width equally among symbol block,
                // side text and current price.
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // Every header element except the price line stays in row 0; the price line is
                // placed in row 1.
                headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var checkButton = new ImageButton
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 18,
                    WidthRequest = 18,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                // No row is set, so the checkbox stays in row 0, the Grid default.
                Grid.SetColumn(checkButton, 0);
                checkButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                // The command comes from the list's context, while the parameter "." is the row's
                // order item itself, so the selection command receives the order that was toggled.
                checkButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.SelectOrderItemCommand", source: orderList));
                checkButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
                // The unchecked image is the base value, which the trigger below overrides.
                checkButton.SetDynamicResource(ImageButton.SourceProperty, "ic_box_unchecked");
                // While the item's isChecked value matches "True", the trigger swaps in the
                // checked image; once the condition stops matching, the setter is undone and the
                // unchecked image returns.
                var checkedTrigger = new DataTrigger(typeof(ImageButton))
                {
                    Binding = new Binding("isChecked"),
                    Value = "True"
                };
                checkedTrigger.Setters.Add(new Setter { Property = ImageButton.SourceProperty, Value = new DynamicResource("ic_box_checked") });
                checkButton.Triggers.Add(checkedTrigger);
                headerGrid.Children.Add(checkButton);

                // Stacks the symbol row above the amount row, 7 units apart, inside column 1.
                var symbolColumn = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    Orientation = StackOrientation.Vertical,
                    Spacing = 7,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                Grid.SetColumn(symbolColumn, 1);

                var symbolRow = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var symbolLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                symbolLabel.SetBinding(Label.TextProperty, new Binding("SymbolName"));
                symbolLabel.SetDynamicResource(Label.TextColorProperty, "TrdContentHeaderTextColor");
                var symbolTap = new TapGestureRecognizer();
                // Same wiring as the checkbox: the details command comes from the list's context
                // and the tapped order item is the parameter. The amount, side and current-price
                // labels repeat this, so a tap on any of the four texts opens the same details.
                symbolTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShowOrderDetailsCommand", source: orderList));
                symbolTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                symbolLabel.GestureRecognizers.Add(symbolTap);
                symbolRow.Children.Add(symbolLabel);
                symbolColumn.Children.Add(symbolRow);

                var amountRow = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 5,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var amountCaption = new Label
                {
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // The translate extension is asked for its value directly with "Amount" as key,
                // and the binding it yields is applied to Text like any other binding.
                amountCaption.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "Amount" }).ProvideValue(null));
                amountCaption.SetDynamicResource(Label.TextColorProperty, "TrdAmountTextColor");
                amountRow.Children.Add(amountCaption);

                var amountLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                amountLabel.SetBinding(Label.TextProperty, new Binding("FormattedAmount"));
                amountLabel.SetDynamicResource(Label.TextColorProperty, "TrdContentTextColor");
                var amountTap = new TapGestureRecognizer();
                amountTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShowOrderDetailsCommand", source: orderList));
                amountTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                amountLabel.GestureRecognizers.Add(amountTap);
                amountRow.Children.Add(amountLabel);
                symbolColumn.Children.Add(amountRow);
                // Placement inside the grid follows the row and column set on each child, not the
                // order in which children are added.
                headerGrid.Children.Add(symbolColumn);

                var priceLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 4, 0, 0),
                    FontSize = 12
                };
                // Row 1 from column 1 with a span of 4 covers columns 1 to 4, so the price line
                // runs under the whole header except the checkbox column.
                Grid.SetRow(priceLabel, 1);
                Grid.SetColumn(priceLabel, 1);
                Grid.SetColumnSpan(priceLabel, 4);
                priceLabel.SetBinding(Label.TextProperty, new Binding("FormattedCurrentAndOpenPrice"));
                priceLabel.SetDynamicResource(Label.TextColorProperty, "TrdAmountTextColor");
                headerGrid.Children.Add(priceLabel);

                var sideLabel = new Label
                {
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Center
                };
                // Column 2 is the first of the two middle Star columns; VerticalOptions Start
                // keeps the text at the top of row 0, level with the symbol.
                Grid.SetColumn(sideLabel, 2);
                sideLabel.SetBinding(Label.TextProperty, new Binding("BuySellDesc"));
                sideLabel.SetDynamicResource(Label.TextColorProperty, "TrdAmountTextColor");
                var sideTap = new TapGestureRecognizer();
                sideTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShowOrderDetailsCommand", source: orderList));
                sideTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                sideLabel.GestureRecognizers.Add(sideTap);
                headerGrid.Children.Add(sideLabel);

                var currentPriceColumn = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 7,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                // Column 3 is the last Star column, just left of the arrow.
                Grid.SetColumn(currentPriceColumn, 3);

                var currentPriceLabel = new Label
                {
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                currentPriceLabel.SetBinding(Label.TextProperty, new Binding("FormattedCurrrentPrice"));
                // Text colour is bound to the item's PriceColor rather than to a theme resource,
                // so each row's price colour follows its own order data.
                currentPriceLabel.SetBinding(Label.TextColorProperty, new Binding("PriceColor"));
                var currentPriceTap = new TapGestureRecognizer();
                currentPriceTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShowOrderDetailsCommand", source: orderList));
                currentPriceTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                currentPriceLabel.GestureRecognizers.Add(currentPriceTap);
                currentPriceColumn.Children.Add(currentPriceLabel);
                headerGrid.Children.Add(currentPriceColumn);

                var expandIcon = new Image
                {
                    Margin = new Thickness(0),
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 16,
                    WidthRequest = 14,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // Column 4 is the trailing Auto column, so its width follows the 14-unit icon.
                Grid.SetColumn(expandIcon, 4);
                expandIcon.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
                expandIcon.SetDynamicResource(Image.SourceProperty, "ic_polygon");
                // FindAncestor walks up the element tree from the image to the nearest Expander,
                // which is the one holding this header; the binding can only resolve after the
                // header has been attached to that expander.
                var expandedTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("IsExpanded", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))),
                    Value = "True"
                };
                // Rotation is in degrees: 180 points the arrow the other way while expanded, and
                // removing the setter on collapse returns it to 0.
                expandedTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 180d });
                expandIcon.Triggers.Add(expandedTrigger);
                headerGrid.Children.Add(expandIcon);

                // The grid is the part of the expander that stays visible; the content built from
                // the template is shown or hidden below it.
                expander.Header = headerGrid;

                // Only a template is assigned here, so the expander's body is built by
                // CreateOrderDetailsView, not inside this method.
                expander.ContentTemplate = new DataTemplate(CreateOrderDetailsView);

                // The frame wraps the whole expander, so its rounded border and background enclose
                // both the header and the expanded body.
                frame.Content = expander;
                return frame;
            }
        }
    }
}
