/*
 * Static helpers that turn raw decimals, time strings and weekday values into display text.
 * FormatNumber pads an amount to a fixed number of decimal places; SetAmmount and SetPrice choose
 * that count from a global lots setting or from a symbol's pip location. FormatDate parses a time
 * string in a given format, moves it from the server's offset to the client's, and writes it back
 * in the same format. The weekday helpers map between "0"–"6" and day names. Each helper catches
 * its own errors, reports them through TrackError, and returns a fallback string instead of
 * throwing.
 */
using System;
using Xamarin.CommunityToolkit.Helpers;

namespace SyneTro
{
    public class VFXUtils
    {
        /// <summary>
        /// Zero always gives "0.00", whatever the decimals count. Otherwise the sign of decimals is
        /// dropped. A count of 0 uses the default ToString, 1–9 give that many fixed places, and
        /// anything above 9 is capped at eight. For example, amount 1.23456 with decimals -3 gives
        /// "1.235". Output uses the current culture's decimal separator.
        /// </summary>
        public static string FormatNumber(decimal amount, long decimals)
        {
            string rValue = "";
            try
            {
                
                if (amount == decimal.Zero)
                {
                    rValue = "0.00";
                    return rValue;
                }
                else
                {
                    long checkedDecimals = Math.Abs(decimals);

                    switch (checkedDecimals)
                    {
                        case 0: rValue = amount.ToString(); break;
                        case 1: rValue = amount.ToString("0.0"); break;
                        case 2: rValue = amount.ToString("0.00"); break;
                        case 3: rValue = amount.ToString("0.000"); break;
                        case 4: rValue = amount.ToString("0.0000"); break;
                        case 5: rValue = amount.ToString("0.00000"); break;
                        case 6: rValue = amount.ToString("0.000000"); break;
                        case 7: rValue = amount.ToString("0.0000000"); break;
                        case 8: rValue = amount.ToString("0.00000000"); break;
                        case 9: rValue = amount.ToString("0.000000000"); break;
                        default: rValue = amount.ToString("0.00000000"); break;
                    }
                }
                return rValue;
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
                return amount.ToString();
            }
        }
        public static string FormatDate(string date,double serverGMtOffset,double clientGmtOffset,string format,string Caller)
        {
            try
            {
                 // The text is rewritten before parsing, so format must describe the rewritten
                 // text: "SS" becomes "00" and dashes become slashes.
                 date = date.Replace("SS", "00");
                date = date.Replace("-", "/");

                var provider = new System.Globalization.CultureInfo("en-US");

                // ParseExact needs the whole string to match format exactly; any mismatch throws
                // and goes to the catch path.
                var parsedIsoDate = DateTime.ParseExact(date, format, System.Globalization.CultureInfo.InvariantCulture);

                // Takes off the server offset and then adds the client offset, both in hours. For
                // example, hour 10 with server offset 2 and client offset 5 gives hour 13.
                parsedIsoDate = parsedIsoDate.AddHours(-serverGMtOffset);
                parsedIsoDate = parsedIsoDate.AddHours(clientGmtOffset);

                return parsedIsoDate.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch(Exception ex)
            {
                // Wraps the original message with the inputs and the Caller tag so the tracked
                // error shows which call failed.
                Exception newEx = new Exception(string.Format("Exception:{0}---Date:{1}---serverGMtOffset{2}---clientGmtOffset:{3}---format:{4}---Caller{5}"
                                                             , ex.Message
                                                             ,date
                                                             , serverGMtOffset
                                                             , clientGmtOffset
                                                             ,format
                                                             ,Caller));
                VertexAppManager.Instance.TrackError(newEx);
                // Returns the rewritten input instead of a formatted time. A null date fails at
                // Replace and comes back as null.
                return date;
            }

        }
        /// <summary>
        /// Works like the overload above, and also writes the shifted DateTime into datetime. On
        /// failure datetime keeps the value the caller passed in.
        /// </summary>
        public static string FormatDate(string date, double serverGMtOffset, double clientGmtOffset, string format, ref DateTime datetime, string Caller)
        {
            try
            {
                date = date.Replace("SS", "00");
                date = date.Replace("-", "/");

                var provider = new System.Globalization.CultureInfo("en-US");

                var parsedIsoDate = DateTime.ParseExact(date, format, System.Globalization.CultureInfo.InvariantCulture);

                parsedIsoDate = parsedIsoDate.AddHours(-serverGMtOffset);
                parsedIsoDate = parsedIsoDate.AddHours(clientGmtOffset);
                datetime = parsedIsoDate;
                return parsedIsoDate.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Exception newEx = new Exception(string.Format("Exception:{0}---Date:{1}---serverGMtOffset{2}---clientGmtOffset:{3}---format:{4}---Caller{5}"
                                                             , ex.Message
                                                             , date
                                                             , serverGMtOffset
                                                             , clientGmtOffset
                                                             , format
                                                             , Caller));
                VertexAppManager.Instance.TrackError(newEx);
                return date;
            }

        }


        /// <summary>
        /// Formats an amount as per the valid lots location.
        /// </summary>
        /// <param name="value">value to format</param>
        /// <param name="sym">Symbol</param>
        /// <returns>string ammount</returns>
        public static string SetAmmount(decimal value,SyneTro.Responses.MWSymbol sym)
        {
            // The sym parameter is not read; the number of places comes only from the global
            // ValidLotsLocation.
            long validLocations = VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ValidLotsLocation;
            return FormatNumber(value, validLocations);
        }

        /// <summary>
        /// Formats a price as per the symbol's Pip location.
        /// </summary>
        /// <param name="value">price</param>
        /// <param name="sym">Symbol</param>
        /// <returns>formatted string price</returns>
        public static string SetPrice(decimal value,SyneTro.Responses.MWSymbol sym)
        {
            try
            {
                long validLocations = 0;
                if (sym != null)
                {
                    validLocations = sym.PipLocation;
                    return FormatNumber(value,validLocations);
                }
                else
                {
                    // Without a symbol the price is returned unformatted, with however many places
                    // the decimal carries.
                    return value.ToString();
                }
            }catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
                return value.ToString();
            }
        }

