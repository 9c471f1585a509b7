/*
 * Loads a symbol's chart history from a server reply. The first parameter is "symbolId-period",
 * and the entries from index 3 onward are bars of date, open, high, low, close and volume. The
 * bars are read from the last entry back to index 3, so they are stored in the reverse of the
 * received order. The list is saved on the symbol both as a JSON string and as objects, together
 * with the period.
 */
using SyneTro.Responses;
using SyneTro.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyneTro.ServerMessages
{
    class HandleGetChartHistory : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            try
            {
                if (ProcessParameters.Count == 0)
                {
                    return;
                }

                List<ChartData> chartdata = new List<ChartData>();

                string[] returnparams = ProcessParameters[0].Split(new char[] { '-' });

                long symbolid = int.Parse(returnparams[0]);
                int period = int.Parse(returnparams[1]);
                SyneTro.Responses.MWSymbol Symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer[symbolid];

                for (int i = ProcessParameters.Count-1; i > 2; i--)
                {
                    var values = ProcessParameters[i].Split(new char[] { ',' });

                    ChartData data = new ChartData()
                    {
                        open = Decimal.Parse(values[1], System.Globalization.NumberStyles.Float),
                        high = Decimal.Parse(values[2], System.Globalization.NumberStyles.Float),
                        low = Decimal.Parse(values[3], System.Globalization.NumberStyles.Float),
                        close = Decimal.Parse(values[4], System.Globalization.NumberStyles.Float),
                        volume = Decimal.Parse(values[5], System.Globalization.NumberStyles.Float)
                    };
                    var date = System.DateTime.ParseExact(values[0], "dd/MM/yyyy HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                    data.datetime = date;
                    // The parsed DateTime has an unspecified kind, so the cast treats it as local
                    // time and the millisecond timestamp shifts by the device's UTC offset.
                    var timestamp = ((DateTimeOffset)date).ToUnixTimeMilliseconds();

                    data.time = timestamp;
                    chartdata.Add(data);
                }
                // The symbol is written only after every bar has parsed, so an error leaves its
                // previous history and period in place.
                Symbol.ChartHistory = Newtonsoft.Json.JsonConvert.SerializeObject(chartdata);
                Symbol.ChartHistoryList = chartdata;
                Symbol.ChartPeriod = period;
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }
    }
}
