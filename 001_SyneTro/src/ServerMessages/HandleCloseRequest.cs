/*
 * Applies a server notice that a position was fully or partly closed to the selected account's
 * local trading state. DoAction splits several of its string fields on the "R,@" separator. A full
 * close removes the position and its managed orders, then rebuilds the account totals on the main
 * thread. A partial close shrinks the position and re-averages the per-symbol net entries and
 * their hedge labels. DefineAccHistory then turns the close row into an AccountHistory entry, and
 * a recorded inverse ticket can send an opposite market order. Failures in either method go to
 * TrackError rather than being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    class HandleCloseRequest : ServerResult
    {
        /// <summary>
        /// Field 1 is the account id, 3 the position ticket, 6 the close row with field 2 appended
        /// for history, and 8 a hedging flag. Within the close row, DoAction uses field 3 as the
        /// symbol id, 4 as the closed amount, 5 as the side and 11 as interest.
        /// </summary>
        public void DoAction(List<string> ProcessParameters)
        {
            try
            {
                Object _lock = new object();

                // Notices for any account other than the selected one are ignored; a non-numeric
                // field 1 throws and ends in TrackError.
                if (VertexAppManager.Instance.SelectedAccount != Int64.Parse(ProcessParameters[1]))
                    return;

                long PosID = Int64.Parse(ProcessParameters[3]);
                OpenPosition Pos = VertexAppManager.Instance.DataBuffer.GetOpenPosition(PosID);
                // With no local open position for the ticket there is nothing to adjust, so only
                // the history row is recorded and the inverse-order step is skipped.
                if (Pos == null)
                {
                    DefineAccHistory(ProcessParameters[6] + ProcessParameters[2], ProcessParameters[3]);
                    return;//No OP
                }

                string SymbolName = Pos.SymbolName;
                string[] ValuesArray = ProcessParameters[6].Split(new string[] { "R,@" }, StringSplitOptions.None);

                string[] ManageIDs = ProcessParameters[5].Split(new string[] { "R,@" }, StringSplitOptions.None);
                string[] Comms = ProcessParameters[4].Split(new string[] { "R,@" }, StringSplitOptions.None);

                // A closed amount equal to the whole position amount is a full close; any other
                // amount keeps the position. For example, closing 5 of a 5 lot position removes
                // it, while closing 2 leaves 3.
                if (Decimal.Parse(ValuesArray[4], System.Globalization.NumberStyles.Float) == Pos.Amount)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        Pos.ProfitLoss = 0;

                        // When the stored cart preference names this position, the in-memory cart
                        // is emptied, the symbol's database Cart text is cleared and the cart is
                        // hidden.
                        if (App.ReadPreferences(SyneTro.Helpers.Constant.CartPositionID) == Pos.Id.ToString())
                        {
                            if (VertexAppManager.Instance.CartViewModel != null)
                                VertexAppManager.Instance.CartViewModel.BucketList = new List<DeliveryItem>();
                            SqliteDB.SymbolDB SymbolInfo = VertexAppManager.Instance.DBConn.SelectSymbol(Pos.PosSymbol.Name);
                            SymbolInfo.Cart = "";
                            VertexAppManager.Instance.DBConn.db.Update(SymbolInfo);
                            VertexAppManager.Instance.IsCartVisible = false;
                        }
                        lock (_lock)
                        {
                            VertexAppManager.Instance.DataBuffer.PositionsBuffer.Remove(Pos);
                            if (VertexAppManager.Instance.TradePage != null)
                                VertexAppManager.Instance.TradePage.TradeListDataSource.Refresh();
                            // The loop walks a copy of ManageOrders, and each removal has its own
                            // try, so one failing order does not stop the others from leaving
                            // PendingOrdersBuffer.
                            foreach (var item in Pos.ManageOrders.ToList())
                            {
                                try
                                {
                                    VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Remove(item);
                                }
                                catch(Exception e) { }
                            }
                        }

                        if (VertexAppManager.Instance.TradePage != null)
                            VertexAppManager.Instance.TradePage.OrderListDataSource.Refresh();// SLTP orders in App not removed when Position closed from PC

                    });

                    // Totals are rebuilt on the main thread after the removal above, so the
                    // closed position is no longer counted.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        decimal RefPrice, FPL = 0, PosValue, HoldingValue = 0;

                        decimal OpenMarginValue = VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin;
                        VertexAppManager.Instance.DataBuffer.PositionsBuffer.ToList().ForEach(a =>
                        {
                            // Positions with BuySell 1 use the reference symbol's bid with spread
                            // and all others the ask with spread, each passed through
                            // RefPriceCaseVal.
                            RefPrice = (a.BuySell == 1) ? a.PosSymbol.RefPriceCaseVal(a.PosSymbol.ReferenceSymbol.BidWithSpread) : a.PosSymbol.RefPriceCaseVal(a.PosSymbol.ReferenceSymbol.AskWithSpread);

                            FPL += a.ProfitLoss;
                            // Example: factor 1, amount 10, reference price 1, current price 2.5,
                            // BuySell 1 and close commission -0.5 give 25 - 0.5 = 24.5; with
                            // BuySell -1 the product turns negative and gives -25.5.
                            PosValue = (a.PosSymbol.SymbolFactor * a.Amount * RefPrice * a.CurrentPrice * a.BuySell) + a.CloseCommission;

                            HoldingValue += PosValue;
                        });

                        VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL = FPL;
                        VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue = HoldingValue;

                        // Example: balance 1000, credit 100 and floating -50 give equity 1050;
                        // with required margin 200, free margin is 850. CalculateMarginLevel runs
                        // only after both are set.
                        if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
                        {
                            VertexAppManager.Instance.DataBuffer.AccountSummary.Equity = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit + VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                            VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Equity - VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin;
                            VertexAppManager.Instance.DataBuffer.AccountSummary.CalculateMarginLevel();
                        }
                        else
                        {
                            // Example: balance 1000, floating 20 and holding value 300 give cash
                            // 1000 + (20 - 300) = 720 and assets value 1020.
                            VertexAppManager.Instance.DataBuffer.AccountSummary.Cash = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + (VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL - VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue); ;
                            VertexAppManager.Instance.DataBuffer.AccountSummary.AssetsValue = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + (VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL);
                        }

                    });
                }
                else
                {
                    // Each key joins the symbol id and a side with the comma separator. The first
                    // names the net entry on the closed position's own side, the second the
                    // opposite side.
                    string BuyPositionIndex = Pos.SymbolId.ToString() + SyneTro.Helpers.Constant.DataSeperatorWithComma + Pos.BuySell.ToString();
                    string SellPositionIndex = Pos.SymbolId.ToString() + SyneTro.Helpers.Constant.DataSeperatorWithComma + (-1 * Pos.BuySell).ToString();
                    OpenPosition BuyPos = VertexAppManager.Instance.DataBuffer.GetNetTradePosition(BuyPositionIndex);
                    OpenPosition SellPos = VertexAppManager.Instance.DataBuffer.GetNetTradePosition(SellPositionIndex);

                    // The old amount, commission and interest are saved before the reduction,
                    // because the position's old share must first be taken out of the net entry.
                    Decimal CurrentAmount = Pos.Amount;
                    Decimal PartialCurrentCommission = Pos.CloseCommission;
                    Decimal PartialCurrentInterest = Pos.Interest;

                    Pos.Amount -= Decimal.Parse(ValuesArray[4], System.Globalization.NumberStyles.Float);
                    Pos.Interest -= Decimal.Parse(ValuesArray[11], System.Globalization.NumberStyles.Float);

                    if (BuyPos != null)
                    {
                        // Taking out the old share re-averages the open price without it. When
                        // nothing would remain, the price is set to 0 instead of dividing by zero.
                        // Example: a net 10 at 1.2 that includes a 4 lot position at 1.5 gives (12
                        // - 6) / 6 = 1.0.
                        if ((BuyPos.Amount + (CurrentAmount * -1)) == 0)
                            BuyPos.OpenPrice = 0;
                        else
                            BuyPos.OpenPrice = ((BuyPos.OpenPrice * BuyPos.Amount) + (Pos.OpenPrice * CurrentAmount * -1)) / (BuyPos.Amount + (CurrentAmount * -1));

                        BuyPos.CloseCommission += (PartialCurrentCommission * -1);
                        BuyPos.Interest += (PartialCurrentInterest * -1);
                        BuyPos.Amount -= CurrentAmount;
                        // The reduced position is then added back. Continuing the example, after 1
                        // lot is closed the position holds 3, so the net price becomes (6 × 1.0 +
                        // 3 × 1.5) / 9 ≈ 1.1667 and the net amount becomes 9.
                        if (BuyPos.Amount + Pos.Amount > 0)//border condition, but no need to use *-1
                            BuyPos.OpenPrice = ((BuyPos.OpenPrice * BuyPos.Amount) + (Pos.OpenPrice * Pos.Amount)) / (BuyPos.Amount + Pos.Amount);
                        BuyPos.CloseCommission += Pos.CloseCommission;
                        BuyPos.Interest += Pos.Interest;
                        BuyPos.Amount += Pos.Amount;
                        BuyPos.NetHedge = "";
                        BuyPos.FormatValues();
                    }

                    // With no opposite entry, the label is the own-side amount, prefixed with a
                    // minus sign when that side is not 1.
                    if (SellPos == null)
                    {
                        if (BuyPos.BuySell == 1)
                            BuyPos.NetHedge = BuyPos.FormattedAmount;
                        else
                            BuyPos.NetHedge = "-" + BuyPos.FormattedAmount;
                    }
                    else
                    {
                        // The larger side carries the label and the other side is cleared. The
                        // difference is positive when the larger side is 1 and negative otherwise.
                        // Example: an opposite 5 on side -1 against an own 3 passes 3 - 5 = -2 to
                        // SetAmmount.
                        if (SellPos.Amount > BuyPos.Amount)
                        {
                            if (SellPos.BuySell == 1)
                            {
                                SellPos.NetHedge = VFXUtils.SetAmmount(SellPos.Amount - BuyPos.Amount, SellPos.PosSymbol);
                                BuyPos.NetHedge = "";
                            }
                            else
                            {
                                SellPos.NetHedge = VFXUtils.SetAmmount(BuyPos.Amount - SellPos.Amount, SellPos.PosSymbol);
                                BuyPos.NetHedge = "";
                            }
                        }
                        else if (SellPos.Amount < BuyPos.Amount)
                        {
                            if (BuyPos.BuySell == 1)
                            {
                                BuyPos.NetHedge = VFXUtils.SetAmmount(BuyPos.Amount - SellPos.Amount, BuyPos.PosSymbol);
                                SellPos.NetHedge = "";
                            }
                            else
                            {
                                BuyPos.NetHedge = VFXUtils.SetAmmount(SellPos.Amount - BuyPos.Amount, BuyPos.PosSymbol);
                                SellPos.NetHedge = "";
                            }
                        }
                        else
                        {
                            SellPos.NetHedge = "";
                            BuyPos.NetHedge = "";
                        }
                    }
                }
                // Full and partial closes both record the close row, field 6 with field 2
                // appended, against the position ticket.
                string CloseRow = ProcessParameters[6] + ProcessParameters[2];
                DefineAccHistory(CloseRow, ProcessParameters[3]);
                if (VertexAppManager.Instance.DataBuffer.ComplementStep == 20)
                {
                    DefineAccHistory(ProcessParameters[5], ProcessParameters[3]);//if open orders from hedging is stayed
                }

                // Flag 1 on an account without hedging means the close came from disallowed
                // hedging, so the user gets a toast and a journal line with username and account
                // id.
                if (ProcessParameters[8] == "1" && !VertexAppManager.Instance.DataBuffer.CurrentAccount.EnableHedging)
                {
                    App.ToastMSG(" Order#" + ProcessParameters[3] + " " + LocalizationResourceManager.Current.GetValue("OrderClosedOnNegHedging"), false, false);
                    App.SaveInJournal(String.Format(" Order#{0} has been closed due to hedging not allowed for {1}: {2}", ProcessParameters[3], VertexAppManager.Instance.LoginViewModel.UserInfo.Username, VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID));
                }

                // A nonzero ticket from GetInversePosition marks a recorded inverse for this
                // close.
                long OpenTicketID = VertexAppManager.Instance.DataBuffer.GetInversePosition(ProcessParameters[3]);

                if (OpenTicketID != 0)
                {
                    MWSymbol Symb;
                    VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(Int64.Parse(ValuesArray[3]), out Symb);

                    // Margin accounts send their free margin with the order; other accounts send
                    // balance plus credit minus net profit.
                    decimal FreeMrgn = 0;
                    if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
                    {
                        FreeMrgn = VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin;//Server automatically set the Amount based on free margin
                    }
                    else
                    {
                        FreeMrgn = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit - VertexAppManager.Instance.DataBuffer.AccountSummary.NetProfit;
                    }

                    // A closed side of -1 sends a buy at the ask with spread, and side 1 sends a
                    // sell at the bid with spread. Either way the ticket then leaves
                    // InversePositions so it is not sent twice. Any other side sends nothing and
                    // keeps the entry.
                    if (ValuesArray[5] == "-1")
                    {
                        VertexAppManager.Instance.ClientService.NewBuyOrder(Symb.Id, 1, Decimal.Parse(ValuesArray[4]), Symb.AskWithSpread, FreeMrgn, VertexAppManager.Instance.DataBuffer.LastTickTime, Symb.LastQuoteTime, "", $"Inverse of position #{OpenTicketID}", "", 0, -1, "", "");
                        VertexAppManager.Instance.DataBuffer.InversePositions.Remove(OpenTicketID);
                    }
                    if (ValuesArray[5] == "1")
                    {
                        VertexAppManager.Instance.ClientService.newSellOrder(Symb.Id, -1, Decimal.Parse(ValuesArray[4]), Symb.BidWithSpread, FreeMrgn, VertexAppManager.Instance.DataBuffer.LastTickTime, Symb.LastQuoteTime, "", $"Inverse of position #{OpenTicketID}", "", 0, -1, "", "");
                        VertexAppManager.Instance.DataBuffer.InversePositions.Remove(OpenTicketID);
                    }
                }
            }
            catch (Exception e)
            {
                VertexAppManager.Instance.TrackError(e);
            }
        }

        /// <summary>
        /// Builds one AccountHistory row from a close row split on "R,@" and queues it for the
        /// history buffers. OpenTiket also finds the original open position, which supplies the
        /// profit when the row carries none.
        /// </summary>
        public void DefineAccHistory(string CloseRow, string OpenTiket)
        {
            try
            {
                OpenPosition OrigOpenPos = VertexAppManager.Instance.DataBuffer.GetOpenPosition(OpenTiket);

                string[] ValuesArray;
                ValuesArray = CloseRow.Split(new string[] { "R,@" }, StringSplitOptions.None);// crashed on logout

                AccountHistory HistoryRow = new AccountHistory();

                HistoryRow.HasPL = true;
                // Only the ticket is parsed strictly; the numeric fields below use TryParse, so an
                // unreadable value becomes 0 instead of throwing.
                HistoryRow.Ticket = Int64.Parse(ValuesArray[0]);
                HistoryRow.DateTime = ValuesArray[1];
                Decimal.TryParse(ValuesArray[7], out decimal OpenSl);
                HistoryRow.OpenSl = OpenSl;

                HistoryRow.Type = ValuesArray[2];
                Int64.TryParse(ValuesArray[3], out long id);
                HistoryRow.SymbolId = id;

                VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(id, out MWSymbol Symb);
                HistoryRow.SymbolName = Symb?.Name;

                Decimal.TryParse(ValuesArray[4], out decimal Am);
                HistoryRow.Amount = Am;

                HistoryRow.BuySell = ValuesArray[5];
                HistoryRow.OpenTime = ValuesArray[6];
                Decimal.TryParse(ValuesArray[8], out decimal Sl);
                HistoryRow.CloseTp = Sl;
                Decimal.TryParse(ValuesArray[9], out decimal Tp);
                HistoryRow.DpWdAj = Tp;

                Decimal.TryParse(ValuesArray[10], out decimal Commiss);
                // Commission is stored as negative whatever sign arrives: both 2.5 and -2.5 become
                // -2.5.
                Commiss = Math.Abs(Commiss) * -1;
                HistoryRow.Commission = Commiss.ToString();

                Decimal.TryParse(ValuesArray[11], out decimal Intres);
                HistoryRow.Interest = Intres.ToString();

                // A non-empty field 14 is the profit; ON_CLOSE_TYPE accounts add commission and
                // interest, e.g. 100 + (-2.5) + (-1) = 96.5. An empty field falls back to
                // DealProfit with field 8 when the original position exists, and otherwise leaves
                // ProfitLoss at its default.
                if (ValuesArray[14] != "")
                {
                    if (VertexAppManager.Instance.DataBuffer.CurrentAccount.ComCalcType == Account.CommCalTypeEnum.ON_CLOSE_TYPE)
                    {
                        HistoryRow.ProfitLoss = Decimal.Parse(ValuesArray[14], System.Globalization.NumberStyles.Float);
                        HistoryRow.ProfitLoss += Commiss + Intres;

                    }
                    else
                        HistoryRow.ProfitLoss = Decimal.Parse(ValuesArray[14], System.Globalization.NumberStyles.Float);
                }
                else
                if (OrigOpenPos != null)
                {
                    HistoryRow.ProfitLoss = OrigOpenPos.PosSymbol.DealProfit(OrigOpenPos.OpenPrice, Sl, Am, OrigOpenPos.BuySell, Intres, Commiss, true);
                }

                // For SL/TP, SS, BS and BL rows, and for SL rows whose field 14 is "5", the open
                // ticket comes from field 13; all other rows use the ticket passed in.
                if (HistoryRow.Type == "SL/TP" || HistoryRow.Type == "SS" || HistoryRow.Type == "BS" ||
                    HistoryRow.Type == "BL" ||
                    (HistoryRow.Type == "SL" && ValuesArray[14] == "5"))
                {
                    HistoryRow.OpenTicket = ValuesArray[13];
                }
                else
                    HistoryRow.OpenTicket = OpenTiket;

                // Fields 16 and 17 are read directly, so a row with fewer than 18 fields throws to
                // TrackError and adds no history row.
                HistoryRow.Method = ValuesArray[16];
                HistoryRow.Note = ValuesArray[17];

                // The analytics buffer gets the row whenever it exists, but HistoryBuffer is
                // updated and refreshed only while HistoryPage is open.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    if (VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer != null)
                        VertexAppManager.Instance.DataBuffer.HistoryAnalyticsBuffer.Add(HistoryRow);
                    if (VertexAppManager.Instance.HistoryPage != null)
                    {
                        VertexAppManager.Instance.DataBuffer.HistoryBuffer.Add(HistoryRow);
                        VertexAppManager.Instance.HistoryPage.HistoryListDataSource.Refresh();
                    }
                });
            }
            catch (Exception e)
            {
                VertexAppManager.Instance.TrackError(e);
            }
        }

        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
    }
}
