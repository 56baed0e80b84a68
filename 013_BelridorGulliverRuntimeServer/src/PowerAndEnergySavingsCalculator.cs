/*
 * Rolls power and energy-savings figures up a tree of monitor ids, using values held in
 * MonitorCache. CalculateChildCompositeMonitorValues clears the result list and calls the
 * composite GetValue. That method takes each child's value from one of three overloads and
 * combines the non-null ones according to the composite's property number. Every composite whose
 * result changed is written back to the cache and added to the list, which is the same instance on
 * each call and is emptied on the next.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.RuntimeServer
{
    class PowerAndEnergySavingsCalculator : IMonitorValueCalculateStrategy
    {
        #region fields
        private List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        #endregion fields

        #region IMonitorValueCalculateStrategy Members

        public object CalculateValue(MonitorIdentifier id)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// monitorId must be a CompositeMonitorIdentifier. The top-level result is discarded; only
        /// the changed values collected along the way are returned.
        /// </summary>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            this.InitializeBeforeCalculate();
            this.GetValue(monitorId as CompositeMonitorIdentifier);
            return calculatedValues;
        }

        /// <summary>
        /// Combines child values in child order: the first non-null child becomes the value and
        /// later ones are added to it.
        /// </summary>
        private object GetValue(CompositeMonitorIdentifier monitorId)
        {
            object value = null;
            foreach (MonitorIdentifier id in monitorId.ChildMonitorIdentifiers)
            {
                object child = null;
                // Gateway-data leaves are tested before plain leaves and pass their whole cached
                // value up. Plain leaves hand over one property, and anything else recurses as a
                // composite.
                if (id is LeafMonitorIdentifierWithGatewayData)
                {
                    child = GetValue(id as LeafMonitorIdentifierWithGatewayData);
                }
                else if (id is LeafMonitorIdentifier)
                {
                    // The composite's own property number selects which field of the leaf's
                    // PowerAndEnergySavingsData is read.
                    child = GetValue(id as LeafMonitorIdentifier, 
                        (RuntimePropertyNumberEnum)(monitorId as WildcardMonitorIdentifier).PropertyNumber);
                }
                else
                {
                    child = GetValue(id as CompositeMonitorIdentifier);
                }
                if (child != null)
                {
                    if (value != null)
                    {
                        RuntimePropertyNumberEnum propertyNumber =
                            (RuntimePropertyNumberEnum)(monitorId as WildcardMonitorIdentifier).PropertyNumber;
                        // For the four numeric properties, children 10, null and 5 give 15. For
                        // EnergySavingsByStrategy the maps are joined with the map's +
                        // operator. For any other property number the first non-null child stands.
                        switch (propertyNumber)
                        {
                            case RuntimePropertyNumberEnum.MaxPower:
                            case RuntimePropertyNumberEnum.AreaPower:
                            case RuntimePropertyNumberEnum.MaxDimmableLoad:
                            case RuntimePropertyNumberEnum.HVACPower:
                                value = Convert.ToUInt32(value) + Convert.ToUInt32(child);
                                break;
                            case RuntimePropertyNumberEnum.EnergySavingsByStrategy:
                                value = (EnergySavingsByStrategyMap)value 
                                    + (EnergySavingsByStrategyMap)child;
                                break;
                        }
                    }
                    else
                    {
                        value = child;
                    }
                }
            }
            MonitorValue upValue = MonitorCache.Instance.GetLastUpdatedValue(
                monitorId);
            object parameterValue = null;
            if (upValue != null && upValue.ParameterValue != null)
            {
                parameterValue = upValue.ParameterValue;
            }
            // Only a non-null result is published: when nothing was cached, or when Equals finds
            // it differs from the cached value. A result that becomes null leaves the cached value
            // in place.
            if ((parameterValue == null && value != null)
                || (parameterValue != null && value != null
                && !parameterValue.Equals(value)))
            {
                MonitorValue monitorValue = new MonitorValue(monitorId, value);
                this.calculatedValues.Add(monitorValue);
                MonitorCache.Instance.UpdateLastUpdatedValue(monitorValue);
            }
            return value;
        }

        /// <summary>
        /// Reads the requested property out of the leaf's cached PowerAndEnergySavingsData, or
        /// returns null when nothing is cached.
        /// </summary>
        private object GetValue(
            LeafMonitorIdentifier monitorId, RuntimePropertyNumberEnum propertyNumber)
        {
            MonitorValue lastValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
            if (lastValue != null && lastValue.ParameterValue != null)
            {
                return (lastValue.ParameterValue as PowerAndEnergySavingsData).GetValue(
                    propertyNumber);
            }
           
            return null;
        }
     
        /// <summary>
        /// Returns the cached value itself, or null when nothing is cached.
        /// </summary>
        private object GetValue(LeafMonitorIdentifierWithGatewayData monitorId)
        {
            MonitorValue lastValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
            if (lastValue != null && lastValue.ParameterValue != null)
            {
                return lastValue.ParameterValue;
            }
            return null;
        }
        #endregion IMonitorValueCalculateStrategy Members

        #region private Methods
        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }
        #endregion private Methods
    }
}
