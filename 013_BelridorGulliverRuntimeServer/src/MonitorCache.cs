/*
 * Keeps one shared cache of monitored property values, keyed by monitor identifier. Each entry
 * holds one last updated value for everyone and an out-of-tolerance value per client. Adding an
 * identifier first expands wildcards, subsystem-level properties and HVAC fault types into leaf
 * identifiers, then routes each leaf by its value provider. Network configuration leaves are
 * pushed onto a per-system command processor whose background loop pops them and sends get
 * commands, while alert server and database leaves go straight to the device command server. A
 * timer-driven crawler scans cached processor state entries and re-pushes those that are stale or
 * not responding, and replies come back through UpdateProcessorState and UpdateLastUpdatedValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using System.Collections.Concurrent;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Threading.Tasks;
using System.Threading;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Diagnostics;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Timers;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.RetrofitCommand;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Net.Sockets;
using Belridor.Gulliver.Infrastructure.HVAC;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Only one instance exists, reached through Singleton&lt;MonitorCache&gt;.Instance. One lock
    /// object guards the item list and the processed wildcard set, and cleanup clears both and
    /// stops the crawler and every per-system command processor.
    /// </summary>
    [BelridorLogging]
    public class MonitorCache : Singleton<MonitorCache>
    {
        private static ILogger<MonitorCache> Log => BelridorLogging<MonitorCache>.Log;

        /// <summary>
        /// Reading MonitorCacheProcessorCrawler.Instance creates the crawler on first use, and the
        /// crawler's constructor already starts its timer, so stale-state scans begin as soon as
        /// the cache exists.
        /// </summary>
        private MonitorCache()
        {
            monitorCacheProcessorCrawler = MonitorCacheProcessorCrawler.Instance;

            progressNotifier = new MonitorCacheProgressNotifier();
            progressNotifier.StartCrawler();
        }

        /// <summary>
        /// Holds one MonitorCacheItem per monitor identifier; Contains, Add, Clear and lookups are
        /// taken under locker in most methods below.
        /// </summary>
        MonitorCacheItemList monitorCacheItemList = new MonitorCacheItemList();

        /// <summary>
        /// Concrete monitor identifiers go straight to AddMonitorCacheItem. Each wildcard is
        /// handled once: the code recurses into any target wildcards the runtime object manager
        /// reports, then, for a leaf wildcard, expands it into concrete identifiers and adds each
        /// one.
        /// </summary>
        public void AddToMonitorCache(WildcardMonitorIdentifier monitorIdentifier)
        {
            if(monitorIdentifier is MonitorIdentifier)
            {
                AddMonitorCacheItem(monitorIdentifier as MonitorIdentifier);
                return;
            }
           
            // The processed set stops a wildcard from being expanded twice and keeps recursion
            // through target wildcards from looping back to one already seen. It is cleared only
            // by OnCleanUp or ClearCacheAndStopCrawlers, so after either of them the same wildcard
            // expands again.
            if (!processedWildcardMonitorIdentifiers.Contains(monitorIdentifier))
            {
                processedWildcardMonitorIdentifiers.Add(monitorIdentifier);

                if (ServiceLocator.Instance.RuntimeObjectManager.HasTargetWildcardMonitorIdentifiers(monitorIdentifier))
                {
                    foreach (var targetWildcardMonitorIdentifier in ServiceLocator.Instance.RuntimeObjectManager.GetTargetWildcardMonitorIdentifiers(monitorIdentifier))
                    {
                        // Recursion goes through the singleton instance, which is this same
                        // object, so the processed set is shared across the whole expansion.
                        Singleton<MonitorCache>.Instance.AddToMonitorCache(targetWildcardMonitorIdentifier);
                    }
                }

                if (ServiceLocator.Instance.RuntimeObjectManager.IsLeafWildcardMonitorIdentifier(monitorIdentifier))
                {
                    foreach (var monitorId in ServiceLocator.Instance.RuntimeObjectManager.ExpandWildcardMonitorIdentifier(monitorIdentifier))
                    {
                        AddMonitorCacheItem(monitorId);
                    }
                }
            }
        }

        /// <summary>
        /// Wildcards already expanded; only the clearing code takes locker around it.
        /// </summary>
        HashSet<WildcardMonitorIdentifier> processedWildcardMonitorIdentifiers = new HashSet<WildcardMonitorIdentifier>();

        /// <summary>
        /// A null identifier is ignored. Identifiers that need per-subsystem or per-fault-type data
        /// are first fanned out into specialized leaf types, which re-enter this method. Every
        /// other identifier is added to the list if missing. A leaf is then processed according to
        /// its subscription strategy, while a composite recurses into its children.
        /// </summary>
        public void AddMonitorCacheItem(MonitorIdentifier monitorIdentifier)
        {
            if (monitorIdentifier == null)
            {
                return;
            }

            // Ensure SubsystemId is set on leaf monitor identifiers and all child monitor identifiers for SubsystemLevel and future SystemLevel runtime properties
            if (((RuntimePropertyNumberEnum)monitorIdentifier.PropertyNumber).SupportsSubsystemLevelTelemetry() && monitorIdentifier is not LeafMonitorIdentifierWithSubsystemData)
            {
                // A generated LeafMonitorIdentifierWithSubsystemData fails the type test on
                // re-entry, so each one falls through to the normal add path instead of looping
                // back here.
                AddSubsystemDataMonitorCacheItem(monitorIdentifier);
                return;
            }

            // Uses the same pattern for HVAC fault types: an identifier that is not yet the
            // fault-type leaf is expanded into one leaf per enum value.
            if (monitorIdentifier.PropertyNumber == (ushort)RuntimePropertyNumberEnum.HVACFaultType && monitorIdentifier is not LeafMonitorIdentifierWithHVACFaultTypeData)
            {
                AddHVACFaultTypeMonitorCacheItem(monitorIdentifier);
                return;
            }

            // Starts as true so an already cached identifier counts as existing. Only the add
            // inside the lock turns it false, which tells the lazy strategy that this call was the
            // first.
            bool monitorIdentifierExistsInCache = true;
            lock (locker)
            {
                if (!monitorCacheItemList.Contains(monitorIdentifier))
                {
                    monitorIdentifierExistsInCache = false;
                    monitorCacheItemList.Add(new MonitorCacheItem(monitorIdentifier));
                }
            }
            
            // Processing runs outside the lock. For example, adding the same lazy leaf twice sends
            // one request, because the second call finds it in the list, while an eager leaf is
            // processed on every add. Any other strategy value does nothing.
            if (monitorIdentifier is LeafMonitorIdentifier)
            {
                var leafMonitorIdentifier = monitorIdentifier as LeafMonitorIdentifier;
                switch (leafMonitorIdentifier.SubscriptionStrategy)
                {
                    case SubscriptionStrategy.Lazy:
                        {
                            if (!monitorIdentifierExistsInCache)
                            {
                                ProcessMonitorIdentifier(leafMonitorIdentifier);
                            }
                            break;
                        }
                    case SubscriptionStrategy.Eager:
                        {
                            ProcessMonitorIdentifier(leafMonitorIdentifier);
                            break;
                        }
                }
            }
            else if (monitorIdentifier is CompositeMonitorIdentifier)
            {
                // The composite gets its own cache entry above, and each child is added in turn,
                // so every child gets its own entry and its own request.
                foreach (var child in (monitorIdentifier as CompositeMonitorIdentifier).ChildMonitorIdentifiers)
                {
                    AddMonitorCacheItem(child);
                }
            }
        }

        /// <summary>
        /// Fans a subsystem-level leaf into one leaf per system returned by the processor-to-system
        /// map, tagging each with that system's domain address; a non-leaf identifier produces
        /// nothing. Calling .Value requires every listed system to have an address, since .Value on
        /// an empty nullable throws.
        /// </summary>
        private void AddSubsystemDataMonitorCacheItem(MonitorIdentifier monitorIdentifier)
        {
            if (monitorIdentifier is LeafMonitorIdentifier leafMonitorIdentifier)
            {
                foreach (uint systemId in ProcessorToSystemMap.Instance.GetAllSystems())
                {
                    AddMonitorCacheItem(new LeafMonitorIdentifierWithSubsystemData
                                        (
                                            ProcessorToSystemMap.Instance.GetAddressOfSystemInDomain(systemId).Value, 
                                            leafMonitorIdentifier.ObjectId, 
                                            leafMonitorIdentifier.ObjectType, 
                                            monitorIdentifier.PropertyNumber, 
                                            leafMonitorIdentifier.IsRuntimeProperty
                                        )
                                    );
                }
            }
        }

        /// <summary>
        /// Fans a leaf into one leaf per HVACFaultTypeEnum value, copying the object id, object
        /// type, property number and runtime flag. Enum.GetValues lists every defined member, so
        /// adding an enum member adds a cache entry per monitored object.
        /// </summary>
        private void AddHVACFaultTypeMonitorCacheItem(MonitorIdentifier monitorIdentifier)
        {
            if (monitorIdentifier is LeafMonitorIdentifier leafMonitorIdentifier)
            {
                foreach (HVACFaultTypeEnum hvacType in Enum.GetValues(typeof(HVACFaultTypeEnum)))
                {
                    AddMonitorCacheItem(new LeafMonitorIdentifierWithHVACFaultTypeData
                                        (
                                            hvacType,
                                            leafMonitorIdentifier.ObjectId,
                                            leafMonitorIdentifier.ObjectType,
                                            monitorIdentifier.PropertyNumber,
                                            leafMonitorIdentifier.IsRuntimeProperty
                                        )
                                    );
                }
            }
        }

        /// <summary>
        /// Routes a leaf by its value provider. Network configuration values are requested from
        /// processors through the per-system queue, alert server and database values are fetched
        /// through DeviceCommandServer, and any other provider is not requested here.
        /// </summary>
        private void ProcessMonitorIdentifier(LeafMonitorIdentifier leafMonitorIdentifier)
        {
            if (leafMonitorIdentifier.ValueProviderType == PropertyValueProviderType.NetworkConfiguration)
            {
                // A fresh MonitorCacheItem is built rather than reusing the cached one, because
                // its constructor resolves the master processor and the system and processor
                // addresses that sending needs.
                AddToSubsystemCommandProcessor(new MonitorCacheItem(leafMonitorIdentifier));
                return;
            }

            if (leafMonitorIdentifier.ValueProviderType == PropertyValueProviderType.AlertServer)
            {
                DeviceCommandServer.Instance.GetFromAlertServer(leafMonitorIdentifier);
                return;
            }

            if (leafMonitorIdentifier.ValueProviderType == PropertyValueProviderType.Database)
            {
                DeviceCommandServer.Instance.GetFromDatabase(leafMonitorIdentifier);
            }
        }
        
        /// <summary>
        /// An item without both a system address and a processor address is not queued. The first
        /// item for a system creates and starts that system's command processor, and later items
        /// for the same system are pushed onto that same processor.
        /// </summary>
        private void AddToSubsystemCommandProcessor(MonitorCacheItem monitorCacheItem)
        {
            if (monitorCacheItem.SystemAddress.HasValue)
            {
                if (monitorCacheItem.ProcessorAddress.HasValue)
                {
                    // The map is keyed by system address, so all objects behind the processors of
                    // one system share one queue and one background loop.
                    lock (systemIdToMonitorCacheItemMap)
                    {
                        if (!systemIdToMonitorCacheItemMap.ContainsKey(monitorCacheItem.SystemAddress.Value))
                        {
                            SubsystemCommandProcessor subsystemCommandProcessor = new SubsystemCommandProcessor();
                            systemIdToMonitorCacheItemMap[monitorCacheItem.SystemAddress.Value] = subsystemCommandProcessor;
                            subsystemCommandProcessor.Start();
                        }

                        systemIdToMonitorCacheItemMap[monitorCacheItem.SystemAddress.Value].Push(monitorCacheItem);
                    }
                }
            }
        }

        /// <summary>
        /// Sums the pending items across all per-system command processors of the singleton; before
        /// any system has been seen, it returns zero.
        /// </summary>
        internal static int GetMonitorCacheItemStackCount()
        {
            int numberOfItemsInStack = 0;

            foreach (var subsystemCommandProcessor in Singleton<MonitorCache>.Instance.systemIdToMonitorCacheItemMap.Values)
            {
                numberOfItemsInStack += subsystemCommandProcessor.Count;
            }

            return numberOfItemsInStack;
        }

        /// <summary>
        /// Wraps the cached raw value with the identifier that was asked for. Returns null when no
        /// entry exists, and returns a MonitorValue with a null value when the entry exists but was
        /// never set.
        /// </summary>
        public MonitorValue GetLastUpdatedValue(MonitorIdentifier monitorIdentifier)
        {
            lock (locker)
            {
                if (monitorCacheItemList.Contains(monitorIdentifier))
                {
                    return new MonitorValue(monitorIdentifier, monitorCacheItemList.GetMonitorCacheItem(monitorIdentifier).LastUpdatedValue);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns this client's out-of-tolerance value, or null when either the entry or the
        /// client's value is missing.
        /// </summary>
        public MonitorValue GetOutOfToleranceValue(IMonitorClientProxy monitorClient, MonitorIdentifier monitorIdentifier)
        {
            lock (locker)
            {
                if (monitorCacheItemList.Contains(monitorIdentifier))
                {
                    return monitorCacheItemList.GetMonitorCacheItem(monitorIdentifier).GetOutOfToleranceValueForClient(monitorClient);
                }
            }
            return null;
        }

        /// <summary>
        /// Prefers the client's out-of-tolerance value and falls back to the shared last value,
        /// returning null when neither is present. For example, a client with no tolerance record,
        /// on an entry whose last value is 21, gets a MonitorValue holding 21.
        /// </summary>
        public MonitorValue GetOutOfToleranceValueOrLastUpdatedValue(IMonitorClientProxy monitorClient, MonitorIdentifier monitorIdentifier)
        {
            MonitorValue monitorValue = null;
            lock (locker)
            {
                var monitorCacheItem = monitorCacheItemList.GetMonitorCacheItem(monitorIdentifier);
                if (monitorCacheItemList.Contains(monitorIdentifier))
                {
                    monitorValue = monitorCacheItem.GetOutOfToleranceValueForClient(monitorClient);
                    if (monitorValue == null && monitorCacheItem.LastUpdatedValue != null)
                    {
                        monitorValue = new MonitorValue(monitorIdentifier, monitorCacheItem.LastUpdatedValue);
                    }
                }
            }

            return monitorValue;
        }

        /// <summary>
        /// Updates the entry if it is present. Otherwise it builds a new item outside the lock and
        /// checks again under the lock, so if another thread added the entry meanwhile, that
        /// entry's value is updated in place instead of being replaced by this new item.
        /// </summary>
        public void UpdateLastUpdatedValue(MonitorValue value)
        {
            if (monitorCacheItemList.Contains(value.MonitorIdentifier))
            {
                UpdateExistingCacheItem(value);
            }
            else
            {
                MonitorCacheItem monitorCacheItem = new MonitorCacheItem(value.MonitorIdentifier);
                monitorCacheItem.LastUpdatedValue = value.ParameterValue;

                //After instantiating MonitorCacheItem, the cache item may be updated by another thread. We don't want to overwrite a current value with an older value.
                lock (locker)
                {
                    //Double check
                    if (monitorCacheItemList.Contains(value.MonitorIdentifier))
                    {
                        UpdateExistingCacheItem(value);
                    }
                    else
                    {
                        monitorCacheItemList.Add(monitorCacheItem);
                    }
                }
            }
        }

        /// <summary>
        /// Setting LastUpdatedValue also stamps the update time. A missing entry is tolerated only
        /// while a transfer is in progress, when the cache may have been cleared between the
        /// existence check and this lookup; in any other server state it throws.
        /// </summary>
        private void UpdateExistingCacheItem(MonitorValue value)
        {
            MonitorCacheItem cacheItem = monitorCacheItemList.GetMonitorCacheItem(value.MonitorIdentifier);

            if(cacheItem != null)
            {
                cacheItem.LastUpdatedValue = value.ParameterValue;
            }
            else if(((ServiceLocator)ServiceLocator.Instance).ServerStatus == ServerStatus.TransferInProgress)
            {
                Log.LogInformation("Transfer is in progress and MonitorCacheItem was cleared before its use. So, just logging this error scenario and going forward without crashing.");
            }
            else
            {
                Log.LogInformation("MonitorCacheItem is null when we don't expect it to be; so throwing NullReferenceException.");
                throw new NullReferenceException("MonitorCacheItem is null when we don't expect it to be.");
            }
        }

        /// <summary>
        /// Stores the value for this client only and creates the entry if it is absent. Other
        /// clients' values and the shared last value are left alone, but the entry's update time is
        /// refreshed.
        /// </summary>
        public void UpdateOutOfToleranceValue(IMonitorClientProxy monitorClient, MonitorValue value)
        {
            lock (locker)
            {
                MonitorCacheItem monitorCacheItem;

                if (monitorCacheItemList.Contains(value.MonitorIdentifier))
                {
                    monitorCacheItem = monitorCacheItemList.GetMonitorCacheItem(value.MonitorIdentifier);
                    monitorCacheItem.UpdateOutOfToleranceValueForClient(monitorClient, value.ParameterValue);
                }
                else
                {
                    monitorCacheItem = new MonitorCacheItem(value.MonitorIdentifier);
                    monitorCacheItem.UpdateOutOfToleranceValueForClient(monitorClient, value.ParameterValue);
                    // Monitor locks are re-entrant on the same thread, so this nested lock on
                    // locker does not block.
                    lock (locker)
                    {
                        monitorCacheItemList.Add(monitorCacheItem);
                    }
                }
            }
        }

        /// <summary>
        /// Full shutdown clears the cached entries and the wildcard history and disposes the
        /// crawler, which empties its resend queue and stops its timer without waiting. It also
        /// stops the progress notifier, then stops and drops every per-system command processor, so
        /// the next item for a system starts a new one.
        /// </summary>
        protected override void OnCleanUp()
        {
            lock (locker)
            {
                monitorCacheItemList.Clear();
                processedWildcardMonitorIdentifiers.Clear();
            }

            monitorCacheProcessorCrawler.Dispose();
            progressNotifier.StopCrawler();

            foreach (var subsystemCommandProcessor in systemIdToMonitorCacheItemMap.Values)
            {
                subsystemCommandProcessor.Stop();
            }
            systemIdToMonitorCacheItemMap.Clear();
        }

        /// <summary>
        /// Stops the crawler and waits for any running scan to finish before emptying the cache, so
        /// a scan cannot re-push items from a list that is being cleared. The per-system command
        /// processors keep running, and StartCrawlers restarts the timer afterwards.
        /// </summary>
        internal void ClearCacheAndStopCrawlers()
        {
            monitorCacheProcessorCrawler.StopCrawler(true);
            lock (locker)
            {
                monitorCacheItemList.Clear();
                processedWildcardMonitorIdentifiers.Clear();
            }
        }

        /// <summary>
        /// StartCrawler acts only when the timer is stopped, and it also resets the re-entrancy
        /// flag and the stop request.
        /// </summary>
        internal void StartCrawlers()
        {
            monitorCacheProcessorCrawler.StartCrawler();
        }

        /// <summary>
        /// The single lock for the item list and the processed wildcard set.
        /// </summary>
        object locker = new object();
        /// <summary>
        /// Counters are registered under Monitor Cache. The dropped counter counts processor states
        /// whose address maps to no processor domain object.
        /// </summary>
        IncidentCounter processorStateLogicalTelemetriesDroppedBecauseUnableToGetProcessorIdCounter = DiagnosticDataManager.RegisterIncidentCounter("Monitor Cache", "Processor state logical telemetries dropped because unable to get processor ID");
        IncidentCounter processorStateLogicalTelemetriesCreatedCounter = DiagnosticDataManager.RegisterIncidentCounter("Monitor Cache", "Processor state logical telemetries created");
        /// <summary>
        /// Records a processor's reported state, but is ignored during a transfer or in
        /// non-database mode. Otherwise the processor and system addresses are mapped to the
        /// processor's domain object id, the topology marks the processor as responding, the state
        /// is cached under the processor-state leaf, and a runtime telemetry is raised. An unknown
        /// address only increments the dropped counter.
        /// </summary>
        internal void UpdateProcessorState(byte processorId, ushort systemId, DeviceResponseStateEnum processorState)
        {
            if(((ServiceLocator)ServiceLocator.Instance).ServerStatus == ServerStatus.TransferInProgress ||
                ProcessorToSystemMap.Instance.IsNonDatabaseMode)
                return;

            uint? processorDomainObjectId = ProcessorToSystemMap.Instance.GetProcessorIdFromItsAddress(processorId, systemId);
            if (processorDomainObjectId.HasValue)
            {
                processorStateLogicalTelemetriesCreatedCounter++;
                // The processor is marked responding whatever state was reported; the cached state
                // is what the crawler and IsProcessorResponding read.
                CommunicationManager.Instance.Topology.SetProcessorAsResponding(processorId, systemId);

                // Uses the same identifier shape as GetProcessorState, the crawler and
                // IsProcessorResponding, so the value lands on the entry they read.
                MonitorValue processorStateMonitorValue = new MonitorValue(new LeafMonitorIdentifier((uint)processorDomainObjectId, ObjectType.Processor, (ushort)RuntimePropertyNumberEnum.ProcessorState, true), processorState);
                UpdateLastUpdatedValue(processorStateMonitorValue);

                GenerateLogicalTelemetry(processorStateMonitorValue);
            }
            else
            {
                processorStateLogicalTelemetriesDroppedBecauseUnableToGetProcessorIdCounter++;   
            }
        }

        /// <summary>
        /// Builds a runtime or configuration telemetry according to the identifier's runtime flag
        /// and hands it to the Tolerator singleton.
        /// </summary>
        private void GenerateLogicalTelemetry(MonitorValue monitorValue)
        {
            Telemetry telemetry;
            if (monitorValue.MonitorIdentifier.IsRuntimeProperty)
            {
                telemetry = new RuntimeTelemetry(monitorValue.MonitorIdentifier, monitorValue.ParameterValue);
            }
            else
            {
                telemetry = new ConfigurationTelemetry(monitorValue.MonitorIdentifier, monitorValue.ParameterValue);
            }
            Tolerator.Instance.HandleTelemetry(telemetry);
        }

        /// <summary>
        /// Reads the cached processor state, returning Unknown when there is no entry or no value
        /// yet.
        /// </summary>
        internal DeviceResponseStateEnum GetProcessorState(uint processorDomainObjectId)
        {
            var cacheItemIdentifier = new LeafMonitorIdentifier(processorDomainObjectId, ObjectType.Processor, (ushort)RuntimePropertyNumberEnum.ProcessorState, true);
            var lastValue = GetLastUpdatedValue(cacheItemIdentifier);
            DeviceResponseStateEnum processorState = DeviceResponseStateEnum.Unknown;
            if (lastValue != null && lastValue.ParameterValue != null)
            {
                processorState = (DeviceResponseStateEnum)lastValue.ParameterValue;
            }

            return processorState;
        }

        /// <summary>
        /// One command processor per system address. Each is created lazily in
        /// AddToSubsystemCommandProcessor, and all are stopped and cleared in OnCleanUp.
        /// </summary>
        private IDictionary<uint, SubsystemCommandProcessor> systemIdToMonitorCacheItemMap = new Dictionary<uint, SubsystemCommandProcessor>();

        /// <summary>
        /// Returns the identifiers of cached entries that match the wildcard, or an empty list when
        /// the lookup returns null; this read takes no lock.
        /// </summary>
        internal List<MonitorIdentifier> GetMonitorIdentifiersInCache(WildcardMonitorIdentifier monitorId)
        {
            var monitorIdentifierList = new List<MonitorIdentifier>();
            MonitorCacheItem[] monitorCacheItems = monitorCacheItemList.GetMonitorCacheItems(monitorId);

            if(monitorCacheItems != null)
            {
                foreach (MonitorCacheItem monitorCacheItem in monitorCacheItems)
                {
                    monitorIdentifierList.Add(monitorCacheItem.MonitorIdentifier);
                }
            }

            return monitorIdentifierList;
        }

        /// <summary>
        /// One cache entry holds the shared last value with its update time and the per-client
        /// out-of-tolerance values. For network configuration leaves it also holds the master
        /// processor and the addresses used to send get commands, all resolved once in the
        /// constructor.
        /// </summary>
        internal class MonitorCacheItem
        {
            public MonitorCacheItem(MonitorIdentifier monitorIdentifier)
            {
                this.monitorIdentifier = monitorIdentifier;
                InitializeSystemAndProcessorAddress();
            }

            /// <summary>
            /// Keyed by client proxy, so each client sees only its own out-of-tolerance value.
            /// </summary>
            Dictionary<IMonitorClientProxy, object> outOfToleranceValueForClient = new Dictionary<IMonitorClientProxy, object>();

            MonitorIdentifier monitorIdentifier;
            public MonitorIdentifier MonitorIdentifier
            {
                get { return monitorIdentifier; }
            }

            object lastUpdatedValue;
            /// <summary>
            /// Every set stamps lastUpdatedTime with local DateTime ticks, even when the value is
            /// null; the crawler measures staleness from this stamp.
            /// </summary>
            public object LastUpdatedValue
            {
                get
                {
                    return lastUpdatedValue;
                }
                set
                {
                    lastUpdatedValue = value;
                    lastUpdatedTime = DateTime.Now.Ticks;
                }
            }

            /// <summary>
            /// Stays null until a value or an out-of-tolerance value is first set, and the crawler
            /// skips entries that have no stamp.
            /// </summary>
            long? lastUpdatedTime;
            public long? LastUpdatedTime
            {
                get { return lastUpdatedTime; }
            }

            /// <summary>
            /// Inserts or replaces the client's value and also stamps the update time, so an
            /// out-of-tolerance update alone makes a processor state entry look fresh to the
            /// crawler.
            /// </summary>
            internal void UpdateOutOfToleranceValueForClient(IMonitorClientProxy monitorClient, object outOfToleranceValue)
            {
                if (outOfToleranceValueForClient.ContainsKey(monitorClient))
                {
                    outOfToleranceValueForClient[monitorClient] = outOfToleranceValue;
                }
                else
                {
                    outOfToleranceValueForClient.Add(monitorClient, outOfToleranceValue);
                }

                lastUpdatedTime = DateTime.Now.Ticks;
            }

            /// <summary>
            /// Returns null when this client has never stored a value.
            /// </summary>
            internal MonitorValue GetOutOfToleranceValueForClient(IMonitorClientProxy monitorClient)
            {
                if (outOfToleranceValueForClient.ContainsKey(monitorClient))
                {
                    return new MonitorValue(monitorIdentifier, outOfToleranceValueForClient[monitorClient]);
                }

                return null;
            }

            /// <summary>
            /// These three stay null unless the identifier is a network configuration leaf whose
            /// master processor was found.
            /// </summary>
            uint? masterProcessorId;
            public uint? MasterProcessorId
            {
                get { return masterProcessorId; }
                set { masterProcessorId = value; }
            }
            
            uint? processorAddress;
            public uint? ProcessorAddress
            {
                get { return processorAddress; }
                set { processorAddress = value; }
            }
           
            uint? systemAddress;
            public uint? SystemAddress
            {
                get { return systemAddress; }
                set { systemAddress = value; }
            }

            /// <summary>
            /// A subsystem-data leaf looks up the master processor of its subsystem, and a plain
            /// leaf looks it up from its object id. When the object-id lookup fails, the error is
            /// logged, the object-to-processor map is reset and the addresses stay null. Other
            /// provider types and composites leave all three values null.
            /// </summary>
            private void InitializeSystemAndProcessorAddress()
            {
                if (monitorIdentifier is LeafMonitorIdentifierWithSubsystemData)
                {
                    var leafMonitorIdentifier = monitorIdentifier as LeafMonitorIdentifierWithSubsystemData;

                    if (leafMonitorIdentifier.ValueProviderType == PropertyValueProviderType.NetworkConfiguration)
                    {
                        masterProcessorId = ObjectToProcessorMap.GetMasterProcessorIDInSubsystem(leafMonitorIdentifier.SubSystemID);

                        PopulateProcessorAndSystemAddress();
                    }
                }
                else if (monitorIdentifier is LeafMonitorIdentifier)
                {
                   var leafMonitorIdentifier = monitorIdentifier as LeafMonitorIdentifier;

                   if (leafMonitorIdentifier.ValueProviderType == PropertyValueProviderType.NetworkConfiguration)
                   {
                       try
                       {
                           masterProcessorId = ObjectToProcessorMap.GetMasterProcessorId(leafMonitorIdentifier.ObjectId);
                       }
                       catch (Exception ex)
                       {
                           MonitorCache.Log.LogError(ex);
                           ObjectToProcessorMap.Reset();
                       }
                       
                       PopulateProcessorAndSystemAddress();
                   }
               }
            }

            /// <summary>
            /// Both addresses are derived from the master processor id. Without one, both stay null
            /// and AddToSubsystemCommandProcessor does not queue the item.
            /// </summary>
            private void PopulateProcessorAndSystemAddress()
            {
                if (masterProcessorId.HasValue)
                {
                    processorAddress = ProcessorToSystemMap.Instance.GetAddressOfProcessorInSystem(masterProcessorId.Value);
                    systemAddress = ProcessorToSystemMap.Instance.GetSystemAddressForProcessorId(masterProcessorId.Value);
                }
            }
        }
        
        private MonitorCacheProcessorCrawler monitorCacheProcessorCrawler;
        /// <summary>
        /// A lazily created singleton owns a System.Timers timer that fires every crawlerInterval
        /// milliseconds on a thread-pool thread. Each tick scans processor state entries and queues
        /// new requests for processors that are stale or not responding.
        /// </summary>
        public class MonitorCacheProcessorCrawler
        {
            /// <summary>
            /// The timer starts here, so the first scan runs one interval after the instance is
            /// first requested.
            /// </summary>
            private MonitorCacheProcessorCrawler()
            {
                timer = new System.Timers.Timer(crawlerInterval);
                timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                timer.Start();
            }

            private static object instanceLocker = new object();
            private static MonitorCacheProcessorCrawler instance;
            /// <summary>
            /// Creating the instance under instanceLocker makes sure only one crawler and one timer
            /// exist.
            /// </summary>
            public static MonitorCacheProcessorCrawler Instance
            {
                get
                {
                    lock (instanceLocker)
                    {
                        if (instance == null)
                        {
                            instance = new MonitorCacheProcessorCrawler();
                        }
                        return instance;
                    }
                }
            }

            System.Timers.Timer timer;
            bool isStopTimerRequested = false;
            /// <summary>
            /// In milliseconds, so 60000 is one minute; setting the property restarts the timer
            /// with the new period.
            /// </summary>
            long crawlerInterval = 60000;
            internal long CrawlerInterval
            {
                get { return crawlerInterval; }
                set
                {
                    crawlerInterval = value;
                    if (timer != null)
                    {
                        timer.Stop();
                        timer.Interval = crawlerInterval;
                        timer.Start();
                    }
                }
            }

            /// <summary>
            /// In milliseconds, so 30000 is thirty seconds; an entry older than this at scan time
            /// is requested again.
            /// </summary>
            long staleValueTime = 30000;
            internal long StaleValueTime
            {
                get { return staleValueTime; }
                set { staleValueTime = value; }
            }

            /// <summary>
            /// Holds 0 when idle, 1 while a scan runs, and -1 after StopCrawler has claimed it
            /// while waiting. A CompareExchange from 0 to 1 lets only one tick scan at a time. The
            /// field is static, so every instance shares it.
            /// </summary>
            static int syncpoint = 0;
            static int numSkipped = 0; // debug stuff
            /// <summary>
            /// Keeps the same identifier from being queued twice within a scan; it is emptied by
            /// the drain loop below or by Dispose.
            /// </summary>
            Queue<MonitorIdentifier> needToResendGetRuntimePropertyCommand = new Queue<MonitorIdentifier>();            

            /// <summary>
            /// A tick that finds syncpoint not equal to 0 skips the scan and counts it. Otherwise
            /// it snapshots all processor state entries, queues those that are stale or not
            /// responding, then pushes a fresh MonitorCacheItem for each onto its system's command
            /// processor. A stop request breaks out of both loops.
            /// </summary>
            void timer_Elapsed(object source, ElapsedEventArgs e)
            {
                bool ownsSyncpoint = false;
                try
                {
                    if (Interlocked.CompareExchange(ref syncpoint, 1, 0) == 0)
                    {
                        ownsSyncpoint = true;
                        Thread.CurrentThread.Name = "InsideMonitorCacheProcessCrawler thread";
                        var now = DateTime.Now.Ticks;

                        //Find all stale objects and add them to the needToResend queue
                        var leafMonitorIdentifiers = new WildcardMonitorIdentifier(ObjectType.Processor, (ushort)RuntimePropertyNumberEnum.ProcessorState);
                        MonitorCacheItem[] monitorCacheItems = Singleton<MonitorCache>.Instance.monitorCacheItemList.GetMonitorCacheItems(leafMonitorIdentifiers);

                        if(monitorCacheItems != null)
                        {
                            foreach (var monitorCacheItem in monitorCacheItems)
                            {
                                if (isStopTimerRequested)
                                {
                                    break;
                                }
                                try
                                {
                                    var hasUpdated = monitorCacheItem.LastUpdatedTime;
                                    DeviceResponseStateEnum processorState = DeviceResponseStateEnum.Unknown;

                                    if (hasUpdated.HasValue)
                                    {
                                        // Ticks are 100 ns, so dividing by 10^4 gives
                                        // milliseconds. For example, an entry updated 45 s before
                                        // the scan gives 450,000,000 / 10,000 = 45,000 ms, which
                                        // is above the default 30,000, so it is queued; an entry
                                        // updated 10 s ago whose state is NotResponding is queued
                                        // as well.
                                        var tickValueAge = (now - monitorCacheItem.LastUpdatedTime.Value) / Math.Pow(10, 4);

                                        if (monitorCacheItem.LastUpdatedValue != null)
                                        {
                                            // Processor state entries are written by
                                            // UpdateProcessorState with a DeviceResponseStateEnum,
                                            // which this cast reads back; a null value leaves the
                                            // state Unknown.
                                            processorState = (DeviceResponseStateEnum)monitorCacheItem.LastUpdatedValue;
                                        }

                                        if (tickValueAge > staleValueTime || processorState == DeviceResponseStateEnum.NotResponding)
                                        {
                                            if (!needToResendGetRuntimePropertyCommand.Contains(monitorCacheItem.MonitorIdentifier))
                                            {
                                                needToResendGetRuntimePropertyCommand.Enqueue(monitorCacheItem.MonitorIdentifier);
                                            }
                                        }
                                    }
                                }
                                catch (IndexOutOfRangeException exc)
                                {
                                    MonitorCache.Log.LogDebug(exc, "IndexOutOfRange (this is normal, due to cache entry removal)");
                                }
                            }
                        }

                        while (needToResendGetRuntimePropertyCommand.Count > 0 && !isStopTimerRequested)
                        {
                            // The new item re-resolves its master processor and addresses, so a
                            // processor is asked at its current address, and an item without
                            // addresses is not queued by AddToSubsystemCommandProcessor.
                            var monitorIdentifierStale = needToResendGetRuntimePropertyCommand.Dequeue();
                            //Resend the Get command for the processorState property - This will ensure that the cache is updated
                            Singleton<MonitorCache>.Instance.AddToSubsystemCommandProcessor(new MonitorCacheItem(monitorIdentifierStale));
                        }

                        syncpoint = 0;
                    }
                    else
                    {
                        numSkipped++;
                    }
                }
                catch (OutOfMemoryException)
                {
                    // Out-of-memory and stack-overflow exceptions are rethrown. Socket errors are
                    // reported with the device communication severity, and every other exception
                    // goes through ExceptionProcessor, so later ticks keep running.
                    throw;
                }
                catch (StackOverflowException)
                {
                    throw;
                }
                catch (SocketException ex)
                {
                    ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Caught);
                }
                catch (Exception ex)
                {
                    ExceptionProcessor.ProcessException(ex);
                }
                finally
                {
                    if (ownsSyncpoint)
                    {
                        Interlocked.CompareExchange(ref syncpoint, 0, 1);
                    }
                }
            }

            /// <summary>
            /// Acts only when the timer is stopped, clearing the stop request and setting syncpoint
            /// to 0 so the next tick can scan.
            /// </summary>
            public void StartCrawler()
            {
                if (!timer.Enabled)
                {
                    syncpoint = 0;
                    isStopTimerRequested = false;
                    timer.Start();
                }
            }

            /// <summary>
            /// Stops future ticks and asks a running scan to break out of its loops. When waiting,
            /// it returns at once if syncpoint is already -1; otherwise it spins until it can swap
            /// syncpoint from 0 to -1, which means no scan is running. The value is then left at -1
            /// until StartCrawler resets it.
            /// </summary>
            public void StopCrawler(bool waitForAllThreadsToComplete)
            {
                timer.Stop();
                isStopTimerRequested = true;
                if (waitForAllThreadsToComplete)
                {
                    if (syncpoint == -1)
                    {
                        return;
                    }

                    // try to wait until there is no background thread
                    // this acts like an inter-thread locker since there should be only one background thread alive at a moment
                    while (Interlocked.CompareExchange(ref syncpoint, -1, 0) != 0)
                    {
                        Thread.Sleep(1); // let CPU run other threads
                    }
                }
            }

            /// <summary>
            /// Empties the resend queue and stops the timer without waiting for a running scan.
            /// </summary>
            internal void Dispose()
            {
                needToResendGetRuntimePropertyCommand.Clear();
                StopCrawler(false);
            }
        }

        /// <summary>
        /// A lazily created singleton that holds a resend interval in milliseconds, a resend queue
        /// and a lock for that queue.
        /// </summary>
        public class MonitorCacheCrawler
        {
            private MonitorCacheCrawler()
            {
            }

            private static object instanceLocker = new object();
            private static MonitorCacheCrawler instance;
            public static MonitorCacheCrawler Instance
            {
                get
                {
                    lock (instanceLocker)
                    {
                        if (instance == null)
                        {
                            instance = new MonitorCacheCrawler();
                        }
                        return instance;
                    }

                }
            }

            // resend commands every ten minutes
            long resendInterval = 600000;
            internal long ResendInterval
            {
                get { return resendInterval; }
                set { resendInterval = value; }
            }

            Queue<MonitorIdentifier> needToResendGetRuntimePropertyCommand = new Queue<MonitorIdentifier>();
            object queueLocker = new object();

            /// <summary>
            /// Clearing the static reference makes Instance build a new crawler on the next call,
            /// and the old instance's queue is emptied as well.
            /// </summary>
            internal void Dispose()
            {
                // release references to objects for better garbage collecting after server restarts
                instance = null;
                needToResendGetRuntimePropertyCommand.Clear();
            }
        }

        /// <summary>
        /// Each system gets a stack of items served by one background loop. While the server is
        /// neither disconnected nor stopped, the loop pops one item per pass and sends a get
        /// command for it. During a transfer it discards every pending item instead.
        /// </summary>
        private class SubsystemCommandProcessor : ReaderWriterStack<MonitorCacheItem>
        {
            CancellationTokenSource tokenSource;

            public void Start()
            {
                ProcessMonitorCacheItems();
            }

            /// <summary>
            /// Cancels the loop and empties the stack, but only once Start has created the token
            /// source. ObjectDisposedException and AggregateException thrown while cancelling are
            /// swallowed.
            /// </summary>
            public void Stop()
            {
                try
                {
                    if (tokenSource != null)
                    {
                        tokenSource.Cancel();
                        this.Reset();
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (AggregateException)
                {
                }
            }

            /// <summary>
            /// Task.Run returns at once, so this try block only sees errors from setting up the
            /// task, not exceptions thrown inside the loop. The token is checked again after Pop so
            /// that an item popped during shutdown is not sent.
            /// </summary>
            private void ProcessMonitorCacheItems()
            {
                try
                {
                    tokenSource = new CancellationTokenSource();
                    Task.Run(
                        async () =>
                        {
                            // The delay runs on every pass, including idle ones, so an empty stack
                            // is polled once per DelayBetweenCommands.
                            while (!tokenSource.IsCancellationRequested)
                            {
                                if(ServiceLocator.Instance.ServerStatus == ServerStatus.TransferInProgress)
                                {
                                    // We don't want to send any Get command when the server is in transfer as it indicates that we are already waiting
                                    // for device to respond which can cause the transfer to take long time
                                    this.Reset();
                                }
                                else if (ServiceLocator.Instance.ServerStatus != ServerStatus.Disconnected &&
                                    ServiceLocator.Instance.ServerStatus != ServerStatus.Stopped)
                                {
                                    MonitorCacheItem monitorCacheItem = this.Pop();

                                    if (tokenSource.IsCancellationRequested)
                                    {
                                        break;
                                    }
                                
                                    // A null pop is skipped, and the loop waits out the delay
                                    // before trying again.
                                    if (monitorCacheItem != null)
                                    {
                                        try
                                        {
                                            SendCommandToGetValue(monitorCacheItem);
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.LogError(ex, "ERROR in ProcessMonitorCacheItems()");
                                        }
                                    }
                                }

                                await Task.Delay(GulliverConfiguration.Instance.DelayBetweenCommands);
                            }
                        },
                        tokenSource.Token
                    );
                }
                catch (TaskCanceledException)
                {
                }
                catch (Exception ex)
                {
                    Log.LogError(ex, "ERROR in ProcessMonitorCacheItems()");
                    throw;
                }
            }

            /// <summary>
            /// Sends a runtime or configuration get command to the item's processor at its system
            /// address. It does so only outside a transfer, only for leaf identifiers that have
            /// both addresses, and only when the item is a processor itself or its master processor
            /// is responding. Processor-state items skip the responding check, so the crawler can
            /// still poll a processor marked not responding.
            /// </summary>
            private void SendCommandToGetValue(MonitorCacheItem monitorCacheItem)
            {
                if (ServiceLocator.Instance.ServerStatus != ServerStatus.TransferInProgress)
                {
                    if (monitorCacheItem.MonitorIdentifier is LeafMonitorIdentifier)
                    {
                        var currentMonitorIdentifier = monitorCacheItem.MonitorIdentifier as LeafMonitorIdentifier;
                        
                        if (currentMonitorIdentifier.ObjectType == ObjectType.Processor ||
                            IsProcessorResponding(monitorCacheItem.MasterProcessorId.Value))
                        {
                            if (monitorCacheItem.ProcessorAddress.HasValue)
                            {
                                if (monitorCacheItem.SystemAddress.HasValue)
                                {
                                    if (currentMonitorIdentifier.IsRuntimeProperty)
                                    {
                                        // The system address is narrowed to ushort and the
                                        // processor address to byte, the same types
                                        // UpdateProcessorState receives.
                                        DeviceCommandServer.Instance.Communicator.SendCommandToProcessor(new GetRuntimePropertyCommand(currentMonitorIdentifier), (ushort)monitorCacheItem.SystemAddress.Value, (byte)monitorCacheItem.ProcessorAddress.Value);
                                    }
                                    else
                                    {
                                        DeviceCommandServer.Instance.Communicator.SendCommandToProcessor(new GetConfigurationPropertyCommand(currentMonitorIdentifier), (ushort)monitorCacheItem.SystemAddress.Value, (byte)monitorCacheItem.ProcessorAddress.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// Treats a processor as responding when it has no cached state or no value yet. Only a
            /// cached state other than Running, such as NotResponding or Unknown, returns false.
            /// </summary>
            private bool IsProcessorResponding(uint masterProcessorId)
            {
                var cacheItemIdentifier = new LeafMonitorIdentifier(masterProcessorId, ObjectType.Processor, (ushort)RuntimePropertyNumberEnum.ProcessorState, true);
                DeviceResponseStateEnum processorState = DeviceResponseStateEnum.Responding;

                if (Singleton<MonitorCache>.Instance.monitorCacheItemList.Contains(cacheItemIdentifier) &&
                    Singleton<MonitorCache>.Instance.monitorCacheItemList.GetMonitorCacheItem(cacheItemIdentifier).LastUpdatedValue != null)
                {
                    processorState = (DeviceResponseStateEnum)Singleton<MonitorCache>.Instance.monitorCacheItemList.GetMonitorCacheItem(cacheItemIdentifier).LastUpdatedValue;
                }

                if (processorState == DeviceResponseStateEnum.Responding)
                {
                    return true;
                }

                return false;
            }          
        }

        private MonitorCacheProgressNotifier progressNotifier;
    }
}
