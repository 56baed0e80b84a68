/*
 * Serves engraved-button image records to callers. It returns cached data at once, or a loading or
 * error placeholder while the real image is fetched in the background. The first request for a
 * store data entry registers its callback and starts a background task. That task validates the
 * engraving with the engraving service, clones or flags it when it is invalid, and subscribes the
 * resulting id with the queue handler. When the queue handler reports results through
 * EngravingDataFoundCallBack, the data is cached and each waiting callback gets a per-button
 * record; the all-data-fetched event is set once no callbacks remain. The callback map and the
 * replacement map share one lock, and the cache has its own locks for creation and editing.
 */
namespace Belridor.Gulliver.Engraving
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using Belridor.Gulliver.CommonServices;
    using Belridor.Gulliver.CoreInfrastructure.Configuration;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Responsible for hitting backend api.
    /// </summary>
    [BelridorLogging]
    internal sealed class PStoreEngravingDataProvider : IEngravingDataProvider, IDisposable
    {
        /// <summary>
        /// Created lazily through the Cache property; CleanUp sets it back to null so the next
        /// access builds a fresh cache.
        /// </summary>
        private EngravingImageCache cache;
        /// <summary>
        /// Maps each requested store data to its gang/button positions, and each position to the
        /// callbacks still waiting for it. A key is removed as soon as its results are delivered,
        /// so a present key means a fetch is pending.
        /// </summary>
        private Dictionary<EngravingStoreData, Dictionary<PStoreEngravingPosition, List<Action<EngravingDownloadedData>>>> eventHandlerList;
        private readonly string downloadPath;
        private readonly string loadingImagePath;
        private readonly string errorImagePath;
        private readonly IEngravingRequestQueueHandler queueHandler;
        /// <summary>
        /// Guards only the lazy creation in the Cache property.
        /// </summary>
        private readonly object cacheCreationLockObject = new object();
        /// <summary>
        /// Serialises Cache.Add calls made from AddInCache.
        /// </summary>
        private readonly object cacheEditingLockObject = new object();
        /// <summary>
        /// Guards the callback map, the replacement map and the Reset/Set calls on allDataFetched
        /// so they change together.
        /// </summary>
        private readonly object eventHandlerListEditingLockObject = new object();
        /// <summary>
        /// Remembers which store data was used in place of a requested one after validation. Later
        /// requests for the same original then go straight to the replacement without validating
        /// again.
        /// </summary>
        private readonly Dictionary<EngravingStoreData, EngravingStoreData> replacementByRequestedData = new Dictionary<EngravingStoreData, EngravingStoreData>();
        private readonly string baseFolderPath = "Engraving";
        private readonly string loadingImageFileName = "Loading.png";
        private readonly string errorImageFileName = "Error.png";
        /// <summary>
        /// Starts signalled so WaitForDataLoading returns at once when nothing was ever requested.
        /// It is reset when a new fetch is subscribed and set when no callbacks remain or on
        /// CleanUp.
        /// </summary>
        private readonly ManualResetEvent allDataFetched = new ManualResetEvent(true);
        /// <summary>
        /// Timeout in milliseconds (30 s) for the validate and lock service calls.
        /// </summary>
        private readonly int EngravingServiceTimeOut = 30000;
        /// <summary>
        /// Timeout in milliseconds (120 s) for the clone call.
        /// </summary>
        private readonly int CloneEngravingServiceTimeOut = 120000;
        private readonly IEngravingService engravingService;
        /// <summary>
        /// Clone results count only when their status code equals this value.
        /// </summary>
        private const int ValidStatusCode = 200;
        private bool isDisposed;

        internal bool IsDisposed
        {
            get
            {
                return isDisposed;
            }
        }

        /// <summary>
        /// Only computes paths here; the folder and placeholder files are created on first use by
        /// GetLoadingImagePath or GetErrorImagePath.
        /// </summary>
        internal PStoreEngravingDataProvider(IEngravingRequestQueueHandler handler, IEngravingService engravingService)
        {
            queueHandler = handler;
            this.engravingService = engravingService;
            downloadPath = Path.Combine(GulliverCoreConfiguration.Instance.ProjectDataDirectory, baseFolderPath);
            loadingImagePath = Path.Combine(downloadPath, loadingImageFileName);
            errorImagePath = Path.Combine(downloadPath, errorImageFileName);
        }

        /// <summary>
        /// Double-checked creation: the unlocked null test avoids locking on every read, and the
        /// second test inside the lock stops two threads from both creating a cache.
        /// </summary>
        private EngravingImageCache Cache
        {
            get
            {
                var current = cache;
                if (current == null)
                {
                    lock (cacheCreationLockObject)
                    {
                        if (cache == null)
                        {
                            cache = new EngravingImageCache();
                        }

                        current = cache;
                    }
                }

                return current;
            }
        }

        /// <summary>
        /// Creates the map on first read under the same lock used for edits; callers that already
        /// hold that lock can still use this property because C# locks are re-entrant.
        /// </summary>
        internal Dictionary<EngravingStoreData, Dictionary<PStoreEngravingPosition, List<Action<EngravingDownloadedData>>>> EventHandlerList
        {
            get
            {
                lock (eventHandlerListEditingLockObject)
                {
                    return eventHandlerList ?? (eventHandlerList = new Dictionary<EngravingStoreData, Dictionary<PStoreEngravingPosition, List<Action<EngravingDownloadedData>>>>());
                }
            }
        }

        /// <summary>
        /// Passes gang -1, which makes cache lookups ignore the gang and lets delivered results
        /// match any gang with the same button number.
        /// </summary>
        public EngravingDownloadedData GetEngravingData(int positionNumber, EngravingStoreData engravingStoreData, Action<EngravingDownloadedData> ImageFoundCallBack)
        {
            return GetEngravingData(-1, positionNumber, engravingStoreData, ImageFoundCallBack);
        }

        /// <summary>
        /// Looks up the cached record for the button first and builds an empty one when none
        /// exists. A record that still has no path, or whose store data does not use these images,
        /// gets a placeholder and a callback subscription. If the cache already holds the id, the
        /// placeholder is the error image; if not, it is the loading image for image-backed data.
        /// Otherwise the path is left empty.
        /// </summary>
        public EngravingDownloadedData GetEngravingData(int gangNumber, int positionNumber, EngravingStoreData engravingStoreData, Action<EngravingDownloadedData> ImageFoundCallBack)
        {
            Log.LogInformation("Engraving images requested for gang number {GangNumber} and button number {PositionNumber} for request where {EngravingStoreData}", gangNumber, positionNumber, engravingStoreData);
            EngravingDownloadedData data = GetEngravingDataFromCache(gangNumber, positionNumber, engravingStoreData.Id);
            var imagePath = string.Empty;
            if (data == null)
            {
                data = new EngravingDownloadedData
                {
                    PostionNumber = positionNumber,
                    Gang = gangNumber,
                    IsCorrupted = false,
                };
            }

            if (string.IsNullOrWhiteSpace(data.DownloadedImagePath) || !engravingStoreData.UsesPstoreImages)
            {
                // An id that already has cache entries but no path for this button has finished
                // downloading, so the error image is shown rather than the loading image.
                if (Cache.Contains(engravingStoreData.Id))
                {
                    imagePath = GetErrorImagePath();
                }
                else if (engravingStoreData.UsesPstoreImages)
                {
                    imagePath = GetLoadingImagePath();
                    data.IsLoadingImage = true;
                }

                data.DownloadedImagePath = imagePath;
                // The callback is registered even though a placeholder is returned now, so the
                // caller later receives the final path through it.
                AddSubscriptions(gangNumber, positionNumber, engravingStoreData, ImageFoundCallBack);
            }

            Log.LogInformation("Returned path for gang number {GangNumber} and button number {PositionNumber} for request where {EngravingStoreData} is {ImagePath}", gangNumber, positionNumber, engravingStoreData, imagePath);
            return data;
        }

        /// <summary>
        /// Blocks the calling thread until every pending fetch has delivered its callbacks or
        /// CleanUp runs.
        /// </summary>
        public void WaitForDataLoading()
        {
            allDataFetched.WaitOne();
        }

        /// <summary>
        /// True for an empty collection, or when every id has cache entries and all of them have a
        /// non-blank path. For example, ids {5, 7} where 7 has one entry with a blank path gives
        /// false.
        /// </summary>
        public bool IsAllDataLoaded(IEnumerable<EngravingStoreData> engravingStoreDataCollection)
        {
            return !engravingStoreDataCollection.Any() || !engravingStoreDataCollection.Any(engravingStoreData => !IsAllDataPresentInCache(engravingStoreData.Id));
        }

        /// <summary>
        /// An id with no cached entries counts as not loaded.
        /// </summary>
        private bool IsAllDataPresentInCache(int id)
        {
            IList<EngravingDownloadedData> cachedData = Cache.GetEngravingData(id);
            if (cachedData.Any())
            {
                return cachedData.All(cachedButtonData => !string.IsNullOrWhiteSpace(cachedButtonData.DownloadedImagePath));
            }
            else
            {
                return false;
            }
        }

        internal EngravingDownloadedData GetEngravingDataFromCache(int positionNumber, int id)
        {
            return Cache.GetEngravingData(id, positionNumber);
        }

        /// <summary>
        /// Gang -1 selects the two-argument cache lookup, which does not filter by gang.
        /// </summary>
        internal EngravingDownloadedData GetEngravingDataFromCache(int gangNumber, int positionNumber, int id)
        {
            if (gangNumber == -1)
            {
                return Cache.GetEngravingData(id, positionNumber);
            }

            return Cache.GetEngravingData(id, gangNumber, positionNumber);
        }

        /// <summary>
        /// Stores the callback for image found.
        /// </summary>
        /// <param name="gangNumber">Represents the current gang number.</param>
        /// <param name="positionNumber">Represents the button position number.</param>
        /// <param name="engravingStoreData">Represents the engraving store data.</param>
        /// <param name="ImageFoundCallBack">Represnets the callback to be called once image is downloaded.</param>
        private void AddSubscriptions(int gangNumber, int positionNumber, EngravingStoreData engravingStoreData, Action<EngravingDownloadedData> ImageFoundCallBack)
        {
            // Without a callback nothing is registered and no fetch is started, so such a caller
            // only ever gets what the cache already holds.
            if (ImageFoundCallBack == null)
            {
                return;
            }

            bool shouldSubscribeForValidation = false;
            EngravingStoreData replacementToFetch = null;
            lock (eventHandlerListEditingLockObject)
            {
                // Once a store data has been replaced, callbacks are filed under the replacement.
                // A new fetch is queued only if that key had no entry, for example after earlier
                // results were delivered and the key was removed.
                if (replacementByRequestedData.TryGetValue(engravingStoreData, out EngravingStoreData replacementDataUsed))
                {
                    var isReplacementNotPresent = AddCallbackInEventHandlerList(gangNumber, positionNumber, replacementDataUsed, ImageFoundCallBack);
                    replacementToFetch = isReplacementNotPresent ? replacementDataUsed : null;
                }
                else
                {
                    // Only the first callback for a key starts validation; later callbacks join
                    // the list and share that one fetch.
                    shouldSubscribeForValidation = AddCallbackInEventHandlerList(gangNumber, positionNumber, engravingStoreData, ImageFoundCallBack);
                }

                if (shouldSubscribeForValidation || replacementToFetch != null)
                {
                    // Reset happens inside the lock, before any background work starts. This way a
                    // WaitForDataLoading call made after this method returns cannot slip through,
                    // and the Set in EngravingDataFoundCallBack, taken under the same lock, cannot
                    // interleave with it.
                    allDataFetched.Reset();
                }
            }

            if (replacementToFetch != null)
            {
                // The replacement has already been validated, so it is subscribed directly on a
                // worker thread.
                Task.Run(() =>
                {
                    queueHandler.Subscribe(replacementToFetch.PersonalizationId, EngravingDataFoundCallBack);
                });
            }

            if (shouldSubscribeForValidation)
            {
                // Validation makes blocking service calls, so it runs on a worker thread and the
                // caller gets its placeholder immediately.
                Task.Run(() =>
                {
                    ValidateAndSubscribe(engravingStoreData);
                });
            }
        }

        private void ValidateAndSubscribe(EngravingStoreData engravingStoreData)
        {
            // Falls back to the requested data if validation throws, so the download is still
            // attempted with the original id.
            var dataToFetch = engravingStoreData;

            try
            {
                dataToFetch = GetEngravingRequestDataAfterValidation(engravingStoreData);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while getting engraving request data after validation- {ErrorMessage}", ex.Message);
            }
            finally
            {
                // When validation produced different store data, the mapping is recorded and the
                // waiting callbacks are moved to the new key before subscribing. This matters
                // because EngravingDataFoundCallBack finds callbacks only by the id of the key.
                if (!engravingStoreData.Equals(dataToFetch))
                {
                    lock (eventHandlerListEditingLockObject)
                    {
                        replacementByRequestedData[engravingStoreData] = dataToFetch;
                        UpdateEventHandlerListWithClonedData(engravingStoreData, dataToFetch);
                    }
                }

                // In finally so a subscription always happens; the queue handler later reports
                // results for this id through EngravingDataFoundCallBack.
                queueHandler.Subscribe(dataToFetch.PersonalizationId, EngravingDataFoundCallBack);
            }
        }

        /// <summary>
        /// Stores the callback for image found.
        /// </summary>
        /// <param name="gangNumber">Represents the current gang number.</param>
        /// <param name="positionNumber">Represents the button position number.</param>
        /// <param name="engravingStoreData">Represents the engraving store data.</param>
        /// <param name="ImageFoundCallBack">Represnets the callback to be called once image is downloaded.</param>
        private bool AddCallbackInEventHandlerList(int gangNumber, int positionNumber, EngravingStoreData engravingStoreData, Action<EngravingDownloadedData> ImageFoundCallBack)
        {
            // Returns true only when the store data key itself is new; adding a new position under
            // an existing key returns false.
            bool isNewEntry = false;
            lock (eventHandlerListEditingLockObject)
            {
                // Positions compare by gang and button value, so repeated requests for the same
                // button share one callback list.
                var position = new PStoreEngravingPosition(gangNumber, positionNumber);
                if (!EventHandlerList.ContainsKey(engravingStoreData))
                {
                    EventHandlerList.Add(engravingStoreData, new Dictionary<PStoreEngravingPosition, List<Action<EngravingDownloadedData>>>());
                    isNewEntry = true;
                }

                if (!EventHandlerList[engravingStoreData].ContainsKey(position))
                {
                    EventHandlerList[engravingStoreData].Add(position, new List<Action<EngravingDownloadedData>>());
                }

                EventHandlerList[engravingStoreData][position].Add(ImageFoundCallBack);
            }

            Log.LogInformation("Callback for engraving image requested for button number {PositionNumber} for request where {EngravingStoreData} is added.", positionNumber, engravingStoreData);
            return isNewEntry;
        }

        /// <summary>
        /// Moves all callbacks from the old key to the new one; nothing happens if the old key is
        /// absent.
        /// </summary>
        private void UpdateEventHandlerListWithClonedData(EngravingStoreData oldData, EngravingStoreData newClonedData)
        {
            Log.LogInformation("Updating Callbacks for engraving image requested for engraving id {PersonalizationId} with model number {ModelNumber}.", newClonedData.PersonalizationId, newClonedData.EngravingModelNumber);

            lock (eventHandlerListEditingLockObject)
            {
                if (EventHandlerList.ContainsKey(oldData))
                {
                    var engravingPositionList = EventHandlerList[oldData];
                    if (!EventHandlerList.ContainsKey(newClonedData))
                    {
                        // The old key's inner dictionary object is reused as is for the new key.
                        EventHandlerList.Add(newClonedData, engravingPositionList);
                    }
                    else
                    {
                        // The new key already exists, so positions are merged one by one and
                        // callbacks for shared positions are appended to the existing list.
                        foreach (KeyValuePair<PStoreEngravingPosition, List<Action<EngravingDownloadedData>>> position in engravingPositionList)
                        {
                            if (!EventHandlerList[newClonedData].ContainsKey(position.Key))
                            {
                                EventHandlerList[newClonedData].Add(position.Key, position.Value);
                            }
                            else
                            {
                                EventHandlerList[newClonedData][position.Key].AddRange(position.Value);
                            }
                        }
                    }

                    // Removing the old key keeps a result for the old id from also reaching these
                    // callbacks.
                    EventHandlerList.Remove(oldData);
                }
            }
        }

        /// <summary>
        /// A null or valid validation result returns the input unchanged. If the result is invalid
        /// and the clone returns a parseable id, the method returns store data with the new id and
        /// flags (true, false), after sending a lock request. If the clone id cannot be parsed, the
        /// input is returned with a warning. If there is no clone result at all, the method returns
        /// the same id with flags (true, true).
        /// </summary>
        private EngravingStoreData GetEngravingRequestDataAfterValidation(EngravingStoreData engravingStoreData)
        {
            EngravingStoreData requestDataAfterValidation = engravingStoreData;
            ValidationInfoDto validationResult = GetValidationResponse(engravingStoreData);
            if (validationResult != null && !validationResult.IsValid)
            {
                var cloneEngravingResponse = GetCloneEngravingResponse(engravingStoreData);
                if (cloneEngravingResponse != null)
                {
                    if (Guid.TryParse(cloneEngravingResponse.NewEngravingID, out Guid newEngravingId))
                    {
                        requestDataAfterValidation = new EngravingStoreData(
                                                            newEngravingId,
                                                            engravingStoreData.EngravingModelNumber,
                                                            engravingStoreData.GangNumber,
                                                            true,
                                                            false);
                        var lockEngravingRequestList = new List<LockEngravingRequestDto>
                        {
                            new LockEngravingRequestDto
                            {
                                // Upper-cased to match how the validation and clone requests send
                                // ids.
                                EngravingID = cloneEngravingResponse.NewEngravingID.ToUpper(),
                                ProjectNumber = string.Empty,
                            },
                        };

                        // no need to wait for lock to return
                        using (var timeoutCancellationTokenSource = new CancellationTokenSource(EngravingServiceTimeOut))
                        {
                            engravingService.LockEngravingID(lockEngravingRequestList, timeoutCancellationTokenSource.Token);
                        }
                    }
                    else
                    {
                        Log.LogWarning("Invalid guid {NewEngravingId} returned from clone engraving api for request where {EngravingStoreData}", cloneEngravingResponse.NewEngravingID, engravingStoreData);
                    }
                }
                else
                {
                    requestDataAfterValidation = new EngravingStoreData(
                                                            engravingStoreData.PersonalizationId,
                                                            engravingStoreData.EngravingModelNumber,
                                                            engravingStoreData.GangNumber,
                                                            true,
                                                            true);
                }
            }

            return requestDataAfterValidation;
        }

        /// <summary>
        /// Waits on the service task synchronously. Any failure, including a timeout from the
        /// token, is logged and yields null, which the caller treats as nothing to change.
        /// </summary>
        private ValidationInfoDto GetValidationResponse(EngravingStoreData engravingStoreData)
        {
            ValidationInfoDto validationResult = null;
            try
            {
                Log.LogInformation("Getting validation result for {PersonalizationId} with model number {ModelNumber}", engravingStoreData.PersonalizationId, engravingStoreData.EngravingModelNumber);

                var engravingRequestDetailList = new List<ValidationRequestDto>();
                // The id is sent upper-case, and matching below ignores case on both the id and
                // the model number.
                var engravingId = engravingStoreData.PersonalizationId.ToString().ToUpper();
                engravingRequestDetailList.Add(new ValidationRequestDto
                {
                    EngravingID = engravingId,
                    ModelNumber = engravingStoreData.EngravingModelNumber,
                });
                ValidationResponseDto response = null;
                using (var timeoutCancellationTokenSource = new CancellationTokenSource(EngravingServiceTimeOut))
                {
                    var task = engravingService.ValidateEngravingInfo(engravingRequestDetailList, timeoutCancellationTokenSource.Token);
                    response = task.Result;
                }

                // Picks the entry for exactly this id and model; a missing payload or list gives
                // null through the null-conditional chain.
                validationResult = response?.Payload?.ValidationInfos?.FirstOrDefault(r => string.Compare(r.EngravingID, engravingId, ignoreCase: true) == 0 && string.Compare(r.ModelNumber, engravingStoreData.EngravingModelNumber, ignoreCase: true) == 0);
                if (validationResult == null)
                {
                    Log.LogInformation("ValidationInfoDto is null");
                }
                else
                {
                    Log.LogInformation("ValidationInfoDto | EngravingID - {EngravingId} | ModelNumber - {ModelNumber} | IsValid - {IsValid}", validationResult.EngravingID, validationResult.ModelNumber, validationResult.IsValid);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while getting validation - {ErrorMessage}", ex.Message);
            }

            return validationResult;
        }

        /// <summary>
        /// Returns the first clone entry that has status 200, the requested source id and the
        /// requested target model, or null when none matches or the server reports not-found;
        /// any other failure is rethrown.
        /// </summary>
        private CloneEngravingInfoDto GetCloneEngravingResponse(EngravingStoreData engravingStoreData)
        {
            CloneEngravingInfoDto cloneEngravingResult = null;
            try
            {
                Log.LogInformation("Getting cloned engraving id for {PersonalizationId} with model number {ModelNumber}", engravingStoreData.PersonalizationId, engravingStoreData.EngravingModelNumber);

                var cloneEngravingRequestDetailList = new List<CloneEngravingRequestDto>();
                var engravingId = engravingStoreData.PersonalizationId.ToString().ToUpper();
                cloneEngravingRequestDetailList.Add(new CloneEngravingRequestDto
                {
                    EngravingID = engravingId,
                    TargetModelNumber = engravingStoreData.EngravingModelNumber,
                });
                using (var timeoutCancellationTokenSource = new CancellationTokenSource(CloneEngravingServiceTimeOut))
                {
                    var task = engravingService.CloneEngravingInfo(cloneEngravingRequestDetailList, timeoutCancellationTokenSource.Token);
                    var response = task.Result;
                    // The source id is compared against the upper-cased id sent in the request,
                    // ignoring case.
                    cloneEngravingResult = response?.Payload?.CloneEngravingInfos.FirstOrDefault(r => r.Status?.StatusCode == ValidStatusCode && string.Compare(r.SourceEngravingID, engravingId, ignoreCase: true) == 0 && string.Compare(r.NewModelNumber, engravingStoreData.EngravingModelNumber, ignoreCase: true) == 0);

                    if (cloneEngravingResult == null)
                    {
                        Log.LogInformation("CloneEngravingInfoDto is null");
                    }
                    else
                    {
                        Log.LogInformation("CloneEngravingInfoDto - SourceEngravingID - {SourceEngravingId} | SourceModelNumber - {SourceModelNumber} | NewEngravingID - {NewEngravingId} | NewModelNumber - {NewModelNumber}", cloneEngravingResult.SourceEngravingID, cloneEngravingResult.SourceModelNumber, cloneEngravingResult.NewEngravingID, cloneEngravingResult.NewModelNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occurred while getting cloned engraving id - {ErrorMessage}", ex.Message);
                // A not-found failure from the server is logged and returns null. That null leads
                // the caller to keep the id and set both trailing flags.
                if (ex.InnerException is ServiceRequestFailureException failureException && failureException.FailureType == ServiceRequestFailureType.ResourceNotFound)
                {
                    Log.LogInformation("personalization ID not found: {PersonalizationId}, clearing engraving data for this keypad", engravingStoreData.PersonalizationId);
                    return null;
                }

                throw;
            }

            return cloneEngravingResult;
        }

        /// <summary>
        /// Called to update cache and send out callbacks to which callback is subscribed.
        /// </summary>
        /// <param name="guid">Represents the guid from which the file started downloading.</param>
        /// <param name="engravingData">Represents the list of downloaded data.</param>
        internal void EngravingDataFoundCallBack(Guid guid, List<EngravingDownloadedData> engravingData)
        {
            // Treated as an empty list so every waiting button still receives a callback, with the
            // error image.
            if (engravingData == null)
            {
                engravingData = new List<EngravingDownloadedData>();
            }

            var subscribedEngravingData = new List<(EngravingStoreData, Dictionary<PStoreEngravingPosition, List<Action<EngravingDownloadedData>>>)>();

            lock (eventHandlerListEditingLockObject)
            {
                // Keys are matched by id only, and the match is copied to a list first because
                // entries are removed inside the loop.
                foreach (var key in EventHandlerList.Keys.Where(key => key.PersonalizationId == guid).ToList())
                {
                    // An empty result is not cached, so later GetEngravingData calls for this id
                    // show the loading image again rather than the error image.
                    if (engravingData.Any())
                    {
                        AddInCache(key, engravingData);
                    }

                    // Callbacks are taken out under the lock and invoked after it is released, so
                    // slow callbacks do not block threads adding subscriptions.
                    subscribedEngravingData.Add((key, EventHandlerList[key]));
                    EventHandlerList.Remove(key);
                }
            }

            foreach (var callbackStore in subscribedEngravingData)
            {
                EngravingStoreData storeData = callbackStore.Item1;
                foreach (var (gangAndButtonPosition, callbacks) in callbackStore.Item2)
                {
                    // Position gang -1 matches any gang. For example, position (-1, 3) takes the
                    // first record with button 3, whatever its gang.
                    var downloadedData = engravingData.FirstOrDefault(d =>
                                                                      (d.Gang == gangAndButtonPosition.GangPosition ||
                                                                       gangAndButtonPosition.GangPosition == -1) &&
                                                                       d.PostionNumber == gangAndButtonPosition.ButtonNumber);
                    // The recorded path is used only if the file exists on disk; otherwise the
                    // error image is sent.
                    var filePath = downloadedData != null && IsFileAlreadyDownloaded(downloadedData.DownloadedImagePath) ?
                                    downloadedData.DownloadedImagePath :
                                    GetErrorImagePath();

                    // Path, id and corruption flag below are set on the object Clone() returns,
                    // not on the matched record itself.
                    var callbackModel = downloadedData?.Clone() as EngravingDownloadedData;
                    if (downloadedData == null)
                    {
                        callbackModel = new EngravingDownloadedData();
                        Log.LogInformation("Engraving image data not found for button {GangAndButtonPosition} for engraving id {PersonalizationId}", gangAndButtonPosition, storeData.PersonalizationId);
                    }

                    callbackModel.DownloadedImagePath = filePath;
                    callbackModel.PersonalizationId = storeData.PersonalizationId;
                    // The corruption flag comes from the store data key, so a clone or flagged
                    // copy made during validation is reported to every button.
                    callbackModel.IsCorrupted = storeData.IsCorrupted;
                    foreach (var position in callbacks)
                    {
                        // Each callback is guarded on its own so one that throws does not stop the
                        // rest from being notified.
                        try
                        {
                            Log.LogInformation("Calling callback for button {GangAndButtonPosition} for engraving id {PersonalizationId} with path - {FilePath}", gangAndButtonPosition, storeData.PersonalizationId, filePath);
                            position.Invoke(callbackModel);
                        }
                        catch (Exception ex)
                        {
                            Log.LogError(ex, "Exception occurred - {ErrorMessage}", ex.Message);
                        }
                    }
                }
            }

            lock (eventHandlerListEditingLockObject)
            {
                // Set only when no key still has any callback; pending fetches for other ids keep
                // waiters blocked.
                if (!EventHandlerList.Values.Any(pair => pair.Values.Any(callbacks => callbacks.Any())))
                {
                    allDataFetched.Set();
                }
            }
        }

        public void Dispose()
        {
            // CleanUp runs first, so waiters are released before the flag is set.
            CleanUp();
            isDisposed = true;
        }

        /// <summary>
        /// Drops all waiting callbacks without invoking them and sets the event so blocked
        /// WaitForDataLoading calls return. Then it clears the cache and the shared download
        /// manager.
        /// </summary>
        public void CleanUp()
        {
            lock (eventHandlerListEditingLockObject)
            {
                EventHandlerList.Clear();
                eventHandlerList = null;
                replacementByRequestedData.Clear();
                allDataFetched.Set();
            }

            // The Cache property builds a cache if none exists; it is cleaned and then dropped so
            // the next access starts empty.
            Cache?.CleanUp();
            cache = null;
            EngravingServicesContainer.GetDownloadManager().CleanUp();
        }

        /// <summary>
        /// A failure is only logged; the placeholder write that follows then fails and is logged
        /// there too.
        /// </summary>
        private void CreateDownloadFolderIfNotPresent()
        {
            if (!Directory.Exists(downloadPath))
            {
                try
                {
                    Directory.CreateDirectory(downloadPath);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "Execption occurred while creating directory with path - {DownloadPath}", downloadPath);
                }
            }
        }

        /// <summary>
        /// Entries are keyed by the store data Id, which is also what GetEngravingData and
        /// IsAllDataLoaded look up.
        /// </summary>
        internal void AddInCache(EngravingStoreData engravingStoreData, List<EngravingDownloadedData> downloadedData)
        {
            Log.LogInformation("Adding data in cache for engravingStoreData where {EngravingStoreData}", engravingStoreData);

            lock (cacheEditingLockObject)
            {
                Cache.Add(engravingStoreData.Id, downloadedData);
            }
        }

        private bool IsFileAlreadyDownloaded(string filePath)
        {
            return !string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath);
        }

        /// <summary>
        /// Recreates the placeholder from the embedded resource if the file has been deleted, then
        /// returns the fixed path either way.
        /// </summary>
        private string GetLoadingImagePath()
        {
            if (string.IsNullOrWhiteSpace(loadingImagePath) || !File.Exists(loadingImagePath))
            {
                CreateDownloadFolderIfNotPresent();
                CreateFileIfNotPresent(Path.Combine(downloadPath, loadingImageFileName), loadingImageFileName);
            }

            return loadingImagePath;
        }

        /// <summary>
        /// Same recovery as GetLoadingImagePath, for the error placeholder.
        /// </summary>
        private string GetErrorImagePath()
        {
            if (string.IsNullOrWhiteSpace(errorImagePath) || !File.Exists(errorImagePath))
            {
                CreateDownloadFolderIfNotPresent();
                CreateFileIfNotPresent(Path.Combine(downloadPath, errorImageFileName), errorImageFileName);
            }

            return errorImagePath;
        }

        /// <summary>
        /// Copies the embedded resource named by the namespace prefix plus the file name onto disk,
        /// one byte at a time for the resource's length. An existing file is never overwritten.
        /// </summary>
        private static void CreateFileIfNotPresent(string filePath, string fileNameToCopy)
        {
            var errorFileInfo = new FileInfo(filePath);
            if (!errorFileInfo.Exists)
            {
                // get resource stream
                Log.LogInformation("Writing new file at path {FilePath}", filePath);
                using (Stream resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Belridor.Gulliver.Engraving." + fileNameToCopy))
                {
                    try
                    {
                        using (var errorWriteStream = new FileStream(errorFileInfo.FullName, FileMode.Create))
                        {
                            for (int i = 0; i < resourceStream.Length; i++)
                            {
                                errorWriteStream.WriteByte((byte)resourceStream.ReadByte());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.LogError(ex, "Exception occurred while creating image file for PStore engraving - {ErrorMessage}", ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Shared static logger, so the static CreateFileIfNotPresent can log too.
        /// </summary>
        private static ILogger<PStoreEngravingDataProvider> Log
        {
            get
            {
                return BelridorLogging<PStoreEngravingDataProvider>.Log;
            }
        }

        /// <summary>
        /// Value key for the callback map, made of a gang and a button; gang -1 stands for a
        /// request that did not give a gang.
        /// </summary>
        internal sealed class PStoreEngravingPosition
        {
            public int GangPosition { get; private set; }

            public int ButtonNumber { get; private set; }

            public PStoreEngravingPosition(int gangPosition, int buttonNumber)
            {
                GangPosition = gangPosition;
                ButtonNumber = buttonNumber;
            }

            /// <summary>
            /// Gang 1, button 3: the gang hash 1 rotated left by 2 gives 4, and 4 XOR 3 gives 7.
            /// Gang -1 stays -1 after rotation, so button 3 hashes to -4.
            /// </summary>
            public override int GetHashCode() => ShiftAndWrap(GangPosition.GetHashCode(), 2) ^ ButtonNumber.GetHashCode();

            /// <summary>
            /// Rotates the 32-bit pattern left, feeding the top bits back in at the bottom; masking
            /// keeps the count between 0 and 31.
            /// </summary>
            private static int ShiftAndWrap(int value, int positions)
            {
                positions = positions & 31;

                // Save the existing bit pattern, but interpret it as an unsigned integer.
                uint number = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);

                // Preserve the bits to be discarded.
                uint wrapped = number >> (32 - positions);

                // Shift and wrap the discarded bits.
                return BitConverter.ToInt32(BitConverter.GetBytes((number << positions) | wrapped), 0);
            }

            /// <summary>
            /// Equal only to another position with the same gang and button; any other object,
            /// including null, is unequal.
            /// </summary>
            public override bool Equals(object obj)
            {
                bool isEqual = false;
                if (obj is PStoreEngravingPosition pEngravingPosition)
                {
                    isEqual = GangPosition == pEngravingPosition.GangPosition && ButtonNumber == pEngravingPosition.ButtonNumber;
                }

                return isEqual;
            }
        }
    }
}
