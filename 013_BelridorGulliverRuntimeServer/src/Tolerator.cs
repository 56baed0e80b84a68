/*
 * Filters incoming telemetry per subscribed client by a percentage tolerance and forwards the
 * changes that pass. Subscriptions live in two tolerance maps, one keyed by concrete monitor
 * identifiers and one by wildcard identifiers, and each map entry holds every client proxy's own
 * tolerance. New identifiers are pushed onto stacks that background loops drain, adding them to
 * the monitor cache and then to the aggregator. Subtype-specific wildcard subscriptions go to a
 * third loop that expands them into concrete entries. Telemetry only reaches Execute once the
 * first subscription registers the singleton with the servant factory, and every telemetry update
 * runs under lockObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.CommunicationManager;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Diagnostics;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Collections.Concurrent;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Process-wide singleton reached through Instance; Dispose clears it and Reset disposes the
    /// current instance, so the next Instance call builds a fresh object.
    /// </summary>
    [BelridorLogging]
    public class Tolerator : IServant, IDisposable
    {
        private static Tolerator instance;
        private static object instanceLocker = new object();

        /// <summary>
        /// Set at the start of Dispose and read by the background loops, which stop at their next
        /// check once it is true.
        /// </summary>
        private bool isDisposing;

        /// <summary>
        /// Identifiers waiting to be added to the monitor cache; drained by the loop started in
        /// AddMonitorIdentifierUsingThread.
        /// </summary>
        internal ReaderWriterStack<WildcardMonitorIdentifier> monitorIdentifierStack = new ReaderWriterStack<WildcardMonitorIdentifier>();
        /// <summary>
        /// Identifiers waiting to be handed to the aggregator; drained by
        /// AddToAggregatorUsingThread.
        /// </summary>
        internal ReaderWriterStack<WildcardMonitorIdentifier> aggregatorIdentifierStack = new ReaderWriterStack<WildcardMonitorIdentifier>();

        /// <summary>
        /// Each flag is true while its background loop is running. It is set and cleared under the
        /// matching lock, so a producer that pushes an item and then finds the flag false starts a
        /// new loop. A loop only clears its flag after it has seen an empty stack under that lock,
        /// so an item pushed just before that check is picked up by the running loop.
        /// </summary>
        private bool queuedtask;
        private bool queuedAggregator;
        private bool queuedExpanderTask;
        private object queuedTaskLock = new object();
        private object aggregatorTaskLock = new object();
        private object expanderTaskLock = new object();

        private CancellationTokenSource requestMonitorTokenSource;
        private CancellationTokenSource requestAggregatorTokenSource;
        private CancellationTokenSource expanderTokenSource;

        /// <summary>
        /// Subscriptions keyed by concrete identifier; read on every telemetry to find the proxies
        /// that should see the value.
        /// </summary>
        private Dictionary<MonitorIdentifier, ToleranceList> nonWildcardMonitorIdToToleranceListMap = new Dictionary<MonitorIdentifier, ToleranceList>();
        /// <summary>
        /// Subscriptions keyed by wildcard identifier; a telemetry reaches these proxies through
        /// its identifier's WildcardMonitorIdentifier.
        /// </summary>
        private Dictionary<WildcardMonitorIdentifier, ToleranceList> wildcardMonitorIdToToleranceListMap = new Dictionary<WildcardMonitorIdentifier, ToleranceList>();
        /// <summary>
        /// Subtype-specific wildcard subscriptions waiting for ExpandAndAddtoNonWildCardMap to turn
        /// them into concrete entries.
        /// </summary>
        private ReaderWriterStack<ThresholdSubscriptionData> monitorIdentifierStackForExpandingWildCard = new ReaderWriterStack<ThresholdSubscriptionData>();

        private bool isRegisteredToReceiveTelemetry;

        /// <summary>
        /// Guards both tolerance maps for telemetry handling, removal and disposal; it is
        /// re-entrant, so Remove overloads can call each other while holding it.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Per-identifier set of client proxies with each proxy's tolerance in percent. A null
        /// tolerance means the proxy gets every change of a leaf value, and a negative one is
        /// ignored when Lowest is worked out.
        /// </summary>
        internal class ToleranceList : IDisposable
        {
            private Dictionary<IMonitorClientProxy, int?> monitorClientProxyToToleranceMap = new Dictionary<IMonitorClientProxy, int?>();
            public Dictionary<IMonitorClientProxy, int?> MonitorClientProxyToToleranceMap
            {
                get { return monitorClientProxyToToleranceMap; }
            }

            /// <summary>
            /// Smallest non-negative tolerance in the map, or -1 when there is none.
            /// </summary>
            private int lowest = -1;
            public int Lowest
            {
                get { return lowest; }
                private set
                {
                    if (value != lowest)
                    {
                        lowest = value;
                    }
                }
            }

            public void Dispose()
            {
                monitorClientProxyToToleranceMap.Clear();
                Lowest = -1;
            }

            /// <summary>
            /// A new proxy is inserted and may lower Lowest. For a known proxy, only a changed
            /// tolerance is stored; Lowest is rescanned when the old tolerance was the lowest, and
            /// the new one is folded in with GetLower.
            /// </summary>
            public void Add(IMonitorClientProxy monitorClientProxy, int? tolerance)
            {
                if (!monitorClientProxyToToleranceMap.ContainsKey(monitorClientProxy))
                {
                    monitorClientProxyToToleranceMap.Add(monitorClientProxy, tolerance);
                    Lowest = GetLower(Lowest, tolerance);
                }
                else if (monitorClientProxyToToleranceMap[monitorClientProxy] != tolerance)
                {
                    int? oldTolerance = monitorClientProxyToToleranceMap[monitorClientProxy];
                    monitorClientProxyToToleranceMap[monitorClientProxy] = tolerance;
                    RecalculateLowest(oldTolerance);
                    Lowest = GetLower(Lowest, tolerance);
                }
            }

            /// <summary>
            /// Throws RuntimeServerException when the proxy is not in the list, so callers check
            /// ContainsKey first.
            /// </summary>
            public void Remove(IMonitorClientProxy monitorClientProxy)
            {
                if (monitorClientProxyToToleranceMap.ContainsKey(monitorClientProxy))
                {
                    int? deletedTolerance = monitorClientProxyToToleranceMap[monitorClientProxy];
                    monitorClientProxyToToleranceMap.Remove(monitorClientProxy);
                    RecalculateLowest(deletedTolerance);
                }
                else
                {
                    throw new RuntimeServerException(I18NStringKey.UnableToFindObject, "monitorClientProxy", "monitorClientProxyToToleranceMap");
                }
            }

            /// <summary>
            /// A full rescan happens only when the removed tolerance equals Lowest. Example:
            /// tolerances {null, 5, 10} give Lowest 5; removing the 5 rescans to 10, while removing
            /// the 10 leaves 5 untouched. A removed null never equals Lowest and never triggers a
            /// rescan.
            /// </summary>
            private void RecalculateLowest(int? deletedTolerance)
            {
                if (deletedTolerance == Lowest)
                {
                    int lowest = -1;
                    foreach (int? tolerance in monitorClientProxyToToleranceMap.Values)
                    {
                        lowest = GetLower(lowest, tolerance);
                    }
                    Lowest = lowest;
                }
            }

            /// <summary>
            /// Null or negative values drop out, and -1 comes back only when both do. Example: (-1,
            /// 7) gives 7, (3, 7) gives 3 and (null, -2) gives -1.
            /// </summary>
            private int GetLower(int? tolerance1, int? tolerance2)
            {
                if (IsIgnorableTolerance(tolerance1))
                {
                    if (IsIgnorableTolerance(tolerance2))
                    {
                        return -1;
                    }
                    else
                    {
                        return (int)tolerance2;
                    }
                }
                else
                {
                    if (IsIgnorableTolerance(tolerance2))
                    {
                        return (int)tolerance1;
                    }
                    else
                    {
                        return Math.Min((int)tolerance1, (int)tolerance2);
                    }
                }
            }

            private bool IsIgnorableTolerance(int? tolerance)
            {
                return (!tolerance.HasValue) || (tolerance < 0);
            }
        }

        /// <summary>
        /// Diagnostic counters: telemetries that arrive under another message type, telemetries
        /// passed to UnmarshalTelemetry, and telemetries that reach HandleTelemetry.
        /// </summary>
        private IncidentCounter messagesIgnoredBecauseOfInvalidMessageType = DiagnosticDataManager.RegisterIncidentCounter("Tolerator", "Messages ignored by tolerator because of invalid message type");
        private IncidentCounter telemetriesUnmarshalledCounter = DiagnosticDataManager.RegisterIncidentCounter("Tolerator", "Telemetries unmarshalled by tolerator");
        private IncidentCounter telemetriesHandledCounter = DiagnosticDataManager.RegisterIncidentCounter("Tolerator", "Telemetries handled by tolerator");

        private Dictionary<Type, List<PropertyInfo>> PropertyInfos = new Dictionary<Type, List<PropertyInfo>>();

        private const string OccupancyStatusPropertyName = "occupancystatus";
        private const string OccupancyModePropertyName = "occupancymode";
        private const string OccupancySettingsObjectName = "occupancysettings";
        private const string LevelPropertyName = "level";

        /// <summary>
        /// One pending subscriptions-by-subtype request: SubTypeTolerance applies to expanded
        /// identifiers that match SubType, and Tolarance to all the others.
        /// </summary>
        private class ThresholdSubscriptionData
        {
            public ThresholdSubscriptionData(WildcardMonitorIdentifier wildcardMonitorIdentifier, IMonitorClientProxy monitorClientProxy, string subType, int? subTypeTolerance,
            int? tolarance)
            {
                WildcardMonitorIdentifier = wildcardMonitorIdentifier;
                MonitorClientProxy = monitorClientProxy;
                SubType = subType;
                SubTypeTolerance = subTypeTolerance;
                Tolarance = tolarance;
            }
            public WildcardMonitorIdentifier WildcardMonitorIdentifier { get; set; }
            public IMonitorClientProxy MonitorClientProxy { get; set; }
            public string SubType { get; set; }
            public int? SubTypeTolerance { get; set; }
            public int? Tolarance { get; set; }
        }

        /// <summary>
        /// Private so that the only instance comes from Instance.
        /// </summary>
        private Tolerator()
        {
            nonWildcardMonitorIdToToleranceListMap = new Dictionary<MonitorIdentifier, ToleranceList>();
            wildcardMonitorIdToToleranceListMap = new Dictionary<WildcardMonitorIdentifier, ToleranceList>();
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two racing threads from each creating one.
        /// </summary>
        public static Tolerator Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (instanceLocker)
                    {
                        if (instance == null)
                        {
                            instance = new Tolerator();
                        }
                    }
                }

                return instance;
            }
        }

        internal Dictionary<MonitorIdentifier, ToleranceList> NonWildcardMonitorIdToToleranceListMap
        {
            get
            {
                return nonWildcardMonitorIdToToleranceListMap;
            }
        }

        internal Dictionary<WildcardMonitorIdentifier, ToleranceList> WildcardMonitorIdToToleranceListMap
        {
            get
            {
                return wildcardMonitorIdToToleranceListMap;
            }
        }

        /// <summary>
        /// Servant entry point once StartReceivingTelemetry has registered this object. Only
        /// Telemetry messages are processed, and null is always returned. An unknown operation id
        /// makes UnmarshalTelemetry return null, so the message is counted as unmarshalled but not
        /// handled.
        /// </summary>
        public IAction Execute(MessageHeader header, GulliverProtocolReader reader)
        {
            if (header.MessageType == MessageType.Telemetry)
            {
                telemetriesUnmarshalledCounter++;

                Telemetry telemetry = UnmarshalTelemetry(header, reader);

                if (telemetry != null)
                {
                    HandleTelemetry(telemetry);
                }
            }
            else
            {
                messagesIgnoredBecauseOfInvalidMessageType++;
                return null;
            }

            return null;
        }

        /// <summary>
        /// Order matters: tolerance proxies are compared against each proxy's last forwarded value
        /// before the last-updated value in MonitorCache is overwritten. Holding lockObject keeps
        /// subscription removal and disposal from changing the maps while they are iterated.
        /// </summary>
        public void HandleTelemetry(Telemetry telemetry)
        {
            telemetriesHandledCounter++;

            lock (lockObject)
            {
                UpdateCacheAndProxies(new MonitorValue(telemetry.MonitorId, telemetry.Value));

                UpdateNonToleranceProxies(new MonitorValue(telemetry.MonitorId, telemetry.Value));

                MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(telemetry.MonitorId, telemetry.Value));
            }
        }

        /// <summary>
        /// Disposes the singleton when one exists; Dispose also sets instance to null.
        /// </summary>
        internal static void Reset()
        {
            if (instance != null)
            {
                instance.Dispose();
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            isDisposing = true;
            Dispose(isDisposing);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each tolerance list is disposed before its map is cleared, and telemetry registration is
        /// removed while lockObject is held. After that the three token sources are cancelled and
        /// both identifier stacks disposed, so running loops stop at their next cancellation check.
        /// </summary>
        private void Dispose(bool isManagedResourcesDisposing)
        {
            if (isManagedResourcesDisposing)
            {
                lock (lockObject)
                {
                    foreach (MonitorIdentifier monitorIdentifier in nonWildcardMonitorIdToToleranceListMap.Keys)
                    {
                        nonWildcardMonitorIdToToleranceListMap[monitorIdentifier].Dispose();
                    }
                    nonWildcardMonitorIdToToleranceListMap.Clear();

                    foreach (WildcardMonitorIdentifier monitorIdentifier in wildcardMonitorIdToToleranceListMap.Keys)
                    {
                        wildcardMonitorIdToToleranceListMap[monitorIdentifier].Dispose();
                    }
                    wildcardMonitorIdToToleranceListMap.Clear();
                    StopReceivingTelemetry();
                }

                if (requestMonitorTokenSource != null)
                {
                    requestMonitorTokenSource.Cancel();
                }

                monitorIdentifierStack.Dispose();

                if (requestAggregatorTokenSource != null)
                {
                    requestAggregatorTokenSource.Cancel();
                }

                if (expanderTokenSource != null)
                {
                    expanderTokenSource.Cancel();
                }

                aggregatorIdentifierStack.Dispose();

                instance = null;
            }
        }


        #endregion

        #region ExpandAndAddtoNonWildCardMap

        /// <summary>
        /// Starts the background loop for monitorIdentifierStackForExpandingWildCard with a new
        /// token source; AddToNonWildCard calls it only when queuedExpanderTask was false. The
        /// outer catch covers only the start of Task.Run; a failure while handling one request is
        /// logged and the loop goes on. Each pass handles at most one request, waits 10 ms, then
        /// exits under expanderTaskLock if disposing or the stack is empty.
        /// </summary>
        public void ExpandAndAddtoNonWildCardMap(object state)
        {
            try
            {
                expanderTokenSource = new CancellationTokenSource();
                System.Threading.Tasks.Task.Run(async () =>
                {
                    while (!expanderTokenSource.IsCancellationRequested)
                    {
                        if (monitorIdentifierStackForExpandingWildCard.Count != 0)
                        {
                            ThresholdSubscriptionData thresoldMoniterIdentifier = monitorIdentifierStackForExpandingWildCard.Pop();

                            if (expanderTokenSource.IsCancellationRequested)
                            {
                                queuedExpanderTask = false;
                                break;
                            }

                            if (thresoldMoniterIdentifier == null)
                            {
                                continue;
                            }

                            try
                            {
                                // SubType must be the name of an ObjectType member, or Enum.Parse
                                // throws.
                                ObjectType subType = (ObjectType)(Enum.Parse(typeof(ObjectType), thresoldMoniterIdentifier.SubType));

                                List<MonitorIdentifier> expandedMonitorList = ServiceLocator.Instance.RuntimeObjectManager.ExpandWildcardMonitorIdentifier(thresoldMoniterIdentifier.WildcardMonitorIdentifier);

                                // For a leaf wildcard, expanding the same property number for the
                                // subtype gives the object ids that belong to the subtype. Matching
                                // concrete identifiers take SubTypeTolerance, overwriting any earlier
                                // tolerance of this proxy. Others take Tolarance only when the proxy
                                // is not already subscribed, so an existing subscription keeps its
                                // tolerance.
                                if (ServiceLocator.Instance.RuntimeObjectManager.IsLeafWildcardMonitorIdentifier(thresoldMoniterIdentifier.WildcardMonitorIdentifier))
                                {
                                    List<uint> idList = ServiceLocator.Instance.RuntimeObjectManager.ExpandWildcardMonitorIdentifier(new WildcardMonitorIdentifier(subType, thresoldMoniterIdentifier.WildcardMonitorIdentifier.PropertyNumber)).Select(ele => ele.ObjectId).ToList();

                                    foreach (MonitorIdentifier expandMonitorIdentifier in expandedMonitorList)
                                    {
                                        if (idList.Contains(expandMonitorIdentifier.ObjectId))
                                        {
                                            this.Add(expandMonitorIdentifier, thresoldMoniterIdentifier.SubTypeTolerance, thresoldMoniterIdentifier.MonitorClientProxy);
                                        }
                                        else
                                        {
                                            if (!ContainsMonitorID(expandMonitorIdentifier, thresoldMoniterIdentifier.MonitorClientProxy))
                                            {
                                                this.Add(expandMonitorIdentifier, thresoldMoniterIdentifier.Tolarance, thresoldMoniterIdentifier.MonitorClientProxy);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // For a non-leaf wildcard, each expanded identifier is resolved to
                                    // its composite form. The subtype tolerance applies when any
                                    // descendant has the subtype, and the same keep-existing rule
                                    // holds for the rest.
                                    foreach (MonitorIdentifier wildcardToMonitorIdentifier in expandedMonitorList)
                                    {
                                        CompositeMonitorIdentifier compositMonitorIdentifier = (CompositeMonitorIdentifier)ServiceLocator.Instance.RuntimeObjectManager.GetMonitorIdentifier(((WildcardMonitorIdentifier)wildcardToMonitorIdentifier).ObjectType, wildcardToMonitorIdentifier.ObjectId, ((WildcardMonitorIdentifier)wildcardToMonitorIdentifier).PropertyNumber);

                                        if (DoesChildOfSubtypeExists(compositMonitorIdentifier, subType))
                                        {
                                            this.Add(wildcardToMonitorIdentifier, thresoldMoniterIdentifier.SubTypeTolerance, thresoldMoniterIdentifier.MonitorClientProxy);
                                        }
                                        else
                                        {
                                            if (!ContainsMonitorID(wildcardToMonitorIdentifier, thresoldMoniterIdentifier.MonitorClientProxy))
                                            {
                                                this.Add(wildcardToMonitorIdentifier, thresoldMoniterIdentifier.Tolarance, thresoldMoniterIdentifier.MonitorClientProxy);
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.LogError(ex, "Expanding a subscription by subtype failed");
                            }
                        }

                        await System.Threading.Tasks.Task.Delay(10);

                        lock (expanderTaskLock)
                        {
                            if (isDisposing || (monitorIdentifierStackForExpandingWildCard.Count == 0))
                            {
                                queuedExpanderTask = false;
                                break;
                            }
                        }
                    }
                }, expanderTokenSource.Token);
            }
            catch (TaskCanceledException)
            {
            }
        }

        /// <summary>
        /// Depth-first search of the child identifiers, recursing into composite children and
        /// stopping at the first child whose ObjectType equals subType. No children gives false.
        /// Every child must be a WildcardMonitorIdentifier, or the cast throws.
        /// </summary>
        private bool DoesChildOfSubtypeExists(CompositeMonitorIdentifier compositMonitorIdentifier, ObjectType subType)
        {
            bool doesExists = false;

            foreach (MonitorIdentifier monitorIdentifier in compositMonitorIdentifier.ChildMonitorIdentifiers)
            {
                WildcardMonitorIdentifier wildcardMonitorId = (WildcardMonitorIdentifier)monitorIdentifier;
                CompositeMonitorIdentifier monitorId = wildcardMonitorId as CompositeMonitorIdentifier;

                if ((wildcardMonitorId.ObjectType == subType) || ((monitorId != null) && DoesChildOfSubtypeExists(monitorId, subType)))
                {
                    doesExists = true;
                    break;
                }
            }
            return doesExists;
        }
        #endregion ExpandAndAddtoNonWildCardMap
        /// <summary>
        /// A concrete MonitorIdentifier goes to the private overload. A new wildcard starts
        /// telemetry reception if needed. It is then either stored with this proxy or, when subType
        /// is given, handed to the expander instead of the wildcard map. Either way it is queued
        /// for the monitor cache and aggregator. For an existing wildcard, an empty subType updates
        /// the proxy's tolerance.
        /// </summary>
        internal void Add(WildcardMonitorIdentifier wildcardMonitorId, int? tolerance, IMonitorClientProxy monitorClientProxy, string subType = "")
        {
            if (wildcardMonitorId is MonitorIdentifier)
            {
                this.Add(wildcardMonitorId as MonitorIdentifier, tolerance, monitorClientProxy);
            }
            else
            {
                if (!wildcardMonitorIdToToleranceListMap.ContainsKey(wildcardMonitorId))
                {
                    if (!isRegisteredToReceiveTelemetry)
                    {
                        StartReceivingTelemetry();
                    }

                    if (!string.IsNullOrEmpty(subType))
                    {
                        AddToNonWildCard(wildcardMonitorId, tolerance, 0, monitorClientProxy, subType);
                    }
                    else
                    {
                        var toleranceList = new ToleranceList();
                        toleranceList.Add(monitorClientProxy, tolerance);

                        lock (lockObject)
                        {
                            wildcardMonitorIdToToleranceListMap.Add(wildcardMonitorId, toleranceList);
                        }
                    }
                    monitorIdentifierStack.Push(wildcardMonitorId);

                    lock (queuedTaskLock)
                    {
                        if (!queuedtask)
                        {
                            queuedtask = true;
                            AddMonitorIdentifierUsingThread(null);
                        }
                    }
                }
                else
                {
                    ToleranceList toleranceList = wildcardMonitorIdToToleranceListMap[wildcardMonitorId];

                    if (string.IsNullOrEmpty(subType))
                    {
                        toleranceList.Add(monitorClientProxy, tolerance);
                    }
                    else
                    {
                        // The proxy must already be subscribed to this wildcard with a non-null
                        // tolerance: the indexer throws for an unknown proxy and Value throws for
                        // null. The wildcard subscription is removed and replaced by
                        // per-identifier entries built by the expander.
                        int? subTypeTolerance = toleranceList.MonitorClientProxyToToleranceMap[monitorClientProxy].Value;
                        Remove(wildcardMonitorId, monitorClientProxy);
                        AddToNonWildCard(wildcardMonitorId, tolerance, subTypeTolerance, monitorClientProxy, subType);
                    }
                }
            }
        }

        private void AddToNonWildCard(WildcardMonitorIdentifier wildcardMonitorId, int? subTypeTolerance, int? tolerance, IMonitorClientProxy monitorClientProxy, string subType)
        {
            // The request is pushed before the flag is checked, so an expander that is about to
            // stop still sees it, or a new one is started.
            monitorIdentifierStackForExpandingWildCard.Push(new ThresholdSubscriptionData(wildcardMonitorId,
                                                                monitorClientProxy, subType, subTypeTolerance, tolerance));
            lock (expanderTaskLock)
            {
                if (!queuedExpanderTask)
                {
                    queuedExpanderTask = true;
                    ExpandAndAddtoNonWildCardMap(null);
                }
            }
        }
        /// <summary>
        /// Forwards a concrete identifier to the private overload. For a wildcard it throws when
        /// the identifier or the proxy is unknown, and drops the map entry once its last proxy is
        /// gone.
        /// </summary>
        public void Remove(WildcardMonitorIdentifier wildcardMonitorId, IMonitorClientProxy monitorClientProxy)
        {
            lock (lockObject)
            {
                if (wildcardMonitorId is MonitorIdentifier)
                {
                    Remove(wildcardMonitorId as MonitorIdentifier, monitorClientProxy);
                }
                else
                {
                    if (wildcardMonitorIdToToleranceListMap.ContainsKey(wildcardMonitorId))
                    {
                        ToleranceList toleranceList = wildcardMonitorIdToToleranceListMap[wildcardMonitorId];
                        if (toleranceList.MonitorClientProxyToToleranceMap.ContainsKey(monitorClientProxy))
                        {
                            toleranceList.Remove(monitorClientProxy);

                            if (toleranceList.MonitorClientProxyToToleranceMap.Count == 0)
                            {
                                wildcardMonitorIdToToleranceListMap.Remove(wildcardMonitorId);
                            }
                        }
                        else
                        {
                            throw new RuntimeServerException(I18NStringKey.UnableToFindObject, "monitorClientProxy", "temp.MonitorClientProxyToToleranceMap");
                        }
                    }
                    else
                    {
                        throw new RuntimeServerException(I18NStringKey.UnableToFindObject, "monitorId", "monitorIdToToleranceListMap");
                    }
                }
            }
        }

        /// <summary>
        /// Keys are copied to arrays first because Remove can delete map entries, and changing a
        /// Dictionary during foreach throws. Only entries that hold the proxy are touched, so the
        /// throwing overloads are not reached for unrelated identifiers.
        /// </summary>
        public void Remove(IMonitorClientProxy monitorClientProxy)
        {
            lock (lockObject)
            {
                WildcardMonitorIdentifier[] wildcardMonitorIdentifiers = new WildcardMonitorIdentifier[wildcardMonitorIdToToleranceListMap.Keys.Count];
                wildcardMonitorIdToToleranceListMap.Keys.CopyTo(wildcardMonitorIdentifiers, 0);

                for (int arrayIndex = 0; arrayIndex < wildcardMonitorIdentifiers.Length; arrayIndex++)
                {
                    WildcardMonitorIdentifier monitorIdentifier = wildcardMonitorIdentifiers[arrayIndex];

                    if (wildcardMonitorIdToToleranceListMap[monitorIdentifier].MonitorClientProxyToToleranceMap.ContainsKey(monitorClientProxy))
                    {
                        Remove(monitorIdentifier, monitorClientProxy);
                    }
                }

                MonitorIdentifier[] monitorIdentifiers = new MonitorIdentifier[nonWildcardMonitorIdToToleranceListMap.Keys.Count];
                nonWildcardMonitorIdToToleranceListMap.Keys.CopyTo(monitorIdentifiers, 0);

                for (int arrayIndex = 0; arrayIndex < monitorIdentifiers.Length; arrayIndex++)
                {
                    MonitorIdentifier monitorIdentifier = monitorIdentifiers[arrayIndex];

                    if (nonWildcardMonitorIdToToleranceListMap[monitorIdentifier].MonitorClientProxyToToleranceMap.ContainsKey(monitorClientProxy))
                    {
                        Remove(monitorIdentifier, monitorClientProxy);
                    }
                }
            }
        }

        /// <summary>
        /// Checks the concrete map only when the identifier is a MonitorIdentifier, then checks the
        /// wildcard map under the same key.
        /// </summary>
        public bool ContainsMonitorID(WildcardMonitorIdentifier wildcardMonitorId, IMonitorClientProxy proxy)
        {
            if ((wildcardMonitorId is MonitorIdentifier) &&
                nonWildcardMonitorIdToToleranceListMap.ContainsKey(wildcardMonitorId as MonitorIdentifier) &&
                nonWildcardMonitorIdToToleranceListMap[wildcardMonitorId as MonitorIdentifier].MonitorClientProxyToToleranceMap.ContainsKey(proxy))
            {
                return true;
            }

            if (wildcardMonitorIdToToleranceListMap.ContainsKey(wildcardMonitorId) &&
                wildcardMonitorIdToToleranceListMap[wildcardMonitorId].MonitorClientProxyToToleranceMap.ContainsKey(proxy))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same loop pattern as the expander: it takes one identifier from monitorIdentifierStack
        /// per pass, adds it to the monitor cache, queues it for the aggregator, then waits 10 ms.
        /// An identifier taken after cancellation is dropped.
        /// </summary>
        public void AddMonitorIdentifierUsingThread(object state)
        {
            try
            {
                requestMonitorTokenSource = new CancellationTokenSource();
                System.Threading.Tasks.Task.Run(async () =>
                {
                    while (!requestMonitorTokenSource.IsCancellationRequested)
                    {
                        if (monitorIdentifierStack.Count != 0)
                        {
                            WildcardMonitorIdentifier monitorIdentifier = monitorIdentifierStack.Pop();

                            if (requestMonitorTokenSource.IsCancellationRequested)
                            {
                                queuedtask = false;
                                break;
                            }

                            if (monitorIdentifier != null)
                            {
                                MonitorCache.Instance.AddToMonitorCache(monitorIdentifier);
                                AddToAggregator(monitorIdentifier);
                            }
                        }

                        await System.Threading.Tasks.Task.Delay(10);

                        lock (queuedTaskLock)
                        {
                            if (isDisposing || (monitorIdentifierStack.Count == 0))
                            {
                                queuedtask = false;
                                break;
                            }
                        }
                    }
                }, requestMonitorTokenSource.Token);
            }
            catch (TaskCanceledException)
            {
            }
        }

        /// <summary>
        /// Creates a new aggregator token source for each start and runs the synchronous drain loop
        /// on the thread pool. The caller does not wait for it.
        /// </summary>
        private async void AddToAggregatorUsingThreadAsync()
        {
            try
            {
                requestAggregatorTokenSource = new CancellationTokenSource();
                await System.Threading.Tasks.Task.Run(() =>
                {
                    AddToAggregatorUsingThread(null);
                }, requestAggregatorTokenSource.Token);
            }
            catch (TaskCanceledException)
            {
            }
        }

        /// <summary>
        /// Composite identifiers go straight to the aggregator. A wildcard that is neither concrete
        /// nor a leaf is expanded, and only the composite results are added. Everything else is
        /// skipped. The loop exits under aggregatorTaskLock once the stack is empty, clearing
        /// queuedAggregator so the next AddToAggregator starts a new run.
        /// </summary>
        public void AddToAggregatorUsingThread(object state)
        {
            while (!requestAggregatorTokenSource.IsCancellationRequested)
            {
                if (aggregatorIdentifierStack.Count != 0)
                {
                    WildcardMonitorIdentifier monitorIdentifier = aggregatorIdentifierStack.Pop();

                    if (requestAggregatorTokenSource.IsCancellationRequested)
                    {
                        queuedAggregator = false;
                        return;
                    }

                    if (monitorIdentifier is CompositeMonitorIdentifier)
                    {
                        Aggregator.Instance.Add((CompositeMonitorIdentifier)monitorIdentifier);
                    }
                    else if (!(monitorIdentifier is MonitorIdentifier) && !ServiceLocator.Instance.RuntimeObjectManager.IsLeafWildcardMonitorIdentifier(monitorIdentifier))
                    {
                        List<MonitorIdentifier> expandedMonitorIdList = ServiceLocator.Instance.RuntimeObjectManager.ExpandWildcardMonitorIdentifier(monitorIdentifier);
                        foreach (MonitorIdentifier expandedMonitorId in expandedMonitorIdList)
                        {
                            if (expandedMonitorId is CompositeMonitorIdentifier)
                            {
                                Aggregator.Instance.Add((CompositeMonitorIdentifier)expandedMonitorId);
                            }
                        }
                    }

                }
                lock (aggregatorTaskLock)
                {
                    if (aggregatorIdentifierStack.Count == 0)
                    {
                        queuedAggregator = false;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the entry, registering for telemetry first if needed, and queues the identifier
        /// for the cache loop. An existing entry only has this proxy's tolerance added or updated.
        /// </summary>
        private void Add(MonitorIdentifier nonWildcardMonitorIdentifier, int? tolerance, IMonitorClientProxy monitorClientProxy)
        {
            lock (lockObject)
            {
                if (!nonWildcardMonitorIdToToleranceListMap.ContainsKey(nonWildcardMonitorIdentifier))
                {
                    if (!isRegisteredToReceiveTelemetry)
                    {
                        StartReceivingTelemetry();
                    }

                    ToleranceList toleranceList = new ToleranceList();
                    toleranceList.Add(monitorClientProxy, tolerance);

                    nonWildcardMonitorIdToToleranceListMap.Add(nonWildcardMonitorIdentifier, toleranceList);

                    monitorIdentifierStack.Push(nonWildcardMonitorIdentifier);

                    lock (queuedTaskLock)
                    {
                        if (!queuedtask)
                        {
                            queuedtask = true;
                            AddMonitorIdentifierUsingThread(null);
                        }
                    }
                }
                else
                {
                    nonWildcardMonitorIdToToleranceListMap[nonWildcardMonitorIdentifier].Add(monitorClientProxy, tolerance);
                }
            }
        }

        /// <summary>
        /// Throws when the identifier or the proxy is not subscribed, logging the identifier's
        /// ObjectId and ObjectType first in the unknown-identifier case. An entry is deleted when
        /// its last proxy is removed.
        /// </summary>
        private void Remove(MonitorIdentifier nonWildcardMonitorId, IMonitorClientProxy monitorClientProxy)
        {
            lock (lockObject)
            {
                if (nonWildcardMonitorIdToToleranceListMap.ContainsKey(nonWildcardMonitorId))
                {
                    ToleranceList toleranceList = nonWildcardMonitorIdToToleranceListMap[nonWildcardMonitorId];
                    if (toleranceList.MonitorClientProxyToToleranceMap.ContainsKey(monitorClientProxy))
                    {
                        toleranceList.Remove(monitorClientProxy);

                        if (toleranceList.MonitorClientProxyToToleranceMap.Count == 0)
                        {
                            nonWildcardMonitorIdToToleranceListMap.Remove(nonWildcardMonitorId);
                        }
                    }
                    else
                    {
                        throw new RuntimeServerException(I18NStringKey.UnableToFindObject, "monitorClientProxy", "temp.MonitorClientProxyToToleranceMap");
                    }
                }
                else
                {
                    Log.LogInformation("nonWildcardMonitorId not present ObjectId & ObjectType are: {ObjectId} {ObjectType}", nonWildcardMonitorId.ObjectId, nonWildcardMonitorId.ObjectType);
                    throw new RuntimeServerException(I18NStringKey.UnableToFindObject, "monitorId", "monitorIdToToleranceListMap");
                }
            }
        }

        /// <summary>
        /// Registers the singleton as servant for both telemetry operations, Run and Configuration,
        /// which UnmarshalTelemetry handles.
        /// </summary>
        private void StartReceivingTelemetry()
        {
            ServantFactory.Instance.AddOperationFactory(MessageType.Telemetry, (ushort)Telemetry.Operation.Runtime, instance);
            ServantFactory.Instance.AddOperationFactory(MessageType.Telemetry, (ushort)Telemetry.Operation.Configuration, instance);

            isRegisteredToReceiveTelemetry = true;
        }

        private void StopReceivingTelemetry()
        {
            ServantFactory.Instance.RemoveOperationFactory(MessageType.Telemetry, (ushort)Telemetry.Operation.Runtime, instance);
            ServantFactory.Instance.RemoveOperationFactory(MessageType.Telemetry, (ushort)Telemetry.Operation.Configuration, instance);

            isRegisteredToReceiveTelemetry = false;
        }

        private void AddToAggregator(WildcardMonitorIdentifier wildcardMonitorId)
        {
            aggregatorIdentifierStack.Push(wildcardMonitorId);

            lock (aggregatorTaskLock)
            {
                if (!queuedAggregator)
                {
                    queuedAggregator = true;
                    AddToAggregatorUsingThreadAsync();
                }
            }
        }

        /// <summary>
        /// Picks the telemetry type by operation id and lets it read itself from the reader. Any
        /// other id returns null.
        /// </summary>
        private Telemetry UnmarshalTelemetry(MessageHeader header, GulliverProtocolReader reader)
        {
            Telemetry telemetry = null;

            switch (header.OperationId)
            {
                case (ushort)Telemetry.Operation.Runtime:
                    telemetry = new RuntimeTelemetry();
                    telemetry = (RuntimeTelemetry)telemetry.Execute(header, reader);
                    break;

                case (ushort)Telemetry.Operation.Configuration:
                    telemetry = new ConfigurationTelemetry();
                    telemetry = (ConfigurationTelemetry)telemetry.Execute(header, reader);
                    break;
            }

            return telemetry;
        }

        /// <summary>
        /// A value can reach a proxy through its concrete entry and through its wildcard entry. A
        /// proxy in both lists is visited once per list and can be updated twice.
        /// </summary>
        private List<ToleranceList> GetToleranceLists(MonitorIdentifier monitorId)
        {
            List<ToleranceList> toleranceLists = new List<ToleranceList>();

            if (nonWildcardMonitorIdToToleranceListMap.ContainsKey(monitorId))
            {
                toleranceLists.Add(nonWildcardMonitorIdToToleranceListMap[monitorId]);
            }

            if (wildcardMonitorIdToToleranceListMap.ContainsKey(monitorId.WildcardMonitorIdentifier))
            {
                toleranceLists.Add(wildcardMonitorIdToToleranceListMap[monitorId.WildcardMonitorIdentifier]);
            }

            return toleranceLists;
        }

        /// <summary>
        /// A tolerance of -1, or no value forwarded yet, always passes. Otherwise the relative
        /// change in percent must exceed the tolerance. Example: last forwarded 200 and tolerance
        /// 10: a new value of 230 gives 30 / 200 * 100 = 15, so it passes, while 215 gives 7.5 and
        /// does not.
        /// </summary>
        private bool IsValueOutOfLowestTolerance(MonitorValue valueInCache, object newValue, int lowestTolerance)
        {
            if (lowestTolerance == -1)
            {
                return true;
            }

            if (valueInCache == null)
            {
                return true;
            }

            object oldValue = valueInCache.ParameterValue;

            if (oldValue != newValue)
            {
                if (oldValue == null || newValue == null)
                {
                    return true;
                }

                if (newValue is IConvertible && !(newValue is string))
                {
                    return Math.Abs(Convert.ToDouble(newValue) - Convert.ToDouble(oldValue)) / Math.Abs(Convert.ToDouble(oldValue)) * 100 > lowestTolerance;
                }

                return !oldValue.Equals(newValue);
            }

            return false;
        }

        /// <summary>
        /// Comparison is against the value last forwarded to this proxy, not the last one received.
        /// So small steps add up: after 200 was sent, 205 and 215 are held back at tolerance 10,
        /// and 225 (12.5%) goes out. Proxies with a null tolerance are left to
        /// UpdateNonToleranceProxies.
        /// </summary>
        private void UpdateCacheAndProxies(MonitorValue monitorValue)
        {
            MonitorIdentifier monitorId = monitorValue.MonitorIdentifier;

            List<ToleranceList> toleranceLists = GetToleranceLists(monitorId);

            foreach (ToleranceList toleranceList in toleranceLists)
            {
                foreach (IMonitorClientProxy proxy in toleranceList.MonitorClientProxyToToleranceMap.Keys)
                {
                    MonitorValue valueInCache = MonitorCache.Instance.GetOutOfToleranceValue(proxy, monitorValue.MonitorIdentifier);

                    if (toleranceList.MonitorClientProxyToToleranceMap[proxy] != null)
                    {
                        if (IsValueOutOfLowestTolerance(valueInCache, monitorValue.ParameterValue, (int)toleranceList.MonitorClientProxyToToleranceMap[proxy]))
                        {
                            MonitorCache.Instance.UpdateOutOfToleranceValue(proxy, monitorValue);
                            proxy.Update(monitorValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Proxies with a null tolerance get every leaf value unfiltered. Composite values reach
        /// them only through the aggregator, which sees every telemetry whether or not any proxy is
        /// subscribed.
        /// </summary>
        private void UpdateNonToleranceProxies(MonitorValue monitorValue)
        {
            MonitorIdentifier monitorId = monitorValue.MonitorIdentifier;

            List<ToleranceList> toleranceLists = GetToleranceLists(monitorId);

            foreach (ToleranceList toleranceList in toleranceLists)
            {
                foreach (IMonitorClientProxy proxy in toleranceList.MonitorClientProxyToToleranceMap.Keys)
                {
                    if (toleranceList.MonitorClientProxyToToleranceMap[proxy] == null)
                    {
                        if (monitorValue.MonitorIdentifier is LeafMonitorIdentifier)
                        {
                            proxy.Update(monitorValue);
                        }
                    }
                }
            }

            Aggregator.Instance.Update(monitorValue);
        }

        private static ILogger<Tolerator> Log
        {
            get
            {
                return BelridorLogging<Tolerator>.Log;
            }
        }
    }
}
