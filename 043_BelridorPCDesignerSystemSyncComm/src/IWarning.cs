/*
 * A warning found during a run that can write itself to the log.
 */
namespace Belridor.PCDesigner.SystemSyncCommon
{
    public interface IWarning
    {
        void LogWarning();
    }
}
