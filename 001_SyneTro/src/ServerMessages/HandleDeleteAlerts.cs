/*
 * Removes the alert named by field 2 for the selected account and refreshes the alerts list when
 * that page is open.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleDeleteAlerts : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            if (VertexAppManager.Instance.SelectedAccount == Int64.Parse(ProcessParameters[1]))
            {
                Alert selectedAlert = VertexAppManager.Instance.DataBuffer.GetAlert(ProcessParameters[2]);
                VertexAppManager.Instance.DataBuffer.AlertsBuffers.Remove(selectedAlert);

                if (VertexAppManager.Instance.AlertsPage != null)
                {
                    VertexAppManager.Instance.AlertsPage.DataSource.Refresh();
                }
                // The loading indicator is hidden only when the notice matches the selected
                // account; other accounts leave it as it is.
                UserDialogs.Instance.HideLoading();
            }
        }
    }
}
