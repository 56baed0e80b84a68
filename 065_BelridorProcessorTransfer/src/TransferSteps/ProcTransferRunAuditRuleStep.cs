/*
 * Runs the audit on the evaluator handed over in the PrepareBeforeTransferDBCreation step's result
 * data, then collects the messages of Warning-severity validation errors on the objects it flags.
 * The step succeeds only when that list is empty. When the list is not empty, or when an exception
 * is thrown, it disposes the evaluator and removes it from the earlier step's data. It then
 * returns the messages and any exception in its own result.
 */
using System.Dynamic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Microsoft.Extensions.Logging;


namespace Belridor.ProcessorTransfer.TransferSteps;

[BelridorLogging]
public class ProcTransferRunAuditRuleStep : IProcessorTransferStep
{
    public TransferStepType StepType => TransferStepType.RunAuditRules;

    private static ILogger<ProcTransferRunAuditRuleStep> Log => BelridorLogging<ProcTransferRunAuditRuleStep>.Log;

    public Task<TransferStepResult> Execute(ITransferRequest transferRequest,
        ITransferResult previousStepsResults)
    {
        var auditErrors = Array.Empty<string>();
        DomainObjectEvaluator? domainObjectEvaluator = null;
        dynamic data = new ExpandoObject();
        var status = TransferStepStatus.Failed;
        ArgumentNullException.ThrowIfNull(previousStepsResults);
        // Without a prepare result there is nothing to audit, so the step reports Failed with null
        // data.
        if (!previousStepsResults.TransferStepResults.ContainsKey(TransferStepType
                .PrepareBeforeTransferDBCreation))
            return Task.FromResult(ProcTransferStepHelper.CreateStepResult(StepType,
                status, null));

        previousStepsResults.TransferStepResults[TransferStepType
                .PrepareBeforeTransferDBCreation]
            .Deconstruct(out var stepSuccessful, out dynamic createDatabaseStepResultData);
        // An unsuccessful prepare step is treated like a missing evaluator, and the
        // null-conditional operator also covers null result data.
        if (!stepSuccessful ||
            createDatabaseStepResultData?.DomainObjectEvaluator == null)
        {
            Log.LogInformation("Domain Object evaluator is null at transfer step :{StepType}",
                StepType);
            return Task.FromResult(ProcTransferStepHelper.CreateStepResult(StepType,
                status, null));
        }

        try
        {
            domainObjectEvaluator = (DomainObjectEvaluator)createDatabaseStepResultData?.DomainObjectEvaluator;
            domainObjectEvaluator.Evaluate();
            // Only Warning-severity errors are gathered, so validation errors of any other
            // severity never make this step fail.
            var errorMessages = domainObjectEvaluator.DomainObjectsWithAuditErrors.SelectMany(pair =>
                pair.Key.ValidationState.GetValidationErrors()
                    .Where(validation =>
                        validation.Severity == BusinessRuleSeverity.Warning));
            if (errorMessages.Any()) auditErrors = errorMessages.Select(error => error.ErrorMessage).ToArray();
            status = auditErrors.Length == 0 ? TransferStepStatus.Succeeded : TransferStepStatus.Failed;
        }
        catch (Exception e)
        {
            // Status keeps its initial Failed value, and the exception goes back in the result
            // data.
            data.Exception = e;
            Log.LogError(e);
        }

        // Clearing the reference on the shared prepare-step data keeps later readers of that
        // result from reaching a disposed evaluator, while on success the evaluator is left in
        // place.
        if (status == TransferStepStatus.Failed)
        { 
            domainObjectEvaluator?.Dispose();
            createDatabaseStepResultData.DomainObjectEvaluator = null;
        }
        data.AuditErrorMessages = auditErrors;
        Log.LogInformation("Status of {StepType} is {Status}",
            StepType,
            status);
        return Task.FromResult(ProcTransferStepHelper.CreateStepResult(StepType,
            status,
            data));
    }
}
