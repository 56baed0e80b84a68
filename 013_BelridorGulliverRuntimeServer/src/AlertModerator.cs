/*
 * Runs one shared coordinator between alert observers and the alert server proxy: observers
 * register by identifier, and the first registration while unsubscribed starts the server
 * subscription. Connection events flip the subscription flag and are fanned out to every observer,
 * and each reconnect triggers a full alert-count refresh. Batched replies arrive through
 * ProcessAlertsBatchUpdate and UpdateAlertCountInBatch, keyed by a per-request Guid string, and
 * the requesting method collects and then removes them. Alert counts, whether batched or fetched
 * singly, end up in UpdateAlertCount, which wraps them as runtime telemetry for the tolerator.
 * Four locks guard the observer map, the subscription flag, the count maps and the batch-response
 * map.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Singleton class for handling alert client subscriptions and notifications.
    /// </summary>
    [BelridorLogging]
    public class AlertModerator : MarshalByRefObject, IAlertSubject, IDisposable, IAlertClient
    {
        #region Members

        /// <summary>
        /// Created lazily by Instance and never cleared, not even by Reset.
        /// </summary>
        private static AlertModerator instance;
        private static object instanceLocker = new object();

        /// <summary>
        /// Observers keyed by their identifier; at most one observer per identifier, guarded by
        /// lockHandle.
        /// </summary>
        private Dictionary<MonitorObserverId, IMonitorObserver> clientIdToClientsMapping;
        /// <summary>
        /// Request id string to a map from leaf-area object id to its alert counts, filled by
        /// UpdateAlertCountInBatch and emptied by GetAlertCountInBatches; guarded by
        /// alertCountBatchLockHandle.
        /// </summary>
        private Dictionary<string, Dictionary<uint, AlertCountMap>> alertCountMapLeafArea;
        /// <summary>
        /// Same layout as the leaf-area map, for objects of type CENTRAL_LIGHTING_CONTROLLER.
        /// </summary>
        private Dictionary<string, Dictionary<uint, AlertCountMap>> alertCountMapForSWLC;
        /// <summary>
        /// Same layout as the leaf-area map, for objects of type DALI_DEVICE_CHASSIS.
        /// </summary>
        private Dictionary<string, Dictionary<uint, AlertCountMap>> alertCountMapForDaliSWLC;
        /// <summary>
        /// Request id string to the alerts gathered so far for that request; the map itself is used
        /// as its lock.
        /// </summary>
        private Dictionary<string, List<AlertObject>> batchRespones = new Dictionary<string, List<AlertObject>>();
        /// <summary>
        /// Set only by the connection-status handler and read by SubscribeToAlertServer, always
        /// under subscriptionLockHandle.
        /// </summary>
        private bool isSubscribed;
        private readonly object lockHandle;
        private readonly object subscriptionLockHandle;
        private readonly object alertCountBatchLockHandle;

        #endregion

        #region Initialization

        private AlertModerator()
        {
            clientIdToClientsMapping = new Dictionary<MonitorObserverId, IMonitorObserver>();
            alertCountMapLeafArea = new Dictionary<string, Dictionary<uint, AlertCountMap>>();
            alertCountMapForSWLC = new Dictionary<string, Dictionary<uint, AlertCountMap>>();
            alertCountMapForDaliSWLC = new Dictionary<string, Dictionary<uint, AlertCountMap>>();
            // The proxy is obtained with this object as its client, and the handler registered
            // here is the only place that sets isSubscribed.
            AlertServerProxy.GetInstance(this).AlertServerConnectionStatusChangedEvent += new AlertServerProxy.AlertServerConnectionStatusChangedEventHandler(AlertServerProxy_AlertServerConnectionStatusChangedEvent);
            lockHandle = new object();
            subscriptionLockHandle = new object();
            alertCountBatchLockHandle = new object();
        }

        #endregion

        #region Event Handlers

        // Modified : GUL-13029 : Added Proper lock on alert server subscription
        private void AlertServerProxy_AlertServerConnectionStatusChangedEvent(AlertClientConnectionStatus connectionStatus)
        {
            // Statuses other than Connected and Disconnected leave the flag unchanged. Observers
            // are notified after the lock is released, so a slow observer never holds up a
            // subscription attempt.
            lock (subscriptionLockHandle)
            {
                if (connectionStatus == AlertClientConnectionStatus.Connected)
                {
                    isSubscribed = true;
                }
                else if (connectionStatus == AlertClientConnectionStatus.Disconnected)
                {
                    isSubscribed = false;
                };
            }

            NotifyServerStatus(connectionStatus);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static AlertModerator Instance
        {
            get
            {
                // The lock is taken on every read, so two threads racing on first use still get
                // the same single instance.
                lock (instanceLocker)
                {
                    if (instance == null)
                    {
                        instance = new AlertModerator();
                    }
                    return instance;
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Method adds client and subscribes to alert server.
        /// </summary>
        /// <param name="client">The client.</param>
        public void Subscribe(IMonitorObserver client)
        {
            // The client is added first; the server subscription is attempted only when the flag
            // is false, so many clients share one subscription.
            AddClient(client);
            SubscribeToAlertServer();
        }

        //GUL-13029 : Added Proper lock on alert server subscription
        private void SubscribeToAlertServer()
        {
            lock (subscriptionLockHandle)
            {
                if (!isSubscribed)
                {
                    AlertServerProxy.GetInstance(this).Subscribe();
                }
            }
        }

        /// <summary>
        /// Method to Add client
        /// </summary>
        /// <param name="client">The client.</param>
        private void AddClient(IMonitorObserver client)
        {
            lock (lockHandle)
            {
                try
                {
                    // A second registration with an existing identifier is ignored and the first
                    // observer stays in place.
                    if (!clientIdToClientsMapping.ContainsKey(client.Identifier))
                    {
                        clientIdToClientsMapping.Add(client.Identifier, client);
                    }
                }
                catch (SocketException)
                {
                    //Do nothing
                }
            }
        }

        public void UnSubscribeIfSubscribed(MonitorObserverId monitorObserverId)
        {
            try
            {
                // Unlike Unsubscribe, an unknown identifier is silently ignored here rather than
                // raising an exception.
                lock (lockHandle)
                {
                    if (clientIdToClientsMapping.ContainsKey(monitorObserverId))
                    {
                        clientIdToClientsMapping.Remove(monitorObserverId);
                    }
                }
            }
            catch (SocketException)
            {
                //do Nothing
            }
        }

        /// <summary>
        /// Gets the active alerts.
        /// </summary>
        /// <returns>The active alerts.</returns>
        public List<AlertObject> GetActiveAlerts()
        {
            return AlertServerProxy.GetInstance(this).GetActiveAlerts();
        }

        /// <summary>
        /// Gets the active alerts in batches in batches.
        /// </summary>
        /// <returns>The active alerts.</returns>
        public List<AlertObject> GetActiveAlertsInBatches(int batchSize)
        {
            // A fresh Guid per call keys this request's batches, so replies to concurrent calls
            // land in separate lists.
            Guid requestId = Guid.NewGuid();

            AlertServerProxy.GetInstance(this).GetActiveAlertsInBatches(requestId, batchSize);

            List<AlertObject> allAlerts = new List<AlertObject>();

            try
            {
                // Reads the list that ProcessAlertsBatchUpdate built for this id. If no batch was
                // stored, the indexer throws KeyNotFoundException, which is logged, and the empty
                // list created above is returned.
                //GUL-10785 [PT] : Alerts displayed are not the complete list after the 'Configure download locale' task has been completed.
                //GUL-10800 [PT] : Alerts displayed are not the complete list after the 'Configure sync behavior' task has been completed.
                lock (batchRespones)
                {
                    allAlerts = batchRespones[requestId.ToString()];
                    // Removing the entry keeps the response map from growing with every request.
                    batchRespones.Remove(requestId.ToString());
                }
            }
            catch (Exception exception)
            {
                //Log only if failed
                Log.LogError(exception, "Exception in fetching alert response for requet");
            }

            return allAlerts;
        }
        /// <summary>
        /// Gets the alert count in batches.
        /// </summary>
        /// <param name="batchSize">Size of the batch.</param>
        public void GetAlertCountInBatches(int batchSize)
        {
            // Same request-id scheme as the alert batches. Here the three count maps are filled by
            // UpdateAlertCountInBatch, one per object type.
            Guid requestId = Guid.NewGuid();

            AlertServerProxy.GetInstance(this).GetAlertCountInBatches(requestId, batchSize);
         
            // Each of the three maps must hold an entry for this request id; a missing one makes
            // the indexer throw out of this method before any count is published.
            Dictionary<uint, AlertCountMap> alertCountMapLeafArea;
            Dictionary<uint, AlertCountMap> alertCountMapForSWLC;
            Dictionary<uint, AlertCountMap> alertCountMapForDaliSWLC;
            lock (alertCountBatchLockHandle)
            {
                alertCountMapLeafArea = this.alertCountMapLeafArea[requestId.ToString()];
                alertCountMapForSWLC = this.alertCountMapForSWLC[requestId.ToString()];
                alertCountMapForDaliSWLC = this.alertCountMapForDaliSWLC[requestId.ToString()];
            }
            // Used for any cached object that got no counts in the reply, so its cached value is
            // overwritten with lamp and diagnostic counts of 0.
            AlertCountMap zeroAlertCount = new AlertCountMap();
            zeroAlertCount.AddToMap(AlertTypes.LampFailure, 0);
            zeroAlertCount.AddToMap(AlertTypes.DevicesNotResponding, 0);
            // Takes the cached monitor ids for leaf-area alert counts and publishes them in
            // ascending object id order; for example ids 7, 3, 5 are handled as 3, 5, 7.
            foreach (MonitorIdentifier monitorIdentifier in Singleton<MonitorCache>.Instance.GetMonitorIdentifiersInCache(
            new WildcardMonitorIdentifier(ObjectType.Area,
            (ushort)RuntimePropertyNumberEnum.LeafAlertCount)).OrderBy(id => id.ObjectId).ToList())
            {
                // Only leaf identifiers are handled; other identifier kinds returned by the cache
                // are skipped.
                if (monitorIdentifier is LeafMonitorIdentifier)
                {
                    if (alertCountMapLeafArea.ContainsKey(monitorIdentifier.ObjectId))
                    {
                        UpdateAlertCount(monitorIdentifier.ObjectId, (uint)((WildcardMonitorIdentifier)monitorIdentifier).ObjectType, alertCountMapLeafArea[monitorIdentifier.ObjectId]);
                    }
                    else
                    {
                        UpdateAlertCount(monitorIdentifier.ObjectId, (uint)((WildcardMonitorIdentifier)monitorIdentifier).ObjectType, zeroAlertCount);
                    }
                }
            }

            // Same pass for central lighting controllers, read against the SWLC count map.
            foreach (MonitorIdentifier monitorIdentifier in Singleton<MonitorCache>.Instance.GetMonitorIdentifiersInCache(
            new WildcardMonitorIdentifier(ObjectType.SwitchLegController,
            (ushort)RuntimePropertyNumberEnum.SWLCAlertCount)).OrderBy(id => id.ObjectId).ToList())
            {
                if (monitorIdentifier is LeafMonitorIdentifier)
                {
                    if (alertCountMapForSWLC.ContainsKey(monitorIdentifier.ObjectId))
                    {
                        UpdateAlertCount(monitorIdentifier.ObjectId, (uint)((WildcardMonitorIdentifier)monitorIdentifier).ObjectType, alertCountMapForSWLC[monitorIdentifier.ObjectId]);
                    }
                    else
                    {
                        UpdateAlertCount(monitorIdentifier.ObjectId, (uint)((WildcardMonitorIdentifier)monitorIdentifier).ObjectType, zeroAlertCount);
                    }
                }
            }
            // Same pass for DALI device chassis, which share the SWLCAlertCount property but
            // have their own count map.
            foreach (MonitorIdentifier monitorIdentifier in Singleton<MonitorCache>.Instance.GetMonitorIdentifiersInCache(
            new WildcardMonitorIdentifier(ObjectType.DALI_DEVICE_CHASSIS,
            (ushort)RuntimePropertyNumberEnum.SWLCAlertCount)).OrderBy(id => id.ObjectId).ToList())
            {
                if (monitorIdentifier is LeafMonitorIdentifier)
                {
                    if (alertCountMapForDaliSWLC.ContainsKey(monitorIdentifier.ObjectId))
                    {
                        UpdateAlertCount(monitorIdentifier.ObjectId, (uint)((WildcardMonitorIdentifier)monitorIdentifier).ObjectType, alertCountMapForDaliSWLC[monitorIdentifier.ObjectId]);
                    }
                    else
                    {
                        UpdateAlertCount(monitorIdentifier.ObjectId, (uint)((WildcardMonitorIdentifier)monitorIdentifier).ObjectType, zeroAlertCount);
                    }
                }
            }
            //GUL-10785 [PT] : Alerts displayed are not the complete list after the 'Configure download locale' task has been completed.
            //GUL-10800 [PT] : Alerts displayed are not the complete list after the 'Configure sync behavior' task has been completed.
            lock (alertCountBatchLockHandle)
            {
                // Removal runs under the same lock that UpdateAlertCountInBatch uses to add
                // entries.
                this.alertCountMapLeafArea.Remove(requestId.ToString());
                this.alertCountMapForSWLC.Remove(requestId.ToString());
                this.alertCountMapForDaliSWLC.Remove(requestId.ToString());
            }
        }

        /// <summary>
        /// Gets the alert client connection status.
        /// </summary>
        /// <returns>The status.</returns>
        public AlertClientConnectionStatus GetAlertClientConnectionStatus()
        {
            // Forwarded to the proxy; the next method asks the proxy for its cached status
            // instead.
            return AlertServerProxy.GetInstance(this).GetAlertClientConnectionStatus();
        }

        /// <summary>
        /// Gets the alert client connection status from cached proxy object.
        /// </summary>
        /// <returns>The Status.</returns>
        public AlertClientConnectionStatus GetAlertClientConnectionStatusFromCache()
        {
            return AlertServerProxy.GetInstance(this).GetAlertClientConnectionStatusFromCache();
        }

        /// <summary>
        /// Gets the selected alerts.
        /// </summary>
        /// <param name="areaIds">The area IDS.</param>
        /// <param name="startDate">The start date.</param>
        /// <param name="endDate">The end date.</param>
        /// <param name="alertStatusFilters">The alert status filters.</param>
        /// <param name="alertTypesFilters">The alert types filters.</param>
        /// <returns>The alerts.</returns>
        public List<AlertObject> GetSelectedAlerts(List<uint> areaIds, DateTime startDate, DateTime endDate, List<AlertStatus> alertStatusFilters, List<AlertTypes> alertTypesFilters)
        {
            // Pure pass-through; filtering happens in the proxy.
            return AlertServerProxy.GetInstance(this).GetSelectedAlerts(areaIds, startDate, endDate, alertStatusFilters, alertTypesFilters);
        }

        /// <summary>
        /// Gets the selected alerts within first and last timestamps.
        /// </summary>
        /// <returns>The alerts in the selected time window.</returns>
        public List<AlertObject> GetSelectedAlertsWithinDateTimeRange(List<uint> areaIds, DateTime? startDate, DateTime endDate, List<AlertTypes> alertTypesFilters, List<AlertStatus> alertStatusFilters = null)
        {
            // The status filter defaults to null when the caller leaves it out.
            return AlertServerProxy.GetInstance(this).GetSelectedAlertsWithinDateTimeRange(areaIds, startDate, endDate, alertTypesFilters, alertStatusFilters);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// dispose method.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribes all observers, then suppresses finalization.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        /// <param name="isDisposing">The flag.</param>
        private void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                bool shouldUnSubscribe;
                //GUL-2754 - Code review check for locks
                lock (lockHandle)
                {
                    // Count check and key copy take the lock separately, and Unsubscribe takes it
                    // again per id, so the loop runs with the lock released.
                    shouldUnSubscribe = clientIdToClientsMapping.Count > 0;
                }
                if (shouldUnSubscribe)
                {
                    List<MonitorObserverId> observerIDS;
                    lock (lockHandle)
                    {
                        // Iterating a copy lets Unsubscribe remove entries from the live map
                        // during the loop.
                        observerIDS = new List<MonitorObserverId>(clientIdToClientsMapping.Keys);
                    }
                    foreach (MonitorObserverId observerId in observerIDS)
                    {
                        Unsubscribe(observerId);
                    }
                }
            } // end if  
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        internal static void Reset()
        {
            // Disposing empties the observer map but leaves the instance field set, so Instance
            // keeps returning this same object afterwards.
            if (instance != null)
            {
                instance.Dispose();
            }
        }

        #endregion

        #region IAlertSubject Members

        /// <summary>
        /// Unlike UnSubscribeIfSubscribed, an identifier that is not registered raises
        /// RuntimeServerException.
        /// </summary>
        public void Unsubscribe(MonitorObserverId monitorObserverId)
        {
            lock (lockHandle)
            {
                if (this.clientIdToClientsMapping.ContainsKey(monitorObserverId))
                {
                    clientIdToClientsMapping.Remove(monitorObserverId);
                    return;
                }

                throw new RuntimeServerException(I18NStringKey.ERROR_OBSERVER_DOES_NOT_EXIST);

            }
        }

        /// <summary>
        /// Every observer is told the status for the runtime alert server.
        /// </summary>
        public void NotifyServerStatus(AlertClientConnectionStatus serverStatus)
        {
            List<IMonitorObserver> observers;
            lock (lockHandle)
            {
                observers = new List<IMonitorObserver>(clientIdToClientsMapping.Values);
            }
            foreach (IMonitorObserver observer in observers)
            {
                try
                {
                    observer.NotifyStatus(ServerInfo.AlertServerStatus, serverStatus);
                }
                //GUL-19293 [CP] : Leaf consolidated content of API server startup stage affecting subsequent stages when sunshine stop and start before 15.7.x.
                // In Modeless, the alert server notifies the status of the API runtime server starting to the client through the IComm Socket (and not the Isocket).
                // As a workaround, added a safety C catch to ensure that observer.NotifyStatus (which is an ordered notification) is safely executed for all observers.
                catch
                {
                }
            }
            //GUL-17436 : [Windows Host] : In 14.4.1 - API based SWLC Alert Counts are not displayed in the Map and DashBoard pages.
            //When any new observer subscribes to Alert Server, monitor cache values are not updated in that observer.
            // So, Alert Count is being computed within Alert Server (by Modeless) for all SWLCs whenever alert server sends a start alert count.
			if (serverStatus == AlertClientConnectionStatus.Connected)
            {
                // Requests counts in batches of 50, then rebuilds every leaf-area, controller and
                // DALI chassis count in the monitor cache.
                GetAlertCountInBatches(50);
            }
        }

        /// <summary>
        /// Runs under lockHandle, so registrations wait until all observers have been updated. A
        /// SocketException from one observer is swallowed and the loop goes on; any other exception
        /// stops it and propagates.
        /// </summary>
        public void Update(List<AlertObject> alerts)
        {
            lock (lockHandle)
            {
                foreach (IMonitorObserver observer in clientIdToClientsMapping.Values)
                {
                    try
                    {
                        observer.Update(alerts);
                    }
                    catch (SocketException)
                    {
                        //do Nothing
                    }
                }
            }
        }

        /// <summary>
        /// Publishes one telemetry item per scope key in the map, each carrying the whole map; a
        /// null map publishes nothing.
        /// </summary>
        public void UpdateAlertCount(uint objectId, uint objectType, AlertCountMap alertCount)
        {
            // Declared outside the loop, so a scope that no case matches keeps the property chosen
            // for the previous key, or 0 on the first.
            RuntimePropertyNumberEnum runtimeProperty = 0;
            ObjectType selObjectType = (ObjectType)objectType;
            if (alertCount != null)
            {
                foreach (AlertScopeType alertScope in alertCount.Keys)
                {
                    switch (alertScope)
                    {
                        // Switch-scope counts go to the leaf-area property for leaf areas and to
                        // the SWLC property for types where IsAlertSupportedAtController is true.
                        case AlertScopeType.LUMINARIE_SWITCH_SCOPE:
                            if (selObjectType == ObjectType.Area)
                            {
                                runtimeProperty = RuntimePropertyNumberEnum.LeafAlertCount;
                            }
                            else if (selObjectType.IsAlertSupportedAtController())
                            {
                                runtimeProperty = RuntimePropertyNumberEnum.SWLCAlertCount;
                            }
                            break;
                        case AlertScopeType.CENTRAL_LIGHTING_SCOPE:
                            runtimeProperty = RuntimePropertyNumberEnum.SystemAlertCount;
                            break;
                    }

                    // The identifier is marked as a runtime property served from the runtime
                    // server cache, the same kind that GetFromAlertServer answers.
                    RuntimeTelemetry runtimeTelemetry = new RuntimeTelemetry(new LeafMonitorIdentifier(objectId, selObjectType, (ushort)runtimeProperty, true, PropertyValueProviderType.AlertServer), alertCount);
                    Tolerator.Instance.HandleTelemetry(runtimeTelemetry);

                }
            }
        }

        /// <summary>
        /// Batches for one request are appended in arrival order; for example batches of 50, 50 and
        /// 20 alerts become one list of 120 under that id. The first batch's list is stored as it
        /// is and later batches are added to it.
        /// </summary>
        public void ProcessAlertsBatchUpdate(Guid requestId, List<AlertObject> alertsBatch)
        {
            lock (batchRespones)
            {
                if (this.batchRespones.ContainsKey(requestId.ToString()))
                {
                    this.batchRespones[requestId.ToString()].AddRange(alertsBatch);
                }
                else
                {
                    this.batchRespones.Add(requestId.ToString(), alertsBatch);
                }
            }
        }

        //DE26291: Critical DB Error can cause API server to end connections with the DB
        public void UpdateAlertCountInBatch(Guid requestId, uint objectType, List<KeyValuePair<uint, AlertCountMap>> alertCountMap)
        {
            // The numeric type picks which of the three count maps receives the batch; any other
            // object type is dropped.
            ObjectType selObjectType = (ObjectType)objectType;
            lock (alertCountBatchLockHandle)
            {
                string requestIdString = requestId.ToString();
                if (selObjectType == ObjectType.Area)
                {
                    if (!this.alertCountMapLeafArea.ContainsKey(requestIdString))
                    {
                        this.alertCountMapLeafArea.Add(requestIdString, new Dictionary<uint, AlertCountMap>());
                    }
                    foreach (var keyValuePair in alertCountMap)
                    {
                        // Dictionary.Add throws if the same object id arrives twice for one
                        // request, and the rest of that batch is then not stored.
                        this.alertCountMapLeafArea[requestIdString].Add(keyValuePair.Key, keyValuePair.Value);
                    }
                    return;
                }
                if (selObjectType == ObjectType.SwitchLegController)
                {
                    if (!this.alertCountMapForSWLC.ContainsKey(requestIdString))
                    {
                        this.alertCountMapForSWLC.Add(requestIdString, new Dictionary<uint, AlertCountMap>());
                    }
                    foreach (var keyValuePair in alertCountMap)
                    {
                        this.alertCountMapForSWLC[requestIdString].Add(keyValuePair.Key, keyValuePair.Value);
                    }
                    return;
                }
                if (selObjectType == ObjectType.DALI_DEVICE_CHASSIS)
                {
                    if (!this.alertCountMapForDaliSWLC.ContainsKey(requestIdString))
                    {
                        this.alertCountMapForDaliSWLC.Add(requestIdString, new Dictionary<uint, AlertCountMap>());
                    }
                    foreach (var keyValuePair in alertCountMap)
                    {
                        this.alertCountMapForDaliSWLC[requestIdString].Add(keyValuePair.Key, keyValuePair.Value);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Always true; lets a caller confirm this object is reachable.
        /// </summary>
        public bool Ping()
        {
            return true;
        }

        public bool Export()
        {
            // Export and Import forward straight to the proxy and return its result.
            return AlertServerProxy.GetInstance(this).Export();
        }

        public bool Import()
        {
            return AlertServerProxy.GetInstance(this).Import();
        }
        /// <summary>
        /// Hanling of Alert count from Alert server
        /// </summary>
        /// <param name="monitorIdentifier"></param>
        internal void GetFromAlertServer(LeafMonitorIdentifier monitorIdentifier)
        {
            //Send the request to server for fresh alert counts only for provider as RUNTIMESERVER_USE_AS_PROVIDER
            if (monitorIdentifier.ValueProviderType == PropertyValueProviderType.AlertServer && monitorIdentifier.IsRuntimeProperty)
            {
                // Ensures the alert server subscription exists before counts are requested, even
                // when no observer has subscribed yet.
                SubscribeToAlertServer();
                // Only alert-count properties trigger a fetch; any other runtime property is
                // ignored here.
                switch ((RuntimePropertyNumberEnum)monitorIdentifier.PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.SystemAlertCount:
                    case RuntimePropertyNumberEnum.LeafAlertCount:
                    case RuntimePropertyNumberEnum.SWLCAlertCount:
                    case RuntimePropertyNumberEnum.AlertCount:
                    case RuntimePropertyNumberEnum.ALERT_COUNT_DALI_CONTROLLER:
                        // Fetches the counts for this single object right away, then publishes
                        // them through the same path the batch refresh uses.
                        AlertCountMap newAlertCounts = AlertServerProxy.GetInstance(this).GetAlertCounts(monitorIdentifier.ObjectId, (uint)monitorIdentifier.ObjectType);
                        UpdateAlertCount(monitorIdentifier.ObjectId, (uint)monitorIdentifier.ObjectType, newAlertCounts);
                        break;
                }
            }
        }

        #endregion

        #region IAlertClient Members


        /// <summary>
        /// Observers are told of the disconnection before the proxy is pinged. isSubscribed is not
        /// changed here; only the connection event handler resets it.
        /// </summary>
        public void NotifyDisconnection(string message)
        {
            // NotifyServerStatus only refreshes counts on Connected, so no count request is made
            // on this path.
            NotifyServerStatus(AlertClientConnectionStatus.Disconnected);
            // The result of the proxy ping is not used.
            AlertServerProxy.GetInstance(this).Ping();
        }

        //GUL-13698 : CI is failing frequently in develop 
        // Previously logger in AlertModerator was based on Singleton<Logger>, this caused an issue in Unit tests.
        // To overcome this issue, the logger in AlertModerator must be changed to use BelridorLogging
        // However one known limitation of this change is that if we dispose RuntimeServer
        // during RuntimeObject Monitor Tests, the alert tests may fail as Belridor
        // logger does not provide a public Mehod to Reset. As a workaround,we can
        // call AlertModerator.Reset() after RuntimeObject Monitor Tests.
        private static Microsoft.Extensions.Logging.ILogger<AlertModerator> Log => BelridorLogging<AlertModerator>.Log;
        #endregion
    }
}
