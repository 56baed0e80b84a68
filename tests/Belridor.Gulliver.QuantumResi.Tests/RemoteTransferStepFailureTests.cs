/*
 * Checks how a remote transfer's result becomes a session outcome and an error list, with each
 * failed step mapped to an error type. The test fills the result's step table through the Failed
 * helper, asks for the outcome once, then checks the error types in order and the messages carried
 * from two steps' data.
 */
using System.Dynamic;
using Belridor.ProcessorTransfer;
using Belridor.ProcessorTransfer.TransferSteps;
using Belridor.Gulliver.QuantumResi.Transfer;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// The remote transfer (-rt) lists a failed 065 step under the error its own step type and data give.
/// </summary>
public class RemoteTransferStepFailureTests
{
    /// <summary>
    /// Each step's data is an ExpandoObject; fill sets members such as AuditErrorMessages or
    /// UserMessage before CreateStepResult receives the data.
    /// </summary>
    private static TransferStepResult Failed(TransferStepType stepType, Action<dynamic> fill = null)
    {
        dynamic data = new ExpandoObject();
        fill?.Invoke(data);
        return ProcTransferStepHelper.CreateStepResult(stepType, TransferStepStatus.Failed, data);
    }

    [Fact]
    public void EachFailedStepIsListedUnderItsOwnError()
    {
        var transferResult = new TransferResult();
        transferResult.TransferStepResults[TransferStepType.CheckProcessorActivationStatus] = Failed(TransferStepType.CheckProcessorActivationStatus);
        transferResult.TransferStepResults[TransferStepType.SyncProcessorTweak] = Failed(TransferStepType.SyncProcessorTweak);
        transferResult.TransferStepResults[TransferStepType.RunAuditRules] = Failed(TransferStepType.RunAuditRules, data => data.AuditErrorMessages = new[] { "Zone 1 has no loads" });
        transferResult.TransferStepResults[TransferStepType.CreateTransferDatabase] = Failed(TransferStepType.CreateTransferDatabase, data => data.UserMessage = "Sqlite generation failed");

        var (success, errors) = RemoteTransferViaBackgroundService.GetSystemSessionResultFromTransferResult(transferResult);

        Assert.False(success);
        // Audit-rule failures and database-creation failures share the DbGenerationError type and
        // differ only in their details.
        Assert.Equal(new[] { "NoProcessorFoundForSystem", "UnsynchronizedEdits", "DbGenerationError", "DbGenerationError" }, errors.Select(error => error.ErrorType));
        // Skip(2) leaves the two DbGenerationError entries; each holds a single detail whose
        // UserMessage is the audit message or the step's UserMessage.
        Assert.Equal(new[] { "Zone 1 has no loads", "Sqlite generation failed" },
            errors.Skip(2).Select(error => ((Belridor.Gulliver.TelsaTra.DbGenerationErrorDetails)error.ErrorDetails).Errors.Single().UserMessage));
    }
}
