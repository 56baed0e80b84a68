/*
 * Result of a CCX channel change; Success is the zero default.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum CcxChannelChangeStatus
    {
        Success = 0,
        ProcessNotStarted = 1,
        Failure = 2,
        // members named by 047, written here; numbers not in the first commit
        ProcessorNotCommissioned = 3
    }
}
