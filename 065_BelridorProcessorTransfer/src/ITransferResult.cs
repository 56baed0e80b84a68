/*
 * Step results keyed by step type, plus an overall success flag.
 */
namespace Belridor.ProcessorTransfer;

public interface ITransferResult
{
    IDictionary<TransferStepType, TransferStepResult> TransferStepResults { get; set; }
    bool Success { get; }
}
