/*
 * Turns each statement-report position row into an OpenPosition, adds it to
 * StatementPositionsBuffer on the main thread and adds its ProfitLoss to
 * StatementReportSummary.FloatingPL. After the loop it derives Equity, EffMargin and AssetsValue
 * on that same summary object, so the fields it reads must already be set; HandleStatementReport
 * fills most of them when it builds the Summary. Finally it waits 500 ms on the main thread and
 * calls the reports page's AddtoCartButton_Clicked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    class HandlePosStatementReport : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            ObservableCollection<OpenPosition> PositionList = new ObservableCollection<OpenPosition>();

            foreach (string processParamete in ProcessParameters)
            {
                // Fields are separated by the literal string "R,@", not by a single character;
                // indexes used below are 0 id, 1 time, 2 amount, 3 open price, 4 symbol id, 6
                // interest, 7 side and 9 commission.
                var str = processParamete.Split(new string[] { "R,@" }, StringSplitOptions.None);
                OpenPosition pos = new OpenPosition()
                {
                    Id = long.Parse(str[0]),
                    BuySell = int.Parse(str[7]),
                    SymbolId = long.Parse(str[4])
                };

                // Only side code 1 maps to "B"; every other value, including -1 or 0, maps to "S".
                if (pos.BuySell == 1)
                    pos.BuySellDesc = "B";
                else
                    pos.BuySellDesc = "S";

                // Rounds to as many decimal places as the absolute PipLocation of the symbol,
                // midpoint away from zero; e.g. PipLocation -4 and "1.234567" give 1.2346.
                pos.OpenPrice = Math.Round(decimal.Parse(str[3], System.Globalization.NumberStyles.Float),
                    System.Math.Abs(pos.PosSymbol.PipLocation), System.MidpointRounding.AwayFromZero);
                pos.Time = str[1];

                // Field 9 is read only when ComplementStep is 20; otherwise OpenCommission keeps
                // the default that OpenPosition gives it.
                if (VertexAppManager.Instance.DataBuffer.ComplementStep == 20)
                    pos.OpenCommission = decimal.Parse(str[9], System.Globalization.NumberStyles.Float);
                pos.Interest = decimal.Parse(str[6], System.Globalization.NumberStyles.Float);
                pos.Amount = decimal.Parse(str[2], System.Globalization.NumberStyles.Float);
                decimal TotalMargin = decimal.Parse(str[2], System.Globalization.NumberStyles.Float);

                // FloatingPL is not reset in this handler, so each row adds to whatever value the
                // summary holds when the handler starts.
                VertexAppManager.Instance.DataBuffer.StatementReportSummary.FloatingPL = VertexAppManager.Instance.DataBuffer.StatementReportSummary.FloatingPL + pos.ProfitLoss;

                // The add is queued to the main thread, so rows can reach the buffer after this
                // method returns and after the totals below are computed.
                MainThread.BeginInvokeOnMainThread(() =>
                {                  
                    VertexAppManager.Instance.DataBuffer.StatementPositionsBuffer.Add(pos);
                });
            }

            #region AccountSummary

            // Equity = led + FloatingPL + Credit; e.g. led 1000, FloatingPL -50 and Credit 200
            // give 1150.
            VertexAppManager.Instance.DataBuffer.StatementReportSummary.Equity = VertexAppManager.Instance.DataBuffer.StatementReportSummary.led + VertexAppManager.Instance.DataBuffer.StatementReportSummary.FloatingPL +
                VertexAppManager.Instance.DataBuffer.StatementReportSummary.Credit;

            // AccountType 1 and 0 use different EffMargin formulas; any other value leaves
            // EffMargin unchanged.
            if (VertexAppManager.Instance.DataBuffer.StatementReportSummary.AccountType == 1)
            {
                // UsedMargin is stored as a string and is parsed here with the current culture; a
                // non-numeric value throws.
                VertexAppManager.Instance.DataBuffer.StatementReportSummary.EffMargin = VertexAppManager.Instance.DataBuffer.StatementReportSummary.Equity
                    + decimal.Parse(VertexAppManager.Instance.DataBuffer.StatementReportSummary.UsedMargin);
            }
            else if (VertexAppManager.Instance.DataBuffer.StatementReportSummary.AccountType == 0)
            {
                VertexAppManager.Instance.DataBuffer.StatementReportSummary.EffMargin = VertexAppManager.Instance.DataBuffer.StatementReportSummary.PrevMargin + 
                    VertexAppManager.Instance.DataBuffer.StatementReportSummary.Deposit + VertexAppManager.Instance.DataBuffer.StatementReportSummary.TotalTradingPL + 
                    VertexAppManager.Instance.DataBuffer.StatementReportSummary.Credit + VertexAppManager.Instance.DataBuffer.StatementReportSummary.ReqMargin;
            }

            // AssetsValue = PrevMargin + Deposit + TotalTradingPL + FloatingPL; e.g. 500 + 300 +
            // 20 + (-50) = 770.
            VertexAppManager.Instance.DataBuffer.StatementReportSummary.AssetsValue = VertexAppManager.Instance.DataBuffer.StatementReportSummary.PrevMargin + 
                VertexAppManager.Instance.DataBuffer.StatementReportSummary.Deposit + VertexAppManager.Instance.DataBuffer.StatementReportSummary.TotalTradingPL +
                VertexAppManager.Instance.DataBuffer.StatementReportSummary.FloatingPL;

            #endregion AccountSummary

            // The delayed call runs on the main thread after the adds queued above, and
            // ReportsPage must be set by then because it is used without a null check.
            MainThread.BeginInvokeOnMainThread(async() => 
            {
                await Task.Delay(500);
                VertexAppManager.Instance.DataBuffer.ReportsPage.AddtoCartButton_Clicked();
            });
        }
    }
}
