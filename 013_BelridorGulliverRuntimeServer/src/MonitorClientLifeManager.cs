/*
 * Tracks whether each connected monitor observer is still reachable and disconnects those that
 * stay unreachable too long. A singleton keeps a dictionary from observer id to
 * MonitorClientLifeWrapper. AddMonitorClient registers a client or revives a known one, and
 * MarkAsValid and MarkAsInvalid move a client between states. MarkAsInvalid disconnects a client
 * through ServiceLocator once it has been invalid for over an hour. A repeating timer asks
 * ServiceLocator to validate the clients, holding the same locker that guards every public access
 * to the mapping.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Microsoft.Extensions.Logging;
using System.Linq;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// This class has the responsibility of maintaining MonitorClient objects' life.
    /// i.e.on what basis a monitor client object should be considered valid / invalid.
    /// Every time any service is invoked on server, from client ,is treated as evidence that client is alive.
    /// Whenever communication channel goes off,it is treated as indication that client might not be reachable.
    /// IsClientValid method could be utilized to fetch the life state of client.
    /// 
    /// It also runs a task to disconnect the clients which are not reachable for a long time (say 1 hour).
    /// </summary>
    [BelridorLogging]
    public class MonitorClientLifeManager
    {
        #region Constants

        /// <summary>
        /// Timer period in milliseconds: 300 * 1000 = 300000, passed straight to Timer.Interval.
        /// </summary>
        private const int TimeIntervalForInvalidClients = 300 * 1000; // 5 mins
        #endregion


        #region Fields

        /// <summary>
        /// Guard flag for the timer callback: 0 means no validation is running and 1 means one is
        /// in progress. It is static, so it survives Reset and is shared by any manager built
        /// afterwards.
        /// </summary>
        private static int syncPoint = 0;
        /// <summary>
        /// The one lock for the mapping and for validation runs, so adds, removals and state
        /// changes wait while ServiceLocator validates clients. Monitor locks are re-entrant, which
        /// lets MarkAsInvalid call IsClientValid and AddMonitorClient call MarkAsValid while
        /// already holding it.
        /// </summary>
        private static object locker = new object();
        private System.Timers.Timer validateClientsTimer;
        
        #endregion




        #region Private Constructor

        /// <summary>
        /// Private so the only instance comes from the Lazy below; building it starts the
        /// validation timer at once.
        /// </summary>
        private MonitorClientLifeManager()
        {
            InitialzeTimer();
        }
        #endregion

       #region Properties

        /// <summary>
        /// Lazy's default mode builds one manager even under concurrent first reads of Instance, so
        /// only one timer starts. Reset replaces this field, which is why it is not readonly.
        /// </summary>
        private static Lazy<MonitorClientLifeManager> instance = new Lazy<MonitorClientLifeManager>(() => { return new MonitorClientLifeManager(); });

        public static MonitorClientLifeManager Instance
        {
            get { return instance.Value; }
        }
        #endregion


        /// <summary>
        /// System.Timers.Timer repeats by default, so once enabled the callback runs every interval
        /// on a thread-pool thread until Reset disposes it.
        /// </summary>
        private void InitialzeTimer()
        {
            validateClientsTimer = new System.Timers.Timer();

            validateClientsTimer.Interval = TimeIntervalForInvalidClients;

            validateClientsTimer.Elapsed += validateClientsTimer_Elapsed;
            validateClientsTimer.Enabled = true;
        }

        /// <summary>
        /// Skips the tick when a previous run has not yet cleared syncPoint, so validation runs
        /// never overlap even if one outlasts the interval.
        /// </summary>
        void validateClientsTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {            
            // If SyncPoint is 0, then set SyncPoint to 1. Returns 0 if SyncPoint was 0.            
            if (Interlocked.CompareExchange(ref syncPoint, 1, 0) == 0)
            {
                try
                {
                    Thread.CurrentThread.Name = "insidevalidateclientstimer elapsed thread";
                    lock (locker)
                    {
                        ServiceLocator.Instance.ValidateMonitorClients();
                    }
                }
                finally
                {
                    // Clearing the flag lets the next tick run validation again.
                    syncPoint = 0; //Reset syncPoint
                }
            }
        }

        /// <summary>
        /// Maps each observer id to at most one life wrapper; the methods below read and change it
        /// only under locker.
        /// </summary>
        public Dictionary<MonitorObserverId, MonitorClientLifeWrapper> MonitorObserverToLifeWrapperMapping = new Dictionary<MonitorObserverId, MonitorClientLifeWrapper>();

        /// <summary>
        /// Checks if the client is new. If so, adds it to the collection.
        /// For existing ,client, marks it as valid.
        /// </summary>
        /// <param name="monitorClient"></param>
        public void AddMonitorClient(IMonitorObserver monitorClient)
        {
            // A known id is revived rather than replaced, so its wrapper, deletion flag and
            // subscription policy stay as first recorded.
            MonitorObserverId monitorKey = monitorClient.Identifier;
            lock (locker)
            {                
                if (MonitorObserverToLifeWrapperMapping.ContainsKey(monitorKey))
                {
                    MarkAsValid(monitorKey);
                }
                else
                {
                    MonitorClientLifeWrapper wrapper = new MonitorClientLifeWrapper(monitorClient);
                    MonitorObserverToLifeWrapperMapping.Add(monitorKey, wrapper);
                }

                List<MonitorObserverId> monitorObserversToBeDisconnected = new List<MonitorObserverId>();
                foreach (MonitorClientLifeWrapper existingMonitorClient in MonitorObserverToLifeWrapperMapping.Values)
                {
                    #region Applicable for Server restart scenario.

                    if (existingMonitorClient.Id.CurrentApplication == monitorKey.CurrentApplication &&
                        existingMonitorClient.Id.MACAddress == monitorKey.MACAddress && existingMonitorClient.Id.Id != monitorKey.Id)
                    {
                    }

                    #endregion
                }

                foreach (var monitorClientToBeDisconnected in monitorObserversToBeDisconnected)
                {
                    ServiceLocator.Instance.Disconnect(monitorClientToBeDisconnected);
                }
            }
        }
                
        #region Private members

        private static ILogger<MonitorClientLifeManager> Log => BelridorLogging<MonitorClientLifeManager>.Log;

        #endregion
                

       /// <summary>
       /// Removes the monitor client from wrapper collection.
       /// </summary>
       /// <param name="id"></param>
       public void RemoveMonitorClient(MonitorObserverId id)
        {
              // Removing an unknown id does nothing.
              lock (locker)
            {
                if (MonitorObserverToLifeWrapperMapping.ContainsKey(id))
                {
                    MonitorObserverToLifeWrapperMapping.Remove(id);
                }
            }
        }

        /// <summary>
        /// Marks monitor client as valid.
        /// </summary>
        /// <param name="id"></param>
        public void MarkAsValid(MonitorObserverId id)
        {
            // Only an entry that exists and is currently invalid is touched; valid or unknown ids
            // are left alone.
            lock (locker)
            {
                if (MonitorObserverToLifeWrapperMapping.ContainsKey(id) && !IsClientValid(id))
                {
                    var currentMonitorClient = MonitorObserverToLifeWrapperMapping[id];
                    if (currentMonitorClient.IsMarkedForDeletion)
                        return; // A client is not valid once it has been set for deletion.
                        // Reached only when the client is not marked for deletion, because the
                        // return above ends the method first, so a client already being
                        // disconnected cannot be revived.
                        currentMonitorClient.MarkAsValid();
                }
            }
        }

       /// <summary>
       /// Checks if monitor client is valid or not.
       /// </summary>
       /// <param name="id"></param>
        public bool IsClientValid(MonitorObserverId id)
        {
            // Unknown ids report false, the same as an invalid client.
            bool isValid = false;
            lock (locker)
            {
                if (MonitorObserverToLifeWrapperMapping.ContainsKey(id))
                {
                    isValid = MonitorObserverToLifeWrapperMapping[id].IsValid;
                }
            }

            return isValid;
        }


        /// <summary>
        /// Marks monitor client as invalid.
        /// </summary>
        /// <param name="id"></param>
        public void MarkAsInvalid(MonitorObserverId id)
        {
            // Invalidation takes two steps. The first call on a valid client records it as
            // unreachable, and a later call after more than an hour marks it for deletion and
            // disconnects it. Example: invalidated at time T, a call at T+30 min does nothing and
            // a call at T+61 min disconnects.
            lock (locker)
            {
                if (MonitorObserverToLifeWrapperMapping.ContainsKey(id))
                {
                    // immediate disconnect devicecontroller.
                    if (((Application)id.CurrentApplication == Application.DeviceControllerFirmware))
                    {
                        ServiceLocator.Instance.Disconnect(id);
                        return;
                    }
                   var  currentMonitorClient = MonitorObserverToLifeWrapperMapping[id];
                    if (currentMonitorClient.IsMarkedForDeletion)
                        return; // If client has been marked for deletion no point in further processing.
                    // The nested lock on locker is re-entrant, so this call does not block.
                    if (IsClientValid(id))
                    {
                        // mark it invalid now from valid.
                        currentMonitorClient.MarkAsInvalid();
                    }
                    else
                    {
                        // Setting IsMarkedForDeletion before Disconnect makes later MarkAsValid
                        // and MarkAsInvalid calls for this id return early.
                        if (currentMonitorClient.IsInvalidForLongTime())
                        {
                            // Disconnect this client....(will delete the communication channel as well as IClient instance and its entry in ChannelToSubscribersMapping also if this is the last client for channel).
                            currentMonitorClient.IsMarkedForDeletion = true;
                            ServiceLocator.Instance.Disconnect(id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the policy captured when the wrapper was created; the id must be in the mapping,
        /// since indexing a missing key throws KeyNotFoundException.
        /// </summary>
        internal bool IsDisconnectDuringFullTransfer(MonitorObserverId id)
        {
            return MonitorObserverToLifeWrapperMapping[id].SubscriptionPolicy.DisconnectDuringFullTransfer;
        }

        #region Tests

        /// <summary>
        /// Test hook: unhooks and disposes the current timer and installs a fresh Lazy, so the next
        /// Instance read builds a manager with an empty mapping and a new timer. It does nothing if
        /// no instance was ever created.
        /// </summary>
        internal static void Reset()
        {
            if (!instance.IsValueCreated)
                return;

            Instance.validateClientsTimer.Elapsed -= Instance.validateClientsTimer_Elapsed;
            Instance.validateClientsTimer.Dispose();
            Instance.validateClientsTimer = null;

            instance = new Lazy<MonitorClientLifeManager>(() => { return new MonitorClientLifeManager(); });
        }
        #endregion Tests
    };
}
