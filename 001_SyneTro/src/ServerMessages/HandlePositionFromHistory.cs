/*
 * Applies position rows to the live position list and account summary. Each row becomes an
 * OpenPosition; then, on the main thread, any existing position with the same Id is removed and
 * its ProfitLoss and holding value are backed out, the new position is added, and its own share is
 * added back. Equity, FreeMargin and the margin level are then recomputed for margin accounts, and
 * Cash and AssetsValue for other accounts. Single-field entries are skipped as summaries, and a
 * row for another account or with zero Amount ends the whole method.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    class HandlePositionFromHistory : ServerResult
    {        
        ObservableDictionary<long, OpenPosition> test { get; set; }

        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            foreach (string processParamete in ProcessParameters)
            {
                // Indexes used are 1 account, 2 id, 3 time, 4 side text, 5 amount, 6 symbol id, 7
                // open price and 13 interest.
                var str = processParamete.Split(new string[] { "R,@" }, StringSplitOptions.None);

                if (str.Length != 1) // If its a row not a summary
                {
                    // check if the message is for the current account
                    if (VertexAppManager.Instance.SelectedAccount != long.Parse(str[1]))
                    {
                        // This return leaves the method, not just the current iteration, so rows
                        // after it in the same message are not processed.
                        return;
                    }

                    OpenPosition pos = new OpenPosition()
                    {
                        Id = long.Parse(str[2]),
                        BuySellDesc = str[4],
                        SymbolId = long.Parse(str[6])
                    };

                    // Only the exact text "Buy" gives 1; any other text gives -1, and BuySellDesc
                    // keeps the raw text.
                    if (str[4] == "Buy") 
                        pos.BuySell = 1;
                    else
                        pos.BuySell = -1;

                    // Unlike HandlePositionsRequest, the open price is stored as parsed, without
                    // rounding to PipLocation.
                    pos.OpenPrice = decimal.Parse(str[7], System.Globalization.NumberStyles.Float);
                    pos.Time = str[3];

                    pos.Interest = decimal.Parse(str[13], System.Globalization.NumberStyles.Float); 
                    pos.Amount = decimal.Parse(str[5], System.Globalization.NumberStyles.Float); 
                    
                    //if the new position is closed position return
                    if (pos.Amount == 0)
                        return;


                    // The lambda captures this row's pos, so each queued update works on its own
                    // position even though the loop keeps going.
                    MainThread.BeginInvokeOnMainThread(() => 
                    {
                        OpenPosition temp = VertexAppManager.Instance.DataBuffer.GetOpenPosition(pos.Id);
                        if (temp != null)
                        {
                            VertexAppManager.Instance.DataBuffer.PositionsBuffer.Remove(temp);
                            if (VertexAppManager.Instance.TradePage != null)
                                VertexAppManager.Instance.TradePage.TradeListDataSource.Refresh();
                            VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL -= temp.ProfitLoss;
                            // Same holding-value formula as used for the add below: SymbolFactor ×
                            // Amount × reference price × CurrentPrice × BuySell + CloseCommission,
                            // using the bid for buys and the ask for sells.
                            VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue -= temp.PosSymbol.SymbolFactor * temp.Amount * temp.PosSymbol.RefPriceCaseVal(temp.BuySell == 1 ? temp.PosSymbol.ReferenceSymbol.BidWithSpread : temp.PosSymbol.ReferenceSymbol.AskWithSpread) * temp.CurrentPrice * temp.BuySell + temp.CloseCommission;
                        }
                        VertexAppManager.Instance.DataBuffer.PositionsBuffer.Add(pos);
                        if (VertexAppManager.Instance.TradePage != null)
                            VertexAppManager.Instance.TradePage.TradeListDataSource.Refresh();

                        // FloatingPL and HoldingValue grow by this position only. The existing
                        // position's earlier share is subtracted above, so repeated rows do not add up.
                        decimal floatingPL = VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;        

                        floatingPL += pos.ProfitLoss;

                        decimal holdingVal = VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue;
                        
                        decimal currentPos = 0;

                        decimal priceMTrader;

                        // Buys are valued at the reference symbol's bid with spread and sells at
                        // its ask with spread, each passed through RefPriceCaseVal.
                        if (pos.BuySell == 1)
                            priceMTrader = pos.PosSymbol.RefPriceCaseVal(pos.PosSymbol.ReferenceSymbol.BidWithSpread);
                        else
                            priceMTrader = pos.PosSymbol.RefPriceCaseVal(pos.PosSymbol.ReferenceSymbol.AskWithSpread);

                        // For example, factor 1, Amount 2, priceMTrader 1, CurrentPrice 100, a
                        // sell (-1) and CloseCommission -3 give 1×2×1×100×(-1) + (-3) = -203.
                        currentPos = pos.PosSymbol.SymbolFactor * pos.Amount * priceMTrader * pos.CurrentPrice * pos.BuySell + pos.CloseCommission;
                        
                        holdingVal += currentPos;
                        VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue = holdingVal;
                      
                        VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL = floatingPL;
                        

                        // This return ends only the lambda, so Cash and AssetsValue are updated
                        // only for non-margin accounts.
                        if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
                        {
                            // For example, Balance 1000, Credit 0 and FloatingPL 50 give Equity
                            // 1050; with ReqMargin 300, FreeMargin is 750.
                            VertexAppManager.Instance.DataBuffer.AccountSummary.Equity = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance +
                                 VertexAppManager.Instance.DataBuffer.AccountSummary.Credit + VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                            VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Equity -
                                 VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin;
                            // Called after Equity and FreeMargin have been updated.
                            VertexAppManager.Instance.DataBuffer.AccountSummary.CalculateMarginLevel();
                            return;
                        }

                        // Cash = Balance + FloatingPL - HoldingValue; e.g. 1000 + 50 - 800 = 250.
                        VertexAppManager.Instance.DataBuffer.AccountSummary.Cash = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + (VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL
                            - VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue);

                        VertexAppManager.Instance.DataBuffer.AccountSummary.AssetsValue = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                    });
                }
            }
        }
    }
}
