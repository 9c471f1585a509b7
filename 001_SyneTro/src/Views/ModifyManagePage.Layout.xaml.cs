using System;
using System.ComponentModel;
using Syncfusion.SfNumericUpDown.XForms;
using Syncfusion.XForms.EffectsView;
using Syncfusion.XForms.TextInputLayout;
using SyneTro.CustomControls;
using SyneTro.Models;
using SyneTro.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
    public partial class ModifyManagePage : ContentPage
    {
        private new Label Title;
        private SfNumericUpDown txtAmount;
        private SfNumericUpDown txtSL;
        private CustomNumericUpDown txtTP;

        /// <summary>
        /// The visual tree is built here. Bindings resolve once BindingContext is set.
        /// </summary>
        public ModifyManagePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the whole page in code. Theme colours use dynamic resources, so they follow
        /// runtime theme changes.
        /// </summary>
        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(VisualElement.FlowDirectionProperty, "FlowDirction");
            NavigationPage.SetHasNavigationBar(this, false);
            SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackgroundColor1");

            var mainGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header
            var headerGrid = new Grid
            {
                Padding = new Thickness(10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetRow(headerGrid, 0);

            var backBorder = new SfEffectsView
            {
                Margin = new Thickness(5, 0, 0, 0),
                Padding = new Thickness(0),
                CornerRadius = new Thickness(10),
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TouchDownEffects = SfEffects.Highlight,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30
            };
            backBorder.SetDynamicResource(VisualElement.BackgroundColorProperty, "BtnBackBorderColor");
            Grid.SetColumn(backBorder, 0);

            var backButton = new SfEffectsView
            {
                Margin = new Thickness(1),
                Padding = new Thickness(0),
                CornerRadius = new Thickness(10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TouchDownEffects = SfEffects.Scale,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            backButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "BtnBackBgColor");
            backButton.SetBinding(SfEffectsView.TouchDownCommandProperty, "BackCommand");

            var backImage = new Image
            {
                HeightRequest = 12,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 12
            };
            backImage.SetDynamicResource(Image.SourceProperty, "icon_arrow_back");

            backButton.Content = backImage;
            backBorder.Content = backButton;
            headerGrid.Children.Add(backBorder);

            Title = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Title.SetDynamicResource(Label.TextColorProperty, "PageTitleColor");
            Grid.SetColumn(Title, 1);
            headerGrid.Children.Add(Title);
            mainGrid.Children.Add(headerGrid);

            var separator = new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Color = Color.FromHex("#E1E4F4")
            };
            Grid.SetRow(separator, 1);
            mainGrid.Children.Add(separator);

            // Content
            var contentGrid = new Grid
            {
                Margin = new Thickness(0, 10, 0, 0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            Grid.SetRow(contentGrid, 2);

            // Prices
            var priceGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(10),
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 10,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(priceGrid, 0);

            var priceFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(10),
                CornerRadius = 11,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            priceFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "AlrtContentBgColor");
            priceFrame.SetDynamicResource(Frame.BorderColorProperty, "AlrtContentBorderColor");

            var bidAskGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                FlowDirection = FlowDirection.LeftToRight,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            bidAskGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            bidAskGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            bidAskGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var bidStack = new StackLayout
            {
                Padding = new Thickness(0, 20),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 5,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(bidStack, 0);

            var bidCaption = CreateCaptionLabel("BID");
            bidStack.Children.Add(bidCaption);

            var bidPrice = CreatePriceLabel("BidPrice", "BidColor");
            bidStack.Children.Add(bidPrice);
            bidAskGrid.Children.Add(bidStack);

            var priceLine = new BoxView
            {
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1
            };
            priceLine.SetDynamicResource(BoxView.ColorProperty, "AlrtLineColor");
            Grid.SetColumn(priceLine, 1);
            bidAskGrid.Children.Add(priceLine);

            var askStack = new StackLayout
            {
                Padding = new Thickness(0, 20),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 5,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(askStack, 2);

            var askCaption = CreateCaptionLabel("ASK");
            askStack.Children.Add(askCaption);

            var askPrice = CreatePriceLabel("AskPrice", "AskColor");
            askStack.Children.Add(askPrice);
            bidAskGrid.Children.Add(askStack);

            priceFrame.Content = bidAskGrid;
            priceGrid.Children.Add(priceFrame);
            contentGrid.Children.Add(priceGrid);

            // Inputs
            var inputFrame = new Frame
            {
                Margin = new Thickness(0),
                Padding = new Thickness(10),
                CornerRadius = 11,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            inputFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "AlrtContentBgColor");
            inputFrame.SetDynamicResource(Frame.BorderColorProperty, "AlrtContentBorderColor");
            Grid.SetRow(inputFrame, 1);

            var inputStack = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 25),
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(inputStack, 1);

            // Amount
            var amountLayout = CreateInputLayout("AmountError", "HasAmountError", "AmountHelperText", "Amount");
            txtAmount = new SfNumericUpDown
            {
                AllowNull = false,
                ParsingMode = ParsingMode.Double,
                SpinButtonAlignment = SpinButtonAlignment.Both,
                TextAlignment = TextAlignment.Center,
                ValueChangeMode = ValueChangeMode.OnLostFocus,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            txtAmount.Focused += txtAmount_Focused;
            txtAmount.SetBinding(SfNumericUpDown.StepValueProperty, "TradeSymbol.MinAmountPerDeal");
            txtAmount.SetDynamicResource(VisualElement.StyleProperty, "SfNumericUpDownStyle");
            txtAmount.ValueChanged += txtAmount_ValueChanged;
            txtAmount.SetBinding(SfNumericUpDown.ValueProperty, "Amount", BindingMode.TwoWay);
            txtAmount.IncrementButtonSettings = CreateButtonSettings("▲");
            txtAmount.DecrementButtonSettings = CreateButtonSettings("▼");
            amountLayout.InputView = txtAmount;
            inputStack.Children.Add(amountLayout);

            // Stop loss
            var slLayout = CreateInputLayout("SLError", "SLHasError", "SLCond", "SLPrice");
            txtSL = new SfNumericUpDown
            {
                AllowNull = true,
                ParsingMode = ParsingMode.Double,
                SpinButtonAlignment = SpinButtonAlignment.Both,
                TextAlignment = TextAlignment.Center,
                ValueChangeMode = ValueChangeMode.OnLostFocus,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            txtSL.Focused += txtSL_Focused;
            txtSL.SetDynamicResource(VisualElement.StyleProperty, "SfNumericUpDownStyle");
            txtSL.Unfocused += txtSL_Unfocused;
            txtSL.SetBinding(SfNumericUpDown.ValueProperty, "SLvalue", BindingMode.TwoWay);
            txtSL.IncrementButtonSettings = CreateButtonSettings("▲");
            txtSL.DecrementButtonSettings = CreateButtonSettings("▼");
            slLayout.InputView = txtSL;
            inputStack.Children.Add(slLayout);

            // Take profit
            var tpLayout = CreateInputLayout("TPError", "TPHasError", "TPCond", "TPPrice");
            txtTP = new CustomNumericUpDown
            {
                AllowNull = true,
                ParsingMode = ParsingMode.Double,
                SpinButtonAlignment = SpinButtonAlignment.Both,
                TextAlignment = TextAlignment.Center,
                UpDownButtonColor = Color.FromHex("#20387B"),
                ValueChangeMode = ValueChangeMode.OnLostFocus,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            txtTP.Focused += txtTP_Focused;
            txtTP.Unfocused += txtTP_Unfocused;
            txtTP.SetBinding(SfNumericUpDown.ValueProperty, "TPvalue", BindingMode.TwoWay);
            txtTP.IncrementButtonSettings = CreateButtonSettings("▲");
            txtTP.DecrementButtonSettings = CreateButtonSettings("▼");
            tpLayout.InputView = txtTP;
            inputStack.Children.Add(tpLayout);

            inputFrame.Content = inputStack;
            contentGrid.Children.Add(inputFrame);

            // Manage button
            var manageButton = new Button
            {
                Margin = new Thickness(3),
                CornerRadius = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Start
            };
            manageButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "AdvBtnBuyerTextColor");
            manageButton.SetBinding(Button.CommandProperty, "ModifyManageComand");
            manageButton.SetBinding(VisualElement.IsEnabledProperty, "isEnabled");
            manageButton.SetBinding(Button.TextProperty, Translate("MANAGE"));
            Grid.SetRow(manageButton, 2);
            contentGrid.Children.Add(manageButton);

            mainGrid.Children.Add(contentGrid);

            Content = new ScrollView { Content = mainGrid };
        }

        private static BindingBase Translate(string text)
        {
            // Calls the markup extension directly to get a binding, so translated text can be used
            // outside XAML. The null service provider means the extension is used without any XAML
            // context.
            return ((IMarkupExtension<BindingBase>)new TranslateExtension { Text = text }).ProvideValue(null);
        }

        private static Label CreateCaptionLabel(string textKey)
        {
            var label = new Label
            {
                Padding = new Thickness(0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The caption text is bound to a translation of the key, not to the view model.
            label.SetBinding(Label.TextProperty, Translate(textKey));
            label.SetDynamicResource(Label.TextColorProperty, "AlrtBidTextColor");
            return label;
        }

        private static Label CreatePriceLabel(string pricePath, string colorPath)
        {
            var label = new Label
            {
                Padding = new Thickness(0),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Text and colour both bind to view model paths, so the prices and their colours
            // update live as the context raises changes.
            label.SetBinding(Label.TextProperty, pricePath);
            label.SetBinding(Label.TextColorProperty, colorPath);
            return label;
        }

        /// <summary>
        /// Builds a filled input layout. Its error text, error flag and helper text bind to the
        /// given view model paths, and its hint binds to a translated key.
        /// </summary>
        private static SfTextInputLayout CreateInputLayout(string errorPath, string hasErrorPath, string helperPath, string hintKey)
        {
            var layout = new SfTextInputLayout
            {
                ContainerType = ContainerType.Filled
            };
            // The error text shows only while the HasError binding is true.
            layout.SetBinding(SfTextInputLayout.ErrorTextProperty, errorPath);
            layout.SetBinding(SfTextInputLayout.HasErrorProperty, hasErrorPath);
            layout.SetBinding(SfTextInputLayout.HelperTextProperty, helperPath);
            layout.SetBinding(SfTextInputLayout.HintProperty, Translate(hintKey));
            layout.SetDynamicResource(SfTextInputLayout.FocusedColorProperty, "TextBoxFocusColor");
            layout.SetDynamicResource(SfTextInputLayout.UnfocusedColorProperty, "TextBoxUnFocusColor");
            return layout;
        }

        private static UpDownButtonSettings CreateButtonSettings(string icon)
        {
            // Shared settings for the spin buttons. Each call returns a new instance, so the focus
            // handlers can change one box's icons without affecting the others.
            return new UpDownButtonSettings
            {
                Margin = new Thickness(0),
                ButtonFontColor = Color.FromHex("#20387B"),
                ButtonFontIcon = icon,
                ButtonFontSize = 25,
                ButtonHeight = 50,
                ButtonWidth = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
        }

#if FOREIGN_CODE
        // Pasted from another app (ModifyManageViewModel, Constants.truck, InitTextBox*); the page's handlers are in ModifyManagePage.xaml.cs.
        protected override void OnAppearing()
        {
            try
            {
                // The page needs its BindingContext to be a ModifyManageViewModel. If it is not,
                // the call below throws and the error message is shown instead. base.OnAppearing
                // still runs after the try block either way.
                var modifyManageVM = BindingContext as ModifyManageViewModel;
                // The view model gets two values in a fixed order: the page Title first, then
                // Constants.truck.
                var paramData = new object[2];
                paramData[0] = Title;
                paramData[1] = Constants.truck;
                modifyManageVM.OnAppearing(paramData);
            }
            catch (Exception e)
            {
                CustomMessageError.ShowMessageError( "Error : OnAppearing", "OK", e.Message);
            }
            base.OnAppearing();
        }
        private void txtAmount_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                // Runs on focus with the current Value and range, before any edit is made.
                InitTextBoxAmountValueTouch(txtAmount.Value, txtAmount.Minimum, txtAmount.Maximum);
            }
            catch (Exception ex)
            {
            }
        }
        private void txtAmount_ValueChanged(object sender, ValueEventArgs e)
        {
            try
            {
                // e.Value is cast to double. Amount does not allow null, so the cast assumes a
                // numeric value is always present. Any exception here is dropped silently.
                InitTextBoxAmountValueTouch((double)e.Value, txtAmount.Minimum, txtAmount.Maximum);
            }
            catch (Exception ex)
            {
            }
        }
        private void txtSL_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                PropertyChangedEventHandler handler = null;
                // The handler removes itself on the first Value change, so it reacts to one edit
                // per focus. Until that change, every other property change swaps the two arrow
                // icons. Each focus adds one more such handler.
                handler = (object senderEvent, PropertyChangedEventArgs eventArgs) =>
                {
                    // Matches only the "Value" property name. Changes to other properties, such as
                    // focus state or button settings, take the else branch.
                    if (eventArgs.PropertyName == nameof(txtSL.Value))
                    {
                        InitTextBoxSLValue(txtSL.Value, txtSL.Minimum, txtSL.Maximum);
                        // Puts the arrows back to their normal orientation once a value has been
                        // committed.
                        txtSL.IncrementButtonSettings.ButtonFontIcon = "▲";
                        txtSL.DecrementButtonSettings.ButtonFontIcon = "▼";
                        txtSL.PropertyChanged -= handler;
                    }
                    else
                    {
                        txtSL.IncrementButtonSettings.ButtonFontIcon = "▼";
                        txtSL.DecrementButtonSettings.ButtonFontIcon = "▲";
                    }
                };
                txtSL.PropertyChanged += handler;
            }
            catch (Exception ex)
            {
            }
        }

        private void txtSL_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                PropertyChangedEventHandler handler = null;
                // This works like the focus handler, but the decrement arrow depends on whether
                // the value sits at Minimum. Both branches apply the same icon rule. Only a Value
                // change unsubscribes the handler.
                handler = (object senderEvent, PropertyChangedEventArgs eventArgs) =>
                {
                    if (eventArgs.PropertyName == nameof(txtSL.Value))
                    {
                        InitTextBoxSLValue(txtSL.Value, txtSL.Minimum, txtSL.Maximum);
                        txtSL.IncrementButtonSettings.ButtonFontIcon = "▲";
                        // The object-typed Equals compares the boxed Value with Minimum. A null
                        // Value never equals a numeric Minimum, so it shows the normal down arrow.
                        if (Equals(txtSL.Value, txtSL.Minimum))
                        {
                            txtSL.DecrementButtonSettings.ButtonFontIcon = "▲";
                        }
                        else
                        {
                            txtSL.DecrementButtonSettings.ButtonFontIcon = "▼";
                        }
                        txtSL.PropertyChanged -= handler;
                    }
                    else
                    {
                        txtSL.IncrementButtonSettings.ButtonFontIcon = "▲";
                        if (Equals(txtSL.Value, txtSL.Minimum))
                        {
                            txtSL.DecrementButtonSettings.ButtonFontIcon = "▲";
                        }
                        else
                        {
                            txtSL.DecrementButtonSettings.ButtonFontIcon = "▼";
                        }
                    }
                };
                txtSL.PropertyChanged += handler;
            }
            catch (Exception ex)
            {
            }
        }

        private void txtTP_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                PropertyChangedEventHandler handler = null;
                // Mirrors the stop-loss focus handler for the take-profit box. It unsubscribes
                // after the first Value change.
                handler = (object senderEvent, PropertyChangedEventArgs eventArgs) =>
                {
                    if (eventArgs.PropertyName == nameof(txtTP.Value))
                    {
                        InitTextBoxTPValue(txtTP.Value, txtTP.Minimum, txtTP.Maximum);
                        txtTP.IncrementButtonSettings.ButtonFontIcon = "▲";
                        txtTP.DecrementButtonSettings.ButtonFontIcon = "▼";
                        txtTP.PropertyChanged -= handler;
                    }else
                    {
                        txtTP.IncrementButtonSettings.ButtonFontIcon = "▼";
                        txtTP.DecrementButtonSettings.ButtonFontIcon = "▲";
                    }
                };
                txtTP.PropertyChanged += handler;
            }
            catch (Exception ex)
            {
            }
        }

        private void txtTP_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                PropertyChangedEventHandler handler = null;
                // Mirrors the stop-loss unfocus handler. The decrement icon switches to "▲" only
                // while Value equals Minimum.
                handler = (object senderEvent, PropertyChangedEventArgs eventArgs) =>
                {
                    if (eventArgs.PropertyName == nameof(txtTP.Value))
                    {
                        InitTextBoxTPValue(txtTP.Value, txtTP.Minimum, txtTP.Maximum);
                        txtTP.IncrementButtonSettings.ButtonFontIcon = "▲";
                        if(Equals(txtTP.Value, txtTP.Minimum))
                        {
                            txtTP.DecrementButtonSettings.ButtonFontIcon = "▲";
                        }
                        else
                        {
                            txtTP.DecrementButtonSettings.ButtonFontIcon = "▼";
                        }
                        txtTP.PropertyChanged -= handler;
                    }
                    else
                    {
                        txtTP.IncrementButtonSettings.ButtonFontIcon = "▲";
                        if (Equals(txtTP.Value, txtTP.Minimum))
                        {
                            txtTP.DecrementButtonSettings.ButtonFontIcon = "▲";
                        }
                        else
                        {
                            txtTP.DecrementButtonSettings.ButtonFontIcon = "▼";
                        }
                    }
                };
                txtTP.PropertyChanged += handler;
            }
            catch (Exception ex)
            {
            }
        }
#endif

    }
}
