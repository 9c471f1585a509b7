using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    /// <summary>
    /// The account summary, as the reply to a summary request and as a push after every balance
    /// change: 0 ClientId, 1 AccountId, 2 Balance, 3 Credit, 4 ReqMargin, 5 FreeMargin, 6 Equity,
    /// 7 NetProfit, 8 FloatingPL. Only the selected account's summary is taken.
    /// </summary>
    class HandleSummaryChanged : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            if (ProcessParameters.Count < 9 || long.Parse(ProcessParameters[1]) != VertexAppManager.Instance.SelectedAccount)
                return;
            var Summary = VertexAppManager.Instance.DataBuffer.AccountSummary;
            Summary.Balance = decimal.Parse(ProcessParameters[2], NumberStyles.Float);
            Summary.Credit = decimal.Parse(ProcessParameters[3], NumberStyles.Float);
            Summary.ReqMargin = decimal.Parse(ProcessParameters[4], NumberStyles.Float);
            Summary.FreeMargin = decimal.Parse(ProcessParameters[5], NumberStyles.Float);
            Summary.Equity = decimal.Parse(ProcessParameters[6], NumberStyles.Float);
            Summary.NetProfit = decimal.Parse(ProcessParameters[7], NumberStyles.Float);
            Summary.FloatingPL = decimal.Parse(ProcessParameters[8], NumberStyles.Float);
            // Cash and asset value are derived the way the price handler derives them on each tick.
            if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
            {
                Summary.CalculateMarginLevel();
            }
            else
            {
                Summary.Cash = Summary.Balance + (Summary.FloatingPL - Summary.HoldingValue);
                Summary.AssetsValue = Summary.Balance + Summary.FloatingPL;
            }
            Summary.LabelsVisibility = true;
        }
    }
}
