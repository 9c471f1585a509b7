using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SyneTro.style
{
	public partial class LightThemeRTL : ResourceDictionary
	{
		[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void InitializeComponent()
		{
			Add("defaultFontSize", 14d);

			var labelStyle = new Style(typeof(Label));
			labelStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, new DynamicResource("defaultFontSize")));
			Add(labelStyle);

			var buttonStyle = new Style(typeof(Button));
			buttonStyle.Setters.Add(CreateSetter(Button.FontSizeProperty, new DynamicResource("defaultFontSize")));
			Add(buttonStyle);

			var entryStyle = new Style(typeof(Entry));
			entryStyle.Setters.Add(CreateSetter(Entry.FontSizeProperty, new DynamicResource("defaultFontSize")));
			Add(entryStyle);

			Add("DetlLineColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("DetlContentHeaderTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("DetlContentBgColor", new Color(1d, 1d, 1d, 1d));
			Add("DetlContentBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("DetlContentHeaderTextValueColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("mngFrmBgColor", new Color(1d, 1d, 1d, 1d));
			Add("mngFrmBorderColor", new Color(0.2549019753932953, 0.43921568989753723, 0.6784313917160034, 1d));
			Add("mngImgBgColor", new Color(0.9450980424880981, 0.9529411792755127, 0.9607843160629272, 1d));
			Add("mngContentHeaderTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("mngCompanyTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("mngFrmContentBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("JrnlFrmBgColor", new Color(1d, 1d, 1d, 1d));
			Add("JrnlFrmBorderColor", new Color(0.8784313797950745, 0.8941176533699036, 0.9607843160629272, 1d));
			Add("JrnlContentTimeColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("JrnlContentTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("JrnlAddBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("JrnlBgColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("ic_feather_calender", (ImageSource)"ic_feather_calender");
			Add("ic_quote", (ImageSource)"ic_quote");
			Add("ic_quote_tab_selected", (ImageSource)"ic_quote_tab_selected");
			Add("ic_chart", (ImageSource)"ic_chart");
			Add("ic_chart_selected", (ImageSource)"ic_chart_selected");
			Add("ic_trade", (ImageSource)"ic_trade");
			Add("ic_trade_selected", (ImageSource)"ic_trade_selected");
			Add("ic_history", (ImageSource)"ic_history");
			Add("ic_history_selected", (ImageSource)"ic_history_selected");
			Add("ic_new_trade", (ImageSource)"ic_new_trade");
			Add("ic_new_trade_selected", (ImageSource)"ic_new_trade_selected");
			Add("DrawerBgColor", new Color(1d, 1d, 1d, 1d));
			Add("DrawerContentBgColor", new Color(0.9450980424880981, 0.9529411792755127, 0.9607843160629272, 1d));
			Add("DrawerContentTextColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("ic_cross", (ImageSource)"ic_cross");
			Add("ic_quote_selected", (ImageSource)"ic_quote_selected");
			Add("ic_chart_light", (ImageSource)"ic_chart_light");
			Add("ic_bell_selected", (ImageSource)"ic_bell_selected");
			Add("ic_eye_selected", (ImageSource)"ic_eye_selected");
			Add("ic_hide_eye_selected", (ImageSource)"ic_hide_eye_selected");
			Add("ic_details_selected", (ImageSource)"ic_details_selected");
			Add("HstryFrmBgColor", new Color(1d, 1d, 1d, 1d));
			Add("HstryFrmBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("HstryContentHeaderTextColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("HstryContentTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("HstryContentCloseTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("HstryContentProfitTextColor", new Color(0.30980393290519714, 0.658823549747467, 0.30980393290519714, 1d));
			Add("HstrDrawerContentTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("HstryLineColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("HstrDateRangeHeaderTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("HstryBackBgColor", new Color(0.9450980424880981, 0.9529411792755127, 0.9607843160629272, 1d));
			Add("HstryChkRptBgColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("HstryChkRptTextColor", new Color(1d, 1d, 1d, 1d));
			Add("HstryBackTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("ic_filter", (ImageSource)"ic_filter");
			Add("ic_calender", (ImageSource)"ic_calender");
			Add("ic_filter_white", (ImageSource)"ic_filter_white");
			Add("ic_calender_white", (ImageSource)"ic_calender_white");
			Add("ic_down_polygon", (ImageSource)"ic_down_polygon");
			Add("ic_polygon", (ImageSource)"ic_down_polygon");
			Add("HstContentBgColor", new Color(1d, 1d, 1d, 1d));
			Add("HstLotBgColor", new Color(1d, 1d, 1d, 1d));
			Add("HstSellBgColor", new Color(0.30980393290519714, 0.658823549747467, 0.30980393290519714, 1d));
			Add("HstBuyBgColor", new Color(0.7686274647712708, 0.2705882489681244, 0.24313725531101227, 1d));
			Add("HstContentTextColor", new Color(1d, 1d, 1d, 1d));
			Add("HstSubContentBgColor", new Color(0.9450980424880981, 0.9529411792755127, 0.9607843160629272, 1d));
			Add("HstLotTextValueColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("HstLotTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("HstCommentTextColor", new Color(1d, 1d, 1d, 1d));
			Add("HstLimitTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("HstLineColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("TreeContentBgColor", new Color(1d, 1d, 1d, 1d));
			Add("TreeContentBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("TreeContentHeaderTextColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("TreeContentTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("TreeLineColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("SetContentHeaderTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("SetChngPassTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("SetContentTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("SetContentBgColor", new Color(1d, 1d, 1d, 1d));
			Add("SetContentBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("ic_arrow_forword", (ImageSource)"ic_arrow_forword");
			Add("ic_dark_theme", (ImageSource)"ic_dark_theme");
			Add("ic_Lang", (ImageSource)"ic_lang_light");
			Add("ic_fingure", (ImageSource)"ic_fingure");
			Add("ic_display", (ImageSource)"ic_display");
			Add("ic_pointer", (ImageSource)"ic_pointer");
			Add("ic_dollar", (ImageSource)"ic_dollar");
			Add("ic_help", (ImageSource)"ic_help");
			Add("ic_terms", (ImageSource)"ic_terms");
			Add("ic_mike", (ImageSource)"ic_mike");
			Add("ic_privacy", (ImageSource)"ic_privacy");
			Add("ic_info", (ImageSource)"ic_info");
			Add("AlrtAddBgColor", new Color(1d, 1d, 1d, 1d));
			Add("AlrtAddBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("AlrtTitleColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("AlrtContentBgColor", new Color(1d, 1d, 1d, 1d));
			Add("AlrtContentTitleColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("AlrtContentTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("AlrtContentMainBgColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("AlrtContentMainTextColor", new Color(1d, 1d, 1d, 1d));
			Add("ic_bell", (ImageSource)"ic_bell");
			Add("LightOnBackgroundColor", new Color(0d, 0d, 0d, 1d));
			Add("DarkOnBackgroundColor", new Color(0d, 0d, 0d, 1d));

			var entryKeyedStyle = new Style(typeof(Entry));
			entryKeyedStyle.Setters.Add(CreateSetter(Entry.TextColorProperty, CreateThemeBinding("LightOnBackgroundColor", "DarkOnBackgroundColor")));
			entryKeyedStyle.Setters.Add(CreateSetter(Entry.FontSizeProperty, 14d));
			Add("EntryStyle", entryKeyedStyle);

			Add("SelectAllTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("TrdFrmBgColor", new Color(1d, 1d, 1d, 1d));
			Add("TrdFrmBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("TrdContentHeaderTextColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("TrdAmountTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("TrdContentTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("TrdLowerBgColor", new Color(0.7686274647712708, 0.2705882489681244, 0.24313725531101227, 1d));
			Add("TrdLowerTextColor", new Color(1d, 1d, 1d, 1d));
			Add("TrdLineColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("TrdSubContentTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("TrdSubContentValueTextColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("TrdInverseBgColor", new Color(0.9450980424880981, 0.9529411792755127, 0.9607843160629272, 1d));
			Add("TrdInverseTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("TrdDoubleBgColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("TrdDoubleTextColor", new Color(1d, 1d, 1d, 1d));
			Add("ic_box_unchecked", (ImageSource)"ic_box_unchecked");
			Add("ic_box_checked", (ImageSource)"ic_box_checked");
			Add("PageBackgroundColor", new Color(1d, 1d, 1d, 1d));
			Add("PageBackgroundColor1", new Color(0.9450980424880981, 0.9529411792755127, 0.9607843160629272, 1d));
			Add("PrimaryColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("SecoundaryColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("TertiaryColor", new Color(1d, 1d, 1d, 1d));
			Add("TransparentColor", Color.Transparent);
			Add("PageTitleColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("BtnBackBgColor", new Color(1d, 1d, 1d, 1d));
			Add("BtnBackBorderColor", new Color(0.8745098114013672, 0.8941176533699036, 0.9607843160629272, 1d));
			Add("icon_arrow_back", (ImageSource)"icon_arrow_backRTL");
			Add("FrgtLineColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("FrgtContentBgColor", new Color(1d, 1d, 1d, 1d));
			Add("FrgtContentBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("TextBoxFocusColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("TextBoxUnFocusColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("BoxViewColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("FilterDefaultColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("FilterBgColor", new Color(1d, 1d, 1d, 1d));
			Add("FilterSelectedColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("OriantationBGColor", new Color(1d, 1d, 1d, 1d));
			Add("SegmentBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("SegmentDisableTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("SegmentFontColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("SegmentBgColor", new Color(1d, 1d, 1d, 1d));
			Add("SearchBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("SearchTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("GrdFilterTabBgColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("SearchBgColor", new Color(1d, 1d, 1d, 1d));
			Add("SliderBgColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("BalanceTextColor", new Color(1d, 1d, 1d, 1d));
			Add("SliderContentBgColor", new Color(0.9450980424880981, 0.9529411792755127, 0.9607843160629272, 1d));
			Add("SliderContentTextColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("SliderContentLineColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("icon_filter_selected", (ImageSource)"icon_filter_selected");
			Add("ic_moon", (ImageSource)"ic_moon");
			Add("ic_lock", (ImageSource)"ic_lock");
			Add("polygon1", (ImageSource)"polygon");
			Add("ic_polygon_selected", (ImageSource)"ic_polygon_selected");

			var menuIconStyle = new Style(typeof(Image));
			menuIconStyle.Setters.Add(CreateSetter(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("icon_menu")));
			Add("icon_menu", menuIconStyle);

			var polygonIconStyle = new Style(typeof(Image));
			polygonIconStyle.Setters.Add(CreateSetter(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("polygon")));
			Add("polygon", polygonIconStyle);

			var filterIconStyle = new Style(typeof(Image));
			filterIconStyle.Setters.Add(CreateSetter(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("icon_filter")));
			Add("icon_filter", filterIconStyle);

			var plusIconStyle = new Style(typeof(Image));
			plusIconStyle.Setters.Add(CreateSetter(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("icon_plus")));
			Add("icon_plus", plusIconStyle);

			var searchIconStyle = new Style(typeof(Image));
			searchIconStyle.Setters.Add(CreateSetter(Image.SourceProperty, new ImageSourceConverter().ConvertFromInvariantString("icon_search")));
			Add("icon_search", searchIconStyle);

			Add("BottomTabBgColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("BottomTabTextColor", new Color(0.8078431487083435, 0.8156862854957581, 0.8705882430076599, 1d));
			Add("BottomTabSelectedTextColor", new Color(0.14901961386203766, 0.15294118225574493, 0.23529411852359772, 1d));
			Add("AdvFrmBgColor", new Color(1d, 1d, 1d, 1d));
			Add("AdvFrmBorderColor", new Color(0.8784313797950745, 0.8941176533699036, 0.9607843160629272, 1d));
			Add("AdvSpreadTextColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("AdvSalerBgColor", new Color(0.7686274647712708, 0.2705882489681244, 0.24313725531101227, 1d));
			Add("AdvSalerTextColor", new Color(1d, 1d, 1d, 1d));
			Add("AdvBtnSalerColor", new Color(0.9450980424880981, 0.9529411792755127, 0.9607843160629272, 1d));
			Add("AdvBtnSalerTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("AdvLowerBgColor", new Color(0.7686274647712708, 0.2705882489681244, 0.24313725531101227, 1d));
			Add("AdvLowerTextColor", new Color(1d, 1d, 1d, 1d));
			Add("AdvLowerTextValueColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("AdvCuruncyTextColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("AdvTimeTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("AdvBuyerBgColor", new Color(0.30980393290519714, 0.658823549747467, 0.30980393290519714, 1d));
			Add("AdvBuyerTextColor", new Color(1d, 1d, 1d, 1d));
			Add("AdvBtnBuyerColor", new Color(0.9450980424880981, 0.9529411792755127, 0.9607843160629272, 1d));
			Add("AdvBtnBuyerTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("AdvHignBgColor", new Color(0.4000000059604645, 0.6509804129600525, 0.3490196168422699, 1d));
			Add("AdvHignTextColor", new Color(1d, 1d, 1d, 1d));
			Add("AdvHignTextValueColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("AdvHorHeadBgColor", new Color(1d, 1d, 1d, 1d));
			Add("AdvHorHeadTextColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("AdvHorContentBgColor", new Color(1d, 1d, 1d, 1d));
			Add("AdvHorContentTextColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("AdvHorContentSalerTextColor", new Color(0.7686274647712708, 0.2705882489681244, 0.24313725531101227, 1d));
			Add("AdvHorContentBuyurTextColor", new Color(0.30980393290519714, 0.658823549747467, 0.30980393290519714, 1d));

			var ellipsisIconStyle = new Style(typeof(FFImageLoading.Forms.CachedImage));
			ellipsisIconStyle.Setters.Add(CreateSetter(FFImageLoading.Forms.CachedImage.SourceProperty, new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("icon_ellips")));
			Add("icon_ellips", ellipsisIconStyle);

			Add("MenuOffsetStartPointBgColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("MenuOffsetEndPointBgColor", new Color(0.062745101749897, 0.10980392247438431, 0.24313725531101227, 1d));
			Add("MenuOffsetStartPointUserColor", new Color(0.9882352948188782, 0.7647058963775635, 0.18039216101169586, 1d));
			Add("MenuOffsetEndPointUserColor", new Color(0.7803921699523926, 0.4941176474094391, 0.09803921729326248, 1d));
			Add("MenuUserTextColor", new Color(0.8784313797950745, 0.8941176533699036, 0.9607843160629272, 1d));
			Add("MenuUserTypeColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("MenuTitleColor", new Color(0.9450980424880981, 0.9529411792755127, 0.9607843160629272, 1d));
			Add("AlrtBidTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("AlrtBidTextValueColor", new Color(0.27843138575553894, 0.6196078658103943, 0.9215686321258545, 1d));
			Add("AlrtLineColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("AlrtContentBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("AlrtValueSuggestionTextColor", new Color(0.9372549057006836, 0.3607843220233917, 0.3607843220233917, 1d));
			Add("AlrtContentTextValueColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("AlrtValueSuggestionTextColor1", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("NTTitleColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));
			Add("NContentBgColor", new Color(1d, 1d, 1d, 1d));
			Add("NTContentBorderColor", new Color(0.8823529481887817, 0.8941176533699036, 0.95686274766922, 1d));
			Add("NTCuruncyTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("NTStatusTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("NTNetWorthTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("NTNetWorthValueTextColor", new Color(0.5568627715110779, 0.5529412031173706, 0.5568627715110779, 1d));
			Add("NTSellValueTextColor", new Color(0.30980393290519714, 0.658823549747467, 0.30980393290519714, 1d));
			Add("NTExpanderBgColor", new Color(0.8784313797950745, 0.8941176533699036, 0.9607843160629272, 1d));
			Add("NTExpanderTextColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("NTExpanderTextValueColor", new Color(0.1921568661928177, 0.1921568661928177, 0.1921568661928177, 1d));

			var gridSpinnerStyle = new Style(typeof(Grid));
			gridSpinnerStyle.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(0d)));
			gridSpinnerStyle.Setters.Add(CreateSetter(Layout.PaddingProperty, new Thickness(0d)));
			gridSpinnerStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Color.FromHex("#80000000")));
			gridSpinnerStyle.Setters.Add(CreateSetter(Grid.ColumnSpacingProperty, 0d));
			gridSpinnerStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand));
			gridSpinnerStyle.Setters.Add(CreateSetter(VisualElement.IsVisibleProperty, false));
			gridSpinnerStyle.Setters.Add(CreateSetter(Grid.RowSpacingProperty, 0d));
			gridSpinnerStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand));
			Add("grdSpinerStyle", gridSpinnerStyle);

			var frameSpinnerStyle = new Style(typeof(Frame));
			frameSpinnerStyle.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(0d)));
			frameSpinnerStyle.Setters.Add(CreateSetter(Layout.PaddingProperty, new Thickness(3d)));
			frameSpinnerStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Color.White));
			frameSpinnerStyle.Setters.Add(CreateSetter(Frame.CornerRadiusProperty, 2f));
			frameSpinnerStyle.Setters.Add(CreateSetter(Frame.HasShadowProperty, true));
			frameSpinnerStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 40d));
			frameSpinnerStyle.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 40d));
			frameSpinnerStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand));
			frameSpinnerStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand));
			Add("frmSpinerStyle", frameSpinnerStyle);

			var activitySpinnerStyle = new Style(typeof(ActivityIndicator));
			activitySpinnerStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Color.Transparent));
			activitySpinnerStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 30d));
			activitySpinnerStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand));
			activitySpinnerStyle.Setters.Add(CreateSetter(ActivityIndicator.IsRunningProperty, true));
			activitySpinnerStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand));
			activitySpinnerStyle.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 30d));
			activitySpinnerStyle.Setters.Add(CreateSetter(ActivityIndicator.ColorProperty, Color.FromHex("#1B8BB5")));
			Add("actSpinerStyle", activitySpinnerStyle);

			Add("DarkPrimaryColor", new Color(0d, 0d, 0d, 1d));
			Add("DarkPrimaryVariantColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("DarkSecondaryColor", new Color(0.0117647061124444, 0.8549019694328308, 0.7764706015586853, 1d));
			Add("DarkSecondaryVariantColor", new Color(0.003921568859368563, 0.529411792755127, 0.5254902243614197, 1d));
			Add("DarkBackgroundColor", new Color(0.12156862765550613, 0.10588235408067703, 0.1411764770746231, 1d));
			Add("DarkSurfaceColor", new Color(0.12156862765550613, 0.10588235408067703, 0.1411764770746231, 1d));
			Add("DarkErrorColor", new Color(0.8117647171020508, 0.4000000059604645, 0.4745098054409027, 1d));
			Add("DarkOnPrimaryColor", new Color(0.12156862765550613, 0.10588235408067703, 0.1411764770746231, 1d));
			Add("DarkOnSecondaryColor", new Color(0.12156862765550613, 0.10588235408067703, 0.1411764770746231, 1d));
			Add("SettingsDarkColor", new Color(0.15294118225574493, 0.1411764770746231, 0.18431372940540314, 1d));
			Add("DarkOnSurfaceColor", new Color(1d, 1d, 1d, 1d));
			Add("DarkOnErrorColor", new Color(0.12156862765550613, 0.10588235408067703, 0.1411764770746231, 1d));
			Add("DarkOnSettingsPrimaryColorColor", new Color(0.18431372940540314, 0.20392157137393951, 0.23529411852359772, 1d));
			Add("DarkOnSettingsSecodnaryColorColor", new Color(0.20000000298023224, 0.2235294133424759, 0.25882354378700256, 1d));
			Add("SearchDarkColor", new Color(0.22745098173618317, 0.23137255012989044, 0.23529411852359772, 1d));
			Add("LightPrimaryVariantColor", new Color(0.125490203499794, 0.21960784494876862, 0.48235294222831726, 1d));
			Add("LightSecondaryColor", new Color(0.0117647061124444, 0.8549019694328308, 0.7764706015586853, 1d));
			Add("LightSecondaryVariantColor", new Color(0.003921568859368563, 0.529411792755127, 0.5254902243614197, 1d));
			Add("LightBackgroundColor", new Color(1d, 1d, 1d, 1d));
			Add("LightSurfaceColor", new Color(1d, 1d, 1d, 1d));
			Add("LightErrorColor", new Color(0.6901960968971252, 0d, 0.125490203499794, 1d));
			Add("LightOnPrimaryColor", new Color(1d, 1d, 1d, 1d));
			Add("LightOnSecondaryColor", new Color(0d, 0d, 0d, 1d));
			Add("LightOnSurfaceColor", new Color(0d, 0d, 0d, 1d));
			Add("LightOnErrorColor", new Color(1d, 1d, 1d, 1d));
			Add("DisabledBackgroundColor", new Color(0.9372549057006836, 0.9372549057006836, 0.9372549057006836, 1d));
			Add("LightOnSettingsPrimaryColorColor", Color.WhiteSmoke);
			Add("LightOnSettingsSecodnaryColorColor", Color.White);
			Add("DefaultBlueColor", new Color(0d, 0.47843137383461, 1d, 1d));
			Add("DefaultDrawerBlueColor", new Color(0.10588235408067703, 0.3176470696926117, 0.501960813999176, 1d));
			Add("DefaultWhiteColor", new Color(1d, 1d, 1d, 1d));
			Add("DefaultBlackColor", new Color(0d, 0d, 0d, 1d));
			Add("DefaultGreyColor", new Color(0.6823529601097107, 0.6823529601097107, 0.6823529601097107, 1d));
			Add("DefaulLighttGreyColor", new Color(0.9450980424880981, 0.9450980424880981, 0.9450980424880981, 1d));
			Add("DefaulGoldColor", new Color(1d, 1d, 1d, 1d));
			Add("DefauldRedColor", new Color(0d, 0d, 0d, 1d));

			var searchBarStyle = new Style(typeof(SearchBar));
			searchBarStyle.Setters.Add(CreateSetter(SearchBar.FontSizeProperty, 16d));
			searchBarStyle.Setters.Add(CreateSetter(SearchBar.PlaceholderProperty, "Search"));
			searchBarStyle.Setters.Add(CreateSetter(SearchBar.FontFamilyProperty, "Calibrilight"));
			searchBarStyle.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(3d)));
			searchBarStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 40d));
			searchBarStyle.Setters.Add(CreateSetter(SearchBar.TextColorProperty, CreateThemeBinding("LightOnBackgroundColor", "DarkOnBackgroundColor")));
			searchBarStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, CreateThemeBinding("DefaulLighttGreyColor", "SearchDarkColor")));
			searchBarStyle.Setters.Add(CreateSetter(SearchBar.CancelButtonColorProperty, CreateThemeBinding("LightOnBackgroundColor", "DarkOnBackgroundColor")));
			searchBarStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand));
			searchBarStyle.Setters.Add(CreateSetter(SearchBar.PlaceholderColorProperty, Color.Gray));
			Add("SearchBarStyle", searchBarStyle);

			var buttonKeyedStyle = new Style(typeof(Button));
			buttonKeyedStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, CreateThemeBinding("LightSurfaceColor", "DarkSurfaceColor")));
			buttonKeyedStyle.Setters.Add(CreateSetter(Button.TextColorProperty, CreateThemeBinding("LightOnSurfaceColor", "DarkOnSurfaceColor")));
			buttonKeyedStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 40d));
			buttonKeyedStyle.Setters.Add(CreateSetter(VisualElement.WidthRequestProperty, 190d));
			buttonKeyedStyle.Setters.Add(CreateSetter(Button.CornerRadiusProperty, 10));
			Add("ButtonStyle", buttonKeyedStyle);

			var separatorStyle = new Style(typeof(BoxView));
			separatorStyle.Setters.Add(CreateSetter(BoxView.ColorProperty, Color.FromHex("#454D59")));
			separatorStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
			separatorStyle.Setters.Add(CreateSetter(VisualElement.HeightRequestProperty, 1d));
			separatorStyle.Setters.Add(CreateSetter(VisualElement.BackgroundColorProperty, Color.FromHex("#454D59")));
			Add("HorizontalSeparatorStyle", separatorStyle);

			var smallLabelStyle = new Style(typeof(Label));
			smallLabelStyle.Setters.Add(CreateSetter(Label.TextColorProperty, CreateThemeBinding("LightOnBackgroundColor", "DarkOnBackgroundColor")));
			smallLabelStyle.Setters.Add(CreateSetter(Label.FontSizeProperty, 15d));
			Add("SmallLabelStyle", smallLabelStyle);

			var addToCartButtonStyle = new Style(typeof(Syncfusion.XForms.Buttons.SfButton));
			addToCartButtonStyle.Setters.Add(CreateSetter(Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, new DynamicResource("LightPrimaryVariantColor")));
			addToCartButtonStyle.Setters.Add(CreateSetter(Syncfusion.XForms.Buttons.SfButton.TextColorProperty, Color.White));
			addToCartButtonStyle.Setters.Add(CreateSetter(Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new Thickness(30d)));
			addToCartButtonStyle.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(2d, 5d, 2d, 5d)));
			addToCartButtonStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
			addToCartButtonStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center));
			Add("AddtoCartButton", addToCartButtonStyle);

			var addToCartButtonDisabledStyle = new Style(typeof(Syncfusion.XForms.Buttons.SfButton));
			addToCartButtonDisabledStyle.Setters.Add(CreateSetter(Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, Color.DarkGray));
			addToCartButtonDisabledStyle.Setters.Add(CreateSetter(Syncfusion.XForms.Buttons.SfButton.TextColorProperty, Color.White));
			addToCartButtonDisabledStyle.Setters.Add(CreateSetter(Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new Thickness(30d)));
			addToCartButtonDisabledStyle.Setters.Add(CreateSetter(View.MarginProperty, new Thickness(2d, 5d, 2d, 5d)));
			addToCartButtonDisabledStyle.Setters.Add(CreateSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
			addToCartButtonDisabledStyle.Setters.Add(CreateSetter(View.HorizontalOptionsProperty, LayoutOptions.Center));
			Add("AddtoCartButtonDisabled", addToCartButtonDisabledStyle);

			Add("TabItemTemplate", new ControlTemplate(LoadIconTextTemplate));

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

		private static Setter CreateSetter(BindableProperty property, object value)
		{
			return new Setter { Property = property, Value = value };
		}

		private BindingBase CreateThemeBinding(string lightKey, string darkKey)
		{
			var themeBinding = new AppThemeBindingExtension
			{
				Light = this[lightKey],
				Dark = this[darkKey]
			};
			// The extension takes the value type from its target; every theme binding here is a colour.
			var serviceProvider = new Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
			serviceProvider.Add(typeof(IProvideValueTarget), new Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(new object[] { null }, VisualElement.BackgroundColorProperty, null));
			return ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(serviceProvider);
		}
	}
}
