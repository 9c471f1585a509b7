using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// Pushed when an alert fires: 1 AccountId, 2 AlertId, 3 SymbolId, 4 Condition, 5 Value,
    /// 6 HitTime, 7 HitPrice. The buffered alert of the selected account is marked as hit and
    /// disabled, and the user is told.
    /// </summary>
    class HandleAlertHit : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // Alerts pushed for any account other than the selected one are ignored. long.Parse
            // throws if the account field is not a number.
            if (VertexAppManager.Instance.SelectedAccount != long.Parse(ProcessParameters[1]))
                return;
            // If the alert is not buffered, only the buffer update is skipped. The toast and
            // journal entry below still happen.
            Alert alert = VertexAppManager.Instance.DataBuffer.GetAlert(ProcessParameters[2]);
            if (alert != null)
            {
                alert.Enabled = false;
                alert.HitTime = ProcessParameters[6];
                alert.HitPrice = ProcessParameters[7];
                if (VertexAppManager.Instance.AlertsPage != null)
                    VertexAppManager.Instance.AlertsPage.DataSource.Refresh();
            }
            // For an unknown symbol id, symbol stays null and the raw id is shown in place of a
            // name.
            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(long.Parse(ProcessParameters[3]), out MWSymbol symbol);
            // Index 0 is blank so that codes 1 to 4 index the array directly. A code of 0 or
            // outside 1 to 4 adds no condition text.
            string[] Conditions = { "", "BidGreaterThan", "BidLessThan", "AskGreaterThan", "AskLessThan" };
            int Condition = int.Parse(ProcessParameters[4]);
            // For example, "Alert #12: EURUSD BidGreaterThan 1.1 At 1.2", with the words
            // localized. The price at the end is HitPrice.
            string Text = LocalizationResourceManager.Current.GetValue("Alert") + " #" + ProcessParameters[2] + ": " + (symbol == null ? ProcessParameters[3] : symbol.Name) + " "
                + (Condition > 0 && Condition < Conditions.Length ? LocalizationResourceManager.Current.GetValue(Conditions[Condition]) + " " : "") + ProcessParameters[5]
                + " " + LocalizationResourceManager.Current.GetValue("At") + " " + ProcessParameters[7];
            App.ToastMSG(Text, false, false);
            App.SaveInJournal(Text);
        }
    }
}
