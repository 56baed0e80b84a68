/*
 * Turns ReconnectionResult values into string dictionaries of analytics properties: one for a
 * single processor's reconnection, and a summary with counts per status and duration statistics.
 * Every value is a string. Average and median use one decimal place in invariant culture, so the
 * text does not change with the user's locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Belridor.Services.Core.LAPFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Helper class for generating reconnection analytics data.
    /// </summary>
    internal static class ReconnectionAnalyticsHelper
    {
        /// <summary>
        /// Gets the properties for a ReconnectionEnded event.
        /// </summary>
        public static Dictionary<string, string> GetReconnectionEndedProperties(ReconnectionResult result)
        {
            // The logger adds a "Connection Type" entry to this dictionary before sending it.
            return new Dictionary<string, string>
            {
                ["Processor Id"] = result.ProcessorId.ToString(),
                ["Reconnection Status"] = result.Status.ToString(),
                ["Reconnection Duration Ms"] = result.DurationMs.ToString()
            };
        }

        /// <summary>
        /// Gets the properties for a ReconnectionSummary event.
        /// </summary>
        public static Dictionary<string, string> GetReconnectionSummaryProperties(
            IEnumerable<ReconnectionResult> results, 
            TransferOutcome transferOutcome)
        {
            // Materialized once because the results are enumerated several times below.
            var resultsList = results.ToList();
            
            int processorsSucceededCount = resultsList.Count(r => r.Status == ReconnectionStatus.Success);
            int processorsTimedOutCount = resultsList.Count(r => r.Status == ReconnectionStatus.Timeout);
            int processorsCanceledCount = resultsList.Count(r => r.Status == ReconnectionStatus.Canceled);
            // Both the wall-clock and the max entries take the largest single duration. Example:
            // durations 100, 300 and 200 give 300 for both, an average of 200.0 and a median of
            // 200.0.
            long wallClockDurationMs = resultsList.Count > 0 ? resultsList.Max(r => r.DurationMs) : 0;
            long maxDurationMs = wallClockDurationMs;
            // The Count guard is needed because Average throws on an empty sequence; with no
            // results every duration entry is zero.
            double avgDurationMs = resultsList.Count > 0 ? resultsList.Average(r => r.DurationMs) : 0;
            double medianDurationMs = CalculateMedian(resultsList.Select(r => r.DurationMs).ToList());

            return new Dictionary<string, string>
            {
                ["Transfer Outcome"] = transferOutcome.ToString(),
                ["Processors Succeeded Count"] = processorsSucceededCount.ToString(),
                ["Processors Timed Out Count"] = processorsTimedOutCount.ToString(),
                ["Processors Canceled Count"] = processorsCanceledCount.ToString(),
                ["Wall Clock Reconnection Duration Ms"] = wallClockDurationMs.ToString(),
                ["Max Reconnection Duration Ms"] = maxDurationMs.ToString(),
                ["Avg Reconnection Duration Ms"] = avgDurationMs.ToString("F1", CultureInfo.InvariantCulture),
                ["Median Reconnection Duration Ms"] = medianDurationMs.ToString("F1", CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Calculates the median of a list of values.
        /// </summary>
        private static double CalculateMedian(List<long> values)
        {
            if (values.Count == 0)
            {
                return 0;
            }

            // Example with an even count: 400, 100, 300 and 200 sort to 100, 200, 300, 400, and
            // with middle 2 the median is (200 + 300) / 2.0 = 250.
            var sorted = values.OrderBy(v => v).ToList();
            int count = sorted.Count;
            int middle = count / 2;

            if (count % 2 == 0)
            {
                // Even number of elements - average the two middle values
                return (sorted[middle - 1] + sorted[middle]) / 2.0;
            }
            else
            {
                // Odd number of elements - return the middle value
                return sorted[middle];
            }
        }

        /// <summary>
        /// Gets the connection type as a string.
        /// </summary>
        public static string GetConnectionTypeString(CommunicationClientType clientType)
        {
            // The two known client types get readable labels; any other value falls back to its
            // enum name.
            return clientType switch
            {
                CommunicationClientType.MQTTCommunicationClient => "Remote - MQTT",
                CommunicationClientType.LeapCommunicationClient => "Local - TLS",
                _ => clientType.ToString()
            };
        }
    }
}
