/*
 * Keeps one shared instance per group key, and each instance maps queue IDs to queue processors
 * obtained from the DI container. Every add to a group runs under that group's mutex, so creating
 * a new processor and registering it cannot interleave with another add. Removal takes the same
 * mutex for its empty check and drop, and lookups rely only on the concurrent dictionary. A queue
 * is registered only after its first request is
 * accepted, and it is dropped once a removal leaves it empty. StartProcessing starts a snapshot of
 * the current processors in parallel, and the read methods return copies of the map or of the
 * members.
 */
using Autofac;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Collections.Concurrent;

namespace Belridor.Gulliver.ConnectSyncService
{
    /// <summary>
    /// Provides methods to manage Request group.
    /// </summary>
    [BelridorLogging]
    public class RequestGroupService
    {
        #region "Private variables"
        /// <summary>
        /// Key this instance was registered under in GetInstance; the shown code uses it only in
        /// log messages.
        /// </summary>
        private string groupId;
        /// <summary>
        /// Process-wide registry shared by all callers, so every GetInstance call with the same key
        /// returns the same group object.
        /// </summary>
        private static ConcurrentDictionary<string, RequestGroupService> groupServiceInstanceDictionary = new ConcurrentDictionary<string, RequestGroupService>();
        /// <summary>
        /// Queue ID to processor; an entry is added only when its processor accepts a request, and
        /// it is removed when a removal leaves that processor with a count of zero.
        /// </summary>
        private ConcurrentDictionary<string, IQueueRequestProcessor> GroupQueue = new ConcurrentDictionary<string, IQueueRequestProcessor>() ;
        /// <summary>
        /// Held for the whole of AddToQueue, so two adds for the same new queue ID in this group
        /// cannot each create a processor; RemoveFromQueue takes it for its empty check and drop.
        /// </summary>
        Mutex mutexForAddingToQueue = new Mutex();
        #endregion

        /// <summary>
        /// Private so instances come only from GetInstance, which is also what sets groupId.
        /// </summary>
        private RequestGroupService()
        {

        }


        /// <summary>
        /// Initializes the instance of Request group service
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static RequestGroupService GetInstance(string key)
        {
            RequestGroupService requestGroupService;

            //Get the service instance
            if (groupServiceInstanceDictionary.ContainsKey(key))
            {
                requestGroupService = groupServiceInstanceDictionary[key];
            }
            else
            {
                // An unknown key creates the group, records its key and registers it, and later
                // calls with that key get this same object.
                requestGroupService = new RequestGroupService();
                requestGroupService.groupId = key;
                requestGroupService = groupServiceInstanceDictionary.GetOrAdd(key, requestGroupService);
                Log.LogInformation("New request group has been created with group ID: {GroupId}", key);
            }
            return requestGroupService;
        }


        /// <summary>
        /// Returns true only when a processor accepted the request; a refusal or any exception
        /// gives false, and exceptions are logged. For an unknown queue ID the processor is
        /// resolved from the container first and kept only if it accepts the request, so a rejected
        /// first request leaves no empty queue behind.
        /// </summary>
        public bool AddToQueue(SyncServiceRequest syncServiceRequest, string queueId)
        {
            bool isAddedSuccessfully = false;
            string serializedRequest = string.Empty;

            try
            {
                // WaitOne without a timeout blocks until this thread owns the mutex; the finally
                // block releases it on every path, including the return inside this block.
                if (mutexForAddingToQueue.WaitOne())
                {
                    // Serialised up front so the same text can appear in both the success logs and
                    // the error log.
                    serializedRequest = JsonConvert.SerializeObject(syncServiceRequest.PlaceFirstMessageDto);

                    if (GroupQueue.ContainsKey(queueId))
                    {
                        // An existing processor decides whether to accept the request; a refusal
                        // leaves isAddedSuccessfully false and logs nothing.
                        if (GroupQueue[queueId].Add(syncServiceRequest))
                        {
                            isAddedSuccessfully = true;
                            Log.LogInformation("PlaceFirstDataQueueing | Group ID: {GroupId} | Queue ID: {QueueId} " +
                                                             "| Added request successfully to Queue - Request: {SerializedRequest}",
                                                             groupId, queueId, serializedRequest);
                        }
                    }
                    else
                    {
                        IQueueRequestProcessor queueRequestProcessor = ConnectSyncServicesContainer
                                                                       .GetQueueRequestProcessor(queueId);

                        Log.LogInformation("PlaceFirstDataQueueing | Group ID: {GroupId} | Queue ID: {QueueId} " +
                                                        "| Created new Queue instance {QueueIdInstance}",
                                                        groupId, queueId, queueId);

                        if (queueRequestProcessor.Add(syncServiceRequest))
                        {
                            // Registered only after the successful Add, so the map never gains a
                            // processor whose first request was refused.
                            GroupQueue.TryAdd(queueId, queueRequestProcessor);
                            isAddedSuccessfully = true;

                            Log.LogInformation("PlaceFirstDataQueueing | Group ID: {GroupId} | Queue ID: {QueueId} " +
                                                            "| Added request successfully to new Queue instance - Request: {SerializedRequest}",
                                                            groupId, queueId, serializedRequest);

                        }
                    }

                    return isAddedSuccessfully;
                }
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "PlaceFirstDataQueueing | Group ID {GroupId} | Queue ID {QueueId} | Failed to add request to place first queue" +
                                    " - Request: {SerializedRequest}",
                                    groupId, queueId, serializedRequest);
            }
            finally
            {
                mutexForAddingToQueue.ReleaseMutex();
            }
            return isAddedSuccessfully;
        }

