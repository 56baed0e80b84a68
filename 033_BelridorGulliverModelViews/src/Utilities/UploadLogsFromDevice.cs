/*
 * Asks several processors in parallel to build log packages from the devices on their diagnostics
 * link, and blocks until each processor answers or times out. While it waits, operation status
 * updates from all processors are gathered into one summary per progress resource. When every
 * processor has reported, or a 45 second timer drops those that have not, the summed total is
 * raised once. After that, every valid update raises a new completed count. Failed extractions
 * named in the updates become device model views. ProcessorDeviceLogExtractionHandler sends the
 * request for one processor and waits for its create response.
 */
#nullable enable
namespace Belridor.Gulliver.ModelViews.Utilities
{
    using CoreInfrastructure.Logging;
    using Infrastructure.RuntimeDomainObjectFramework;
    using InfoObjects;
    using InfoObjects.ModelInfo;
    using Belridor.Services.Core.LAPFramework;
    using Belridor.Services.Core.LAPFramework.LeapRequests;
    using Belridor.Services.Core.LAPFramework.RequestResponseParameters;
    using System.Collections.Concurrent;
    using System.Diagnostics.CodeAnalysis;
    using System.Timers;
    [BelridorLogging]
    public class ExtractDeviceLogManager
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Keyed by progress resource href; a null value is a placeholder for a processor whose
        /// request succeeded but which has not sent a usable summary yet. It is replaced at the
        /// start of each run.
        /// </summary>
        private ConcurrentDictionary<string, Summary> opStatusSummaryMapping = [];
        /// <summary>
        /// Filled from status callbacks as failed devices are resolved; handed out directly as the
        /// failedDevices result.
        /// </summary>
        private IList<DomainObjectModelViewBase> failedDeviceList = new List<DomainObjectModelViewBase>();

        /// <summary>
        /// Once set, later status updates skip the wait-for-all check and only raise the completed
        /// count.
        /// </summary>
        private bool isTotalLogFileCountInvoked;
        private const double processorOpStatusWaitTimeOutInSeconds = 45;

        /// <summary>
        /// Null when no wait is running; it is created by the first successful request and torn
        /// down when the total is raised.
        /// </summary>
        private System.Timers.Timer? opStatusResponseWaitTimer;

        /// <summary>
        /// Guards creating the wait timer and raising the total.
        /// </summary>
        private readonly object syncRoot = new();

        /// <summary>
        /// Number of processor requests in the current run that have not yet returned.
        /// </summary>
        private int pendingCreateRequestCount;

        /// <summary>
        /// Raised from whichever thread delivers a status update or the timer, with the total minus
        /// the remaining count across valid summaries.
        /// </summary>
        public event Action<int>? OnCompletedLogFileCountUpdated;

        /// <summary>
        /// Raised once the summaries are complete or the wait timer has dropped silent processors,
        /// with the sum of their totals.
        /// </summary>
        public event Action<int>? OnTotalLogFileCountReceived;

        /// <summary>
        /// Blocks until every processor's request has finished. Returns the processors whose create
        /// response was missing or invalid, and sets failedDevices to the devices resolved from
        /// failed extractions. Any exception is logged and leaves both results empty.
        /// </summary>
        public IEnumerable<ProcessorModelView> SendCommandToCreateDeviceLog(IList<ProcessorModelView> processorList, out IEnumerable<DomainObjectModelViewBase> failedDevices)
        {
            IEnumerable<ProcessorModelView> processorsNotSendingOpStatus = Array.Empty<ProcessorModelView>();
            failedDevices = Array.Empty<DomainObjectModelViewBase>();
            try
            {
                processorsNotSendingOpStatus = this.SendCommandToProcessors(processorList);
                failedDevices = this.failedDeviceList;
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }

            return processorsNotSendingOpStatus;
        }

