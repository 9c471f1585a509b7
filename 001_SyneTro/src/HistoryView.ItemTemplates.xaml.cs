/*
 * Builds in code the card shown for each history entry: a themed frame holding an expander whose
 * header summarizes the entry and whose body lists further fields. LoadHistoryItemTemplate lays
 * out the header and hands LoadHistoryDetailTemplate to the expander as its content template. Both
 * methods create their labels through CreateHistoryLabel, which places each label in a grid cell.
 * Text is bound by property name against the item's binding context, while colors come from
 * dynamic resource keys. FindConverter resolves a value converter by key, looking in the view's
 * resources first and then the application's.
 */
using System;
using SyneTro.ViewsModels;
using SyneTro.Responses;
using System.ComponentModel;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
    public partial class HistoryView : ContentView, INotifyPropertyChanged
    {

        // Card for one history entry: a header grid inside an expander, the details come from the content template.
        private object LoadHistoryItemTemplate()
        {
            var historyFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0, 10),
                CornerRadius = 11f,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Background and border are dynamic resources, so the card follows changes to these
            // resource keys at runtime instead of keeping fixed colors.
            historyFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "HstryFrmBgColor");
            historyFrame.SetDynamicResource(Frame.BorderColorProperty, "HstryFrmBorderColor");

            var expander = new Expander();

            var headerGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(5, 0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // Three auto-height rows: the symbol, then date, type, profit and the arrow, then
            // price and amount.
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Column 0 sizes to its content, column 3 is fixed at 30, and columns 1 and 2 split
            // the rest equally. For example, with 330 units available and column 0 measuring 100,
            // columns 1 and 2 get 100 each.
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

            var symbolLabel = CreateHistoryLabel(0, 0, 16, TextAlignment.Center, true);
            // Spans all four columns so the symbol is centered across the whole card width.
            Grid.SetColumnSpan(symbolLabel, 4);
            symbolLabel.SetBinding(Label.TextProperty, "SymbolName");
            symbolLabel.SetDynamicResource(Label.TextColorProperty, "HstryContentHeaderTextColor");
            headerGrid.Children.Add(symbolLabel);

            var dateLabel = CreateHistoryLabel(1, 0, 14, TextAlignment.Start, false);
            dateLabel.SetBinding(Label.TextProperty, "DateTime");
            dateLabel.SetDynamicResource(Label.TextColorProperty, "HstryContentTextColor");
            headerGrid.Children.Add(dateLabel);

            var typeLabel = CreateHistoryLabel(1, 1, 14, TextAlignment.Center, false);
            typeLabel.SetBinding(Label.TextProperty, "FormattedType");
            typeLabel.SetDynamicResource(Label.TextColorProperty, "HstryContentCloseTextColor");
            headerGrid.Children.Add(typeLabel);

            // Two labels share row 1, column 2, and which one shows depends on HasPL. This label
            // passes HasPL through the converter found under "boolConverter". If that lookup
            // returns null, the binding has no converter and both labels follow HasPL directly.
            var plainProfitLabel = CreateHistoryLabel(1, 2, 14, TextAlignment.Center, true);
            plainProfitLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasPL", converter: FindConverter("boolConverter")));
            plainProfitLabel.SetBinding(Label.TextProperty, "FormattedProfitLoss");
            plainProfitLabel.SetDynamicResource(Label.TextColorProperty, "HstryContentHeaderTextColor");
            headerGrid.Children.Add(plainProfitLabel);

            // Same text as the label above, but its color is bound to ProfitColor rather than a
            // theme resource.
            var colouredProfitLabel = CreateHistoryLabel(1, 2, 14, TextAlignment.Center, true);
            colouredProfitLabel.SetBinding(VisualElement.IsVisibleProperty, "HasPL");
            colouredProfitLabel.SetBinding(Label.TextProperty, "FormattedProfitLoss");
            colouredProfitLabel.SetBinding(Label.TextColorProperty, "ProfitColor");
            headerGrid.Children.Add(colouredProfitLabel);

            var priceLabel = CreateHistoryLabel(2, 0, 14, TextAlignment.Start, false);
            priceLabel.SetBinding(Label.TextProperty, "OpenAndClosePrice");
            priceLabel.SetDynamicResource(Label.TextColorProperty, "HstryContentTextColor");
            headerGrid.Children.Add(priceLabel);

            var amountLabel = CreateHistoryLabel(2, 1, 14, TextAlignment.Center, false);
            amountLabel.SetBinding(Label.TextProperty, "FormattedAmount");
            amountLabel.SetDynamicResource(Label.TextColorProperty, "HstryContentTextColor");
            headerGrid.Children.Add(amountLabel);

            // Round 40 by 40 holder for the expand arrow in row 1, column 3 of the header.
            var arrowFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                CornerRadius = 30f,
                HasShadow = false,
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(arrowFrame, 1);
            Grid.SetColumn(arrowFrame, 3);
            arrowFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");

            var arrowImage = new Image
            {
                Margin = new Thickness(0),
                Aspect = Aspect.AspectFit,
                HeightRequest = 9,
                WidthRequest = 16,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(arrowImage, 3);
            arrowImage.SetDynamicResource(VisualElement.BackgroundColorProperty, "TransparentColor");
            arrowImage.SetDynamicResource(Image.SourceProperty, "ic_polygon");

            // Finds the enclosing Expander through FindAncestor, so it only resolves once the
            // image sits inside the expander's visual tree.
            var expandedTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsExpanded", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(Expander))),
                Value = "True"
            };
            // While the condition holds, the arrow is turned 180 degrees. When it stops holding,
            // the trigger restores the earlier rotation.
            expandedTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 180d });
            arrowImage.Triggers.Add(expandedTrigger);

            arrowFrame.Content = arrowImage;
            headerGrid.Children.Add(arrowFrame);

            expander.Header = headerGrid;
            // The template calls this delegate to build a fresh detail grid, so cards never share
            // one content instance.
            expander.ContentTemplate = new DataTemplate(LoadHistoryDetailTemplate);
            historyFrame.Content = expander;
            return historyFrame;
        }

        // Body of a history card: ticket, commission and comment of the entry, one row each.
        private object LoadHistoryDetailTemplate()
        {
            var grid = new Grid { Padding = new Thickness(25, 10), ColumnSpacing = 10, RowSpacing = 7 };
            // Captions and paths are paired by index, and the loop runs over captions, so paths
            // needs at least as many entries. Note that the third row shows the "Comment" caption
            // but binds Note.
            string[] captions = { "Ticket", "Commission", "Comment" };
            string[] paths = { "Ticket", "Commission", "Note" };
            for (int row = 0; row < captions.Length; row++)
            {
                var caption = CreateHistoryLabel(row, 0, 12, TextAlignment.Start, false);
                // The caption text comes from the binding that TranslateExtension provides for the
                // caption key, not from the raw string.
                caption.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = captions[row] }).ProvideValue(null));
                caption.SetDynamicResource(Label.TextColorProperty, "HstryContentTextColor");
                grid.Children.Add(caption);
                // The value sits in column 1 and is end-aligned, opposite its caption.
                var value = CreateHistoryLabel(row, 1, 12, TextAlignment.End, false);
                value.SetBinding(Label.TextProperty, paths[row]);
                value.SetDynamicResource(Label.TextColorProperty, "HstryContentTextColor");
                grid.Children.Add(value);
            }
            return grid;
        }

        private static Label CreateHistoryLabel(int row, int column, double fontSize, TextAlignment horizontalAlignment, bool bold)
        {
            var label = new Label
            {
                FontSize = fontSize,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = horizontalAlignment,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Labels that are not bold keep the default font attributes.
            if (bold)
                label.FontAttributes = FontAttributes.Bold;
            // Row and column are attached properties and only take effect once the label is added
            // to a Grid.
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            return label;
        }

        private IValueConverter FindConverter(string key)
        {
            // If a value found under the key isn't an IValueConverter, the cast returns null. The
            // lookup then ends there rather than falling through to the application's dictionary.
            if (Resources != null && Resources.TryGetValue(key, out var converter))
                return converter as IValueConverter;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out converter))
                return converter as IValueConverter;
            // Null when neither dictionary holds the key.
            return null;
        }
	}
}
