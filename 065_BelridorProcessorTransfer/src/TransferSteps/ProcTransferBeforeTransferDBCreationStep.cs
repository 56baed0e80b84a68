/*
 * Builds the network-formatting evaluator for the transfer request's status, initializes its
 * compiler processor, and passes the evaluator on to later steps through the result details. If
 * initialization throws, the evaluator is disposed and the details carry null along with the
 * exception.
 */
using System.Dynamic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Microsoft.Extensions.Logging;

namespace Belridor.ProcessorTransfer.TransferSteps;

[BelridorLogging]
public class ProcTransferBeforeTransferDBCreationStep : IProcessorTransferStep
{
    private static ILogger<ProcTransferBeforeTransferDBCreationStep> Log => BelridorLogging<ProcTransferBeforeTransferDBCreationStep>.Log;

    public TransferStepType StepType => TransferStepType.PrepareBeforeTransferDBCreation;

    public Task<TransferStepResult> Execute(ITransferRequest transferRequest, ITransferResult previousStepsResults)
    {
        ArgumentNullException.ThrowIfNull(transferRequest, nameof(transferRequest));

        dynamic details = new ExpandoObject();
        // Starts as Failed so that only a completed initialization sets it to Succeeded.
        TransferStepStatus status = TransferStepStatus.Failed;
        DomainObjectEvaluator? eval = new DomainObjectEvaluator(transferRequest.TransferStatus);
        try
        {
            eval.InitializeCompilerProcessor();
            status = TransferStepStatus.Succeeded;
        }
        catch (Exception ex)
        {
            details.Exception = ex;
            // Disposing and clearing the evaluator here means later steps receive null instead of
            // a half-initialized evaluator.
            eval.Dispose();
            eval = null;
            Log.LogError(ex);
        }

        details.DomainObjectEvaluator = eval;
        Log.LogInformation("Status of {StepType} is {Status}", StepType, status);
        return Task.FromResult(ProcTransferStepHelper.CreateStepResult(StepType, status, details));
    }
}
