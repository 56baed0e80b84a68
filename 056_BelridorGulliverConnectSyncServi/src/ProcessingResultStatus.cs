/*
 * RequestStatus separates a recoverable Error from a NonRecoverableError and has a Preserved
 * state; ProcessingResultStatus reduces an outcome to success or error.
 */
namespace Belridor.Gulliver.ConnectSyncService
{
    public enum RequestStatus
    {
        WaitingToProcess, // Default value
        Success,
        Cancelled,
        InProgress,
        Error,
        NonRecoverableError,
        Preserved,
    }

    public enum ProcessingResultStatus
    {
        Unknown, // Default value
        Success,
        Error
    }
}
