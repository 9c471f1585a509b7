/*
 * Applies a server update for one open position of the current account and ignores messages for
 * any other account. The old position is removed from the shared positions list on the main
 * thread. When the new amount is positive, a replacement built from the column fields is added.
 * The account summary's floating P/L and its margin or cash figures are then adjusted from the old
 * and new P/L. When a history field is present, matching history rows are updated in place, and
 * they are re-added while the history page is open so that it refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyneTro.Responses;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    class HandleUpdatePosition : ServerResult
    {

        /// <summary>
        /// Returns null; the message is handled only by DoAction.
        /// </summary>
        public System.Threading.Tasks.Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            // Parameter layout: [1] account id, [2] position id, [4] the position's columns
            // separated by "R,@", [5] comma-separated history records. long.Parse throws on a
            // non-numeric account id.
            var ID = ProcessParameters[0];
            long ACCID = long.Parse(ProcessParameters[1]);
            string PositionId = ProcessParameters[2];
            if (ACCID == VertexAppManager.Instance.DataBuffer.CurrentAccount.AccountId)
            {
                string[] rows = ProcessParameters[3].Split(new string[] { "R,@" }, StringSplitOptions.None);
                // Column indices read below: 2 id, 3 time, 4 side, 5 amount, 6 symbol id, 7 open
                // price, 13 interest, 15 note, 17 open commission.
                string[] cols = ProcessParameters[4].Split(new string[] { "R,@" }, StringSplitOptions.None);
                // Declared outside the lambdas so the later main-thread block can read the removed
                // position; it stays null until the first queued block has run.
                OpenPosition OldPosition = null;
                // Looked up and removed on the main thread, like every other change to the
                // positions list; the add below is queued after it.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    OldPosition = VertexAppManager.Instance.DataBuffer.GetOpenPosition(ProcessParameters[2]);
                    VertexAppManager.Instance.DataBuffer.PositionsBuffer.Remove(OldPosition);

                    if (VertexAppManager.Instance.TradePage != null)
                    {
                        VertexAppManager.Instance.TradePage.TradeListDataSource.Refresh();
                    }
                });
                int BuySell = 0;
                // Any side text other than exactly "Buy" counts as a sell, giving BuySell -1.
                if (cols[4] == "Buy")
                    BuySell = 1;
                else
                {
                    BuySell = -1;
                }

                // Numbers are parsed with NumberStyles.Any in the current culture. A malformed
                // field throws here and skips the rest of the update, including the history part,
                // after the removal of the old position has already been queued.
                var NewPosition = new OpenPosition
                {
                    Id = Int64.Parse(cols[2]),
                    Note = cols[15],
                    BuySell = BuySell,
                    BuySellDesc = cols[4],
                    SymbolId = Int64.Parse(cols[6]),
                    OpenPrice = decimal.Parse(cols[7], System.Globalization.NumberStyles.Any),
                    Time = cols[3],
                    Interest = decimal.Parse(cols[13], System.Globalization.NumberStyles.Any),
                    Amount = decimal.Parse(cols[5], System.Globalization.NumberStyles.Any)
                };
                // Commission is read from column 17 only when ComplementStep is 20; otherwise
                // OpenCommission keeps its default.
                if (VertexAppManager.Instance.DataBuffer.ComplementStep == 20)
                {
                    NewPosition.OpenCommission = decimal.Parse(cols[17], System.Globalization.NumberStyles.Any);
                }
                // A zero or negative amount means the old position is removed and nothing replaces
                // it, and the summary figures are left as they were.
                if (NewPosition.Amount > 
                    0)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        VertexAppManager.Instance.DataBuffer.PositionsBuffer.Add(NewPosition);
                        if (VertexAppManager.Instance.TradePage != null)
                        {
                            VertexAppManager.Instance.TradePage.TradeListDataSource.Refresh();
                        }

                        decimal FPL = VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                        // Floating P/L is adjusted incrementally by the change in this position's
                        // P/L rather than recomputed from all positions.
                        if (OldPosition != null)
                            FPL -= OldPosition.ProfitLoss;
                        FPL += NewPosition.ProfitLoss;
                        decimal ReqMr = VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin;
                        VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL = FPL;
                        decimal HoldingValue = VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue;
                        decimal PosValue = 0;
                        decimal RefPrice = 0;
                        // Buys are valued against the reference symbol's bid with spread and sells
                        // against its ask, each passed through RefPriceCaseVal.
                        if (NewPosition.BuySell == 1)
                        {
                            RefPrice = NewPosition.PosSymbol.RefPriceCaseVal(NewPosition.PosSymbol.ReferenceSymbol.BidWithSpread);
                        }
                        else
                        {
                            RefPrice = NewPosition.PosSymbol.RefPriceCaseVal(NewPosition.PosSymbol.ReferenceSymbol.AskWithSpread);
                        }
                        // BuySell is +1 or -1, so a sell contributes a negative value. For
                        // example, factor 1, amount 2, reference price 1, current price 1.5, a
                        // sell and close commission 0 give -3.
                        PosValue = NewPosition.PosSymbol.SymbolFactor * NewPosition.Amount * RefPrice * NewPosition.CurrentPrice * NewPosition.BuySell + NewPosition.CloseCommission;
                        decimal FHoldingValue = HoldingValue + PosValue;
                        // For margin accounts, Equity = Balance + Credit + FloatingPL and
                        // FreeMargin = Equity - ReqMargin. For example, 1000 + 0 + 50 = 1050 and
                        // 1050 - 200 = 850. The margin level is then recalculated from these.
                        if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount == true)
                        {
                            VertexAppManager.Instance.DataBuffer.AccountSummary.Equity = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit + VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                            VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Equity - VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin;

                            VertexAppManager.Instance.DataBuffer.AccountSummary.CalculateMarginLevel();
                        }
                        else
                        {
                            // Cash = Balance + FloatingPL - the summary's HoldingValue, e.g. 1000
                            // + 50 - 300 = 750; AssetsValue = Balance + FloatingPL.
                            VertexAppManager.Instance.DataBuffer.AccountSummary.Cash = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + (VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL - VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue);
                            VertexAppManager.Instance.DataBuffer.AccountSummary.AssetsValue = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                        }
                    });
                }

                // An empty history field skips the history update.
                if (!(ProcessParameters[5] == ""))
                {
                    // Matching runs on a list copy of the history buffer, so the main-thread
                    // Remove/Add below can change the shared buffer without disturbing this
                    // search. The rows found are the same objects the shared buffer holds.
                    var HistoryBuffer = VertexAppManager.Instance.DataBuffer.HistoryBuffer ==
                                        null
                                            ? new List<AccountHistory>()
                                            : VertexAppManager.Instance.DataBuffer.HistoryBuffer.ToList();

                    string[] HistoryData = ProcessParameters[5].Split(new string[] { "," }, StringSplitOptions.None);
                    // Each record is 12 fields. A field count that is not a multiple of 12 makes
                    // the last record index past the end and throw.
                    for (int i = 0; i < HistoryData.Length; i = i + 12)
                    {
                        string OpenTicket = HistoryData[i + 0];
                        string CloseTicket = HistoryData[i + 1];
                        string Amount = HistoryData[i + 2];
                        string Pl = HistoryData[i + 3];
                        string CloseTp = HistoryData[i + 4];
                        string DateTime = HistoryData[i + 5];
                        string CloseTime = HistoryData[i + 9];
                        string Commission = HistoryData[i + 6];
                        string Interest = HistoryData[i + 7];
                        string Type = HistoryData[i + 8];
                        string Side = HistoryData[i + 10];
                        string Note = HistoryData[i + 11];

                        // Only rows already in the history whose Ticket equals the close ticket
                        // are updated, and unknown tickets are ignored. A non-numeric close ticket
                        // throws.
                        var HistoryRow = HistoryBuffer.FirstOrDefault(x => x.Ticket == long.Parse(CloseTicket));
                        if (HistoryRow != null)
                        {

                            // Field mapping as the code has it: the P/L field goes to CloseTp and
                            // the record's close time to OpenTime, while OpenSl takes the new
                            // position's open price.
                            HistoryRow.CloseTp = decimal.Parse(Pl);
                            HistoryRow.Amount = decimal.Parse(Amount);
                            HistoryRow.DateTime = DateTime;
                            HistoryRow.OpenSl = NewPosition.OpenPrice;
                            HistoryRow.Type = HistoryRow.Type;

                            decimal Tmp = 0;
                            var success = decimal.TryParse(Commission, out Tmp);
                            // Commission is always stored as zero or negative: both "5" and "-5"
                            // become -5, and an unparsable value becomes 0.
                            Tmp = Math.Abs(Tmp) * -1;
                            HistoryRow.Commission = Tmp.ToString();
                            decimal Tmp1 = 0;
                            var success1 = decimal.TryParse(Interest, out Tmp1);
                            HistoryRow.Interest = Tmp1.ToString();
                            HistoryRow.OpenTime = CloseTime;
                            HistoryRow.Note = Note;
                            // For these row types the open/close price text is cleared and
                            // ProfitLoss is left unchanged. For other types, a non-empty type
                            // field is read as the P/L amount.
                            if (HistoryRow.Type == "SL/TP" || HistoryRow.Type == "SS" || HistoryRow.Type == "BS" || HistoryRow.Type == "BL" || HistoryRow.Type == "SL")
                            {
                                HistoryRow.OpenAndClosePrice = "";
                            }
                            else if (Type != "")
                            {
                                decimal tmp = 0;
                                var success2 = decimal.TryParse(Type, out tmp);
                                // When commission is charged on close, ProfitLoss includes
                                // commission and interest, e.g. 100 + (-5) + 2 = 97; otherwise it
                                // is the raw amount. An unparsable amount gives 0.
                                if (VertexAppManager.Instance.DataBuffer.CurrentAccount.ComCalcType == Account.CommCalTypeEnum.ON_CLOSE_TYPE)
                                {
                                    HistoryRow.ProfitLoss = tmp;
                                    HistoryRow.ProfitLoss = HistoryRow.ProfitLoss + Tmp + Tmp1;

                                }
                                else
                                {
                                    HistoryRow.ProfitLoss = tmp;
                                }
                            }

                            HistoryRow.OpenTicket = HistoryRow.OpenTicket;
                            HistoryRow.Type = HistoryRow.Type;
                            // The row is already changed in place. Removing and re-adding it is
                            // how the history list picks up the change, and this happens only
                            // while the history page exists.
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                if (VertexAppManager.Instance.HistoryPage != null)
                                {
                                    VertexAppManager.Instance.DataBuffer.HistoryBuffer.Remove(HistoryRow);
                                    VertexAppManager.Instance.DataBuffer.HistoryBuffer.Add(HistoryRow);
                                    VertexAppManager.Instance.HistoryPage.HistoryListDataSource.Refresh();
                                }
                            });
                        }
                    }
                }
            }
        }
    }
}
