/*
 * Loads the account's open positions. It first clears IsCartVisible and reads the saved cart
 * position id from preferences. Each multi-field row then becomes an OpenPosition; on the main
 * thread it is appended to PositionsBuffer, its ProfitLoss and holding value are added to
 * AccountSummary, and the margin or cash figures are recomputed. A row whose Id matches the saved
 * cart id sets IsCartVisible back to true. Single-field entries only mark the message as carrying
 * a summary, and when none was seen the orders are requested with GetOrders.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using SyneTro.ServerMessages;
using SyneTro.Responses;


namespace SyneTro.ServerMessages
{
    class HandlePositionsRequest : ServerResult
    {       
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            try
            {
                bool valid = false;
                // An empty list keeps valid false, so GetOrders is still requested at the end.
                if (ProcessParameters.Count == 0)
                {
                    valid = false;
                }

                // Reset before any rows are applied; only a row that matches the saved cart id
                // turns it back on.
                VertexAppManager.Instance.IsCartVisible = false;


                long cartdposid = 0;

                // With no saved cart id, cartdposid stays 0 and can match only a position whose Id
                // is 0.
                if (!string.IsNullOrEmpty(App.ReadPreferences(SyneTro.Helpers.Constant.CartPositionID)))
                {
                    cartdposid = Convert.ToInt64(App.ReadPreferences(SyneTro.Helpers.Constant.CartPositionID));
                }
                foreach (string processParamete in ProcessParameters)
                {
                    // Indexes used are 1 account, 2 id, 3 time, 4 side text, 5 amount, 6 symbol
                    // id, 7 price, 11 total margin, 13 interest, 15 note, 16 freeze flag and 17
                    // commission.
                    var str = processParamete.Split(new string[] { "R,@" }, StringSplitOptions.None);

                    if (str.Length != 1)
                    {
                        // A row for a different account returns from the whole method, which skips
                        // the final trade-list refresh and the GetOrders check.
                        if (VertexAppManager.Instance.SelectedAccount != long.Parse(str[1]))
                            return;

                        OpenPosition pos = new OpenPosition()
                        {
                            Id = long.Parse(str[2]),
                            BuySellDesc = str[4],
                            SymbolId = long.Parse(str[6])
                        };

                        if (str[4] == "Buy")
                            pos.BuySell = 1;
                        else
                            pos.BuySell = -1;

                        // Rounds to the absolute PipLocation in decimal places, midpoint away from
                        // zero; e.g. PipLocation -2 and "105.125" give 105.13.
                        pos.OpenPrice = Math.Round(decimal.Parse(str[7], System.Globalization.NumberStyles.Float),
                            System.Math.Abs(pos.PosSymbol.PipLocation), MidpointRounding.AwayFromZero);
                        pos.Note = str[15];
                        pos.Time = str[3];
                        
                        // Commission comes from field 17 only when ComplementStep is 20; otherwise
                        // it is set explicitly to zero.
                        if (VertexAppManager.Instance.DataBuffer.ComplementStep == 20)
                            pos.OpenCommission = decimal.Parse(str[17], System.Globalization.NumberStyles.Float);
                        else
                            pos.OpenCommission = decimal.Zero; 

                        pos.Interest = decimal.Parse(str[13], System.Globalization.NumberStyles.Float);
                        pos.Amount = decimal.Parse(str[5], System.Globalization.NumberStyles.Float);
                        decimal TotalMargin = decimal.Parse(str[11], System.Globalization.NumberStyles.Float);
                        // Only the exact text "1" marks the position as frozen.
                        pos.IsFreezed = (str[16] == "1");
                        // These updates run later on the main thread, in the order the loop queues
                        // them.
                        MainThread.BeginInvokeOnMainThread(() => 
                        {
                            VertexAppManager.Instance.DataBuffer.PositionsBuffer.Add(pos);

                            #region AccountSummary

                                decimal floatingPL = VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                                if (pos.Id == cartdposid)
                                {
                                    VertexAppManager.Instance.IsCartVisible = true;
                                }

                                floatingPL += pos.ProfitLoss;

                                decimal usedMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin;

                                VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL = floatingPL;

                                decimal holdingVal = VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue;

                                decimal PosVal = 0;

                                decimal priceMTrader;

                                if (pos.BuySell == 1)
                                    priceMTrader = pos.PosSymbol.RefPriceCaseVal(pos.PosSymbol.ReferenceSymbol.BidWithSpread);
                                else
                                    priceMTrader = pos.PosSymbol.RefPriceCaseVal(pos.PosSymbol.ReferenceSymbol.AskWithSpread);

                                // The factors appear in a different order than in
                                // HandlePositionFromHistory, but the product is the same.
                                PosVal = pos.PosSymbol.SymbolFactor * pos.Amount * pos.CurrentPrice * priceMTrader * pos.BuySell + pos.CloseCommission;

                                holdingVal += PosVal;
                                VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue = holdingVal;

                                // This return ends only this row's lambda, so margin accounts skip
                                // Cash and AssetsValue while the updates for other rows still run.
                                if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount)
                                {
                                    VertexAppManager.Instance.DataBuffer.AccountSummary.Equity = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance +
                                             VertexAppManager.Instance.DataBuffer.AccountSummary.Credit + VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                                    VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Equity -
                                        VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin;
                                    VertexAppManager.Instance.DataBuffer.AccountSummary.CalculateMarginLevel();
                                    return;
                                }

                                // Cash = Balance + FloatingPL - HoldingValue, using the totals
                                // just stored above.
                                VertexAppManager.Instance.DataBuffer.AccountSummary.Cash = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + (VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL
                                    - VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue);
                                VertexAppManager.Instance.DataBuffer.AccountSummary.AssetsValue = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;

                            #endregion 
                        });
                    }
                    else
                    {
                        valid = true;
                    }
                }

                // Queued after every row's update lambda from the loop above.
                MainThread.BeginInvokeOnMainThread(() => 
                {
                    if (VertexAppManager.Instance.TradePage != null)
                        VertexAppManager.Instance.TradePage.TradeListDataSource.Refresh();
                });

                // valid is true only when at least one single-field entry appeared in the message.
                if (valid != true)
                {
                    VertexAppManager.Instance.ClientService.GetOrders();
                }

            }
            catch (Exception ex)
            {
            }
        }
    }
}