        private IEnumerable<ProcessorModelView> SendCommandToProcessors(IList<ProcessorModelView> processorList)
        {
            // Each processor runs in its own task. The dictionary keeps each task paired with its
            // processor, so the failures can be mapped back after the wait.
            ConcurrentDictionary<ProcessorModelView, Task<bool>> tasks = [];
            this.opStatusSummaryMapping = new ConcurrentDictionary<string, Summary>();
            this.failedDeviceList = new List<DomainObjectModelViewBase>();
            this.isTotalLogFileCountInvoked = false;
            this.pendingCreateRequestCount = processorList.Count;
            Parallel.ForEach(processorList, processor =>
            {
                _ = tasks.TryAdd(processor, Task.Run(() => this.SubscribeToOpStatusAndSendLogExtractionRequest(processor)));
            });
            // The lazy query built below is only read after WaitAll, so every Result is already
            // available and reading it does not block.
            Task[] tasksToWait = tasks.Select(t => t.Value).ToArray();
            Task.WaitAll(tasksToWait);
            return tasks
                .Where(task => task.Value.Result == false)
                .Select(task => task.Key);
        }

        /// <summary>
        /// Returns true only when the processor's create response arrives in time and is valid. A
        /// processor with no communication client, or one marked unreachable, is reported as failed
        /// without sending anything.
        /// </summary>
        private bool SubscribeToOpStatusAndSendLogExtractionRequest(ProcessorModelView processorMV)
        {
            var result = false;
            if (processorMV.GetCommunicationClient() is null ||
                processorMV.ProcessorResponseState is DeviceResponseStateEnum.NotResponding)
            {
                Log.LogError("Device Log Extraction | {reference} | Unable to communicate with the processor", GetReferenceLogText(processorMV));
                _ = Interlocked.Decrement(ref this.pendingCreateRequestCount);
                return result;
            }

            using OperationStatusRequestHandler opStatusHelper = new(processorMV);
            using ProcessorDeviceLogExtractionHandler logExtractionHelper = new(processorMV,
                LinkType.ProcessorDiagnosticsLink);
            // The handler is attached and the subscription made before the request is sent, so
            // status updates that follow the request are caught.
            opStatusHelper.OperationStatusReceived += this.OperationStatusRequestHandler_OperationStatusReceived;
            // A failed subscription is only logged and the request still goes out. Without updates
            // this processor's placeholder stays null until the timer removes it.
            if (opStatusHelper.SubscribeForOperationStatus()?.IsValid() != true)
            {
                Log.LogError("Device Log Extraction | {reference} | Op status subscription was not successful", GetReferenceLogText(processorMV));
            }

            if (logExtractionHelper.SendExtractDeviceLogCreateRequest(out string? progressResource))
            {
                _ = this.opStatusSummaryMapping!.TryAdd(progressResource, null); // Prevents success progress calculation (remaining/total) before all op status updates are received.
                // The timer is started only by the first successful request, so the 45 seconds
                // count from that point for all processors.
                this.StartOpStatusResponseWaitTimer();
            }

            _ = Interlocked.Decrement(ref this.pendingCreateRequestCount);

            // The wait comes before unsubscribing, so status updates keep arriving while the
            // package is built. The using declarations then dispose both helpers when the method
            // returns.
            result = logExtractionHelper.WaitForExtractDeviceLogCreateToFinish();
            opStatusHelper.UnsubscribeOperationStatus();
            opStatusHelper.OperationStatusReceived -= this.OperationStatusRequestHandler_OperationStatusReceived;
            return result;
        }

        /// <summary>
        /// Empty entries are skipped. Updates whose href does not contain any registered progress
        /// resource are logged and ignored.
        /// </summary>
        private void OperationStatusRequestHandler_OperationStatusReceived(object? sender, List<OperationStatus> operationStatusUpdates)
        {
            foreach (OperationStatus operationStatus in operationStatusUpdates.Where(status => status != null))
            {
                string referenceHref = string.Join('/', operationStatus.href.TrimEnd().Split('/').SkipLast(1));
                if (this.opStatusSummaryMapping!.Keys.Any(operationStatus.href.Contains))
                {
                    this.HandleDeviceLogExtractionOperationStatusResponse(operationStatus.DeviceLogExtractionStatus, referenceHref);
                }
                else
                {
                    Log.LogError("Device Log Extraction | {reference} | Received invalid op status", GetReferenceLogText(referenceHref));
                }
            }
        }

