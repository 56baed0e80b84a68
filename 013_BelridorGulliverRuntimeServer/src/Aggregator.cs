/*
 * Collects changed monitor values from any thread into a buffer that keeps one value per
 * identifier. A single background loop, started by the singleton's constructor, drains that
 * buffer, recalculates every top-most composite identifier that has been registered, and hands
 * each result to the Tolerator as a runtime or configuration telemetry. Add and Remove keep the
 * registered set in BelridorHeapTree, which holds a reduced list so that an identifier contained in
 * another registered one is not calculated on its own. The Aggregator's lock orders registration
 * changes against a calculation pass, while the buffer has its own lock so adding to it does not
 * wait for a pass.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Acts as a monitor client proxy: Update feeds the buffer, and RealMonitorClient returns null
    /// because no observer stands behind this proxy.
    /// </summary>
    public class Aggregator : IMonitorClientProxy, IDisposable
    {
        /// <summary>
        /// Guards lazy creation of the single instance; it is static because it must exist before
        /// any instance does.
        /// </summary>
        private static object instanceLocker = new object();
        /// <summary>
        /// Set once by the Instance getter and not reset anywhere in this class.
        /// </summary>
        private static Aggregator instance;
        /// <summary>
        /// Registered composite identifiers; read by the loop and changed by Add and Remove, always
        /// under locker.
        /// </summary>
        private BelridorHeapTree heapTree;
        /// <summary>
        /// Shared between Update on caller threads and the background loop, which is its only
        /// reader.
        /// </summary>
        private ChangedMonitorValueBuffer changedMonitorValueBuffer;
        /// <summary>
        /// Orders Add, Remove and Clear against a calculation pass, so the top-most collection does
        /// not change while it is being enumerated.
        /// </summary>
        private readonly object locker;
        /// <summary>
        /// Created in WaitForMessage; null only until the constructor has started the loop, which
        /// is why Dispose checks it.
        /// </summary>
        private CancellationTokenSource cancellationToken;
        /// <summary>
        /// Starts the background loop as its last step, so the loop never runs before the tree and
        /// the buffer exist.
        /// </summary>
        private Aggregator()
        {
            heapTree = new BelridorHeapTree();
            changedMonitorValueBuffer = new ChangedMonitorValueBuffer();
            locker = new object();
            WaitForMessage();
        }
        public static Aggregator Instance
        {
            get
            {
                // Takes the lock on every read, so two first callers cannot each build an instance
                // and start two loops.
                lock (instanceLocker)
                {
                    if (instance == null)
                    {
                        instance = new Aggregator();
                    }
                    return instance;

                }
            }
        }
        public void Update(MonitorValue monitorValue)
        {
            // Records the latest value in the shared cache first, then queues it, so the cache
            // already holds a value by the time the loop reacts to it.
            Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(monitorValue);
            // Returns once the value is stored; all calculation happens later on the loop thread.
            changedMonitorValueBuffer.AddToBuffer(monitorValue);
        }
        public IMonitorObserver RealMonitorClient
        {
            get { return null; }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only the managed path does work, because the class owns no unmanaged resources and has
        /// no finalizer.
        /// </summary>
        private void Dispose(bool isDisposing)
        {

            if (isDisposing)
            {
                if (cancellationToken != null)
                {
                    // The loop sees the cancellation only at its delay, where Task.Delay throws a
                    // cancellation exception that ends the loop.
                    cancellationToken.Cancel();
                }
                this.Clear();
            }
        }
        internal void Clear()
        {
            // Disposing the tree under the Aggregator lock keeps it from being emptied in the
            // middle of a pass; the buffer is cleared outside this lock because it has its own
            // lock.
            lock (locker)
            {
                this.heapTree.Dispose();
            }
            this.changedMonitorValueBuffer.Dispose();
        }
        /// <summary>
        /// Registers an identifier for calculation; the tree ignores a second Add of the same
        /// identifier, so duplicate calls are harmless.
        /// </summary>
        public void Add(CompositeMonitorIdentifier compositeMonitorId)
        {
            lock (locker)
            {
                this.heapTree.Add(compositeMonitorId);
            }
        }
        /// <summary>
        /// The tree throws BelridorException when the identifier was never added, and the exception
        /// reaches the caller.
        /// </summary>
        public void Remove(CompositeMonitorIdentifier compositeMonitorId)
        {
            lock (locker)
            {
                this.heapTree.Remove(compositeMonitorId);
            }
        }
        private void WaitForMessage()
        {
            cancellationToken = new CancellationTokenSource();
            // The token also goes to Task.Run, so a cancellation before the task starts stops it
            // from running at all.
            Task.Run(async () =>
            {
                try
                {
                    // An exception in one pass is reported with Warning severity and the loop
                    // carries on; only the cancellation at the delay ends it.
                    while (true)
                    {
                        try
                        {
                            // Blocks until the buffer has been set at least once; after that each call
                            // returns at once, maybe with an empty list, and the delay below sets the
                            // pace.
                            List<MonitorValue> updatedMonitorValues = changedMonitorValueBuffer.ReadFromBuffer();
                            // The changed values decide only whether a pass runs; the pass
                            // recalculates every top-most identifier, whichever values changed.
                            if (updatedMonitorValues.Count > 0)
                            {
                                List<MonitorValue> calculatedValues = CalculateValues(updatedMonitorValues);
                                GenerateTelemetries(calculatedValues);
                            }
                        }
                        catch (OutOfMemoryException)
                        {
                            throw;
                        }
                        catch (StackOverflowException)
                        {
                            throw;
                        }
                        catch (Exception passException)
                        {
                            ExceptionProcessor.ProcessException(passException, ExceptionSeverity.Warning);
                        }
                        // Waits 500 ms between reads, so updates that arrive in that time are
                        // merged in the buffer; for example, three updates to one identifier
                        // produce a single pass.
                        await Task.Delay(500, cancellationToken.Token);
                    }
                }
                catch (OutOfMemoryException)
                {
                    // Memory and stack exhaustion are rethrown and fault the task, since nothing
                    // can recover from them inside the loop.
                    throw;
                }
                catch (StackOverflowException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    // Any other exception, including the cancellation from Dispose, is reported
                    // with Warning severity and ends the loop.
                    ExceptionProcessor.ProcessException(exception, ExceptionSeverity.Warning);
                }
            }, cancellationToken.Token);
        }
        /// <summary>
        /// Maps the identifier's calculator type to a calculator and returns that calculator's
        /// values for the identifier; a new calculator is created on every call, so no state
        /// carries over between passes.
        /// </summary>
        internal List<MonitorValue> CalculateValues(CompositeMonitorIdentifier compositeMonitorId)
        {
            List<MonitorValue> calculatedMonitorValuesList = new List<MonitorValue>();
            switch (compositeMonitorId.MonitorValueCalculatorType)
            {
                // The Max type is handled by AggregationCalculator, whose name differs from the
                // enum value.
                case MonitorValueCalculatorType.Aggregation:
                    calculatedMonitorValuesList = new AggregationCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.AreaOnOff:
                    calculatedMonitorValuesList = new AreaOnOffCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.CompositeAreaOnOff:
                    calculatedMonitorValuesList = new CompositeAreaOnOffCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.PowerUsageBySquareFeetAggregation:
                    calculatedMonitorValuesList = new PowerUsageBySquareFeetCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.PowerAndEnergySavingsAggregation:
                    calculatedMonitorValuesList = new PowerAndEnergySavingsCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.LampFailure:
                    calculatedMonitorValuesList = new LampFailureCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.LampsNearingEndOfLife:
                    calculatedMonitorValuesList = new LampsNearingEndOfLifeCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.LampSettingsAggregation:
                    calculatedMonitorValuesList = new LampSettingsAggregationCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.DeviceState:
                    calculatedMonitorValuesList = new DeviceResponseStateCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                // Load-shedding device response uses the same calculator as plain device response
                // state.
                case MonitorValueCalculatorType.DeviceStateForConnectedDevices:
                    calculatedMonitorValuesList = new DeviceResponseStateCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.DeviceStateForConnectedBallasts:
                    calculatedMonitorValuesList = new DeviceResponseStateCalculatorForBallast().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.CurrentLoadShedAmount:
                    calculatedMonitorValuesList = new NonLeafAreaLoadShedAmountCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.NonLoadSheddingPower:
                    calculatedMonitorValuesList = new NonLoadSheddingPowerCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.LoadShedEnabled:
                    calculatedMonitorValuesList = new LoadShedEnabledCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.LampStatus:
                    calculatedMonitorValuesList = new LampStatusCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.BallastStatus:
                    calculatedMonitorValuesList = new BallastStatusCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.DeviceFailure:
                    calculatedMonitorValuesList = new DeviceFailureCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.DALIEmergencySwitchLegStatus:
                    calculatedMonitorValuesList = new DALIEmmergencySwitchLegStatusCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.SensorGroupReading:
                    calculatedMonitorValuesList = new SensorGroupReadingCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.SensorGroupFaultState:
                    calculatedMonitorValuesList = new SensorGroupFaultStateCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.AlertCount:
                    calculatedMonitorValuesList = new AlertCountCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.FailedBallastsCount:
                    calculatedMonitorValuesList = new FailedBallastsCountCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.SWLCDaylightingCap:
                    calculatedMonitorValuesList = new SWLCDaylightingCapCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.SpaceUtilizationAggregation:
                    calculatedMonitorValuesList = new SpaceUtilizationCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.SpaceUtilizationCalculatorForViveRootArea:
                    calculatedMonitorValuesList = new SpaceUtilizationCalculatorForViveRootArea().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.VariableStatesCalculator:
                    calculatedMonitorValuesList = new VariableStatesCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.LampHoursRemainingCalculator:
                    calculatedMonitorValuesList = new LampHoursRemainingCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.HyperionModeAndStatusCalculatorType:
                    calculatedMonitorValuesList = new HyperionModeAndStatusCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.TargetLightLevelWithoutBlinkWarn:
                    calculatedMonitorValuesList = new TargetLightLevelWithoutBlinkWarnCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.FutureHyperionInformationCalculatorType:
                    calculatedMonitorValuesList = new HyperionInformationCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.CompositeAlertCount:
                    calculatedMonitorValuesList = new CompositeAlertCountCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.AreaVariableStatesCalculator:
                    calculatedMonitorValuesList = new AreaVariableStatesCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.GPDRoomStatusCalculator:
                    calculatedMonitorValuesList = new GPDRoomStatusCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.RoomAutomationStateCalculator:
                    calculatedMonitorValuesList = new RoomAutomationStateCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.DoNotDisturbModeCalculator:
                    calculatedMonitorValuesList = new DoNotDisturbModeCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.CompositeVariableStatesCalculator:
                    calculatedMonitorValuesList = new CompositeVariableStatesCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.CalculatedHVACCallStatus:
                    calculatedMonitorValuesList = new HVACCallStatusCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.HVACFaultStatusCalculator:
                    calculatedMonitorValuesList = new HVACFaultStatusCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                // TotalSpaceUtilization is served by the calculator for composite buildings.
                case MonitorValueCalculatorType.SpaceUtilizationCalculatorForCompositeBuilding:
                    calculatedMonitorValuesList = new SpaceUtilizationCalculatorForCompositeBuildings().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.WhiteTuningLevelCalculator:
                    calculatedMonitorValuesList = new WhiteTuningLevelCalculator().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.CompositeAreaOccupancyStatusCalculator:
                    // Occupancy status and mode share one generic calculator, typed by the
                    // nullable protocol enum that it combines.
                    calculatedMonitorValuesList = new CompositeDefaultCalculator<Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation.OccupancyStatus?>().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                case MonitorValueCalculatorType.CompositeAreaOccupancyMode:
                    calculatedMonitorValuesList = new CompositeDefaultCalculator<Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation.OccupancyMode?>().CalculateChildCompositeMonitorValues(compositeMonitorId);
                    break;
                // A type without a case produces the empty list created above, so that identifier
                // yields no telemetry and no error.
                default:

                    break;
            }
            return calculatedMonitorValuesList;
        }
        /// <returns>Returns Calculated Values</returns>
        private List<MonitorValue> CalculateValues(List<MonitorValue> updatedMonitorValues)
        {
            List<MonitorValue> calculatedValues = new List<MonitorValue>();
            lock (locker)
            {
                // The try wraps each identifier, so an exception in one calculator reports a
                // warning and skips only that identifier; the others are still calculated.
                // Enumerates the tree's live collection, not a copy; holding locker is what
                // keeps Add and Remove from changing it during this loop.
                foreach (CompositeMonitorIdentifier compositeMonitorId in this.heapTree.TopMostCompositeMonitorIds)
                {
                    try
                    {
                        // Calls the per-identifier overload, which picks the calculator from the
                        // identifier's calculator type.
                        List<MonitorValue> calculatedMonitorValuesList = CalculateValues(compositeMonitorId);

                        foreach (MonitorValue monitorValue in calculatedMonitorValuesList)
                        {
                            calculatedValues.Add(monitorValue);
                        }
                    }
                    catch (Exception exception)
                    {
                        ExceptionProcessor.ProcessException(exception, ExceptionSeverity.Warning);
                    }
                }
                return calculatedValues;
            }
        }

        /// <summary>
        /// Runs on the loop thread after the lock is released, so sending telemetry does not block
        /// Add or Remove.
        /// </summary>
        private void GenerateTelemetries(List<MonitorValue> calculatedValues)
        {
            //This foreach loop should send each Telemetries one by one and not in bulk. 
            //if this loop get blocked for Unreacable client, others should get the data.
            foreach (MonitorValue monitorValue in calculatedValues)
            {
                Telemetry telemetry;
                // The identifier's runtime flag alone decides whether the value travels as runtime
                // or configuration telemetry; the value is passed on unchanged.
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
        }
        /// <summary>
        /// Holds only the latest value per identifier between reads, so a burst of updates turns
        /// into one entry each.
        /// </summary>
        internal class ChangedMonitorValueBuffer : IDisposable
        {
            /// <summary>
            /// Keyed by identifier; a newer value overwrites an older one that has not yet been
            /// read.
            /// </summary>
            private Dictionary<MonitorIdentifier, Object> updatedMonitorIdToItsValueMap;
            /// <summary>
            /// Created unset and set by every add and by Dispose; nothing in this class resets it,
            /// so it only keeps the first read from running before an add or Dispose.
            /// </summary>
            private ManualResetEvent canRead;
            private readonly object locker;
            public ChangedMonitorValueBuffer()
            {
                this.updatedMonitorIdToItsValueMap = new Dictionary<MonitorIdentifier, object>();
                this.canRead = new ManualResetEvent(false);
                this.locker = new object();
            }
            /// <summary>
            /// Example: adding A=1, then A=2, then B=5 before a read leaves A=2 and B=5, and the
            /// next read returns those two entries.
            /// </summary>
            public void AddToBuffer(MonitorValue monitorValue)
            {
                lock (locker)
                {
                    if (updatedMonitorIdToItsValueMap.ContainsKey(monitorValue.MonitorIdentifier))
                        updatedMonitorIdToItsValueMap[monitorValue.MonitorIdentifier] = monitorValue.ParameterValue;
                    else
                        updatedMonitorIdToItsValueMap.Add(monitorValue.MonitorIdentifier, monitorValue.ParameterValue);
                    // Signals under the same lock as the write, so a reader that wakes finds the
                    // value already stored.
                    canRead.Set();
                }
            }
            /// <summary>
            /// Returns a snapshot of everything buffered and empties the buffer, so each value is
            /// handed out at most once.
            /// </summary>
            public List<MonitorValue> ReadFromBuffer()
            {
                List<MonitorValue> valuesToBeProcessed = new List<MonitorValue>();

                // Waits outside the lock, so producers can still add while the reader is blocked.
                canRead.WaitOne();

                lock (locker)
                {
                    // Copying and clearing in one locked block means no value added between the
                    // copy and the clear can be lost.
                    foreach (MonitorIdentifier monitorIdentifier in updatedMonitorIdToItsValueMap.Keys)
                    {
                        // Builds new MonitorValue objects from the stored identifier and value,
                        // because the buffer does not keep the originals.
                        valuesToBeProcessed.Add(new MonitorValue(monitorIdentifier, updatedMonitorIdToItsValueMap[monitorIdentifier]));
                    }
                    updatedMonitorIdToItsValueMap.Clear();
                }
                return valuesToBeProcessed;
            }

            /// <summary>
            /// Drops any values not yet read and releases a waiting reader; a read that follows
            /// returns an empty list.
            /// </summary>
            public void Dispose()
            {
                lock (locker)
                {
                    this.updatedMonitorIdToItsValueMap.Clear();
                    canRead.Set();
                }
            }

        }
        /// <summary>
        /// Keeps two sets: every identifier that was asked for, and a reduced top-most set in which
        /// no hierarchy entry is contained in another. Only the top-most set is calculated.
        /// </summary>
        internal class BelridorHeapTree : IDisposable
        {
            private CompositeMonitorIdentifierKeyedCollection dictInterestedCompositeMonitorIds =
                new CompositeMonitorIdentifierKeyedCollection();
            private CompositeMonitorIdentifierKeyedCollection dictTopMostCompositeMonitorIds =
                new CompositeMonitorIdentifierKeyedCollection();
            private Object locker = new object();
            /// <summary>
            /// Returns the live collection, so callers that enumerate it must hold an outer lock
            /// such as the Aggregator's; this getter's lock covers only the read of the reference.
            /// </summary>
            public CompositeMonitorIdentifierKeyedCollection TopMostCompositeMonitorIds
            {
                get
                {
                    lock (locker)
                    {
                        return this.dictTopMostCompositeMonitorIds;
                    }
                }
            }
            public CompositeMonitorIdentifierKeyedCollection InterestedCompositeMonitorIds
            {
                get
                {
                    lock (locker)
                    {
                        return this.dictInterestedCompositeMonitorIds;
                    }
                }
            }
            /// <summary>
            /// The Contains checks come before each add because a KeyedCollection throws on a
            /// duplicate key.
            /// </summary>
            public void Add(CompositeMonitorIdentifier targetCompositeMonitorId)
            {
                lock (locker)
                {
                    if (!this.dictInterestedCompositeMonitorIds.Contains(targetCompositeMonitorId))
                    {
                        this.dictInterestedCompositeMonitorIds.Add(targetCompositeMonitorId);
                    }

                    // An identifier that is already top-most is skipped; any other goes through
                    // the reduction, which may leave it out because an existing entry covers it.
                    if (!this.dictTopMostCompositeMonitorIds.Contains(targetCompositeMonitorId))
                    {
                        this.AddToCalculatedCompositeMonitorIdList(targetCompositeMonitorId);
                    }
                }
            }
            public void Remove(CompositeMonitorIdentifier targetCompositeMonitorId)
            {
                lock (locker)
                {
                    // Removing an identifier that was never added counts as a broken collection
                    // and throws, leaving both sets as they were.
                    if (this.dictInterestedCompositeMonitorIds.Contains(targetCompositeMonitorId))
                    {
                        this.dictInterestedCompositeMonitorIds.Remove(targetCompositeMonitorId);
                    }
                    else
                    {
                        throw new BelridorException(Infrastructure.I18N.I18NStringKey.Core_CollectionIntegrityFails,
                            new object[] { "targetCompositeMonitorId","dictInterestedCompositeMonitorIds"
                            });
                    }
                    // Removing an entry that is not top-most changes nothing here, because an
                    // entry that contains it still covers it. Removing a top-most entry rebuilds
                    // the set from the remaining identifiers, since entries it covered may now
                    // need to stand alone.
                    if (this.dictTopMostCompositeMonitorIds.Contains(targetCompositeMonitorId))
                    {
                        this.dictTopMostCompositeMonitorIds.Clear();
                        this.RecalculateBasedOnInterestedMonitorIdList();
                    }
                }
            }
            /// <summary>
            /// Adds the target unless an existing top-most entry contains it, and drops the entries
            /// the target contains. Example: with top-most {A, B} and a new C that contains both,
            /// the result is {C}; adding D, which C contains, then returns early and leaves {C}.
            /// </summary>
            private void AddToCalculatedCompositeMonitorIdList(CompositeMonitorIdentifier targetCompositeMonitorId)
            {
                var oldCompositeMonitorIds = new List<CompositeMonitorIdentifier>();
                // Identifiers outside the hierarchy skip the containment checks and are always
                // added; they never displace others and are never displaced.
                if (targetCompositeMonitorId.TakesPartInCompositeMonitorIdentifierHierarchy)
                {
                    for (int i = 0; i < this.dictTopMostCompositeMonitorIds.Count; i++)
                    {
                        if (this.dictTopMostCompositeMonitorIds[i].TakesPartInCompositeMonitorIdentifierHierarchy)
                        {
                            if (this.dictTopMostCompositeMonitorIds[i].Contains(targetCompositeMonitorId))
                            {
                                // The target is already covered, so the set stays unchanged; the
                                // target is still recorded as interested.
                                return;
                            }
                            if (targetCompositeMonitorId.Contains(this.dictTopMostCompositeMonitorIds[i]))
                            {
                                oldCompositeMonitorIds.Add(this.dictTopMostCompositeMonitorIds[i]);
                            }
                        }
                    }
                }
                // Entries that the target contains are collected first and removed only after the
                // target is added, so the loop above never changes the collection it is indexing.
                this.dictTopMostCompositeMonitorIds.Add(targetCompositeMonitorId);
                foreach (CompositeMonitorIdentifier item in oldCompositeMonitorIds)
                {
                    this.dictTopMostCompositeMonitorIds.Remove(item);
                }
            }
            /// <summary>
            /// Replays every interested identifier through the reduction, starting from the
            /// top-most set that Remove has just cleared; the final set does not depend on the
            /// order, because any entry contained in a later one is dropped then.
            /// </summary>
            private void RecalculateBasedOnInterestedMonitorIdList()
            {
                for (int i = 0; i < this.dictInterestedCompositeMonitorIds.Count; i++)
                {
                    this.AddToCalculatedCompositeMonitorIdList(this.dictInterestedCompositeMonitorIds[i]);
                }
            }
            /// <summary>
            /// Empties both sets under the tree's own lock; Aggregator.Clear holds its lock as
            /// well, so no pass can be enumerating at that time.
            /// </summary>
            public void Dispose()
            {
                lock (locker)
                {
                    this.dictInterestedCompositeMonitorIds.Clear();
                    this.dictTopMostCompositeMonitorIds.Clear();
                }
            }
        }
        /// <summary>
        /// Uses each identifier as its own key, so lookups, Contains and Remove go by
        /// MonitorIdentifier equality, and items can also be read by position.
        /// </summary>
        internal class CompositeMonitorIdentifierKeyedCollection : KeyedCollection<MonitorIdentifier, CompositeMonitorIdentifier>
        {
            protected override MonitorIdentifier GetKeyForItem(CompositeMonitorIdentifier item)
            {
                return item;
            }
        }
    }
}
