/*
 * Sets up the trade screen and builds the expandable details grid used in item templates. The
 * constructor loads the XAML, stores this view on the shared VertexAppManager instance, and
 * assigns templates to the three lists. CreateOrderDetailsView lays out a divider in row 0 and
 * five caption, colon and value rows. Captions come from translation bindings, and values bind to
 * paths on each item's BindingContext. All colours are dynamic resources, so they follow the
 * current resource dictionaries.
 */
using SyneTro.CustomControls;
using SyneTro.Helpers;
using SyneTro.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro
{
	public partial class TradeView : ContentView
	{
		public TradeView()
		{
			// Must run first, since it creates tradeList, orderList and fixedList, which the next
			// lines use.
			InitializeComponent();
			VertexAppManager.Instance.TradePage = this;
			tradeList.ItemTemplate = new DataTemplate(LoadTradeItem);
			// The pending-order template gets a back reference to this view through root.
			orderList.ItemTemplate = new DataTemplate(new PendingOrderTemplate { root = this }.LoadDataTemplate);
			fixedList.ItemTemplate = CreateFixedTradeTemplate();
		}

		/// <summary>
		/// Builds the details grid that the trade and order cards show when expanded.
		/// </summary>
		private static Grid CreateOrderDetailsView()
		{
			var grid = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(25, 10),
				ColumnSpacing = 10,
				RowSpacing = 7
			};

			// Row 0 holds the divider, and rows 1 to 5 hold the detail rows added below.
			for (int row = 0; row < 6; row++)
			{
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			}

			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			// The star column takes the remaining width, so long values sit beside fixed-width
			// captions.
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			// A margin of -30 exceeds the 25 padding, so the line reaches 5 past each grid edge.
			var line = new BoxView
			{
				Margin = new Thickness(-30, 0),
				HeightRequest = 1,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.StartAndExpand
			};
			Grid.SetRow(line, 0);
			Grid.SetColumn(line, 0);
			Grid.SetColumnSpan(line, 4);
			line.SetDynamicResource(BoxView.ColorProperty, "TrdLineColor");
			grid.Children.Add(line);

			AddDetailRow(grid, 1, "OrderID", "Id");
			AddDetailRow(grid, 2, "SLPrice", "FormattedStopLoss");
			AddDetailRow(grid, 3, "TPPrice", "FormattedTakeProfit");
			AddDetailRow(grid, 4, "TimeDate", "Time");
			AddDetailRow(grid, 5, "Comment", "Note");

			return grid;
		}

		private static void AddDetailRow(Grid grid, int row, string captionKey, string valuePath)
		{
			var caption = CreateDetailLabel(row, 0, LayoutOptions.FillAndExpand, TextAlignment.Start, "TrdSubContentTextColor");
			var translation = new TranslateExtension { Text = captionKey };
			// Evaluates the markup extension in code with no service provider and binds the
			// caption to the binding it returns.
			caption.SetBinding(Label.TextProperty, ((IMarkupExtension<BindingBase>)translation).ProvideValue(null));
			grid.Children.Add(caption);

			var separator = CreateDetailLabel(row, 1, LayoutOptions.FillAndExpand, TextAlignment.Center, "TrdSubContentTextColor");
			separator.Text = ":";
			grid.Children.Add(separator);

			var value = CreateDetailLabel(row, 2, LayoutOptions.EndAndExpand, TextAlignment.End, "TrdSubContentValueTextColor");
			// Resolved against the item's BindingContext, for example FormattedStopLoss in row 2.
			value.SetBinding(Label.TextProperty, new Binding(valuePath));
			grid.Children.Add(value);
		}

		private static Label CreateDetailLabel(int row, int column, LayoutOptions horizontalOptions, TextAlignment horizontalTextAlignment, string textColorKey)
		{
			var label = new Label
			{
				FontSize = 12,
				HorizontalOptions = horizontalOptions,
				HorizontalTextAlignment = horizontalTextAlignment,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(label, row);
			Grid.SetColumn(label, column);
			label.SetDynamicResource(Label.TextColorProperty, textColorKey);
			return label;
		}
	}
}
