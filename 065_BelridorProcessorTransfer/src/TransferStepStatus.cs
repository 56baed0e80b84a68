/*
 * Outcome of one step; NotStarted is the default value because it is first.
 */
namespace Belridor.ProcessorTransfer;

public enum TransferStepStatus
{
    NotStarted,
    Failed,
    Succeeded
}
