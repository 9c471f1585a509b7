using System;

namespace SyneTro.ViewModels
{
    /// <summary>
    /// Settings page state. Each flag starts from its saved preference; the page saves them back.
    /// </summary>
    public class SettingViewModel : BaseViewModel
    {
        /// <summary>
        /// These initialisers read preferences once, when the view model is created. Later changes
        /// to the stored values are not picked up.
        /// </summary>
        string amount = App.ReadPreferences("OneClickTradingAmount");
        public string Amount
        {
            get => amount;
            set => SetProperty(ref amount, value);
        }

        bool isAlwaysOnDisplayEnabled = Read("IsAlwaysOnDisplayEnabled");
        public bool IsAlwaysOnDisplayEnabled
        {
            get => isAlwaysOnDisplayEnabled;
            set => SetProperty(ref isAlwaysOnDisplayEnabled, value);
        }

        bool isFingerprintEnabled = Read("IsFingerprintEnabled");
        public bool IsFingerprintEnabled
        {
            get => isFingerprintEnabled;
            set => SetProperty(ref isFingerprintEnabled, value);
        }

        bool isChartTradingEnabledValue = Read("IsChartTradingEnabled");
        public bool isChartTradingEnabled
        {
            get => isChartTradingEnabledValue;
            set => SetProperty(ref isChartTradingEnabledValue, value);
        }

        bool isGroupingListEnabled = Read("IsGroupingListEnabled");
        public bool IsGroupingListEnabled
        {
            get => isGroupingListEnabled;
            set => SetProperty(ref isGroupingListEnabled, value);
        }

        bool isOneClickTradingEnabled = Read("IsOneClickTradingEnabled");
        public bool IsOneClickTradingEnabled
        {
            get => isOneClickTradingEnabled;
            set => SetProperty(ref isOneClickTradingEnabled, value);
        }

        /// <summary>
        /// The Arabic and Urdu codes mark a right-to-left language. This is worked out only at
        /// creation, and translateTo does not update it.
        /// </summary>
        bool isRTLLangauageSelected = App.ReadPreferences("SelectedLanguage") == "AR" || App.ReadPreferences("SelectedLanguage") == "UR";
        public bool IsRTLLangauageSelected
        {
            get => isRTLLangauageSelected;
            set => SetProperty(ref isRTLLangauageSelected, value);
        }

        string language = App.ReadPreferences("SelectedLanguage");
        public string Language
        {
            get => language;
            set => SetProperty(ref language, value);
        }

        /// <summary>
        /// Switches the app's texts to the given language code (EN, AR, UR, HI) and saves it.
        /// </summary>
        public void translateTo(string languageCode)
        {
            // The code is saved before the culture is built. An unknown code makes the CultureInfo
            // constructor throw after it has already been stored.
            App.SavePreferences("SelectedLanguage", languageCode);
            Xamarin.CommunityToolkit.Helpers.LocalizationResourceManager.Current.CurrentCulture = new System.Globalization.CultureInfo(languageCode);
            Models.Languages.FillLanguage(languageCode);
            VertexAppManager.Instance.LangChanged = true;
            Language = languageCode;
        }

        /// <summary>
        /// Only a case-insensitive "true" counts as on. A missing value or any other text reads as
        /// off.
        /// </summary>
        static bool Read(string key)
        {
            return string.Equals(App.ReadPreferences(key), "true", StringComparison.OrdinalIgnoreCase);
        }

        public override void OnCallBack()
        {
        }
    }
}
