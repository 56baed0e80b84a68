/*
 * Keeps one shared registry of monitor observers and forwards device events to them. Event
 * messages come in through Execute. It picks an event type from the operation id and unmarshals an
 * ActivityValue. It drops an occupancy value equal to the last one cached for the same identifier
 * and hands the rest to Notify. Notify sends most values straight to every subscriber proxy.
 * Light-level values instead wait on a per-object two-second timer that restarts on each new
 * value, so clients get only the latest value once that object has been quiet that long. The
 * subscriber map is guarded by lockHandle, the occupancy cache by lockForActivityCache, and the
 * timer map by locking on itself.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Microsoft.Extensions.Logging;
using System.Threading;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;
using Timer = System.Timers.Timer;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// An instance of this class contains the set of client monitor observers that
    /// are interested in receiving event objects. 
    /// </summary>
    [BelridorLogging]
    public class ActivityServer : MarshalByRefObject, IActivitySubject, IDisposable, IServant
    {
        #region Private Members

        /// <summary>
        /// Set by the first Subscribe that adds a client, so the servant-factory registration
        /// happens once per instance; nothing in this class clears it, so Dispose and Reset leave
        /// the registration in place.
        /// </summary>
        private bool isRegisteredToServantFactory;
        /// <summary>
        /// Created lazily by Instance under instanceLocker; Reset disposes it but keeps the
        /// reference, so later Instance calls return the same object.
        /// </summary>
        private static ActivityServer instance;
        /// <summary>
        /// Stores the client and the corresponding monitor proxy in a dictionary.
        /// The key is the client monitor observer identifier.
        /// </summary>
        private Dictionary<MonitorObserverId, IActivityClientProxy> clientIdToClientProxyMapping;
        /// <summary>
        /// This private dictionary is used to store the last occupancy status
        /// activity for each activity identifier, so that a repeated value
        /// is not notified again.
        /// </summary>
        private Dictionary<ActivityIdentifier, ActivityValue> activityCache;
        /// <summary>
        /// Guards clientIdToClientProxyMapping; Notify holds it for its whole body, including the
        /// light-level timer work, so non-light-level notifications are serialised with subscribe
        /// and unsubscribe.
        /// </summary>
        private readonly object lockHandle;
        /// <summary>
        /// Separate from lockHandle; Execute releases it before calling Notify, so the two locks
        /// are never held together on that path.
        /// </summary>
        private readonly object lockForActivityCache;
        #endregion
        #region Constructors

        /// <summary>
        /// This constructor is used to instantiate the member variables
        /// associated with this class.
        /// </summary>
        private ActivityServer()
        {
            clientIdToClientProxyMapping = new Dictionary<MonitorObserverId, IActivityClientProxy>();
            activityCache = new Dictionary<ActivityIdentifier, ActivityValue>();
            // Keyed by the timer itself, so the Elapsed handler can find its pending value from
            // the sender alone.
            this.lightLevelActivityCache = new Dictionary<Timer, ActivityValue>();
            this.lockHandle = new Object();
            this.lockForActivityCache = new Object(); 
       }

        /// <summary>
        /// This property returns a reference to the ActivityServer instance.
        /// </summary>
        public static ActivityServer Instance
        {
            get
            {
                // The null check and construction both run under instanceLocker, so concurrent
                // first calls construct only one server.
                lock (instanceLocker)
                {
                    if (instance == null)
                        instance = new ActivityServer();
                    return instance;
                }
            }
        }
        #endregion

        #region IActivitySubject Members

        /// <summary>
        /// This method subscribes the passed object to the ActivityServer.
        /// </summary>   
        /// <param name="client">Activity monitor observer. </param> 
        public void Subscribe(IMonitorObserver client)
        {
            lock (this.lockHandle)
            {
                try
                {
                    // A client already present under the same identifier is left alone, so a
                    // repeated Subscribe keeps the first proxy and its policy.
                    if (!clientIdToClientProxyMapping.ContainsKey(client.Identifier))
                    {
                        if (!this.isRegisteredToServantFactory)
                        {
                            // Passes the static instance; the constructor is private and only
                            // Instance calls it, so this is the same object as this.
                            ServantFactory.Instance.AddNonOperationFactory(CommunicationManager.MessageType.Event, instance);
                            this.isRegisteredToServantFactory = true;
                        }

                        // The proxy kind follows the client's subscription policy; a socket
                        // failure while creating it skips the Add, so the client stays
                        // unsubscribed.
                        clientIdToClientProxyMapping.Add(client.Identifier, CreateClientProxy(client));
                    }
                }
                catch (System.Net.Sockets.SocketException)
                {
                    //swallow socket exception. Client might be closed.
                }
            }
        }

        public bool IsSubscribed(IMonitorObserver client)
        {
            lock (this.lockHandle)
            {
                if (this.clientIdToClientProxyMapping.ContainsKey(client.Identifier))
                    return true;
                return false;
            }
        }
        
        /// <summary>
        /// This method un-subscribes the passed client monitor observer from
        /// the ActivityServer.
        /// </summary>
        /// <exception cref="RuntimeServerException">
        /// This exception is raised if the client monitor proxy specified is
        /// not having subscription with the ActivityServer.
        /// </exception>
        /// <param name="client">Activity monitor observer.</param>
        public void Unsubscribe(IMonitorObserver client)
        {
            this.Unsubscribe(client.Identifier);
        }

        public void Unsubscribe(MonitorObserverId monitorObserverId)
        {
            lock (this.lockHandle)
            {
                if (clientIdToClientProxyMapping.ContainsKey(monitorObserverId))
                {
                    // The stored proxy is disposed before the entry is removed, so its resources
                    // are released together with the subscription.
                    clientIdToClientProxyMapping[monitorObserverId].Dispose();
                    clientIdToClientProxyMapping.Remove(monitorObserverId);
                }
                else
                {
                    throw new RuntimeServerException(I18NStringKey.ActivityServer_Unsubscribe_FailureReason1);
                }
            }
        }

        internal void UnsubscribeIfSubscribed(IMonitorObserver client)
        {
            this.UnsubscribeIfSubscribed(client.Identifier);
        }

        internal void UnsubscribeIfSubscribed(MonitorObserverId monitorObserverId)
        {
            bool isSubscribed;
            // Membership is checked first so that an absent identifier returns quietly instead of
            // reaching the throwing Unsubscribe.
            lock (this.lockHandle)
            {
                isSubscribed = clientIdToClientProxyMapping.ContainsKey(monitorObserverId);
            }

            if (isSubscribed)
                this.Unsubscribe(monitorObserverId);
        }

        public void RequestData(IMonitorObserver client)
        {
            try
            {
                // Only pull-type proxies answer a data request; for a subscribed client with any
                // other proxy kind the call does nothing, while an unknown client throws
                // ClientNotSubscribedException.
                PullTypeActivityClientProxy clientProxy = null;
                lock (this.lockHandle)
                {
                    MonitorObserverId monitorObserverId = client.Identifier;
  
                    if (this.clientIdToClientProxyMapping.ContainsKey(monitorObserverId))
                    {
                        if (this.clientIdToClientProxyMapping[monitorObserverId] is PullTypeActivityClientProxy)
                            clientProxy = (PullTypeActivityClientProxy)this.clientIdToClientProxyMapping[monitorObserverId];
                    }
                    else
                    {
                        throw new ClientNotSubscribedException(I18NStringKey.ActivityServer_RequestData_FailureReason);
                    }
                }

                // A SocketException from UpdateRealClient is caught by the handler below and
                // swallowed like one raised inside the lock.
                if (clientProxy != null)
                {
                    //request update outside the lock
                    clientProxy.UpdateRealClient();
                }
            }
            catch (System.Net.Sockets.SocketException)
            {
                //swallow socket exception. Client might be closed.
            }
        }

        /// <summary>
        /// Light-level values are coalesced per object. A new value for an object that already has
        /// a pending timer replaces the stored value and restarts the two-second wait. Example:
        /// values for one object at 0 s, 1.5 s and 3 s produce a single notification near 5 s,
        /// carrying the 3 s value. Every other activity type is sent at once.
        /// </summary>
        public void Notify(ActivityValue activityValue)
        {
            lock (this.lockHandle)
            {
                if (activityValue.ActivityIdentifier.ActivityType == ActivityType.Level)
                {
                    bool isSame = false;

                    lock (this.lightLevelActivityCache)
                    {
                        foreach(Timer targetLightLevelActivityTimer in this.lightLevelActivityCache.Keys)
                        {
                            // The match uses ObjectId alone, so all light-level values for one
                            // object share a single pending timer.
                            if(this.lightLevelActivityCache[targetLightLevelActivityTimer].ActivityIdentifier.ObjectId ==  activityValue.ActivityIdentifier.ObjectId)
                            {
                                //stop the timer so it won't elapse now
                                targetLightLevelActivityTimer.Stop();
                                //start the timer so it will fire at the correct elapsed time
                                targetLightLevelActivityTimer.Start();
                                isSame = true;
                                //store the latest record
                                this.lightLevelActivityCache[targetLightLevelActivityTimer] = activityValue;
                                // New timers are only added when no match exists, and Notify runs
                                // under lockHandle, so each object has at most one pending timer
                                // and the first match is the only one.
                                break;
                            }
                        }
                    }
                    //add target light level objects in the list for target updation
                    if (!isSame)
                    {
                        // A fresh timer per object; AutoReset keeps its default, and the Elapsed
                        // handler stops the timer on its first tick.
                        Timer targetLightLevelActivityTimer = new Timer();
                        targetLightLevelActivityTimer.Interval = TimerIntervalForLightLevelActivities;
                        targetLightLevelActivityTimer.Elapsed += new ElapsedEventHandler(targetLightLevelActivityTimer_Elapsed);

                        // The entry is stored before Start, so the Elapsed handler always finds
                        // its timer in the map.
                        lock (this.lightLevelActivityCache)
                        {
                            this.lightLevelActivityCache.Add(targetLightLevelActivityTimer, activityValue);
                        }

                        targetLightLevelActivityTimer.Start();                        
                    }
                }
                else
                {
                    NotifyClients(activityValue);
                }
            }
        }

        private Dictionary<Timer, ActivityValue> lightLevelActivityCache;
        /// <summary>
        /// Milliseconds: a light-level value is sent only after its object has had two seconds with
        /// no newer value.
        /// </summary>
        private const Int16 TimerIntervalForLightLevelActivities = 2000;
        /// <summary>
        /// Stops the timer first so AutoReset cannot fire it again. It then sends the stored value,
        /// removes the timer and disposes it, so the next light-level value for that object starts
        /// a new timer.
        /// </summary>
        private void targetLightLevelActivityTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (this.lockHandle)
            lock (this.lightLevelActivityCache)
            {
                Thread.CurrentThread.Name = "TargetLightLevelActivityTimer";

                Timer targetLightLevelActivityTimer = (Timer)sender;
                targetLightLevelActivityTimer.Stop();

                // Reads the latest value stored by Notify, which may have replaced the one present
                // when the timer was first started.
                ActivityValue activityValue = this.lightLevelActivityCache[targetLightLevelActivityTimer];
                NotifyClients(activityValue);

                this.lightLevelActivityCache.Remove(targetLightLevelActivityTimer);
                targetLightLevelActivityTimer.Dispose();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// This method is used to dispose the resources acquired by this
        /// object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            
        }

        /// <summary>
        /// This method is used to dispose the resources acquired by this
        /// object.
        /// </summary>
        /// <param name="isDisposing">if true dispose unused managed resources.
        /// </param>
        private void Dispose(bool isDisposing)
        {
            // Only subscriptions are released here; pending light-level timers and the occupancy
            // cache are left as they are.
            if (isDisposing)
            {
                int subscriberCount;
                lock (this.lockHandle)
                {
                    subscriberCount = this.clientIdToClientProxyMapping.Count;
                }

                if (subscriberCount > 0)
                {
                    List<MonitorObserverId> monitorObserverIds;
                    lock (this.lockHandle)
                    {
                        // Unsubscribe removes entries from the map, so the loop walks a copy of
                        // the keys rather than the dictionary itself.
                        monitorObserverIds = new List<MonitorObserverId>(this.clientIdToClientProxyMapping.Keys);
                    }

                    foreach (MonitorObserverId monitorObserverId in monitorObserverIds)
                    {
                        this.Unsubscribe(monitorObserverId);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Disposing unsubscribes every client, but the same object remains the singleton returned
        /// by Instance.
        /// </summary>
        internal static void Reset()
        {
            if (instance != null)
            {
                instance.Dispose();
            }
        }

        /// <summary>
        /// This method creates a IActivityClientProxy representing the required client.
        /// </summary>
        /// <param name="client">Activity monitor observer.</param>
        /// <returns>IActivityClientProxy</returns>
        private static IActivityClientProxy CreateClientProxy(IMonitorObserver client)
        {
            SubscriptionPolicy subscriptionPolicy = client.GetSubscriptionPolicy();

            // RealTime with a PushTimerInterval of 0 gets a plain ActivityClientProxy and a
            // non-zero interval gets a push proxy. Pull gets a pull proxy, and any other mechanism
            // returns null.
            switch (subscriptionPolicy.CurrentUpdateMechanisum)
            {
                case SubscriptionPolicy.UpdateMechanisum.Push:
                    {
                        if (subscriptionPolicy.PushTimerInterval == 0)
                            return new ActivityClientProxy(client);
                        else
                            return new PushTypeActivityClientProxy(client);
                    }

                case SubscriptionPolicy.UpdateMechanisum.Pull:
                    return new PullTypeActivityClientProxy(client);
            }
            return null;
        }

        /// <summary>
        /// This method communicates the activity to the client monitor observer.
        /// </summary>
        /// <param name="activityValue">Activity Information</param>
        private void NotifyClients(ActivityValue activityValue)
        {
            // Each proxy is cast to ActivityClientProxy, so every proxy kind stored in the map has
            // to derive from it or the cast throws.
            foreach (IActivityClientProxy iActivityClientProxy in this.clientIdToClientProxyMapping.Values)
            {
                ((ActivityClientProxy)iActivityClientProxy).OnActivity(activityValue);
            }
        }

        #region IServant Members

        /// <summary>
        /// See <see cref="IServant"/>.
        /// </summary>
        /// <param name="header"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        public IAction Execute(MessageHeader header, GulliverProtocolReader reader)
        {
            EventAction eventAction = null;
            // Maps the header's operation id to an event type; an id not listed leaves eventAction
            // null, and the message is still acknowledged below.
            switch ((EventAction.ProcessorEventIdType)header.OperationId)
            {
                case EventAction.ProcessorEventIdType.ButtonPress:
                    eventAction = new ButtonPressEvent();
                    break;
                case EventAction.ProcessorEventIdType.ButtonRelease:
                    eventAction = new ButtonReleaseEvent();
                    break;
                case EventAction.ProcessorEventIdType.DeviceUploadProgress:
                    eventAction = new DeviceUploadProgressEvent();
                    break;
                case EventAction.ProcessorEventIdType.OccupancyStateChange:
                    eventAction = new OccupancyStatusChangedEvent();
                    break;
                case EventAction.ProcessorEventIdType.TimeClockExecute:
                    eventAction = new TimeClockExecuteEvent();
                    break;
                case EventAction.ProcessorEventIdType.DeviceUploadCriticalError:
                    eventAction = new DeviceUploadCriticalErrorEvent();
                    break;
                case EventAction.ProcessorEventIdType.CordlessWakeupPressEvent:
                    eventAction = new CordlessWakeupPressEvent();
                    break;
                case EventAction.ProcessorEventIdType.CordlessWakeupReleaseEvent:
                    eventAction = new CordlessWakeupReleaseEvent();
                    break;
                case EventAction.ProcessorEventIdType.DeviceUploadProgrammingError:
                    eventAction = new DeviceUploadProgrammingErrorEvent();
                    break;
                case EventAction.ProcessorEventIdType.LinkUpdateComplete:
                    eventAction = new LinkUpdateCompleteEvent();
                    break;
                case EventAction.ProcessorEventIdType.DeviceUpdateError:
                    eventAction = new DeviceUpdateErrorEvent();
                    break;
                case EventAction.ProcessorEventIdType.BACnetEvent:
                    eventAction = new BACnetEvent();
                    break;
                case EventAction.ProcessorEventIdType.AutoReplaceEvent:
                    eventAction = new AutoReplacedEvent();
                    break;
                case EventAction.ProcessorEventIdType.InfraRedSensorEvent:
                    eventAction = new InfraRedSensorEvent();
                    break;
                case EventAction.ProcessorEventIdType.IPAnnouncementEvent:
                    eventAction = new IPAnnouncementEvent();
                    break;
                case EventAction.ProcessorEventIdType.IntegrationCommandEvent:
                    eventAction = new IntegrationCommandEvent();
                    break;
            }

            if(eventAction != null)
            {
                ActivityValue activityValue = eventAction.UnmarshalData(header, reader);
                //unmarshalling may not be possible if:
                //a) the device has not been loaded yet
                //b) the device has been deleted, but wall station notified still.
                //c) the device has been deleted, and it has been removed from runtime data.                
                if(activityValue != null)
                {
                    //do not cache all event types.  Some "activities" are not intended to alter state,
                    //in the UI.  These are things like emergency presses, double taps, etc.  If a "late"
                    //connection joins the system, we probably don't want it to show that an emergency button
                    //is still pressed (or any other "intended to be transient" action) 
                    //Checking if the same occupancy status value has been notified earlier for the same room.
                    //Same value should not be notified by checking for "OccupancyStatusChanged" event.
                    //This will avoid the cycling behavior of applications
                    bool shouldNotify = true;
                    // Only occupancy events are de-duplicated, keyed by the full
                    // ActivityIdentifier. Example: occupied, occupied, vacant for one room sends
                    // the first and third values, and the cache ends holding vacant.
                    if (eventAction is OccupancyStatusChangedEvent)
                    {
                        lock (this.lockForActivityCache)
                        {
                            if (this.activityCache.ContainsKey(activityValue.ActivityIdentifier))
                            {
                                if (OccupancyStatusChangedEvent.AreSameValue(activityValue, this.activityCache[activityValue.ActivityIdentifier]))
                                {
                                    shouldNotify = false;
                                }
                                else
                                {
                                    shouldNotify = true;

                                    // Set new occupancy value.
                                    activityCache[activityValue.ActivityIdentifier] = activityValue;
                                }
                            }
                            else
                            {
                                shouldNotify = true;
                                this.activityCache.Add(activityValue.ActivityIdentifier, activityValue);
                            }
                        }
                    }
                    
                    if (shouldNotify)
                        this.Notify(activityValue);
                }
            }

            // Returned for every message, whether or not its type was recognised, its data
            // unmarshalled or its value sent on.
            Acknowledgement acknowledge = new Acknowledgement(header.MessageId);

            return acknowledge;
        }

        #endregion

        /// <summary>
        /// This method pings each subscribed client monitor observer.
        /// A client that answers is marked as valid, one that does not
        /// is marked as invalid.
        /// </summary>
        internal void ValidateClients()
        {
            // Each Ping runs while lockHandle is held, so subscription changes and immediate
            // notifications wait until all clients have been pinged. Only a SocketException marks
            // a client invalid; any other exception from Ping leaves the loop and propagates.
            lock (this.lockHandle)
            {
                List<MonitorObserverId> clientMonitorObserverIds = new List<MonitorObserverId>(this.clientIdToClientProxyMapping.Keys);
                foreach (MonitorObserverId clientMonitorObserverId in clientMonitorObserverIds)
                {
                    IActivityClientProxy activityClientProxy = this.clientIdToClientProxyMapping[clientMonitorObserverId];
                    try
                    {
                        ((IPingable)activityClientProxy.RealClient).Ping();

                        MonitorClientLifeManager.Instance.MarkAsValid(clientMonitorObserverId);
                    }
                    catch (System.Net.Sockets.SocketException)
                    {
                        //swallow socket exception. Client might be closed.
                        MonitorClientLifeManager.Instance.MarkAsInvalid(clientMonitorObserverId);
                    }
                }
            }
        }
        private static ILogger<ActivityServer> Log => BelridorLogging<ActivityServer>.Log;
        private static object instanceLocker = new object();
    }
}
