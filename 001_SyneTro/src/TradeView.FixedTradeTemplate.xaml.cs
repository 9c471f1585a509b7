/*
 * Builds, in code, the item template for the fixed trades list. Each item is a framed card. Its
 * header shows the symbol, remaining amount, open price and an arrow. Its collapsible body is a
 * caption, colon and value grid holding order id, amount, date time and comment.
 * CreateFixedTradeTemplate assembles the card, and the static helpers build each detail label and
 * place it by grid row and column. Taps on header labels run the ShowFixedDetailsCommand of
 * fixedList's binding context with the tapped trade, and every color is a dynamic resource so
 * theme changes restyle cards already shown.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SyneTro.CustomControls;
using SyneTro.Models;
using Syncfusion.XForms.PopupLayout;
using SyneTro.Responses;
using SyneTro.ViewModels;
using SyneTro.Converters;
using Xamarin.CommunityToolkit.Extensions;
using ToolkitExpander = Xamarin.CommunityToolkit.UI.Views.Expander;

namespace SyneTro
{
	public partial class TradeView : ContentView
	{
		// Item layout of the fixed trades list: a collapsible card per trade.
		private DataTemplate CreateFixedTradeTemplate ()
		{
			// The factory runs for each item the list realizes, so every card gets its own
			// controls and tap recognizers.
			return new DataTemplate (() =>
			{
				var headerGrid = new Grid
				{
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					RowSpacing = 5
				};
				// Symbol sits in row 0 and remaining amount in row 1.
				headerGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				headerGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				headerGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
				headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
				headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
				// Columns 1 and 2 split the leftover width equally, and the fixed 20-unit column
				// holds the arrow.
				headerGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (20) });

				var symbolLabel = new Label
				{
					Margin = new Thickness (5, 0, 8, 0),
					Padding = new Thickness (0, 0, 10, 0),
					FontAttributes = FontAttributes.Bold,
					FontFamily = "Calibrilight",
					FontSize = 16
				};
				Grid.SetRow (symbolLabel, 0);
				Grid.SetColumn (symbolLabel, 0);
				symbolLabel.SetBinding (Label.TextProperty, new Binding ("SymbolName"));
				symbolLabel.SetDynamicResource (Label.TextColorProperty, "TrdContentHeaderTextColor");
				// Symbol, remaining amount and open price each get a separate recognizer instance
				// that all run the same details command.
				symbolLabel.GestureRecognizers.Add (CreateFixedDetailsTap ());
				headerGrid.Children.Add (symbolLabel);

				var remainingLabel = new Label
				{
					Margin = new Thickness (5, 0, 0, 0),
					FontSize = 13
				};
				Grid.SetRow (remainingLabel, 1);
				Grid.SetColumn (remainingLabel, 0);
				// Spanning columns 0 and 1 gives the remaining-amount text more room than the
				// auto-sized symbol column alone.
				Grid.SetColumnSpan (remainingLabel, 2);
				// The FormattedRemainingAmount value is shown through the converter looked up
				// under this key rather than as raw text.
				remainingLabel.SetBinding (Label.TextProperty, new Binding ("FormattedRemainingAmount", converter: FindConverter ("RemainingAmountwithDescConverter")));
				remainingLabel.SetDynamicResource (Label.TextColorProperty, "TrdContentTextColor");
				remainingLabel.GestureRecognizers.Add (CreateFixedDetailsTap ());
				headerGrid.Children.Add (remainingLabel);

				var openPriceLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontFamily = "Calibrilight",
					FontSize = 16,
					VerticalOptions = LayoutOptions.StartAndExpand,
					VerticalTextAlignment = TextAlignment.Center
				};
				// No row is set, so the label stays in the default row 0, beside the symbol.
				Grid.SetColumn (openPriceLabel, 2);
				openPriceLabel.SetBinding (Label.TextProperty, new Binding ("FormattedOpenPrice"));
				openPriceLabel.SetDynamicResource (Label.TextColorProperty, "TrdContentTextColor");
				openPriceLabel.GestureRecognizers.Add (CreateFixedDetailsTap ());
				headerGrid.Children.Add (openPriceLabel);

				var arrowImage = new Image
				{
					Margin = new Thickness (0, 0, 4, 0),
					HeightRequest = 15,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Fill
				};
				Grid.SetRow (arrowImage, 0);
				// Spanning both content rows centers the arrow against the two header lines.
				Grid.SetRowSpan (arrowImage, 2);
				Grid.SetColumn (arrowImage, 3);
				arrowImage.SetDynamicResource (Image.SourceProperty, "ic_polygon");
				// The trigger binds to IsExpanded of the nearest Expander up the visual tree.
				// While it matches true, the arrow is turned 180 degrees, and the rotation is
				// undone when the card collapses.
				var expandedTrigger = new DataTrigger (typeof (Image))
				{
					Binding = new Binding ("IsExpanded", source: new RelativeBindingSource (RelativeBindingSourceMode.FindAncestor, typeof (ToolkitExpander))),
					Value = "True"
				};
				expandedTrigger.Setters.Add (new Setter { Property = VisualElement.RotationProperty, Value = 180d });
				arrowImage.Triggers.Add (expandedTrigger);
				headerGrid.Children.Add (arrowImage);

				var detailsGrid = new Grid
				{
					Margin = new Thickness (5, 0),
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					RowSpacing = 0
				};
				// Row 0 holds the separator, and rows 1 to 4 hold order id, amount, date time and
				// comment.
				for (int row = 0; row < 5; row++)
					detailsGrid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				detailsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
				detailsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
				detailsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Star });
				// Captions use the auto column 0, colons column 1 and values column 2. The 30-unit
				// column 3 stays empty except under the separator.
				detailsGrid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (30) });

				var separator = new BoxView
				{
					Margin = new Thickness (-30, 0),
					HeightRequest = 1,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.StartAndExpand
				};
				Grid.SetRow (separator, 0);
				Grid.SetColumn (separator, 0);
				Grid.SetColumnSpan (separator, 4);
				separator.SetDynamicResource (BoxView.ColorProperty, "TrdLineColor");
				detailsGrid.Children.Add (separator);

				detailsGrid.Children.Add (CreateCaptionLabel (1, "OrderID"));
				detailsGrid.Children.Add (CreateCaptionLabel (2, "Amount"));
				detailsGrid.Children.Add (CreateCaptionLabel (3, "DateTime"));
				detailsGrid.Children.Add (CreateCaptionLabel (4, "Comment"));

				detailsGrid.Children.Add (CreateColonLabel (1));
				detailsGrid.Children.Add (CreateColonLabel (2));
				detailsGrid.Children.Add (CreateColonLabel (3));
				detailsGrid.Children.Add (CreateColonLabel (4));

				// The order id is not pushed to the column end, unlike the other three values.
				detailsGrid.Children.Add (CreateValueLabel (1, "Id", false));
				detailsGrid.Children.Add (CreateValueLabel (2, "FormattedAmount", true));
				detailsGrid.Children.Add (CreateValueLabel (3, "Time", true));
				detailsGrid.Children.Add (CreateValueLabel (4, "Note", true));

				// The header stays visible, and detailsGrid is shown only while the expander is
				// expanded.
				var expander = new ToolkitExpander
				{
					Header = headerGrid,
					Content = detailsGrid
				};

				var frame = new Frame
				{
					Margin = new Thickness (0),
					Padding = new Thickness (10),
					CornerRadius = 11,
					HasShadow = false,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Content = expander
				};
				frame.SetDynamicResource (VisualElement.BackgroundColorProperty, "TrdFrmBgColor");
				frame.SetDynamicResource (Frame.BorderColorProperty, "TrdFrmBorderColor");

				// The frame is wrapped in a StackLayout that serves as the template root.
				var root = new StackLayout ();
				root.Children.Add (frame);
				return root;
			});
		}

		private TapGestureRecognizer CreateFixedDetailsTap ()
		{
			var tap = new TapGestureRecognizer ();
			// The source is fixedList, not the item, so this path reaches the list's view model
			// for the command.
			tap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("BindingContext.ShowFixedDetailsCommand", source: fixedList));
			// The "." path passes the item's own binding context, the tapped trade, as the command
			// parameter.
			tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));
			return tap;
		}

		/// <summary>
		/// Places a localized caption in column 0 of the given row.
		/// </summary>
		private static Label CreateCaptionLabel (int row, string textKey)
		{
			var label = new Label
			{
				Margin = new Thickness (1),
				FontFamily = "Calibrilight",
				FontSize = 15,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			Grid.SetRow (label, row);
			Grid.SetColumn (label, 0);
			var translation = new TranslateExtension { Text = textKey };
			// Outside XAML, the extension is asked directly for its binding, here without a
			// service provider, and that binding supplies the translated text for textKey.
			label.SetBinding (Label.TextProperty, ((IMarkupExtension<BindingBase>)translation).ProvideValue (null));
			label.SetDynamicResource (Label.TextColorProperty, "TrdSubContentTextColor");
			return label;
		}

		private static Label CreateColonLabel (int row)
		{
			var label = new Label
			{
				FontSize = 12,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				Text = ":",
				VerticalOptions = LayoutOptions.CenterAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow (label, row);
			// Colons share column 1 so they line up between captions and values.
			Grid.SetColumn (label, 1);
			label.SetDynamicResource (Label.TextColorProperty, "TrdSubContentTextColor");
			return label;
		}

		/// <summary>
		/// Text is always end-aligned inside the label. When alignEnd is false, the label keeps its
		/// default horizontal options and fills column 2. When it is true, the label shrinks to its
		/// text at the column end.
		/// </summary>
		private static Label CreateValueLabel (int row, string path, bool alignEnd)
		{
			var label = new Label
			{
				Margin = new Thickness (1),
				FontFamily = "Calibrilight",
				FontSize = 15,
				HorizontalTextAlignment = TextAlignment.End
			};
			if (alignEnd)
				label.HorizontalOptions = LayoutOptions.End;
			Grid.SetRow (label, row);
			Grid.SetColumn (label, 2);
			// The value binds to the trade item through the path given by the caller.
			label.SetBinding (Label.TextProperty, new Binding (path));
			label.SetDynamicResource (Label.TextColorProperty, "TrdContentTextColor");
			return label;
		}
	}
}
