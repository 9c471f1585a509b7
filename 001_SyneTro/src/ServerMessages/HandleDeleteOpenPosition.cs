/*
 * Drops an open position and its history rows when the server deletes the position for the current
 * account. Field 2 names the position to remove. Field 3 is split on "R,@" into Params, and
 * element 2 of it is matched against each history row's OpenTicket. The buffer changes are queued
 * to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleDeleteOpenPosition : ServerResult
    {
        public string[] Params { get; private set; }
        private List<AccountHistory> HistoryRows;

        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            string Account = ProcessParameters[0];
            Int64 AccountId = Int64.Parse(ProcessParameters[1]);
            string PositionId = ProcessParameters[2];
            string Position = ProcessParameters[3];

            // The account id in field 1 is compared with CurrentAccount.AccountId.
            if (AccountId != VertexAppManager.Instance.DataBuffer.CurrentAccount.AccountId)
                return;

            Params = Position.Split(new string[] { "R,@" }, StringSplitOptions.None);


            //Delete Position from Positions
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                VertexAppManager.Instance.DataBuffer.PositionsBuffer.Remove(VertexAppManager.Instance.DataBuffer.GetOpenPosition(PositionId));
                if (VertexAppManager.Instance.TradePage != null)
                    VertexAppManager.Instance.TradePage.TradeListDataSource.Refresh();
            });

            //Remove From History
            if (VertexAppManager.Instance.DataBuffer.HistoryBuffer != null)
            {
                // The history buffer is copied first, so the removals queued below never touch the
                // list being iterated. Each matching row gets its own queued removal.
                HistoryRows = VertexAppManager.Instance.DataBuffer.HistoryBuffer.ToList<AccountHistory>();
                HistoryRows.ForEach(historyRow =>
                {
                    if (historyRow.OpenTicket == Params[2])
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            VertexAppManager.Instance.DataBuffer.HistoryBuffer.Remove(historyRow);
                        });
                });
            }
        }
    }
}
