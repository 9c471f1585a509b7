/*
 * Applies a batch of price ticks to the symbols in the shared symbol buffer. When the account
 * summary is expanded, it also recomputes floating P/L and the equity or cash figures from every
 * net trade. A single comma-separated field holds a timestamp followed by groups that each name
 * one or more symbol ids with a bid and an ask. For each changed quote, the private spread helpers
 * derive the bid and ask with spread, and the spread in pips is shown from those. Any exception
 * goes to the app's error tracker, and symbols handled before the failure stay updated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Acr.UserDialogs;
using SyneTro.Responses;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SyneTro.ServerMessages
{
    class MarketDataReflection : ServerResult
    {


        /// <summary>
        /// Reused as the out target of each dictionary lookup. TryGetValue sets it to null when an
        /// id is not in the buffer, and that id is skipped.
        /// </summary>
        private MWSymbol Symbol;
        private List<MWSymbol> SymbolsList;

        public System.Threading.Tasks.Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        /// <summary>
        /// Marked async without awaiting anything, so the work runs synchronously on the caller's
        /// thread.
        /// </summary>
        public async void DoAction(List<string> ProcessParameters)
        {
            SetPrcies(ProcessParameters);
        }

        public void SetPrcies(List<string> ProcessParameters)
        {
            try
            {

                var FirstFieldValues = ProcessParameters[0].Split(',');
                var Date = FirstFieldValues[0];
                // The timestamp must match dd/MM/yyyy HH:mm:ss exactly, or ParseExact throws and
                // the whole batch is skipped.
                DateTime convertDate = DateTime.ParseExact(Date, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                var WConvertDate = convertDate;
                // The display time is shifted from server time to the local offset. For example,
                // 12:00:00 with ServerGmt 2 and GmtOffset 3 becomes 13:00:00. LastQuote keeps the
                // unshifted time.
                WConvertDate = WConvertDate.AddHours(-VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ServerGmt);
                WConvertDate = WConvertDate.AddHours(VertexAppManager.Instance.DataBuffer.GmtOffset);
                VertexAppManager.Instance.DataBuffer.LastTickTime = FirstFieldValues[0];
                // Groups start at index 1 and are GWStep fields wide: symbol ids joined by '_',
                // then the bid at +1 and the ask at +2. Every id found in the buffer receives the
                // same bid and ask.
                for (long FieldValuesNumber = 1; FieldValuesNumber < FirstFieldValues.Length; FieldValuesNumber = FieldValuesNumber + VertexAppManager.Instance.DataBuffer.GWStep)
                {
                    var SymbolValues = FirstFieldValues[FieldValuesNumber].Split('_');
                    for (int FieldOffset = 0; FieldOffset < SymbolValues.Length; FieldOffset++)
                    {
                        VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(long.Parse(SymbolValues[FieldOffset]), out Symbol);
                        if (Symbol != null)
                        {
                            Symbol.LastQuote = convertDate;
                            Symbol.LastQuoteTime = Date;
                            Symbol.LastQuoteTime1 = WConvertDate.ToString("HH:mm:ss");
                            var Ask = decimal.Parse(FirstFieldValues[FieldValuesNumber + 2], System.Globalization.NumberStyles.Any);
                                    var Bid = decimal.Parse(FirstFieldValues[FieldValuesNumber + 1], System.Globalization.NumberStyles.Any);
                                    // Spread fields are recalculated only when the bid or ask
                                    // actually changed, so a repeated quote leaves them as they
                                    // are.
                                    if (Symbol.Ask != Ask || Symbol.Bid != Bid)
                                    {
                                        Symbol.Ask = Ask;
                                        Symbol.Bid = Bid;

                                        var bidWithSpread = Symbol.BidWithSpread;
                                        var askWithSpread = Symbol.AskWithSpread;
                                        // If the computed ask falls below the computed bid, it is
                                        // raised to the bid, so the displayed spread is never
                                        // negative.
                                        var newAskWithSpread = CalculateAskWithSpread(Symbol);
                                        var newBidWithSpread = CalculatBidkWithSpread(Symbol);
                                        if (newAskWithSpread < newBidWithSpread)
                                        {
                                            newAskWithSpread = newBidWithSpread;
                                        }

                                        if (Symbol.AskWithSpread != newAskWithSpread)
                                        {
                                            Symbol.AskWithSpread = newAskWithSpread;

                                        }
                                        if (Symbol.BidWithSpread != newBidWithSpread)
                                        {
                                            Symbol.BidWithSpread = newBidWithSpread;
                                        }

                                        // Spread in pips is the difference times 10^|PipLocation|.
                                        // For example, ask 1.1003 and bid 1.1000 with PipLocation
                                        // -4 give 3. PriceDiff truncates instead of rounding when
                                        // OffsetType is "1"; otherwise it shows the symbol's
                                        // Spread text.
                                        double multFactor = Math.Pow(10, Math.Abs(Symbol.PipLocation));
                                        var priceSpread = (Symbol.AskWithSpread - Symbol.BidWithSpread) * (decimal)multFactor;
                                        Symbol.PriceSpread = Math.Round(priceSpread).ToString();
                                        Symbol.PriceDiff = (Symbol.OffsetType == "1") ? (int)((Symbol.AskWithSpread - Symbol.BidWithSpread) * (decimal)multFactor) + "" : Symbol.Spread;
                                    }
                        }
                    }
                }

                decimal FPL = 0;
                // This is a full recomputation over all net trades. It is skipped while the
                // summary is collapsed, and the figures then keep their last values.
                if (VertexAppManager.Instance.DataBuffer.AccountSummary.isExpaneded )
                {
                    decimal ReqMr = VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin;
                    decimal HoldingValue = 0;
                    decimal PosValue = 0;
                    decimal RefPrice = 0;


                    VertexAppManager.Instance.DataBuffer.NetTradeBuffer.ForEach(a => {
                        // Buys use the reference symbol's bid with spread and sells its ask. A
                        // BuySell of -1 makes a sell's holding value negative.
                        if (a.BuySell == 1)
                        {
                            RefPrice = a.PosSymbol.RefPriceCaseVal(a.PosSymbol.ReferenceSymbol.BidWithSpread);
                        }
                        else
                        {
                            RefPrice = a.PosSymbol.RefPriceCaseVal(a.PosSymbol.ReferenceSymbol.AskWithSpread);
                        }
                        FPL += a.ProfitLoss;
                        PosValue = a.PosSymbol.SymbolFactor * RefPrice * a.Amount * a.CurrentPrice * a.BuySell + a.CloseCommission;

                        HoldingValue += PosValue;
                    });

                    VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL = FPL;
                    VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue = HoldingValue ;
                    // Margin accounts get Equity = Balance + Credit + FloatingPL and FreeMargin =
                    // Equity - ReqMargin. Other accounts get Cash = Balance + FloatingPL -
                    // HoldingValue and AssetsValue = Balance + FloatingPL.
                    if (VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount == true)
                    {
                        VertexAppManager.Instance.DataBuffer.AccountSummary.Equity = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.Credit + VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                        VertexAppManager.Instance.DataBuffer.AccountSummary.FreeMargin = VertexAppManager.Instance.DataBuffer.AccountSummary.Equity - VertexAppManager.Instance.DataBuffer.AccountSummary.ReqMargin;

                        VertexAppManager.Instance.DataBuffer.AccountSummary.CalculateMarginLevel();
                    }
                    else
                    {
                        VertexAppManager.Instance.DataBuffer.AccountSummary.Cash = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + (VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL - VertexAppManager.Instance.DataBuffer.AccountSummary.HoldingValue);
                        VertexAppManager.Instance.DataBuffer.AccountSummary.AssetsValue = VertexAppManager.Instance.DataBuffer.AccountSummary.Balance + VertexAppManager.Instance.DataBuffer.AccountSummary.FloatingPL;
                    }
                    
                }

            }
            catch (Exception ex)
            {
                 VertexAppManager.Instance.TrackError(ex);
            }

        }

        #region propertis
        /// <summary>
        /// One pip is 10^PipLocation, e.g. PipLocation -4 gives 0.0001 per unit of val. The int
        /// overload computes in double before converting to decimal.
        /// </summary>
        private decimal Pips(int val, MWSymbol symbol)
        {
            return (decimal)(val * Math.Pow(10, symbol.PipLocation));
        }
        private decimal Pips(decimal val, MWSymbol symbol)
        {
            return val * (decimal)Math.Pow(10, symbol.PipLocation);
        }

        /// <summary>
        /// Symbol id 1 always gets 1. With no fixed Spread and SpreadType other than 1, the bid
        /// drops by SourcePlus/2 + 0.1 rounded away from zero, less 0.1 pip; for example,
        /// SourcePlus 3 gives 1.9 pips. With a fixed Spread and SpreadType other than 1, the bid
        /// sits below the rounded mid by Spread minus its integer half, e.g. Spread "3" gives 2
        /// pips. SpreadDifference pips are added in every case.
        /// </summary>
        private decimal CalculatBidkWithSpread(MWSymbol symbol)
        {
            var digits = Math.Abs(symbol.PipLocation);
            if (symbol.Id == 1)
            {
                return 1;
            }

            if (symbol.Spread == "")
            {
                if (symbol.SpreadType == 1)
                {
                    return Math.Round(symbol.Bid, digits, MidpointRounding.AwayFromZero) + symbol.SpreadDifference * Pips(1, symbol);
                }
                return Math.Round(symbol.Bid - Math.Round(symbol.SourcePlus / 2 + 0.1m, 0, MidpointRounding.AwayFromZero) * Pips(1, symbol) + symbol.SpreadDifference * Pips(1, symbol) + Pips(0.1m, symbol), Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero);
            }
            else
            {
                if (symbol.SpreadType == 1)
                {
                    return Math.Round(symbol.Bid + symbol.SpreadDifference * Pips(1, symbol), Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero);

                }
                return Math.Round(Math.Round((symbol.Ask + symbol.Bid) / 2, Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero) - (int.Parse(symbol.Spread) - (int.Parse(symbol.Spread) / 2)) * Pips(1, symbol) + symbol.SpreadDifference * Pips(1, symbol), Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// With no fixed Spread and SpreadType other than 1, the ask rises by the integer part of
        /// SourcePlus/2 plus 0.1 pip, e.g. SourcePlus 3 gives 1.1 pips, so the bid and ask span 3
        /// pips. With SpreadType 1 it rises by SourcePlus pips. With a fixed Spread, SpreadType 1
        /// gives Bid + Spread pips; other types give the rounded mid plus Spread/2 in integer pips,
        /// e.g. Spread "3" gives 1 pip. SpreadDifference pips are added throughout.
        /// </summary>
        private decimal CalculateAskWithSpread(MWSymbol symbol)
        {
            if (symbol.Id == 1)
            {
                return 1;
            }
            if (symbol.Spread == "")
            {
                if (symbol.SpreadType == 1)
                {
                    return Math.Round(symbol.Ask + symbol.SourcePlus * Pips(1, symbol) + symbol.SpreadDifference * Pips(1, symbol), Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero);
                }
                if (symbol.Name == "USD/SEK")
                {
                    symbol.Name = "USD/SEK";
                }
                return Math.Round(symbol.Ask + ((int)(symbol.SourcePlus / 2)) * Pips(1, symbol) + symbol.SpreadDifference * Pips(1, symbol) + Pips(0.1m, symbol), Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero);
            }
            if (symbol.SpreadType == 1)
            {
                return Math.Round(symbol.Bid + (long.Parse(symbol.Spread) * Pips(1, symbol)) + symbol.SpreadDifference * Pips(1, symbol), Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero);
            }
            else
            {
                return Math.Round(Math.Round((symbol.Ask + symbol.Bid) / 2, Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero) + ((int.Parse(symbol.Spread) / 2) * Pips(1, symbol)) + symbol.SpreadDifference * Pips(1, symbol), Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero);
            }
        }
        /// <summary>
        /// Returns 0 when no fixed Spread is set; otherwise it returns the Spread value plus
        /// SpreadOffset. double.Parse throws on non-numeric text.
        /// </summary>
        private double SpreadFormula(MWSymbol symbol)
        {
            if (symbol.Spread == "")
            {
                return 0;
            }
            return double.Parse(symbol.Spread) + symbol.SpreadOffset;
        }

        #endregion
    }

}
