/*
 * Builds a change-password page entirely in code. The page has a header with a translated title
 * and a back button, a lock image, a framed form of three password fields, and a confirm button.
 * InitializeComponent creates the three SfTextInputLayout fields and registers them by name. It
 * then sets page-level resources and a new ChangePWViewmodel as the binding context, and only
 * after that assembles the grids. Each field's entry binds its text to a view-model property and
 * calls checkPW when it loses focus. Error texts, error flags, BackCommand, ChangePWCommand and
 * isEnabled are all read back through bindings on that view model.
 */
using Syncfusion.XForms.EffectsView;
using Syncfusion.XForms.TextInputLayout;
using SyneTro.ViewsModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    public partial class ChangePWpage : ContentPage
	{
		/// <summary>
		/// Created in InitializeComponent before RegisterNames and CreateForm run, since both read
		/// these fields and would fail on null.
		/// </summary>
		private SfTextInputLayout pwLayout;
		private SfTextInputLayout Newpw;
		private SfTextInputLayout ConfirmNewpw;

		public ChangePWpage ()
		{
			InitializeComponent ();
		}

		private void Entry_focused(object sender, FocusEventArgs e)
		{
		}

		/// <summary>
		/// Every password entry raises this, so validation reruns whenever any of the three fields
		/// loses focus. The cast throws if BindingContext is not a ChangePWViewmodel.
		/// </summary>
		private void Entry_Unfocused(object sender, FocusEventArgs e)
		{
			((ChangePWViewmodel)BindingContext).checkPW();
		}

		/// <summary>
		/// The layouts are created and named first because CreateForm and CreateLeadingIcon read
		/// these fields. The binding context is set before the children are built, so their
		/// bindings resolve against the view model. The third root row is declared but never given
		/// a child.
		/// </summary>
		private void InitializeComponent()
		{
			pwLayout = new SfTextInputLayout();
			Newpw = new SfTextInputLayout();
			ConfirmNewpw = new SfTextInputLayout();
			RegisterNames();

			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			SetDynamicResource(BackgroundColorProperty, "PageBackgroundColor1");
			SetDynamicResource(FlowDirectionProperty, "FlowDirction");
			NavigationPage.SetHasNavigationBar(this, false);
			BindingContext = new ChangePWViewmodel();

			var rootGrid = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(0, 20, 0, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			rootGrid.Children.Add(CreateHeader());
			rootGrid.Children.Add(CreateBody());

			Content = rootGrid;
		}

		private void RegisterNames()
		{
			// Reuses an existing name scope when the page has one, otherwise attaches a new one,
			// so FindByName can find the three fields.
			var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
			Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
			RegisterName(nameScope, "pwLayout", pwLayout);
			RegisterName(nameScope, "Newpw", Newpw);
			RegisterName(nameScope, "ConfirmNewpw", ConfirmNewpw);
		}

		private static void RegisterName(Xamarin.Forms.Internals.INameScope nameScope, string name, Element element)
		{
			nameScope.RegisterName(name, element);
			// Fills StyleId only when it is unset, so a value already set is kept.
			if (element.StyleId == null)
			{
				element.StyleId = name;
			}
		}

		private Grid CreateHeader()
		{
			var header = new Grid
			{
				Padding = new Thickness(10, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetRow(header, 0);

			var title = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = 16,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			// The title text comes from a translation binding for the key, not from a literal
			// string.
			title.SetBinding(Label.TextProperty, Translate("ChangePassword"));
			title.SetDynamicResource(Label.TextColorProperty, "PageTitleColor");
			header.Children.Add(title);

			var backIcon = new Image
			{
				HeightRequest = 12,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 12
			};
			backIcon.SetDynamicResource(Image.SourceProperty, "icon_arrow_back");

			// The inner view scales on touch and runs BackCommand on touch-down rather than on
			// release. Its 1-unit margin leaves a thin ring of the outer view's border colour
			// visible around it.
			var backInner = new SfEffectsView
			{
				Margin = new Thickness(1),
				Padding = new Thickness(0),
				CornerRadius = new Thickness(21),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				TouchDownEffects = SfEffects.Scale,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			backInner.SetDynamicResource(BackgroundColorProperty, "BtnBackBgColor");
			backInner.SetBinding(SfEffectsView.TouchDownCommandProperty, new Binding("BackCommand"));
			backInner.Content = backIcon;

			var backBorder = new SfEffectsView
			{
				Margin = new Thickness(5, 0, 0, 0),
				Padding = new Thickness(0),
				CornerRadius = new Thickness(21),
				HeightRequest = 30,
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TouchDownEffects = SfEffects.Highlight,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 30
			};
			backBorder.SetDynamicResource(BackgroundColorProperty, "BtnBackBorderColor");
			backBorder.Content = backInner;
			header.Children.Add(backBorder);

			return header;
		}

		private Grid CreateBody()
		{
			var body = new Grid
			{
				Margin = new Thickness(0, 20, 0, 0),
				Padding = new Thickness(0),
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 10,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetRow(body, 1);
			body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			// Rows are 0 separator, 1 lock image, 2 form, 3 button. Only row 1 takes a star share,
			// and the rest size to their content.
			body.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.6, GridUnitType.Star) });
			body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			body.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var separator = new BoxView
			{
				HeightRequest = 1,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Color = Color.FromHex("#E1E4F4")
			};
			Grid.SetRow(separator, 0);
			body.Children.Add(separator);

			var lockImage = new Image
			{
				Aspect = Aspect.AspectFit,
				HeightRequest = 143,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				Source = "ic_pass_lock",
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 133
			};
			Grid.SetRow(lockImage, 1);
			body.Children.Add(lockImage);

			body.Children.Add(CreateForm());

			var confirmButton = new Button
			{
				Margin = new Thickness(10),
				CornerRadius = 10,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				TextColor = Color.White,
				VerticalOptions = LayoutOptions.EndAndExpand
			};
			Grid.SetRow(confirmButton, 3);
			confirmButton.SetDynamicResource(BackgroundColorProperty, "AdvBtnBuyerTextColor");
			confirmButton.SetBinding(Button.CommandProperty, new Binding("ChangePWCommand"));
			// The view model's isEnabled decides whether the confirm command can be tapped at all.
			confirmButton.SetBinding(IsEnabledProperty, new Binding("isEnabled"));
			confirmButton.SetBinding(Button.TextProperty, Translate("Confirm"));
			body.Children.Add(confirmButton);

			return body;
		}

		private Grid CreateForm()
		{
			var formGrid = new Grid
			{
				Margin = new Thickness(0),
				Padding = new Thickness(10),
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 10,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			Grid.SetRow(formGrid, 2);

			var frame = new Frame
			{
				Margin = new Thickness(0),
				Padding = new Thickness(20),
				CornerRadius = 11,
				HasShadow = false,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			frame.SetDynamicResource(BackgroundColorProperty, "AlrtContentBgColor");
			frame.SetDynamicResource(Frame.BorderColorProperty, "AlrtContentBorderColor");

			var stack = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 10,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// Only this layout and Newpw get a transparent container background. The confirmation
			// field keeps the style's background and adds a 20-unit bottom margin.
			pwLayout.Margin = new Thickness(5, 0, 5, 0);
			pwLayout.ContainerBackgroundColor = Color.Transparent;
			SetupPasswordLayout(pwLayout, "OldPassword", "OldPW");
			// The old-password field shows OldPW errors, and the new-password field has no error
			// bindings. NewPW errors appear under the confirmation field instead.
			pwLayout.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("OldPWError"));
			pwLayout.SetBinding(SfTextInputLayout.HasErrorProperty, new Binding("OldPWHasError"));
			stack.Children.Add(pwLayout);

			Newpw.Margin = new Thickness(5, 0, 5, 0);
			Newpw.ContainerBackgroundColor = Color.Transparent;
			Newpw.HorizontalOptions = LayoutOptions.FillAndExpand;
			SetupPasswordLayout(Newpw, "NewPassword", "NewPW");
			stack.Children.Add(Newpw);

			ConfirmNewpw.Margin = new Thickness(5, 0, 5, 20);
			ConfirmNewpw.HorizontalOptions = LayoutOptions.FillAndExpand;
			SetupPasswordLayout(ConfirmNewpw, "ConfirmPassword", "ConfirmedNewPW");
			ConfirmNewpw.SetBinding(SfTextInputLayout.ErrorTextProperty, new Binding("NewPWError"));
			ConfirmNewpw.SetBinding(SfTextInputLayout.HasErrorProperty, new Binding("NewPWHasError"));
			stack.Children.Add(ConfirmNewpw);

			frame.Content = stack;
			formGrid.Children.Add(frame);
			return formGrid;
		}

		/// <summary>
		/// hintKey is a translation key and textPath is the view-model property the entry binds to.
		/// A fresh Entry is built on each call, so every layout owns its own input, with both focus
		/// handlers attached.
		/// </summary>
		private void SetupPasswordLayout(SfTextInputLayout layout, string hintKey, string textPath)
		{
			layout.ContainerType = ContainerType.Filled;
			layout.EnablePasswordVisibilityToggle = true;
			// With this false, the hint stays inside the box until the field is focused or has
			// text.
			layout.IsHintAlwaysFloated = false;
			layout.LeadingViewPosition = ViewPosition.Inside;
			layout.SetDynamicResource(SfTextInputLayout.FocusedColorProperty, "TextBoxFocusColor");
			layout.SetDynamicResource(SfTextInputLayout.UnfocusedColorProperty, "TextBoxUnFocusColor");
			layout.SetDynamicResource(StyleProperty, "LoginSfTextInputLayoutStyle");
			layout.SetBinding(SfTextInputLayout.HintProperty, Translate(hintKey));
			layout.HintLabelStyle = CreateLabelStyle(16);
			layout.HelperLabelStyle = CreateLabelStyle(12);
			layout.ErrorLabelStyle = CreateLabelStyle(12);
			layout.LeadingView = CreateLeadingIcon();

			var entry = new Entry
			{
				IsPassword = true,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			entry.Focused += Entry_focused;
			entry.SetBinding(Entry.TextProperty, new Binding(textPath));
			entry.SetDynamicResource(Entry.TextColorProperty, "PageTitleColor");
			entry.Unfocused += Entry_Unfocused;
			layout.InputView = entry;
		}

		private Label CreateLeadingIcon()
		{
			// On iOS and Android the letter is drawn with the InputLayoutIcons font. Elsewhere
			// FontFamily is null, so the default font renders it.
			var icon = new Label
			{
				FontSize = 18,
				Text = "K",
				VerticalTextAlignment = TextAlignment.Center,
				FontFamily = Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android
					? "InputLayoutIcons"
					: null
			};
			icon.SetBinding(Label.TextColorProperty, new Binding("CurrentActiveColor", source: pwLayout));
			return icon;
		}

		private static LabelStyle CreateLabelStyle(double fontSize)
		{
			var style = new LabelStyle();
			// Only the font size is set; every other label style property keeps its default.
			style.SetValue(LabelStyle.FontSizeProperty, fontSize);
			return style;
		}

		private static BindingBase Translate(string key)
		{
			// Calls the translate extension's ProvideValue directly with a null service provider
			// and returns the binding it produces for the key.
			return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = key }).ProvideValue(null);
		}
    }
}
