/*
 * Fills a dark-theme resource dictionary with colors, image names, styles and strings.
 * Theme-dependent colors go through CreateThemeBinding, which reads entries already in the
 * dictionary, so those keys must be added first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyneTro.style
{
    public partial class DarkTheme : ResourceDictionary
    {
        private void InitializeComponent()
        {
            this["defaultFontSize"] = 14d;
            Style labelStyle = new Style(typeof(Label));
            Setter settingLabel = new Setter();
            settingLabel.Property = Label.FontSizeProperty;
            settingLabel.Value = new DynamicResource("defaultFontSize");
            labelStyle.Setters.Add(settingLabel);
            this.Add(labelStyle);

            Style btnStyle = new Style(typeof(Button));
            Setter settingBtns = new Setter();
            settingBtns.Property = Button.FontSizeProperty;
            settingBtns.Value = new DynamicResource("defaultFontSize");
            btnStyle.Setters.Add(settingBtns);
            this.Add(btnStyle);

            Style EntryStyle = new Style(typeof(Entry));
            Setter settingEntry = new Setter();
            settingEntry.Property = Entry.FontSizeProperty;
            settingEntry.Value = new DynamicResource("defaultFontSize");
            EntryStyle.Setters.Add(settingEntry);
            this.Add(EntryStyle);

            this.Add("PageBackgroundColor", Color.FromRgb(23,30,38));

            this.Add("PageBackgroundColor1", Color.FromRgb(23, 30, 38));
            this.Add("PrimaryColor", Color.FromRgb(32, 56, 123));
            this.Add("SecoundaryColor", Color.FromRgb(255, 255, 255));
            this.Add("TertiaryColor", Color.FromRgb(255, 255, 255));
            this.Add("TransparentColor", Color.Transparent);
            this.Add("PageTitleColor", Color.FromRgb(255, 255, 255));

            //################Morning Call page Color#####################
            this.Add("BtnBackBgColor", Color.FromRgb(31, 38, 48));
            this.Add("BtnBackBorderColor", Color.FromRgb(32, 38, 47));
            this.Add("icon_arrow_back", (ImageSource)"icon_arrow_back_white");

            //############### Journal pabe Color#########################
            this.Add("JrnlFrmBgColor", Color.FromRgb(31, 38, 48));
            this.Add("JrnlFrmBorderColor", Color.FromRgb(224, 228, 245));
            this.Add("JrnlContentTimeColor", Color.FromRgb(255, 255, 255));
            this.Add("JrnlContentTextColor", Color.FromRgb(133, 142, 157));
            this.Add("JrnlAddBorderColor", Color.FromRgb(225, 228, 244));
            this.Add("JrnlBgColor", Color.FromRgb(225, 228, 244));
            this.Add("ic_feather_calender", (ImageSource)"ic_feather_calender_white");



            //##########Trading Alert Page#########################
            this.Add("AlrtBidTextColor", Color.FromRgb(255, 255, 255));
            this.Add("AlrtBidTextValueColor", Color.FromRgb(71, 158, 235));
            this.Add("AlrtLineColor", Color.FromRgb(122, 131, 146));
            this.Add("AlrtContentBorderColor", Color.FromRgb(122, 131, 146));

            this.Add("AlrtValueSuggestionTextColor", Color.FromRgb(239, 92, 92));
            this.Add("AlrtContentTextValueColor", Color.FromRgb(255, 255, 255));
            this.Add("AlrtValueSuggestionTextColor1", Color.FromRgb(255, 255, 255));

            this.Add("ComboboxBgColor", Color.FromRgb(31, 38, 48));
            this.Add("ComboboxTextColor", Color.FromRgb(133, 142, 157));
            this.Add("ComboboxBorderColor", Color.FromRgb(122, 131, 146));

            //##########Asset Detail Page#########################
            this.Add("DetlLineColor", Color.FromRgb(122, 131, 146));
            this.Add("DetlContentHeaderTextColor", Color.FromRgb(255, 255, 255));
            this.Add("DetlContentBgColor", Color.FromRgb(31, 38, 48));
            this.Add("DetlContentBorderColor", Color.FromRgb(122, 131, 146));
            this.Add("DetlContentHeaderTextValueColor", Color.FromRgb(133, 142, 157));

            //##########Settings Page#########################
            this.Add("SetContentHeaderTextColor", Color.FromRgb(255, 255, 255));
            this.Add("SetChngPassTextColor", Color.FromRgb(133, 142, 157));
            this.Add("SetContentTextColor", Color.FromRgb(133, 142, 157));
            this.Add("SetContentBgColor", Color.FromRgb(31, 38, 48));
            this.Add("SetContentBorderColor", Color.Transparent);
            this.Add("SetTrendingBgColor", Color.FromRgb(23, 30, 38));
            this.Add("ic_arrow_forword", (ImageSource)"ic_arrow_forword_white");
            this.Add("ic_dark_theme", (ImageSource)"ic_dark_theme_white");
            this.Add("ic_Lang", (ImageSource)"ic_lang_dark");
            this.Add("ic_fingure", (ImageSource)"ic_fingure_white");
            this.Add("ic_display", (ImageSource)"ic_display_white");
            this.Add("ic_pointer", (ImageSource)"ic_pointer_white");
            this.Add("ic_dollar", (ImageSource)"ic_dollar_white");
            this.Add("ic_help", (ImageSource)"ic_help_white");
            this.Add("ic_terms", (ImageSource)"ic_terms_white");
            this.Add("ic_mike", (ImageSource)"ic_mike_white");
            this.Add("ic_privacy", (ImageSource)"ic_privacy_white");
            this.Add("ic_info", (ImageSource)"ic_info_white");


            //##########News Page#########################
            this.Add("NwsContentBgColor", Color.FromRgb(31, 38, 48));
            this.Add("NwsContentDescriptionTextColor", Color.FromRgb(255, 255, 255));
            this.Add("NwsContentDateTextColor", Color.FromRgb(133, 142, 157));
            this.Add("ic_news", (ImageSource)"ic_news_white");


            //##########Hamburger Page#########################
            this.Add("DrawerBgColor", Color.FromRgb(23, 30, 38));
            this.Add("DrawerContentBgColor", Color.FromRgb(31, 38, 48));
            this.Add("DrawerContentTextColor", Color.FromRgb(255, 255, 255));
            this.Add("ic_quote_selected", (ImageSource)"ic_quote_dark");
            this.Add("ic_cross", (ImageSource)"ic_cross_white");
            this.Add("ic_chart_light", (ImageSource)"ic_chart_dark");
            this.Add("ic_bell_selected", (ImageSource)"ic_bell_dark");
            this.Add("ic_eye_selected", (ImageSource)"ic_eye_dark");
            this.Add("ic_hide_eye_selected", (ImageSource)"ic_hide_eye_dark");
            this.Add("ic_details_selected", (ImageSource)"ic_details_dark");

            //##########Trade page####################################
            this.Add("SelectAllTextColor", Color.FromRgb(142, 141, 142));
            this.Add("TrdFrmBgColor", Color.FromRgb(31, 38, 48));
            this.Add("TrdFrmBorderColor", Color.FromRgb(122, 131, 146));
            this.Add("TrdContentHeaderTextColor", Color.FromRgb(255, 255, 255));
            this.Add("TrdAmountTextColor", Color.FromRgb(133, 142, 157));
            this.Add("TrdContentTextColor", Color.FromRgb(133, 142, 157));
            this.Add("TrdLowerBgColor", Color.FromRgb(196, 69, 62));
            this.Add("TrdLowerTextColor", Color.FromRgb(255, 255, 255));
            this.Add("TrdLineColor", Color.FromRgb(122, 131, 146));
            this.Add("TrdSubContentTextColor", Color.FromRgb(255, 255, 255));
            this.Add("TrdSubContentValueTextColor", Color.FromRgb(133, 142, 157));
            this.Add("TrdInverseBgColor", Color.FromRgb(241, 243, 245));
            this.Add("TrdInverseTextColor", Color.FromRgb(32, 56, 123));
            this.Add("TrdDoubleBgColor", Color.FromRgb(32, 56, 123));
            this.Add("TrdDoubleTextColor", Color.FromRgb(255, 255, 255));
            this.Add("ic_box_unchecked", (ImageSource)"ic_box_unchecked_dark");
            this.Add("ic_box_checked", (ImageSource)"ic_box_checked");
            this.Add("ic_down_polygon", (ImageSource)"ic_down_polygon");
            this.Add("ic_polygon", (ImageSource)"ic_down_polygon_white");


            //########## History page########################################

            this.Add("HstContentBgColor", Color.FromRgb(31, 38, 48));
            this.Add("HstLotBgColor", Color.FromRgb(255, 255, 255));
            this.Add("HstSellBgColor", Color.FromRgb(79, 168, 79));
            this.Add("HstBuyBgColor", Color.FromRgb(196, 69, 62));
            this.Add("HstContentTextColor", Color.FromRgb(255, 255, 255));
            this.Add("HstSubContentBgColor", Color.FromRgb(241, 243, 245));
            this.Add("HstLotTextValueColor", Color.FromRgb(32, 56, 123));
            this.Add("HstLotTextColor", Color.FromRgb(142, 141, 142));
            this.Add("HstCommentTextColor", Color.FromRgb(255, 255, 255));
            this.Add("HstLimitTextColor", Color.FromRgb(255, 255, 255));
            this.Add("HstLineColor", Color.FromRgb(122, 131, 146));

            //##########Asset Detail Page############################################
            this.Add("mngFrmBgColor", Color.FromRgb(31, 38, 48));
            this.Add("mngFrmBorderColor", Color.FromRgb(65, 112, 173));
            this.Add("mngImgBgColor", Color.FromRgb(241, 243, 245));
            this.Add("mngContentHeaderTextColor", Color.FromRgb(255, 255, 255));
            this.Add("mngCompanyValueTextColor", Color.FromRgb(65, 112, 173));
            this.Add("mngCompanyTextColor", Color.FromRgb(133, 142, 157));
            this.Add("mngFrmContentBorderColor", Color.FromRgb(122, 131, 146));
            this.Add("mngCloseBgColor", Color.FromRgb(23, 30, 38));

            //##########Top Gainer Page############################################
            this.Add("TreeContentBgColor", Color.FromRgb(31, 38, 48));
            this.Add("TreeContentBorderColor", Color.Transparent);
            this.Add("TreeContentHeaderTextColor", Color.FromRgb(255, 255, 255));
            this.Add("TreeContentTextColor", Color.FromRgb(133, 142, 157));
            this.Add("TreeLineColor", Color.FromRgb(122, 131, 146));
            this.Add("TreeCollapsBgColor", Color.FromRgb(23, 30, 38));
            this.Add("TreeSearchBorderColor", Color.Transparent);
            this.Add("ic_plus", (ImageSource)"ic_plus_white");
            this.Add("ic_minus", (ImageSource)"ic_minus_white");
            this.Add("ic_user", (ImageSource)"ic_user_white");

            //##########History Page############################################
            this.Add("HstryFrmBgColor", Color.FromRgb(31, 38, 48));
            this.Add("HstryFrmBorderColor", Color.FromRgb(122, 131, 146));
            this.Add("HstrySearchBorderColor", Color.Transparent);
            this.Add("HstryContentHeaderTextColor", Color.FromRgb(255, 255, 255));
            this.Add("HstryContentTextColor", Color.FromRgb(133, 142, 157));
            this.Add("HstryContentCloseTextColor", Color.FromRgb(255, 255, 255));
            this.Add("HstryContentProfitTextColor", Color.FromRgb(79, 168, 79));
            this.Add("HstrDrawerContentTextColor", Color.FromRgb(133, 142, 157));
            this.Add("HstryLineColor", Color.FromRgb(122, 131, 146));
            this.Add("HstrDateRangeHeaderTextColor", Color.FromRgb(255, 255, 255));
            this.Add("HstryBackBgColor", Color.FromRgb(241, 243, 245));
            this.Add("HstryChkRptBgColor", Color.FromRgb(32, 56, 123));
            this.Add("HstryChkRptTextColor", Color.FromRgb(255, 255, 255));
            this.Add("HstryBackTextColor", Color.FromRgb(32, 56, 123));
            this.Add("ic_filter", (ImageSource)"ic_filter_white");
            this.Add("ic_calender", (ImageSource)"ic_calender_white");
            this.Add("ic_filter_white", (ImageSource)"ic_filter_white");
            this.Add("ic_calender_white", (ImageSource)"ic_calender_white");

            //##########Quote Detail Page############################################
            this.Add("ic_quote", (ImageSource)"ic_quote_dark1");
            this.Add("ic_quote_tab_selected", (ImageSource)"ic_quote_tab_selected_white");
            this.Add("ic_chart", (ImageSource)"ic_chart_dark");
            this.Add("ic_chart_selected", (ImageSource)"ic_chart_selected_white");
            this.Add("ic_trade", (ImageSource)"ic_trade_dark");
            this.Add("ic_trade_selected", (ImageSource)"ic_trade_selected_selected");
            this.Add("ic_history", (ImageSource)"ic_history_dark");
            this.Add("ic_history_selected", (ImageSource)"ic_history_selected_white");
            this.Add("ic_new_trade", (ImageSource)"ic_new_trade_dark");
            this.Add("ic_new_trade_selected", (ImageSource)"ic_new_trade_selected_white");
            this.Add("TextBoxFocusColor", Color.FromRgb(133, 138, 142));
            this.Add("TextBoxUnFocusColor", Color.FromRgb(133, 138, 142));
            this.Add("BoxViewColor", Color.FromRgb(225, 228, 244));
            this.Add("FilterDefaultColor", Color.FromRgb(31, 38, 48));
            this.Add("FilterBgColor", Color.FromRgb(31, 38, 48));
            this.Add("FilterSelectedColor", Color.FromRgb(32, 56, 123));
            this.Add("OriantationBGColor", Color.FromRgb(31, 38, 48));
            this.Add("SegmentBorderColor", Color.FromRgb(31, 38, 48));
            this.Add("SegmentDisableTextColor", Color.FromRgb(133, 142, 157));
            this.Add("SegmentFontColor", Color.FromRgb(142, 141, 142));
            this.Add("SegmentBgColor", Color.FromRgb(31, 38, 48));
            this.Add("SearchBorderColor", Color.FromRgb(135, 142, 156));
            this.Add("SearchTextColor", Color.FromRgb(133, 142, 157));
            this.Add("GrdFilterTabBgColor", Color.FromRgb(31, 38, 48));
            this.Add("LightOnBackgroundColor", Color.FromRgb(0, 0, 0));
            this.Add("DarkOnBackgroundColor", Color.FromRgb(255, 255, 255));
            this.Add("SliderBgColor", Color.FromRgb(32, 56, 123));
            this.Add("BalanceTextColor", Color.FromRgb(255, 255, 255));
            this.Add("SliderContentBgColor", Color.FromRgb(133, 142, 157));
            this.Add("SliderContentTextColor", Color.FromRgb(49, 49, 49));
            this.Add("SliderContentLineColor", Color.FromRgb(31, 38, 48));
            this.Add("polygon1", (ImageSource)"polygon");
            this.Add("ic_polygon_selected", (ImageSource)"ic_polygon_selected");
            this.Add("icon_filter_selected", (ImageSource)"icon_filter_selected");
            this.Add("ic_moon", (ImageSource)"ic_moon_dark");
            this.Add("ic_lock", (ImageSource)"ic_lock_dark");

            Style EntryStyles = new Style(typeof(Entry));
            Setter settings = new Setter();
            settings.Property = Entry.TextColorProperty;
            settings.Value = CreateThemeBinding(settings, EntryStyles, "LightOnBackgroundColor", "DarkOnBackgroundColor");
            EntryStyles.Setters.Add(settings);
            Setter settings1 = new Setter();
            settings1.Property = Entry.FontSizeProperty;
            settings1.Value = "14";
            settings1.Value = new FontSizeConverter().ConvertFromInvariantString("14");
            EntryStyles.Setters.Add(settings1);
            this.Add("EntryStyle", EntryStyles);

            //##########Font Icon############################################

            Style menu1 = new Style(typeof(Image));
            Setter menuicon = new Setter();
            menuicon.Property = Image.SourceProperty;
            menuicon.Value = "ic_menu_selected";
            menuicon.Value = new ImageSourceConverter().ConvertFromInvariantString("ic_menu_selected");
            menu1.Setters.Add(menuicon);
            this.Add("icon_menu", menu1);

            Style polygon1 = new Style(typeof(Image));
            Setter polygonicon = new Setter();
            polygonicon.Property = Image.SourceProperty;
            polygonicon.Value = "ic_polygon_selected";
            polygonicon.Value = new ImageSourceConverter().ConvertFromInvariantString("ic_polygon_selected");
            polygon1.Setters.Add(polygonicon);
            this.Add("polygon", polygon1);

            Style icon_filter = new Style(typeof(Image));
            Setter icon_filter1 = new Setter();
            icon_filter1.Property = Image.SourceProperty;
            icon_filter1.Value = "icon_filter";
            icon_filter1.Value = new ImageSourceConverter().ConvertFromInvariantString("icon_filter");
            icon_filter.Setters.Add(icon_filter1);
            this.Add("icon_filter", icon_filter);

            Style icon_plus = new Style(typeof(Image));
            Setter icon_plus1 = new Setter();
            icon_plus1.Property = Image.SourceProperty;
            icon_plus1.Value = "icon_plus";
            icon_plus1.Value = new ImageSourceConverter().ConvertFromInvariantString("icon_plus");
            icon_plus.Setters.Add(icon_plus1);
            this.Add("icon_plus", icon_plus);

            Style icon_search = new Style(typeof(Image));
            Setter icon_search1 = new Setter();
            icon_search1.Property = Image.SourceProperty;
            icon_search1.Value = "icon_search";
            icon_search1.Value = new ImageSourceConverter().ConvertFromInvariantString("icon_search");
            icon_search.Setters.Add(icon_search1);
            this.Add("icon_search", icon_search);



            Style RDStyle = new Style(typeof(Label));
            Setter RDLine3Set = new Setter();
            RDLine3Set.Property = Label.TextColorProperty;
            RDLine3Set.Value = CreateThemeBinding(RDLine3Set, RDStyle, "LightOnBackgroundColor", "DarkOnBackgroundColor");
            RDStyle.Setters.Add(RDLine3Set);


            Setter RDLine4Set = new Setter();
            RDLine4Set.Property = Label.FontSizeProperty;
            RDLine4Set.Value = "15";
            RDLine4Set.Value = new FontSizeConverter().ConvertFromInvariantString("15");
            RDStyle.Setters.Add(RDLine4Set);

            this.Add("SmallLabelStyle", RDStyle);



            //#########################################Trending List#############################################
            this.Add("BottomTabBgColor", Color.FromRgb(31, 38, 48));
            this.Add("BottomTabTextColor", Color.FromRgb(133, 142, 157));
            this.Add("BottomTabSelectedTextColor", Color.FromRgb(255, 255, 255));

            this.Add("AdvFrmBgColor", Color.FromRgb(31, 38, 48));
            this.Add("AdvFrmBorderColor", Color.FromRgb(135, 142, 156));
            this.Add("AdvSpreadTextColor", Color.FromRgb(133, 142, 157));

            this.Add("AdvSalerBgColor", Color.FromRgb(196, 69, 62));
            this.Add("AdvSalerTextColor", Color.FromRgb(255, 255, 255));
            this.Add("AdvBtnSalerColor", Color.FromRgb(241, 243, 245));
            this.Add("AdvBtnSalerTextColor", Color.FromRgb(32, 56, 123));

            this.Add("AdvLowerBgColor", Color.FromRgb(196, 69, 62));
            this.Add("AdvLowerTextColor", Color.FromRgb(255, 255, 255));
            this.Add("AdvLowerTextValueColor", Color.FromRgb(255, 255, 255));

            this.Add("AdvCuruncyTextColor", Color.FromRgb(255, 255, 255));
            this.Add("AdvTimeTextColor", Color.FromRgb(133, 142, 157));

            this.Add("AdvBuyerBgColor", Color.FromRgb(79, 168, 79));
            this.Add("AdvBuyerTextColor", Color.FromRgb(255, 255, 255));
            this.Add("AdvBtnBuyerColor", Color.FromRgb(241, 243, 245));
            this.Add("AdvBtnBuyerTextColor", Color.FromRgb(32, 56, 123));


            this.Add("AdvHignBgColor", Color.FromRgb(102, 166, 89));
            this.Add("AdvHignTextColor", Color.FromRgb(255, 255, 255));
            this.Add("AdvHignTextValueColor", Color.FromRgb(255, 255, 255));

            this.Add("AlrtAddBgColor", Color.FromRgb(31, 38, 48));
            this.Add("AlrtAddBorderColor", Color.FromRgb(32, 38, 47));

            this.Add("AlrtTitleColor", Color.FromRgb(255, 255, 255));
            this.Add("AlrtContentBgColor", Color.FromRgb(31, 38, 48));

            this.Add("AlrtContentTitleColor", Color.FromRgb(255, 255, 255));
            this.Add("AlrtContentTextColor", Color.FromRgb(133, 142, 157));

            this.Add("AlrtContentMainBgColor", Color.FromRgb(32, 56, 123));
            this.Add("AlrtContentMainTextColor", Color.FromRgb(255, 255, 255));

            this.Add("ic_bell", (ImageSource)"ic_bell");

            this.Add("AdvHorHeadBgColor", Color.FromRgb(31, 38, 48));
            this.Add("AdvHorHeadTextColor", Color.FromRgb(133, 142, 157));
            this.Add("AdvHorContentBgColor", Color.FromRgb(31, 38, 48));
            this.Add("AdvHorContentTextColor", Color.FromRgb(133, 142, 157));
            this.Add("AdvHorContentSalerTextColor", Color.FromRgb(196, 69, 62));
            this.Add("AdvHorContentBuyurTextColor", Color.FromRgb(79, 168, 79));

            Style icon_ellipse_image = new Style(typeof(FFImageLoading.Forms.CachedImage));
            Setter icon_ellipse = new Setter();
            icon_ellipse.Property = FFImageLoading.Forms.CachedImage.SourceProperty;
            icon_ellipse.Value = "icon_ellips_dark";
            icon_ellipse.Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("icon_ellips_dark");
            icon_ellipse_image.Setters.Add(icon_ellipse);
            this.Add("icon_ellips", icon_ellipse_image);



            this.Add("MenuOffsetStartPointBgColor", Color.FromRgb(32, 38, 47));
            this.Add("MenuOffsetEndPointBgColor", Color.FromRgb(24, 30, 37));
            this.Add("MenuOffsetStartPointUserColor", Color.FromRgb(252, 195, 46));
            this.Add("MenuOffsetEndPointUserColor", Color.FromRgb(199, 126, 25));
            this.Add("MenuUserTextColor", Color.FromRgb(224, 228, 245));
            this.Add("MenuUserTypeColor", Color.FromRgb(32, 56, 123));
            this.Add("MenuTitleColor", Color.FromRgb(241, 243, 245));

            this.Add("NTTitleColor", Color.FromRgb(255, 255, 255));
            this.Add("NContentBgColor", Color.FromRgb(31, 38, 48));
            this.Add("NTContentBorderColor", Color.FromRgb(135, 142, 156));
            this.Add("NTCuruncyTextColor", Color.FromRgb(133, 142, 157));
            this.Add("NTStatusTextColor", Color.FromRgb(133, 142, 157));
            this.Add("NTNetWorthTextColor", Color.FromRgb(133, 142, 157));
            this.Add("NTNetWorthValueTextColor", Color.FromRgb(255, 255, 255));
            this.Add("NTSellValueTextColor", Color.FromRgb(79, 168, 79));

            this.Add("NTExpanderBgColor", Color.FromRgb(133, 142, 157));
            this.Add("NTExpanderTextColor", Color.FromRgb(31, 38, 48));
            this.Add("NTExpanderTextValueColor", Color.FromRgb(31, 38, 48));

            //Dark Theme Section
            this.Add("DarkPrimaryColor", Color.Black);
            this.Add("DarkPrimaryVariantColor", Color.FromRgb(32, 56, 123));
            this.Add("DarkSecondaryColor", Color.FromRgb(3, 218, 198));
            this.Add("DarkSecondaryVariantColor", Color.FromRgb(1, 135, 134));
            this.Add("DarkBackgroundColor", Color.FromRgb(31, 27, 36));
            this.Add("DarkSurfaceColor", Color.FromRgb(31, 27, 36));
            this.Add("DarkErrorColor", Color.FromRgb(207, 102, 121));
            this.Add("DarkOnPrimaryColor", Color.FromRgb(31, 27, 36));
            this.Add("DarkOnSecondaryColor", Color.FromRgb(31, 27, 36));
            this.Add("SettingsDarkColor", Color.FromRgb(39, 36, 47));
            this.Add("DarkOnSurfaceColor", Color.FromRgb(255, 255, 255));
            this.Add("DarkOnErrorColor", Color.FromRgb(31, 27, 36));
            this.Add("DarkOnSettingsPrimaryColorColor", Color.FromRgb(47, 52, 60));
            this.Add("DarkOnSettingsSecodnaryColorColor", Color.FromRgb(51, 57, 66));
            this.Add("SearchDarkColor", Color.FromRgb(58, 59, 60));
            //Light Theme Section
            this.Add("LightPrimaryVariantColor", Color.FromRgb(32, 56, 123));
            this.Add("LightSecondaryColor", Color.FromRgb(3, 218, 198));
            this.Add("LightSecondaryVariantColor", Color.FromRgb(1, 135, 134));
            this.Add("LightBackgroundColor", Color.FromRgb(255, 255, 255));
            this.Add("LightSurfaceColor", Color.FromRgb(255, 255, 255));
            this.Add("LightErrorColor", Color.FromRgb(176, 0, 32));
            this.Add("LightOnPrimaryColor", Color.FromRgb(255, 255, 255));
            this.Add("LightOnSecondaryColor", Color.FromRgb(0, 0, 0));
            this.Add("LightOnSurfaceColor", Color.FromRgb(0, 0, 0));
            this.Add("LightOnErrorColor", Color.FromRgb(255, 255, 255));
            this.Add("DisabledBackgroundColor", Color.FromRgb(239, 239, 239));
            this.Add("LightOnSettingsPrimaryColorColor", Color.WhiteSmoke);
            this.Add("LightOnSettingsSecodnaryColorColor", Color.White);
            this.Add("DefaultBlueColor", Color.FromRgb(0, 122, 255));
            this.Add("DefaultDrawerBlueColor", Color.FromRgb(27, 81, 128));
            this.Add("DefaultWhiteColor", Color.White);
            this.Add("DefaultBlackColor", Color.Black);
            this.Add("DefaultGreyColor", Color.FromRgb(174, 174, 174));
            this.Add("DefaulLighttGreyColor", Color.FromRgb(241, 241, 241));
            this.Add("DefaulGoldColor", Color.White);
            this.Add("DefauldRedColor", Color.Black);



            Style HorizontalSeparatorStyle = new Style(typeof(BoxView));
            Setter Line1Set = new Setter();
            Line1Set.Property = BoxView.ColorProperty;
            Line1Set.Value = "#454D59";
            Line1Set.Value = Color.FromRgb(69, 77, 89);
            HorizontalSeparatorStyle.Setters.Add(Line1Set);
            Setter Line2Set = new Setter();
            Line2Set.Property = BoxView.VerticalOptionsProperty;
            Line2Set.Value = "Center";
            Line2Set.Value = LayoutOptions.Center;
            HorizontalSeparatorStyle.Setters.Add(Line2Set);
            Setter Line3Set = new Setter();
            Line3Set.Property = BoxView.HeightRequestProperty;
            Line3Set.Value = "1";
            Line3Set.Value = 1d;
            HorizontalSeparatorStyle.Setters.Add(Line3Set);

            Setter Line4Set = new Setter();
            Line4Set.Property = BoxView.BackgroundColorProperty;
            Line4Set.Value = "#454D59";
            Line4Set.Value = Color.FromRgb(69, 77, 89);
            HorizontalSeparatorStyle.Setters.Add(Line4Set);


            this.Add("HorizontalSeparatorStyle", HorizontalSeparatorStyle);

            Style btnStyles = new Style(typeof(Button));
            Setter setBtnBgColor = new Setter();
            setBtnBgColor.Property = Button.BackgroundColorProperty;
            setBtnBgColor.Value = CreateThemeBinding(setBtnBgColor, btnStyles, "LightSurfaceColor", "DarkSurfaceColor");
            btnStyles.Setters.Add(setBtnBgColor);
            Setter setBtnTextColor = new Setter();
            setBtnTextColor.Property = Button.TextColorProperty;
            setBtnTextColor.Value = CreateThemeBinding(setBtnTextColor, btnStyles, "LightOnSurfaceColor", "DarkOnSurfaceColor");
            btnStyles.Setters.Add(setBtnTextColor);
            Setter setBtnHeight = new Setter();
            setBtnHeight.Property = Button.HeightRequestProperty;
            setBtnHeight.Value = "40";
            setBtnHeight.Value = 40d;
            btnStyles.Setters.Add(setBtnHeight);
            Setter setBtnWidth = new Setter();
            setBtnWidth.Property = Button.WidthRequestProperty;
            setBtnWidth.Value = "190";
            setBtnWidth.Value = 190d;
            btnStyles.Setters.Add(setBtnWidth);
            Setter setBtnCornerRadius = new Setter();
            setBtnCornerRadius.Property = Button.CornerRadiusProperty;
            setBtnCornerRadius.Value = "10";
            setBtnCornerRadius.Value = 10;
            btnStyles.Setters.Add(setBtnCornerRadius);
            this.Add("ButtonStyle", btnStyles);


            Style setSearch = new Style(typeof(SearchBar));
            Setter setSearchFontSize = new Setter();
            setSearchFontSize.Property = SearchBar.FontSizeProperty;
            setSearchFontSize.Value = "16";
            setSearchFontSize.Value = new FontSizeConverter().ConvertFromInvariantString("16");
            setSearch.Setters.Add(setSearchFontSize);
            Setter setSearchPh = new Setter();
            setSearchPh.Property = SearchBar.PlaceholderProperty;
            setSearchPh.Value = "Search";
            setSearchPh.Value = "Search";
            setSearch.Setters.Add(setSearchPh);
            Setter setSearchFM = new Setter();
            setSearchFM.Property = SearchBar.FontFamilyProperty;
            setSearchFM.Value = "Calibrilight";
            setSearchFM.Value = "Calibrilight";
            setSearch.Setters.Add(setSearchFM);
            Setter setSearchMargin = new Setter();
            setSearchMargin.Property = SearchBar.MarginProperty;
            setSearchMargin.Value = "3";
            setSearchMargin.Value = new Thickness(3);
            setSearch.Setters.Add(setSearchMargin);
            Setter setSearchHeightRequest = new Setter();
            setSearchHeightRequest.Property = SearchBar.HeightRequestProperty;
            setSearchHeightRequest.Value = "40";
            setSearchHeightRequest.Value = 40d;
            setSearch.Setters.Add(setSearchHeightRequest);
            Setter setSearchTextColor = new Setter();
            setSearchTextColor.Property = SearchBar.TextColorProperty;
            setSearchTextColor.Value = CreateThemeBinding(setSearchTextColor, setSearch, "LightOnBackgroundColor", "DarkOnBackgroundColor");
            setSearch.Setters.Add(setSearchTextColor);
            Setter setSearchBgColor = new Setter();
            setSearchBgColor.Property = SearchBar.BackgroundColorProperty;
            setSearchBgColor.Value = CreateThemeBinding(setSearchBgColor, setSearch, "DefaulLighttGreyColor", "SearchDarkColor");
            setSearch.Setters.Add(setSearchBgColor);
            Setter setSearchCancelButtonColorRequest = new Setter();
            setSearchCancelButtonColorRequest.Property = SearchBar.CancelButtonColorProperty;
            setSearchCancelButtonColorRequest.Value = CreateThemeBinding(setSearchCancelButtonColorRequest, setSearch, "LightOnBackgroundColor", "DarkOnBackgroundColor");
            setSearch.Setters.Add(setSearchCancelButtonColorRequest);
            Setter setSearchHorizontalOptionsColorRequest = new Setter();
            setSearchHorizontalOptionsColorRequest.Property = SearchBar.HorizontalOptionsProperty;
            setSearchHorizontalOptionsColorRequest.Value = "FillAndExpand";
            setSearchHorizontalOptionsColorRequest.Value = LayoutOptions.FillAndExpand;
            setSearch.Setters.Add(setSearchHorizontalOptionsColorRequest);
            Setter setSearchPlaceholderColorRequest = new Setter();
            setSearchPlaceholderColorRequest.Property = SearchBar.PlaceholderColorProperty;
            setSearchPlaceholderColorRequest.Value = "Gray";
            setSearchPlaceholderColorRequest.Value = Color.Gray;
            setSearch.Setters.Add(setSearchPlaceholderColorRequest);
            this.Add("SearchBarStyle", setSearch);


            Style AddtoCartButton = new Style(typeof(Syncfusion.XForms.Buttons.SfButton));
            Setter setBtnBackgroundColor = new Setter();
            setBtnBackgroundColor.Property = Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty;
            setBtnBackgroundColor.Value = new DynamicResource("LightPrimaryVariantColor");
            AddtoCartButton.Setters.Add(setBtnBackgroundColor);
            Setter setBtnTextColor1 = new Setter();
            setBtnTextColor1.Property = Syncfusion.XForms.Buttons.SfButton.TextColorProperty;
            setBtnTextColor1.Value = "White";
            setBtnTextColor1.Value = Color.White;
            AddtoCartButton.Setters.Add(setBtnTextColor1);
            Setter setBtnCornerRadius1 = new Setter();
            setBtnCornerRadius1.Property = Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty;
            setBtnCornerRadius1.Value = "30";
            setBtnCornerRadius1.Value = new Thickness(30);
            AddtoCartButton.Setters.Add(setBtnCornerRadius1);
            Setter setBtnPading = new Setter();
            setBtnPading.Property = Syncfusion.XForms.Buttons.SfButton.MarginProperty;
            setBtnPading.Value = "2,5,2,5";
            setBtnPading.Value = new Thickness(2, 5, 2, 5);
            AddtoCartButton.Setters.Add(setBtnPading);
            Setter setBtnVerticalOptions = new Setter();
            setBtnVerticalOptions.Property = Syncfusion.XForms.Buttons.SfButton.VerticalOptionsProperty;
            setBtnVerticalOptions.Value = "Center";
            setBtnVerticalOptions.Value = LayoutOptions.Center;
            AddtoCartButton.Setters.Add(setBtnVerticalOptions);
            Setter setBtnHorizontalOptions = new Setter();
            setBtnHorizontalOptions.Property = Syncfusion.XForms.Buttons.SfButton.HorizontalOptionsProperty;
            setBtnHorizontalOptions.Value = "Center";
            setBtnHorizontalOptions.Value = LayoutOptions.Center;
            AddtoCartButton.Setters.Add(setBtnHorizontalOptions);
            this.Add("AddtoCartButton", AddtoCartButton);



            Style AddtoCartButtonDisabled = new Style(typeof(Syncfusion.XForms.Buttons.SfButton));
            Setter setBtnBackgroundColor1 = new Setter();
            setBtnBackgroundColor1.Property = Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty;
            setBtnBackgroundColor1.Value = new DynamicResource("DisabledBackgroundColor");
            AddtoCartButtonDisabled.Setters.Add(setBtnBackgroundColor1);
            Setter setBtnTextColor2 = new Setter();
            setBtnTextColor2.Property = Syncfusion.XForms.Buttons.SfButton.TextColorProperty;
            setBtnTextColor2.Value = "Black";
            setBtnTextColor2.Value = Color.Black;
            AddtoCartButtonDisabled.Setters.Add(setBtnTextColor2);
            Setter setBtnCornerRadius2 = new Setter();
            setBtnCornerRadius2.Property = Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty;
            setBtnCornerRadius2.Value = "30";
            setBtnCornerRadius2.Value = new Thickness(30);
            AddtoCartButtonDisabled.Setters.Add(setBtnCornerRadius2);
            Setter setBtnPading1 = new Setter();
            setBtnPading1.Property = Syncfusion.XForms.Buttons.SfButton.MarginProperty;
            setBtnPading1.Value = "2,5,2,5";
            setBtnPading1.Value = new Thickness(2, 5, 2, 5);
            AddtoCartButtonDisabled.Setters.Add(setBtnPading1);
            Setter setBtnVerticalOptions1 = new Setter();
            setBtnVerticalOptions1.Property = Syncfusion.XForms.Buttons.SfButton.VerticalOptionsProperty;
            setBtnVerticalOptions1.Value = "Center";
            setBtnVerticalOptions1.Value = LayoutOptions.Center;
            AddtoCartButtonDisabled.Setters.Add(setBtnVerticalOptions1);
            Setter setBtnHorizontalOptions1 = new Setter();
            setBtnHorizontalOptions1.Property = Syncfusion.XForms.Buttons.SfButton.HorizontalOptionsProperty;
            setBtnHorizontalOptions1.Value = "Center";
            setBtnHorizontalOptions1.Value = LayoutOptions.Center;
            AddtoCartButtonDisabled.Setters.Add(setBtnHorizontalOptions1);
            this.Add("AddtoCartButtonDisabled", AddtoCartButtonDisabled);


            ControlTemplate TabItemTemplate = new ControlTemplate(CreateIconTextItemTemplateContent);

            this.Add("TabItemTemplate", TabItemTemplate);


            this.Add("FlowDirction", FlowDirection.LeftToRight);
            this.Add("AppName", "SyneTro");
            this.Add("Version", "Version");
            this.Add("OK", "OK");
            this.Add("FullNameError", "Full name cannot be empty");
            this.Add("AddressError", "Address cannot be empty");
            this.Add("CountryError", "Country cannot be empty");
            this.Add("DepositError", "Deposit cannot be empty");
            this.Add("InvalidMobileError", "Invalid mobile number");
            this.Add("EmptyMobileError", "Mobile cannot be empty");
            this.Add("EmptyEmailError", "Email address cannot be empty");
            this.Add("InvalidEmailError", "Invalid email address");
            this.Add("DemoSuccesResult", "Please check your Email for login details");
            this.Add("SelectServer", "Select Broker First");
        }

        /// <summary>
        /// Builds a binding that picks between two existing entries of this dictionary by the
        /// current app theme.
        /// </summary>
        private BindingBase CreateThemeBinding(Setter setter, Style style, string lightKey, string darkKey)
        {
            Xamarin.Forms.Xaml.Internals.XamlServiceProvider serviceProvider = new Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            // Gives the markup extension the target chain it would see when parsing XAML: the
            // setter, its style, then this dictionary, with Setter.Value as the target property.
            serviceProvider.Add(typeof(IProvideValueTarget), new Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] { setter, style, this }, typeof(Setter).GetRuntimeProperty("Value"), new NameScope()));
            AppThemeBindingExtension themeBinding = new AppThemeBindingExtension { Light = this[lightKey], Dark = this[darkKey] };
            return ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(serviceProvider);
        }
    }
}
