/*
 * Builds a Summary from the first row of the statement report and stores it as
 * StatementReportSummary, which HandlePosStatementReport then reads and adds to. The value led is
 * copied from the live AccountSummary.Balance rather than from the message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using SyneTro.Models;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleStatementReport : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // Only the first entry is used, and its decimals are parsed with the current culture.
            var str = ProcessParameters[0].Split(new string[] { "R,@" }, StringSplitOptions.None);
            Summary report = new Summary();
            report.AccountId = str[1];
            report.PrevMargin = decimal.Parse(str[2]);
            report.Deposit = decimal.Parse(str[3]);
            report.TradingPL = decimal.Parse(str[4]);
            report.Commission = decimal.Parse(str[5]);
            report.Interest = decimal.Parse(str[6]);
            report.UsedMargin = str[7];
            report.Credit = decimal.Parse(str[8]);
            report.led = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance;
            report.AccountType = int.Parse(str[13]);

            // For example, TradingPL 120, Commission -5 and Interest -2 give a TotalTradingPL of
            // 113.
            report.TotalTradingPL = report.TradingPL + report.Commission + report.Interest;

            // Field 7 is parsed again here as well as being kept as text; e.g. 113 + 300 + 500 +
            // 40 = 953.
            report.Cash = report.TotalTradingPL + report.Deposit + report.PrevMargin + decimal.Parse(str[7]);

            VertexAppManager.Instance.DataBuffer.StatementReportSummary = report;
            
        }  
    }
}
