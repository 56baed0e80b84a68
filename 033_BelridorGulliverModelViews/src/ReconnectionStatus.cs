/*
 * Holds only ReconnectionStatus. Success is 0, so an unset value reads as Success.
 */
namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Whether ProcessorModelView was part of a reconnection operation that succeeded,
    /// timed out, or was cancelled.
    /// </summary>
    public enum ReconnectionStatus
    {
        Success = 0,
        Timeout = 1,
        Canceled = 2,
    }
}
