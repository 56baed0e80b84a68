/*
 * Computes power per unit of floor area for a tree of area monitors. A light-level monitor id is
 * converted to switch-leg power from its cached light level. An area sums the power of its other
 * children and divides by the unit number read from its AREA_UNIT_NUMBER child. It publishes that
 * quotient to MonitorCache and the result list when it changed. GetValue passes the undivided
 * power total upward, so each area's figure is computed from raw power rather than from its
 * children's per-unit figures.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.RuntimeServer.SwitchLegControllerPowerLevelCalculator;

namespace Belridor.Gulliver.RuntimeServer
{
    class PowerUsageBySquareFeetCalculator : IMonitorValueCalculateStrategy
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

        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();

            GetValue(monitorId);

            return calculatedValues;
        }
        /// <summary>
        /// Returns the power of this id (one switch leg, or the undivided total of an area), or
        /// null when nothing under it has a cached value.
        /// </summary>
        private uint? GetValue(MonitorIdentifier monitorId)
        {
            // A light-level id is a leaf. Its power is returned directly and, unlike an area's, is
            // never written to calculatedValues or the cache.
            if ((monitorId as WildcardMonitorIdentifier).PropertyNumber == (int)RuntimePropertyNumberEnum.LIGHT_LEVEL)
            {
                if (MonitorCache.Instance.GetLastUpdatedValue(monitorId) != null 
                    && MonitorCache.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null)
                {
	                uint lightLevel = System.Convert.ToUInt32(((LightLevelInfo)MonitorCache.Instance.GetLastUpdatedValue(
                        monitorId).ParameterValue).Level);
                    return System.Convert.ToUInt32(
                        SwitchLegControllerPowerCalculator.CalculatePowerForSwitchLegController(
                                monitorId.ObjectId, System.Convert.ToUInt32(lightLevel)));
                }
                return null;
            }

            uint? totalArea = null;
            uint? unitNumber = null;
            foreach (MonitorIdentifier child in
                (monitorId as CompositeMonitorIdentifier).ChildMonitorIdentifiers)
            {
                // The unit-number child supplies the divisor and is kept out of the power sum. If
                // an area has several, the last one with a cached value is used.
                if ((child as WildcardMonitorIdentifier).PropertyNumber
                    == (int)RuntimePropertyNumberEnum.AREA_UNIT_NUMBER)
                {
                    MonitorValue monitorValue = MonitorCache.Instance.GetLastUpdatedValue(
                        child as LeafMonitorIdentifier);
                    if (monitorValue != null && monitorValue.ParameterValue != null)
                    {
                        unitNumber = Convert.ToUInt32(monitorValue.ParameterValue);
                    }
                    continue;
                }
                uint? childValue = this.GetValue(child);
                if (childValue != null)
                {
                    if (totalArea != null)
                    {
                        totalArea = totalArea + childValue;
                    }
                    else
                    {
                        totalArea = childValue;
                    }
                }
            }

            uint? value = null;
            // Integer division: 1250 over 100 units gives 12. A missing or zero unit number, or no
            // power at all, leaves the value null.
            if (unitNumber != null && totalArea != null && unitNumber != 0)
            {
                value = totalArea / unitNumber;
            }

            MonitorValue upValue
                = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
            ulong? temp = null;
            if (upValue != null && upValue.ParameterValue != null)
            {
                temp = (ulong?)Convert.ToUInt32(upValue.ParameterValue);
            }
            // Any difference is published, including a value that became null or a first value
            // with nothing cached. Equal values, null to null included, are skipped.
            if ((ulong?)value != temp)
            {
                MonitorValue monitorValue = new MonitorValue(monitorId, value);
                this.calculatedValues.Add(monitorValue);
                MonitorCache.Instance.UpdateLastUpdatedValue(monitorValue);
            }
            // Returns totalArea rather than value. A parent whose child areas have powers 1250 and
            // 750 therefore sums 2000 before dividing by its own unit number.
            return totalArea;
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