        /// <summary>
        /// Records failed devices first, then stores the summary and decides whether to raise the
        /// total or only the completed count.
        /// </summary>
        private void HandleDeviceLogExtractionOperationStatusResponse(MultipleDeviceLogExtractionDetails deviceExtractionDetails, string opStatusHref)
        {
            if (deviceExtractionDetails?.Summary is not null)
            {
                this.HandleFailedDevices(deviceExtractionDetails, opStatusHref);
                var total = deviceExtractionDetails.Summary.Total;
                var remaining = deviceExtractionDetails.Summary.Remaining;
                // Rejects impossible counts, such as remaining 12 with total 10. Total 10 with
                // remaining 3 is accepted.
                if (total >= 0 && remaining >= 0 && remaining <= total)
                {
                    this.opStatusSummaryMapping![opStatusHref] = deviceExtractionDetails.Summary;
                    if (this.isTotalLogFileCountInvoked)
                    {
                        this.InvokeOnCompletedLogFileCountUpdated();
                        return;
                    }

                    // While any processor still has a null placeholder or an unreturned request, the
                    // total is held back, so a partial sum is never reported as the total.
                    if (Volatile.Read(ref this.pendingCreateRequestCount) > 0 || this.opStatusSummaryMapping!.Values.Any(summary => summary is null))
                    {
                        int procWaitCount = this.opStatusSummaryMapping!.Values.Count(summary => summary is null);
                        Log.LogError("Device Log Extraction | {reference} | Waiting for all procs to send op status. Remaining procs: {procWaitCount}", GetReferenceLogText(opStatusHref), procWaitCount);
                        return;
                    }

                    this.InvokeOnTotalLogFileCountReceivedAndDisposeTimer();
                }
                else
                {
                    Log.LogError("Device Log Extraction | {reference} | Received invalid total/remaining count remaining:{remaining}, total:{total}", GetReferenceLogText(opStatusHref), remaining, total);
                }
            }
            else
            {
                Log.LogError("Device Log Extraction | {reference} | Received null DeviceLogExtractionStatus or Summary", GetReferenceLogText(opStatusHref));
            }
        }

        /// <summary>
        /// Only extractions whose Status is "Failed" are used. Each device's id is the last segment
        /// of its href, so an href ending in "/42" gives id 42. Segments that do not parse are
        /// logged but skipped.
        /// </summary>
        private void HandleFailedDevices(MultipleDeviceLogExtractionDetails deviceExtractionDetails, string opStatusHref)
        {
            var failedExtractions = deviceExtractionDetails.Extractions.Where(log => log.Status == "Failed");
            foreach (var failedLog in failedExtractions)
            {
                string failedDeviceNames = String.Empty;
                foreach (var failedDevice in failedLog.Devices)
                {
                    string? href = failedDevice.href.Split('/').LastOrDefault() ?? string.Empty;
                    if (string.IsNullOrEmpty(href) is false && uint.TryParse(href, out uint id))
                    {
                        this.FetchDeviceModelViewAndAddToFailedList(id, opStatusHref);
                    }
                    else
                    {
                        Log.LogError("Device Log Extraction | {reference} | Failed parsing device href: {href}", opStatusHref, failedDevice.href);
                    }

                    failedDeviceNames += href + ",";
                }

                // The slice drops the trailing comma added after the last device.
                Log.LogInformation("Device Log Extraction | {reference} | log extraction failed for: {devices}", opStatusHref, failedDeviceNames.Length > 0 ? failedDeviceNames[..^1] : failedDeviceNames);
            }
        }

        private void StartOpStatusResponseWaitTimer()
        {
            lock (this.syncRoot)
            {
                if (this.opStatusResponseWaitTimer is null)
                {
                    this.opStatusResponseWaitTimer = new(TimeSpan.FromSeconds(ExtractDeviceLogManager.processorOpStatusWaitTimeOutInSeconds));
                    this.opStatusResponseWaitTimer.Elapsed += this.OpStatusResponseWaitTimer_Elapsed;
                    this.opStatusResponseWaitTimer.Start();
                }
            }
        }

        /// <summary>
        /// Runs on a thread pool thread after 45 seconds. Placeholders that are still null are
        /// removed, so the total and completed counts use only the processors that answered.
        /// </summary>
        private void OpStatusResponseWaitTimer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            // ToArray takes a snapshot of the keys before entries are removed from the dictionary.
            foreach (string progressResource in this.opStatusSummaryMapping!.Where(keyValuePair => keyValuePair.Value == null).Select(keyValuePair => keyValuePair.Key).ToArray())
            {
                this.opStatusSummaryMapping.TryRemove(progressResource, out _);
                Log.LogError("Device Log Extraction | {reference} | ignoring progress because no op status response recieved in {processorOpStatusWaitTimeOutInSeconds}s",
                    GetReferenceLogText(progressResource),
                    ExtractDeviceLogManager.processorOpStatusWaitTimeOutInSeconds);
            }

