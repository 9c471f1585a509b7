/*
 * Turns a history reply into the list shown on the history page. Each parameter is one record with
 * fields separated by R,@. Records are parsed into AccountHistory objects, given a localized
 * status or formatted profit text, and filtered. They are then collected into a new
 * ObservableCollection that replaces the page view model's History. The loading dialog is hidden
 * at the end of a successful pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleAccountHisotry : ServerResult
    {
        public void DoAction(List<string> ProcessParameters)
        {
            try
            {
                // Rows are gathered in a plain list and published in one step, so the page never
                // shows a partly built history.
                List<AccountHistory> list = new List<AccountHistory>();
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
                    string[] strArray = processParameter1.Split(new[] { "R,@" }, StringSplitOptions.None);
                    AccountHistory accountHistory = new AccountHistory();
                    accountHistory.HasPL = true;
                    // Only the ticket is parsed strictly. A bad ticket throws into the catch,
                    // which skips both the History update and HideLoading. The other numbers fall
                    // back to 0 through TryParse.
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
                    // Commission is stored negative whatever its sign; for example, 3 and -3 both
                    // give -3, and that text is what Commission holds.
                    comm = Math.Abs(comm) * -1;
                    accountHistory.Commission = comm.ToString();

                    accountHistory.Interest = strArray[11];

                    decimal interest = 0;
                    decimal.TryParse(strArray[11], out interest);

                    // For order-type rows, column 14 is a status. 5 or 15 shows the localized Done
                    // text plus the ticket from column 13. -3, -2, -52 or -4 shows the localized
                    // cancelled text, and -52 also presets the note. HasPL is cleared in both
                    // cases.
                    if (accountHistory.Type == "SL/TP" || accountHistory.Type == "SS" || accountHistory.Type == "BS" || accountHistory.Type == "BL" || accountHistory.Type == "SL")
                    {
                        if (strArray[14] == "5" || strArray[14] == "15")
                        {
                            accountHistory.OpenTicket = strArray[13];
                            accountHistory.FormattedProfitLoss = LocalizationResourceManager.Current.GetValue("Done") + "-" + strArray[13];
                            accountHistory.HasPL = false;
                        }
                        if (strArray[14] == "-3" || strArray[14] == "-2" || strArray[14] == "-52" || strArray[14] == "-4")
                        {
                            accountHistory.OpenTicket = "";
                            accountHistory.FormattedProfitLoss = LocalizationResourceManager.Current.GetValue("CancelledHistory");
                            accountHistory.HasPL = false;
                            if (strArray[14] == "-52")
                            {
                                accountHistory.Note = "Cancelled-Max Quantity";
                            }
                        }
                        accountHistory.OpenAndClosePrice = "";
                    }
                    else
                    {
                        // For other rows, column 14 holds the profit. With ON_CLOSE_TYPE,
                        // commission and interest are folded in; for example, 1250 with -4 and -1
                        // gives 1245, shown as 1,245.00.
                        if (strArray[14] != "")
                        {
                            decimal number = 0;
                            decimal.TryParse(strArray[14], out number);

                            // If commission calculation = CloseOnly - sum all commissions
                            if (VertexAppManager.Instance.DataBuffer.CurrentAccount.ComCalcType == Account.CommCalTypeEnum.ON_CLOSE_TYPE)
                            {
                                accountHistory.ProfitLoss = number;
                                accountHistory.ProfitLoss += comm + interest;
                                accountHistory.FormattedProfitLoss = accountHistory.ProfitLoss.ToString("#,##0.00");
                            }
                            else
                            {
                                accountHistory.ProfitLoss = number;
                                accountHistory.FormattedProfitLoss = accountHistory.ProfitLoss.ToString("#,##0.00");
                            }
                        }
                        // Column 20 is read only here, so order-type records need only reach
                        // column 17.
                        accountHistory.OpenTicket = strArray[20];
                    }

                    accountHistory.SymbolName = strArray[15];
                    // A type L row with an empty symbol name takes the name from the open position
                    // with the same open ticket, if such a position exists.
                    if (accountHistory.Type == "L" && accountHistory.SymbolName == "")
                    {
                        OpenPosition position2 = VertexAppManager.Instance.DataBuffer.GetOpenPosition(accountHistory.OpenTicket);
                        if (position2 != null)
                            accountHistory.SymbolName = position2.SymbolName;

                    }
                    accountHistory.Method = strArray[16];
                    // If Note is still empty, the column 17 note is used. Otherwise a non-empty
                    // column 17 is appended after //, as in Cancelled-Max Quantity//text.
                    if (accountHistory.Note == "")
                    {
                        accountHistory.Note = strArray[17];
                    }
                    else if (strArray[17] != "")
                    {
                        accountHistory.Note = accountHistory.Note + "//" + strArray[17];
                    }
                    accountHistory.Type = strArray[2];
                    // Type N rows are dropped unless the buffer's ComplementStep equals 20; all
                    // other types are kept.
                    if (accountHistory.Type != "N" || VertexAppManager.Instance.DataBuffer.ComplementStep == 20)
                    {
                        list.Add(accountHistory);
                    }
                }

                ObservableCollection<AccountHistory> collection1 = new ObservableCollection<AccountHistory>(list);
                if (VertexAppManager.Instance.HistoryPageViewModel != null)
                {
                    // The old collection is cleared before the new one is assigned, so anything
                    // still bound to it sees it empty. All of this is skipped when there is no
                    // history view model.
                    VertexAppManager.Instance.HistoryPageViewModel.History.Clear();
                    VertexAppManager.Instance.HistoryPageViewModel.History = collection1;
                    VertexAppManager.Instance.HistoryPageViewModel.IsDisplayListEmpty = false;
                    if (VertexAppManager.Instance.HistoryPageViewModel.IsDateTimePickerEnabled)
                    {
                        VertexAppManager.Instance.HistoryPageViewModel.IsDateTimePickerEnabled = false;
                    }
                }
                // The loading dialog is hidden even when there was no view model to update.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }

        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
    }
}
