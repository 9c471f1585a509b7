/*
 * Appends one Unit per record to AmountUnitsBuffer, using the id, description and factor from the
 * "R,@"-split fields. SetUnits then links every buffered symbol to a unit by AmountUnitId and
 * rebuilds its max/min amount labels. Units are appended, not replaced, so when an id is repeated,
 * FirstOrDefault keeps picking the earlier entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SyneTro;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleUnitsRequest : ServerResult, IServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {

            foreach (var units in ProcessParameters)
            {
                var splittedString = units.Split(new string[] { "R,@" }, StringSplitOptions.None);

                Unit u = new Unit();
                u.Id = long.Parse(splittedString[0]);
                u.Desc = splittedString[1];
                // NumberStyles.Float also accepts exponent forms such as "1E-3". Parse errors here
                // are not caught and stop the remaining records and SetUnits.
                u.Factor = decimal.Parse(splittedString[2], NumberStyles.Float);

                VertexAppManager.Instance.DataBuffer.AmountUnitsBuffer.Add(u);

            }

            SetUnits();
        }

        public void SetUnits()
        {
            try
            {
                foreach (MWSymbol symbol in VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values)
                {
                    Unit unit = VertexAppManager.Instance.DataBuffer.AmountUnitsBuffer.FirstOrDefault(x => x.Id == symbol.AmountUnitId);
                    if (unit != null)
                    {
                        symbol.AmountUnitDescription = unit.Desc;
                        symbol.MainUnitFactor = unit.Factor;
                        // The label is FormattedMaxAmount, a space, then the unit description.
                        symbol.MaxAmountWithUnit = symbol.FormattedMaxAmount + " " + symbol.AmountUnitDescription;
                        symbol.MinAmountWithUnit = symbol.FormattedMinAmount + " " + symbol.AmountUnitDescription;

                    }
                    else
                    {
                        // When no unit has the symbol's id, unit 1 is used. If unit 1 is absent
                        // too, the null dereference lands in the empty catch, and later symbols
                        // keep their old values.
                        unit = VertexAppManager.Instance.DataBuffer.AmountUnitsBuffer.FirstOrDefault(x => x.Id == 1);
                        symbol.AmountUnitDescription = unit.Desc;
                        symbol.MainUnitFactor = unit.Factor;
                        symbol.MaxAmountWithUnit = symbol.FormattedMaxAmount + " " + symbol.AmountUnitDescription;
                        symbol.MinAmountWithUnit = symbol.FormattedMinAmount + " " + symbol.AmountUnitDescription;
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
