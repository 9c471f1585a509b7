/*
 * Handles the settings page's biometric switch: each toggle checks whether fingerprint or
 * alternative device authentication is available and, if so, shows a localized prompt. Success
 * sets the view model's fingerprint flag to false and stores it and a first-time flag as
 * preferences, while failure or cancellation sets it to true. If authentication is unavailable,
 * nothing changes.
 */
using System;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace SyneTro.Views
{

    public partial class SettingPage : ContentPage
    {
        public void BiometricToggleToggled(object sender, ToggledEventArgs e)
        {
            // The local async void is not awaited, so the handler returns before the prompt
            // finishes.
            FingerPrintVisible();
            async void FingerPrintVisible()
            {
                var result = await CrossFingerprint.Current.IsAvailableAsync(true);
                if (result)
                {
                    var Result = await CrossFingerprint.Current
                                     .AuthenticateAsync(new Plugin.Fingerprint.Abstractions
                                     .AuthenticationRequestConfiguration
                                     (LocalizationResourceManager.Current.GetValue("Biometric"),
                                     LocalizationResourceManager.Current.GetValue("UseBiometric")));

                    if (Result.Authenticated)
                    {
                        SettingViewModel.IsFingerprintEnabled = false;
                        // bool.ToString() stores "False" with a capital letter, unlike the literal
                        // "false" saved next.
                        App.SavePreferences(nameof(SettingViewModel.IsFingerprintEnabled),
                            false.ToString());
                        App.SavePreferences("IsAppFirstTimeEnabledFingerprint", "false");
                    }
                    else
                    {
                        SettingViewModel.IsFingerprintEnabled = true;
                    }
                }
            }
        }
    }
}
