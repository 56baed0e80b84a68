/*
 * Computes aggregate monitor values over a tree of monitor identifiers, using the last values held
 * in the shared MonitorCache. CalculateValue returns a plain sum for a composite identifier, or
 * the cached value of a single one. The two list methods clear the shared result list, then walk
 * the tree with GetSum. GetSum either sums light levels or first turns each leaf's level into
 * power. For every node whose sum differs from its cached value it collects a new MonitorValue and
 * writes it back into the cache. The result list is a field reused across calls, so a list already
 * returned is emptied by the next calculation on the same instance.
 */
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator;

namespace Belridor.Gulliver.RuntimeServer
{
    class AggregationCalculator : IMonitorValueCalculateStrategy
    {
        /// <summary>
        /// GetSum adds a node only after visiting its children, so child entries appear before
        /// their parents.
        /// </summary>
        List<MonitorValue> calculatedValues = new List<MonitorValue>();

        #region IMonitorValueCalculateStrategy Members
        /// <summary>
        /// This method calculates the total of the current values for MonitorId.
        /// CompositeMonitorIdentifier case:
        ///     Total value = sum of the values of the child monitor identifiers.
        /// Other case:
        ///     Total value = last updated value of the monitor identifier, if any.
        /// </summary>
        /// <param name="monitorId"></param>
        /// <returns></returns>
        public object CalculateValue(MonitorIdentifier monitorId)
        {
            // Recurses into children, so nested composites flatten into one total; a non-composite
            // with no cached value adds 0. Example: children cached at 40 and 25 plus one uncached
            // child give 65.
            uint value = 0;
            if (monitorId is CompositeMonitorIdentifier)
            {
                foreach (MonitorIdentifier childMonitorId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
                {
                    value += System.Convert.ToUInt32(CalculateValue(childMonitorId));
                }
            }
            else
            {
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null)
                {
                    value += System.Convert.ToUInt32(Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue);                    
                }
            }

            return value;
        }

        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            this.InitializeBeforeCalculate();
            this.GetSum(monitorId, false);

            return this.calculatedValues;
        }

        public List<MonitorValue> CalculateChildCompositeMonitorValuesUsingPowerFunction(MonitorIdentifier monitorId)
        {
            this.InitializeBeforeCalculate();
            // Same walk as the method above, but each leaf's level is converted to power before
            // summing.
            this.GetSum(monitorId, true);

            return this.calculatedValues;
        }

        #endregion

        #region Private Method

        private void InitializeBeforeCalculate()
        {
            this.calculatedValues.Clear();
        }

