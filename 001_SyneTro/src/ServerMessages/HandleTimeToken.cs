/*
 * Parses a server time stamp and recomputes the open/closed flags of every buffered symbol of type
 * 1. For each such symbol it first asks DayIsBetweenSymbolOpenCloseDay whether the time lies
 * inside the weekly open-to-close window. It then asks TradeIsOpen, which runs the three
 * TimeIsBetweenSymbolOpenCloseTime helpers, whether the time falls in one of up to three daily
 * breaks. Inside the week and outside every break, the closed flag copies the lock flag. Inside a
 * break, or outside the week, the symbol is closed. DoActionAsync returns null, so the work
 * happens only in DoAction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using SyneTro.Responses;

namespace SyneTro.ServerMessages
{
    class HandleTimeToken : ServerResult, IServerResult
    {
        public Task DoActionAsync(List<string> ProcessParameters)
        {
            return null;
        }

        public void DoAction(List<string> ProcessParameters)
        {

            try
            {
                // The first parameter must match "dd/MM/yyyy HH:mm:ss" exactly. A wrong format or
                // an empty list throws before the loop, and the catch below leaves every symbol's
                // flags as they were.
                var time = DateTime.ParseExact(ProcessParameters[0], "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                // symbols closed variable is managed here
                foreach (var symbol in VertexAppManager.Instance.DataBuffer.SymbolsBuffer)
                {
                    // Symbols of any other type are skipped and keep their current flags.
                    if (symbol.Value.Type == 1)
                    {
                        // Open and close are compared as "day time" strings. When they are equal,
                        // the symbol has no weekly bounds: closed mirrors the lock flag and the
                        // daily breaks are never checked.
                        if (symbol.Value.WeeklyOpenDay + " " + symbol.Value.WeeklyOpenTime == symbol.Value.WeeklyCloseDay + " " + symbol.Value.WeeklyCloseTime)
                        {
                            symbol.Value.SymbolIsClosed = symbol.Value.SymbolIsLocked;
                        }
                        else if (DayIsBetweenSymbolOpenCloseDay(time, symbol.Value))
                        {
                            // Inside a daily break the symbol is closed; outside one the closed
                            // state follows the lock flag.
                            if (TradeIsOpen(time, symbol.Value))
                            {
                                symbol.Value.SymbolIsClosed = symbol.Value.SymbolIsLocked;
                                // make sure that if the symbol is not locked then it will not be closed just because we calculate it to closed in the above statement. 
                            }
                            else
                            {
                                symbol.Value.SymbolIsClosed = true;
                            }
                        }
                        else
                        {
                            symbol.Value.SymbolIsClosedToday = true;
                            symbol.Value.SymbolIsClosed = true;
                        }
                    }
                    
                }
                GC.Collect();
            }
            catch(Exception exc)
            {
                GC.Collect();
                // An exception inside the loop keeps the flags already written for earlier
                // symbols. Later symbols are not updated.
                VertexAppManager.Instance.TrackError(exc);
            }
        }

        /// <summary>
        /// A break whose open and close times both equal this zero span counts as not configured.
        /// </summary>
        private TimeSpan emptytimeSpan = new TimeSpan(0, 0, 0);
        /// <summary>
        /// Day numbers are mapped to DayOfWeek (Sunday 0 to Saturday 6) and compared in that order.
        /// Example: open "0" at 22:00, close "5" at 21:00. A Sunday at 21:00 hits the open-day test
        /// and fails because 21:00 &lt; 22:00. A Wednesday falls through to the last branches: Wed
        /// &gt;= Sun and not Wed &gt; Fri, so it returns true.
        /// </summary>
        private bool DayIsBetweenSymbolOpenCloseDay(DateTime Time, MWSymbol symbol)
        {
            if (Time.DayOfWeek == GetDayByInt(symbol.OpenDayNumber) & Time.DayOfWeek == GetDayByInt(symbol.CloseDayNumber))
            {
                if (GetDayByInt(symbol.OpenDayNumber) <= GetDayByInt(symbol.CloseDayNumber))
                {
                    // On a day that is both the open and the close day, the time must lie between
                    // the open and close times, both ends inclusive.
                    return Time.TimeOfDay >= symbol.WeeklyOpenTime && Time.TimeOfDay <= symbol.WeeklyCloseTime;
                }
                else
                {
                    return Time.TimeOfDay >= symbol.WeeklyOpenTime || Time.TimeOfDay <= symbol.WeeklyCloseTime;
                }

            }
            if (Time.DayOfWeek == GetDayByInt(symbol.OpenDayNumber))
            {
                return Time.TimeOfDay >= symbol.WeeklyOpenTime;
            }
            if (Time.DayOfWeek == GetDayByInt(symbol.CloseDayNumber))
            {
                return Time.TimeOfDay <= symbol.WeeklyCloseTime;
            }

            if (GetDayByInt(symbol.OpenDayNumber) <= GetDayByInt(symbol.CloseDayNumber))
            {
                return Time.DayOfWeek >= GetDayByInt(symbol.OpenDayNumber) && !(Time.DayOfWeek > GetDayByInt(symbol.CloseDayNumber));
            }
            // This branch handles a window that wraps past Saturday. Example: open Friday (5),
            // close Tuesday (2). Sunday passes because !(Sun > Tue) is true. Wednesday fails both
            // sides.
            return Time.DayOfWeek >= GetDayByInt(symbol.OpenDayNumber) || !(Time.DayOfWeek > GetDayByInt(symbol.CloseDayNumber));
        }
        /// <summary>
        /// Returns true when the time lies in daily break 1, which runs from DailyCloseTime1 up to
        /// DailyOpenTime1 plus 59,999 ms. With a reopen at 09:00, any time before 09:00:59.999
        /// still counts as inside the break. When close is later than open, the break crosses
        /// midnight. Example: close 23:00, open 01:00 gives 23:30 true, 00:30 true and 12:00 false.
        /// </summary>
        private bool TimeIsBetweenSymbolOpenCloseTime1(TimeSpan TimeSpan, MWSymbol symbol)
        {

            if (symbol.DailyCloseTime1 == emptytimeSpan && symbol.DailyOpenTime1 == emptytimeSpan)
            {
                return false;
            }
            if (symbol.DailyCloseTime1 <= symbol.DailyOpenTime1)
            {
                if (TimeSpan >= symbol.DailyCloseTime1)
                {
                    return TimeSpan < symbol.DailyOpenTime1.Add(new TimeSpan(0, 0, 0, 0, 59999));
                }
                else
                {
                    return false;
                }
            }
            if (!(TimeSpan >= symbol.DailyCloseTime1))
            {
                return TimeSpan < symbol.DailyOpenTime1.Add(new TimeSpan(0, 0, 0, 0, 59999));
            }
            return true;
        }
        /// <summary>
        /// Same rule as break 1, applied to DailyCloseTime2 and DailyOpenTime2.
        /// </summary>
        private bool TimeIsBetweenSymbolOpenCloseTime2(TimeSpan TimeSpan, MWSymbol symbol)
        {

            if (symbol.DailyCloseTime2 == emptytimeSpan && symbol.DailyOpenTime2 == emptytimeSpan)
            {
                return false;
            }
            if (symbol.DailyCloseTime2 <= symbol.DailyOpenTime2)
            {
                if (TimeSpan >= symbol.DailyCloseTime2)
                {
                    return TimeSpan < symbol.DailyOpenTime2.Add(new TimeSpan(0, 0, 0, 0, 59999));
                }
                else
                {
                    return false;
                }
            }
            if (!(TimeSpan >= symbol.DailyCloseTime2))
            {
                return TimeSpan < symbol.DailyOpenTime2.Add(new TimeSpan(0, 0, 0, 0, 59999));
            }
            return true;
        }
        /// <summary>
        /// Same rule as break 1, applied to DailyCloseTime3 and DailyOpenTime3.
        /// </summary>
        private bool TimeIsBetweenSymbolOpenCloseTime3(TimeSpan TimeSpan, MWSymbol symbol)
        {
            if (symbol.DailyCloseTime3 == emptytimeSpan && symbol.DailyOpenTime3 == emptytimeSpan)
            {
                return false;
            }
            if (symbol.DailyCloseTime3 <= symbol.DailyOpenTime3)
            {
                if (TimeSpan >= symbol.DailyCloseTime3)
                {
                    return TimeSpan < symbol.DailyOpenTime3.Add(new TimeSpan(0, 0, 0, 0, 59999));
                }
                else
                {
                    return false;
                }
            }
            if (!(TimeSpan >= symbol.DailyCloseTime3))
            {
                return TimeSpan < symbol.DailyOpenTime3.Add(new TimeSpan(0, 0, 0, 0, 59999));
            }
            return true;
        }
        /// <summary>
        /// Uses only the time of day. It checks breaks 1, 2 and 3 in order, returns false at the
        /// first break containing the time, and returns true when none does.
        /// </summary>
        public bool TradeIsOpen(DateTime Time, MWSymbol symbol)
        {
            bool TradeIsOpen = true;
            if (TimeIsBetweenSymbolOpenCloseTime1(Time.TimeOfDay, symbol))
            {
                TradeIsOpen = false;
            }
            if (!TradeIsOpen)
            {
                return false;
            }
            if (TimeIsBetweenSymbolOpenCloseTime2(Time.TimeOfDay, symbol))
            {
                TradeIsOpen = false;
            }
            if (!TradeIsOpen)
            {
                return false;
            }
            if (TimeIsBetweenSymbolOpenCloseTime3(Time.TimeOfDay, symbol))
            {
                TradeIsOpen = false;
            }
            if (!TradeIsOpen)
            {
                return false;
            }
            return TradeIsOpen;
        }
        /// <summary>
        /// Maps "0" to "6" to Sunday through Saturday. Any other string, null included, reaches the
        /// default and yields Monday.
        /// </summary>
        public static DayOfWeek GetDayByInt(string num)
        {

            try
            {
                switch (num)
                {
                    case "0":
                        return DayOfWeek.Sunday;
                    case "1":
                        return DayOfWeek.Monday;
                    case "2":
                        return DayOfWeek.Tuesday;
                    case "3":
                        return DayOfWeek.Wednesday;
                    case "4":
                        return DayOfWeek.Thursday;
                    case "5":
                        return DayOfWeek.Friday;
                    case "6":
                        return DayOfWeek.Saturday;
                    default:
                        return DayOfWeek.Monday;
                }
            }
            catch(Exception exc)
            {
                VertexAppManager.Instance.TrackError(exc);

                return DayOfWeek.Monday;
            }
        }
    }
}
