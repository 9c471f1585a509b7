/*
 * Removes a deleted deal from the selected account's history. It first refreshes the remaining
 * position through HandlePositionFromHistory, passing field 5 as its only parameter. It then
 * removes the row with ticket field 2 from both the history and analytics buffers, recalculating
 * totals after each removal that finds a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleDeleteAccountHistoryRow : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            if (Int64.Parse(ProcessParameters[1]) != VertexAppManager.Instance.SelectedAccount)
                return;

            HandlePositionFromHistory RemoveHistory = new HandlePositionFromHistory();//Update the Remained Position when a deal is opened again after it was deleted
            List<string> HisList = new List<string>();
            HisList.Add(ProcessParameters[5]);
            RemoveHistory.DoAction(HisList);//Update the Remained Position

            // Each buffer is searched separately, so CalcTotalsAfterDelete can run twice when the
            // row is in both.
            AccountHistory Account = VertexAppManager.Instance.DataBuffer.GetHitoryRow(ProcessParameters[2]);
            if (Account != null)
            {
                VertexAppManager.Instance.DataBuffer.HistoryBuffer.Remove(Account);
                VertexAppManager.Instance.HistoryPageViewModel.CalcTotalsAfterDelete();
            }

            Account = VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer.FirstOrDefault(x => x.Ticket == Int64.Parse(ProcessParameters[2]));
            if (Account != null)
            {
                VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer.Remove(Account);
                VertexAppManager.Instance.HistoryPageViewModel.CalcTotalsAfterDelete();
            }
        }
    }
}
