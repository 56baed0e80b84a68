/*
 * Pushes a security key and then a master device list to every activated processor in a processor
 * system, runs both phases on a background task and reports one combined status. Execute marks
 * each activated processor Started. The worker then calls UpdateLoobKey and calls
 * UpdateMasterDeviceList only if that returns true. Both phases resolve the per-processor step
 * from ActivationStepContainer, start one task per processor, block until all of them finish, then
 * write each processor's security status back to its model view. The helper class maps a device
 * error code to the status reported for a failed master device list update.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.ProcessorTransfer;
using Belridor.Services.Core.LAPFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    [BelridorLogging]
    public class ApplyLoobKeyAndMasterDeviceListSecuritySettingOnProcessorSystem : IApplyLoobKeyAndMasterDeviceListProcessorSystemStep
    {
        /// <summary>
        /// Offered only in online communication mode, and only when at least one processor in the
        /// given processor's system is activated; the given processor itself need not be activated.
        /// </summary>
        public bool CanExecute(ProcessorModelView processor)
        {
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                return processor.AssignedProcessorSystemModelView.ProcessorModelViewCollection.Any(proc => proc.IsActivated);
            }

            return false;
        }

        public Task<ProcessorSecurityStatus> Execute(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
        {
            // Starts as InProgress and is captured by the worker lambda. A cancellation is logged
            // but assigns nothing, so the task then returns the last value set here or in the
            // worker.
            ProcessorSecurityStatus status = ProcessorSecurityStatus.InProgress;
            // This is a deferred query, so each foreach over it, here and in both phases, re-reads
            // the collection and filters on IsActivated again.
            var activatedProcs = processorModelView.AssignedProcessorSystemModelView.ProcessorModelViewCollection.Where(proc => proc.IsActivated).Distinct();

            foreach (var proc in activatedProcs)
            {
                // Set synchronously before the background task starts, so every target already
                // shows Started when Execute returns.
                proc.UpdateProcessorSecurityStatus(ProcessorSecurityStatus.Started);
            }

            Log.LogInformation("Post Activation Steps: Setting loobkey & matching masterDevice List for processorSystemId :{ProcessorSystemId}",
                processorModelView.AssignedProcessorSystemModelView.Id);
            var task = Task.Run(
                 () =>
                 {
                     try
                     {
                         var result = UpdateLoobKey(activatedProcs, cancellationTokenSource);
                         // Checked between the phases so that a cancellation after the key step
                         // never starts the master device list step; the exception is handled by
                         // the OperationCanceledException catch below.
                         cancellationTokenSource.Token.ThrowIfCancellationRequested();
                         if (result)
                         {
                             // The system-wide status becomes whatever the master device list
                             // phase aggregates, for example Ignore when no processor failed.
                             status = UpdateMasterDeviceList(activatedProcs, cancellationTokenSource);
                         }
                         else
                         {
                             status = ProcessorSecurityStatus.Fail;
                             Log.LogInformation("Setting LoobKey failed for processorSystemId: {ProcessorSystemId} and processorId: {ProcessorId}",
                             processorModelView.AssignedProcessorSystemModelView.Id, processorModelView.Id);
                         }
                     }
                     catch (OperationCanceledException operationCanceledException)
                     {
                         Log.LogError(operationCanceledException, "Post Activation Steps: Operation was canceled while setting up LoobKey for processorSystemId: {ProcessorSystemId} and processorId: {ProcessorId}",
                             processorModelView.AssignedProcessorSystemModelView.Id, processorModelView.Id);
                     }
                     catch (Exception exception)
                     {
                         status = ProcessorSecurityStatus.Fail;
                         Log.LogError(exception, "An exception occured while setting LoobKey for processorSystemId: {ProcessorSystemId} and processorId: {ProcessorId}",
                             processorModelView.AssignedProcessorSystemModelView.Id, processorModelView.Id);
                     }

                     return status;
                 }, UtilityFunctions.GetCancellationToken(cancellationTokenSource));

            // Only logs the fault. The original task, not this continuation, is returned, so
            // callers still observe the exception.
            task.ContinueWith(t =>
            {
                if (t.Exception != null)
                {
                    Log.LogError(t.Exception);
                }
            }, TaskContinuationOptions.OnlyOnFaulted);

            return task;
        }

        /// <summary>
        /// Updates LoobKey in the proc system
        /// </summary>
        private bool UpdateLoobKey(IEnumerable<ProcessorModelView> activatedProcs, CancellationTokenSource cancellationTokenSource)
        {
            bool result = true;
            List<Tuple<ProcessorModelView, Task<bool>>> tuples = new();
            // Resolved on every call. If no step is available, this phase returns false and
            // Execute reports Fail for the system.
            var processorDevice = ActivationStepContainer.GetProcessorLoobKeyAndDeviceMasterListStep();

            if (processorDevice == null)
                return false;

            foreach (var proc in activatedProcs)
            {
                try
                {
                    var procResult = processorDevice.UpdateLoobkey(proc, cancellationTokenSource);
                    tuples.Add(Tuple.Create(proc, procResult));
                }

                catch
                {
                }
            }

            // Blocks this worker thread on UtilityFunctions.WaitAll over every started task before
            // any Result is read below.
            UtilityFunctions.WaitAll(tuples.Select(result => result.Item2).ToArray(), cancellationTokenSource).Wait();
            foreach (var tuple in tuples)
            {
                var proc = tuple.Item1;
                if (tuple.Item2.Result)
                {
                    result = false;
                    // Fail when the processor still answers over its LEAP connection and
                    // NetworkFailure when it does not; the reachability check is waited on
                    // synchronously through Result.
                    ProcessorSecurityStatus procStatus = proc.IsConnectedViaLeapConnection(cancellationTokenSource).Result ? ProcessorSecurityStatus.Fail : ProcessorSecurityStatus.NetworkFailure;
                    Log.LogInformation("Post Activation Steps: Setting loobkey failed for processorId :{ProcessorId} with status {Status}", proc.Id, procStatus);
                    proc.UpdateProcessorSecurityStatus(procStatus);
                }
                else
                {
                    // Sets the processor back to InProgress so it shows as pending for the master
                    // device list phase.
                    proc.UpdateProcessorSecurityStatus(ProcessorSecurityStatus.InProgress);
                }
            }
            return result;
        }

        private ProcessorSecurityStatus UpdateMasterDeviceList(IEnumerable<ProcessorModelView> activatedProcs, CancellationTokenSource cancellationTokenSource)
        {
            // Stays Ignore (success) when failureStatuses ends up empty, which is the success outcome
            // handed back to Execute.
            ProcessorSecurityStatus result = ProcessorSecurityStatus.Ignore;
            List<ProcessorSecurityStatus> failureStatuses = new();
            List<Tuple<ProcessorModelView, Task<LeapCommandResponseStatus>>> tuples = new();
            var processorDevice = ActivationStepContainer.GetProcessorLoobKeyAndDeviceMasterListStep();

            // Returns None rather than a failure status when no step is resolved, and Execute
            // passes it through unchanged.
            if (processorDevice == null)
                return ProcessorSecurityStatus.None;

            foreach (var proc in activatedProcs)
            {
                // Checked before each request, so a mid-loop cancellation stops further updates
                // and escapes to Execute's handler without waiting on the tasks already started.
                cancellationTokenSource.Token.ThrowIfCancellationRequested();

                try
                {
                    var procResult = processorDevice.UpdateMasterDeviceList(proc, cancellationTokenSource);
                    tuples.Add(Tuple.Create(proc, procResult));
                }

                catch
                {
                }
            }

            UtilityFunctions.WaitAll(tuples.Select(result => result.Item2).ToArray(), cancellationTokenSource).Wait();
            foreach (var tuple in tuples)
            {
                var proc = tuple.Item1;
                if (tuple.Item2.Result.IsSuccessful)
                {
                    Log.LogInformation("Post Activation Steps:Updating MasterDeviceList successful for processorId :{ProcessorId}", proc.Id);
                    proc.UpdateProcessorSecurityStatus(ProcessorSecurityStatus.InProgress);
                }
                else
                {
                    var status = MasterDeviceListUpdateHelper.GetStatusForMasterDeviceListFailureErrorCode(tuple.Item2.Result.ErrorCode);
                    // A reachable processor keeps the status derived from its error code; an
                    // unreachable one is reported as NetworkFailure whatever the code.
                    ProcessorSecurityStatus procStatus = proc.IsConnectedViaLeapConnection(cancellationTokenSource).Result ? status : ProcessorSecurityStatus.NetworkFailure;
                    failureStatuses.Add(procStatus);
                    Log.LogInformation("Post Activation Steps:Updating MasterDeviceList failed for processorId :{ProcessorId} with status {Status}", proc.Id, procStatus);
                    proc.UpdateProcessorSecurityStatus(procStatus);
                }
            }

            // The worst status wins by a fixed priority: UnsupportedFirmware, then
            // MasterDeviceListFailure, then NetworkFailure. For example, failures [NetworkFailure,
            // UnsupportedFirmware] give UnsupportedFirmware.
            if (failureStatuses.Any(status => status == ProcessorSecurityStatus.UnsupportedFirmware)) result = ProcessorSecurityStatus.UnsupportedFirmware;
            else if (failureStatuses.Any(status => status == ProcessorSecurityStatus.MasterDeviceListFailure)) result = ProcessorSecurityStatus.MasterDeviceListFailure;
            else if (failureStatuses.Any(status => status == ProcessorSecurityStatus.NetworkFailure)) result = ProcessorSecurityStatus.NetworkFailure;

            return result;
        }

        public void Dispose() { }

        /// <summary>
        /// Fetched from BelridorLogging on every access rather than stored in a field.
        /// </summary>
        private static ILogger<ApplyLoobKeyAndMasterDeviceListSecuritySettingOnProcessorSystem> Log => BelridorLogging<ApplyLoobKeyAndMasterDeviceListSecuritySettingOnProcessorSystem>.Log;
    }

    internal static class MasterDeviceListUpdateHelper
    {
        /// <summary>
        /// Only codes 1 and 2 map to UnsupportedFirmware. Null, 0 and every other code map to
        /// MasterDeviceListFailure, so 2 gives UnsupportedFirmware and 7 gives
        /// MasterDeviceListFailure.
        /// </summary>
        internal static ProcessorSecurityStatus GetStatusForMasterDeviceListFailureErrorCode(int? errorCode)
        {
            ProcessorSecurityStatus result = ProcessorSecurityStatus.MasterDeviceListFailure;
            if (errorCode is not (null or 0))
            {
                if (errorCode == 2 || errorCode == 1)
                {
                    result = ProcessorSecurityStatus.UnsupportedFirmware;
                }
            }

            return result;
        }
    }
}
