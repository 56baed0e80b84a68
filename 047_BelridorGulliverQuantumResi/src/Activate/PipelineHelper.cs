/*
 * Re-checks that every activated processor in a processor's system is reachable, skipping
 * processors still in post-activation processing, and updates each processor's status as it goes.
 * Processors that already answer are marked Good at once. Each of the rest gets a background
 * task that waits for a network restart and checks again; if the processor is still not Good,
 * the task waits once more and falls back to a ping that updates the status. The method awaits all
 * these tasks and logs, rather than throws, any failure, including cancellation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using static Microsoft.Extensions.Logging.LoggerExtensions;
using static Belridor.Gulliver.CoreInfrastructure.Logging.LoggingExtensions;

namespace Belridor.Gulliver.QuantumResi.Activate;

[BelridorLogging]
public static partial class PipelineHelper {
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    public static async Task PingAllProcsInSystem ( ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource ) {
        // In test mode nothing is checked and no status changes.
        if (UtilityFunctions.IsInTestMode) {
            return;
        }

        try {
            var activatedProcs = processorModelView.AssignedProcessorSystemModelView.ProcessorModelViewCollection
                                                   .Where(proc => proc.IsActivated && !proc.ProcessingPostActivation)
                                                   .ToList();

            var tasks = new List<Task>();
            foreach (var proc in activatedProcs) {
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
                // Each processor shows ActivationInProgress until one of the checks below sets
                // another status.
                proc.UpdateProcessorStatus(ProcessorStatus.ActivationInProgress);
                var status = proc.GetIPLConnectionStatus(cancellationTokenSource.Token);
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
                if (status == ProcessorStatus.Good) {
                    proc.UpdateProcessorStatus(status);
                    continue;
                }
                var task = Task.Run(() => {
                    proc.WaitForNetworkRestart(30000);
                    // This re-check uses a default token, so canceling the source does not
                    // interrupt it; only the final ping receives the source.
                    var status = proc.GetIPLConnectionStatus(default(CancellationToken));
                    if (status == ProcessorStatus.Good) {
                        proc.UpdateProcessorStatus(status);
                        return;
                    }

                    Log.LogInformation("Retrying ping again for proc {IPAddress}", proc.IPAddress);
                    proc.WaitForNetworkRestart(30000);
                    proc.PingProcessorAndUpdateStatus(cancellationTokenSource);
                });

                tasks.Add(task);
            }
            await UtilityFunctions.WaitAll([.. tasks], cancellationTokenSource);
        } catch (Exception ex) {
            Log.LogError(ex);
        }
    }
}
