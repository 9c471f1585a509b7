/*
 * Handles two kinds of alert message, told apart by field count. A message with more than one
 * field is an alert for an account. If that account is the selected one, the alert is added to the
 * alerts buffer when its condition code is 4 or less, and the alerts page is refreshed. A
 * single-field message answers the user's own create request: the loading dialog is hidden, the
 * current page is popped, and the result code chooses a toast.
 */
using Acr.UserDialogs;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Helpers;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleNewAlert : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            if (ProcessParameters.Count > 1)
            {

                // Field 1 is the account, 2 the alert ID, 3 the symbol ID, 4 the condition and 5
                // the value; alerts for other accounts are ignored.
                if (VertexAppManager.Instance.SelectedAccount == long.Parse(ProcessParameters[1]))
                {
                    var alert = new Alert();
                    alert.AlertId = long.Parse(ProcessParameters[2]);
                    alert.SymbolID = ProcessParameters[3];
                    alert.Value = decimal.Parse(ProcessParameters[5]);
                    alert.Condition = int.Parse(ProcessParameters[4]);
                    // Conditions above 4 are not buffered, but the page is still refreshed.
                    if (alert.Condition <= 4)
                    {
                        VertexAppManager.Instance.DataBuffer.AlertsBuffers.Add(alert);
                    }
                    if (VertexAppManager.Instance.AlertsPage != null)
                    {

                        VertexAppManager.Instance.AlertsPage.DataSource.Refresh();
                    }
                }

            }
            else
            {
                UserDialogs.Instance.HideLoading();
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await VertexAppManager.Instance.Navigation.PopAsync();
                });
                // A positive code shows the success toast. A code of -1 shows the no-access toast
                // and is also journaled. A code of 0 or any other negative shows nothing beyond
                // the closed dialog and popped page.
                if (long.Parse(ProcessParameters[0]) > 0)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("AlertCreatedSuccessfully"), false, false);
                }
                else if (long.Parse(ProcessParameters[0]) == -1)
                {
                    App.ToastMSG(LocalizationResourceManager.Current.GetValue("CantAccess"), true, false);
                    App.SaveInJournal($"Cannot place or modify orders, please contact your administrator for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
                }
            }
        }
    }
}
