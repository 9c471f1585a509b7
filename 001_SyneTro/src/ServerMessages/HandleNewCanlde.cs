/*
 * Updates a symbol's chart when the server reports a new candle. The symbol is looked up by the ID
 * in field 0. If the symbol's chart period matches field 1, the finished candle (fields 2 to 7)
 * and the newly started one (fields 8 to 10) are passed to RefreshChartData. For period 4 the
 * closing price is also appended to the simple chart. Any failure is swallowed without a report.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using SyneTro.Responses;
using System.Globalization;

namespace SyneTro.ServerMessages
{
    class HandleNewCanlde : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            MWSymbol symbol;
            try
            {
                symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer[long.Parse(ProcessParameters[0])];
                if(symbol == null)
                {
                    return;
                }
                var period = int.Parse(ProcessParameters[1]);
                if (symbol.ChartPeriod == period)
                {
                    // Times arrive as dd/MM/yyyy HH:mm and are parsed with invariant culture.
                    // Because the parsed DateTime has unspecified kind, DateTimeOffset applies the
                    // local offset when computing the Unix milliseconds.
                    DateTime DateTime2 = DateTime.ParseExact(ProcessParameters[8], "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                    DateTime dateTime =  DateTime.ParseExact(ProcessParameters[2], "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                    long time = new DateTimeOffset(dateTime).ToUnixTimeMilliseconds();
                    var last = new ChartData
                    {
                        datetime = dateTime,
                        time = time,
                        open = decimal.Parse(ProcessParameters[3], NumberStyles.Float),
                        high = decimal.Parse(ProcessParameters[4], NumberStyles.Float),
                        low = decimal.Parse(ProcessParameters[5], NumberStyles.Float),
                        close = decimal.Parse(ProcessParameters[6], NumberStyles.Float),
                        volume = decimal.Parse(ProcessParameters[7], NumberStyles.Float)

                    };


                    long time2 = new DateTimeOffset(DateTime2).ToUnixTimeMilliseconds();
                    // The new candle starts flat: open, high, low and close all take the single
                    // price in field 9, and volume comes from field 10.
                    var current = new ChartData
                    {
                        datetime = DateTime2,
                        time = time2,
                        open = decimal.Parse(ProcessParameters[9], NumberStyles.Float),
                        high = decimal.Parse(ProcessParameters[9], NumberStyles.Float),
                        low = decimal.Parse(ProcessParameters[9], NumberStyles.Float),
                        close = decimal.Parse(ProcessParameters[9], NumberStyles.Float),
                        volume = decimal.Parse(ProcessParameters[10], NumberStyles.Float)

                    };
                    symbol.RefreshChartData(last, current, period);


                }

                // This step runs whether or not the chart period matched above. The new point's X
                // is the current count plus one, so with 20 points it gets 21, and its Y is the
                // close price in field 6.
                if (period == 4)
                {
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        var model = new Model(symbol.SimpleChartData.Count + 1, double.Parse(ProcessParameters[6], NumberStyles.Float));
                        symbol.SimpleChartData.Add(model);
                    });

                }
            }
            catch (Exception)
            {
            }

        }
    }
}
