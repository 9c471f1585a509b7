/*
 * Builds the edit-alert page's visual tree in code. It lays out a header with a back button and
 * the symbol name, a bid/ask price panel, a condition combo box, a price spinner and a submit
 * button. Controls get data through bindings to the page's BindingContext and colours through
 * dynamic resources, so neither has to exist when the tree is built. Static helpers build the
 * repeated frames, price columns and spin buttons and pick per-platform heights.
 */
using Syncfusion.SfNumericUpDown.XForms;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.EffectsView;
using Syncfusion.XForms.TextInputLayout;
using SyneTro.Converters;
using SyneTro.CustomControls;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using NumericUpDown = Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown;

namespace SyneTro.Views
{
	public partial class EditAlertPage : ContentPage
	{
		/// <summary>
		/// Assigned only at the end of InitializeComponent, so it is null until that method has
		/// run.
		/// </summary>
		private SfComboBox ConditionTypes;
		private SfTextInputLayout AlertValue;

		/// <summary>
		/// The InverseBoolConverter created here enables the submit button only while HasError is
		/// false. Content is set last, after the whole tree is built.
		/// </summary>
		private void InitializeComponent()
		{
			var boolConverter = new InverseBoolConverter();
			var resources = new ResourceDictionary();
			Resources = resources;
			resources.Add("boolConverter", boolConverter);

			NavigationPage.SetHasNavigationBar(this, false);
			SetDynamicResource(FlowDirectionProperty, "FlowDirction");
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
			SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");

			var rootGrid = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(0, 20, 0, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 10,
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star },
				},
			};

