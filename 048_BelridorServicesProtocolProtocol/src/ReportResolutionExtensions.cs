/*
 * Maps each ReportResolution to a fixed TimeSpan for one bucket. Calendar units use fixed day
 * counts: Monthly is 30, QuarterYearly is 90, HalfYearly is 180 and Yearly is 365 days. These
 * spans therefore do not follow real month lengths or leap years. Unknown gives a zero span, and
 * any value without a case throws NotImplementedException.
 */
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// Extensions methods for the <see cref="ReportResolution"/> enum.
    /// These extensions make it easier to get back a <see cref="TimeSpan"/>
    /// from the ReportResolution.
    /// </summary>
    public static class ReportResolutionExtensions
    {
        #region HELPERS

        public static TimeSpan GetTimeSpan(this ReportResolution reportResolution)
        {
            switch (reportResolution)
            {
                case ReportResolution.Daily:
                    // This TimeSpan constructor takes days first: (1, 0, 0, 0) is one day. The
                    // three-argument form used for Hourly is hours, minutes, seconds.
                    return new TimeSpan(1, 0, 0, 0);
                case ReportResolution.Hourly:
                    return new TimeSpan(1, 0, 0);
                case ReportResolution.Minute:
                    return new TimeSpan(0, 1, 0);
                case ReportResolution.Monthly:
                    return new TimeSpan(30, 0, 0, 0);
                case ReportResolution.QuarterDaily:
                    return new TimeSpan(6, 0, 0);
                case ReportResolution.QuarterHour:
                    return new TimeSpan(0, 15, 0);
                case ReportResolution.QuarterYearly:
                    return new TimeSpan(90, 0, 0, 0);
                case ReportResolution.Unknown:
                    // The default TimeSpan is zero ticks, the same as TimeSpan.Zero.
                    return new TimeSpan();
                case ReportResolution.Yearly:
                    return new TimeSpan(365, 0, 0, 0);
                case ReportResolution.Weekly:
                    return new TimeSpan(7, 0, 0, 0);
                case ReportResolution.HalfYearly:
                    return new TimeSpan(180, 0, 0, 0);
                // A value added to ReportResolution without a case here fails at runtime, not at
                // compile time.
                default:
                    throw new NotImplementedException(
                        string.Format(
                            "Report ReportResolution {0} does not have an implementation in GetTimeSpan.",
                            reportResolution));
            }
        }

        #endregion HELPERS
    }
}
