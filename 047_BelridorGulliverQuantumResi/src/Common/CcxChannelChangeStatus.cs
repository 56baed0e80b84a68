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
    }
}
