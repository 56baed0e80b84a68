/*
 * Written here (not in the first commit): the usage events of the activate-processors screen, written
 * from ActivateProcessorsRightViewModel. Each operation is timed from StartTimer; its event goes to
 * the analytics service through DaldeVoUtilities with the processor's connection status, the time
 * taken, its result and the type of the exception that ended it, if any.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Each public method builds its own property dictionary and passes it to LogEvent, which adds
    /// the shared keys, so a caller key with the same name as a shared key is overwritten.
    /// </summary>
    public class ActivateProcessorEventLogger
    {
        /// <summary>
        /// The stopwatch is already running when returned; the caller passes it back to one of the
        /// Log methods, which stops it.
        /// </summary>
        public Stopwatch StartTimer() => Stopwatch.StartNew();

        public void LogActivateProcessorEvent(ProcessorModelView processor, Stopwatch timer, Exception exception = null)
        {
            LogEvent("Activate Processor", processor, timer, exception, new Dictionary<string, string>());
        }

        /// <summary>
        /// The previous status comes in as an argument because the deactivation continuation sets
        /// ConnectionStatus to None before logging.
        /// </summary>
        public void LogDeactivateProcessorEvent(ProcessorModelView processor, Stopwatch timer, ProcessorConnectionStatus oldConnectionStatus, Exception exception = null)
        {
            LogEvent("Deactivate Processor", processor, timer, exception, new Dictionary<string, string>
            {
                { "Previous Connection Status", oldConnectionStatus.ToString() },
            });
        }

        public void LogUploadConfigurationEvent(ProcessorModelView processor, Stopwatch timer, ProcessorApplySettingStatus settingStatuses, bool securitySettingsApplied, Exception exception)
        {
            var properties = new Dictionary<string, string>
            {
                { "Security Settings Applied", securitySettingsApplied.ToString() },
            };
            // A null status object or a null dictionary adds no per-setting keys.
            if (settingStatuses?.SettingStatuses != null)
            {
                foreach (var settingStatus in settingStatuses.SettingStatuses)
                {
                    // The indexer is used instead of Add, so a setting key that matches an
                    // existing key replaces that key's value.
                    properties[settingStatus.Key] = settingStatus.Value.ToString();
                }
            }

            LogEvent("Upload Processor Configuration", processor, timer, exception, properties);
        }

        public void LogApplyProcSettingsEvent(ProcessorModelView processor, Stopwatch timer, bool isAppliedUpdatedSettings, IEnumerable<string> failedProcSettings, ProcessorStatus processorStatus)
        {
            // No exception is passed, so this event always reports Succeeded as True.
            LogEvent("Apply Processor Settings", processor, timer, null, new Dictionary<string, string>
            {
                { "Settings Applied", isAppliedUpdatedSettings.ToString() },
                { "Failed Settings", string.Join(",", failedProcSettings ?? Array.Empty<string>()) },
                { "Processor Status", processorStatus.ToString() },
            });
        }

        private static void LogEvent(string eventName, ProcessorModelView processor, Stopwatch timer, Exception exception, IDictionary<string, string> properties)
        {
            // The timer is stopped before its time is read, which fixes the duration; a null timer
            // gives a duration of 0.
            timer?.Stop();
            properties["Connection Status"] = processor?.ConnectionStatus.ToString() ?? string.Empty;
            properties["Duration (ms)"] = (timer?.ElapsedMilliseconds ?? 0).ToString(CultureInfo.InvariantCulture);
            properties["Succeeded"] = (exception == null).ToString();
            if (exception != null)
            {
                // Only the short type name is recorded, not the message or the stack trace.
                properties["Exception"] = exception.GetType().Name;
            }

            DaldeVoUtilities.LogAppCenterEvent(eventName, properties);
        }
    }
}
