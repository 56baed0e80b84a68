/*
 * Outcome of one transfer task; Unknown is the zero default, followed by in progress, succeeded
 * and failed.
 */
namespace Belridor.Gulliver.QuantumResi.Transfer
{
    public enum TransferTaskStatus
    {
        Unknown,
        InProgress,
        Succeeded,
        Failed
    }
}
