/*
 * Turns a ReportDuration into concrete DateTimePeriod windows. GetDateTimePeriods builds rolling
 * windows that end at the local clock when it is called, and for the Compare values adds earlier
 * windows of the same length to compare against. GetDateTimePeriod instead builds one window from
 * the start time of a period the caller already holds. Each method handles its own set of enum
 * values, and a value it does not handle throws NotImplementedException. Unknown gives an empty
 * list in the first method but throws in the second.
 */
using System;
using System.Collections.Generic;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// Extensions methods for the <see cref="ReportDuration"/> enum.
    /// These extensions make it easier to get back date times from the ReportDuration.
    /// </summary>
    public static class ReportDurationExtensions
    {
        #region HELPERS

        /// <summary>
        /// Gets a list of DateTimePeriods by the Report duration.
        /// </summary>
        public static List<DateTimePeriod> GetDateTimePeriods(this ReportDuration reportDuration)
        {
            List<DateTimePeriod> dateTimePeriods = new List<DateTimePeriod>();
            // Now is read once, so every window in the list shares the same local-time anchor and
            // compare windows join their neighbours exactly.
            DateTime now = DateTime.Now;
            switch (reportDuration)
            {
                // With now at 12:00 on day 10, this gives [day 9 12:00, day 10 12:00] and then
                // [day 8 12:00, day 9 12:00]. The current window is always first.
                case ReportDuration.TwentyFourHoursCompare:
                    DateTime previousDay = now.AddHours(-24);
                    dateTimePeriods.Add(new DateTimePeriod(previousDay, now));
                    dateTimePeriods.Add(new DateTimePeriod(previousDay.AddHours(-24), previousDay));
                    break;
                case ReportDuration.TwentyFourHours:
                    dateTimePeriods.Add(new DateTimePeriod(now.AddHours(-24), now));
                    break;
                // This gives three windows: the last seven days, the seven days before that, and
                // the seven days that ended one month ago. AddMonths clamps to the last day of a
                // shorter month, so the third window can move by a day or more.
                case ReportDuration.SevenDaysCompare:
                    DateTime sevenDaysAgo = now.AddDays(-7);
                    DateTime oneMonthAgo = now.AddMonths(-1);
                    dateTimePeriods.Add(new DateTimePeriod(sevenDaysAgo, now));
                    dateTimePeriods.Add(new DateTimePeriod(sevenDaysAgo.AddDays(-7), sevenDaysAgo));
                    dateTimePeriods.Add(new DateTimePeriod(oneMonthAgo.AddDays(-7), oneMonthAgo));
                    break;
                case ReportDuration.SevenDays:
                    dateTimePeriods.Add(new DateTimePeriod(now.AddDays(-7), now));
                    break;
                // This gives three windows: the last 30 days, the 30 days before that, and the 30
                // days that ended one year ago.
                case ReportDuration.ThirtyDaysCompare:
                    DateTime thirtyDaysAgo = now.AddDays(-30);
                    DateTime oneYearAgo = now.AddYears(-1);
                    dateTimePeriods.Add(new DateTimePeriod(thirtyDaysAgo, now));
                    dateTimePeriods.Add(new DateTimePeriod(thirtyDaysAgo.AddDays(-30), thirtyDaysAgo));
                    dateTimePeriods.Add(new DateTimePeriod(oneYearAgo.AddDays(-30), oneYearAgo));
                    break;
                case ReportDuration.ThirtyDays:
                    dateTimePeriods.Add(new DateTimePeriod(now.AddDays(-30), now));
                    break;
                // This gives the last year and the year before it, with the second ending exactly
                // where the first starts.
                case ReportDuration.OneYearCompare:
                    DateTime aYearAgo = now.AddYears(-1);
                    dateTimePeriods.Add(new DateTimePeriod(aYearAgo, now));
                    dateTimePeriods.Add(new DateTimePeriod(aYearAgo.AddYears(-1), aYearAgo));
                    break;
                case ReportDuration.OneYear:
                    dateTimePeriods.Add(new DateTimePeriod(now.AddYears(-1), now));
                    break;
                // These values have no fixed window, so the list comes back empty rather than
                // null. Callers must accept a result with zero entries.
                case ReportDuration.Unknown:
                case ReportDuration.FromStart:
                case ReportDuration.GreenGlanceLastThreeHours:
                case ReportDuration.GreenGlanceLastTwentyFourHours:
                case ReportDuration.GreenGlanceLastSevenDays:
                case ReportDuration.GreenGlanceLastThirtyDays:
                case ReportDuration.GreenGlanceLastYear:
                case ReportDuration.GreenGlanceFromStart:
                    return dateTimePeriods;
                default:
                    // Any value not listed above lands here, including MidnightToMidnight,
                    // OneHour, LastTenDays and Custom, which only GetDateTimePeriod accepts.
                    throw new NotImplementedException(
                        string.Format(
                            "Report Duration {0} does not have an implementation in GetDateTimePeriods.",
                            reportDuration));
            }
            return dateTimePeriods;
        }

        /// <summary>
        /// Gets a date time period based on a existing start time of a <see cref="ReportDuration"/>.
        /// Only certain enumerations values are allowable for this function as it depends solely on the start
        /// time of the passed in datetime period.
        /// </summary>
        /// <param name="reportDuration">The report duration.</param>
        /// <param name="dateTimePeriod">The start time of the date time period.</param>
        /// <returns>A <see cref="DateTimePeriod"/>.</returns>
        public static DateTimePeriod GetDateTimePeriod(
            this ReportDuration reportDuration,
            DateTimePeriod dateTimePeriod)
        {
            // Only the start of the given period is used. Reading Value throws
            // InvalidOperationException when StartDateTime is null.
            DateTime? start = dateTimePeriod.StartDateTime;
            DateTime dt = start.Value;

            switch (reportDuration)
            {
                case ReportDuration.MidnightToMidnight:
                    // Removing the time of day moves the start back to midnight. For example,
                    // 14:35 becomes 00:00 to 00:00 of the next day.
                    dt = dt.Subtract(dt.TimeOfDay);
                    DateTime tomorrow = dt.AddDays(1);
                    return new DateTimePeriod(dt, tomorrow);
                case ReportDuration.OneHour:
                    // Minutes, seconds and milliseconds are removed to floor the start to the
                    // hour. For example, 14:35:20.500 gives 14:00 to 15:00.
                    dt = dt.Subtract(new TimeSpan(0, 0, dt.Minute, dt.Second, dt.Millisecond));
                    DateTime nextHour = dt.AddHours(1);
                    return new DateTimePeriod(dt, nextHour);
                case ReportDuration.LastTenDays:
                    // The end stays at the original start instant, and the start moves to midnight
                    // ten days before it. For example, 14:35 on day 20 gives 00:00 on day 10 to
                    // 14:35 on day 20.
                    DateTime endDt = dt;
                    dt = dt.Date.AddDays(-10);
                    return new DateTimePeriod(dt, endDt);
                case ReportDuration.Custom:
                    // The period passed in is returned as the same instance, not a copy.
                    return dateTimePeriod;
                // Unknown throws here, unlike in GetDateTimePeriods, where it returns an empty
                // list.
                case ReportDuration.Unknown:
                default:
                    throw new NotImplementedException(
                        string.Format(
                            "Report Duration {0} does not have an implementation in GetDateTimePeriods.",
                            reportDuration));
            }
        }

        #endregion HELPERS
    }
}
