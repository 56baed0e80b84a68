/*
 * Extends ReportTimePeriod with a relative-or-fixed test, a localized display string and
 * conversion to a DatePeriod. Rolling periods subtract a fixed span from the reference time, while
 * calendar periods start at midnight on the first day of the day, week, month or year. Every
 * period ends at the reference time.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.ReportingFramework
{
    public static class ReportTimePeriodExtensions
    {
        /// <summary>
        /// Unknown, Custom and SinceInstallation are fixed; every other value, including one not
        /// defined in the enum, counts as relative.
        /// </summary>
        public static bool IsRelative(this ReportTimePeriod timePeriod)
        {
            switch (timePeriod)
            {
                case ReportTimePeriod.Unknown:
                case ReportTimePeriod.Custom:
                case ReportTimePeriod.SinceInstallation:
                    return false;
            }
            return true;
        }

        public static string ViewString(this ReportTimePeriod timePeriod)
        {
            return BelridorEnum.GetValueString(timePeriod, typeof(I18NInformationAttribute), null);
        }

        /// <summary>
        /// Returns a Date Period, relative to <see cref="DateTime.Now"/>.
        /// </summary>
        public static DatePeriod GetDateTimePeriod(this ReportTimePeriod timePeriod)
        {
            // Uses local time.
            return GetDateTimePeriod(timePeriod, DateTime.Now);
        }

        /// <summary>
        /// Returns a Date Period, relative to the <paramref name="relativeTo"/> value.
        /// </summary>
        public static DatePeriod GetDateTimePeriod(this ReportTimePeriod timePeriod, DateTime relativeTo)
        {
            // Every start here is at or before relativeTo, so NewPeriod's check passes.
            switch (timePeriod)
            {
                // A reference time of 10:30 gives 09:30 to 10:30.
                case ReportTimePeriod.LastHour:
                    return DatePeriod.NewPeriod
                        (relativeTo.Subtract(new TimeSpan(1, 0, 0)), relativeTo);

                case ReportTimePeriod.Last24Hours:
                    return DatePeriod.NewPeriod
                        (relativeTo.Subtract(new TimeSpan(1, 0, 0, 0)), relativeTo);

                case ReportTimePeriod.Last7Days:
                    return DatePeriod.NewPeriod
                        (relativeTo.Subtract(new TimeSpan(7, 0, 0, 0)), relativeTo);

                case ReportTimePeriod.Last30Days:
                    return DatePeriod.NewPeriod
                        (relativeTo.Subtract(new TimeSpan(30, 0, 0, 0)), relativeTo);

                // Starts built this way have DateTimeKind.Unspecified, while the end keeps
                // relativeTo's Kind.
                case ReportTimePeriod.Today:
                    return DatePeriod.NewPeriod
                        (new DateTime(relativeTo.Year, relativeTo.Month, relativeTo.Day, 0, 0, 0), relativeTo);

                // A Wednesday at 15:00 has DayOfWeek 3, so the period starts on the preceding
                // Sunday at 00:00.
                case ReportTimePeriod.ThisWeek:
                    // In DateTime.DayOfWeek Sunday is 0 through Saturday is 6
                    // so calc back to previous Sunday.
                    int daysToSubtract = (int)relativeTo.DayOfWeek - 0;
                    if (daysToSubtract < 0) daysToSubtract += 7;
                    var weekStart = relativeTo.Subtract(new TimeSpan(daysToSubtract, 0, 0, 0));
                    return DatePeriod.NewPeriod
                        (new DateTime(weekStart.Year, weekStart.Month, weekStart.Day, 0, 0, 0), relativeTo);

                case ReportTimePeriod.ThisMonth:
                    return DatePeriod.NewPeriod
                        (new DateTime(relativeTo.Year, relativeTo.Month, 1, 0, 0, 0), relativeTo);

                case ReportTimePeriod.ThisYear:
                    return DatePeriod.NewPeriod
                        (new DateTime(relativeTo.Year, 1, 1, 0, 0, 0), relativeTo);

                // This period needs explicit dates, which this method cannot supply.
                case ReportTimePeriod.SinceInstallation:
                    throw new NotSupportedException("This use is restricted, please use the correct report request constructor. In this case, use the constructor in which start date and end date is there.");

                case ReportTimePeriod.Custom:
                    throw new NotSupportedException();

                // Also reached by None.
                default:
                    throw new ArgumentException();
            }
        }
    }
}
