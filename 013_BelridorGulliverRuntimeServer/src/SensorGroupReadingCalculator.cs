/*
 * Sums readings over a tree of monitor identifiers: leaves are read from MonitorCache and each
 * composite node adds up its children. Only composite sums that differ from the cached value are
 * written back to the cache and returned. The recursion is post-order, so children come before
 * their parent in the result.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.RuntimeServer
{
    public class SensorGroupReadingCalculator : IMonitorValueCalculateStrategy
    {
        /// <summary>
        /// Reused on every call: the caller gets this same list object, so an earlier result is
        /// cleared and refilled by the next call.
        /// </summary>
        private List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #region IMonitorValue Members

        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetValue(monitorId);
            return calculatedValues;
        }

        #endregion

        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }
      
        private ushort? GetValue(MonitorIdentifier monitorId)
        {
            if (monitorId is LeafMonitorIdentifier)
            {
                MonitorValue leafMonitorValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
                if (leafMonitorValue != null && leafMonitorValue.ParameterValue != null)
                {
                    return Convert.ToUInt16(MonitorCache.Instance.GetLastUpdatedValue(monitorId).ParameterValue);
                }

                return null;
            }

            ushort? groupValue = null;
            foreach (MonitorIdentifier childMonitorId in (monitorId as CompositeMonitorIdentifier).ChildMonitorIdentifiers)
            {
                ushort? childValue = GetValue(childMonitorId);
                if (childValue.HasValue)
                {
                    // Children reporting 65535 or 65534 are left out of the sum but do not null
                    // the group; e.g. children 10, 65535 and 5 give 15, and a group whose children
                    // are all such values stays null.
                    if (childValue.Value != 65535 && childValue.Value != 65534)
                    {
                        if (!groupValue.HasValue)
                        {
                            groupValue = childValue;
                        }
                        else
                        {
                            groupValue = (ushort)(groupValue.Value + childValue.Value);
                        }
                   }
                }
                else
                {
                    // One child without a value makes the whole group null and ends the loop, so
                    // later children are not visited and their composites are not recalculated.
                    groupValue = null;
                    break;
                }
            }

            MonitorValue lastMonitorValue = MonitorCache.Instance.GetLastUpdatedValue(monitorId);
            // Reads as (no cached value and a non-null sum) or (a cached value that differs).
            // E.g. cached 15 and new 15 records nothing, cached 15 and new null records null.
            if ((lastMonitorValue == null || lastMonitorValue.ParameterValue == null)
                && groupValue.HasValue || (lastMonitorValue != null && lastMonitorValue.ParameterValue != null
                && Convert.ToUInt16(lastMonitorValue.ParameterValue) != groupValue))
            {
                MonitorValue currentMonitorValue = new MonitorValue(monitorId, groupValue);
                calculatedValues.Add(currentMonitorValue);

                MonitorCache.Instance.UpdateLastUpdatedValue(currentMonitorValue);
            }

            return groupValue;
        }

        #region IMonitorValueCalculateMethod Members

        public object CalculateValue(MonitorIdentifier id)
        {
            // Only the composite calculation is supported; this method always throws a localized
            // unsupported-operation message.
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.UnsupportedOperation, new object[] { "SensorGroupReadingCalculator", "CalculateValue" }));
        }

        #endregion
    }


}
