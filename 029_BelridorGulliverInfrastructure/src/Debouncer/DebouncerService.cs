/*
 * Routes each change request according to connectivity. While online, the request goes to the
 * debouncer manager for its type. While offline, it is taken off that manager's queue and parked
 * in an offline buffer for the type. Losing the connection starts a purge timer whose length comes
 * from a feature flag; reconnecting stops the timer and replays buffered keys at Low priority, and
 * after a purge it also asks the database syncer to requeue configuration updates. When the timer
 * fires, the project is saved and all buffers and queues are dropped; if auto-save is disabled,
 * this waits until auto-save is turned on again. All shared state is changed under syncLock.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.Debouncer;

public class DebouncerService : IDebouncerService, IDisposable
{
    private readonly object syncLock = new object();
    private readonly IDebouncerManagerFactory debouncerManagerFactory;
    private readonly IDebouncerOfflineBufferFactory offlineBufferFactory;
    private readonly IDebouncerDatabaseSyncer<IRequest> debouncerDatabaseSyncer;
    private bool isInternetAvailable = true; // Default: assume connected
    /// <summary>
    /// Set by SaveAndPurge because buffered keys were discarded; consumed on reconnect to rebuild
    /// from the database instead.
    /// </summary>
    private bool syncFromDBNeeded;
    /// <summary>
    /// Set when the purge timer fired while auto-save was disabled; cleared by SaveAndPurge or by
    /// reconnecting.
    /// </summary>
    private bool saveWithPurgeNeeded;
    private readonly IAutoSaveManager autoSaveManager;

    private ITimerService offlinePurgeTimer;
    /// <summary>
    /// Plain dictionaries; every path that reads or writes them runs under syncLock.
    /// </summary>
    private readonly Dictionary<DebounceRequestType, IDebouncerManager<IRequest, IResponse>> onlineManagers = new Dictionary<DebounceRequestType, IDebouncerManager<IRequest, IResponse>>();
    private readonly Dictionary<DebounceRequestType, IOfflineRequestBuffer<IRequest>> offlineManagers = new Dictionary<DebounceRequestType, IOfflineRequestBuffer<IRequest>>();

    public DebouncerService(IDebouncerManagerFactory debouncerManagerFactory, 
                            IDebouncerOfflineBufferFactory offlineBufferFactory, 
                            IDebouncerDatabaseSyncer<IRequest> debouncerDatabaseSyncer, 
                            ITimerService offlinePurgeTimer, 
                            IAutoSaveManager autoSaveManager)
    {
        this.debouncerManagerFactory = debouncerManagerFactory ?? throw new ArgumentNullException(nameof(debouncerManagerFactory));
        this.offlineBufferFactory = offlineBufferFactory ?? throw new ArgumentNullException(nameof(offlineBufferFactory));
        this.debouncerDatabaseSyncer = debouncerDatabaseSyncer ?? throw new ArgumentNullException(nameof(debouncerDatabaseSyncer));
        this.offlinePurgeTimer = offlinePurgeTimer ?? throw new ArgumentNullException(nameof(offlinePurgeTimer));
        this.autoSaveManager = autoSaveManager ?? throw new ArgumentNullException(nameof(autoSaveManager));

        // Subscribe to connection status changes
        RemoteServiceUtilities.OnInternetStatusChanged += InternetStatusChanged;
        autoSaveManager.AutoSaveStateChanged += AutoSaveManager_OnEnabledStatusChanged;
        // The constructed default is replaced by the current status; the purge timer starts here
        // only if the service is offline at construction.
        isInternetAvailable = RemoteServiceUtilities.IsconnectedToInternet;

        if (!isInternetAvailable)
        {
            StartOfflinePurgeTimer(); // If offline, start tracking time
        }
    }

    public void Process(DebouncerKey key, DebouncePriority priority, DebounceRequestType requestType)
    {
        lock (syncLock)
        {
            if (isInternetAvailable)
            {
                GetOnlineBuffer(requestType).Debounce(key, priority);
            }
            else
            {
                // Removes any queued entry for the key so that only the offline buffer holds it
                // until reconnect.
                GetOnlineBuffer(requestType).TryRemoveFromQueue(key);
                // Repeated offline changes to the same key collapse into one buffered entry.
                GetOfflineBuffer(requestType).StoreOfflineRequest(key);
            }
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Protected Dispose pattern to allow derived classes to override cleanup.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            RemoteServiceUtilities.OnInternetStatusChanged -= InternetStatusChanged;
            autoSaveManager.AutoSaveStateChanged -= AutoSaveManager_OnEnabledStatusChanged;
            offlinePurgeTimer?.Stop();
            offlinePurgeTimer?.Dispose();
            offlinePurgeTimer = null;
        }
    }

    // Finalizer
    ~DebouncerService()
    {
        Dispose(false);
    }

    private IDebouncerManager<IRequest, IResponse> GetOnlineBuffer(DebounceRequestType requestType)
    {
        // Managers are created lazily per type; after SaveAndPurge clears the dictionary, the next
        // request gets a new manager from the factory.
        if (!onlineManagers.ContainsKey(requestType))
        {
            onlineManagers[requestType] = debouncerManagerFactory.GetManager(requestType);
        }

        return onlineManagers[requestType];
    }

    private IOfflineRequestBuffer<IRequest> GetOfflineBuffer(DebounceRequestType requestType)
    {
        if (!offlineManagers.ContainsKey(requestType))
        {
            offlineManagers[requestType] = offlineBufferFactory.GetOfflineBuffer(requestType);
        }

        return offlineManagers[requestType];
    }

    private void InternetStatusChanged(object sender, bool isInternetAvailableArg)
    {
        lock (syncLock)
        {
            // Repeated events with an unchanged status are ignored, so the timer is not restarted
            // and the replay does not run twice.
            if (isInternetAvailable == isInternetAvailableArg)
                return;

            isInternetAvailable = isInternetAvailableArg;

            if (isInternetAvailable)
            {
                ProcessPendingRequestsOnReconnect();
            }
            else
            {
                // While a purge is waiting for auto-save, the timer is not restarted; the deferred
                // purge starts it again itself.
                if(!saveWithPurgeNeeded)
                    StartOfflinePurgeTimer(); // Start timing when connection is lost                
            }
        }
    }

    private void ProcessPendingRequestsOnReconnect()
    {
        offlinePurgeTimer?.Stop(); // Stop timer when reconnected
        saveWithPurgeNeeded = false;

        // GetOnlineBuffer changes only onlineManagers, so enumerating offlineManagers here is
        // unaffected.
        foreach (var offlineManager in offlineManagers.Values)
        {
            var requestType = offlineManager.GetRequestType();
            var debouncerManager = GetOnlineBuffer(requestType);
            offlineManager.ProcessBufferedRequests(debouncerManager);
        }

        // Clear all requests after processing
        offlineManagers.Clear();

        if (syncFromDBNeeded)
        {
            syncFromDBNeeded = false;
            // Sync configuration changes
            var onlineManager = GetOnlineBuffer(DebounceRequestType.ConfigurationUpdate);
            // Low priority puts the database-driven resync behind any fresh changes already
            // queued.
            debouncerDatabaseSyncer.ProcessOfflineRequests(onlineManager, DebouncePriority.Low);
        }
    }

    private void StartOfflinePurgeTimer()
    {
        // The outage length before purging is read from the feature flag each time the timer
        // starts.
        TimeSpan offlinePurgeTimerDueTime = TimeSpan.FromMinutes(FeatureFlagType.OfflineDebouncerBufferTimeoutInMinutes.GetFeatureFlagIntValue());
        // After Dispose the timer field is null, so no timer is started.
        offlinePurgeTimer?.Start(offlinePurgeTimerDueTime, () => OfflinePurgeTimerElapsed());
    }

    private void OfflinePurgeTimerElapsed()
    {
        lock (syncLock)
        {
            offlinePurgeTimer?.Stop();
            if (isInternetAvailable)
                return;
            // With auto-save disabled, the purge is only marked as pending and is carried out from
            // AutoSaveManager_OnEnabledStatusChanged.
            if (!autoSaveManager.IsEnabled)
            {
                saveWithPurgeNeeded = true;
                return;
            }

            SaveAndPurge();
        }
    }

    private void SaveAndPurge()
    {
        saveWithPurgeNeeded = false;
        // The project is saved before anything is dropped, so the purged changes are kept in the
        // saved state.
        autoSaveManager.SaveProject();
        // first purge the offline buffer
        offlineManagers.Values.ForEach(offlineManager => offlineManager.PurgeBuffer());
        offlineManagers.Clear(); // now clear the offline buffer from manager

        // clear the online queue
        onlineManagers.Values.ForEach(onlineManager => onlineManager.ClearQueue());
        // Clearing the managers makes later requests obtain fresh managers from the factory.
        onlineManagers.Clear(); // now clear the online manager

        syncFromDBNeeded = true;

        // Restarts the timer so that a continued outage purges again after another full period.
        StartOfflinePurgeTimer();
    }

    private void AutoSaveManager_OnEnabledStatusChanged(object sender, bool isEnabled)
    {
        lock (syncLock)
        {
            // Reconnecting clears saveWithPurgeNeeded, so the deferred purge runs only if the
            // service is still offline when auto-save turns on.
            if(isEnabled && saveWithPurgeNeeded)
            {
                SaveAndPurge();
            }            
        }
    }
}
