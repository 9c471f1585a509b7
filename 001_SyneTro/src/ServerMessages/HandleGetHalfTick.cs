/*
 * Stores or clears one symbol's partial chart bar from a server message. Parameter 0 is "id-gap";
 * parameter 1 is "NO", which clears the bar, or a comma list of time, open, high, low, close and
 * volume.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro;
using SyneTro.Responses;
using Acr.UserDialogs;
using System.Globalization;

namespace SyneTro.ServerMessages
{
    class HandleGetHalfTick : ServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            string[] param = ProcessParameters[0].Split(new char[] { '-' });
            // The id is parsed as int before widening, so ids beyond int range fail to parse.
            long symbolId = int.Parse(param[0]);
            int timegap = int.Parse(param[1]);
            // The indexer throws KeyNotFoundException when the id is not in the buffer.
            MWSymbol mwSymbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer[symbolId];

            if (ProcessParameters[1] != "NO")
            {
                string[] chartHalfTickArr = ProcessParameters[1].Split(new char[] { ',' });
                ChartData chartData = new ChartData()
                {
                    open = decimal.Parse(chartHalfTickArr[1], System.Globalization.NumberStyles.Float),
                    high = decimal.Parse(chartHalfTickArr[2], System.Globalization.NumberStyles.Float),
                    low = decimal.Parse(chartHalfTickArr[3], System.Globalization.NumberStyles.Float),
                    close = decimal.Parse(chartHalfTickArr[4], System.Globalization.NumberStyles.Float),
                    volume = decimal.Parse(chartHalfTickArr[5], System.Globalization.NumberStyles.Float)
                };

                // ParseExact yields an Unspecified DateTime, and the DateTimeOffset cast treats it
                // as device local time, so the stored Unix milliseconds depend on the device's
                // time zone.
                DateTime time = DateTime.ParseExact(chartHalfTickArr[0], "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                chartData.datetime = time;
                long unixTime = ((DateTimeOffset)time).ToUnixTimeMilliseconds();
                chartData.time = unixTime;
                mwSymbol.ChartHalfTick = chartData;
            }
            else
                mwSymbol.ChartHalfTick = null;
        }
    }
}
