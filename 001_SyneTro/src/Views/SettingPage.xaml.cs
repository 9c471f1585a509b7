/*
 * Code-behind for the settings screen. It hands its view model to the VertexAppManager singleton
 * and saves toggle and amount changes through App.SavePreferences. When the page disappears, it
 * pushes changed settings into the quote list, chart tab and flyout. Picking a language maps the
 * tapped action-sheet label to a code for translateTo and sets a right-to-left flag. The biometric
 * switch asks for authentication before it lets the stored fingerprint flag be turned off.
 */
using Microsoft.AppCenter.Analytics;
using MvvmHelpers;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Threading.Tasks;
using SyneTro.ViewModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyneTro.Views
{
	public partial class SettingPage : ContentPage
	{
		public SettingPage()
		{
			InitializeComponent();
			// This must run after InitializeComponent because SettingViewModel reads
			// BindingContext. If the context is not a SettingViewModel, the singleton receives
			// null.
			VertexAppManager.Instance.SettingViewModel = SettingViewModel;
			CheckFingerprintSenserExist();
		}

		/// <summary>
		/// The as-cast gives null rather than throwing when BindingContext is unset or of another
		/// type.
		/// </summary>
		public SettingViewModel SettingViewModel => BindingContext as SettingViewModel;

		private async void ChangeLangClickedAsync()
		{
			string action = await DisplayActionSheet(
				LocalizationResourceManager.Current.GetValue("Language"),
				LocalizationResourceManager.Current.GetValue("Cancel"),
				null,
				null, "English", "Arabic(العربية)", "Hindi", "Urdu(اردو)");

			// Cases must match the button strings exactly. The cancel text or any other result
			// matches no case, so nothing changes.
			switch (action)
			{
				case "English":
					VertexAppManager.Instance.SettingViewModel.translateTo("EN");
					VertexAppManager.Instance.SettingViewModel.IsRTLLangauageSelected = false;
					break;
				case "Arabic(العربية)":
					VertexAppManager.Instance.SettingViewModel.translateTo("AR");
					VertexAppManager.Instance.SettingViewModel.IsRTLLangauageSelected = true;
					break;
				case "Urdu(اردو)":
					VertexAppManager.Instance.SettingViewModel.translateTo("UR");
					VertexAppManager.Instance.SettingViewModel.IsRTLLangauageSelected = true;
					break;
				case "Hindi":
					VertexAppManager.Instance.SettingViewModel.IsRTLLangauageSelected = false;
					VertexAppManager.Instance.SettingViewModel.translateTo("HI");
					break;
			}
		}

		private async void CheckFingerprintSenserExist()
		{
			var isSenserAvailable = await CrossFingerprint.Current.IsAvailableAsync();
		}

		private void UpdateMWView()
		{
			// This copies App.IsOneClickTradingEnabled into the quote view model, so the App value
			// must already be updated, as OnDisappearing does first.
			MainThread.BeginInvokeOnMainThread(() =>
			{
				var task = Task.Run(() => VertexAppManager.Instance.QuoteViewModel.IsOneClickTradingEnabled = App.IsOneClickTradingEnabled);
			});
		}

		private void numericUpDown_ValueChanged(object sender, Syncfusion.SfNumericUpDown.XForms.ValueEventArgs e)
		{
			// The amount is both saved and mirrored into the quote view model, so one-click orders
			// use it without reloading preferences.
			App.SavePreferences("OneClickTradingAmount", SettingViewModel.Amount);
			VertexAppManager.Instance.QuoteViewModel.OneClickTradingAmount = SettingViewModel.Amount;
		}

		private void groupingListSwitch_StateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
		}
		private void ChartTradingSwitch_StateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
		}

		private void alwaysScreenOnSwitch_StateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// The value is stored as lowercase "true"/"false", the same form the fingerprint flag
			// uses and compares case-insensitively.
			App.SavePreferences("IsAlwaysOnDisplayEnabled", SettingViewModel.IsAlwaysOnDisplayEnabled.ToString().ToLower());
		}

		protected override void OnDisappearing()
		{
			App.IsOneClickTradingEnabled = SettingViewModel.IsOneClickTradingEnabled;
			UpdateMWView();
			// The market watch is rebuilt only when grouping really changed.
			// App.IsGroupingListEnabled is updated afterwards, so the next visit compares against
			// the new value.
			if (SettingViewModel.IsGroupingListEnabled != App.IsGroupingListEnabled)
			{
				VertexAppManager.Instance.QuoteViewModel.IsGroupingListEnabled = SettingViewModel.IsGroupingListEnabled;
				VertexAppManager.Instance.QuotePage.BuildMW();
				App.IsGroupingListEnabled = SettingViewModel.IsGroupingListEnabled;
			}

			// The chart tab is replaced only if a WebChartPage already exists. Clearing the
			// singleton reference first lets the new page register itself fresh.
			if (SettingViewModel.isChartTradingEnabled != App.IsChartTradingEnabled)
			{

				App.IsChartTradingEnabled = SettingViewModel.isChartTradingEnabled;
				if (VertexAppManager.Instance.WebChartPage != null)
				{
					VertexAppManager.Instance.WebChartPage = null;
					VertexAppManager.Instance.MainPage.Children[1] = new WebChartPage();
				}
			}

			// The flag is reset before rebuilding, so flyout items and the chart tab are recreated
			// once per language change in the new language.
			if (VertexAppManager.Instance.LangChanged)
			{
				VertexAppManager.Instance.LangChanged = false;
				VertexAppManager.Instance.FlyoutPage1FlyoutViewModel?.SetFlyoutItems();
				if (VertexAppManager.Instance.WebChartPage != null)
					VertexAppManager.Instance.MainPage.Children[1] = new WebChartPage();
			}

			base.OnDisappearing();
		}

		private async void enabledFingerprintSwitch_StateChangedAsync(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// When the stored flag reads "true", turning biometrics off needs a successful
			// authentication. Success clears the flag and both preferences, while failure forces
			// the toggle back on. If no sensor is available, nothing changes.
			if (string.Equals(App.ReadPreferences("IsFingerprintEnabled"), "true", StringComparison.OrdinalIgnoreCase))
			{

				if (await CrossFingerprint.Current.IsAvailableAsync())
				{
					var request = new AuthenticationRequestConfiguration(
						LocalizationResourceManager.Current.GetValue("Biometric"),
						LocalizationResourceManager.Current.GetValue("UseBiometric"));

					var result = await CrossFingerprint.Current.AuthenticateAsync(request);

					if (result.Authenticated)
					{
						SettingViewModel.IsFingerprintEnabled = false;
						App.SavePreferences("IsFingerprintEnabled", false.ToString());
						App.SavePreferences("IsAppFirstTimeEnabledFingerprint", "false");
					}
					else
					{
						SettingViewModel.IsFingerprintEnabled = true;
					}
				}

			}
			else
			{
				// Otherwise the toggle is switched on and "true" is stored without any
				// authentication.
				SettingViewModel.IsFingerprintEnabled = true;

				App.SavePreferences("IsFingerprintEnabled", SettingViewModel.IsFingerprintEnabled.ToString().ToLower());
			}
		}

		private void BiometricToggle_PropertyChanged_1(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only the IsToggled notification persists the flag; other property changes on the
			// switch are ignored.
			if (e.PropertyName == "IsToggled")
			{

				App.SavePreferences("IsFingerprintEnabled", SettingViewModel.IsFingerprintEnabled.ToString().ToLower());
			}
		}

		private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			string action = await DisplayActionSheet(
				 LocalizationResourceManager.Current.GetValue("Language"),
				 LocalizationResourceManager.Current.GetValue("Cancel"),
				 null, null,
				 "English", "Arabic(العربية)", "Hindi", "Urdu(اردو)");

			// This uses the same label-to-code mapping as ChangeLangClickedAsync. For Hindi the
			// RTL flag is set before translateTo runs.
			switch (action)
			{
				case "English":
					VertexAppManager.Instance.SettingViewModel.translateTo("EN");
					VertexAppManager.Instance.SettingViewModel.IsRTLLangauageSelected = false;
					break;
				case "Arabic(العربية)":
					VertexAppManager.Instance.SettingViewModel.translateTo("AR");
					VertexAppManager.Instance.SettingViewModel.IsRTLLangauageSelected = true;
					break;
				case "Urdu(اردو)":
					VertexAppManager.Instance.SettingViewModel.translateTo("UR");
					VertexAppManager.Instance.SettingViewModel.IsRTLLangauageSelected = true;
					break;
				case "Hindi":
					VertexAppManager.Instance.SettingViewModel.IsRTLLangauageSelected = false;
					VertexAppManager.Instance.SettingViewModel.translateTo("HI");
					break;
			}

		}

		private void ThemeRow_Tapped(object sender, EventArgs e)
		{
			// PushAsync is not awaited, so the handler returns before navigation completes.
			VertexAppManager.Instance.Navigation.PushAsync(new DarkModePage());
		}

		private void ChangePasswordRow_Tapped(object sender, EventArgs e)
		{
			VertexAppManager.Instance.Navigation.PushAsync(new ChangePWpage());
		}

		private void HelpRow_Tapped(object sender, EventArgs e)
		{
			// With no selected server, the null-conditional passes a null domain to HelpPage.
			VertexAppManager.Instance.Navigation.PushAsync(new HelpPage(VertexAppManager.Instance.SelectedServer?.svrDomain));
		}

		private void PrivacyRow_Tapped(object sender, EventArgs e)
		{
			VertexAppManager.Instance.Navigation.PushAsync(new PrivacyPage(VertexAppManager.Instance.SelectedServer?.svrDomain));
		}

		private void navigationDrawer_Closing(object sender, Syncfusion.SfNavigationDrawer.XForms.CancelEventArgs e)
		{
		}
	}
}
