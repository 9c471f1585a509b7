/*
 * Applies a server-side change of one symbol's settings to the cached symbol in the data buffer.
 * DoAction reads a positional parameter list and copies each value that is not the keep-as-is
 * marker onto the symbol. It then re-resolves the symbol's reference symbol and amount unit.
 * Finally, on the main thread, it asks the quote page to rebuild its list when the symbol's used
 * flag changed and the symbol was displayed. GetdayTimeSpan is the helper that parses the
 * trading-hour fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.Responses;
using Xamarin.Essentials;

namespace SyneTro.ServerMessages
{
    class ChangeSymbolSettingsResponse : ServerResult
    {
        private SymbolGroupModel selectedItem;
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }
        public void DoAction(List<string> ProcessParameters)
        {
            try
            {
                MWSymbol symbol;

                bool tempoldisused = false;
                bool tempnewisused = false;
                bool tempisdisplay = false;

                // Parameter 0 is the symbol id. For an unknown id, TryGetValue leaves the out
                // value null, so the whole update is skipped without any message.
                VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(Int64.Parse(ProcessParameters[0]), out symbol);
                if (symbol != null)
                {
                    // Each field follows the same rule: the text #*# keeps the current value, and
                    // any other text is parsed. A parse failure stops the remaining assignments,
                    // leaves the earlier ones applied, and lands in the catch below.
                    symbol.Name = ProcessParameters[1] != "#*#" ? ProcessParameters[1] : symbol.Name;
                    symbol.SymbolFactor = ProcessParameters[19] != "#*#" ? Decimal.Parse(ProcessParameters[19]) : symbol.SymbolFactor;
                    symbol.PriceCase = ProcessParameters[20] != "#*#" ? Decimal.Parse(ProcessParameters[20]) : symbol.PriceCase;
                    symbol.RefPriceCase = ProcessParameters[21] != "#*#" ? Decimal.Parse(ProcessParameters[21]) : symbol.RefPriceCase;
                    symbol.RefSymbol = ProcessParameters[18] != "#*#" ? int.Parse(ProcessParameters[18]) : symbol.RefSymbol;
                    MWSymbol refsym;
                    // The lookup runs after RefSymbol may have changed, so ReferenceSymbol matches
                    // the id now stored. An id missing from the buffer sets ReferenceSymbol to
                    // null.
                    VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue((long)symbol.RefSymbol, out refsym);
                    symbol.ReferenceSymbol = refsym;
                    symbol.PipLocation = ProcessParameters[16] != "#*#" ? int.Parse(ProcessParameters[16]) : symbol.PipLocation;
                    // IsUsed is captured before and after its update, together with IsDisplay, so
                    // the quote list rebuild below runs only when the used flag actually flips.
                    tempoldisused = symbol.IsUsed;
                    tempisdisplay = symbol.IsDisplay;
                    // Flag fields count as true only for the exact text 1. Any other text, such as
                    // 0 or an empty string, sets them false.
                    symbol.IsUsed = ProcessParameters[15] != "#*#" ? ProcessParameters[15] == "1" : symbol.IsUsed;
                    tempnewisused = symbol.IsUsed;
                    symbol.TickPip = ProcessParameters[12] != "#*#" ? Int64.Parse(ProcessParameters[12]) : symbol.TickPip;
                    symbol.TradingStatus = ProcessParameters[13] != "#*#" ? ProcessParameters[13] == "1" : symbol.TradingStatus;
                    symbol.AmountUnitId = ProcessParameters[26] != "#*#" ? Int64.Parse(ProcessParameters[26]) : symbol.AmountUnitId;

                    // Day names go through VFXUtils.GetDayOfWeekNumberByString. Times go through
                    // GetdayTimeSpan, which turns a blank or unparsable value into zero instead of
                    // failing.
                    symbol.WeeklyOpenDay = ProcessParameters[2] != "#*#" ? VFXUtils.GetDayOfWeekNumberByString(ProcessParameters[2]) : symbol.WeeklyOpenDay;
                    symbol.WeeklyCloseDay = ProcessParameters[4] != "#*#" ? VFXUtils.GetDayOfWeekNumberByString(ProcessParameters[4]) : symbol.WeeklyCloseDay;
                    symbol.WeeklyOpenTime = ProcessParameters[3] != "#*#" ? GetdayTimeSpan(ProcessParameters[3]) : symbol.WeeklyOpenTime;
                    symbol.WeeklyCloseTime = ProcessParameters[5] != "#*#" ? GetdayTimeSpan(ProcessParameters[5]) : symbol.WeeklyCloseTime;
                    symbol.DailyCloseTime1 = ProcessParameters[6] != "#*#" ? GetdayTimeSpan(ProcessParameters[6]) : symbol.DailyCloseTime1;
                    symbol.DailyOpenTime1 = ProcessParameters[7] != "#*#" ? GetdayTimeSpan(ProcessParameters[7]) : symbol.DailyOpenTime1;
                    symbol.DailyCloseTime2 = ProcessParameters[8] != "#*#" ? GetdayTimeSpan(ProcessParameters[8]) : symbol.DailyCloseTime2;
                    symbol.DailyOpenTime2 = ProcessParameters[9] != "#*#" ? GetdayTimeSpan(ProcessParameters[9]) : symbol.DailyOpenTime2;
                    symbol.DailyCloseTime3 = ProcessParameters[10] != "#*#" ? GetdayTimeSpan(ProcessParameters[10]) : symbol.DailyCloseTime3;
                    symbol.DailyOpenTime3 = ProcessParameters[11] != "#*#" ? GetdayTimeSpan(ProcessParameters[11]) : symbol.DailyOpenTime3;
                    // Unit description and factor come from the amount-unit buffer by
                    // AmountUnitId, falling back to the unit with Id 1. The amount-with-unit
                    // strings are rebuilt afterwards so they carry the new description; for
                    // example, FormattedMaxAmount 100 with description X gives "100 X".
                    Unit unit = VertexAppManager.Instance.DataBuffer.AmountUnitsBuffer.FirstOrDefault(x => x.Id == symbol.AmountUnitId);
                    if (unit != null)
                    {
                        symbol.AmountUnitDescription = unit.Desc;
                        symbol.MainUnitFactor = unit.Factor;
                        symbol.MaxAmountWithUnit = $"{symbol.FormattedMaxAmount} {symbol.AmountUnitDescription}";
                        symbol.MinAmountWithUnit = $"{symbol.FormattedMinAmount} {symbol.AmountUnitDescription}";
                    }
                    else
                    {
                        unit = VertexAppManager.Instance.DataBuffer.AmountUnitsBuffer.FirstOrDefault(x => x.Id == 1);
                        symbol.AmountUnitDescription = unit.Desc;
                        symbol.MainUnitFactor = unit.Factor;
                        symbol.MaxAmountWithUnit = $"{symbol.FormattedMaxAmount} {symbol.AmountUnitDescription}";
                        symbol.MinAmountWithUnit = $"{symbol.FormattedMinAmount} {symbol.AmountUnitDescription}";
                    }
                    symbol.SymbolDesc = ProcessParameters[45] != "#*#" ? ProcessParameters[45] : symbol.SymbolDesc;
                    symbol.SpreadType = ProcessParameters[46] != "#*#" ? int.Parse(ProcessParameters[46]) : symbol.SpreadType;
                    symbol.JustClose = ProcessParameters[47] != "#*#" ? ProcessParameters[47] == "1" : symbol.JustClose;
                    symbol.BuyOnly = ProcessParameters[48] != "#*#" ? ProcessParameters[48] == "1" : symbol.BuyOnly;
                    symbol.TradingType = ProcessParameters[48] != "#*#" ? (MWSymbol.TrdaingTypeEnum)int.Parse(ProcessParameters[48]) : symbol.TradingType;
                    // Expiry is changed only when parameter 49 holds non-blank text. That text
                    // must match dd/MM/yyyy HH:mm exactly, and it is stored as MM/dd/yyyy, so day
                    // and month swap places and the time is dropped.
                    if (ProcessParameters[49] != "#*#" && ProcessParameters[49].Trim() != "")
                    {
                        DateTime date = DateTime.ParseExact(ProcessParameters[49], "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                        symbol.ExpDate = date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                    }
                    symbol.IsDelivery = ProcessParameters[50] != "#*#" ? ProcessParameters[50] == "1" : symbol.IsDelivery;
                    // The quote page rebuild touches the UI, so it is posted to the main thread.
                    // The flags it tests are copied bools, so later changes to the symbol do not
                    // affect them.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // Now update Quote datagrid
                        if (VertexAppManager.Instance.QuoteViewModel != null && tempoldisused != tempnewisused)
                        {
                            if (tempisdisplay)
                            {
                                VertexAppManager.Instance.QuotePage.BuildMW();
                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through TrackError and not rethrown. The server message is
                // then dropped, and the symbol keeps whatever fields were already updated.
                VertexAppManager.Instance.TrackError(ex);
            }
        }

        /// <summary>
        /// Converts an HH:mm string to a time of day; for example, 09:30 gives 9 hours 30 minutes.
        /// An empty or whitespace string, a non-matching format, or an exception all yield zero.
        /// </summary>
        private TimeSpan GetdayTimeSpan(string datestring)
        {
            try
            {
                if (string.IsNullOrEmpty(datestring.Trim()))
                    return new TimeSpan(0, 0, 0);

                DateTime datetime;

                if (DateTime.TryParseExact(datestring, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out datetime))
                    return datetime.TimeOfDay;

                return new TimeSpan(0, 0, 0);
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
                return new TimeSpan(0, 0, 0);
            }
        }


    }
  }
