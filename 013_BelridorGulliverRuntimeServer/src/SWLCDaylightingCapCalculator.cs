/*
 * Works out daylighting cap values for composite monitors by summing the cached levels of their
 * leaf descendants, recursing depth-first through the identifier tree. Leaf values come only from
 * MonitorCache. Each composite whose sum differs from its cached value gets a new MonitorValue,
 * which is written back to the cache and collected into the list returned to the caller. The list
 * is a field on the instance, cleared at the start of every calculation.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.RuntimeServer
{
    // This class calculates the value of a SWLCDaylightingCap given the MonitorIdentifier.
    class SWLCDaylightingCapCalculator : IMonitorValueCalculateStrategy
    {
        /*stores the child composite monitor value calculated*/
        List<MonitorValue> calculatedValues = new List<MonitorValue>();

        /// <summary>
        /// Supplies the localized message for the exception CalculateValue always throws.
        /// </summary>
        IBelridorI18NReaderInstance stringManager =
            BelridorI18NReader.GetReader().GetInstance();

        #region IMonitorValueCalculateStrategy Members

        /// <summary>
        /// Only the composite path is supported; any call to this method throws.
        /// </summary>
        public object CalculateValue(MonitorIdentifier monitorId)
        {
            throw new Exception(this.stringManager.GetExceptionString(I18NStringKey.InvalidMethodRuntimePropertyFramework, "SWLCDaylightingCap", "CalculateValue"));
        }

        /// <summary>
        /// The returned list is this instance's own field, so its contents are cleared and refilled
        /// by the next call.
        /// </summary>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetSum(monitorId);
            return this.calculatedValues;
        }
        #endregion

        #region Private methods

        private void InitializeBeforeCalculate()
        {
            this.calculatedValues.Clear();
        }

        /// <summary>
        /// Returns the leaf level, or the sum of child levels for a composite, or null when nothing
        /// usable is found. A non-leaf identifier is cast to CompositeMonitorIdentifier, so any
        /// other kind throws InvalidCastException.
        /// </summary>
        private uint? GetSum(MonitorIdentifier monitorId)
        {
            if (monitorId is LeafMonitorIdentifier)
            {
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null && Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null)
                {
                    // Convert.ToUInt16 throws OverflowException if the cached value lies outside 0
                    // to 65535.
                    uint leafDimmingLevel = Convert.ToUInt16(Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue);
                    // The lower bound always holds for a uint, so only values above 100 are
                    // discarded as null.
                    if (leafDimmingLevel >= 0 && leafDimmingLevel <= 100)
                        return leafDimmingLevel;
                    else
                        return null;
                }
                else
                    return null;
            }

            // Stays null when every child is null or there are no children, so such a composite is
            // neither updated nor counted by its parent.
            uint? sumOfChildLevels = null;

            // Null children are skipped, so children at 40, null and 30 add up to 70.
            foreach (var childMonitorId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                uint? childLevel = GetSum(childMonitorId);
                if (childLevel != null)
                {
                    if (sumOfChildLevels != null)
                        sumOfChildLevels += childLevel.Value;
                    else
                        sumOfChildLevels = childLevel;
                }
            }

            // The composite's own cached value is compared so that only changed sums are reported.
            var currentValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            int? currentLevel =  null;
            if (currentValue != null && currentValue.ParameterValue != null)
                currentLevel = (int)System.Convert.ToUInt16(currentValue.ParameterValue);

            // With a sum of 70 and a cached 60, a value of 70 is recorded; with a cached 70
            // nothing is added. A missing cached value always counts as changed.
            if (sumOfChildLevels != null && currentLevel != (int?)sumOfChildLevels.Value)
            {
                MonitorValue monitorValue = new MonitorValue(monitorId, (ushort)sumOfChildLevels.Value);
                calculatedValues.Add(monitorValue);
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(monitorValue);

            }
            // The parent adds this sum whether or not this level changed.
            return sumOfChildLevels;
        }

        #endregion
    }
}
