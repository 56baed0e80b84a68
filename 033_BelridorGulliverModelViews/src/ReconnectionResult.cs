/*
 * Immutable record of one processor's reconnection: its id, how it ended, and the duration in
 * milliseconds that ReconnectToProcessor chose to report, used for the per-processor and summary
 * analytics events.
 */
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents the outcome of a single processor reconnection phase.
    /// </summary>
    public class ReconnectionResult
    {
        public uint ProcessorId { get; }
        public ReconnectionStatus Status { get; }
        public long DurationMs { get; }
        public bool IsSuccess => Status == ReconnectionStatus.Success;

        public ReconnectionResult(uint processorId, ReconnectionStatus status, long durationMs)
        {
            ProcessorId = processorId;
            Status = status;
            DurationMs = durationMs;
        }
    }
}
