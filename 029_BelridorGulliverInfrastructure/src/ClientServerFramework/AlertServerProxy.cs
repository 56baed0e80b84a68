/*
 * Wraps a Windows Communication Foundation duplex channel to the alert service in one process-wide
 * instance. It forwards each alert call and turns known communication failures into a disconnected
 * state instead of letting them reach the caller. GetInstance builds the channel factory once,
 * around the supplied callback client. A ten-second timer then re-subscribes while disconnected,
 * or pings while connected. Every failed call hands its exception to AlertProxyExceptionHandler,
 * which creates a new proxy, or a whole new factory when the channel was aborted. The
 * gotConnectionToServer flag, changed only under eventLocker, makes Connected and Disconnected
 * fire once per state change.
 */
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using System.Timers;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework
{
    public class AlertServerProxy : IAlertServer
    {
        /// <summary>
        /// Handler signature for connection-status changes. Each handler is queued on the thread
        /// pool, so handlers run asynchronously to the proxy code that detected the change.
        /// </summary>
        public delegate void AlertServerConnectionStatusChangedEventHandler(
            AlertClientConnectionStatus connectionStatus);

        /// <summary>
        /// Created lazily by the Instance getter under instanceLocker and never replaced
        /// afterwards.
        /// </summary>
        private static AlertServerProxy instance = null;

        private static object instanceLocker = new object();
        /// <summary>
        /// Serializes connection-state changes, so that checking gotConnectionToServer, raising the
        /// event and updating the flag happen as one step. Without it, two failing calls could both
        /// see the flag still set and both raise Disconnected.
        /// </summary>
        private static object eventLocker = new object();
        public event AlertServerConnectionStatusChangedEventHandler
            AlertServerConnectionStatusChangedEvent;

        private DuplexChannelFactory<IAlertServer> channelFactory = null;
        private IAlertServer proxy = null;
        /// <summary>
        /// Holds 0 while no timer tick is running and 1 while one is. Being static, it is shared by
        /// the whole process.
        /// </summary>
        private static int syncpoint = 0;

        /// <summary>
        /// Timer period in milliseconds: 10000 ms, which is 10 seconds.
        /// </summary>
        private const int PollingAndReconnectionTimerInterval = 10000;

        /// <summary>
        /// Cached connection state. Subscribe sets it to true when it succeeds, and the disconnect
        /// and restart handlers set it to false. It decides which branch the timer takes and what
        /// GetAlertClientConnectionStatusFromCache reports.
        /// </summary>
        private bool gotConnectionToServer;

        /// <summary>
        /// Callback object kept from GetInstance, so that ResetChannel can wrap it in a new
        /// InstanceContext after the old factory is thrown away.
        /// </summary>
        private IAlertClient alertClient;

        private static AlertServerProxy Instance
        {
            get
            {
                lock (instanceLocker)
                {
                    if (instance == null)
                        instance = new AlertServerProxy();

                    return instance;
                }
            }
        }

        /// <summary>
        /// The only constructor, so every instance starts polling as soon as it is created.
        /// </summary>
        private AlertServerProxy()
        {
            System.Timers.Timer pollingAndReconnectionTimer = new System.Timers.Timer();
            pollingAndReconnectionTimer.Interval = PollingAndReconnectionTimerInterval;
            pollingAndReconnectionTimer.Elapsed +=
                new System.Timers.ElapsedEventHandler(pollingAndReconnectionTimer_Elapsed);

            pollingAndReconnectionTimer.Start();
        }

        private void pollingAndReconnectionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // CompareExchange changes syncpoint from 0 to 1 only when no tick is running. If a
            // previous tick is still busy, for example a Subscribe call lasting longer than 10 s,
            // this tick returns at once, so ticks never overlap.
            if (Interlocked.CompareExchange(ref syncpoint, 1, 0) != 0)
            {
                return;
            }

            try
            {
                // While disconnected, the tick tries to subscribe again. A successful attempt sets
                // the flag through HandleAlertServerConnectionEstablished, so the next tick pings
                // instead.
                if (!gotConnectionToServer)
                {
                    Subscribe();
                    return;
                }

                try
                {
                    // Heartbeat while connected. A failed ping goes to AlertProxyExceptionHandler,
                    // which clears the flag, so the next tick tries to re-subscribe.
                    proxy.Ping();
                }
                catch (Exception ex)
                {
                    AlertProxyExceptionHandler(ex);
                }
            }
            finally
            {
                // Released in finally, so an exception from Subscribe or from the handler cannot
                // leave every later tick returning early.
                syncpoint = 0;
            }
        }

        /// <summary>
        /// Handles a lost connection by creating a new channel from the existing factory. It raises
        /// Disconnected only if the proxy was connected before.
        /// </summary>
        private void HandleAlertServerDisconnectionOccured()
        {
            lock (eventLocker)
            {
                // A new channel is created even when the proxy is already disconnected, so each
                // failed re-subscribe attempt retries on a fresh channel.
                Instance.ResetProxy();
                // Only the change from connected to disconnected raises the event. Repeated
                // failures while already disconnected stay silent.
                if (gotConnectionToServer)
                {
                    RaiseConnectionStatusChanged(AlertClientConnectionStatus.Disconnected);

                    gotConnectionToServer = false;
                } 
            }
        }

        /// <summary>
        /// Raises Connected only on the change from disconnected to connected. Repeated successful
        /// Subscribe calls, including calls from outside this class, do not raise it again.
        /// </summary>
        private void HandleAlertServerConnectionEstablished()
        {
            lock (eventLocker)
            {
                if (!gotConnectionToServer)
                {
                    RaiseConnectionStatusChanged(AlertClientConnectionStatus.Connected);
                    
                    gotConnectionToServer = true;
                } 
            }
        }

        /// <summary>
        /// Chooses the recovery step for each failure. An aborted channel gets a whole new factory.
        /// Faulted, endpoint-not-found, protocol and fault exceptions get only a new proxy. The
        /// proxied method then returns its default value.
        /// </summary>
        private void AlertProxyExceptionHandler(Exception ex)
        {
            if (ex is CommunicationObjectFaultedException)
            {
                //If an exception of type CommunicationObjectFaultedException is thrown;
                //it means that the underlying communication object is in a CommunicationState state.
                //The underlying communication object then needs to be discarded
                //and a new communication object needs to be created in order for communication to continue.
                HandleAlertServerDisconnectionOccured();
            }
            else if (ex is CommunicationObjectAbortedException)
            {
                //If an exception of type CommunicationObjectAbortedException is thrown; 
                //it means that the underlying communication object is in the Aborted state.
                //This happens only for a client channel when the server application has restarted
                //If the underlying communication object is in this state,
                //it has to be discarded and a new communication object has to be created in order for communication to continue.
                HandleAlertServerRestartOccured();
            }
            else if (ex is EndpointNotFoundException)
            {
                //If an exception of type EndpointNotFoundException is thrown;
                //it means that the physical destination could not be found.
                HandleAlertServerDisconnectionOccured();
            }
            else if (ex is ProtocolException)
            {
                //If an exception of type ProtocolException is thrown;
                //it means that the underlying service contract's requirements are inconsistent with the binding configuration.
                HandleAlertServerDisconnectionOccured();
            }
            else if (ex is FaultException)
            {
                //If an exception of type FaultException is thrown;
                //it means that the operation invocation failed.
                HandleAlertServerDisconnectionOccured();
            }
            else
            {
                // Exceptions of any other type are rethrown, so a proxied call can still throw to
                // its caller. The timer's finally still releases syncpoint in that case.
                throw ex;
            }
        }

        /// <summary>
        /// Handles a server restart by discarding and rebuilding the whole factory rather than only
        /// the proxy, then raises Disconnected once.
        /// </summary>
        private void HandleAlertServerRestartOccured()
        {
            lock (eventLocker)
            {
                Instance.ResetChannel();

                if (gotConnectionToServer)
                {
                    RaiseConnectionStatusChanged(AlertClientConnectionStatus.Disconnected);

                    gotConnectionToServer = false;
                }
            }
        }

        /// <summary>
        /// Closes the current factory and builds a new one from the configured binding and
        /// endpoint, around the stored alertClient. It then reapplies the serializer limit and
        /// creates a new proxy.
        /// </summary>
        private void ResetChannel()
        {
            if (null != Instance.channelFactory)
            {
                try
                {
                    // The finally clears the reference even if Close throws. The exception then
                    // leaves this method before a new factory is built, and the next GetInstance
                    // call builds one, because it finds channelFactory null.
                    Instance.channelFactory.Close();
                }
                finally
                {
                    if (Instance.channelFactory != null)
                    {
                        CommunicationState state = Instance.channelFactory.State;
                    }

                    Instance.channelFactory = null;
                }
            }

            Binding binding = GulliverConfiguration.Instance.GetAlertServiceBinding();

            EndpointAddress endpointAddress = new EndpointAddress(
                GulliverConfiguration.Instance.AlertNotificationServiceEndpoint);

            // Uses the callback stored by GetInstance, so this rebuild assumes GetInstance has
            // already run.
            InstanceContext context = new InstanceContext(Instance.alertClient);
            Instance.channelFactory = new DuplexChannelFactory<IAlertServer>(context, binding, endpointAddress);

            // Must come after the new factory is assigned, because it reads
            // Instance.channelFactory. It must also come before ResetProxy creates a channel from
            // that factory.
            SetCustomBehaviorForAlertBinding();
            
            Instance.ResetProxy();
        }

        /// <summary>
        /// Returns the single instance and creates the factory only when none exists. While a
        /// factory exists, later callers' objCallback is ignored, and the callback stored first
        /// keeps receiving calls. This method does not subscribe: the timer does that on its next
        /// tick, or the caller can call Subscribe.
        /// </summary>
        public static AlertServerProxy GetInstance(IAlertClient objCallback)
        {
            lock (instanceLocker)
            {
                // channelFactory is null on first use, and also after a ResetChannel in which
                // Close threw.
                if (null == Instance.channelFactory)
                {
                    Binding binding = GulliverConfiguration.Instance.GetAlertServiceBinding();

                    EndpointAddress endpointAddress = new EndpointAddress(
                        GulliverConfiguration.Instance.AlertNotificationServiceEndpoint);

                    InstanceContext context = new InstanceContext(objCallback);

                    Instance.alertClient = objCallback;

                    Instance.channelFactory = new DuplexChannelFactory<IAlertServer>(context, binding, endpointAddress);
                    SetCustomBehaviorForAlertBinding();
                    Instance.ResetProxy();
                }

                return Instance;
            }
        }

        private static void SetCustomBehaviorForAlertBinding()
        {
            // Raises MaxItemsInObjectGraph to int.MaxValue on every operation of the contract, so
            // a large list of alerts is not rejected by the serializer's default limit on the
            // number of objects.
            foreach (var op in Instance.channelFactory.Endpoint.Contract.Operations)
            {
                var dataContractBehavior =
                    op.Behaviors.Find<DataContractSerializerOperationBehavior>() as
                    DataContractSerializerOperationBehavior;
                if (dataContractBehavior != null)
                {
                    dataContractBehavior.MaxItemsInObjectGraph = int.MaxValue;
                }
            }
        }

        /// <summary>
        /// Queues each handler of AlertServerConnectionStatusChangedEvent on the thread pool, so
        /// handlers run asynchronously to the proxy code that detected the change.
        /// </summary>
        private void RaiseConnectionStatusChanged(AlertClientConnectionStatus connectionStatus)
        {
            if (null != AlertServerConnectionStatusChangedEvent)
            {
                foreach (AlertServerConnectionStatusChangedEventHandler handler in
                    AlertServerConnectionStatusChangedEvent.GetInvocationList())
                {
                    ThreadPool.QueueUserWorkItem(_ => handler(connectionStatus));
                }
            }
        }

        /// <summary>
        /// Needs a non-null channelFactory. The new channel replaces the previous proxy reference.
        /// </summary>
        private void ResetProxy()
        {
            ICommunicationObject oldChannel = proxy as ICommunicationObject;
            if (oldChannel != null)
            {
                oldChannel.Abort();
            }
            proxy = channelFactory.CreateChannel();
        }

        #region IAlertServer Members

        /// <summary>
        /// Registers with the server. On success it marks the proxy connected and raises Connected.
        /// Known communication failures are handled, and the method returns normally.
        /// </summary>
        public void Subscribe()
        {
            try
            {
                proxy.Subscribe();
                HandleAlertServerConnectionEstablished(); 
            }
            catch (Exception ex)
            {
                AlertProxyExceptionHandler(ex);
            }
        }

        /// <summary>
        /// On a handled failure this returns an empty list, never null, so an outage looks like "no
        /// active alerts".
        /// </summary>
        public List<AlertObject> GetActiveAlerts()
        {
            List<AlertObject> allActiveAlerts = new List<AlertObject>();
            try
            {
                allActiveAlerts = proxy.GetActiveAlerts();
            }
            catch (Exception ex)
            {
                AlertProxyExceptionHandler(ex);
            }
            return allActiveAlerts;
        }

        /// <summary>
        /// Returns nothing. A handled failure is swallowed after recovery, so the caller cannot
        /// tell whether the request was sent.
        /// </summary>
        public void GetActiveAlertsInBatches(Guid requestId, int batchSize)
        {
            try
            {
                proxy.GetActiveAlertsInBatches(requestId, batchSize);
            }
            catch (Exception ex)
            {
                AlertProxyExceptionHandler(ex);
            }
        }

        public void GetAlertCountInBatches(Guid requestId, int batchSize)
        {
            try
            {
                proxy.GetAlertCountInBatches(requestId,batchSize);
            }
            catch (Exception ex)
            {
                AlertProxyExceptionHandler(ex);
            }
        }


        /// <summary>
        /// Asks the server directly. Disconnected is the value left in place when the call fails
        /// with a handled exception.
        /// </summary>
        public AlertClientConnectionStatus GetAlertClientConnectionStatus()
        {
            AlertClientConnectionStatus alertClientConnectionStatus = AlertClientConnectionStatus.Disconnected;
            try
            {
               alertClientConnectionStatus = proxy.GetAlertClientConnectionStatus();
            }
            catch (Exception ex)
            {
                AlertProxyExceptionHandler(ex);
            }
            return alertClientConnectionStatus;
        }

        /// <summary>
        /// Makes no remote call and only reads the cached flag. The flag changes only when a ping
        /// or another call fails, so this can lag a real disconnection by up to one timer period.
        /// </summary>
        public AlertClientConnectionStatus GetAlertClientConnectionStatusFromCache()
        {
            return this.gotConnectionToServer == true ? AlertClientConnectionStatus.Connected : AlertClientConnectionStatus.Disconnected;
        }

        
        /// <summary>
        /// Like GetActiveAlerts, this returns an empty list when the call fails with a handled
        /// exception.
        /// </summary>
        public List<AlertObject> GetSelectedAlerts(List<uint> areaIds, DateTime startDate, DateTime endDate, List<AlertStatus> alertStatusFilters, List<AlertTypes> alertTypesFilters)
        {
            List<AlertObject> allActiveAlerts = new List<AlertObject>();
            try
            {
                allActiveAlerts = proxy.GetSelectedAlerts(areaIds,startDate,endDate, alertStatusFilters, alertTypesFilters);
            }
            catch (Exception ex)
            {
                AlertProxyExceptionHandler(ex);
            }
            return allActiveAlerts;
        }


        /// <summary>
        /// The type filters come before the status filters here, the reverse of GetSelectedAlerts.
        /// Arguments are passed to the proxy in this order unchanged.
        /// </summary>
        public List<AlertObject> GetSelectedAlertsWithinDateTimeRange(List<uint> areaIds, DateTime? startDate, DateTime endDate, List<AlertTypes> alertTypesFilters, List<AlertStatus> alertStatusFilters)
        {
            List<AlertObject> allActiveAlerts = new List<AlertObject>();
            try
            {
               allActiveAlerts = proxy.GetSelectedAlertsWithinDateTimeRange(areaIds, startDate, endDate, alertTypesFilters, alertStatusFilters);
            }
            catch (Exception ex)
            {
                AlertProxyExceptionHandler(ex);
            }
            return allActiveAlerts;
        }


        /// <summary>
        /// Returns null, not an empty map, when the call fails with a handled exception.
        /// </summary>
        public AlertCountMap GetAlertCounts(
            uint areaId,
            uint objectType)
        {
            try
            {
                return proxy.GetAlertCounts(areaId, objectType);
            }
            catch (Exception ex)
            {
                AlertProxyExceptionHandler(ex);
            }

            return null;
        }

        /// <summary>
        /// Returns false when the ping fails with a handled exception, the same value as a server
        /// that answers false.
        /// </summary>
        public bool Ping()
        {
            try
            {
                return proxy.Ping();
            }
            catch (Exception ex)
            {
                AlertProxyExceptionHandler(ex);
            }

            return false;
        }

        /// <summary>
        /// false means either that the server returned false or that a handled communication
        /// failure occurred.
        /// </summary>
        public bool Export()
        {
            try
            {
                return proxy.Export();
            }
            catch (Exception ex)
            {
                AlertProxyExceptionHandler(ex);
            }

            return false;
        }

        /// <summary>
        /// As with Export, false covers both a false reply and a handled failure.
        /// </summary>
        public bool Import()
        {
            try
            {

                return proxy.Import();
            }
            catch (Exception ex)
            {
                AlertProxyExceptionHandler(ex);
            }

            return false;
        }

        #endregion
    }
}
