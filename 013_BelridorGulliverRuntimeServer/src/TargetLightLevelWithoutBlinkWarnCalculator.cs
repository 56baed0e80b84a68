/*
 * Pushes a leaf's cached LightLevelInfo up a chain of composite monitors, where each composite
 * takes the value of its first child. Leaf values come from MonitorCache and are dropped when the
 * level is null or 65284. Every composite whose cached value differs from its child's gets the
 * child's value written to the cache and added to the returned list. The list is an instance
 * field, cleared before each calculation.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.RuntimeServer
{
    // This class calculates the value of TargetLightLevelWithoutBlinkWarn given the monitorIdentifier.
    class TargetLightLevelWithoutBlinkWarnCalculator : IMonitorValueCalculateStrategy
    {
        /*stores the calculated values*/
        List<MonitorValue> calculatedValues = new List<MonitorValue>();

        #region IMonitorValueCalculateStrategy Members

        /// <summary>
        /// Only the composite path is supported; this always throws NotSupportedException.
        /// </summary>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new NotSupportedException();
        }

        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            // The identifier is cast up front, so passing a leaf throws InvalidCastException.
            GetValue((CompositeMonitorIdentifier)monitorId);
            return this.calculatedValues;
        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Returns the LightLevelInfo that applies to this identifier, or null when the leaf has no
        /// usable value. The same object is passed unchanged up to every composite above it.
        /// </summary>
        private LightLevelInfo GetValue(MonitorIdentifier monitorId)
        {
            if (monitorId is LeafMonitorIdentifier)
            {
                MonitorValue monitorValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
                if (monitorValue != null && monitorValue.ParameterValue != null)
                {
                    var valueFromCache = (LightLevelInfo)Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue;
                    ushort? levelFromCache = valueFromCache.Level;
                    if (levelFromCache != null)
                    {
                        // A level of 65284 is treated the same as no value.
                        if (levelFromCache.Value != 65284)
                            return valueFromCache;
                        else
                            return null;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }

            /*leaf is a uml port and the shade level gadgets connected to a uml port share the uml port's value. Gadgets don't have their own values.
             * Thus, the value of any gadget must be the same as the value of 
             * the only child it has - either a uml port or another gadget*/
            LightLevelInfo childValue = GetValue(((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers[0]);
            // Only the first child is followed; any other children are not read.
            MonitorValue currentMonitorValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            LightLevelInfo currentValue = null;
            if (currentMonitorValue != null && currentMonitorValue.ParameterValue != null)
            {
                currentValue = (LightLevelInfo)currentMonitorValue.ParameterValue;
            }
            // A null child value never overwrites the cache, so an existing composite value stays
            // as it is. A changed value is detected with LightLevelInfo.Equals.
            if (((currentValue == null) && (childValue != null)) || ((currentValue != null) && (childValue != null) && (!currentValue.Equals(childValue))))
            {
                MonitorValue monitorValue = new MonitorValue(monitorId, childValue);
                this.calculatedValues.Add(monitorValue);
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(monitorValue);
            }
            // The child's value is returned even when this level was unchanged, so higher levels
            // still compare against it.
            return childValue;
        }
        /// <summary>
        /// Must run before each calculation because calculatedValues is reused across calls.
        /// </summary>
        private void InitializeBeforeCalculate()
        {
            this.calculatedValues.Clear();
        }
        #endregion
    }
}
