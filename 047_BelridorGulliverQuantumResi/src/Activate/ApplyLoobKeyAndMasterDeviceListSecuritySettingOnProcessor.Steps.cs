/*
 * Sets a missing LOOB key on an activated processor and then matches its master device list to the
 * one its assigned system expects, reporting progress through the processor's security status.
 * Execute starts the work on the thread pool and returns that task. The key step runs first, and
 * the device list is updated only once the key is no longer missing. Failures and cancellation
 * become a status instead of being thrown. A continuation on the scheduler captured at the start
 * publishes the final status, and a second continuation marks the step failed if the task faults.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.ProcessorTransfer;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ApplyLoobKeyAndMasterDeviceListSecuritySettingOnProcessor : ISecuritySettingStep
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Determines whether this instance can execute.
        /// </summary>
        /// <param name="processor">The processor.</param>
        public bool CanExecute(ProcessorModelView processor) => GulliverConfiguration.Instance.IsCommunicationModeOnline && processor.IsActivated;

        /// <summary>
        /// Executes security setting step
        /// </summary>
        /// <param name="processorModelView">The processor.</param>
        public Task<ProcessorSecurityStatus> Execute(ProcessorModelView processorModelView, System.Threading.CancellationTokenSource cancellationTokenSource)
        {
            // The status stays at this value only when the key is present, the device list update
            // succeeds and no exception or cancellation occurs.
            var status = ProcessorSecurityStatus.Ignore;

            // As Beta module does not support synchronous call from a second background thread, perform the resource intensive operation in a task while setting up the LOOBKey and updating MDL
            var currentSyncContext = SynchronizationContext.Current ?? new SynchronizationContext();
            // The calling thread's SynchronizationContext is kept, or a plain one is installed when
            // it has none, and the scheduler built from it is used for the completion continuation
            // and for CheckProcessorStatus.
            SynchronizationContext.SetSynchronizationContext(currentSyncContext);
            var currentTaskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            var task = Task.Run<ProcessorSecurityStatus>(async () =>
            {
                //running on background thread
                //send busy status
                processorModelView.UpdateProcessorSecurityStatus(ProcessorSecurityStatus.InProgress);
                Log.LogInformation("Post Activation Steps: Setting loobkey & matching masterDevice List for processor :{ProcessorId}", processorModelView.Id);

                try
                {
                    // Fixes: DE200075
                    await UtilityFunctions.RunAsync(this.UpdateLoobkey(processorModelView, cancellationTokenSource));

                    // The key state is read again from the processor rather than taken from
                    // UpdateLoobkey's result. A key still missing ends the step with
                    // SecuritySetupFailedAndIgnored, and the device list is left untouched.
                    if (processorModelView.IsLOOBKeyMissing)
                    {
                        Log.LogInformation("Post Activation Steps: LoobKey is still missing after setting it for processor :{ProcessorId}", processorModelView.Id);
                        status = ProcessorSecurityStatus.SecuritySetupFailedAndIgnored;
                    }
                    else
                    {
                        // A failed response has its error code mapped to a security status by
                        // MasterDeviceListUpdateHelper.
                        var masterDeviceListUpdateStatus = await UtilityFunctions.RunAsync(this.UpdateMasterDeviceList(processorModelView, cancellationTokenSource));
                        if (!masterDeviceListUpdateStatus.IsSuccessful)
                        {
                            Log.LogInformation("Post Activation Steps: Mater device list is still not updated after setting it for processor :{ProcessorId}", processorModelView.Id);

                            status = MasterDeviceListUpdateHelper.GetStatusForMasterDeviceListFailureErrorCode(masterDeviceListUpdateStatus.ErrorCode);
                        }
                    }

                    // A cancellation noticed here goes to the OperationCanceledException handler
                    // and yields SecuritySetupFailedAndIgnored, even if both updates succeeded.
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    // Only a failed outcome triggers the LEAP connection check. A processor that
                    // is not connected gets SecuritySetupFailedAsNotConnected, which replaces the
                    // more specific failure reason.
                    if (status != ProcessorSecurityStatus.Ignore)
                    {
                        // If loggedIn fails, Sequence should move forward
                        var result = processorModelView.IsConnectedViaLeapConnection(cancellationTokenSource).Result;
                        if (!result)
                        {
                            status = ProcessorSecurityStatus.SecuritySetupFailedAsNotConnected;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    Log.LogInformation("Post Activation Steps: Operation was canceled while setting up LoobKey for processor :{ProcessorId}", processorModelView.Id);
                    // Cancellation has been requested.
                    // Sequence should not break,will continue with master device list update
                    // In case of cancellation do not log errors to the event logger
                    // as it typically corresponds to a user intent, but rather just give a log to warning messages
                    // Cancellation source is cancelled when the activation is cancelled
                    status = ProcessorSecurityStatus.SecuritySetupFailedAndIgnored;
                }
                catch (Exception ex)
                {
                    // The key state decides which update the exception is charged to. If the key
                    // is still missing, the key step failed and is ignored; otherwise the device
                    // list step failed with an exception.
                    if (processorModelView.IsLOOBKeyMissing)
                    {
                        Log.LogError(ex, "Post Activation Steps: An exception occured while setting loobKey for processor :{ProcessorId}",
                            processorModelView.Id);
                        status = ProcessorSecurityStatus.SecuritySetupFailedAndIgnored;
                    }
                    else
                    {
                        Log.LogError(ex, "Post Activation Steps: An exception occured while updating master device list for processor :{ProcessorId}",
                            processorModelView.Id);
                        status = ProcessorSecurityStatus.SecuritySetupFailedWithException;
                    }
                    // to ensure that connection is validated post activation exception
                    processorModelView.CheckProcessorStatus(cancellationTokenSource, currentTaskScheduler).Wait();

                    // The connection check is waited on first, so the processor's state is
                    // validated before this status is published. The completion continuation later
                    // publishes the same status again.
                    processorModelView.UpdateProcessorSecurityStatus(status);

                    // Fixes: DE212353
                    // For the following scenario, the current DB is corrupt(the process is hanging forever),Setting loobKey by passing FTP fails
                    // But we do log out of the device ,but the processor remains online after log out with some exception
                    // And since we may also have logged in to the device while reading the current db status to figure out the master device list(exception case),no log out may have been performed
                    // FIX
                    // - >  log any exception occured, but sequence should move forward to update MDL via TELNERIA
                    // - > To not leave the device in online mode,ensure that if we were able to perform any operations which made the device online,even in exception case (like login the device to get Master device list without a reset of the processor),
                    // than call check processor status with ensures connection validation

                    Log.LogError(ex);
                }

                // Handled failures still return normally, so the task ends RanToCompletion and the
                // continuation below publishes this value.
                return status;
            },
                    UtilityFunctions.GetCancellationToken(cancellationTokenSource));

            //cannot update the task status on this task's continuations, as the Splash Screens continuations on the UI thread are irrespective of wheather the task was cancelled or not
            //They must work off dispatcher timer/ show busy based on cancellation status of background task
            //continue on main thread
            task.ContinueWith(s =>
            {
                // Runs on the captured scheduler only when the task ran to completion. A task that
                // ends cancelled triggers neither this continuation nor the faulted one, so its
                // security status is left as it was.
                Log.LogInformation("Post Activation Steps: Apply loobKey and update master device list step is completed for processor :{ProcessorId}", processorModelView.Id);
                processorModelView.UpdateProcessorSecurityStatus(s.Result);
            }
            , UtilityFunctions.GetCancellationToken(cancellationTokenSource), TaskContinuationOptions.OnlyOnRanToCompletion, currentTaskScheduler);

            task.ContinueWith(t =>
            {
                // Do not log Aggregate Exception for OperationCancelled Errors which  may arise due to cancellation of the main task
                // The main task is cancelled when we have a timeout/ or the driver initiated the cancel request
                // this may happen during the time when some exception (other than operation cancelled) is already tagged as a post activation error
                if (t.Exception != null)
                {
                    // Runs only for a faulted task, on the default scheduler. It logs the
                    // aggregated exception and always publishes SecuritySetupFailedAndIgnored.
                    Log.LogError(t.Exception);
                }

                processorModelView.UpdateProcessorSecurityStatus(ProcessorSecurityStatus.SecuritySetupFailedAndIgnored);
            }, TaskContinuationOptions.OnlyOnFaulted);

            // The caller receives the work task itself, not its continuations, so the task can
            // complete before the final status has been published.
            return task;
        }

        /// <summary>
        /// This method updates the LOOBKey for the processor
        /// Returns true if the LOOBKey is still missing afterwards
        /// </summary>
        /// <param name="processorModelView">Is <see cref="ProcessorModelView"/> object</param>
        /// <param name="cancellationTokenSource">Is <see cref="CancellationTokenSource"/> object</param>
        public Task<bool> UpdateLoobkey(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
        {
            // Runs on the thread pool. When the key is already present it returns false without
            // calling SetMissingLOOBKey. Otherwise it tries once and reports whether the key is
            // still missing.
            return Task.Run(() =>
            {
                //Check to see if the key has been set
                //For anything other than a base processor "InSetupMode" will be False in the claim response from the device
                if (processorModelView.IsLOOBKeyMissing)
                {
                    Log.LogInformation("Post Activation Steps: Setting loobkey for processor :{ProcessorId}", processorModelView.Id);
                    processorModelView.SetMissingLOOBKey(cancellationTokenSource.Token); //sets loob key for the processor
                    Log.LogInformation("Post Activation Steps: Loobkey is set for processor :{ProcessorId} {IsLOOBKeySet}", processorModelView.Id, !processorModelView.IsLOOBKeyMissing);
                }

                // True means the attempt did not set the key. Execute re-reads the property rather
                // than using this value.
                return processorModelView.IsLOOBKeyMissing;
            });
        }

        /// <summary>
        /// This method updates the Master Device List for the processor
        /// Returns the response status of the update
        /// </summary>
        /// <param name="processorModelView">Is <see cref="ProcessorModelView"/> object</param>
        /// <param name="cancellationTokenSource">Is <see cref="CancellationTokenSource"/> object</param>
        public async Task<LeapCommandResponseStatus> UpdateMasterDeviceList(ProcessorModelView processorModelView, CancellationTokenSource cancellationTokenSource)
        {
            Log.LogInformation("Post Activation Steps: Started matching master device list of processor :{ProcessorId}.", processorModelView.Id);

            // The expected list is built from the processor's assigned system and handed to the
            // processor-side update. That update's response is returned unchanged.
            var expectedMDL = processorModelView.AssignedProcessorSystemModelView.GetMasterDeviceList(true, false);
            return await UtilityFunctions.RunAsync(processorModelView.UpdateMasterDeviceList(expectedMDL, cancellationTokenSource));
        }

        /// <summary>
        /// The step holds no resources, so disposing it does nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
