/*
 * Builds a localized warning when a processor's UTC clock and this PC's UTC clock differ by more
 * than 60 seconds, and returns an empty string when they do not. The one method takes the
 * direction labels and message templates from a shared I18N reader. It formats the gap as hours,
 * minutes and seconds into the caller's ref string and logs it. It then fills a short warning
 * template, chosen by whether the machine sets its time automatically.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Microsoft.Extensions.Logging;
    using System;

    /// <summary>
    /// Class to compare two times either procUTCTime with current UTC time and provide dynamic message based on time difference.
    /// </summary>
    [BelridorLogging]
    public static class TimeComparer
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Resolved once, when the class is first used, so the I18N manager must already be
        /// available at that point.
        /// </summary>
        private static readonly IBelridorI18NReaderInstance languageManager = VisualIdManager.GetManager().GetI18NManager();

        /// <summary>
        /// Gets a warning message when the Time of PC and DB PCD is not sync.
        /// </summary>
        /// <param name="procUTCTime">Processor UTC time.</param>
        /// <param name="timeDiffString">Time difference string to send back.</param>
        /// <returns>Empty string if Time is sync else some message.</returns>
        public static string GetTimeMismatchWarning(DateTime procUTCTime, ref string timeDiffString)
        {
            string returnString = string.Empty;

            // get the current UTC time
            DateTime currentUTCTime = DateTime.UtcNow;

            string timeAheadLabel = languageManager.GetString(I18NStringKey.TimeAheadLabel);
            string timeBehindLabel = languageManager.GetString(I18NStringKey.TimeBehindLabel);

            // The two values are compared by ticks with no regard to DateTimeKind, so procUTCTime
            // must already be UTC. Subtracting the earlier time from the later one keeps diff
            // non-negative.
            bool isProcTimeAhead = procUTCTime > currentUTCTime ? true : false;
            TimeSpan diff = isProcTimeAhead ? procUTCTime - currentUTCTime : currentUTCTime - procUTCTime;

            // Exactly 60 seconds still counts as in sync, and timeDiffString is written only in
            // this branch. Example: processor 10:00:00 and PC 10:01:30 give 90 seconds, behind,
            // formatted as 0, 1, 30. A gap of 1 day 2 h 5 min 3 s gives 26, 5, 3, because hours
            // use TotalHours while minutes and seconds are components.
            if (diff.TotalSeconds > 60)
            {
                DateTime localNow = TimeZoneInfo.ConvertTimeFromUtc(currentUTCTime, TimeZoneInfo.Local);
                string currentTimeInLocal = localNow.ToString("MMMM dd, yyyy hh:mm:ss tt ") + (TimeZoneInfo.Local.IsDaylightSavingTime(localNow) ? TimeZoneInfo.Local.DaylightName : TimeZoneInfo.Local.StandardName);
                var i18N = languageManager.GetString(I18NStringKey.TimeDifferenceMessage);

                // get the value formatted in hours minute seconds
                timeDiffString = string.Format(i18N, (int)diff.TotalHours, diff.Minutes, diff.Seconds);

                // log the time mismatch
                Log.LogInformation("Time on processors is {TimeDirection} by {TimeDifference} from the time of PC, but time difference should be less than 1 minute. Proc UTC Time: {ProcUtcTime}, PC UTC Time: {CurrentUtcTime}", isProcTimeAhead ? "ahead" : "behind", timeDiffString, procUTCTime, currentUTCTime);

                I18NStringKey key = (MachineData.IsSetTimeAutomaticallyOn() ? I18NStringKey.TimeMismatchWarningShortMessage : I18NStringKey.TimeMismatchWarningShortMessageAutomaticTimeControlOff);
                returnString = languageManager.GetString(key, currentTimeInLocal, isProcTimeAhead ? timeAheadLabel : timeBehindLabel, timeDiffString);
            }

            return returnString;
        }
    }
}
