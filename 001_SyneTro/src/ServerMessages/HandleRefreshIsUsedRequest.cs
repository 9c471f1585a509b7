/*
 * Updates the IsUsed flag of known symbols from each row, where field 0 is the symbol id and field
 * 5 the flag. It then checks whether the symbol shown on the chart page is still in use. If not,
 * the chart switches to the first displayed type-1 symbol in use, or else to any type-1 symbol in
 * use; when no such symbol exists, the main page's tab at index 1 is replaced with a new
 * WebChartPage.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.Models.Responses;
using SyneTro.Responses;
using Xamarin.Forms;

namespace SyneTro.ServerMessages
{
    class HandleRefreshIsUsedRequest : ServerResult
    {
        /// <summary>
        /// Overwritten on every row, so after the loop it holds the fields of the last row.
        /// </summary>
        string[] symbolData;
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {
            foreach (string processParamete in ProcessParameters)
            {
                symbolData = processParamete.Split(new string[] { "R,@" }, StringSplitOptions.None);
                MWSymbol symbol;
                // An id that is not in SymbolsBuffer leaves symbol null, and that row is ignored.
                VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(long.Parse(symbolData[0]), out symbol);              
                if (symbol != null)
                {
                    symbol.IsUsed = symbolData[5] == "1" ? true : false;                   
                }
                
            }
            try
            {
                // Each step in this chain can be null, so every level is checked before
                // Symbol.IsUsed is read.
                if (VertexAppManager.Instance.WebChartPage != null)
                {
                    if (VertexAppManager.Instance.WebChartPage.ChartViewModel != null)
                    {
                        if (VertexAppManager.Instance.WebChartPage.ChartViewModel.Symbol != null)
                        {
                            if (!VertexAppManager.Instance.WebChartPage.ChartViewModel.Symbol.IsUsed)
                            {
                                // FirstOrDefault follows the dictionary's enumeration order, so
                                // the pick is the first qualifying value that is enumerated.
                                var sym = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Type == 1 && x.IsDisplay && x.IsUsed);
                                if(sym == null)
                                {
                                    sym = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Type == 1 && x.IsUsed);
                                }
                                if(sym == null)
                                {
                                    Device.InvokeOnMainThreadAsync(() => 
                                    {
                                        // Both the cleared reference and the replaced tab are set
                                        // on the main thread.
                                        VertexAppManager.Instance.WebChartPage = null;
                                        VertexAppManager.Instance.MainPage.Children[1] = new WebChartPage();
                                    });
                                }
                                else
                                {
                                    Device.InvokeOnMainThreadAsync(() => 
                                    {
                                        VertexAppManager.Instance.WebChartPage.SetSymbol(sym, true);
                                    });
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Errors while switching the chart are reported through TrackError instead of
                // being thrown; parsing errors in the loop above fall outside this try.
                VertexAppManager.Instance.TrackError(ex);
            }
        }
    }
}
