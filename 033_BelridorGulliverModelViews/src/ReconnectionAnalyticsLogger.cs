/*
 * Sends reconnection analytics events through the app-monitoring utility. Each send is wrapped in
 * try/catch, so an analytics failure is logged as a warning and never reaches the transfer code.
 * Per-processor "Ended" events come from ReconnectToProcessor as each reconnection finishes. The
 * summary is built from the results collected by SystemTransferManager.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public static partial class ReconnectionAnalyticsLogger
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        public static void LogReconnectionStarted(uint processorId, CommunicationClientType communicationClientType)
        {
            try
            {
                
                var properties = new Dictionary<string, string>
                {
                    ["Processor Id"] = processorId.ToString(),
                    ["Connection Type"] = ReconnectionAnalyticsHelper.GetConnectionTypeString(communicationClientType),
                };

                DaldeVoUtilities.LogAppCenterEvent("Transfer | Reconnection Started", properties);
            }
            catch (Exception exception)
            {
                LoggerExtensions.LogWarning(Log, exception, "Exception occurred while logging {EventName} event", "Transfer | Reconnection Started");
            }
        }

        public static void LogReconnectionEnded(ReconnectionResult result, CommunicationClientType communicationClientType)
        {
            try
            {
                var properties = ReconnectionAnalyticsHelper.GetReconnectionEndedProperties(result);
                // Adds the connection type to the helper's dictionary, so the Ended event carries
                // processor id, status, duration and connection type.
                properties["Connection Type"] = ReconnectionAnalyticsHelper.GetConnectionTypeString(communicationClientType);

                DaldeVoUtilities.LogAppCenterEvent("Transfer | Reconnection Ended", properties);
            }
            catch (Exception exception)
            {
                LoggerExtensions.LogWarning(Log, exception, "Exception occurred while logging {EventName} event", "Transfer | Reconnection Ended");
            }
        }

        public static void LogReconnectionSummary(IEnumerable<ReconnectionResult> results, TransferOutcome transferOutcome)
        {
            try
            {
                var properties = ReconnectionAnalyticsHelper.GetReconnectionSummaryProperties(results, transferOutcome);

                DaldeVoUtilities.LogAppCenterEvent("Transfer | Reconnection Summary", properties);
            }
            catch (Exception exception)
            {
                LoggerExtensions.LogWarning(Log, exception, "Exception occurred while logging {EventName} event", "Transfer | Reconnection Summary");
            }
        }

        /// <summary>
        /// Sends only the summary; the per-processor Ended events were already sent as each
        /// reconnection finished.
        /// </summary>
        public static void LogAllReconnectionAnalytics(
            SystemTransferManager systemTransferManager,
            TransferOutcome transferOutcome)
        {
            LogReconnectionSummary(systemTransferManager.ReconnectionResults, transferOutcome);
        }
    }
}
