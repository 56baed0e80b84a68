/*
 * Serves as the process-wide access point to the runtime server. A static instance reached through
 * Instance lazily fetches and caches the monitor, alert, activity, command, TCP and counter
 * services, and its setters dispose a service when it is replaced. Monitor clients are kept in a
 * dictionary keyed by observer id and guarded by locker: Connect adds them and Disconnect removes
 * them, and both also inform MonitorClientLifeManager and raise a client status activity.
 * ServerStatus is guarded by a static ReaderWriterLock, and every change is pushed to all
 * registered clients. Reset disconnects every client and then resets the dependent singletons in a
 * fixed order; Dispose runs Reset and clears the instance, so the next Instance call builds a new
 * one.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.RuntimeServer
{
    [BelridorLogging]
    public class ServiceLocator : IServiceLocator
    {
        #region Fields

        public const int TimeIntervalForInvalidClients = 5000;
        /// <summary>
        /// The locator that Instance returns; the constructor sets it, Dispose clears it and Ping
        /// reports whether it is set.
        /// </summary>
        private static ServiceLocator instance;
        private IMonitorSubject monitorServer;
        private IAlertSubject alertServer;
        private IRuntimeServerSubscriptionProgress runtimeMonitorServerWithSubscriptionProgressNotification;
        private IActivitySubject activityServer;
        private IDeviceCommandServer deviceCommandServer;
        private IIncomingCommandSubject incomingCommandServer; 
        private IRuntimeCounter runtimeCounter;

        IFileServer databaseFileServer;
        private ITcpCommunicationServer tcpCommunicationServer;
        private IRuntimeObjectManager objectManager { get; set; } //One server is constructed while the other is in execution. This is done to avoid the time lost in database loading as it is taking some time to load DB When it is implemented for the second time, the second instance is constructed in worst and the first instance will be exectuted till client knows that second is cosntructed.

        /// <summary>
        /// A new GUID for each constructed locator, so a locator built after Dispose has a
        /// different session id.
        /// </summary>
        public readonly string SessionId = Guid.NewGuid().ToString();
        /// <summary>
        /// Read and changed only through the ServerStatus property, under readerWriterLock, apart
        /// from the copy made in the constructor.
        /// </summary>
        private ServerStatus serverStatus = ServerStatus.NoClientsConnected;

        /// <summary>
        /// Static, so the background IP check starts at most once until Reset clears the flag.
        /// </summary>
        private static bool localIPAddressVerified;
        /// <summary>
        /// Guarded by locker. The constructor can hand this same dictionary object to a later
        /// locator, so both then see the same clients.
        /// </summary>
        private Dictionary<MonitorObserverId, IMonitorObserver> monitorClients = new Dictionary<MonitorObserverId, IMonitorObserver>();
        /// <summary>
        /// locker guards monitorClients; instanceLocker guards creation of the instance and Reset;
        /// readerWriterLock guards serverStatus.
        /// </summary>
        private static object locker = new object();
        private static object instanceLocker = new object();
        private static ReaderWriterLock readerWriterLock = new ReaderWriterLock();
        private Version versionInfo;
        /// <summary>
        /// True only while Dispose runs Reset, so that disconnecting clients raises no status
        /// activities.
        /// </summary>
        private bool isDisposing;

        #endregion

        #region Constructors

        private ServiceLocator()
        {
            // The mode is trimmed and compared case-insensitively, so " Online " also matches; the
            // check runs on the thread pool, so the constructor does not wait for it.
            if (String.Compare(GulliverConfiguration.Instance.CommunicationMode.Trim(), "online", StringComparison.OrdinalIgnoreCase) == 0 && !localIPAddressVerified)
            {
                localIPAddressVerified = true;
                //As per RLI 165 trying to verify local NIC IP at background if it is needed. It is not needed if user has manually selected NIC. 
                Task.Run(VerifyLocalIPAddress);
            }

            // When a locator already exists, its services, status and client dictionary are taken
            // over instead of being fetched again.
            if (instance != null)
            {
                //If the server is implemented as singleton until all the properties are initialized in constructor any query for those properties will make runtime as null.
                //The DB loading time is too high to implement server as singleton, We have go for old server architecture where the server is constructed first and forst instance will be executed all the time.
                //At the time of implementing with singleton this peice of code has been added that is to execute the second instance will because the first instance might have become invalid after constructing second instance. This happens only if the second instance is implemented after the first instance has become valid.
                monitorServer = instance.monitorServer;
                runtimeMonitorServerWithSubscriptionProgressNotification = instance.runtimeMonitorServerWithSubscriptionProgressNotification;
                activityServer = instance.activityServer;
                deviceCommandServer = instance.deviceCommandServer;
                incomingCommandServer = instance.incomingCommandServer;
                runtimeCounter = instance.runtimeCounter;
                objectManager = instance.RuntimeObjectManager;
                databaseFileServer = instance.databaseFileServer;
                serverStatus = instance.serverStatus;
                monitorClients = instance.monitorClients;

                tcpCommunicationServer = instance.tcpCommunicationServer;
            }
            else
            {
                //DatabaseIO is a singleton and there is no loss of time in loading the database in memroy. hence DB IO is being initialized before the object is stablished to avoid failure if the communicator failed to stablish connection to the file server.
                databaseFileServer = DatabaseFileServer.Instance;
            }
            // The most recently constructed locator becomes the one that Instance returns.
            instance = this;
        }

        #endregion

        #region Properties


        public static ServiceLocator Instance
        {
            get
            {
                // Double-checked: the outer test skips the lock once an instance exists, and the
                // inner test stops two threads that both saw null from each constructing a
                // locator.
                if (instance == null)
                {
                    lock (instanceLocker)
                    {
                        if (instance == null)
                        {
                            instance = new ServiceLocator();
                        }
                    }
                }
                return instance;
            }
        }

        public IRuntimeObjectManager RuntimeObjectManager
        {
            get
            {
                // A DomainObjectReflectionManager is created on the first read and cached, unless
                // the constructor copied one from the earlier locator.
                if (objectManager == null)
                {
                    objectManager = GetRuntimeObjecManager();
                }

                return objectManager;
            }
        }

        private IRuntimeObjectManager GetRuntimeObjecManager()
        {
            return new DomainObjectReflectionManager();
        }

        public ServerStatusInfo StatusInfo { get { return ServerStatusInfo.Instance; } }

        public Version VersionInfo
        {
            get
            {
                // GetEntryAssembly can return null, and then null is returned and the lookup is
                // tried again on the next read.
                if (versionInfo == null && Assembly.GetEntryAssembly() != null)
                {
                    versionInfo = Assembly.GetEntryAssembly().GetName().Version;
                }
                return versionInfo;
            }
        }

        public CommunicationPolicy CommunicationPolicy
        {
            get
            {
                // Reads the DeviceCommandServer singleton directly, not the cached
                // deviceCommandServer field, and gives null while it has no communicator.
                return DeviceCommandServer.Instance.Communicator != null ?
                    ((CommunicationEntity)DeviceCommandServer.Instance.Communicator).CommunicationPolicy : null;
            }

        }
        

        public IMonitorSubject RuntimeMonitorServer
        {
            get
            {
                if (monitorServer == null)
                {
                    monitorServer = MonitorServer.Instance;
                }

                return monitorServer;
            }
            set
            {
                /* 
                 *1.The Instance of Server is created in Constructor but the subject instance (Monitor Sever) is created only when needed
                 *2.A reset method might set the monitorserver to null
                 *So if the monitorServer has a value and set to a different different value we  might need to dispose the original one*/

                if (monitorServer != null && monitorServer != value)
                {
                    monitorServer.Dispose();
                }

                // Setting null drops the cached reference, so the next read fetches
                // MonitorServer.Instance again.
                monitorServer = value;
            }
        }

        public IAlertSubject RuntimeAlertServer
        {
            get
            {
                if (alertServer == null)
                {
                    alertServer = AlertModerator.Instance;
                }

                return alertServer;
            }
            set
            {
                /* 
                 *1.The Instance of Server is created in Constructor but the subject instance (Alert Sever) is created only when needed
                 *2.A reset method might set the alertServer to null
                 *So if the alertServer has a value and set to a different different value we  might need to dispose the original one*/

                if (alertServer != null && alertServer != value)
                {
                    alertServer.Dispose();
                }

                alertServer = value;
            }
        }

        public IRuntimeCounter CurrentRuntimeCounter
        {
            get
            {
                if (runtimeCounter == null)
                {
                    // Fetched once and cached; there is no setter, so it is never replaced or
                    // disposed here.
                    runtimeCounter = RuntimeCounter.Instance;
                }

                return runtimeCounter;

            }
        }

        public IActivitySubject RuntimeActivityServer
        {
            get
            {
                if (activityServer == null)
                {
                    activityServer = ActivityServer.Instance;
                }

                return activityServer;
            }
            set
            {
                /* 
                 *1.The Instance of Server is created in Constructor but the subject instance (Activity Sever) is created only when needed
                 *2.A reset method might set the activityServer to null
                 *So if the activityServer has a value and set to a different different value we  might need to dispose the original one*/

                if (activityServer != null && activityServer != value)
                {
                    activityServer.Dispose();
                }

                activityServer = value;
            }
        }

        public IDeviceCommandServer RuntimeDeviceCommandServer
        {
            get
            {
                if (deviceCommandServer == null)
                {
                    // Unlike the constructor's check, the mode is not trimmed here; a
                    // case-insensitive "Offline" selects the offline server and any other value
                    // selects DeviceCommandServer.Instance.
                    if (string.Compare(GulliverConfiguration.Instance.CommunicationMode, "Offline", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        deviceCommandServer = new OfflineDeviceCommandServer();
                    }
                    else
                    {
                        deviceCommandServer = DeviceCommandServer.Instance;
                    }
                }
                else if ((deviceCommandServer is DeviceCommandServer) &&
                    ((deviceCommandServer as DeviceCommandServer)).Communicator is CommunicationEntity &&
                    !((((deviceCommandServer as DeviceCommandServer))).Communicator as CommunicationEntity).IsValid)
                {
                    deviceCommandServer = DeviceCommandServer.Instance;
                }

                return deviceCommandServer;
            }
            set
            {
                /* 
                *1.The Instance of Server is created in Constructor but the subject instance (Device Command Sever) is created only when needed
                *2.A reset method might set the deviceCommandServe to null
                *So if the deviceCommandServe has a value and set to a different different value we  might need to dispose the original one*/

                if (deviceCommandServer != null && deviceCommandServer != value)
                {
                    deviceCommandServer.Dispose();
                }

                deviceCommandServer = value;

            }
        }

        public IIncomingCommandSubject RuntimeIncomingCommandServer
        {
            get
            {
                if (incomingCommandServer == null)
                {
                    incomingCommandServer = IncomingCommandServer.Instance;
                }

                return incomingCommandServer;
            }
            set
            {
                /* 
                 *1.The Instance of Server is created in Constructor but the subject instance (Incoming Command Sever) is created only when needed
                 *2.A reset method might set the incomingCommandServer to null
                 *So if the incomingCommandServer has a value and set to a different different value we  might need to dispose the original one*/

                if (incomingCommandServer != null && incomingCommandServer != value)
                {
                    incomingCommandServer.Dispose();
                }

                incomingCommandServer = value;
            }
        }

        public ITcpCommunicationServer RuntimeTcpCommunicationServer
        {
            get
            {
                if (tcpCommunicationServer == null)
                {
                    tcpCommunicationServer = TcpCommunicationServer.Instance;
                }

                return tcpCommunicationServer;
            }
            set
            {
                /* 
                 *1.The Instance of Server is created in Constructor but the subject instance (Tcp Communication Sever) is created only when needed
                 *2.A reset method might set the tcpCommunicationServer to null
                 *So if the tcpCommunicationServer has a value and set to a different different value we  might need to dispose the original one*/

                if (tcpCommunicationServer != null && tcpCommunicationServer != value)
                {
                    tcpCommunicationServer.Dispose();
                }

                tcpCommunicationServer = value;
            }
        }


        public IFileServer GetRuntimeFileServer(FileType fileType)
        {
            // Not cached: each call asks RuntimeFileServer for the server of that file type.
            return RuntimeFileServer.GetFileServer(fileType);
        }

        public ServerStatus ServerStatus
        {
            get
            {
                readerWriterLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    return this.serverStatus;
                }
                finally
                {
                    readerWriterLock.ReleaseReaderLock();
                }
            }
            internal set
            {
                // locker is taken before the writer lock, in the same order as Connect and
                // Disconnect.
                lock (locker)
                {
                    // A thread that already holds the reader lock must upgrade it, because asking for
                    // the writer lock while holding a reader lock would block on itself.
                    if (readerWriterLock.IsReaderLockHeld)
                    {
                        readerWriterLock.UpgradeToWriterLock(Timeout.Infinite);
                    }
                    else
                    {
                        readerWriterLock.AcquireWriterLock(Timeout.Infinite);
                    }
                    try
                    {
                        // Clients are notified only on a real change, and while the writer lock is
                        // held, so readers of ServerStatus wait until every client has been told.
                        if (this.serverStatus != value)
                        {
                            this.serverStatus = value;
                            NotifyAllClients(ServerInfo.ServerStatus, value);
                        }
                    }
                    finally
                    {
                        readerWriterLock.ReleaseWriterLock();
                    }
                }
            }
        }

        public ReadOnlyCollection<MonitorObserverId> MonitorClients
        {
            get
            {
                ReadOnlyCollection<MonitorObserverId> readOnlyMonitorClientIds;
                // Returns a copy of the keys taken without locker; clients added or removed later
                // do not show up in it.
                readOnlyMonitorClientIds = new ReadOnlyCollection<MonitorObserverId>(new List<MonitorObserverId>(monitorClients.Keys));
                return readOnlyMonitorClientIds;
            }
        }
        #endregion

        #region Methods

        public bool Connect(IMonitorObserver monitorClient)
        {
            Log.LogInformation("Connecting to MonitorClient");

            bool status = false;
            lock (locker)
            {
                Log.LogInformation("Trying to connect to MonitorClient {Identifier}", monitorClient.Identifier);
                // A duplicate id is refused and returns false without changing anything.
                if (!monitorClients.ContainsKey(monitorClient.Identifier))
                {
                    Log.LogInformation("Key not found in Connect method : {Timestamp} thread id : {ThreadId}", DateTime.Now.ToString(), Thread.CurrentThread.ManagedThreadId);
              
                    // While the server is Busy new clients are refused, and the caller gets false.
                    if (ServerStatus == ServerStatus.TransferInProgress)
                    {
                        Log.LogInformation("Transfer in progress in Connect method : {Timestamp} thread id : {ThreadId}", DateTime.Now.ToString(), Thread.CurrentThread.ManagedThreadId);

                        status = false;
                    }
                    else
                    {
                        Log.LogInformation("Updating MonitorClients");

                        // Adding under locker keeps the client list unchanged while the first
                        // status values are sent to the new client.
                        monitorClients.Add(monitorClient.Identifier, monitorClient);
                        monitorClient.NotifyStatus(ServerInfo.RuntimeChannels, ServerStatusInfo.Instance.ChannelInformation);
                        monitorClient.NotifyStatus(ServerInfo.Url, ServerStatusInfo.Instance.EndPoints);
                        monitorClient.NotifyStatus(ServerInfo.RuntimeDatabaseStatus, ServerStatusInfo.Instance.DatabaseStatus);
                        status = true;
                    }
                }
            }

            if (status)
            {
                Log.LogInformation("MonitorClient connected");

                MonitorClientLifeManager.Instance.AddMonitorClient(monitorClient);
                // Done outside locker; when the status was not already Connected, every client,
                // the new one included, is told of the change.
                ServerStatus = ServerStatus.ClientsConnected;

                RaiseClientStatusActivity(RuntimeClientStatus.Connected, monitorClient.Identifier);
            }

            return status;
        }

        public void Disconnect(IMonitorObserver monitorClient)
        {
            this.Disconnect(monitorClient.Identifier);
        }

        public void Disconnect(MonitorObserverId monitorObserverId)
        {
            lock (locker)
            {
                if (monitorClients.ContainsKey(monitorObserverId))
                {
                    // Raised before removal because RaiseClientStatusActivity acts only on ids
                    // still in the dictionary.
                    RaiseClientStatusActivity(RuntimeClientStatus.Disconnected, monitorObserverId);

                    monitorClients.Remove(monitorObserverId);
                    if (monitorClients.Count == 0)
                    {
                        // Removing the last client returns the server to Idle; the setter's
                        // NotifyAllClients takes locker again, which works because this thread
                        // already holds it.
                        ServerStatus = ServerStatus.NoClientsConnected;
                    }
                }
            }

            // These run outside the lock and also for ids that were never registered, so leftover
            // subscriptions are still removed.
            MonitorServer.Instance.UnsubscribeIfSubscribed(monitorObserverId);
            ActivityServer.Instance.UnsubscribeIfSubscribed(monitorObserverId);
            IncomingCommandServer.Instance.UnsubscribeIfSubscribed(monitorObserverId);
            MonitorClientLifeManager.Instance.RemoveMonitorClient(monitorObserverId);
        }

        private void RaiseClientStatusActivity(RuntimeClientStatus status, MonitorObserverId monitorObserverId)
        {
            try
            {
                // Nothing is raised for an unknown id or while disposing.
                if (monitorClients.ContainsKey(monitorObserverId) && !(isDisposing))
                {
                    // Clients of the backup application produce activities only when they ask for
                    // status alerts; all other clients always do.
                    if ((monitorClients[monitorObserverId].Identifier.CurrentApplication != ApplicationType.GulliverBackup) || (monitorClients[monitorObserverId].StatusAlertNeeded))
                    {
                        ActivityValue activityValue = new ActivityValue(new ActivityIdentifier((uint)DefaultInstance.Runtime, ObjectType.Activity, ActivityType.RuntimeClientStatus));
                        activityValue.AddParameters(ParameterTypeInActivityParametersDictionary.Description, new RuntimeClientInfo(status, monitorObserverId.Id, monitorObserverId.CurrentApplication));
                        RuntimeActivityServer.Notify(activityValue);
                    }
                }
            }
            catch (SocketException)
            {
            }
        }
      
        internal void ValidateMonitorClients()
        {
            lock (locker)
            {
                // Works on a copy of the keys, so the loop does not enumerate the dictionary
                // itself.
                List<MonitorObserverId> monitorObserverIdsToIterate = new List<MonitorObserverId>(monitorClients.Keys);

                foreach (MonitorObserverId monitorObserverId in monitorObserverIdsToIterate)
                {
                    try
                    {
                        // A SocketException marks the client invalid; the client stays registered,
                        // and removal is left to other code.
                        monitorClients[monitorObserverId].Ping();
                        MonitorClientLifeManager.Instance.MarkAsValid(monitorObserverId);
                    }
                    catch (SocketException)
                    {
                        MonitorClientLifeManager.Instance.MarkAsInvalid(monitorObserverId);
                    }
                    finally
                    {
                        // The activity is raised for every client, success or failure, using
                        // whatever validity the life manager now records.
                        RaiseClientStatusActivity(MonitorClientLifeManager.Instance.IsClientValid(monitorObserverId) ?
                                                RuntimeClientStatus.Connected :
                                                RuntimeClientStatus.Disconnected, monitorObserverId);
                    }
                }
            }

            // Run after locker is released, so the monitor and activity services check their own
            // subscribers without holding the client lock.
            MonitorServer.Instance.ValidateClients();
            ActivityServer.Instance.ValidateClients();
        }

        internal void DisconnectSpecifiedClients(IEnumerable<MonitorObserverId> clientsToBeDisconnected, string reasonToDisconnect)
        {
            foreach (MonitorObserverId monitorObserverId in clientsToBeDisconnected)
            {
                // Each id must still be registered, since the dictionary indexer throws
                // KeyNotFoundException for a missing key.
                IMonitorObserver client = monitorClients[monitorObserverId];
                try
                {
                    // The client is told before Disconnect removes it; an unreachable client is
                    // ignored so the disconnection still happens.
                    client.NotifyDisconnection(reasonToDisconnect);
                }
                catch (SocketException)
                {
                }

                this.Disconnect(monitorObserverId);
            }

        }

        internal void DisconnectAllMonitorClients(string reasonToDisconnect)
        {
            // The keys are copied first because Disconnect removes entries while this loop runs.
            this.DisconnectSpecifiedClients(new List<MonitorObserverId>(monitorClients.Keys), reasonToDisconnect);
        }

        internal void DisconnectAllMonitorClientsExceptTheSpecifiedClient(IMonitorObserver client, string reasonToDisconnect)
        {
            ReadOnlyCollection<MonitorObserverId> allClients = this.MonitorClients;
            List<MonitorObserverId> listToBeDisconnected = new List<MonitorObserverId>();

            lock (locker)
            {
                foreach (MonitorObserverId clientInAllClients in allClients)
                {
                    // Keeps the given client, and any other client for which the life manager
                    // reports no disconnect during a full transfer.
                    if (!clientInAllClients.Equals(client.Identifier) && MonitorClientLifeManager.Instance.IsDisconnectDuringFullTransfer(clientInAllClients))
                    {
                        listToBeDisconnected.Add(clientInAllClients);
                    }
                }

            }
            if (listToBeDisconnected.Count > 0)
            {
                DisconnectSpecifiedClients(listToBeDisconnected, reasonToDisconnect);
            }
        }

        public ReadOnlyCollection<RuntimeClientInfo> GetConnectedClientInfos()
        {
            List<RuntimeClientInfo> clientInfos = new List<RuntimeClientInfo>();
            RuntimeClientInfo info; 
               foreach (MonitorObserverId observerId in MonitorClients)
                {
                    try
                     {
                         // Uses the same backup-application rule as RaiseClientStatusActivity, and
                         // every listed client is reported as Connected.
                         if((monitorClients[observerId].Identifier.CurrentApplication != ApplicationType.GulliverBackup) || (monitorClients[observerId].StatusAlertNeeded))
                         {
                             info = new RuntimeClientInfo(RuntimeClientStatus.Connected, observerId.Id, observerId.CurrentApplication);
                             clientInfos.Add(info);
                         }
                     }
                     catch (SocketException)
                     {
                     }
                 }
            return clientInfos.AsReadOnly();
        }

        #endregion

        #region IServer Members

        /// <summary>
        /// Used for pinging sever by any objects which wants know the server is alive
        /// </summary>
        /// <returns></returns>
        public bool Ping()
        {
            // Reports whether a locator currently exists, which is false after Dispose and before
            // the next Instance call.
            lock(instanceLocker)
            {
                if(instance == null)
                {
                    return false;
                }
            }
            return true;
        }

        public void Dispose()
        {
            // The flag is set only for the duration of Reset, so activities are raised again
            // afterwards.
            this.isDisposing = true;
            Dispose(isDisposing);
            GC.SuppressFinalize(this);
            isDisposing = false;
        }

        /// <summary>
        /// Resets the server.Used in case of Failure handling.
        /// </summary>
        public void Reset()
        {
            lock (instanceLocker)
            {
                // Clients are disconnected before the services they subscribe to are reset.
                DisconnectAllMonitorClients(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ServerDisconnected));

                MonitorServer.Reset();
                ActivityServer.Reset();
                IncomingCommandServer.Reset();
                MonitorCache.Cleanup();
                ObjectToProcessorMap.Cleanup();
                ProcessorToSystemMap.Cleanup();
                Tolerator.Reset();
                //This has to be reset only after many server sub objects if not the process will become crazy
                TcpCommunicationServer.Reset();
                Aggregator.Instance.Clear();
                DeviceCommandServer.Reset();
                MonitorClientLifeManager.Reset();

                // Clearing the flag lets the next constructed locator run the background IP check
                // again.
                localIPAddressVerified = false;
            }
        }

        private void Dispose(bool isManagedResoucesDisposing)
        {
            if (isManagedResoucesDisposing)
            {
                Reset();
                // Clearing the instance makes the next Instance read construct a new locator.
                instance = null;
            }
        }

        private void VerifyLocalIPAddress()
        {
            // In test mode no network check is made.
            if (CoreInfrastructureUtilities.IsInTestMode)
                return;

            System.Net.IPAddress oldIPAddress = GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications;
            // Local NIC selection is allowed only when the user has not chosen the NIC manually.
            Infrastructure.ProcessorInformation.ProcessorDiscoverer.CheckConfigIPAddressForProcessorCommunications(!GulliverConfiguration.Instance.IsLocalNicIPAddressSelectionManual);
            // Communication is reset only when the check changed the configured address.
            if (!oldIPAddress.Equals(GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications))
            {
                RuntimeDeviceCommandServer.ResetCommunication();
            }
        }

        #endregion

        #region ISubject Members

        public void NotifyAllClients(ServerInfo property, object value)
        {
            // The snapshot is taken before locker, and each id is then looked up under the lock.
            ReadOnlyCollection<MonitorObserverId> currentClients = this.MonitorClients;

            lock (locker)
            {
                foreach (MonitorObserverId monitorClientId in currentClients)
                {
                    IMonitorObserver monitorClient;
                    if (!monitorClients.TryGetValue(monitorClientId, out monitorClient))
                    {
                        continue;
                    }
                    try
                    {
                        // A SocketException from one client is ignored, so the remaining clients
                        // are still notified.
                        NotifySingleClient(monitorClient, property, value);
                    }
                    catch (SocketException)
                    {
                    }
                }
            }

        }
        public void NotifySingleClient(IMonitorObserver client, ServerInfo property, object value)
        {
            // A null client is skipped instead of failing.
            if (client != null)
                client.NotifyStatus(property, value);
        }

        #endregion

        public IRuntimeServerSubscriptionProgress RuntimeMonitorServerWithSubscriptionProgressNotifications
        {
            get
            {
                if (runtimeMonitorServerWithSubscriptionProgressNotification == null)
                {
                    // This field is separate from monitorServer, even though both can refer to the
                    // MonitorServer singleton; setting one does not change the other.
                    runtimeMonitorServerWithSubscriptionProgressNotification = MonitorServer.Instance;
                }

                return runtimeMonitorServerWithSubscriptionProgressNotification;
            }
            set
            {
                /* 
                 *Refer to the comment in the setter of RuntimeMonitorServer*/

                if (runtimeMonitorServerWithSubscriptionProgressNotification != null && runtimeMonitorServerWithSubscriptionProgressNotification != value)
                {
                    runtimeMonitorServerWithSubscriptionProgressNotification.Dispose();
                }

                runtimeMonitorServerWithSubscriptionProgressNotification = value;
            }
        }

        private static ILogger<ServiceLocator> Log => BelridorLogging<ServiceLocator>.Log;

        public bool Ping(IPingable objectToPing)
        {
            // Just delegates to the argument, so a null argument throws NullReferenceException.
            return objectToPing.Ping();
        }
    }
}
