/*
 * Applies post-activation security settings in two stages: first the loob key with the master
 * device list, then WSS. It works either for a whole processor system, through its first activated
 * processor, or for a single processor. Each stage fetches its step from ActivationStepContainer,
 * runs it only if CanExecute accepts the processor, and turns the returned ProcessorSecurityStatus
 * into a PipelineResult through GetResult, where Ignore means success. The public entry points run
 * both stages on a background task, merge the two results by a priority rule, turn cancellation
 * and errors into an unsuccessful result, and log any fault that still escapes the task.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Microsoft.Extensions.Logging.LoggerExtensions;
using static Belridor.Gulliver.CoreInfrastructure.Logging.LoggingExtensions;

namespace Belridor.Gulliver.QuantumResi.Activate;

[BelridorLogging]
public class ApplySecuitySettingsPipeline
{
    public Task<PipelineResult> ApplySecuritySettings ( ProcessorSystemModelView processorSystemModelView, CancellationTokenSource cancellationTokenSource ) {
        // If the token handed to Task.Run is already canceled, the task ends canceled without
        // running either stage, and the OnlyOnFaulted continuation does not log that.
        var task = Task.Run(async () => await ApplySecuritySettingsInternal(processorSystemModelView, cancellationTokenSource),UtilityFunctions.GetCancellationToken(cancellationTokenSource));
        task.ContinueWith(t => Log.LogError(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        return task;
    }

    private async Task<PipelineResult> ApplySecuritySettingsInternal ( ProcessorSystemModelView processorSystemModelView, CancellationTokenSource cancellationTokenSource ) {
        var result = new PipelineResult();
        try {
            // A failed loob-key stage does not stop the pipeline; WSS is still attempted and the
            // failure is only logged.
            result = await ApplyLoobKeyAndMasterDeviceListSecuritySettingOnProcessorSystem(processorSystemModelView, cancellationTokenSource);
            if (!result.IsSuccessful) {
                Log.LogInformation("ApplyLoobKeyAndMasterDeviceList failed with ProcessorSecurityStatus - {ProcessorSecurityStatus}", result.ProcessorSecurityStatus);
            }

            // Processors needing reactivation are captured before the WSS stage and have that
            // status written back afterwards, so they end with ReactivationRequired whatever
            // status the WSS stage sets on them.
            var reactivationRequiringProcs = processorSystemModelView.ProcessorModelViewCollection
                                                                     .Where(proc => proc.SecurityStatus == ProcessorSecurityStatus.ReactivationRequired)
                                                                     .ToList();

            var WssResult = await UpdateWssStatusOnProcessorSystem(processorSystemModelView, cancellationTokenSource);
            // Checked after the WSS stage, so a cancel during it ends in the catch below with
            // IsSuccessful false instead of reporting the WSS result.
            cancellationTokenSource.Token.ThrowIfCancellationRequested();
            // A failed loob-key result is kept; only a successful one is replaced by the WSS
            // result. Example: loob key Failed and WSS Ignore give Failed, while loob key Ignore
            // and WSS Failed give Failed.
            if (result.IsSuccessful) {
                result = WssResult;
            }

            reactivationRequiringProcs.ForEach(proc => proc.UpdateProcessorSecurityStatus(ProcessorSecurityStatus.ReactivationRequired));

        } catch ( OperationCanceledException ) {
            // result still holds the last stage result assigned, or the default PipelineResult if
            // none was, so its security status is kept while success is cleared.
            result.IsSuccessful = false;
        } catch ( Exception ex ) {
            result.IsSuccessful = false;
            Log.LogError(ex);
        }

        return result;
    }

    public async Task<PipelineResult> ApplyLoobKeyAndMasterDeviceListSecuritySettingOnProcessorSystem ( ProcessorSystemModelView processorSystemModelView,
                                                                                                       CancellationTokenSource cancellationTokenSource ) {
        var result = ProcessorSecurityStatus.Ignore;
        // Only the first activated processor is handed to the step, which acts for the whole
        // system. With none activated, the status stays Ignore and the result counts as success.
        var activatedProcessor = processorSystemModelView.ProcessorModelViewCollection.FirstOrDefault(proc => proc.IsActivated);
        if (activatedProcessor != null) {
            var step = ActivationStepContainer.GetProcessorSystemLoobKeyAndDeviceMasterListStep();
            cancellationTokenSource.Token.ThrowIfCancellationRequested();
            if (step.CanExecute(activatedProcessor)) {
                result = await UtilityFunctions.RunAsync(step.Execute(activatedProcessor, cancellationTokenSource));
            }
        } else {
            Log.LogInformation("No activated processor found to apply LoobKey and master device list");
        }
        // Checked again after the step, so a cancel while it ran reaches the caller as
        // OperationCanceledException rather than as a result.
        cancellationTokenSource.Token.ThrowIfCancellationRequested();
        return GetResult(result);
    }

    private async Task<PipelineResult> UpdateWssStatusOnProcessorSystem ( ProcessorSystemModelView processorSystemModelView, CancellationTokenSource cancellationTokenSource ) {
        var result = ProcessorSecurityStatus.Ignore;
        // Like the loob-key stage, this uses the first activated processor, but it has no
        // cancellation check of its own; the caller checks right after it returns.
        var activatedProcessor = processorSystemModelView.ProcessorModelViewCollection.FirstOrDefault(proc => proc.IsActivated);
        if (activatedProcessor != null) {
            var step = ActivationStepContainer.GetProcessorSystemWSSStep();
            if (step.CanExecute(activatedProcessor)) {
                result = await UtilityFunctions.RunAsync(step.Execute(activatedProcessor, cancellationTokenSource));
            }
        } else {
            Log.LogInformation("No activated processor found to apply LoobKey and master device list");
        }
        return GetResult(result);
    }

    public Task<PipelineResult> UpdateSecuritySettingsOnProcessor (
        ProcessorModelView processorModelView,
        CancellationTokenSource cancellationTokenSource,
        ProcessorInterConnectionStatus connectionStatusForMigratedProject
    ) {
        var pipelineResult = new PipelineResult();
        // The lambda captures pipelineResult, so the catch blocks change whichever result was last
        // assigned to it.
        var task = Task.Run(async () => {
            try {
                pipelineResult = await UpdateLoobKeyAndMasterDeviceListSecuritySettingOnProcessor(processorModelView, cancellationTokenSource);
                if (!pipelineResult.IsSuccessful) {
                    Log.LogInformation("ApplyLoobKeyAndMasterDeviceList failed for proc {ProcessorId} with ProcessorSecurityStatus - {ProcessorSecurityStatus}",
                        processorModelView.Id, pipelineResult.ProcessorSecurityStatus);
                }

                // WSS runs even if the loob-key stage failed.
                var wssResult = await UpdateWssSettingOnProcessor(processorModelView, cancellationTokenSource, connectionStatusForMigratedProject);

                // Send LoobKey and MasterDeviceList Results to UI
                // Give priority to ApplyLoobKeyAndMasterDeviceList staus as we need to reactivate the proc in case of failure
                if (pipelineResult.ProcessorSecurityStatus != ProcessorSecurityStatus.ReactivationRequired) {
                    // Example: loob key ReactivationRequired and WSS Failed give
                    // ReactivationRequired; loob key Failed and WSS Ignore give the WSS result,
                    // which counts as successful.
                    pipelineResult = wssResult;
                }
            } catch ( OperationCanceledException ) {
                pipelineResult.IsSuccessful = false;
            } catch ( Exception ex ) {
                pipelineResult.IsSuccessful = false;
                Log.LogError(ex);
            }

            return pipelineResult;
        } ,UtilityFunctions.GetCancellationToken(cancellationTokenSource));

        // Runs only if the task faults; cancellation and the exceptions caught inside the lambda
        // never reach it.
        task.ContinueWith(t => {
            // When unexpected exception occurs then update the proc's status to failed so the UI will be in sync w/ background process
            Log.LogError(t.Exception);
            processorModelView.UpdateProcessorStatus(ProcessorStatus.Failed);
        }, TaskContinuationOptions.OnlyOnFaulted);
        return task;
    }

    private async Task<PipelineResult> UpdateLoobKeyAndMasterDeviceListSecuritySettingOnProcessor ( ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource ) {
        var result = ProcessorSecurityStatus.Ignore;
        var step = ActivationStepContainer.GetProcessorLoobKeyAndDeviceMasterListStep();
        if (step.CanExecute(processorModelView)) {
            result = await UtilityFunctions.RunAsync(step.Execute(processorModelView, cancellationTokenSource));
        }
        return GetResult(result);
    }

    private async Task<PipelineResult> UpdateWssSettingOnProcessor( ProcessorModelView processorModelView,
                                                                    CancellationTokenSource cancellationTokenSource,
                                                                    ProcessorInterConnectionStatus connectionStatusForMigratedProject ) {
        var result = ProcessorSecurityStatus.Ignore;
        var step = ActivationStepContainer.GetProcessorWSSStep();
        if (step.CanExecute(processorModelView)) {
            // The interconnection status is set on the step only when the step will run, and
            // always before Execute is called.
            step.ProcessorInterconnectionStatus = connectionStatusForMigratedProject;
            result = await UtilityFunctions.RunAsync(step.Execute(processorModelView, cancellationTokenSource));
        }
        return GetResult(result);
    }

    /// <summary>
    /// Maps a status to a result: Ignore keeps the constructor's IsSuccessful of true, and any
    /// other status clears it. Example: ReactivationRequired gives IsSuccessful false with
    /// ProcessorSecurityStatus ReactivationRequired; ProcessorStatus stays Good either way.
    /// </summary>
    private static PipelineResult GetResult ( ProcessorSecurityStatus status ) {
        var result = new PipelineResult();
        result.ProcessorSecurityStatus = status;
        if (status != ProcessorSecurityStatus.Ignore) {
            result.IsSuccessful = false;
        }

        return result;
    }

    private static ILogger<ApplySecuitySettingsPipeline> Log => BelridorLogging<ApplySecuitySettingsPipeline>.Log;
}
