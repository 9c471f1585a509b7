/*
 * Appends close prices from a chart scroll reply to a symbol's simple chart data. The first
 * parameter names the symbol as "symbolId-period". Entries from index 3 onward are comma-separated
 * bars whose fifth field becomes a point, and each point's ordinal is its parameter index, so the
 * first point has ordinal 3. Each point is added on the main thread, where the symbol's minimum is
 * recomputed over all points. A parse error stops the loop but keeps the points already queued.
 */
using SyneTro.Responses;
using SyneTro.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleGetChartScrollHistory : ServerResult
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

                try
                {
                    string[] returnparams = ProcessParameters[0].Split(new char[] { '-' });

                    long symbolid = int.Parse(returnparams[0]);
                    int period = int.Parse(returnparams[1]);
                    SyneTro.Responses.MWSymbol Symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer[symbolid];
                    for (int i = 3; i < ProcessParameters.Count; i++)
                    {
                        var values = ProcessParameters[i].Split(new char[] { ',' });
                        SyneTro.Responses.Model chartData = new SyneTro.Responses.Model(OrdinalNo: i, Value: Double.Parse(values[4], System.Globalization.NumberStyles.Float));
                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            Symbol.SimpleChartData.Add(chartData);
                            // Scans the whole collection on each add, so the minimum stays correct
                            // after every point.
                            Symbol.DataMinimum = Symbol.SimpleChartData.Min(x => x.Value);
                        });

                    }


                }
                catch (Exception ex)
                {
                    VertexAppManager.Instance.TrackError(ex);
                }
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
            }
        }
    }
}
