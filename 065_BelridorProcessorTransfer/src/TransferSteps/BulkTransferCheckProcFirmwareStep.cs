/*
 * Checks each processor reported by the earlier connection-status step to decide whether it needs
 * a firmware upgrade before a bulk transfer. Execute reads that step's result and fails at once if
 * it failed or carried no processor list. It then groups the processors that need an upgrade under
 * an error key using AddErrorToList. The step passes only when no processor was flagged, and the
 * flagged groups are returned in a dynamic result object.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;

namespace Belridor.ProcessorTransfer.TransferSteps;

[BelridorLogging]
public class BulkTransferCheckProcFirmwareStep : IProcessorTransferStep
{
    private static ILogger<BulkTransferCheckProcFirmwareStep> Log => BelridorLogging<BulkTransferCheckProcFirmwareStep>.Log;

    public TransferStepType StepType => TransferStepType.UpgradeProcessorFirmware;

    public Task<TransferStepResult> Execute(ITransferRequest transferRequest, ITransferResult previousStepsResults)
    {
        ArgumentNullException.ThrowIfNull(previousStepsResults, nameof(previousStepsResults));
        TransferStepStatus status = TransferStepStatus.Failed;

        // The connection-status step's result must already be in the shared results, because this
        // step reads its outcome and processor data directly from it.
        var (result, processorInfo) = previousStepsResults.TransferStepResults[TransferStepType.CheckProcessorConnectionStatus];
        if (result == false || processorInfo is null || processorInfo.Processors == null){
            Log.LogError("Bulk Transfer| Step {StepType} Check processor is failed", StepType);
            // An early failure carries no additional results, unlike the failure at the end of the
            // method.
            return Task.FromResult(ProcTransferStepHelper.CreateStepResult(StepType, status, null));
        }
        var processorConnectivityErrors = new Dictionary<string, List<ProcessorDescription>>();
        dynamic processorInfoAdditionalResults = new System.Dynamic.ExpandoObject();
        foreach (ProcessorDto online in processorInfo.Processors)
        {
            // The short-circuit means DbSchemaRev is parsed only when a revision is present, and
            // uint.Parse throws if it is not numeric. For example, "7" against a schema version of
            // 8 is flagged.
            if (string.IsNullOrEmpty(online.ConfigStateRevision) ||
                uint.Parse(online.DbSchemaRev) < Singleton<SchemaVersionProvider>.Instance.SchemaVersion)
            {
                Log.LogWarning("Bulk Transfer| Step {StepType} Firmware upgrade is needed mac address {MacAdddress}", StepType, online.MacAdddress);
                AddErrorToList("ProcessorRequiresFirmwareUpdate", online, processorConnectivityErrors);
                continue;
            }
            // This is overwritten on every pass, so it ends up holding the revision of the last
            // processor that was not flagged.
            processorInfoAdditionalResults.ConfigStateRevs = online.ConfigStateRevision ;
        }

        // An empty processor list flags nothing, so the step succeeds.
        status = processorConnectivityErrors.Count == 0 ? TransferStepStatus.Succeeded : TransferStepStatus.Failed;
        processorInfoAdditionalResults.ProcessorConnectivityErrors = processorConnectivityErrors;

        Log.LogInformation("Bulk Transfer | Status of {StepType} is {Status}", StepType, status);
        return Task.FromResult(ProcTransferStepHelper.CreateStepResult(StepType, status, processorInfoAdditionalResults));
    }

    private void AddErrorToList(string errorType, ProcessorDto processorDto,
        Dictionary<string, List<ProcessorDescription>> errorResults)
    {
        var processor = new ProcessorDescription
        {
            MacAddress = processorDto.MacAdddress,
            ThingName = processorDto.Name
        };

        // The first processor for an error type creates that type's list, and later processors are
        // appended to it.
        if (errorResults.ContainsKey(errorType))
        {
            errorResults[errorType].Add(processor);
            return;
        }

        errorResults[errorType] = [processor];
    }
}
