/*
 * Applies high and low prices from one comma-separated parameter to cached symbols. The list is
 * read in triples: symbol ids joined by '_', then a high, then a low, so "3_7,1.25,1.10" updates
 * symbols 3 and 7 alike. Ids missing from SymbolsBuffer are skipped. Each price is parsed, passed
 * through VFXUtils.SetPrice with its symbol, and parsed back into a decimal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleNewHighLow : ServerResult
    {

        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
            }
        public void DoAction(List<string>ProcessParameters)
        {
            MWSymbol Symbol;
            var data = ProcessParameters[0].Split(',');
            for (long i = 0; i < data.Length; i =i+3 )
            {

                var currencies = data[i].Split('_');                                

                foreach (string currency in currencies)
                {
                    VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(long.Parse(currency), out Symbol);
                    if (Symbol != null)
                    {
                        Symbol.High = decimal.Parse(VFXUtils.SetPrice(decimal.Parse(data[i + 1], System.Globalization.NumberStyles.Float), Symbol));
                        Symbol.Low = decimal.Parse(VFXUtils.SetPrice(decimal.Parse(data[i + 2], System.Globalization.NumberStyles.Float), Symbol));
                    }

                }


            }

        }
    }
}
