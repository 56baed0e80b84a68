/*
 * Runs one queue of SyncServiceRequest items for a single queue ID, handling the head of a
 * ConcurrentQueue one request at a time. Add applies the cancellation rule set by the request type
 * to the queued items, enqueues the new request, and starts processing unless test mode is on.
 * StartProcessing takes a one-slot semaphore and then calls ProcessPlaceFirstQueue on the thread
 * pool until the token is cancelled. ProcessPlaceFirstQueue cancels the token when the queue
 * empties or a request stops processing. ProcessRequestData peeks the head, increments its
 * TryCount, and acts on its RequestStatus. Requests are only dequeued here for
 * NonRecoverableError, so other removals rely on the callbacks or on Remove.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Newtonsoft.Json;

namespace Belridor.Gulliver.ConnectSyncService
{
    /// <summary>
    /// This is the request processor queue - process the queued elements based on Priority determined by Request Type.
    /// </summary>
    [BelridorLogging]
    public class QueueRequestProcessor : IQueueRequestProcessor
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        /// <summary>
        /// Used in every log line and passed to OnCleanup, so cleanup knows which queue it is
        /// working for.
        /// </summary>
        private string queueId;

        /// <summary>
        /// Guards StartProcessing from re-entry. ProcessPlaceFirstQueue sets it to Running, to
        /// Completed once the queue is empty, and to Canceled when processing is stopped or an
        /// error occurs.
        /// </summary>
        private RequestProcessorStatus taskStatus;

        /// <summary>
        /// Queue used to process PlaceFirst projects.
        /// </summary>
        private readonly ConcurrentQueue<SyncServiceRequest> PlaceFirstQueue = new();

        //Semaphore to stop concurrency for queue processing
        private readonly SemaphoreSlim semaphore = new(1, 1);

        //Max number of times the request can be tried
        public const int MaxTryCount = 1;

        /// <summary>
        /// Rejects null, empty and whitespace-only IDs, so every processor has an ID to log and to
        /// pass to cleanup.
        /// </summary>
        public QueueRequestProcessor(string queueId)
        {
            if (string.IsNullOrWhiteSpace(queueId))
            {
                throw new ArgumentException("Queue ID can't be null or empty.");
            }
            this.queueId = queueId;
        }

        /// <summary>
        /// Returns true only when the request type matched a known case and the request was
        /// enqueued. An unknown type returns false and starts nothing. An exception is logged and
        /// returns whatever had been reached, which can be true if it happened after enqueueing.
        /// </summary>
        public bool Add(SyncServiceRequest syncServiceRequest)
        {
            // The request is serialized before the try block, so an exception thrown by
            // serialization is not caught by this method.
            string serializedRequestDto = JsonConvert.SerializeObject(syncServiceRequest.PlaceFirstMessageDto);
            Log.LogInformation("PlaceFirstDataQueueing | Queue ID: {QueueId} | Adding request to queue - Request: {SerializedRequest}", queueId, serializedRequestDto);

            bool wasRequestAdded = false;

            try
            {
                // This approach is consistent with the existing logging, however if you are adding very frequently
                // this log might flood the log and be more noisy than we would want for information logging
                // We will monitor how the frequency of these adds are over time and revisit once we do perf testing
                // at a larger scale to get a sense of the noisiness.
                switch (syncServiceRequest.PlaceFirstMessageDto.RequestType)
                {
                    // An Undefined type is queued without cancelling anything.
                    case PlaceFirstRequestType.Add:
                        PlaceFirstQueue.Enqueue(syncServiceRequest);
                        wasRequestAdded = true;
                        break;
                    case PlaceFirstRequestType.DiscardSamePriorityRequests:
                        // Getting current requests that match the flag of this request and
                        // setting their status to cancelled which immediately removes them from
                        // the list and thus allows us to process only this one request
                        Log.LogInformation("PlaceFirstDataQueueing | Queue ID: {QueueId} | Queue Count: {QueueCount} | Marking requests same as priority: {Priority} as cancelled", queueId, PlaceFirstQueue.Count, syncServiceRequest.PlaceFirstMessageDto.Priority);

                        // Cancels queued requests with the same priority only. Example: with
                        // queued priorities 1, 2 and 2 (the first 2 in progress), a new priority-2
                        // request cancels only the waiting 2.
                        MarkAsCancelled(item => item.PlaceFirstMessageDto.Priority == syncServiceRequest.PlaceFirstMessageDto.Priority &&
                                                                   item.RequestStatus != RequestStatus.InProgress); // Don't want to cancel the in progress request
                        PlaceFirstQueue.Enqueue(syncServiceRequest);
                        wasRequestAdded = true;
                        break;
                    case PlaceFirstRequestType.DiscardLowerPriorityRequests:
                        // Getting the status of all request in the queue that are lower than this request and just
                        // canceling them.
                        Log.LogInformation("PlaceFirstDataQueueing | Queue ID: {QueueId} | Queue Count: {QueueCount} | Marking requests lower than priority: {Priority} as cancelled", queueId, PlaceFirstQueue.Count, syncServiceRequest.PlaceFirstMessageDto.Priority);

                        // Cancels strictly lower priorities. Unlike the other two cases, this
                        // predicate does not exclude an in-progress request. Example: with queued
                        // 1, 2 and 3, a new priority-2 request cancels only 1.
                        MarkAsCancelled(item => item.PlaceFirstMessageDto.Priority < syncServiceRequest.PlaceFirstMessageDto.Priority);
                        PlaceFirstQueue.Enqueue(syncServiceRequest);
                        wasRequestAdded = true;
                        break;
                    case PlaceFirstRequestType.DiscardSameAndLowerPriorityRequests:
                        // Getting the status of all request in the queue that are lower than and equal to
                        // this request and just canceling them.
                        Log.LogInformation("PlaceFirstDataQueueing | Queue ID: {QueueId} | Queue Count: {QueueCount} | Marking requests same or lower than priority: {Priority} as cancelled", queueId, PlaceFirstQueue.Count, syncServiceRequest.PlaceFirstMessageDto.Priority);

                        // Cancels lower and equal priorities except the in-progress one. Example:
                        // with queued 1, 2 and 3, a new priority-2 request cancels 1 and 2.
                        MarkAsCancelled(item => item.PlaceFirstMessageDto.Priority <= syncServiceRequest.PlaceFirstMessageDto.Priority &&
                                                                   item.RequestStatus != RequestStatus.InProgress); // Don't want to cancel the in progress request
                        PlaceFirstQueue.Enqueue(syncServiceRequest);
                        wasRequestAdded = true;
                        break;
                    default:
                        break;
                }
                
                // In test mode, requests are queued but no processing starts. Tests can then
                // inspect the queue through Count, GetMembers and GetLastMember.
                if (wasRequestAdded && !PlaceFirstUtilities.IsInTestMode)
                {
                    Log.LogInformation("PlaceFirstDataQueueing | Queue ID: {QueueId} | After add, Queue Count: {QueueCount}", queueId, PlaceFirstQueue.Count);
                    // The task is not awaited. Add returns once StartProcessing reaches its first
                    // await that does not complete at once. Each call gets a new token source
                    // because the previous run cancels its own.
                    StartProcessing(new CancellationTokenSource());
                }
            }
            catch (Exception exception)
            {
                Log.LogError(exception, "PlaceFirstDataQueueing | Queue ID: {QueueId} | An error occurred while adding request to queue - Request: {SerializedRequest}", queueId, serializedRequestDto);
            }

            return wasRequestAdded;
        }
        /// <summary>
        /// Drops the current head without looking at its status or invoking any callback. Returns
        /// false when the queue is empty.
        /// </summary>
        public bool Remove()
        {
            return PlaceFirstQueue.TryDequeue(out _);
        }
        /// <summary>
        /// ConcurrentQueue.Count is a point-in-time value and may change while it is used.
        /// </summary>
        public int Count()
        {
            return PlaceFirstQueue.Count;
        }

        /// <summary>
        /// To start processing elements in the queue.
        /// </summary>
        /// <param name="cancellationTokenSource"></param>
        /// <returns></returns>
        public async Task StartProcessing(CancellationTokenSource cancellationTokenSource)
        {
            // A run already marked Running makes this call return at once. The semaphore below
            // serializes a call that arrives before ProcessPlaceFirstQueue has set Running.
            if (taskStatus == RequestProcessorStatus.Running)
            {
                Log.LogInformation("PlaceFirstQueueProcessing | Queue ID: {QueueId} | Queue Count: {QueueCount} | Queue is already in processing state. Thread ID: {ThreadId}", queueId, PlaceFirstQueue.Count, Thread.CurrentThread.ManagedThreadId);
                return;
            }
            try
            {
                Log.LogInformation("PlaceFirstQueueProcessing | Waiting for Semaphore acquisition. Thread ID: {ThreadId}", Thread.CurrentThread.ManagedThreadId);
                // With a maximum count of 1, only one processing loop can hold the queue at a
                // time. A second caller waits here until the first releases the semaphore in
                // finally.
                await semaphore.WaitAsync();
                Log.LogInformation("PlaceFirstQueueProcessing | Semaphore acquired. Thread ID: {ThreadId}", Thread.CurrentThread.ManagedThreadId);

                Log.LogInformation("PlaceFirstQueueProcessing | Queue ID: {QueueId} | Queue Count: {QueueCount} | Initiated Queue Processing.", queueId, PlaceFirstQueue.Count);
                ResetTryCount();

                // Check whether cancellation was requested
                while (!cancellationTokenSource.IsCancellationRequested)
                {
                    // Start processing queue in the background to avoid blocking the main execution thread
                    await Task.Run(() =>
                    {
                        // One call handles requests until the queue is empty or a request stops
                        // processing. Both of those paths cancel the token and end the outer loop.
                        // The catch inside ProcessPlaceFirstQueue does not cancel, so after an
                        // error the loop calls it again.
                        ProcessPlaceFirstQueue(cancellationTokenSource);
                    });
                }

            }
            catch (Exception exception)
            {
                // Catching here ensures that the finally block still releases the semaphore, so a
                // failed run does not block later StartProcessing calls.
                Log.LogError(exception, "PlaceFirstQueueProcessing | Queue ID: {QueueId} | An error occurred while triggering queue's processing", queueId);
            }
            finally
            {
                // Release the semaphore
                semaphore.Release();
                Log.LogInformation("PlaceFirstQueueProcessing | Semaphore released. Thread ID: {ThreadId}", Thread.CurrentThread.ManagedThreadId);
            }
        }

        /// <summary>
        /// Get the last member of the queue.
        /// </summary>
        /// <returns> Last member of the queue. </returns>
        public SyncServiceRequest GetLastMember()
        {
            // LastOrDefault enumerates the queue to reach its tail and returns null when the queue
            // is empty.
            return PlaceFirstQueue.LastOrDefault();
        }

        public IEnumerable<SyncServiceRequest> GetMembers()
        {
            // Returns the live queue as an enumerable. Enumerating a ConcurrentQueue sees a
            // snapshot, so requests added during the enumeration do not appear.
            return PlaceFirstQueue.AsEnumerable();
        }

        /// <summary>
        /// Marks the status of all elements as cancelled based on given predicate
        /// </summary>
        /// <param name="shouldBeCancelled"></param>
        private void MarkAsCancelled(Predicate<SyncServiceRequest> shouldBeCancelled)
        {
            // Only the status is changed here. Cancelled requests remain queued until the
            // processor reaches them and runs their cleanup.
            foreach (var item in PlaceFirstQueue)
            {
                // Requests that are already cancelled are skipped, so each cancellation is logged
                // once. The predicate is evaluated only for requests that are not yet cancelled.
                if (item.RequestStatus != RequestStatus.Cancelled && shouldBeCancelled(item))
                {
                    Log.LogInformation("PlaceFirstDataQueueing | Queue ID: {QueueId} | Queue Count: {QueueCount} | Marking request ID: {RequestId} as cancelled: {RequestData}",
                        queueId, PlaceFirstQueue.Count, item.PlaceFirstMessageDto.ID, JsonConvert.SerializeObject(item.PlaceFirstMessageDto));

                    item.RequestStatus = RequestStatus.Cancelled;
                }
            }
        }

        /// <summary>
        /// To process elements in the queue one by one
        /// </summary>
        /// <param name="cancellationTokenSource"></param>
        private void ProcessPlaceFirstQueue(CancellationTokenSource cancellationTokenSource)
        {
            // StartProcessing resets the try count once before calling this method, which gives
            // each queued request a fresh attempt. A request left in WaitingToProcess is therefore
            // tried again the next time processing starts.
            try
            {
                taskStatus = RequestProcessorStatus.Running;

                // Iterate until the queue is empty
                while (!PlaceFirstQueue.IsEmpty)
                {
                    // Peek the first request in the queue
                    var peekSuccessful = PlaceFirstQueue.TryPeek(out SyncServiceRequest currentRequestData);
                    // TryPeek can fail when another thread empties the queue after the IsEmpty
                    // check. The loop then re-checks IsEmpty.
                    if (peekSuccessful)
                    {
                        var shouldContinue = ProcessRequestData(cancellationTokenSource, currentRequestData);
                        if (!shouldContinue)
                        {
                            break;
                        }
                    }
                }

                // When the loop ended by break, the queue is not empty. ProcessRequestData has
                // then already set the status and cancelled the token.
                if (PlaceFirstQueue.IsEmpty)
                {
                    taskStatus = RequestProcessorStatus.Completed;
                    // A request added just before Completed was set is picked up by the next loop.
                    if (PlaceFirstQueue.IsEmpty)
                    {
                        Log.LogInformation("PlaceFirstQueueProcessing | Queue ID: {QueueId} | Queue Processing stopped as queue is empty.", queueId);
                        // Cancel the task when the queue is empty
                        cancellationTokenSource.Cancel();
                    }
                }
            }
            catch (Exception exception)
            {
                // The token is not cancelled here, so StartProcessing's loop runs
                // ProcessPlaceFirstQueue again.
                taskStatus = RequestProcessorStatus.Canceled;
                Log.LogError(exception, "PlaceFirstQueueProcessing | Queue ID: {QueueId} | An error occurred while processing queue", queueId);
            }           
        }

        /// <summary>
        /// Processes next request which is in queue.
        /// </summary>
        /// <param name="cancellationTokenSource">cancellation token source to cancel queue processing when necessary</param>
        /// <returns></returns>
        private bool ProcessRequestData(CancellationTokenSource cancellationTokenSource, SyncServiceRequest currentRequestData)
        {
            // Returns false only for the Preserved case and for the over-limit case. Both also
            // cancel the token.
            var shouldContinueProcessingNextItems = true;

            // The count rises on every peek, including for cancelled requests, and is checked
            // against MaxTryCount only in the default case.
            currentRequestData.TryCount += 1;
            string serializedRequestData = JsonConvert.SerializeObject(currentRequestData.PlaceFirstMessageDto);

            Log.LogInformation("PlaceFirstQueueProcessing | Queue ID: {QueueId} | Peeked element from queue: {SerializedRequestData}", queueId, serializedRequestData);
            switch (currentRequestData.RequestStatus)
            {
                // Cleanup gets the queue ID and the message. No dequeue happens in this branch.
                case RequestStatus.Cancelled:
                    Log.LogInformation("PlaceFirstQueueProcessing | Queue ID: {QueueId} | Invoking clean up on request: {SerializedRequestData}", queueId, serializedRequestData);
                    // Clean up the same as we are not doing anything
                    currentRequestData.OnCleanup(queueId, currentRequestData.PlaceFirstMessageDto);
                    break;
                // The request is only dequeued. Neither OnCleanup nor OnError is invoked, and no
                // response is produced.
                case RequestStatus.NonRecoverableError:
                    // Unexpected error encountered, do not send any response to client. Just do clean up and continue processing next element in queue.
                    PlaceFirstQueue.TryDequeue(out _);
                    break;
                // The request stays at the head and processing stops. Any later run peeks this
                // request first and stops again, until it is removed or its status changes.
                case RequestStatus.Preserved:
                    Log.LogInformation("PlaceFirstQueueProcessing | Queue ID: {QueueId} | Queue processing stopped due to preserved request: {SerializedRequestData}", queueId, serializedRequestData);
                    taskStatus = RequestProcessorStatus.Canceled;
                    // Not cleaning up request as it errored
                    cancellationTokenSource.Cancel();
                    shouldContinueProcessingNextItems = false;
                    break;
                default:
                    // With MaxTryCount equal to 1, the first peek of a run gives TryCount 1 and
                    // OnProcessing runs. If the same request is still at the head with an
                    // unchanged status on the next peek, TryCount becomes 2 and the else branch
                    // stops the queue.
                    if (currentRequestData.TryCount <= MaxTryCount)
                    {
                        currentRequestData.RequestStatus = RequestStatus.InProgress;
                        Log.LogInformation("PlaceFirstQueueProcessing | Queue ID: {QueueId} | Try Count: {TryCount} | Invoking action on request: {SerializedRequestData}", queueId, currentRequestData.TryCount, serializedRequestData);
                        // OnProcessing is responsible for the outcome. This method logs only Item1
                        // of the returned tuple and ignores the ProcessingResult. Item1 is
                        // serialized as it stands, even if it is null.
                        var response = currentRequestData.OnProcessing(currentRequestData);
                        PlaceFirstMessageDto responseDto = response.Item1;
                        Log.LogInformation("PlaceFirstQueueProcessing | Queue ID: {QueueId} | Try Count: {TryCount} | Response After processing: {ResponseDto}", queueId, currentRequestData.TryCount, JsonConvert.SerializeObject(responseDto));
                    }
                    else
                    {
                        // Resetting the status to WaitingToProcess leaves the request eligible for
                        // the default branch. ResetTryCount gives it a new attempt the next time
                        // processing starts.
                        currentRequestData.RequestStatus = RequestStatus.WaitingToProcess;
                        taskStatus = RequestProcessorStatus.Canceled;
                        cancellationTokenSource.Cancel();
                        Log.LogInformation("PlaceFirstQueueProcessing | Queue ID: {QueueId} | This request has been tried 5 times: {SerializedRequestData}", queueId, serializedRequestData);
                        shouldContinueProcessingNextItems = false;
                    }
                    break;
            }
            return shouldContinueProcessingNextItems;
        }


        /// <summary>
        /// Resetting the try count to 0 after every restart
        /// </summary>
        private void ResetTryCount()
        {
            foreach (var item in PlaceFirstQueue)
            {
                item.TryCount = 0;
            }
        }
    }
}
