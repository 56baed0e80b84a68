/*
 * Holds the strings logged as event names and property keys for processor reconnection. Because
 * they are const, each value is copied into the code that uses it at compile time, so a changed
 * string takes effect only where that code is rebuilt. The exact text, including spaces and case,
 * is what appears in recorded events.
 */
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Event names and event-property names for reconnection analytics.
    /// </summary>
    internal static class ReconnectionAnalyticsConstants
    {
        // Event names
        public const string Event_ReconnectionStarted  = "Transfer | Reconnection Started";
        public const string Event_ReconnectionEnded    = "Transfer | Reconnection Ended";
        public const string Event_ReconnectionSummary  = "Transfer | Reconnection Summary";
        
        // Event property names
        public const string EventProperty_ProcessorID          = "Processor Id";
        public const string EventProperty_ConnectionType       = "Connection Type";
        public const string EventProperty_ReconnectionStatus   = "Reconnection Status";
        public const string EventProperty_ReconnectionDurationMs = "Reconnection Duration Ms";
        /// <summary>
        /// The succeeded, timed-out and canceled counts line up with the three ReconnectionStatus
        /// members.
        /// </summary>
        public const string EventProperty_ReconnectionSucceededCount = "Processors Succeeded Count";
        public const string EventProperty_ReconnectionTimedOutCount  = "Processors Timed Out Count";
        public const string EventProperty_ReconnectionCanceledCount  = "Processors Canceled Count";
        public const string EventProperty_ReconnectionWallClockDurationMs = "Wall Clock Reconnection Duration Ms";
        public const string EventProperty_ReconnectionMaxDurationMs = "Max Reconnection Duration Ms";
        public const string EventProperty_ReconnectionAvgDurationMs = "Avg Reconnection Duration Ms";
        public const string EventProperty_ReconnectionMedianDurationMs = "Median Reconnection Duration Ms";
        public const string EventProperty_TransferOutcome      = "Transfer Outcome";
    }
}