			// Header with back button and symbol name
			var headerGrid = new Grid
			{
				Padding = new Thickness(10, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto },
				},
			};
			Grid.SetRow(headerGrid, 0);

			var backImage = new Image
			{
				HeightRequest = 12,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 12,
			};
			backImage.SetDynamicResource(Image.SourceProperty, "icon_arrow_back");

			var backButton = new SfEffectsView
			{
				Margin = new Thickness(5, 0, 0, 0),
				Padding = new Thickness(0),
				HeightRequest = 30,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 30,
				Content = backImage,
			};
			Grid.SetColumn(backButton, 0);
			backButton.SetBinding(SfEffectsView.TouchUpCommandProperty, "BackCommand");
			backButton.SetDynamicResource(BackgroundColorProperty, "BtnBackBorderColor");
			backButton.SetValue(SfEffectsView.CornerRadiusProperty, new Thickness(21));
			backButton.SetValue(SfEffectsView.TouchDownEffectsProperty, SfEffects.Highlight);
			headerGrid.Children.Add(backButton);

			var titleLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 16,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.CenterAndExpand,
			};
			Grid.SetColumn(titleLabel, 1);
			titleLabel.SetBinding(Label.TextProperty, "Symbol.Name");
			titleLabel.SetDynamicResource(Label.TextColorProperty, "PageTitleColor");
			headerGrid.Children.Add(titleLabel);

			rootGrid.Children.Add(headerGrid);

			// Page body
			var contentGrid = new Grid
			{
				Margin = new Thickness(0, 10, 0, 0),
				Padding = new Thickness(0),
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 10,
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Star },
				},
			};
			Grid.SetRow(contentGrid, 1);

			var separator = new BoxView
			{
				HeightRequest = 1,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Color = Color.FromHex("#E1E4F4"),
			};
			Grid.SetRow(separator, 0);
			contentGrid.Children.Add(separator);

			// Bid / ask prices
			var priceGrid = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(10),
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 10,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			Grid.SetRow(priceGrid, 1);

			var priceFrame = CreateContentFrame(10);

			var priceColumns = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				FlowDirection = FlowDirection.LeftToRight,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star },
				},
			};

			priceColumns.Children.Add(CreatePriceColumn(0, "BID", "Symbol.FormattedBidWithSpread", "Symbol.BidColor"));

			var priceDivider = new BoxView
			{
				Margin = new Thickness(0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				WidthRequest = 1,
			};
			Grid.SetColumn(priceDivider, 1);
			priceDivider.SetDynamicResource(BoxView.ColorProperty, "AlrtLineColor");
			priceColumns.Children.Add(priceDivider);

			priceColumns.Children.Add(CreatePriceColumn(2, "ASK", "Symbol.FormattedAskWithSpread", "Symbol.AskColor"));

			priceFrame.Content = priceColumns;
			priceGrid.Children.Add(priceFrame);
			contentGrid.Children.Add(priceGrid);

			// Alert form
			var formGrid = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(10),
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 10,
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
				},
			};
			Grid.SetRow(formGrid, 2);

			var fieldsHost = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			Grid.SetRow(fieldsHost, 0);

			var fieldsFrame = CreateContentFrame(20);

			var fieldsGrid = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(70) },
					new RowDefinition { Height = new GridLength(70) },
					new RowDefinition { Height = GridLength.Auto },
				},
			};

			// Condition picker
			var conditionLayout = new SfTextInputLayout();
			Grid.SetRow(conditionLayout, 0);
			conditionLayout.SetValue(SfTextInputLayout.ContainerTypeProperty, ContainerType.Outlined);
			conditionLayout.SetDynamicResource(SfTextInputLayout.FocusedColorProperty, "TextBoxFocusColor");
			conditionLayout.SetValue(SfTextInputLayout.FocusedStrokeWidthProperty, 1d);
			conditionLayout.SetBinding(SfTextInputLayout.HintProperty, Translate("Condition"));
			conditionLayout.SetValue(SfTextInputLayout.OutlineCornerRadiusProperty, 12d);
			conditionLayout.SetDynamicResource(SfTextInputLayout.UnfocusedColorProperty, "TextBoxUnFocusColor");

			var conditionTypes = new SfComboBox
			{
				HeightRequest = 50,
				BackgroundColor = Color.Transparent,
			};
			conditionTypes.SetBinding(SfComboBox.SelectedIndexProperty, new Binding("SelectedIndex", BindingMode.TwoWay));
			conditionTypes.SetValue(SfComboBox.ShowClearButtonProperty, false);
			conditionTypes.SetBinding(SfComboBox.DataSourceProperty, "Collection");
			conditionTypes.SetDynamicResource(SfComboBox.TextColorProperty, "SecoundaryColor");
			conditionTypes.HeightRequest = PlatformHeight(25, 55);
			conditionLayout.SetValue(SfTextInputLayout.InputViewProperty, conditionTypes);
			fieldsGrid.Children.Add(conditionLayout);

			// Alert price
			var alertValue = new SfTextInputLayout();
			Grid.SetRow(alertValue, 1);
			alertValue.SetValue(SfTextInputLayout.ContainerTypeProperty, ContainerType.Outlined);
			alertValue.SetDynamicResource(SfTextInputLayout.FocusedColorProperty, "TextBoxFocusColor");
			alertValue.SetValue(SfTextInputLayout.FocusedStrokeWidthProperty, 1d);
			alertValue.SetValue(SfTextInputLayout.ErrorColorProperty, Color.Red);
			alertValue.SetBinding(SfTextInputLayout.ErrorTextProperty, "ErrorText");
			alertValue.SetBinding(SfTextInputLayout.HasErrorProperty, "HasError");
			alertValue.SetBinding(SfTextInputLayout.HintProperty, Translate("Value"));
			alertValue.SetValue(SfTextInputLayout.OutlineCornerRadiusProperty, 12d);
			alertValue.SetValue(SfTextInputLayout.ReserveSpaceForAssistiveLabelsProperty, false);
			alertValue.SetDynamicResource(SfTextInputLayout.UnfocusedColorProperty, "TextBoxUnFocusColor");

			var priceInput = new CustomNumericUpDown
			{
				Margin = new Thickness(0),
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			priceInput.SetValue(NumericUpDown.AllowNullProperty, false);
			priceInput.SetBinding(VisualElement.IsVisibleProperty, "MarketViewVisible");
			priceInput.SetValue(NumericUpDown.BorderColorProperty, Color.Transparent);
			priceInput.SetValue(NumericUpDown.MaximumProperty, 999999d);
			priceInput.SetBinding(NumericUpDown.MaximumDecimalDigitsProperty, "PipLocation");
			priceInput.SetValue(NumericUpDown.MinimumProperty, 0d);
			priceInput.SetValue(NumericUpDown.ParsingModeProperty, ParsingMode.Double);
			priceInput.SetValue(NumericUpDown.SpinButtonAlignmentProperty, SpinButtonAlignment.Both);
			priceInput.SetBinding(NumericUpDown.StepValueProperty, "StepValue");
			priceInput.SetValue(NumericUpDown.TextAlignmentProperty, TextAlignment.Center);
			priceInput.SetDynamicResource(NumericUpDown.TextColorProperty, "SecoundaryColor");
			priceInput.SetValue(NumericUpDown.ValueChangeModeProperty, ValueChangeMode.OnLostFocus);
			priceInput.SetBinding(NumericUpDown.ValueProperty, new Binding("PriceValue", BindingMode.TwoWay));
			priceInput.HeightRequest = PlatformHeight(30, 55);
			priceInput.SetValue(NumericUpDown.IncrementButtonSettingsProperty, CreateSpinButton("▲", LayoutOptions.Start));
			priceInput.SetValue(NumericUpDown.DecrementButtonSettingsProperty, CreateSpinButton("▼", LayoutOptions.End));
			alertValue.SetValue(SfTextInputLayout.InputViewProperty, priceInput);
			fieldsGrid.Children.Add(alertValue);

			fieldsFrame.Content = fieldsGrid;
			fieldsHost.Children.Add(fieldsFrame);
			formGrid.Children.Add(fieldsHost);

			// Submit
			var submitButton = new Button
			{
				Margin = new Thickness(0),
				CornerRadius = 10,
				FontSize = 14,
				HeightRequest = 50,
			};
			Grid.SetRow(submitButton, 1);
			submitButton.SetDynamicResource(BackgroundColorProperty, "PrimaryColor");
			submitButton.SetBinding(Button.CommandProperty, "CreateAlertCommand");
			submitButton.SetBinding(Button.TextProperty, Translate("UpdateAlert"));
			submitButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("HasError", converter: boolConverter));
			submitButton.SetDynamicResource(Button.TextColorProperty, "TertiaryColor");
			formGrid.Children.Add(submitButton);

			contentGrid.Children.Add(formGrid);
			rootGrid.Children.Add(contentGrid);

			ConditionTypes = conditionTypes;
			AlertValue = alertValue;

			Content = rootGrid;
		}

		private static Frame CreateContentFrame(double padding)
		{
			var frame = new Frame
			{
				Margin = new Thickness(0),
				Padding = new Thickness(padding),
				CornerRadius = 11,
				HasShadow = false,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			frame.SetDynamicResource(BackgroundColorProperty, "AlrtContentBgColor");
			frame.SetDynamicResource(Frame.BorderColorProperty, "AlrtContentBorderColor");
			return frame;
		}

		/// <summary>
		/// The column index places the stack in the price grid. Bid uses 0 and ask uses 2, with the
		/// divider in column 1.
		/// </summary>
		private static StackLayout CreatePriceColumn(int column, string captionKey, string pricePath, string colorPath)
		{
			var stack = new StackLayout
			{
				Padding = new Thickness(0, 20),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Spacing = 5,
				VerticalOptions = LayoutOptions.CenterAndExpand,
			};
			Grid.SetColumn(stack, column);

			var caption = new Label
			{
				Padding = new Thickness(0),
				FontAttributes = FontAttributes.Bold,
				FontSize = 20,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
			};
			caption.SetBinding(Label.TextProperty, Translate(captionKey));
			caption.SetDynamicResource(Label.TextColorProperty, "AlrtBidTextColor");
			stack.Children.Add(caption);

			var price = new Label
			{
				Padding = new Thickness(0),
				FontSize = 16,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				VerticalTextAlignment = TextAlignment.Center,
			};
			price.SetBinding(Label.TextProperty, pricePath);
			// The price colour comes from the bound view model, while the caption uses a fixed
			// resource colour.
			price.SetBinding(Label.TextColorProperty, colorPath);
			stack.Children.Add(price);

			return stack;
		}

		private static UpDownButtonSettings CreateSpinButton(string icon, LayoutOptions horizontalOptions)
		{
			var settings = new UpDownButtonSettings();
			settings.SetValue(View.MarginProperty, new Thickness(0));
			((IDynamicResourceHandler)settings).SetDynamicResource(UpDownButtonSettings.ButtonFontColorProperty, "SecoundaryColor");
			settings.SetValue(UpDownButtonSettings.ButtonFontIconProperty, icon);
			settings.SetValue(UpDownButtonSettings.ButtonFontSizeProperty, 15d);
			settings.SetValue(UpDownButtonSettings.ButtonHeightProperty, 30d);
			settings.SetValue(UpDownButtonSettings.ButtonWidthProperty, 30d);
			settings.SetValue(View.HorizontalOptionsProperty, horizontalOptions);
			settings.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
			return settings;
		}

		private static BindingBase Translate(string text)
		{
			// Runs the TranslateExtension with no service provider and returns the resulting
			// binding.
			return ((Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)new TranslateExtension { Text = text }).ProvideValue(null);
		}

		/// <summary>
		/// For example, PlatformHeight(25, 55) returns 25 on iOS, 55 on Android or "Windows", and 0
		/// on any other platform.
		/// </summary>
		private static double PlatformHeight(double iOSHeight, double otherHeight)
		{
			switch (Device.RuntimePlatform)
			{
				case Device.iOS:
					return iOSHeight;
				case Device.Android:
				case "Windows":
					return otherHeight;
				default:
					return 0;
			}
		}
	}
}
