/*
 * Contract for one step. Execute receives the request and the results gathered so far, and
 * StepType is the key for this step's result.
 */
namespace Belridor.ProcessorTransfer;

public interface IProcessorTransferStep
{
    /// <summary>
    /// The transfer step type
    /// </summary>
    TransferStepType StepType { get; }

    /// <summary>
    /// Executes the step
    /// </summary>
    /// <param name="transferRequest"></param>
    /// <param name="previousStepsResults"></param>
    /// <returns></returns>
    Task<TransferStepResult> Execute(ITransferRequest transferRequest, ITransferResult previousStepsResults);
}
