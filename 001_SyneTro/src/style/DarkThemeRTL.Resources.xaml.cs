/*
 * Fills a right-to-left dark theme dictionary in code with font sizes, colours, image sources,
 * styles, a tab template and message strings. Styles that call ThemeBinding read colours through
 * this[...], so those colours must be added first.
 */
using FFImageLoading.Forms;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyneTro.style
{
    public partial class DarkThemeRTL : ResourceDictionary
    {
        /// <summary>
        /// Wraps AppThemeBindingExtension so styles built in code follow the system light/dark
        /// switch. The extension takes the value type from its target, so the target given is a
        /// colour property: values must be concrete colours.
        /// </summary>
        private static BindingBase ThemeBinding(object light, object dark)
        {
            var extension = new AppThemeBindingExtension { Light = light, Dark = dark };
            var serviceProvider = new Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            // The extension reads its value type from BackgroundColorProperty, the target property
            // given here.
            serviceProvider.Add(typeof(IProvideValueTarget), new Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] { null }, VisualElement.BackgroundColorProperty, null));
            return ((IMarkupExtension<BindingBase>)extension).ProvideValue(serviceProvider);
        }

        /// <summary>
        /// Adding a key twice throws.
        /// </summary>
        private void InitializeComponent()
        {
            Add("defaultFontSize", 14d);

            Add(new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("defaultFontSize") } }
            });
            Add(new Style(typeof(Button))
            {
                Setters = { new Setter { Property = Button.FontSizeProperty, Value = new DynamicResource("defaultFontSize") } }
            });
            Add(new Style(typeof(Entry))
            {
                Setters = { new Setter { Property = Entry.FontSizeProperty, Value = new DynamicResource("defaultFontSize") } }
            });

            Add("PageBackgroundColor", Color.FromHex("#171E26"));
            Add("PageBackgroundColor1", Color.FromHex("#171E26"));
            Add("PrimaryColor", Color.FromHex("#20387B"));
            Add("SecoundaryColor", Color.FromHex("#FFFFFF"));
            Add("TertiaryColor", Color.FromHex("#FFFFFF"));
            Add("TransparentColor", Color.Transparent);
            Add("PageTitleColor", Color.FromHex("#FFFFFF"));
            Add("BtnBackBgColor", Color.FromHex("#1F2630"));
            Add("BtnBackBorderColor", Color.FromHex("#20262F"));
            Add("icon_arrow_back", (ImageSource)"icon_arrow_back_whiteRTL");
            Add("JrnlFrmBgColor", Color.FromHex("#1F2630"));
            Add("JrnlFrmBorderColor", Color.FromHex("#E0E4F5"));
            Add("JrnlContentTimeColor", Color.FromHex("#FFFFFF"));
            Add("JrnlContentTextColor", Color.FromHex("#858E9D"));
            Add("JrnlAddBorderColor", Color.FromHex("#E1E4F4"));
            Add("JrnlBgColor", Color.FromHex("#E1E4F4"));
            Add("ic_feather_calender", (ImageSource)"ic_feather_calender_white");
            Add("AlrtBidTextColor", Color.FromHex("#FFFFFF"));
            Add("AlrtBidTextValueColor", Color.FromHex("#479EEB"));
            Add("AlrtLineColor", Color.FromHex("#7A8392"));
            Add("AlrtContentBorderColor", Color.FromHex("#7A8392"));
            Add("AlrtValueSuggestionTextColor", Color.FromHex("#EF5C5C"));
            Add("AlrtContentTextValueColor", Color.FromHex("#FFFFFF"));
            Add("AlrtValueSuggestionTextColor1", Color.FromHex("#FFFFFF"));
            Add("ComboboxBgColor", Color.FromHex("#1F2630"));
            Add("ComboboxTextColor", Color.FromHex("#858E9D"));
            Add("ComboboxBorderColor", Color.FromHex("#7A8392"));
            Add("DetlLineColor", Color.FromHex("#7A8392"));
            Add("DetlContentHeaderTextColor", Color.FromHex("#FFFFFF"));
            Add("DetlContentBgColor", Color.FromHex("#1F2630"));
            Add("DetlContentBorderColor", Color.FromHex("#7A8392"));
            Add("DetlContentHeaderTextValueColor", Color.FromHex("#858E9D"));
            Add("SetContentHeaderTextColor", Color.FromHex("#FFFFFF"));
            Add("SetChngPassTextColor", Color.FromHex("#858E9D"));
            Add("SetContentTextColor", Color.FromHex("#858E9D"));
            Add("SetContentBgColor", Color.FromHex("#1F2630"));
            Add("SetContentBorderColor", Color.Transparent);
            Add("SetTrendingBgColor", Color.FromHex("#171E26"));
            Add("ic_arrow_forword", (ImageSource)"ic_arrow_forword_white");
            Add("ic_dark_theme", (ImageSource)"ic_dark_theme_white");
            Add("ic_Lang", (ImageSource)"ic_lang_dark");
            Add("ic_fingure", (ImageSource)"ic_fingure_white");
            Add("ic_display", (ImageSource)"ic_display_white");
            Add("ic_pointer", (ImageSource)"ic_pointer_white");
            Add("ic_dollar", (ImageSource)"ic_dollar_white");
            Add("ic_help", (ImageSource)"ic_help_white");
            Add("ic_terms", (ImageSource)"ic_terms_white");
            Add("ic_mike", (ImageSource)"ic_mike_white");
            Add("ic_privacy", (ImageSource)"ic_privacy_white");
            Add("ic_info", (ImageSource)"ic_info_white");
            Add("NwsContentBgColor", Color.FromHex("#1F2630"));
            Add("NwsContentDescriptionTextColor", Color.FromHex("#FFFFFF"));
            Add("NwsContentDateTextColor", Color.FromHex("#858E9D"));
            Add("ic_news", (ImageSource)"ic_news_white");
            Add("DrawerBgColor", Color.FromHex("#171E26"));
            Add("DrawerContentBgColor", Color.FromHex("#1F2630"));
            Add("DrawerContentTextColor", Color.FromHex("#FFFFFF"));
            Add("ic_quote_selected", (ImageSource)"ic_quote_dark");
            Add("ic_cross", (ImageSource)"ic_cross_white");
            Add("ic_chart_light", (ImageSource)"ic_chart_dark");
            Add("ic_bell_selected", (ImageSource)"ic_bell_dark");
            Add("ic_eye_selected", (ImageSource)"ic_eye_dark");
            Add("ic_hide_eye_selected", (ImageSource)"ic_hide_eye_dark");
            Add("ic_details_selected", (ImageSource)"ic_details_dark");
            Add("SelectAllTextColor", Color.FromHex("#8E8D8E"));
            Add("TrdFrmBgColor", Color.FromHex("#1F2630"));
            Add("TrdFrmBorderColor", Color.FromHex("#7A8392"));
            Add("TrdContentHeaderTextColor", Color.FromHex("#FFFFFF"));
            Add("TrdAmountTextColor", Color.FromHex("#858E9D"));
            Add("TrdContentTextColor", Color.FromHex("#858E9D"));
            Add("TrdLowerBgColor", Color.FromHex("#C4453E"));
            Add("TrdLowerTextColor", Color.FromHex("#FFFFFF"));
            Add("TrdLineColor", Color.FromHex("#7A8392"));
            Add("TrdSubContentTextColor", Color.FromHex("#FFFFFF"));
            Add("TrdSubContentValueTextColor", Color.FromHex("#858E9D"));
            Add("TrdInverseBgColor", Color.FromHex("#F1F3F5"));
            Add("TrdInverseTextColor", Color.FromHex("#20387B"));
            Add("TrdDoubleBgColor", Color.FromHex("#20387B"));
            Add("TrdDoubleTextColor", Color.FromHex("#FFFFFF"));
            Add("ic_box_unchecked", (ImageSource)"ic_box_unchecked_dark");
            Add("ic_box_checked", (ImageSource)"ic_box_checked");
            Add("ic_down_polygon", (ImageSource)"ic_down_polygon");
            Add("ic_polygon", (ImageSource)"ic_down_polygon_white");
            Add("HstContentBgColor", Color.FromHex("#1F2630"));
            Add("HstLotBgColor", Color.FromHex("#FFFFFF"));
            Add("HstSellBgColor", Color.FromHex("#4FA84F"));
            Add("HstBuyBgColor", Color.FromHex("#C4453E"));
            Add("HstContentTextColor", Color.FromHex("#FFFFFF"));
            Add("HstSubContentBgColor", Color.FromHex("#F1F3F5"));
            Add("HstLotTextValueColor", Color.FromHex("#20387B"));
            Add("HstLotTextColor", Color.FromHex("#8E8D8E"));
            Add("HstCommentTextColor", Color.FromHex("#FFFFFF"));
            Add("HstLimitTextColor", Color.FromHex("#FFFFFF"));
            Add("HstLineColor", Color.FromHex("#7A8392"));
            Add("mngFrmBgColor", Color.FromHex("#1F2630"));
            Add("mngFrmBorderColor", Color.FromHex("#4170AD"));
            Add("mngImgBgColor", Color.FromHex("#F1F3F5"));
            Add("mngContentHeaderTextColor", Color.FromHex("#FFFFFF"));
            Add("mngCompanyValueTextColor", Color.FromHex("#4170AD"));
            Add("mngCompanyTextColor", Color.FromHex("#858E9D"));
            Add("mngFrmContentBorderColor", Color.FromHex("#7A8392"));
            Add("mngCloseBgColor", Color.FromHex("#171E26"));
            Add("TreeContentBgColor", Color.FromHex("#1F2630"));
            Add("TreeContentBorderColor", Color.Transparent);
            Add("TreeContentHeaderTextColor", Color.FromHex("#FFFFFF"));
            Add("TreeContentTextColor", Color.FromHex("#858E9D"));
            Add("TreeLineColor", Color.FromHex("#7A8392"));
            Add("TreeCollapsBgColor", Color.FromHex("#171E26"));
            Add("TreeSearchBorderColor", Color.Transparent);
            Add("ic_plus", (ImageSource)"ic_plus_white");
            Add("ic_minus", (ImageSource)"ic_minus_white");
            Add("ic_user", (ImageSource)"ic_user_white");
            Add("HstryFrmBgColor", Color.FromHex("#1F2630"));
            Add("HstryFrmBorderColor", Color.FromHex("#7A8392"));
            Add("HstrySearchBorderColor", Color.Transparent);
            Add("HstryContentHeaderTextColor", Color.FromHex("#FFFFFF"));
            Add("HstryContentTextColor", Color.FromHex("#858E9D"));
            Add("HstryContentCloseTextColor", Color.FromHex("#FFFFFF"));
            Add("HstryContentProfitTextColor", Color.FromHex("#4FA84F"));
            Add("HstrDrawerContentTextColor", Color.FromHex("#858E9D"));
            Add("HstryLineColor", Color.FromHex("#7A8392"));
            Add("HstrDateRangeHeaderTextColor", Color.FromHex("#FFFFFF"));
            Add("HstryBackBgColor", Color.FromHex("#F1F3F5"));
            Add("HstryChkRptBgColor", Color.FromHex("#20387B"));
            Add("HstryChkRptTextColor", Color.FromHex("#FFFFFF"));
            Add("HstryBackTextColor", Color.FromHex("#20387B"));
            Add("ic_filter", (ImageSource)"ic_filter_white");
            Add("ic_calender", (ImageSource)"ic_calender_white");
            Add("ic_filter_white", (ImageSource)"ic_filter_white");
            Add("ic_calender_white", (ImageSource)"ic_calender_white");
            Add("ic_quote", (ImageSource)"ic_quote_dark1");
            Add("ic_quote_tab_selected", (ImageSource)"ic_quote_tab_selected_white");
            Add("ic_chart", (ImageSource)"ic_chart_dark");
            Add("ic_chart_selected", (ImageSource)"ic_chart_selected_white");
            Add("ic_trade", (ImageSource)"ic_trade_dark");
            Add("ic_trade_selected", (ImageSource)"ic_trade_selected_selected");
            Add("ic_history", (ImageSource)"ic_history_dark");
            Add("ic_history_selected", (ImageSource)"ic_history_selected_white");
            Add("ic_new_trade", (ImageSource)"ic_new_trade_dark");
            Add("ic_new_trade_selected", (ImageSource)"ic_new_trade_selected_white");
            Add("TextBoxFocusColor", Color.FromHex("#858A8E"));
            Add("TextBoxUnFocusColor", Color.FromHex("#858A8E"));
            Add("BoxViewColor", Color.FromHex("#E1E4F4"));
            Add("FilterDefaultColor", Color.FromHex("#1F2630"));
            Add("FilterBgColor", Color.FromHex("#1F2630"));
            Add("FilterSelectedColor", Color.FromHex("#20387B"));
            Add("OriantationBGColor", Color.FromHex("#1F2630"));
            Add("SegmentBorderColor", Color.FromHex("#1F2630"));
            Add("SegmentDisableTextColor", Color.FromHex("#858E9D"));
            Add("SegmentFontColor", Color.FromHex("#8E8D8E"));
            Add("SegmentBgColor", Color.FromHex("#1F2630"));
            Add("SearchBorderColor", Color.FromHex("#878E9C"));
            Add("SearchTextColor", Color.FromHex("#858E9D"));
            Add("GrdFilterTabBgColor", Color.FromHex("#1F2630"));
            Add("LightOnBackgroundColor", Color.FromHex("#000000"));
            Add("DarkOnBackgroundColor", Color.FromHex("#FFFFFF"));
            Add("SliderBgColor", Color.FromHex("#20387B"));
            Add("BalanceTextColor", Color.FromHex("#FFFFFF"));
            Add("SliderContentBgColor", Color.FromHex("#858E9D"));
            Add("SliderContentTextColor", Color.FromHex("#313131"));
            Add("SliderContentLineColor", Color.FromHex("#1F2630"));
            Add("polygon1", (ImageSource)"polygon");
            Add("ic_polygon_selected", (ImageSource)"ic_polygon_selected");
            Add("icon_filter_selected", (ImageSource)"icon_filter_selected");
            Add("ic_moon", (ImageSource)"ic_moon_dark");
            Add("ic_lock", (ImageSource)"ic_lock_dark");

            Add("EntryStyle", new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.TextColorProperty, Value = ThemeBinding(this["LightOnBackgroundColor"], this["DarkOnBackgroundColor"]) },
                    new Setter { Property = Entry.FontSizeProperty, Value = 14d }
                }
            });
            Add("icon_menu", new Style(typeof(Image))
            {
                Setters = { new Setter { Property = Image.SourceProperty, Value = (ImageSource)"ic_menu_selected" } }
            });
            Add("polygon", new Style(typeof(Image))
            {
                Setters = { new Setter { Property = Image.SourceProperty, Value = (ImageSource)"ic_polygon_selected" } }
            });
            Add("icon_filter", new Style(typeof(Image))
            {
                Setters = { new Setter { Property = Image.SourceProperty, Value = (ImageSource)"icon_filter" } }
            });
            Add("icon_plus", new Style(typeof(Image))
            {
                Setters = { new Setter { Property = Image.SourceProperty, Value = (ImageSource)"icon_plus" } }
            });
            Add("icon_search", new Style(typeof(Image))
            {
                Setters = { new Setter { Property = Image.SourceProperty, Value = (ImageSource)"icon_search" } }
            });
            Add("SmallLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = ThemeBinding(this["LightOnBackgroundColor"], this["DarkOnBackgroundColor"]) },
                    new Setter { Property = Label.FontSizeProperty, Value = 15d }
                }
            });

            Add("BottomTabBgColor", Color.FromHex("#1F2630"));
            Add("BottomTabTextColor", Color.FromHex("#858E9D"));
            Add("BottomTabSelectedTextColor", Color.FromHex("#FFFFFF"));
            Add("AdvFrmBgColor", Color.FromHex("#1F2630"));
            Add("AdvFrmBorderColor", Color.FromHex("#878E9C"));
            Add("AdvSpreadTextColor", Color.FromHex("#858E9D"));
            Add("AdvSalerBgColor", Color.FromHex("#C4453E"));
            Add("AdvSalerTextColor", Color.FromHex("#FFFFFF"));
            Add("AdvBtnSalerColor", Color.FromHex("#F1F3F5"));
            Add("AdvBtnSalerTextColor", Color.FromHex("#20387B"));
            Add("AdvLowerBgColor", Color.FromHex("#C4453E"));
            Add("AdvLowerTextColor", Color.FromHex("#FFFFFF"));
            Add("AdvLowerTextValueColor", Color.FromHex("#FFFFFF"));
            Add("AdvCuruncyTextColor", Color.FromHex("#FFFFFF"));
            Add("AdvTimeTextColor", Color.FromHex("#858E9D"));
            Add("AdvBuyerBgColor", Color.FromHex("#4FA84F"));
            Add("AdvBuyerTextColor", Color.FromHex("#FFFFFF"));
            Add("AdvBtnBuyerColor", Color.FromHex("#F1F3F5"));
            Add("AdvBtnBuyerTextColor", Color.FromHex("#20387B"));
            Add("AdvHignBgColor", Color.FromHex("#66A659"));
            Add("AdvHignTextColor", Color.FromHex("#FFFFFF"));
            Add("AdvHignTextValueColor", Color.FromHex("#FFFFFF"));
            Add("AlrtAddBgColor", Color.FromHex("#1F2630"));
            Add("AlrtAddBorderColor", Color.FromHex("#20262F"));
            Add("AlrtTitleColor", Color.FromHex("#FFFFFF"));
            Add("AlrtContentBgColor", Color.FromHex("#1F2630"));
            Add("AlrtContentTitleColor", Color.FromHex("#FFFFFF"));
            Add("AlrtContentTextColor", Color.FromHex("#858E9D"));
            Add("AlrtContentMainBgColor", Color.FromHex("#20387B"));
            Add("AlrtContentMainTextColor", Color.FromHex("#FFFFFF"));
            Add("ic_bell", (ImageSource)"ic_bell");
            Add("AdvHorHeadBgColor", Color.FromHex("#1F2630"));
            Add("AdvHorHeadTextColor", Color.FromHex("#858E9D"));
            Add("AdvHorContentBgColor", Color.FromHex("#1F2630"));
            Add("AdvHorContentTextColor", Color.FromHex("#858E9D"));
            Add("AdvHorContentSalerTextColor", Color.FromHex("#C4453E"));
            Add("AdvHorContentBuyurTextColor", Color.FromHex("#4FA84F"));

            Add("icon_ellips", new Style(typeof(CachedImage))
            {
                Setters =
                {
                    new Setter { Property = CachedImage.SourceProperty, Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("icon_ellips_dark") }
                }
            });

            Add("MenuOffsetStartPointBgColor", Color.FromHex("#20262F"));
            Add("MenuOffsetEndPointBgColor", Color.FromHex("#181E25"));
            Add("MenuOffsetStartPointUserColor", Color.FromHex("#FCC32E"));
            Add("MenuOffsetEndPointUserColor", Color.FromHex("#C77E19"));
            Add("MenuUserTextColor", Color.FromHex("#E0E4F5"));
            Add("MenuUserTypeColor", Color.FromHex("#20387B"));
            Add("MenuTitleColor", Color.FromHex("#F1F3F5"));
            Add("NTTitleColor", Color.FromHex("#FFFFFF"));
            Add("NContentBgColor", Color.FromHex("#1F2630"));
            Add("NTContentBorderColor", Color.FromHex("#878E9C"));
            Add("NTCuruncyTextColor", Color.FromHex("#858E9D"));
            Add("NTStatusTextColor", Color.FromHex("#858E9D"));
            Add("NTNetWorthTextColor", Color.FromHex("#858E9D"));
            Add("NTNetWorthValueTextColor", Color.FromHex("#FFFFFF"));
            Add("NTSellValueTextColor", Color.FromHex("#4FA84F"));
            Add("NTExpanderBgColor", Color.FromHex("#858E9D"));
            Add("NTExpanderTextColor", Color.FromHex("#1F2630"));
            Add("NTExpanderTextValueColor", Color.FromHex("#1F2630"));
            Add("DarkPrimaryColor", Color.FromHex("#000000"));
            Add("DarkPrimaryVariantColor", Color.FromHex("#20387B"));
            Add("DarkSecondaryColor", Color.FromHex("#03DAC6"));
            Add("DarkSecondaryVariantColor", Color.FromHex("#018786"));
            Add("DarkBackgroundColor", Color.FromHex("#1F1B24"));
            Add("DarkSurfaceColor", Color.FromHex("#1F1B24"));
            Add("DarkErrorColor", Color.FromHex("#CF6679"));
            Add("DarkOnPrimaryColor", Color.FromHex("#1F1B24"));
            Add("DarkOnSecondaryColor", Color.FromHex("#1F1B24"));
            Add("SettingsDarkColor", Color.FromHex("#27242F"));
            Add("DarkOnSurfaceColor", Color.FromHex("#FFFFFF"));
            Add("DarkOnErrorColor", Color.FromHex("#1F1B24"));
            Add("DarkOnSettingsPrimaryColorColor", Color.FromHex("#2F343C"));
            Add("DarkOnSettingsSecodnaryColorColor", Color.FromHex("#333942"));
            Add("SearchDarkColor", Color.FromHex("#3A3B3C"));
            Add("LightPrimaryVariantColor", Color.FromHex("#20387B"));
            Add("LightSecondaryColor", Color.FromHex("#03DAC6"));
            Add("LightSecondaryVariantColor", Color.FromHex("#018786"));
            Add("LightBackgroundColor", Color.FromHex("#FFFFFF"));
            Add("LightSurfaceColor", Color.FromHex("#FFFFFF"));
            Add("LightErrorColor", Color.FromHex("#B00020"));
            Add("LightOnPrimaryColor", Color.FromHex("#FFFFFF"));
            Add("LightOnSecondaryColor", Color.FromHex("#000000"));
            Add("LightOnSurfaceColor", Color.FromHex("#000000"));
            Add("LightOnErrorColor", Color.FromHex("#FFFFFF"));
            Add("DisabledBackgroundColor", Color.FromHex("#EFEFEF"));
            Add("LightOnSettingsPrimaryColorColor", Color.WhiteSmoke);
            Add("LightOnSettingsSecodnaryColorColor", Color.White);
            Add("DefaultBlueColor", Color.FromHex("#007AFF"));
            Add("DefaultDrawerBlueColor", Color.FromHex("#1B5180"));
            Add("DefaultWhiteColor", Color.FromHex("#FFFFFF"));
            Add("DefaultBlackColor", Color.FromHex("#000000"));
            Add("DefaultGreyColor", Color.FromHex("#AEAEAE"));
            Add("DefaulLighttGreyColor", Color.FromHex("#F1F1F1"));
            Add("DefaulGoldColor", Color.FromHex("#FFFFFF"));
            Add("DefauldRedColor", Color.FromHex("#000000"));

            Add("HorizontalSeparatorStyle", new Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter { Property = BoxView.ColorProperty, Value = Color.FromHex("#454D59") },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#454D59") }
                }
            });
            Add("ButtonStyle", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(this["LightSurfaceColor"], this["DarkSurfaceColor"]) },
                    new Setter { Property = Button.TextColorProperty, Value = ThemeBinding(this["LightOnSurfaceColor"], this["DarkOnSurfaceColor"]) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 190d },
                    new Setter { Property = Button.CornerRadiusProperty, Value = 10 }
                }
            });
            Add("SearchBarStyle", new Style(typeof(SearchBar))
            {
                Setters =
                {
                    new Setter { Property = SearchBar.FontSizeProperty, Value = 16d },
                    new Setter { Property = SearchBar.PlaceholderProperty, Value = "Search" },
                    new Setter { Property = SearchBar.FontFamilyProperty, Value = "Calibrilight" },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(3d) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                    new Setter { Property = SearchBar.TextColorProperty, Value = ThemeBinding(this["LightOnBackgroundColor"], this["DarkOnBackgroundColor"]) },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = ThemeBinding(this["DefaulLighttGreyColor"], this["SearchDarkColor"]) },
                    new Setter { Property = SearchBar.CancelButtonColorProperty, Value = ThemeBinding(this["LightOnBackgroundColor"], this["DarkOnBackgroundColor"]) },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = SearchBar.PlaceholderColorProperty, Value = Color.Gray }
                }
            });
            Add("AddtoCartButton", new Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter { Property = SfButton.BackgroundColorProperty, Value = new DynamicResource("LightPrimaryVariantColor") },
                    new Setter { Property = SfButton.TextColorProperty, Value = Color.White },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(30d) },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(2d, 5d, 2d, 5d) },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center }
                }
            });
            Add("AddtoCartButtonDisabled", new Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter { Property = SfButton.BackgroundColorProperty, Value = new DynamicResource("DisabledBackgroundColor") },
                    new Setter { Property = SfButton.TextColorProperty, Value = Color.Black },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(30d) },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(2d, 5d, 2d, 5d) },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center }
                }
            });

            Add("TabItemTemplate", new ControlTemplate(CreateIconTabTemplate));

            Add("FlowDirction", FlowDirection.RightToLeft);
            Add("AppName", "SyneTro");
            Add("Version", "Version");
            Add("OK", "OK");
            Add("FullNameError", "Full name cannot be empty");
            Add("AddressError", "Address cannot be empty");
            Add("CountryError", "Country cannot be empty");
            Add("DepositError", "Deposit cannot be empty");
            Add("InvalidMobileError", "Invalid mobile number");
            Add("EmptyMobileError", "Mobile cannot be empty");
            Add("EmptyEmailError", "Email address cannot be empty");
            Add("InvalidEmailError", "Invalid email address");
            Add("DemoSuccesResult", "Please check your Email for login details");
            Add("SelectServer", "Select Broker First");
        }
    }
}
