/*
 * Acts on the OTP submission reply. When parameter 36 is "1", it requests the accounts if the
 * terms are already accepted; otherwise it marks them accepted and opens the disclaimer page for
 * the selected server's domain. Any other value shows the localized invalid-OTP toast.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SyneTro.Views;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    class HandleSubmitOTP : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            if (ProcessParameters[36] == "1")
            {
                if (VertexAppManager.Instance.DataBuffer.TermsAccepted)
                {
                    if (VertexAppManager.Instance.ClientService.isSilentLogin)
                    {
                        // The loading dialog is shown only for silent logins, before the accounts
                        // are requested.
                        UserDialogs.Instance.ShowLoading("");
                    }
                    VertexAppManager.Instance.ClientService.getAccounts();
                }
                else
                {
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // Set before the page is pushed, so the next successful reply goes
                        // straight to getAccounts.
                        VertexAppManager.Instance.DataBuffer.TermsAccepted = true;
                        await VertexAppManager.Instance.Navigation.PushAsync(new DisclaimerPage(VertexAppManager.Instance.SelectedServer.svrDomain));
                    });
                }        
            }
            else
            {
                App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidOTP"));
            }        
        }
    }
}