        /// <summary>
        /// Return the weekday name in string.
        /// </summary>
        /// <param name="dayname">day number</param>
        /// <returns>week day name</returns>       
        public static string GetDayOfWeekByNumber(string dayname)
        {
            try
            {
                // Only the exact strings "0" to "6" match. Any other value, including null, gives
                // the localized Sunday.
                switch (dayname)
                {
                    case "0":
                        return LocalizationResourceManager.Current.GetValue("Sunday");
                    case "1":
                        return LocalizationResourceManager.Current.GetValue("Monday");
                    case "2":
                        return LocalizationResourceManager.Current.GetValue("Tuesday");
                    case "3":
                        return LocalizationResourceManager.Current.GetValue("Wednesday");
                    case "4":
                        return LocalizationResourceManager.Current.GetValue("Thursday");
                    case "5":
                        return LocalizationResourceManager.Current.GetValue("Friday");
                    case "6":
                        return LocalizationResourceManager.Current.GetValue("Saturday");
                    default:
                        return LocalizationResourceManager.Current.GetValue("Sunday");
                }
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
                return LocalizationResourceManager.Current.GetValue("Sunday");
            }
        }

        /// <summary>
        /// Return the weekday number in string.
        /// </summary>
        /// <param name="dayname">day name</param>
        /// <returns>week day number</returns>
        public static string GetDayOfWeekNumberByString(string dayname)
        {
            try
            {

                // Blank or whitespace-only input gives "0". A null input throws at Trim and goes
                // to the catch, which returns "1" instead.
                if (string.IsNullOrEmpty(dayname.Trim()))
                    return "0";
                // Matching ignores case, but the value is not trimmed here, so a padded name such
                // as " Monday " falls to the default "0".
                switch (dayname.ToUpper())
                {
                    case "SUNDAY":
                        return "0";
                    case "MONDAY":
                        return "1";
                    case "TUESDAY":
                        return "2";
                    case "WEDNESDAY":
                        return "3";
                    case "THURSDAY":
                        return "4";
                    case "FRIDAY":
                        return "5";
                    case "SATURDAY":
                        return "6";
                    default:
                        return "0";
                }
            }
            catch (Exception ex)
            {
                VertexAppManager.Instance.TrackError(ex);
                return "1";
            }
        }
    }
}
