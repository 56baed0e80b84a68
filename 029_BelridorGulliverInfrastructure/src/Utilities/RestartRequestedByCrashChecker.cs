/*
 * Decides whether Windows has restarted since the application last recorded a crash, using a
 * timestamp file in the application's temp directory and the System event log. RecordCrashDateTime
 * writes the current UTC time to that file. IsSystemRebootedAfterCrash reads the time back and
 * searches the System log for boot, shutdown and power events newer than it.
 * DeleteCrashDetailsRecord removes the file so later checks return false. File and event-log
 * failures are logged and swallowed.
 */
#region Using Directives

using System;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
#endregion Using Directives

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    [BelridorLogging]
    public static class RestartRequestedByCrashChecker
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region Private Fields

        /// <summary>
        /// Stays at default until an event is found; once set, SetLatestBootDateTimeForSystemEvents
        /// skips its queries and the property keeps returning true for the rest of the process,
        /// whatever crash time the file holds.
        /// </summary>
        private static DateTime currentSystemBootDateTime;

        #endregion Private Fields

        #region Public Fields and Properties

        public static readonly string CrashDetailsFilePath = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationTempDirectory, "RestartRequestedByCrashDetails");

        public static bool IsSystemRebootedAfterCrash
        {
            get
            {
                bool isSystemReboot = false;

                // A missing file, or text that does not parse as a date, gives false without
                // touching the event log.
                if (File.Exists(RestartRequestedByCrashChecker.CrashDetailsFilePath) && DateTime.TryParse(File.ReadAllText(RestartRequestedByCrashChecker.CrashDetailsFilePath), out DateTime crashDateTime))
                {
                    try
                    {
                        SetLatestBootDateTimeForSystemEvents(crashDateTime);

                        // True only when at least one queried event was created after the recorded
                        // crash time.
                        isSystemReboot = currentSystemBootDateTime != default;
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "Error while fetching boot date-time from Event Logs");
                        isSystemReboot = false;
                    }
                }

                return isSystemReboot;
            }
        }

        #endregion Public Fields and Properties

        #region Public Methods

        public static void RecordCrashDateTime()
        {
            try
            {
                Directory.CreateDirectory(GulliverCoreConfiguration.Instance.ApplicationTempDirectory);
                // The "O" round-trip format keeps the UTC marker, so the later parse yields the
                // same instant, which ToUniversalTime turns back into UTC for the query.
                File.WriteAllText(RestartRequestedByCrashChecker.CrashDetailsFilePath, DateTime.UtcNow.ToString("O"));
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error while writing crash date-time to {CrashDetailsFilePath}", RestartRequestedByCrashChecker.CrashDetailsFilePath);
            }
        }

        public static void DeleteCrashDetailsRecord()
        {
            try
            {
                if (File.Exists(RestartRequestedByCrashChecker.CrashDetailsFilePath))
                {
                    File.Delete(RestartRequestedByCrashChecker.CrashDetailsFilePath);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Error while deleting file {CrashDetailsFilePath}", RestartRequestedByCrashChecker.CrashDetailsFilePath);
            }
        }

        #endregion Public Methods

        #region Private Methods

        private static void SetLatestBootDateTimeForSystemEvents(DateTime searchAfterDateTime)
        {
            if (currentSystemBootDateTime == default)
            {
                // Builds the time filter shared by all three queries; event SystemTime values are
                // UTC, hence the conversion.
                string timeQuery = $"@SystemTime>'{searchAfterDateTime.ToUniversalTime():O}'";
                string[] queries =
                [
                    // Query for system boot events
                    $"*[System[((Provider[@Name='Microsoft-Windows-Kernel-Power'] and EventID=41) or (Provider[@Name='User32'] and EventID=1074) or (Provider[@Name='EventLog'] and (EventID=6005 or EventID=6008))) and TimeCreated[{timeQuery}]]]",
                    $"*[System[Provider[@Name='Microsoft-Windows-Winlogon'] and (EventID=7001 or EventID=7002) and TimeCreated[{timeQuery}]]]",
                    // Query for Power-Troubleshooter event
                    $"*[System[Provider[@Name='Microsoft-Windows-Power-Troubleshooter'] and EventID=1 and TimeCreated[{timeQuery}]]]"
                ];
                foreach (var queryText in queries)
                {
                    using (EventLogReader reader = new EventLogReader(new EventLogQuery("System", PathType.LogName, queryText)))
                    {
                        EventRecord queryEvent = reader.ReadEvent();
                        // Reads every match rather than just the first, keeping the newest
                        // TimeCreated across all queries; events without a creation time are
                        // ignored.
                        while (queryEvent != null)
                        {
                            if (queryEvent.TimeCreated != null)
                            {
                                if (currentSystemBootDateTime < queryEvent.TimeCreated)
                                {
                                    currentSystemBootDateTime = queryEvent.TimeCreated.Value;
                                }
                            }

                            queryEvent = reader.ReadEvent();
                        }
                    }
                }
            }
        }

        #endregion Private Methods
    }
}
