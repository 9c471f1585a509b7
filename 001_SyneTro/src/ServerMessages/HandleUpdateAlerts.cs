/*
 * Updates a buffered alert in place from fields 3, 4, 5 and 7, but only when field 1 names the
 * selected account. An alert id in field 2 that is not buffered ends the call with no change. A
 * non-numeric account, value, condition or type field throws.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleUpdateAlerts : ServerResult, IServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            if (VertexAppManager.Instance.SelectedAccount == long.Parse(ProcessParameters[1]))
            {
              Alert alert = VertexAppManager.Instance.DataBuffer.GetAlert(ProcessParameters[2]);
                if(alert == null)
                {
                    return;
                }
                alert.SymbolID = ProcessParameters[3];
                alert.Value = Decimal.Parse(ProcessParameters[5]);
                alert.Condition = Int32.Parse(ProcessParameters[4]);
                alert.Type = Int32.Parse(ProcessParameters[7]);
                // The loading indicator is hidden only after a successful update. A message for
                // another account or an unknown alert leaves it showing.
                UserDialogs.Instance.HideLoading();
            }
            
        }
    }
}
