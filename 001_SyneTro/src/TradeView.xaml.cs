/*
 * Builds the card that shows one open position in code, and exposes the data sources of three
 * lists (trades, orders and fixed orders). The card is a Frame wrapping an Expander, and its
 * header is a four-column Grid. Most bindings read from the position the card is bound to, but the
 * select and details commands bind through tradeList to the list's own BindingContext, so one
 * view-model command serves every card and receives the position as its parameter. Colors and
 * icons are set with dynamic resources, so a swapped resource dictionary restyles cards that
 * already exist. FindConverter supplies the price converter, looking in the view's resources
 * before the application's.
 */
using SyneTro.Helpers;
using SyneTro.Responses;
using SyneTro.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TradeView : ContentView
    {
        /// <summary>
        /// Builds one position card in code: an Expander whose header holds checkbox, instrument
        /// info, side/result and an expand arrow, and whose body is produced on demand by
        /// CreateOrderDetailsView. Bindings on the card resolve against the position item, so the caller
        /// must set each card's BindingContext to one position.
        /// </summary>
        private View LoadTradeItem()
        {
            // The outer StackLayout is what the method returns, with the Frame as its only child.
            var root = new StackLayout();

            var card = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(10),
                CornerRadius = 11f,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // SetDynamicResource re-reads the key when the resource changes, so these colors
            // follow a replaced dictionary without rebuilding the card.
            card.SetDynamicResource(VisualElement.BackgroundColorProperty, "TrdFrmBgColor");
            card.SetDynamicResource(Frame.BorderColorProperty, "TrdFrmBorderColor");

            var expander = new Expander();

            var header = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0, 0, 10, 0),
                ColumnSpacing = 7,
                RowSpacing = 0
            };
            // There are two fixed 20-unit columns at the edges, and the two star columns share the
            // rest in the ratio 1 : 0.8. For example, 350 units of width minus 40 fixed minus 3 ×
            // 7 spacing leaves 289, which splits into about 160.6 for the info column and 128.4
            // for the result column.
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.8, GridUnitType.Star) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

            // Selection checkbox
            var selectButton = new ImageButton
            {
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HeightRequest = 18,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 18
            };
            Grid.SetColumn(selectButton, 0);
            // The card's BindingContext is the position, so the command is taken from tradeList's
            // BindingContext. The "." binding then hands the whole position to the command as its
            // parameter.
            selectButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.SelectItemCommand", source: tradeList));
            selectButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("."));
            // The unchecked icon is the default value, and the trigger below overrides it.
            selectButton.SetDynamicResource(ImageButton.SourceProperty, "ic_box_unchecked");
            // While the position's isChecked matches "True", the setter shows the checked icon.
            // When it stops matching, the setter is undone and the unchecked icon returns.
            var checkedTrigger = new DataTrigger(typeof(ImageButton))
            {
                Binding = new Binding("isChecked"),
                Value = "True"
            };
            checkedTrigger.Setters.Add(new Setter { Property = ImageButton.SourceProperty, Value = new DynamicResource("ic_box_checked") });
            selectButton.Triggers.Add(checkedTrigger);
            header.Children.Add(selectButton);

            // Symbol, amount and prices
            var infoStack = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Orientation = StackOrientation.Vertical,
                Spacing = 7,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetColumn(infoStack, 1);
            // Only the info column carries this tap. Tapping it runs the list view model's
            // ShowDetailsCommand with the position as its parameter.
            var detailsTap = new TapGestureRecognizer();
            detailsTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ShowDetailsCommand", source: tradeList));
            detailsTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            infoStack.GestureRecognizers.Add(detailsTap);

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
            infoStack.Children.Add(symbolLabel);

            var amountStack = new StackLayout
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
            // ProvideValue is called without a service provider and returns a binding, which feeds
            // the localized text for the "Amount" key into the caption.
            amountCaption.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = "Amount" }).ProvideValue(null));
            amountCaption.SetDynamicResource(Label.TextColorProperty, "TrdAmountTextColor");
            amountStack.Children.Add(amountCaption);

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
            amountStack.Children.Add(amountLabel);

            infoStack.Children.Add(amountStack);

            var pricesLabel = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The open and current prices come already combined in one string from the position.
            pricesLabel.SetBinding(Label.TextProperty, new Binding("FormattedOpenAndCurrent"));
            pricesLabel.SetDynamicResource(Label.TextColorProperty, "TrdContentTextColor");
            infoStack.Children.Add(pricesLabel);

            header.Children.Add(infoStack);

            // Buy/sell side and profit/loss
            var resultStack = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 7,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(resultStack, 2);

            var sideLabel = new Label
            {
                FontSize = 12,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            sideLabel.SetBinding(Label.TextProperty, new Binding("BuySellDesc"));
            sideLabel.SetDynamicResource(Label.TextColorProperty, "TrdAmountTextColor");
            resultStack.Children.Add(sideLabel);

            var profitFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(15, 5),
                CornerRadius = 7f,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The badge color comes from the position's ProfitColor. The white label text stays
            // fixed, so ProfitColor has to contrast with white.
            profitFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ProfitColor"));

            var profitLabel = new Label
            {
                FontSize = 11,
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The converter is resolved once, when the card is built. If FindConverter returns
            // null, the binding shows ProfitLoss without any conversion.
            profitLabel.SetBinding(Label.TextProperty, new Binding("ProfitLoss", converter: FindConverter("priceConverter")));
            profitFrame.Content = profitLabel;
            resultStack.Children.Add(profitFrame);

            header.Children.Add(resultStack);

            // Expand indicator
            var expandIcon = new Image
            {
                Margin = new Thickness(0),
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent,
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 14
            };
            Grid.SetColumn(expandIcon, 3);
            expandIcon.SetDynamicResource(Image.SourceProperty, "ic_polygon");
            // This binding ignores the position. It looks up the nearest enclosing Expander and
            // follows its IsExpanded, turning the arrow 180 degrees while the card is open and
            // turning it back when the card closes.
            var expandedTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsExpanded", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))),
                Value = "True"
            };
            expandedTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 180d });
            expandIcon.Triggers.Add(expandedTrigger);
            header.Children.Add(expandIcon);

            expander.Header = header;
            // CreateOrderDetailsView is passed as the template's factory, so the details body is
            // created by the template rather than built together with the header.
            expander.ContentTemplate = new DataTemplate(CreateOrderDetailsView);

            // The Expander becomes the Frame's content, which places the header and details inside
            // the rounded, bordered card.
            card.Content = expander;
            root.Children.Add(card);
            return root;
        }

        /// <summary>
        /// These three properties read DataSource each time they are accessed, so callers get
        /// whatever source the list holds at that moment.
        /// </summary>
        public Syncfusion.DataSource.DataSource TradeListDataSource => tradeList.DataSource;

        public Syncfusion.DataSource.DataSource OrderListDataSource => orderList.DataSource;

        public Syncfusion.DataSource.DataSource FixedOrderListDataSource => fixedList.DataSource;

        private IValueConverter FindConverter(string key)
        {
            // The view's own resources are searched first, then the application's. A key found
            // here whose value is not an IValueConverter yields null, and the application
            // resources are not searched.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            // Null is returned when neither dictionary has the key, or when there are no
            // application resources.
            return null;
        }
    }
}
