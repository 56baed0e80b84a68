/*
 * Turns on secure connection (WSS) handling for every activated processor in the given processor's
 * system and reports one combined security status. Execute first marks each activated processor's
 * security status as Update. It then starts a background task that gets a per-processor WSS step
 * from ActivationStepContainer, runs that step on each processor the step accepts, and waits for
 * all of them. The results are then combined: if every step returned Ignore, the status stays
 * Ignore; any other result makes the whole step Failed. Cancellation and errors are logged rather
 * than thrown, so the returned task normally completes with a status.
 */
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.ModelViews.Interfaces;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System.Collections.Generic;
using System.Linq;
using System;
using static Microsoft.Extensions.Logging.LoggerExtensions;
using static Belridor.Gulliver.CoreInfrastructure.Logging.LoggingExtensions;

namespace Belridor.Gulliver.QuantumResi.Activate;

[BelridorLogging]
public class UpdateWssStatusOnProcessorSystemStep : IUpdateWssStatusProcessorSystemStep
{
    private static ILogger<UpdateWssStatusOnProcessorSystemStep> Log => BelridorLogging<UpdateWssStatusOnProcessorSystemStep>.Log;

    /// <summary>
    /// Runs only when the configuration is in online communication mode and the FF_WSS_RESTORE
    /// feature flag is on; the processor argument is not consulted.
    /// </summary>
    public bool CanExecute (ProcessorModelView processor) => GulliverConfiguration.Instance.IsCommunicationModeOnline && FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.FF_WSS_RESTORE);

    public Task<ProcessorSecurityStatus> Execute (
        ProcessorModelView processorModelView,
        CancellationTokenSource cancellationTokenSource
    ) {
        var status = ProcessorSecurityStatus.Ignore;
        // The query is deferred, so each loop that walks it evaluates it again rather than reading
        // one captured list.
        var activatedProcs = processorModelView.AssignedProcessorSystemModelView.ProcessorModelViewCollection
                                               .Where(proc => proc.IsActivated)
                                               .Distinct();

        // Before enabling WSS on processor reset ProcessorSecurityStatus
        foreach (var item in activatedProcs) {
            item.UpdateProcessorSecurityStatus(ProcessorSecurityStatus.Update);
        }

        Log.LogInformation("Post Activation Steps: Updating WSS status for processorSystemId :{ProcessorSystemId}", processorModelView.AssignedProcessorSystemModelView.Id);

        var updateWssStatusTask = Task.Run(() => { // i.e UpdateWssStatusOnProcessorSystemStep task
            try {
                var wssStatusTasks = new List<Tuple<ProcessorModelView, Task<ProcessorSecurityStatus>>>();

                foreach (var activatedProc in activatedProcs) {
                    // Checked before each processor's step is started, so a cancel stops new
                    // per-processor work; the OperationCanceledException is caught below and the
                    // task returns the status it has so far.
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();

                    // An exception from one processor's step is logged and makes the step
                    // Failed, so the remaining processors are still handled; that processor then
                    // has no task to wait on.
                    try {
                        var wssUpdateStepForProc = ActivationStepContainer.GetProcessorWSSStep();

                        if (wssUpdateStepForProc.CanExecute(activatedProc)) {
                            var wssTask = wssUpdateStepForProc.Execute(activatedProc, cancellationTokenSource);
                            wssStatusTasks.Add(Tuple.Create(activatedProc, wssTask));
                        } else {
                            Log.LogInformation("Post Activation Steps: Did not enable WSS on processor.");
                        }
                    } catch (OperationCanceledException) {
                    } catch (Exception ex) {
                        Log.LogError(ex, "Post Activation Steps: An exception occured while enabling WSS on processor {ProcessorId}", activatedProc.Id);
                        status = ProcessorSecurityStatus.Failed;
                    }
                }

                // Each tuple keeps the processor beside its task, but only the tasks are used,
                // both for waiting and for the result check.
                var taskToWait = wssStatusTasks.Select(result => result.Item2).ToArray();
                UtilityFunctions.WaitAll(taskToWait, cancellationTokenSource).Wait();

                // Example: three processors returning Ignore, Ignore and Failed make the step
                // Failed, and an empty task list leaves it Ignore. A faulted task also makes
                // the step Failed.
                if (wssStatusTasks.Select(result => result.Item2)
                                  .Any(t => t.IsFaulted || t.Result != ProcessorSecurityStatus.Ignore)) {
                    status = ProcessorSecurityStatus.Failed;
                    Log.LogInformation("Post Activation Steps: Updating WSS failed on processors.");
                }
            } catch (OperationCanceledException) {
                Log.LogInformation("Post Activation Steps: Operation was canceled while updating WSS for processor {ProcessorId}, {IPAddress}", processorModelView.Id, processorModelView.IPAddress);
            } catch (Exception ex) {
                Log.LogError(ex, "Post Activation Steps: An exception occured while updating WSS for processor {ProcessorId}, {IPAddress}", processorModelView.Id, processorModelView.IPAddress);
            }

            return status;
        },UtilityFunctions.GetCancellationToken(cancellationTokenSource));

        // if task execution ends abruptly then log the exception
        updateWssStatusTask.ContinueWith(t => Log.LogError(t.Exception),TaskContinuationOptions.OnlyOnFaulted);
        return updateWssStatusTask;
    }

    public void Dispose () {
        //No resources to clean-up
    }

}

public static class WSSEnableStatusExtension {
    /// <summary>
    /// True only for Enabled; every other WSSEnableStatus value counts as not enabled.
    /// </summary>
    public static bool IsWssEnabled (this WSSEnableStatus status) => status == WSSEnableStatus.Enabled;
}
