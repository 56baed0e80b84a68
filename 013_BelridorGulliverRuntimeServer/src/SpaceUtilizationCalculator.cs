/*
 * Computes averaged space utilization for composite monitor identifiers by walking their children
 * recursively, and publishes a value only when it differs from the one cached for that identifier.
 * Leaf children give their last cached value, and composite children are computed in turn.
 * SpaceUtilizationCalculator derives a child's utilization from occupancy status and occupancy
 * processing state and handles a disabled state (-1) apart. Its Vive root area subclass ignores
 * processing state, and the building calculator averages every non-negative value it gets and
 * publishes under an identifier built from the first child. Each calculator gathers published
 * values in a list it clears before every calculation and returns.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.Occupancy;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using ProcessorOccupancyStatus = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.OccupancyStatus;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Results live in an instance list, so every call on the same instance shares and clears it.
    /// </summary>
    class SpaceUtilizationCalculator:IMonitorValueCalculateStrategy
    {
        /// <summary>
        /// Clears the result list, runs the recursive walk only for its side effects (its returned
        /// object is dropped), and returns the same list instance, which the next call clears and
        /// refills.
        /// </summary>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            //Could avoid conversion back and forth, but wrapper function would need override.
            GetValue((CompositeMonitorIdentifier)monitorId);
            return CglCalculatedValues;
        }

        /// <summary>
        /// Only the composite path is supported; single-value calculation always throws.
        /// </summary>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sentinel utilization for a child whose occupancy processing is disabled; the comparisons
        /// below treat anything above it as a real percentage.
        /// </summary>
        private const int OCCUPANCY_DISABLED = -1;
        List<MonitorValue> CglCalculatedValues = new List<MonitorValue>();
        
        private object GetValue(MonitorIdentifier monitorId)
        {
            // Leaf identifiers end the recursion: the cached ParameterValue is returned as it is,
            // or null when nothing is cached.
            if (monitorId is LeafMonitorIdentifier)
            {
                //Not this direction, this should be a leaf monitor value calculator.
                //This will be a child here not parent.
                var monitorValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);

                if (monitorValue == null || monitorValue.ParameterValue == null)
                    return null;

                return monitorValue.ParameterValue;
            }

            // totalUtilizedValue stays null until a child yields a value, then holds either a
            // running sum of real percentages or the -1 sentinel when only disabled children have
            // been seen.
            float? totalUtilizedValue = null;
            byte? occupancyStatus = null;
            SpaceUtilizaionData spdvNew = new SpaceUtilizaionData(null, 0);
            ushort statisticalWeight = 0;

            // occupancyStatus and occupancyProcessingState are declared outside the loop, so a
            // value read from one child stays in effect for the children after it until it is
            // mapped to a utilization.
            byte? occupancyProcessingState = null;

            foreach (MonitorIdentifier childMonitorId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                float? childValue = null;

                #region childvalue is Occupancy monitor. Just get the value, can't calculate here
                // Every child must be a WildcardMonitorIdentifier or this cast throws
                // InvalidCastException. Utilization children supply childValue from their
                // SpaceUtilizaionData, which for a composite child is the average returned at the
                // end of this method.
                switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)childMonitorId).PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.OccupancyStatus:
                        var occupancyStatusObject = GetValue(childMonitorId);
                        if (occupancyStatusObject != null)
                            occupancyStatus = Convert.ToByte(occupancyStatusObject);

                        break;
                    case RuntimePropertyNumberEnum.SpaceUtilization:
                        var childSpaceUtilizaionData = GetValue(childMonitorId);
                        if (childSpaceUtilizaionData != null)
                        {
                            SpaceUtilizaionData spdv = (SpaceUtilizaionData)childSpaceUtilizaionData;
                            childValue = spdv.UtilizedSpace;
                        }
                        break;
                }

                #endregion

                // Processing-state children only update occupancyProcessingState and leave
                // childValue null.
                if (((WildcardMonitorIdentifier)childMonitorId).PropertyNumber == (ushort)RuntimePropertyNumberEnum.OccupancyProcessingState)
                {
                    var occupancyProcessingStateObject = GetValue(childMonitorId);
                    if (occupancyProcessingStateObject != null)
                        occupancyProcessingState = Convert.ToByte(occupancyProcessingStateObject);
                }


                // Any child that gave no utilization, status and processing-state children
                // included, takes the value mapped from the status and processing state collected
                // so far, which may be null. Once they map to a value, both are cleared so later
                // children do not reuse them.
                if(!childValue.HasValue)
                {
                    childValue = GetValue(occupancyStatus, occupancyProcessingState);
                    if (childValue.HasValue)
                    {
                        occupancyStatus = null;
                        occupancyProcessingState = null;
                    }
                }
                // Real percentages are summed and counted in statisticalWeight, and the first real
                // value replaces a -1 total. A -1 child is kept only while the total is still null
                // and never adds weight. Example: children yielding -1, 100, 0 give totals -1,
                // 100, 100 with weight 2.
                if (childValue.HasValue && childValue > OCCUPANCY_DISABLED)
                {
                    if (totalUtilizedValue.HasValue)
                    {
                        if (totalUtilizedValue > OCCUPANCY_DISABLED)
                        {
                            if (childValue != -1)
                                totalUtilizedValue = totalUtilizedValue + childValue;
                        }
                        else
                            totalUtilizedValue = childValue;
                    }
                    else
                        totalUtilizedValue = childValue;
                    statisticalWeight += 1;
                }
                else if (childValue < 0 && !totalUtilizedValue.HasValue)
                    totalUtilizedValue = childValue;
            }

            // A positive total is averaged over the weight, e.g. 100 / 2 = 50; a -1 total is
            // stored unchanged with weight 0, marking the area as disabled.
            if (totalUtilizedValue.HasValue)
            {
                if(totalUtilizedValue > OCCUPANCY_DISABLED)
                //Take average.
                    spdvNew.UtilizedSpace = totalUtilizedValue / statisticalWeight;
                else
                    spdvNew.UtilizedSpace = totalUtilizedValue;
                spdvNew.StatisticalWeight = statisticalWeight;
            }

            // Publishes only when a non-null utilization was computed and either nothing is cached
            // for this identifier or the cached value is not Equal to the new data; a null result
            // never replaces a cached one.
            var monitorValueLastStored = MonitorCache.Instance.GetLastUpdatedValue(monitorId);

            object lastStoredUtilizedspace = null;
            if (monitorValueLastStored != null && monitorValueLastStored.ParameterValue != null)
            {
                lastStoredUtilizedspace = monitorValueLastStored.ParameterValue;
            }

            if ((lastStoredUtilizedspace == null && spdvNew.UtilizedSpace != null) ||
                (lastStoredUtilizedspace != null && spdvNew.UtilizedSpace != null && !lastStoredUtilizedspace.Equals(spdvNew)))
            {
                // The cache is updated together with the result list, so an unchanged value is not
                // published again on the next calculation.
                MonitorValue monitorValue = new MonitorValue(monitorId, spdvNew);
                CglCalculatedValues.Add(monitorValue);
                MonitorCache.Instance.UpdateLastUpdatedValue(monitorValue);
            }

            // The returned data carries the average written to spdvNew and the weight.
            return new SpaceUtilizaionData(spdvNew.UtilizedSpace, statisticalWeight);
        }

        /// <summary>
        /// Gets the utilized space calculated for the given monitor identifier.
        /// </summary>
        /// <param name="mi"></param>
        /// <returns></returns>
        private float? GetUtilizedSpace(MonitorIdentifier mi)
        {
            return ((SpaceUtilizaionData)GetValue(mi)).UtilizedSpace;
        }
        /// <summary>
        /// Checks if occupancy is disabled or not. If not returns occupancy status of area.
        /// </summary>
        /// <param name="occupancyStatus"></param>
        /// <param name="occupancyProcessingState"></param>
        /// <returns></returns>
        public virtual float? GetValue(byte? occupancyStatus, byte? occupancyProcessingState)
        {
            float? result = null;
            if (occupancyProcessingState.HasValue)
            {
                switch ((OccupancyProcessingStateEnum)occupancyProcessingState)
                {
                    case OccupancyProcessingStateEnum.Disabled:
                        result = OCCUPANCY_DISABLED;
                       
                        break;
                    case OccupancyProcessingStateEnum.MasterLeader:
                        if (occupancyStatus.HasValue)
                        {
                            switch ((ProcessorOccupancyStatus)occupancyStatus)
                            {
                                case ProcessorOccupancyStatus.Unoccupied:
                                    result = 0;
                                    break;
                                case ProcessorOccupancyStatus.Occupied:
                                    result = 100;
                                    break;
                                default:
                                    break;
                            }

                        }
                        break;
                    default:
                        break;
                }
            }
            return result;
        }
        
        private void InitializeBeforeCalculate()
        {
            CglCalculatedValues.Clear();
        }
    }

    /// <summary>
    /// This calculates the average space utilization for collection of monitor values.
    /// </summary>
    public class SpaceUtilizationCalculatorForCompositeBuildings : IMonitorValueCalculateStrategy
    {
        /// <summary>
        /// Clears, walks and returns the same reused list, as the area calculator does.
        /// </summary>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            //Could avoid conversion back and forth, but wrapper function would need override.
            GetValue((CompositeMonitorIdentifier)monitorId);
            return CglCalculatedValues;
        }

        public object CalculateValue(MonitorIdentifier id)
        {
            throw new NotSupportedException();
        }


        List<MonitorValue> CglCalculatedValues = new List<MonitorValue>();


        private object GetValue(MonitorIdentifier monitorId)
        {
            if (monitorId is LeafMonitorIdentifier)
            {
                //Not this direction, this should be a leaf monitor value calculator.
                //This will be a child here not parent.
                var monitorValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);

                if (monitorValue == null || monitorValue.ParameterValue == null)
                    return null;

                return monitorValue.ParameterValue;
            }

            // Only non-negative child values are added to the total and count toward the
            // weight; the disabled marker -1 is skipped.
            float? totalUtilizedValue = null;
            byte? occupancyStatus = null;

            SpaceUtilizaionData spdvNew = new SpaceUtilizaionData(null, 0);
            ushort statisticalWeight = 0;

            foreach (MonitorIdentifier childMonitorId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                float? childValue = null;
                #region childvalue is Occupancy monitor. Just get the value, can't calculate here
                switch ((RuntimePropertyNumberEnum)((WildcardMonitorIdentifier)childMonitorId).PropertyNumber)
                {
                    case RuntimePropertyNumberEnum.OccupancyStatus:
                        var occupancyStatusObject = GetValue(childMonitorId);
                        if (occupancyStatusObject != null)
                            occupancyStatus = Convert.ToByte(occupancyStatusObject);

                        break;
                    case RuntimePropertyNumberEnum.SpaceUtilization:
                        var childSpaceUtilizaionData = GetValue(childMonitorId);
                        if (childSpaceUtilizaionData != null)
                        {
                            SpaceUtilizaionData spdv = (SpaceUtilizaionData)childSpaceUtilizaionData;
                            childValue = spdv.UtilizedSpace;
                        }
                        break;
                }

                #endregion

                // occupancyStatus persists across children, so a child without its own utilization
                // takes the value mapped from the status seen so far.
                if (childValue == null)
                    childValue = GetValue(occupancyStatus);
                if (childValue != null && childValue > -1)
                {
                    if (totalUtilizedValue != null)
                    {
                        totalUtilizedValue = totalUtilizedValue + childValue;
                    }
                    else
                        totalUtilizedValue = childValue;

                    statisticalWeight += 1;
                }
            }

            // Averages over the children that gave a value, e.g. 50 and 100 give 150 / 2 = 75.
            if (totalUtilizedValue != null)
            {
                //Take average.
                spdvNew.UtilizedSpace = totalUtilizedValue / statisticalWeight;
                spdvNew.StatisticalWeight = statisticalWeight;
            }

            var monitorValueLastStored = MonitorCache.Instance.GetLastUpdatedValue(monitorId);

            object lastStoredUtilizedspace = null;
            if (monitorValueLastStored != null && monitorValueLastStored.ParameterValue != null)
            {
                lastStoredUtilizedspace = monitorValueLastStored.ParameterValue;
            }

            // Same publish rule as the area calculator: a non-null result that is new or not Equal
            // to the cached value.
            if ((lastStoredUtilizedspace == null && spdvNew.UtilizedSpace != null) ||
                (lastStoredUtilizedspace != null && spdvNew.UtilizedSpace != null && !lastStoredUtilizedspace.Equals(spdvNew)))
            {
                // The published value gets a new leaf identifier. It takes its gateway group and
                // id from the first child, which must be a LeafMonitorIdentifierWithGatewayData,
                // and its object id, object type and property number from this composite. The cast
                // runs only when a value is published.
                LeafMonitorIdentifierWithGatewayData lmid = (LeafMonitorIdentifierWithGatewayData)((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers[0];
                MonitorValue monitorValue = new MonitorValue(new LeafMonitorIdentifierWithGatewayData(lmid.GatewayGroup, lmid.GatewayId, monitorId.ObjectId, ((WildcardMonitorIdentifier)monitorId).ObjectType, (GatewayRuntimePropertyNumberEnum)monitorId.WildcardMonitorIdentifier.PropertyNumber), spdvNew);
                CglCalculatedValues.Add(monitorValue);
                MonitorCache.Instance.UpdateLastUpdatedValue(monitorValue);
            }

            // Returns the average written to spdvNew and the weight, like the area calculator.
            return new SpaceUtilizaionData(spdvNew.UtilizedSpace, statisticalWeight);
        }



        /// <summary>
        /// Returns the utilization for the occupancy status of area.
        /// </summary>
        /// <param name="occupancyStatus"></param>
        /// <returns></returns>
        private float? GetValue(byte? occupancyStatus)
        {
            float? result = null;
            if (occupancyStatus.HasValue)
            {
                switch ((OccupancyStatus)occupancyStatus)
                {
                    case OccupancyStatus.Unoccupied:
                        result = 0;
                        break;
                    case OccupancyStatus.Occupied:
                        result = 100;
                        break;
                    default: break;
                }
            }

            return result;
        }

        private void InitializeBeforeCalculate()
        {
            CglCalculatedValues.Clear();
        }
    }


    /// <summary>
    /// Area calculator variant that changes only the status mapping; the walk, averaging and
    /// publishing come from the base class.
    /// </summary>
    class SpaceUtilizationCalculatorForViveRootArea : SpaceUtilizationCalculator
    {
        /// <summary>
        /// For Vive Root Area, irrespective of processing state, we need to show occupancy status.
        /// </summary>
        /// <param name="occupancyStatus"></param>
        /// <param name="occupancyProcessingState"></param>
        /// <returns></returns>
        public override float? GetValue(byte? occupancyStatus, byte? occupancyProcessingState)
        {
            float? result = null;
            if (occupancyStatus.HasValue)
            {
                switch ((ProcessorOccupancyStatus)occupancyStatus)
                {
                    case ProcessorOccupancyStatus.Unoccupied:
                        result = 0;
                        break;
                    case ProcessorOccupancyStatus.Occupied:
                        result = 100;
                        break;
                    default:
                        break;
                }
            }

            return result;
        }
    }

}
