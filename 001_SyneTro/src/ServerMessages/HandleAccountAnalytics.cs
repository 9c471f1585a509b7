/*
 * Rebuilds the account analytics buffer from a history reply, keeping only rows of type L. The
 * buffer is cleared first. Each parameter is one record with fields separated by R,@, parsed into
 * an AccountHistory the same way the history page handler does, but ordinary rows get no formatted
 * profit text. Rows of any other type are parsed and then discarded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleAccountAnalytics : ServerResult
    {
        public void DoAction(List<string> ProcessParameters)
        {
            // The buffer is cleared before parsing, so a failure partway through leaves it holding
            // only the type L rows parsed before the bad record.
            VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer.Clear();
            try
            {
                foreach (string processParameter1 in ProcessParameters)
                {
                    System.Drawing.Color PLColor;
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (Application.Current.UserAppTheme == OSAppTheme.Dark ||
                                   (Application.Current.UserAppTheme == OSAppTheme.Unspecified && AppInfo.RequestedTheme == AppTheme.Dark))
                        {
                            PLColor = System.Drawing.Color.White;
                        }
                        else
                        {
                            PLColor = System.Drawing.Color.Black;
                        }
                    });
                    // Fields are positional. 0 is the ticket, 1 the date, 2 the type, 3 the symbol
                    // id, 4 the amount, 5 BuySell and 6 the open time. 7 to 11 are OpenSl,
                    // CloseTp, DpWdAj, commission and interest. 13 and 14 feed the status logic.
                    // 15 to 17 are the symbol name, method and note, and 20 is the open ticket.
                    string[] strArray = processParameter1.Split(new[] { "R,@" }, StringSplitOptions.None);
                    AccountHistory accountHistory = new AccountHistory();
                    accountHistory.HasPL = true;
                    // Only the ticket uses long.Parse, so bad ticket text throws and ends the
                    // whole loop. The other numeric fields use TryParse and fall back to 0.
                    accountHistory.Ticket = long.Parse(strArray[0]);
                    accountHistory.DateTime = strArray[1];

                    decimal decimalValue = 0;
                    Decimal.TryParse(strArray[7], out decimalValue);
                    accountHistory.OpenSl = decimalValue;

                    accountHistory.Type = strArray[2];

                    long longValue = 0;
                    long.TryParse(strArray[3], out longValue);
                    accountHistory.SymbolId = longValue;

                    decimal amount = 0;
                    decimal.TryParse(strArray[4], out amount);
                    accountHistory.Amount = amount;

                    accountHistory.BuySell = strArray[5];
                    accountHistory.OpenTime = strArray[6];

                    decimal cloSep = 0;
                    decimal.TryParse(strArray[8], out cloSep);
                    accountHistory.CloseTp = cloSep;

                    decimal dlposer = 0;
                    decimal.TryParse(strArray[9], out dlposer);
                    accountHistory.DpWdAj = dlposer;

                    decimal comm = 0;
                    decimal.TryParse(strArray[10], out comm);
                    // Commission is forced negative whatever its sign in the record; for example,
                    // 2.5 and -2.5 both become -2.5.
                    comm = Math.Abs(comm) * -1;
                    accountHistory.Commission = comm.ToString();

                    accountHistory.Interest = strArray[11];

                    decimal interest = 0;
                    decimal.TryParse(strArray[11], out interest);

                    // For these order-type rows, column 14 is a status code. 5 or 15 marks the row
                    // done, using the ticket from column 13, and -3 or -2 marks it cancelled; both
                    // clear HasPL. Any other code keeps HasPL true with no profit set.
                    if (accountHistory.Type == "SL/TP" || accountHistory.Type == "SS" || accountHistory.Type == "BS" || accountHistory.Type == "BL" || accountHistory.Type == "SL")
                    {
                        if (strArray[14] == "5" || strArray[14] == "15")
                        {
                            accountHistory.OpenTicket = strArray[13];
                            accountHistory.FormattedProfitLoss = "Done-" + strArray[13];
                            accountHistory.HasPL = false;
                        }
                        if (strArray[14] == "-3" || strArray[14] == "-2")
                        {
                            accountHistory.OpenTicket = "";
                            accountHistory.FormattedProfitLoss = "Cancelled";
                            accountHistory.HasPL = false;
                        }
                        accountHistory.OpenAndClosePrice = "";
                    }
                    else
                    {
                        if (strArray[14] != "")
                        {
                            // For other rows, column 14 is the profit. Under ON_CLOSE_TYPE,
                            // commission and interest are added; for example, 100 with commission
                            // -2.5 and interest -1 gives 96.5. An empty column 14 leaves
                            // ProfitLoss unassigned.
                            decimal number = 0;
                            decimal.TryParse(strArray[14], out number);

                            // If commission calculation = CloseOnly - sum all commissions
                            if (VertexAppManager.Instance.DataBuffer.CurrentAccount.ComCalcType == Account.CommCalTypeEnum.ON_CLOSE_TYPE)
                            {
                                accountHistory.ProfitLoss = number;
                                accountHistory.ProfitLoss += comm + interest;
                            }
                            else
                            {
                                accountHistory.ProfitLoss = number;
                            }
                        }
                        // Column 20 is read only in this branch, so order-type records need only
                        // reach column 17.
                        accountHistory.OpenTicket = strArray[20];
                    }

                    accountHistory.SymbolName = strArray[15];
                    if (accountHistory.Type == "L" && accountHistory.SymbolName == "")
                    {
                        // A loss row with no symbol name borrows it from the open position; if no
                        // position is found the name stays empty.
                        OpenPosition position2 = VertexAppManager.Instance.DataBuffer.GetOpenPosition(accountHistory.OpenTicket);
                        if (position2 != null)
                            accountHistory.SymbolName = position2.SymbolName;
                    }

                    accountHistory.Method = strArray[16];
                    accountHistory.Note = strArray[17];
                    accountHistory.Type = strArray[2];

                    if (accountHistory.Type == "L")
                    {
                        VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer.Add(accountHistory);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are tracked but not rethrown, so the caller sees no failure.
                VertexAppManager.Instance.TrackError(ex);
            }
        }

        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
    }
}
