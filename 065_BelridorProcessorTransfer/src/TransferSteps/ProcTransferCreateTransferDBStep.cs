/*
 * Writes the transfer database, through the injected traverser, for every processor system that
 * has an assigned activated (Verified) processor, then saves the project. The result details
 * always carry a user message. It is empty unless a BelridorTransferException supplied one, and the
 * details also hold any exception that was caught.
 */
using System.Dynamic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Microsoft.Extensions.Logging;

namespace Belridor.ProcessorTransfer.TransferSteps;

[BelridorLogging]
public class ProcTransferCreateTransferDBStep : IProcessorTransferStep
{
    private static ILogger<ProcTransferCreateTransferDBStep> Log => BelridorLogging<ProcTransferCreateTransferDBStep>.Log;

    /// <summary>
    /// Does the database writing for the given system ids and receives the request's cancellation
    /// token.
    /// </summary>
    private readonly IDataTraverser _dataTraverser;

    public ProcTransferCreateTransferDBStep(IDataTraverser dataTraverser)
    {
        _dataTraverser = dataTraverser;
    }

    public TransferStepType StepType => TransferStepType.CreateTransferDatabase;

    /// <summary>
    /// generates a processor transfer DB by retrieving system ids that are Processor Originated,
    /// after the generation it saves the project
    /// </summary>
    public Task<TransferStepResult> Execute(ITransferRequest transferRequest, ITransferResult previousStepsResults)
    {
        string userMessage = string.Empty;
        dynamic details = new ExpandoObject();
        TransferStepStatus status = TransferStepStatus.Failed;
        
        try
        {
            // The query is deferred, so it runs again each time Any, Traverse and Join enumerate
            // it below.
            IEnumerable<uint> systemIds = Project.Fetch()
                .AllProcessorSystems
                .Where(system => system.GetAssignedProcessors()
                    .Any(proc => proc.SerialNumberState == SerialNumberState.Verified))
                .Select(system => system.Id);

            // With no matching systems, nothing is written or saved and the step reports Failed.
            // For example, this happens when every processor has a different serial number state.
            if (systemIds.Any())
            {
                _dataTraverser.Traverse(systemIds, transferRequest.CancellationToken);
                Log.LogInformation("{StepType} | Sqlite generation completed for systemIds: {SystemIds}", StepType, string.Join(", ", systemIds));
                // The project is saved only after Traverse returns without throwing, so a failed
                // generation leaves the project unsaved.
                Project.SaveProject(false, true);
                status = TransferStepStatus.Succeeded;
            }
        }
        catch (BelridorTransferException ex)
        {
            details.Exception = ex;
            // Only this exception type supplies the user message; any other exception leaves it
            // empty.
            userMessage = ex.Message;
            Log.LogError(ex, "{StepType} | Exception while generating the Sqlite", StepType);
        }
        catch (Exception ex)
        {
            details.Exception = ex;
            Log.LogError(ex, "{StepType} | Exception while generating the Sqlite", StepType);
        }

        details.UserMessage = userMessage;
        Log.LogInformation("Status of {StepType} is {Status}", StepType, status);
        return Task.FromResult(ProcTransferStepHelper.CreateStepResult(StepType, status, details));
    }
}
