/*
 * Succeeds only when at least one processor system in the current project has an assigned
 * processor whose serial number state is Verified (the processor is activated), and fails otherwise.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.ProcessorTransfer.TransferSteps;

[BelridorLogging]
public class ProcTransferCheckActivatedProcessorStep : IProcessorTransferStep
{
    private static ILogger<ProcTransferCheckActivatedProcessorStep> Log => BelridorLogging<ProcTransferCheckActivatedProcessorStep>.Log;

    public TransferStepType StepType => TransferStepType.CheckProcessorActivationStatus;

    public Task<TransferStepResult> Execute(ITransferRequest transferRequest, ITransferResult previousStepsResults)
    {
        TransferStepStatus status = Project.Fetch().AllProcessorSystems.Any(system => system.GetAssignedProcessors().Any(proc => proc.SerialNumberState == SerialNumberState.Verified)) ? TransferStepStatus.Succeeded : TransferStepStatus.Failed;
        // No details are attached, so a failed result carries no exception or user message.
        TransferStepResult result = ProcTransferStepHelper.CreateStepResult(StepType, status, null);
        Log.LogInformation("Status of {StepType} is {Status}", StepType, status);
        return Task.FromResult(result);
    }
}
