/*
 * Applies one account history row pushed by the server, but only for the selected account.
 * DoAction drops rows for other accounts and passes the row text to DefineAccHistory. That method
 * splits the row on "R,@", maps the fields onto an AccountHistory, derives the profit/loss or
 * status text from the row type and field 14, and fills in the symbol name. On the main thread it
 * then replaces any row with the same ticket in the history buffer. Errors are reported through
 * TrackError with the raw row appended.
 */
using Acr.UserDialogs;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using GeneralTypeEnum = SyneTro.Responses.AccountHistory.Types;
using SyneTro.Responses;
using VFXConnections;
using System.Drawing;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro.ServerMessages
{
    class HandleNewAccountHistoryReflection : ServerResult
    {


        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            try
            {
                // Rows for an account other than the selected one are ignored.
                if (VertexAppManager.Instance.SelectedAccount != long.Parse(ProcessParameters[1]))
                {
                    return;
                }

                string RowString = ProcessParameters[2];
                DefineAccHistory(RowString);

            }
            catch (Exception e)
            {
                VertexAppManager.Instance.TrackError(e);
            }

        }

        public void DefineAccHistory(string RowString)
        {
            try
            {

                Xamarin.Forms.Color PLColor;
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (Application.Current.UserAppTheme == OSAppTheme.Dark || (Application.Current.UserAppTheme == OSAppTheme.Unspecified && AppInfo.RequestedTheme == AppTheme.Dark))
                    {
                        PLColor = System.Drawing.Color.White;
                    }
                    else
                    {
                        PLColor = System.Drawing.Color.Black;
                    }
                });
                // Fields by position: 0 ticket, 1 date time, 2 type, 3 symbol ID, 4 amount, 5
                // buy/sell, 6 open time, 7 OpenSl, 8 CloseTp, 9 DpWdAj, 10 commission, 11
                // interest, 13 and 20 open ticket, 14 P/L or status, 15 symbol name, 16 method, 17
                // note.
                var responseParameters = RowString.Split(new[] { "R,@" }, StringSplitOptions.None);
                // HasPL starts true and is turned off only for order-type rows with a done or
                // cancelled status code.
                var HistoryRow = new AccountHistory { HasPL = true };

                HistoryRow.Ticket = long.Parse(responseParameters[0]);
                HistoryRow.DateTime = responseParameters[1];

                // TryParse leaves 0 when a numeric field is empty or unreadable, so these fields
                // do not throw; of the row's numbers only the ticket is parsed strictly.
                decimal.TryParse(responseParameters[7], out decimal OpenSl);
                HistoryRow.OpenSl = OpenSl;

                HistoryRow.Type = responseParameters[2];

                long.TryParse(responseParameters[3], out long SymbolId);
                HistoryRow.SymbolId = SymbolId;

                decimal.TryParse(responseParameters[4], out decimal amount);
                HistoryRow.Amount = amount;

                HistoryRow.BuySell = responseParameters[5];

                HistoryRow.OpenTime = responseParameters[6];

                decimal.TryParse(responseParameters[8], out decimal CloseTp);
                HistoryRow.CloseTp = CloseTp;

                decimal.TryParse(responseParameters[9], out decimal DpWdAj);
                HistoryRow.DpWdAj = DpWdAj;

                decimal.TryParse(responseParameters[10], out decimal Commission);
                // Commission is stored as zero or a negative amount: 3.5 and -3.5 both become
                // -3.5.
                Commission = Math.Abs(Commission) * -1;
                HistoryRow.Commission = Commission.ToString();
                decimal.TryParse(responseParameters[11], out decimal Interest);
                HistoryRow.Interest = Interest.ToString();
                // For order types, field 14 holds a status code. A code of 5 or 15 gives "Done-"
                // plus the open ticket from field 13, and -3, -2 or -52 gives the localized
                // cancelled text. Any other code leaves OpenTicket and the P/L text unset.
                if (HistoryRow.Type == "SL/TP" || HistoryRow.Type == "SS" || HistoryRow.Type == "BS" || HistoryRow.Type == "BL" || HistoryRow.Type == "SL")
                {
                    if (responseParameters[14] == "5" || responseParameters[14] == "15")
                    {
                        HistoryRow.OpenTicket = responseParameters[13];
                        HistoryRow.FormattedProfitLoss = "Done-" + HistoryRow.OpenTicket;
                        HistoryRow.HasPL = false;
                    }
                    else if (responseParameters[14] == "-3" || responseParameters[14] == "-2" || responseParameters[14] == "-52")
                    {
                        HistoryRow.OpenTicket = "";
                        HistoryRow.FormattedProfitLoss = LocalizationResourceManager.Current.GetValue("CancelledHistory");
                        HistoryRow.HasPL = false;

                    }
                    HistoryRow.OpenAndClosePrice = "";
                }
                else
                {
                    // For other types field 14 is the P/L, and an empty field leaves ProfitLoss
                    // unset. On accounts using ON_CLOSE_TYPE, commission and interest are added
                    // in: a P/L of 100 with commission -3.5 and interest 1 gives 97.5.
                    if (responseParameters[14] != "")
                    {
                        decimal.TryParse(responseParameters[14], out decimal PL);
                        if (VertexAppManager.Instance.DataBuffer.CurrentAccount.ComCalcType == Account.CommCalTypeEnum.ON_CLOSE_TYPE)
                        {
                            HistoryRow.ProfitLoss = PL;
                            HistoryRow.ProfitLoss = HistoryRow.ProfitLoss + Commission + Interest;

                        }
                        else
                        {
                            HistoryRow.ProfitLoss = PL;
                        }
                    }
                    HistoryRow.OpenTicket = responseParameters[20];
                }
                HistoryRow.SymbolName = responseParameters[15];
                // A row of type "L" with no symbol name takes the name from its open position.
                // If the open position is no longer in the buffer, the name stays empty.
                if (HistoryRow.Type == "L" & HistoryRow.SymbolName == "")
                {
                    var list = VertexAppManager.Instance.DataBuffer.GetOpenPosition(HistoryRow.OpenTicket);

                    if (list != null)
                        HistoryRow.SymbolName = list.SymbolName;
                }
                HistoryRow.Method = responseParameters[16];
                HistoryRow.Type = responseParameters[2];

                // Cash rows take their note from field 14; every other row takes it from field 17.
                if (HistoryRow.GeneralType == GeneralTypeEnum.Cash)
                {
                    HistoryRow.Note = responseParameters[14];
                }
                else
                {
                    HistoryRow.Note = responseParameters[17];
                }




                // A symbol found in SymbolsBuffer overrides the name taken from the row or from
                // the open position.
                if (VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(HistoryRow.SymbolId, out var s))
                {
                    HistoryRow.SymbolName = s.Name;
                }

                // The old row with the same ticket is removed even when the history page is
                // closed, but the new row is added, the list refreshed and the totals recalculated
                // only while the page exists.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    var row2 = VertexAppManager.Instance.DataBuffer.GetHitoryRow(HistoryRow.Ticket);
                    if (row2 != null)
                    {
                        VertexAppManager.Instance.DataBuffer.HistoryBuffer.Remove(row2);
                    }
                    if (VertexAppManager.Instance.HistoryPage != null)
                    {
                        VertexAppManager.Instance.DataBuffer.HistoryBuffer.Add(HistoryRow);
                        VertexAppManager.Instance.HistoryPage.HistoryListDataSource.Refresh();
                        VertexAppManager.Instance.HistoryPageViewModel.CalcTotalsAfterDelete();
                    }



                });

            }
            catch (Exception e)
            {
                // The raw row text is appended to the message so the failing row appears in the
                // error report.
                var ex = new System.Exception(e.Message + "RowString:" + RowString);

                VertexAppManager.Instance.TrackError(ex);
            }
        }

    }
}