            this.InvokeOnTotalLogFileCountReceivedAndDisposeTimer();
        }

        /// <summary>
        /// The timer is stopped and detached first, so it cannot fire again after the total is
        /// raised. The flag is set before the first completed count, so later updates take the
        /// short path.
        /// </summary>
        private void InvokeOnTotalLogFileCountReceivedAndDisposeTimer()
        {
            lock (this.syncRoot)
            {
                if (this.opStatusResponseWaitTimer is not null)
                {
                    this.opStatusResponseWaitTimer.Stop();
                    this.opStatusResponseWaitTimer.Elapsed -= this.OpStatusResponseWaitTimer_Elapsed;
                    this.opStatusResponseWaitTimer.Dispose();
                    this.opStatusResponseWaitTimer = null;
                }

                if (this.isTotalLogFileCountInvoked)
                {
                    this.InvokeOnCompletedLogFileCountUpdated();
                    return;
                }

                // Example: two summaries with totals 4 and 6 give a total of 10.
                int totalLogFileCount = (int)this.GetAllValidSummaries().Sum(summary => summary!.Total);
                Log.LogDebug("Total CCX log file count: {totalCount}", totalLogFileCount);
                this.OnTotalLogFileCountReceived?.Invoke(totalLogFileCount);
                this.isTotalLogFileCountInvoked = true;
                this.InvokeOnCompletedLogFileCountUpdated();
            }
        }

        private void InvokeOnCompletedLogFileCountUpdated()
        {
            // Continuing that example, remaining counts of 1 and 2 give a completed count of 10 −
            // 3 = 7.
            var completedCount = (int)(
                this.GetAllValidSummaries().Sum(summary => summary!.Total)
                - this.GetAllValidSummaries().Sum(summary => summary!.Remaining)
            );
            this.OnCompletedLogFileCountUpdated?.Invoke(completedCount);
        }

        /// <summary>
        /// Ids with no matching model view are logged and left out of the failed list.
        /// </summary>
        private void FetchDeviceModelViewAndAddToFailedList(uint id, string opStatusHref)
        {
            var deviceModelView = ModelViewExtensionMethods.GetDomainObjectModelViewBase(id);
            if (deviceModelView is null)
            {
                Log.LogError("Device Log Extraction | {reference} | Could not find DO Model View for id {id}. It could be deleted from project or it was an unknown object type", opStatusHref, id);
                return;
            }

            lock (this.failedDeviceList)
            {
                this.failedDeviceList.Add(deviceModelView);
            }
        }

        /// <summary>
        /// OfType drops the null placeholders, so only received summaries are summed.
        /// </summary>
        private IEnumerable<Summary> GetAllValidSummaries() => this.opStatusSummaryMapping!.Values.OfType<Summary>();

        private static string GetReferenceLogText(string reference) => $"Reference Op Status href: {reference}";

        private static string GetReferenceLogText(ProcessorModelView processor) => $"Serial No: {processor.SerialNumber}";
    }

    /// <summary>
    /// Sends the log package request for one processor and waits for the asynchronous create
    /// response, which arrives through the communication manager's ResponseReceived event.
    /// </summary>
    [BelridorLogging]
    public class ProcessorDeviceLogExtractionHandler : IDisposable
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private readonly LeapCommunicationManager leapCommunicationManager;
        /// <summary>
        /// Signalled by the response callback; the wait in WaitForExtractDeviceLogCreateToFinish
        /// blocks on it.
        /// </summary>
        private readonly ManualResetEvent responseWaitHandle = new(false);
        private readonly ProcessorModelView processor;
        private readonly LinkType[] linksToExtractLogsFrom;
        /// <summary>
        /// Set only by a CreateResponse; it stays null for an ExceptionResponse.
        /// </summary>
        private LeapCommandResponse? requestResponse;

        public ProcessorDeviceLogExtractionHandler(ProcessorModelView processor, params LinkType[] linksToExtractLogsFrom)
        {
            this.processor = processor;
            this.linksToExtractLogsFrom = linksToExtractLogsFrom;
            this.leapCommunicationManager = new(processor, true);
            this.leapCommunicationManager.ResponseReceived += this.CommunicationManager_ResponseReceived;
        }

        /// <summary>
        /// The request lists the ids of the links this processor owns whose type is one of the
        /// requested link types. It returns true with the first progress resource href when the
        /// immediate response is valid and has one.
        /// </summary>
        internal bool SendExtractDeviceLogCreateRequest([MaybeNullWhen(false)] out string progressResource)
        {
            var result = false;
            progressResource = null;
            try
            {
                var leapCommandRequest = new ExtractDeviceLogCreateRequest(
                    this.processor.LinkNodeModelViewCollection
                        .Where(lnMV => lnMV.IsLinkOwner && this.linksToExtractLogsFrom.Contains(lnMV.LinkAssignedTo.LinkType))
                        .Select(lnMV => lnMV.LinkAssignedTo.Id));
                var response = this.leapCommunicationManager.SendRequestAndGetBackResponse<ExtractDeviceLogResponse>(leapCommandRequest);
                if (response is not null && response.IsValid())
                {
                    progressResource = response.Header.ProgressResources?.FirstOrDefault()?.href;
                    if (string.IsNullOrEmpty(progressResource) is false)
                    {
                        progressResource = response.Header.ProgressResources?[0].href;
                        result = true;
                    }
                    else
                    {
                        Log.LogError("Device Log Extraction | {reference} | received empty progress resource for GenerateLogPackage request", this.GetReferenceText());
                    }
                }
                else
                {
                    Log.LogError("Device Log Extraction | {reference} | received invalid resopnse for GenerateLogPackage request: {statusCode}", this.GetReferenceText(), response?.Header?.StatusCode);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                Log.LogError("Device Log Extraction | {reference} | unknown failure", this.GetReferenceText());
            }

            return result;
        }

        /// <summary>
        /// The timeout is scaled to the number of devices on this processor. Success needs a
        /// CreateResponse with "201 Created" and body type "OneFilePackageDefinition". A timeout,
        /// an ExceptionResponse or any other header returns false.
        /// </summary>
        internal bool WaitForExtractDeviceLogCreateToFinish()
        {
            bool result = false;
            try
            {
                int maximumTimeoutInMilliSecond = SupportFileProviderHelper.GetMaximumTimeInMiliSecondForExtractingDeviceLog(new List<ProcessorModelView>() { this.processor });
                if (this.responseWaitHandle.WaitOne(maximumTimeoutInMilliSecond))
                {
                    if (this.requestResponse?.Header is LeapCommandResponseHeader responseHeader &&
                        responseHeader.StatusCode == "201 Created" &&
                        responseHeader.MessageBodyType == "OneFilePackageDefinition")
                    {
                        result = true;
                    }
                    else
                    {
                        Log.LogError("Device Log Extraction | {reference} | received invalid resopnse for GenerateLogPackage request: {statusCode}, BodyType:{bodyType}",
                            this.GetReferenceText(),
                            this.requestResponse?.Header?.StatusCode,
                            this.requestResponse?.Header?.MessageBodyType);
                    }
                }
                else
                {
                    Log.LogError("Device Log Extraction | {reference} | timed out waiting for response", this.GetReferenceText());
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Device Log Extraction | {reference} | unknown failure", this.GetReferenceText());
            }

            return result;
        }

        private void CommunicationManager_ResponseReceived(LeapCommandResponse response)
        {
            if (response is not null)
            {
                if (response.CommuniqueType == "CreateResponse")
                {
                    this.requestResponse = response;
                    this.responseWaitHandle.Set();
                }
                else if (response.CommuniqueType == "ExceptionResponse")
                {
                    // The wait is released without storing a response, so the header check fails
                    // and the result is false at once instead of waiting out the timeout.
                    this.responseWaitHandle.Set();
                }
            }
        }

        private string GetReferenceText() => $"Serial No: {this.processor.SerialNumber}";

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The handler is detached before the manager is disposed, so no callback can touch the
        /// wait handle after it is disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.leapCommunicationManager.ResponseReceived -= this.CommunicationManager_ResponseReceived;
                this.leapCommunicationManager.Dispose();
                this.responseWaitHandle.Dispose();
            }
        }
    }
}