        /// <summary>
        /// Asks the queue's processor to remove a request, then drops the queue from the group once
        /// its Count is zero; that empty check runs even when Remove reports false. Returns true
        /// only when Remove succeeded, while an unknown queue ID or an exception returns false.
        /// </summary>
        public bool RemoveFromQueue(string queueId)
        {
            bool isRemovedSuccessfully = false;

            try
            {
                if (GroupQueue.ContainsKey(queueId))
                {
                    IQueueRequestProcessor queueRequestProcessor = GroupQueue[queueId];
                    if (queueRequestProcessor.Remove())
                    {
                        isRemovedSuccessfully = true;
                        Log.LogInformation("PlaceFirstDataQueueing | Group ID: {GroupId} | Queue ID: {QueueId} " +
                                                         "| Removed request successfully from Queue.",
                                                         groupId, queueId);
                    }

                    //Removing the queue from GroupQueue if empty
                    mutexForAddingToQueue.WaitOne();
                    try
                    {
                        if (queueRequestProcessor.Count() == 0)
                        {
                            GroupQueue.TryRemove(queueId, out IQueueRequestProcessor removedQueue);
                            Log.LogInformation("PlaceFirstDataQueueing | Group ID: {GroupId} | Queue ID: {QueueId} " +
                                                             "| Removed Queue successfully from GroupQueue.",
                                                             groupId, queueId);
                        }
                    }
                    finally
                    {
                        mutexForAddingToQueue.ReleaseMutex();
                    }
                }
                else
                {
                    Log.LogInformation("PlaceFirstDataQueueing | Group ID: {GroupId} | Queue ID: {QueueId} " +
                                                    "| Cannot remove queue from GroupQueue because no requests exist in GroupQueue for queueId: {QueueIdValue}",
                                                    groupId, queueId, queueId);
                }
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "PlaceFirstDataQueueing | Group ID: {GroupId} | Queue ID: {QueueId} " +
                                    "| An error occurred while dequeueing request",
                                    groupId, queueId);
            }

            return isRemovedSuccessfully;
        }

        /// <summary>
        /// Copies the current entries into a new Dictionary, so callers can enumerate it without
        /// seeing later adds or removals; the processors in it are still the live shared objects.
        /// </summary>
        public Dictionary<string, IQueueRequestProcessor> GetGroupQueueMembers()
        {
            return new Dictionary<string, IQueueRequestProcessor>(GroupQueue);
        }

        /// <summary>
        /// Concatenates every processor's members in dictionary enumeration order, and gives an
        /// empty list when the group has no queues.
        /// </summary>
        public IEnumerable<SyncServiceRequest> GetAllQueueMembers()
        {
            var combinedList = new List<SyncServiceRequest>();

            foreach (IQueueRequestProcessor queue in GroupQueue.Values)
            {
                combinedList.AddRange(queue.GetMembers());
            }
            return combinedList;
        }

        /// <summary>
        /// Checks whether a group exists for the key without creating one, unlike GetInstance.
        /// </summary>
        public static bool Contains(string key)
        {
            return groupServiceInstanceDictionary.ContainsKey(key);
        }

        /// <summary>
        /// Gives null when no queue exists for the ID; otherwise gives whatever the processor's
        /// GetLastMember returns.
        /// </summary>
        public SyncServiceRequest GetLastMemberFromQueue(string queueId)
        {
            SyncServiceRequest syncServiceRequest = null;
            if (GroupQueue.TryGetValue(queueId, out IQueueRequestProcessor queueRequestProcessor))
            {
                syncServiceRequest = queueRequestProcessor.GetLastMember();
            }
            else
            {
                Log.LogInformation("PlaceFirstDataQueueFetch | Group ID: {GroupId} | Queue ID: {QueueId} " +
                                                "| Cannot find queue {QueueIdValue} from GroupQueue because no requests exist in GroupQueue.",
                                                groupId, queueId, queueId);
            }

            return syncServiceRequest;
        }

        public void StartProcessing()
        {
            // Snapshot of the processors at this moment, so queues added after this call are not
            // started by it.
            List<IQueueRequestProcessor> queueRequestProcessors = GroupQueue.Values.ToList();

            Log.LogInformation("PlaceFirstQueueProcessing | Group ID: {GroupId} | Queue count in Group {GroupIdValue}: {QueueCount} " +
                                             "| Processing initiated for Request group.",
                                              groupId, groupId, queueRequestProcessors.Count);

            // Up to five lambdas run in parallel, and each one starts its processor with its own
            // new CancellationTokenSource.
            _ = Parallel.ForEachAsync(queueRequestProcessors, new ParallelOptions { MaxDegreeOfParallelism = 5 },
                async (queueRequestProcessorInstance, cancellationToken) =>
                {
                    await queueRequestProcessorInstance.StartProcessing(new CancellationTokenSource());
                }).ContinueWith(task => Log.LogError(task.Exception, "PlaceFirstQueueProcessing | Group ID: {GroupId} " +
                                                     "| Processing failed for Request group.", groupId),
                                TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Resolved from BelridorLogging on every access.
        /// </summary>
        private static ILogger<RequestGroupService> Log => BelridorLogging<RequestGroupService>.Log;
    }
}
