/*
 * The export counterpart of RequestGroupService: one shared instance per group key, each of which
 * runs the batches handed to it on a background task. A batch is a set of requests (the templates
 * or templated systems of one place, keyed by the place id). Each request runs through its
 * OnProcessing; a Success result hands it to OnCleanup with the batch id, any other result (or an
 * exception) to OnError with the result's error information. OnError decides whether the request
 * runs again: one it sets back to WaitingToProcess is retried, any other leaves the batch.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;

namespace Belridor.Gulliver.ConnectSyncService
{
    [BelridorLogging]
    public class BatchRequestGroupService
    {
        private static readonly ConcurrentDictionary<string, BatchRequestGroupService> instances = new();
        private readonly string groupId;
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        private BatchRequestGroupService(string groupId)
        {
            this.groupId = groupId;
        }

        public static BatchRequestGroupService GetInstance(string key)
        {
            return instances.GetOrAdd(key, newKey => new BatchRequestGroupService(newKey));
        }

        /// <summary>
        /// Starts processing the requests of one batch and returns at once; the caller's own list
        /// is copied, so its callbacks may remove entries from it while the batch runs.
        /// </summary>
        public Task AddToBatch(string batchId, IEnumerable<KeyValuePair<Guid, SyncServiceRequest>> requests)
        {
            var batch = requests.Select(request => request.Value).ToList();
            Log.LogInformation("Batch group {GroupId} | Batch {BatchId} | {RequestCount} requests added", groupId, batchId, batch.Count);
            return Task.Run(() => ProcessBatch(batchId, batch));
        }

        private void ProcessBatch(string batchId, List<SyncServiceRequest> batch)
        {
            while (batch.Count > 0)
            {
                foreach (var request in batch.ToList())
                {
                    request.RequestStatus = RequestStatus.InProgress;
                    ProcessingResult result;
                    try
                    {
                        result = request.OnProcessing(request).result;
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "Batch group {GroupId} | Batch {BatchId} | Request {RequestId} failed", groupId, batchId, request.RequestId);
                        result = null;
                    }

                    if (result?.ProcessingResultStatus == ProcessingResultStatus.Success)
                    {
                        request.RequestStatus = RequestStatus.Success;
                        request.OnCleanup?.Invoke(batchId, request.PlaceFirstMessageDto);
                    }
                    else
                    {
                        request.RequestStatus = RequestStatus.Error;
                        request.OnError?.Invoke(request, result?.ErrorInformation ?? new ErrorInformation { Code = Utilities.UnknownErrorCode });
                    }

                    if (request.RequestStatus != RequestStatus.WaitingToProcess)
                    {
                        batch.Remove(request);
                    }
                }
            }
            Log.LogInformation("Batch group {GroupId} | Batch {BatchId} | finished", groupId, batchId);
        }
    }
}
