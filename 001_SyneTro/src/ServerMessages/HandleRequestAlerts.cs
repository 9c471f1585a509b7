/*
 * Rebuilds the alert list from the server rows and also counts as a handshake, since it records
 * the message time and sets Handeshakerecieved before parsing. After refreshing the alerts page,
 * it clears WaitForSwitchUser, hides the loading dialog and calls StartSendPrices, so price
 * sending starts only after the alerts are loaded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleRequestAlerts : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            VertexAppManager.Instance.DataBuffer.AlertsBuffers.Clear();
            VertexAppManager.Instance.DataBuffer.LastShakeMsgTime = DateTime.Now;
            VertexAppManager.Instance.DataBuffer.Handeshakerecieved = true;
            foreach (string processParamete in ProcessParameters)
            {
                var str = processParamete.Split(new string[] { "R,@" }, StringSplitOptions.None);
                // Indexes are 0 id, 1 symbol, 2 condition, 3 value, 4 type, 5 enabled, 6 hit time
                // and 7 hit price; Value is parsed with the current culture.
                Alert alert = new Alert()
                {
                    AlertId = long.Parse(str[0]),
                    SymbolID = str[1],
                    Value = decimal.Parse(str[3]),
                    HitPrice = str[7],
                    Condition = int.Parse(str[2]),
                    Type = int.Parse(str[4]),
                    Enabled = str[5] == "1" ? true : false,
                    HitTime = str[6]
                };

                // Rows whose Condition is above 4 are parsed but not kept.
                if(alert.Condition <= 4)
                    VertexAppManager.Instance.DataBuffer.AlertsBuffers.Add(alert);  
            }

            if (VertexAppManager.Instance.AlertsPage != null)
                VertexAppManager.Instance.AlertsPage.DataSource.Refresh();

            VertexAppManager.Instance.ClientService.WaitForSwitchUser = false;
            UserDialogs.Instance.HideLoading();
            VertexAppManager.Instance.ClientService.StartSendPrices();
        }
    }
}
