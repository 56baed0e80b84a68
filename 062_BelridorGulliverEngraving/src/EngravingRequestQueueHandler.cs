/*
 * Queues personalization ids that need engraving layouts and works through them one at a time on a
 * single background task. Subscribe stores an optional callback for each id and enqueues the id
 * unless it is already waiting, then starts the background task if none exists. The task peeks at
 * the head id and asks the engraving service for its layout, with a two-minute limit. It then
 * downloads the transparent button images, invokes and removes the id's callback, and only after
 * that dequeues the id. When the queue empties or cancellation is seen, a continuation signals
 * taskDoneEvent and clears the task so the next Subscribe starts a new one; Dispose cancels, waits
 * briefly and drains the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Engraving
{
    [BelridorLogging]
    internal sealed class EngravingRequestQueueHandler : IEngravingRequestQueueHandler, IDisposable
    {
        /// <summary>
        /// Holds ids waiting to be processed; the head id stays in the queue while it is being
        /// fetched, so a repeated Subscribe for that id does not enqueue it twice.
        /// </summary>
        private readonly IBelridorConcurrentQueue<Guid> requestQueue;
        private CancellationTokenSource cancellationTokenSource;
        private Task schedularTask;
        /// <summary>
        /// Maps each id to the single callback that receives its results; created lazily by
        /// EventHandlerList and emptied entry by entry after each callback runs.
        /// </summary>
        private Dictionary<Guid, Action<Guid, List<EngravingDownloadedData>>> eventHandlerList;
        /// <summary>
        /// Starts unsignaled, is reset when the background loop begins and is set by its
        /// continuation; Dispose waits on it.
        /// </summary>
        private readonly ManualResetEvent taskDoneEvent = new ManualResetEvent(false);
        private readonly DownloadManager downloadManager;
        private readonly IEngravingService engravingService;
        private bool isDisposed;
        /// <summary>
        /// Milliseconds allowed for the engraving service call: 120000 ms is two minutes.
        /// </summary>
        private readonly int GetEngravingDataTimeOut = 120000;
        /// <summary>
        /// Makes the duplicate check and the enqueue in Subscribe one step, so two callers with the
        /// same id cannot both enqueue it.
        /// </summary>
        private readonly object requestQueueLockObject = new object();
        /// <summary>
        /// Makes the check of schedularTask and its creation or clearing one step.
        /// </summary>
        private readonly object schedularTaskLockObject = new object();


        internal EngravingRequestQueueHandler(IEngravingService engravingService, DownloadManager downloadManager)
        {
            this.engravingService = engravingService;
            this.downloadManager = downloadManager;
            requestQueue = EngravingServicesContainer.GetBelridorConcurrentQueue<Guid>();
        }

        internal bool IsDisposed => isDisposed;

        private static ILogger<EngravingRequestQueueHandler> Log => BelridorLogging<EngravingRequestQueueHandler>.Log;

        private Dictionary<Guid, Action<Guid, List<EngravingDownloadedData>>> EventHandlerList
        {
           get
            {
                if (eventHandlerList == null)
                {
                    eventHandlerList = new Dictionary<Guid, Action<Guid, List<EngravingDownloadedData>>>();
                }

                return eventHandlerList;
            }
        }

        /// <summary>
        /// Subscribe is used for adding personalization id of configuration that required engraving. 
        /// </summary>
        /// <param name="personalizationId">It is the unique id that uniquely identifies engraving data for that button of the configuration.</param>
        /// <param name="EngravingDataFoundCallBack">  callback will be invoked after successfull fetching of data.
        /// Expected output, callback will provide personalization id and engravig data.</param>
        public void Subscribe(Guid personalizationId, Action<Guid, List<EngravingDownloadedData>> EngravingDataFoundCallBack)
        {
            lock(requestQueueLockObject)
            {
                // Don't enqueue if id is already present in queue.
                Guid Id = requestQueue.AsEnumerable().FirstOrDefault(requestId => requestId.Equals(personalizationId));

                if (EngravingDataFoundCallBack != null)
                {
                    // TryAdd keeps the first callback for an id: a second Subscribe for an id
                    // whose callback is still pending adds nothing, and a null callback is never
                    // stored.
                    EventHandlerList.TryAdd(personalizationId, EngravingDataFoundCallBack);
                    Log.LogInformation("Callback for engraving data requested for engraving id {PersonalizationId} is added.", personalizationId);

                }

                // An id that is already queued only gains its callback here; its result arrives
                // when the queued entry is processed.
                if (Id != Guid.Empty)
                {
                    return;
                }

                requestQueue.Enqueue(personalizationId);
                Log.LogInformation("Request for engraving images requested for engraving id {PersonalizationId} is enqueued.", personalizationId);
            }

            // Called after the lock is released, so starting the scheduler does not hold
            // requestQueueLockObject.
            StartSchedularTaskIfRequired();
        }

        /// <summary>
        /// Starts the background scheduler task for processing requestQueue.
        /// </summary>
        private void StartSchedularTaskIfRequired()
        {
            lock (schedularTaskLockObject)
            {
                if (schedularTask == null)
                {
                    // Installs a plain SynchronizationContext on the calling thread so
                    // FromCurrentSynchronizationContext has one to capture; a plain context posts work
                    // to the thread pool, so the continuation below runs there.
                    SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                    TaskScheduler uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();

                    // A token source left over from an earlier start is reused rather than replaced.
                    if (cancellationTokenSource == null)
                    {
                        cancellationTokenSource = new CancellationTokenSource();
                    }

                    CancellationToken cancellationToken = cancellationTokenSource.Token;

                    DefineSchedularTask(uiScheduler, cancellationToken);
                }
            }
        }

        /// <summary>
        /// Defines the scheduler task
        /// </summary>
        /// <param name="taskScheduler">Current Context Scheduler</param>
        private void DefineSchedularTask(TaskScheduler taskScheduler, CancellationToken cancellationToken)
        {
            // Created cold and tied to the token: if the token is already cancelled when Start
            // runs, the body is skipped and the task ends cancelled.
            schedularTask = new Task(() =>
            {
                taskDoneEvent.Reset();
                while (!requestQueue.IsEmpty)
                {
                    ProcessRequestQueue();
                    // Cancellation is checked only between items, so an item being fetched always
                    // finishes, including its callback.
                    if(cancellationToken.IsCancellationRequested )
                        break;
                }
                Log.LogInformation("RequestQueue is empty so, schedularTask is finishing.");
            }, cancellationToken);



            // TaskContinuationOptions.None runs this after any outcome, including faulted or
            // cancelled, so the done signal and the reset of schedularTask always happen.
            schedularTask.ContinueWith((task) =>
            {
                bool restartIfPending = !cancellationToken.IsCancellationRequested;
                taskDoneEvent.Set();
                CleanSchedularTask();
                // Ids enqueued after the loop saw an empty queue are picked up by a new task.
                if (restartIfPending && !requestQueue.IsEmpty)
                {
                    StartSchedularTaskIfRequired();
                }
            }, System.Threading.CancellationToken.None, TaskContinuationOptions.None, taskScheduler);
            //Any exception occurred while processing scheduler task or framework level exception get handled here, do clean-up.


            schedularTask.Start(TaskScheduler.Default);
            Log.LogInformation("SchedularTask started for getting images");
        }

        /// <summary>
        /// Process the requestQueue.
        /// First taking engraving information(for personalization id) from peek of requestQueue.
        /// Gets all the images from Network and save that to local db asynchronously, but waits for the results.
        /// </summary>
        private void ProcessRequestQueue()
        {
            // Peeks instead of dequeuing: the id stays visible to the duplicate check in Subscribe
            // until its fetch and callback are done.
            if (requestQueue.TryPeek(out var personalizationId))
            {
                try
                {
                    GetImagesFromEngravingService(personalizationId);
                }

                catch (Exception ex)
                {
                    Log.LogError(ex, "Exception occurred - {ErrorMessage}", ex.Message);
                }
                finally
                {
                    // Dequeuing in finally removes the head even after a failure, so the loop
                    // moves on instead of retrying the same id forever.
                    lock (requestQueueLockObject)
                    {
                        requestQueue.TryDequeue(out _);
                        // A callback registered after the previous one ran needs the id queued again.
                        if (EventHandlerList.ContainsKey(personalizationId))
                        {
                            requestQueue.Enqueue(personalizationId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method is responsible for asynchronously getting images from Networks and downloads those images to local.
        /// </summary>
        /// <param name="personalizationId"></param>
        private void GetImagesFromEngravingService(Guid personalizationId)
        {
            // Always take the personalizationId in uppercase because swagger needs it.
            string personalizationIdForService = personalizationId.ToString().ToUpper();

            Log.LogInformation("Started fetching images for engraving id {PersonalizationId}.", personalizationIdForService);
            EngravingInfoResponseDto engravingInfoResponseDto;
            List<EngravingDownloadedData> engravingDownloadedData = new List<EngravingDownloadedData>();
            try
            {
                List<EngravingInfoRequestDto> requestDto = new List<EngravingInfoRequestDto>{
                                                                                new EngravingInfoRequestDto
                                                                                { Personalization_ID = personalizationIdForService }
                                                                            };
                // The source cancels itself after GetEngravingDataTimeOut; .Result blocks this
                // background thread, and a failure or timeout surfaces as an exception caught
                // below.
                using (CancellationTokenSource cts = new CancellationTokenSource(GetEngravingDataTimeOut))
                {
                    // This task awaiting will only be called by background thread. It is not blocking UI thread.
                    engravingInfoResponseDto = engravingService.GetEngravingData(requestDto, cts.Token).Result;
                }
                Log.LogInformation("Engraving DTO found successfully for {PersonalizationId}", personalizationIdForService);
                Log.LogInformation("Response: {EngravingDto}", engravingInfoResponseDto?.ToString());

                // An invalid response leaves engravingDownloadedData empty, and the callback still
                // runs with that empty list.
                if (IsValidEngravingDTO(engravingInfoResponseDto))
                {
                   
                        // First throws if no entry matches the id case-insensitively; that lands
                        // in the catch below, and the callback gets an empty list.
                        EngravingInfo engravingInfo = engravingInfoResponseDto.Payload.EngravingInfos
                                            .First(d => d.Personalization_ID
                                            .Equals(personalizationIdForService, StringComparison.OrdinalIgnoreCase));
                        
                        // Positions without Button_Images are skipped; each remaining position
                        // contributes one link, taken from its transparent image.
                        List<string> imagesDownloadLink = engravingInfo.Position_Information
                        .Where(pos => pos.Button_Images != null)
                        .Select(position => position.Button_Images)
                        .Select(image => image.Transparent_Image)
                        .ToList();

                    // Blocks until the images for this id are downloaded; GetEngravingImageData
                    // then turns the returned mapping into the per-button result list.
                    IDictionary<string, string> downloadedFilesMapping =
                                    downloadManager.GetDownloadedImagesAsync(
                                                            personalizationId,
                                                            engravingInfo.Image_Base_URL,
                                                            imagesDownloadLink)
                                                            .Result;

                    engravingDownloadedData = engravingInfo.GetEngravingImageData(downloadedFilesMapping);
                    Log.LogInformation("Downloaded data: {DownloadedData}", string.Join(",",engravingDownloadedData));
                }
                else
                {
                    Log.LogInformation("Invalid DTO received");
                }

            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Fetching of engraving details from engraving service aborted");
                // The exception is reported at medium severity and not rethrown, so the finally
                // block still delivers results and the loop continues.
                ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Medium);
            }
            finally
            {
                // Runs after success, an invalid response or an exception, so a subscriber is
                // called whether or not the fetch worked; the call happens on the background
                // thread, and the entry is removed under the lock before the call so a later
                // Subscribe can register again.
                Action<Guid, List<EngravingDownloadedData>> callback = null;
                lock (requestQueueLockObject)
                {
                    if (EventHandlerList.TryGetValue(personalizationId, out callback))
                    {
                        Log.LogInformation("Removing callback of data provider for engraving id {PersonalizationId}", personalizationIdForService);
                        EventHandlerList.Remove(personalizationId);
                    }
                }

                if (callback != null)
                {
                    Log.LogInformation("Calling callback of data provider for engraving id {PersonalizationId}", personalizationIdForService);
                    callback.Invoke(personalizationId, engravingDownloadedData);
                }
            }
        }

        /// <summary>
        /// Validate EngravingDTO sent by webservice
        /// </summary>
        /// <param name="engravingDTO">object that contains engraving configuration for a personalization id.</param>
        /// <returns>true if all tests pass otherwise returns false</returns>
        private bool IsValidEngravingDTO(EngravingInfoResponseDto engravingDTO)
        {
            // Requires a response, a payload and at least one engraving entry.
            return engravingDTO != null && engravingDTO.Payload != null && engravingDTO.Payload.EngravingInfos.Any();
        }

        /// <summary>
        /// This method clea the scheduler task.
        /// </summary>
        private void CleanSchedularTask()
        {
            // Cancelling stops the loop after its current item; clearing both fields lets the next
            // StartSchedularTaskIfRequired build a fresh task and token source.
            lock (schedularTaskLockObject)
            {
                cancellationTokenSource?.Cancel();
                cancellationTokenSource = null;
                schedularTask = null;
            }
            Log.LogInformation("SchedularTask is cleared.");
        }

        public void Dispose()
        {
            CleanSchedularTask();
            // Waits at most 500 ms for the loop to end; because the event starts unsignaled, a
            // handler whose task never ran waits the full 500 ms.
            taskDoneEvent?.WaitOne(500);
            // Discards ids that were never processed; their callbacks are not invoked.
            while (!requestQueue.IsEmpty)
            {
                requestQueue.TryDequeue(out _);
            }
            isDisposed = true;
        }

        internal int GetCurrentRequestsInQueue()
        {
            return requestQueue.Count;

        }

        /// <summary>
        /// Counts callbacks still waiting for their results.
        /// </summary>
        internal int GetCurrentRequestsHandlers()
        {
            if (EventHandlerList == null)
            {
                return 0;
            }
            return EventHandlerList.Count;

        }
    }
}
