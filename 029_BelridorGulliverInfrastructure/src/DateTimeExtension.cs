/*
 * Converts DateTime values to and from whole-second counts measured from StartDate, and formats
 * them as ISO 8601 text with a Z suffix. It also produces 64-bit NTP-style fixed-point timestamps
 * and Unix seconds. GetDateTimeFromJullianNumber reverses GetJulianDayNumber to whole-second
 * precision.
 */
using System;
using System.Globalization;
using Microsoft.IdentityModel.Tokens;

namespace Belridor.Gulliver.Infrastructure
{
    /// <summary>
    /// Static class that contains extension methods related to the <see cref="DateTime"/> class.
    /// </summary>
    public static class DateTimeExtension
    {
        /// <summary>
        /// Start time of the belridor Gulliver server which is similar to PC designer
        /// </summary>
        public static DateTime StartDate = new DateTime(2000, 1, 1, 0, 0, 0);

        //It is hardcoded, as we are using only Gregorian Calendar (just like PC Designer)
        private static readonly DateTime UtcEpoch2036 = new DateTime(2036, 2, 7, 6, 28, 16, DateTimeKind.Utc);
        /// <summary>
        /// ToNTPTimestamp measures from the later of these two epochs once the input reaches it,
        /// and from the 1900 epoch otherwise.
        /// </summary>
        private static readonly DateTime UtcEpoch1900 = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Returns a new DateTime with the calculation's value of next DayOfWeek
        /// </summary>
        /// <param name="dateTime">DateTime</param>
        /// <param name="dayOfWeek">DayOfWeek</param>
        /// <returns>New DateTime adjusted for next DayOfWeek</returns>
        public static DateTime GetNextWeekDay(this DateTime dateTime, DayOfWeek dayOfWeek)
        {
            // Adding 7 before taking the remainder keeps the difference non-negative, so going
            // from Friday (5) to Monday (1) gives (1 - 5 + 7) % 7 = 3 days. The same weekday gives
            // 0, so the date itself is returned with its time of day unchanged.
            int diff = (dayOfWeek - dateTime.DayOfWeek + 7) % 7;
            return dateTime.AddDays(diff);
        }

        /// <summary>
        /// Returns Julian Day Number from the Julian date.
        /// </summary>
        /// <param name="dateTime">DateTime reference</param>
        /// <returns>Julian Day Number for the given date.</returns>
        public static uint GetJulianDayNumber(this DateTime dateTime)
        {
            // Returns the total seconds between the given date. We are assuming 2000/1/1 as day 0.
            return (uint)dateTime.Subtract(StartDate).TotalSeconds;
        }

        /// <summary>
        /// Returns Date time from the Julian day number
        /// </summary>
        /// <param name="julianNumber">Julian Date</param>
        /// <returns>DateTime corresponding to the Julian Number</returns>
        public static DateTime GetDateTimeFromJullianNumber(uint julianNumber)
        {
            // A count of 86400 gives StartDate plus one day. The result keeps StartDate's
            // unspecified Kind.
            TimeSpan timeSpan = TimeSpan.FromSeconds(julianNumber);
            return StartDate.Add(timeSpan);
        }

        /// <summary>
        /// Returns string in International Standard Organization 8601 Date Time Format
        /// </summary>
        /// <param name="timestamp">DateTimestamp</param>
        /// <returns>DateTime in ISO8601 Format in string format</returns>
        public static string GetISO8601FormatString(uint timestamp)
        {
            return GetISO8601FormatString(GetDateTimeFromJullianNumber(timestamp));
        }

        /// <summary>
        /// Converts DateTime value to International Standard Organization 8601 Date Time Format string
        /// </summary>
        /// <param name="dateTime">DateTime to convert</param>
        /// <returns>DateTime converted to International Standard Organization 8601 Date Time Format</returns>
        public static string GetISO8601FormatString(this DateTime dateTime)
        {
            // The "s" pattern gives yyyy-MM-ddTHH:mm:ss. The Z is appended as text without
            // converting the value, so the value is written exactly as given.
            return String.Format("{0}Z", dateTime.ToString("s"));
        }

        /// <summary>
        /// converts a date time value into NTP timestamp.
        /// </summary>
        /// <param name="dateTimeInUtc">datetime.UTCNow (timestamp to compare)</param>
        /// <returns>unsigned 64bit value represented as ulong</returns>
        public static ulong ToNTPTimestamp(this DateTime dateTimeInUtc)
        {
            DateTime referenceEpoch = (dateTimeInUtc >= UtcEpoch2036) ? UtcEpoch2036 : UtcEpoch1900;

            // For dates before the epoch the difference is reversed, so the result is a distance
            // and carries no sign.
            TimeSpan ts = (dateTimeInUtc > referenceEpoch) ? dateTimeInUtc - referenceEpoch
                                                           : referenceEpoch - dateTimeInUtc;

            // decimal keeps the sub-second fraction exact, so 15 000 000 ticks gives 1.5 seconds.
            decimal seconds = (decimal)ts.Ticks / TimeSpan.TicksPerSecond;

            // Scaling by 2^32 puts whole seconds in the upper 32 bits and the fraction in the
            // lower 32, so 1.5 seconds gives 6442450944, which is 0x180000000.
            ulong timestamp = (ulong)(seconds * 4294967296m);

            return timestamp;
        }

        public static long ToUnixTimeSeconds(this DateTime dateTime)
        {           
            // Delegates to EpochTime.GetIntDate from Microsoft.IdentityModel.Tokens, which returns
            // whole seconds since the Unix epoch.
            return EpochTime.GetIntDate(dateTime);
        }
    }
}