        /// <summary>
        /// This function traverse down all the child composite monitor-ids. And return the light level
        /// (or the power) for each leaf monitor-id. Sum the all the child node. Creates the monitor value for the current node.
        /// </summary>
        /// <param name="monitorId"></param>
        /// <returns>null, if all nodes does not have current value.</returns>
        private uint? GetSum(MonitorIdentifier monitorId, bool doPowerCalculation)
        {
            if (monitorId is LeafMonitorIdentifier)
            {
                // A leaf with no cached value returns null and so adds nothing to its parent;
                // leaves never add entries to calculatedValues.
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null && Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null)
                {
                    uint lightLevel = System.Convert.ToUInt32(((LightLevelInfo)Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue).Level);
                    // If this is a power calculation, we need to calc the power for a leaf based on it's physical load type
                    // and dimming level.  Otherwise, just return the light level.
                    if (!doPowerCalculation)
                    {
                        // In light-level mode only a level from 0 to 100 counts; anything above
                        // returns null, as if the leaf had no value.
                        if (lightLevel >= 0 && lightLevel <= 100)
                        {
                            return lightLevel;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return System.Convert.ToUInt32( SwitchLegControllerPowerCalculator.CalculatePowerForSwitchLegController(monitorId.ObjectId, System.Convert.ToUInt32(lightLevel)));
                    }
                }
                return null;
            }
            else
            {
                // Handle the special case where we are asking the FDP for the wildcard level of a keypad device
                if (((WildcardMonitorIdentifier)monitorId).ObjectType == Infrastructure.DomainObjectFramework.ObjectType.DEVICE_KEYPAD
                    || (int)((WildcardMonitorIdentifier)monitorId).ObjectType == 159)
                {
                    // For keypad objects and the other type tested above, a composite
                    // CURRENT_PERCENT_POWER request returns the power at level 100 for the node's
                    // own ObjectId; children are not visited and nothing is recorded.
                    if (monitorId is CompositeMonitorIdentifier && ((WildcardMonitorIdentifier)monitorId).PropertyNumber == PropertyNumber.CURRENT_PERCENT_POWER)
                    {
                        uint maxPower = System.Convert.ToUInt32( SwitchLegControllerPowerCalculator.CalculatePowerForSwitchLegController(monitorId.ObjectId, 100) );
                        return maxPower;
                    }
                }
                
                if (((WildcardMonitorIdentifier)monitorId).ObjectType == Infrastructure.DomainObjectFramework.ObjectType.TABLEAU)
                {
                    // A tableau composite asking for CURRENT_PERCENT_POWER returns its own cached
                    // value without summing children; with no cached value it falls through to the
                    // normal sum.
                    if (monitorId is CompositeMonitorIdentifier && ((WildcardMonitorIdentifier)monitorId).PropertyNumber == PropertyNumber.CURRENT_PERCENT_POWER)
                    {
                        if(Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null && Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null )
                        {
                            object tableauValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue;
                            if (tableauValue is LightLevelInfo)
                            {
                                tableauValue = ((LightLevelInfo)tableauValue).Level;
                            }
                            return System.Convert.ToUInt32(tableauValue);
                        }
                    }
                }
            }
           
            // Null means no child had a value, which is distinct from 0. Example: children
            // returning 30, null and 20 give 50, and all null gives null.
            uint? sum = null;
            
            foreach (MonitorIdentifier childMonitorId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                uint? currentChildValue = this.GetSum(childMonitorId, doPowerCalculation);

                if(currentChildValue != null)
                {
                    if (sum != null)
                    {
                        sum = sum + currentChildValue.Value;
                    }
                    else
                    {
                        sum = currentChildValue;
                    }                    
                }                
            }

            MonitorValue lastUpdatedValueOfCurrentMonitorId = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);

            int? currentserverValue = null;

            // The node's cached value is read as a LightLevelInfo level or as the raw value, and
            // stays null when nothing is cached.
            if (lastUpdatedValueOfCurrentMonitorId != null && lastUpdatedValueOfCurrentMonitorId.ParameterValue != null)
            {
                object subObjectToCast;

                if (lastUpdatedValueOfCurrentMonitorId.ParameterValue is LightLevelInfo)
                {
                    // if the parameter value of the last updated monitor value is a light level
                    subObjectToCast = ((LightLevelInfo)lastUpdatedValueOfCurrentMonitorId.ParameterValue).Level;
                }
                else
                {
                    // otherwise use the parameter value directly
                    subObjectToCast = lastUpdatedValueOfCurrentMonitorId.ParameterValue;
                }

                currentserverValue = System.Convert.ToInt32(subObjectToCast);
            }

            // A new value is recorded only when the sum differs from the cached one. Example:
            // cached 70 with children summing to 65 records 65, tagged AGGREGRATION, in both the
            // result list and MonitorCache; a sum of 70 records nothing.
            if (sum != null && currentserverValue != sum)
            {
                //if current node state has changed from the last one.

                MonitorValue currentMonitorValue = new MonitorValue(monitorId, new LightLevelInfo((ushort)sum.Value, OriginatorFeature.AGGREGRATION));
                this.calculatedValues.Add(currentMonitorValue);

                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(currentMonitorValue);                
            }

            // Returned even when unchanged, so each parent sums every child's current total, not
            // only the children that changed.
            return sum;
        }
        #endregion
    }
}
