/*
 * Rolls a single signed-byte value up a tree of nested area identifiers, taking leaf values from
 * MonitorCache and combining children into each composite's value. Each composite value that
 * differs from what the cache last held is written back to the cache and collected into the
 * returned list, deepest composites first, because children are computed before their parent. Only
 * the composite calculation is supported; asking for a single value always throws.
 */
using System;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.RuntimeServer
{
    internal class NonLeafAreaLoadShedAmountCalculator : IMonitorValueCalculateStrategy
    {
        /// <summary>
        /// This one list is cleared and refilled on every call and returned directly, so a caller's
        /// list from an earlier call changes with the next call.
        /// </summary>
        private List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// The recursive walk's return value is ignored here; only the changed composite values
        /// collected on the way are returned.
        /// </summary>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();

            GetValue(monitorId);

            return calculatedValues;
        }

        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }

        /// <summary>
        /// A leaf returns its cached value converted to sbyte, or null when there's no cached
        /// value. A composite combines its children: the first non-null child sets the value, and a
        /// later child that differs or is null turns it into -2. For example, children 3 and 3 give
        /// 3, children 3 and 5 give -2, children 3 and null give -2, and all-null children give
        /// null.
        /// </summary>
        private sbyte? GetValue(MonitorIdentifier monitorId)
        {
            if (monitorId is LeafMonitorIdentifier)
            {
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null &&
                    Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null)
                {
                    return Convert.ToSByte(Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue);
                }
                else
                {
                    return null;
                }
            }

            sbyte? parentValue = null;

            // Recursion comes first, so nested composites are recalculated and cached before their
            // parent compares against the cache.
            foreach (MonitorIdentifier childMonitorId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                sbyte? childValue = GetValue(childMonitorId);
                if (childValue != null)
                {
                    if (parentValue != null)
                    {
                        if (parentValue.Value != childValue.Value)
                        {
                            parentValue = -2;
                        }
                    }
                    else
                    {
                        parentValue = childValue;
                    }
                }
                else if (parentValue != null)
                {
                    parentValue = -2;
                }
            }
            
            MonitorValue lastUpdatedValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            // A new value is recorded when the cache has no value and a value was computed, or
            // when the cached value converted to sbyte differs from the computed one. A value
            // equal to the cache adds nothing to the list.
            if ((((lastUpdatedValue == null) || (lastUpdatedValue.ParameterValue == null)) &&
              parentValue.HasValue) || ((lastUpdatedValue != null) && (lastUpdatedValue.ParameterValue != null) &&
                  Convert.ToSByte(lastUpdatedValue.ParameterValue) != parentValue))
            {
                MonitorValue parentMonitorValue = new MonitorValue(monitorId, parentValue);
                this.calculatedValues.Add(parentMonitorValue);
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(parentMonitorValue);
            }
            return parentValue;
        }

        /// <summary>
        /// Always throws, because this strategy computes values only through the child walk above.
        /// </summary>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(
                    stringManager.GetExceptionString(R.K9296, "NonLeafAreaLoadShedAmountCalculator", "CalculateValue"));
        }
    }
}
