/*
 * Lifecycle states of a request processor, from not started, through running, to completed or
 * canceled.
 */
namespace Belridor.Gulliver.ConnectSyncService
{
    public enum RequestProcessorStatus
    {
        NotStarted,
        Running,
        Completed,
        Canceled,
    }
}
