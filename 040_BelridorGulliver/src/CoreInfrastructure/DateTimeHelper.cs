/*
 * Formats and parses schedule dates with the invariant culture. A localized every-year word, read
 * once when the class is first used, is embedded as a quoted literal in RecurringDateFormat.
 * ParseString chooses between that format and DateWithDayFormat by whether the input contains the
 * word.
 */
using System;
using System.Globalization;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.CoreInfrastructure
{
    [BelridorLoggingAttribute]
    public static partial class DateTimeHelper
    {
        public static DateTime Tomorrow
        {
            get { return DateTime.Today.AddDays(1); }
        }

        public const string DateWithDayFormat = "MMMM dd, yyyy (ddd)";
        public const string DateTimeFullDisplayFormat = "MMM dd, yyyy hh:mm:ss tt";

        private static string EveryYearString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SchEveryYearString).ToLower();

        public static string RecurringDateFormat = string.Format("MMMM dd', {0}'", EveryYearString);

        public static string CurrentTimestampFormat
        {
            // The space between date and time is kept, so the result has the shape dd_MM_yyyy
            // HH_mm_ss_fff.
            get { return DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture).Replace('-', '_').Replace(':', '_').Replace('.', '_'); }
        }

        private static ILogger Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        
        /// <summary>
        /// Parses the string and returns the date time.
        /// </summary>
        /// <param name="dateString">The date string.</param>
        /// <returns></returns>
        /// <remarks>Currently supports only "6/8/2010 (Sun)" type of format.</remarks>
        public static DateTime? ParseString(string dateString)
        {
            DateTime? executionDate = null;

            // The check is case-sensitive against the lowercased word, and ParseExact also fails
            // when the ddd day name does not match the date.
            var key = dateString.Contains(EveryYearString) ? RecurringDateFormat : DateWithDayFormat;
            try
            {
                executionDate = DateTime.ParseExact(dateString,
                    key,
                    CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                // Any parse failure is logged and null is returned instead of an exception.
                Log.LogError(e, "Error in parsing date string : {DateString}", dateString);
            }

            return executionDate;
        }

        /// <summary>
        /// Function to check if the given year is a leap year or not
        /// </summary>
        /// <param name="year">The year that has to be verified</param>
        /// <returns>true if the given year is leap otherwise false</returns>
        public static bool IsLeapYear(ushort year)
        {
            // 1900 is divisible by 100 but not by 400, so it is not a leap year; 2000 is.
            return ((year % 4 == 0) && (year % 100 != 0)) || (year % 400 == 0);
        }
    }
}
