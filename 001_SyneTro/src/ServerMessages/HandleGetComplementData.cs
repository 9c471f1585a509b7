/*
 * Applies per-symbol trading settings from a server message to the shared symbol buffer, then
 * fixes the chart's symbol and saves the buffer. DoAction reads account flags from fixed list
 * positions, takes record width and field offsets from the list length, and walks the
 * comma-separated records in entry 7, updating each known symbol. Bid and ask with spread come
 * from CalculatBidkWithSpread and CalculateAskWithSpread, which turn pip counts into prices
 * through Pips. Finally it requests account summary and open positions and stores the serialized
 * buffer on a background task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.Forms;
using Newtonsoft.Json;
using Xamarin.CommunityToolkit.Helpers;
using SyneTro.Views;

namespace SyneTro.ServerMessages
{
    class HandleGetComplementData : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            // OffsetFav is where each record's deal-limit block starts and ComplementStep is the
            // record width; they stay 0 and 15 unless the list has 12 or 13 entries.
            int OffsetFav = 0;
            VertexAppManager.Instance.DataBuffer.ComplementStep = 15;

            // NumberStyles.Float accepts a sign, decimal point and exponent but no thousands
            // separators; the current culture still applies.
            VertexAppManager.Instance.DataBuffer.CurrentAccount.Margin =
                decimal.Parse(ProcessParameters[3], System.Globalization.NumberStyles.Float);

            VertexAppManager.Instance.DataBuffer.CurrentAccount.Liquidated = ProcessParameters[6] == "1";
            VertexAppManager.Instance.DataBuffer.CurrentAccount.EnableHedging = ProcessParameters[8] == "1";
            VertexAppManager.Instance.DataBuffer.CurrentAccount.MarginAccount = ProcessParameters[9] == "1";
            VertexAppManager.Instance.DataBuffer.CurrentAccount.ComCalcType =
                (Account.CommCalTypeEnum)long.Parse(ProcessParameters[10]);
            if (VertexAppManager.Instance.QuoteViewModel != null) {
                VertexAppManager.Instance.QuoteViewModel.IsDrawerOpen=false;
            }
                // With 13 entries, entry 12 gives the width and the block starts at field 5;
                // commission fields 16 to 19 are then read too, so records need at least 20
                // fields.
                if (ProcessParameters.Count == 13)
            {
                VertexAppManager.Instance.DataBuffer.ComplementStep = int.Parse(ProcessParameters[12]);
                OffsetFav = 5;
            }

            // With 12 entries, entry 11 gives the width and the block starts at field 6, ending at
            // field 14.
            if (ProcessParameters.Count == 12)
            {
                VertexAppManager.Instance.DataBuffer.ComplementStep = int.Parse(ProcessParameters[11]);
                OffsetFav = 6;
            }

            List<MWSymbol> AllSymbets = new List<MWSymbol>();
            // Each record starts with symbol id (0), spread (1), source plus (2), limit offset
            // (3), stop offset (4) and, outside the 13-entry form, one commission value (5).
            string[] Params = ProcessParameters[7].Split(',');
            // The bound Length - 1 leaves out the last split element, and a record starts every
            // ComplementStep fields, so all records must share that width to line up.
            for (int i = 0; i < Params.Length - 1; i += VertexAppManager.Instance.DataBuffer.ComplementStep)
            {
                try
                {
                    MWSymbol symbol = new MWSymbol();
                    MWSymbol refsym = new MWSymbol();
                    // With no matching key the default pair gives a null Value and the record is
                    // skipped; the id is parsed inside the predicate, so a bad id throws only if
                    // the buffer has entries.
                    symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer
                        .FirstOrDefault(x => x.Key == long.Parse(Params[i])).Value;
                    if (symbol != null)
                    {
                        symbol.Spread = Params[i + 1];
                        if (symbol.Spread == "")
                            symbol.OffsetType = "1";
                        else
                            symbol.OffsetType = "2";

                        // Only the 13-entry form carries commission type and value per side;
                        // otherwise ComCalcType puts the per-lot value of field 5 on close
                        // (ON_CLOSE_TYPE) or on open, and the other side gets none.
                        if (ProcessParameters.Count == 13)
                        {
                            symbol.OpenCommissionType = (MWSymbol.CommissionTypeEnum)int.Parse(Params[i + 16]);
                            symbol.CloseCommissionType = (MWSymbol.CommissionTypeEnum)int.Parse(Params[i + 17]);
                            symbol.OpenCommissionValue = decimal.Parse(Params[i + 18]);
                            symbol.CloseCommissionValue = decimal.Parse(Params[i + 19]);
                        }

                        else if (VertexAppManager.Instance.DataBuffer.CurrentAccount.ComCalcType == Account.CommCalTypeEnum.ON_CLOSE_TYPE)
                        {
                            symbol.OpenCommissionType = MWSymbol.CommissionTypeEnum.NoCommission;
                            symbol.OpenCommissionValue = decimal.Zero;
                            symbol.CloseCommissionType = MWSymbol.CommissionTypeEnum.PerLot;
                            symbol.CloseCommissionValue = decimal.Parse(Params[i + 5]);
                        }
                        else
                        {
                            symbol.OpenCommissionType = MWSymbol.CommissionTypeEnum.PerLot;
                            symbol.OpenCommissionValue = decimal.Parse(Params[i + 5]);
                            symbol.CloseCommissionType = MWSymbol.CommissionTypeEnum.NoCommission;
                            symbol.CloseCommissionValue = decimal.Zero;
                        }

                        symbol.SourcePlus = decimal.Parse(Params[i + 2]);
                        symbol.LimitOffset = decimal.Parse(Params[i + 3]);
                        symbol.StopOffset = decimal.Parse(Params[i + 4]);

                        // Pip offsets become price units via 10^PipLocation; at PipLocation -4 a
                        // limit offset of 20 gives 0.002.
                        symbol.LimitOffsetValue = (symbol.LimitOffset) * (decimal)(Math.Pow(10, symbol.PipLocation));
                        symbol.StopOffsetValue = (symbol.StopOffset) * (decimal)(Math.Pow(10, symbol.PipLocation));
                        symbol.MaxAmountPerDeal =
                            decimal.Parse(Params[i + OffsetFav], System.Globalization.NumberStyles.Float);
                        symbol.MinAmountPerDeal = decimal.Parse(Params[i + OffsetFav + 1], System.Globalization.NumberStyles.Float);
                        if (symbol.MinAmountPerDeal == 0)
                            symbol.MinAmountPerDeal = (decimal)0.1;
                        symbol.PriceOffset = decimal.Parse(Params[i + OffsetFav + 2]);
                        symbol.SpreadDifference = decimal.Parse(Params[i + OffsetFav + 2]);
                        symbol.BinaryPayout = Params[i + OffsetFav + 3];
                        symbol.BinaryPeriod = Params[i + OffsetFav + 4];
                        symbol.InitialMargin = Params[i + OffsetFav + 5];
                        // Any flag but "1" marks a percentage: "5" with flag "0" becomes "%5".
                        if (Params[i + OffsetFav + 6] != "1")
                            symbol.InitialMargin = "%" + symbol.InitialMargin;
                        symbol.MaxQuantity = Params[i + OffsetFav + 7];
                        symbol.IsVisible = Params[i + OffsetFav + 8] == "1";

                        VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue((long)symbol.RefSymbol, out refsym);
                        symbol.ReferenceSymbol = refsym;
                        // Both helpers read Spread, SourcePlus and SpreadDifference set above; a
                        // non-numeric spread makes them throw into the catch below.
                        symbol.BidWithSpread = CalculatBidkWithSpread(symbol);
                        symbol.AskWithSpread = CalculateAskWithSpread(symbol);
                        // The pip spread uses 10^|PipLocation|: ask 1.1002 and bid 1.1000 at
                        // PipLocation -4 give 0.0002 * 10000 = 2. Math.Round on decimal rounds
                        // halves to even.
                        double powerValue = Math.Pow(10, Math.Abs(symbol.PipLocation));
                        decimal diffrence = (symbol.AskWithSpread - symbol.BidWithSpread) * (decimal)powerValue;

                        symbol.PriceSpread = Math.Round(diffrence).ToString();

                        symbol.AskColor = Color.Gray;
                        symbol.BidColor = Color.Gray;
                    }
                }
                catch (Exception ex)
                {
                    // A failing record is reported with its raw fields and the loop goes on with
                    // the next record.
                    Exception myExep = new Exception(ex.Message + "symbol ID:" + Params[i] + "--source plus:" + Params[i + 2] + "--spdread:" +
                                                     Params[i + 1] + "--Commission:" + Params[i + 5] + "---price Offset:" +
                                                     Params[i + 8]);
                    VertexAppManager.Instance.TrackError(myExep);
                }
            }

            if (VertexAppManager.Instance.WebChartPage != null)
            {
                if (VertexAppManager.Instance.WebChartPage.ChartViewModel.Symbol != null &&
                    !VertexAppManager.Instance.WebChartPage.ChartViewModel.Symbol.IsVisible)
                {
                    // Fallback order: a Type 1 symbol that is displayed, used and visible, then
                    // one visible and used, then one just used; if none matches, SetSymbol
                    // receives null.
                    MWSymbol symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values
                        .FirstOrDefault(x => x.Type == 1 &&x.IsDisplay&& x.IsUsed &&x.IsVisible);
                    if (symbol == null)
                        symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values
                        .FirstOrDefault(x => x.Type == 1 && x.IsVisible && x.IsUsed);

                    if (symbol == null)
                        symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values
                        .FirstOrDefault(x => x.Type == 1 && x.IsUsed );
                    VertexAppManager.Instance.WebChartPage.SetSymbol(symbol, true);
                }
                else
                {
                    if (VertexAppManager.Instance.WebChartPage.ChartSymbol != null)
                    {
                        MWSymbol symbol;

                        VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(VertexAppManager.Instance.WebChartPage.ChartSymbol.Id, out symbol);
                        // If the chart's id still maps to a symbol with the same name, the chart
                        // is reloaded with its current symbol; otherwise the same three-step
                        // fallback picks another.
                        if (symbol != null && symbol.Name == VertexAppManager.Instance.WebChartPage.SymbolName)
                        {
                            VertexAppManager.Instance.WebChartPage.SetSymbol(VertexAppManager.Instance.WebChartPage.ChartViewModel.Symbol, true);
                        }
                        else
                        {
                            MWSymbol symbol1 = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values
                       .FirstOrDefault(x => x.Type == 1 && x.IsDisplay && x.IsUsed && x.IsVisible);

                            if (symbol1 == null)
                                symbol1 = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values
                                .FirstOrDefault(x => x.Type == 1 && x.IsVisible && x.IsUsed);

                            if (symbol1 == null)
                                symbol1 = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values
                                .FirstOrDefault(x => x.Type == 1 && x.IsUsed);
                            VertexAppManager.Instance.WebChartPage.SetSymbol(symbol1, true);
                        }

                    }
                }
            }
            VertexAppManager.Instance.ClientService.GetAccountSummary();
            VertexAppManager.Instance.ClientService.GetOpenPositions();
            // Not awaited, so DoAction returns at once; the whole buffer is written as compact
            // JSON to preferences and to the SQLite settings row, and any exception is swallowed.
            Task.Run(() =>
            {
                try
                {
                    string Symbols= JsonConvert.SerializeObject(VertexAppManager.Instance.DataBuffer.SymbolsBuffer,Formatting.None);
                    App.SavePreferences("symbolsList", Symbols);
                    SqliteDB.Settings settings = VertexAppManager.Instance.DBConn.GetSetting("SymbolsList");
                    // The unbraced if governs the whole try/catch, so the else pairs with it; a
                    // missing row is inserted, and if the insert throws, an Update with the same
                    // name and value is tried.
                    if (settings == null)

                        try
                        {
                            VertexAppManager.Instance.DBConn.db.Insert(new SqliteDB.Settings { Name = "SymbolsList", Value =Symbols });
                        }
                        catch (Exception)
                        {
                            settings = new SqliteDB.Settings();
                            settings.Name = "SymbolsList";
                            settings.Value = Symbols;
                            VertexAppManager.Instance.DBConn.db.Update(settings);
                        }

                    else
                    {
                        settings.Value = Symbols;
                        VertexAppManager.Instance.DBConn.db.Update(settings);
                    }
                    VertexAppManager.Instance.DBConn.db.Commit();
                }
                catch (Exception)
                { }
            });
        }

		/// <summary>
		/// Returns the bid with spread, rounded away from zero to |PipLocation| decimals; symbol id
		/// 1 always yields 1. Without a fixed spread, SpreadType 1 adds only SpreadDifference pips
		/// to the rounded bid.
		/// </summary>
		private decimal CalculatBidkWithSpread(MWSymbol symbol)
        {
            int PipLocation = Math.Abs(symbol.PipLocation);

            if (symbol.Id == 1)
                return 1;

            if (symbol.Spread == "")
            {
                if (symbol.SpreadType == 1)
                    return Math.Round(symbol.Bid, PipLocation, MidpointRounding.AwayFromZero) + (decimal)(symbol.SpreadDifference * Pips(1, symbol));
                // Other types subtract round(SourcePlus/2 + 0.1) pips and add SpreadDifference
                // plus 0.1 pip: Bid 1.1000, SourcePlus 3, SpreadDifference 0, PipLocation -4 gives
                // 1.1000 - 0.0002 + 0.00001 = 1.09981, rounded to 1.0998.
                return Math.Round(symbol.Bid -
                                  Math.Round((symbol.SourcePlus / 2) + (decimal)0.1, 0,
                                      MidpointRounding.AwayFromZero) * Pips(1, symbol) +
                                  (decimal)(symbol.SpreadDifference * Pips(1, symbol))+(Pips((decimal)0.1, symbol)), Math.Abs(symbol.PipLocation),
                    MidpointRounding.AwayFromZero);
            }

            if (symbol.SpreadType == 1)
                return Math.Round( symbol.Bid + (decimal)(symbol.SpreadDifference * Pips(1, symbol)),
                    Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero);
            // With a fixed spread, SpreadType 1 uses the raw bid; other types take the rounded mid
            // and put Spread - Spread/2 pips below it, so a spread of 3 puts 2 pips under the mid
            // and, on the ask side, 1 above.
            return Math.Round(Math.Round(((symbol.Ask + symbol.Bid) / 2), Math.Abs(symbol.PipLocation),
                                  MidpointRounding.AwayFromZero) -
                              (decimal)((int.Parse(symbol.Spread)) - (int.Parse(symbol.Spread)/2)) *Pips(1,symbol) +
                              (decimal)(symbol.SpreadDifference* Pips(1, symbol)), Math.Abs(symbol.PipLocation),
                MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Computes val * 10^PipLocation: 1 pip at PipLocation -4 is 0.0001, and 0.1 pip is
        /// 0.00001.
        /// </summary>
        private decimal Pips(decimal val, MWSymbol symbol)
        {
            double power = Math.Pow(10, symbol.PipLocation);
            return val * (decimal)(power);
        }

        private decimal CalculateAskWithSpread(MWSymbol symbol)
        {
            if (symbol.Id == 1)
                return 1;

            if (symbol.Spread == "")
            {
                if (symbol.SpreadType == 1)
                {
                    if(symbol.Name == "USD/SEK")
                    {
                        symbol.Name = "USD/SEK";
                    }
                    // SpreadType 1 without a fixed spread puts the whole SourcePlus on the ask.
                    return Math.Round(symbol.Ask + ((symbol.SourcePlus) * Pips(1, symbol)) + (symbol.SpreadDifference * Pips(1, symbol)), Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero);
                }
                // Other types add SourcePlus/2 truncated to whole pips plus 0.1 pip; with the
                // bid's round(SourcePlus/2 + 0.1), SourcePlus 3 moves the bid down 2 pips and the
                // ask up 1, and SourcePlus 4 moves each by 2.
                return Math.Round(symbol.Ask + ((int)(symbol.SourcePlus / 2 ) * Pips(1, symbol)) +
                                  ((symbol.SpreadDifference) * Pips(1, symbol))+(Pips((decimal)0.1, symbol)), Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero); ;
            }

            // Fixed spread with SpreadType 1 builds the ask from the bid plus the full Spread and
            // SpreadDifference pips.
            if (symbol.SpreadType == 1)
                return Math.Round(symbol.Bid + (long.Parse(symbol.Spread) * Pips(1, symbol)) +
                                  ((symbol.SpreadDifference) * Pips(1, symbol)),
                    Math.Abs(symbol.PipLocation), MidpointRounding.AwayFromZero);
            return Math.Round(Math.Round((symbol.Ask + symbol.Bid) / 2, Math.Abs(symbol.PipLocation),
                                  MidpointRounding.AwayFromZero) +
                              ((int.Parse(symbol.Spread) / 2) * Pips(1, symbol)) +
                              ((symbol.SpreadDifference) * Pips(1, symbol)), Math.Abs(symbol.PipLocation),
                MidpointRounding.AwayFromZero);
        }
    }
}
