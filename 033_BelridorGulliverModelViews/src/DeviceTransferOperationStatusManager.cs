/*
 * Waits for a processor to finish its device update operations and collects every device that took
 * part in them. HandleOperationStatus subscribes to operation status, builds a set of awaited
 * status hrefs from the first reply and from any device transfer it starts, then blocks the
 * calling thread. Status events arrive on other threads through
 * OperationStatusHandler_ResponseReceived, which grows and shrinks that set under a shared lock
 * and restarts a timeout timer after each relevant update. The block ends when the set is empty or
 * the timer fires, and both paths go through OnOperationStatusComplete, which releases the wait
 * and disposes the timer.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    internal class DeviceTransferOperationStatusManager
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Private Properties
        /// <summary>
        /// Set by OnOperationStatusComplete to unblock HandleOperationStatus; because it resets
        /// automatically, one signal frees one wait.
        /// </summary>
        private readonly AutoResetEvent operationStatusWaitHandle = new AutoResetEvent(false);              
        /// <summary>
        /// Not readonly because OnOperationStatusComplete disposes it and sets it to null; the
        /// event handler checks for null before touching it.
        /// </summary>
        private System.Timers.Timer operationStatusWaitTimer;
        /// <summary>
        /// Status hrefs of operations still awaited; the wait ends once this list is empty.
        /// </summary>
        private readonly List<string> expectedOperationHrefs = new List<string>();
        /// <summary>
        /// Devices already passed to ShowInProgressDevices, so each device is reported as in
        /// progress only once.
        /// </summary>
        private readonly List<string> processedDeviceHrefs = new List<string>();
        /// <summary>
        /// Every device href seen in any device transfer, kept without duplicates; this list itself
        /// is what HandleOperationStatus returns.
        /// </summary>
        private readonly List<string> transferredDeviceHrefs = new List<string>();
        private readonly ProcessorTransferManagerBase processorTransferManager;
        /// <summary>
        /// Guards the lists and the timer interval between the thread in HandleOperationStatus and
        /// the threads that raise status events.
        /// </summary>
        private readonly object responseReceivedLocker = new object();
        private const string operationStatusHrefString = "{0}/status";
        /// <summary>
        /// 120 s of silence is allowed once at least one operation is awaited.
        /// </summary>
        private const int OperationStatusWaitTimeout = 120000;
        /// <summary>
        /// 130 s, the starting interval used while no operation is known to be awaited.
        /// </summary>
        private const int NoOperationStatusExpectedTimeout = 130000;        
        #endregion

        #region Constructor
        internal DeviceTransferOperationStatusManager(ProcessorTransferManagerBase processorTransferManager)
        {
            this.processorTransferManager = processorTransferManager;
            operationStatusWaitTimer = new System.Timers.Timer(NoOperationStatusExpectedTimeout);
            // Elapsed runs on a thread-pool thread, not on the thread blocked in
            // HandleOperationStatus.
            operationStatusWaitTimer.Elapsed += OperationStatusWaitTimer_Elapsed;
        }
        #endregion Constructor

        #region Methods

        /// <summary>
        /// Returns after completion or timeout; if the subscribe call yields no response, the wait
        /// is skipped and the list is returned as it stands.
        /// </summary>
        internal List<string> HandleOperationStatus(TransferType transferType)
        {
            using (OperationStatusRequestHandler operationStatusHandler = new OperationStatusRequestHandler(processorTransferManager.Processor))
            {
                // The event handler is attached before the subscribe request, so status events
                // raised in reply to it are not missed.
                SubscribeForOperationStatus(operationStatusHandler);
                OperationStatusCommandResponse response = operationStatusHandler.SubscribeForOperationStatus();
                if (response != null)
                {
                    lock (responseReceivedLocker)
                    {
                        if (response.Body?.OperationStatuses != null)
                        {
                            // Only unfinished operations that carry device transfers are awaited;
                            // operations that have already finished are ignored.
                            var deviceTransferOperations = response.Body.OperationStatuses.Where(status => status != null && status.DeviceTransfers != null && !OperationStatusResult.IsOperationFinished(status.Status));
                            if (deviceTransferOperations.Any())
                            {
                                deviceTransferOperations.ForEach(operation =>
                                {
                                    if (!expectedOperationHrefs.Contains(operation.href))
                                    {
                                        expectedOperationHrefs.Add(operation.href);
                                    }
                                });
                                // Something is now awaited, so the timeout drops from 130 s to 120
                                // s.
                                if (operationStatusWaitTimer != null)
                                {
                                    operationStatusWaitTimer.Interval = OperationStatusWaitTimeout;
                                }
                            }
                        }
                        if (transferType.IsDeviceTransferRequired())
                        {
                            // BeginDeviceTransfer returns the hrefs of the operations it started,
                            // and each is turned into its status href, e.g. "/operation/7" becomes
                            // "/operation/7/status", so it matches the hrefs in later status
                            // events.
                            var deviceTransferExpectedOperations = processorTransferManager.BeginDeviceTransfer(false);
                            if (deviceTransferExpectedOperations.Any())
                            {
                                if (operationStatusWaitTimer != null)
                                {
                                    operationStatusWaitTimer.Interval = OperationStatusWaitTimeout;
                                }
                                expectedOperationHrefs.AddRange(deviceTransferExpectedOperations.Select(operationHref => string.Format(operationStatusHrefString, operationHref)));
                            }
                        }
                    }
                    // Started after the lock is released; an event handled in the meantime may
                    // already have started it, or completed and released it.
                    lock (responseReceivedLocker)
                    {
                        operationStatusWaitTimer?.Start();
                    }
                    // Blocks until OnOperationStatusComplete sets the handle, either from the
                    // event handler when nothing is left to await or from the timer.
                    operationStatusWaitHandle.WaitOne();
                }
                UnsubscribeFromOperationStatus(operationStatusHandler);
            }
            return transferredDeviceHrefs;
        }

        private void SubscribeForOperationStatus(OperationStatusRequestHandler operationStatusHandler)
        {
            // Removing the handler first keeps a repeated call from attaching it twice.
            operationStatusHandler.OperationStatusReceived -= OperationStatusHandler_ResponseReceived;
            operationStatusHandler.OperationStatusReceived += OperationStatusHandler_ResponseReceived;
        }

        private void UnsubscribeFromOperationStatus(OperationStatusRequestHandler operationStatusHandler)
        {
            operationStatusHandler.UnsubscribeOperationStatus();
            operationStatusHandler.OperationStatusReceived -= OperationStatusHandler_ResponseReceived;
        }

        private void OperationStatusWaitTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Log.LogWarning(
                    "class: DeviceTransferOperationStatusManager | Device transfers operation status not received in expected time for processor : {ProcessorPath}",
                    processorTransferManager.ProcessorPath);
            // A timeout counts as completion: the wait is released and the devices collected so
            // far are returned.
            OnOperationStatusComplete();
        }

        private void OperationStatusHandler_ResponseReceived(object sender, List<OperationStatus> response)
        {
            bool completed = false;
            try
            {
                if (response != null)
                {
                    lock (responseReceivedLocker)
                    {
                        var deviceTransferStatus = response.Where(status => status != null && status.DeviceTransfers != null);
                        // A response counts only if it has device transfers or mentions an awaited
                        // href; otherwise it is logged and the timer keeps running unchanged.
                        if (deviceTransferStatus.Any() || response.Any(status => status != null && expectedOperationHrefs.Contains(status.href)))
                        {
                            if (operationStatusWaitTimer != null)
                            {
                                // Stopped here and restarted in the finally block, so the timeout
                                // counts from the latest relevant update rather than from the
                                // start.
                                operationStatusWaitTimer.Stop();
                            }
                            if (deviceTransferStatus.Any())
                            {
                                deviceTransferStatus.ForEach(transferStatus =>
                                {
                                    // Operations first seen in an event are awaited as well,
                                    // unless they have already finished.
                                    if (!expectedOperationHrefs.Contains(transferStatus.href) && !OperationStatusResult.IsOperationFinished(transferStatus.Status))
                                    {
                                        expectedOperationHrefs.Add(transferStatus.href);
                                    }
                                    transferStatus.DeviceTransfers.ForEach(device =>
                                    {
                                        if (!transferredDeviceHrefs.Contains(device.Device.href))
                                        {
                                            transferredDeviceHrefs.Add(device.Device.href);
                                        }
                                    });
                                });
                                // The query is lazy and is evaluated when shown; devices are
                                // marked processed only afterwards, so the filter does not drop
                                // them before they are shown.
                                var deviceTransferInProgressStatus = deviceTransferStatus.
                                                                  Where(status => status.Status == "InProgress").
                                                                  SelectMany(status => status.DeviceTransfers).
                                                                  Where(deviceTransfer => deviceTransfer.Status == "InProgress" && !processedDeviceHrefs.Contains(deviceTransfer.Device.href));
                                TransferStatusHelper.ShowInProgressDevices(deviceTransferInProgressStatus, processorTransferManager);
                                deviceTransferInProgressStatus.ForEach(status => processedDeviceHrefs.Add(status.Device.href));
                            }
                            // Removes every awaited href that this response reports as finished.
                            // Example: while awaiting A and B, a response with A finished leaves
                            // B, so completed stays false; a later response with B finished
                            // empties the list.
                            expectedOperationHrefs.RemoveAll(href => response.Where(operationStatus => operationStatus != null && OperationStatusResult.IsOperationFinished(operationStatus.Status)).Select(operationStatus => operationStatus.href).Contains(href));
                            completed = !expectedOperationHrefs.Any();
                        }
                        else
                        {
                            Log.LogWarning(
                                    "class: DeviceTransferOperationStatusManager | Device transfers operation status not received for expected operations of processor : {ProcessorPath}",
                                    processorTransferManager.ProcessorPath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex,
                        "class: DeviceTransferOperationStatusManager | Error while handling Device transfers operation status response for processor: {ProcessorPath}",
                        processorTransferManager.ProcessorPath);
            }
            finally
            {
                // This runs even after an exception, so a failed update does not leave the timer
                // stopped.
                lock (responseReceivedLocker)
                {
                    if (completed)
                    {
                        OnOperationStatusComplete();
                    }
                    else if (operationStatusWaitTimer != null && !operationStatusWaitTimer.Enabled)
                    {
                        // The first relevant event switches an interval still at its initial 130 s to
                        // 120 s.
                        if (operationStatusWaitTimer.Interval.Equals(NoOperationStatusExpectedTimeout))
                        {
                            operationStatusWaitTimer.Interval = OperationStatusWaitTimeout;
                        }
                        operationStatusWaitTimer.Start();
                    }
                }
            }
        }

        private void OnOperationStatusComplete()
        {
            // The handle is set before disposal so the waiting caller is freed; the timer is then
            // dropped, and later events see null and leave it alone.
            lock (responseReceivedLocker)
            {
                operationStatusWaitHandle.Set();
                if (operationStatusWaitTimer != null)
                {
                    operationStatusWaitTimer.Stop();
                    operationStatusWaitTimer.Dispose();
                    operationStatusWaitTimer = null;
                }
            }
        }
        #endregion Methods
    }
}
