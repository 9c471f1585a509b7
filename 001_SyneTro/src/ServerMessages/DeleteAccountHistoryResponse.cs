/*
 * Removes one history row that the server has deleted. The message applies only when parameter 1
 * matches the id of the currently selected account, and the row is looked up by parameter 2.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    class DeleteAccountHistoryResponse : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            if (long.Parse(ProcessParameters[1]) == VertexAppManager.Instance.DataBuffer.CurrentAccount.AccountId)
            {
                var historyrow = VertexAppManager.Instance.DataBuffer.GetHitoryRow(ProcessParameters[2]);
                if (historyrow != null)
                {
                    VertexAppManager.Instance.DataBuffer.HistoryBuffer.Remove(historyrow);
                    // Totals are recomputed only after an actual removal. An unmatched row leaves
                    // both the buffer and the totals untouched.
                    VertexAppManager.Instance.HistoryPageViewModel.CalcTotalsAfterDelete();
                }

            }
        }
    }
}
