/*
 * Computes alert totals for a group of monitored items by walking the identifier tree depth-first.
 * Leaf counts are read from the monitor cache, and each group builds its map from its children's
 * results. A group is recorded and written back to the cache only when its map is non-null and
 * differs from the cached one. The changed groups are returned as a list, children before their
 * parents.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.AlertFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.RuntimeServer
{
    class AlertCountCalculator : IMonitorValueCalculateStrategy
    {
        /// <summary>
        /// Shared across calls: this same list instance is returned to callers and is emptied at
        /// the start of the next calculation.
        /// </summary>
        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetValue(monitorId);
            return calculatedValues;
        }

        /// <summary>
        /// Single-value calculation is unsupported and always throws, with a localized message
        /// naming this class and method.
        /// </summary>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.SPECIFIC_CANNOT_BE_CALLED_SERVER,
                                                                   new String[] { typeof(AlertCountCalculator).Name, "CalculateValue" }));
        }

        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }

        private AlertCountMap GetValue(MonitorIdentifier monitorId)
        {
            // Leaves are never recalculated or recorded; their cached parameter value is cast to
            // AlertCountMap, and null is returned when nothing is cached.
            if (monitorId is LeafMonitorIdentifier)
            {
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null && Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null)
                {
                    return (AlertCountMap)Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue;
                }
                return null;
            }

            // Stays null when no child yields a map, so a group with no valued descendants returns
            // null and is not recorded.
            AlertCountMap newValue = null;
            // Any non-leaf identifier must be a CompositeMonitorIdentifier, or this cast throws.
            foreach (MonitorIdentifier childMonitorId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                AlertCountMap subValue = GetValue(childMonitorId);

                if (subValue != null)
                {
                    if (newValue != null)
                    {
                        // Scope keys are walked, but only the alert type and count are passed to
                        // AddToMap.
                        foreach(AlertScopeType scopeType in subValue.Keys)
                        {
                            foreach(AlertTypes alertType in subValue[scopeType].Keys)
                            {
                                newValue.AddToMap(alertType, subValue[scopeType][alertType]);
                            }
                        }
                    }
                    else
                    {
                        newValue = new AlertCountMap();
                        foreach (AlertScopeType scopeType in subValue.Keys)
                        {
                            foreach (AlertTypes alertType in subValue[scopeType].Keys)
                            {
                                newValue.AddToMap(alertType, subValue[scopeType][alertType]);
                            }
                        }
                    }
                }
            }

            MonitorValue oldValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);

            // Records when a new map exists and either nothing usable is cached or the cached map
            // is not Equal to it; a null result leaves the cache untouched.
            if ((oldValue == null || oldValue.ParameterValue == null) && newValue != null || ((newValue != null && oldValue != null)
                    && !((AlertCountMap)oldValue.ParameterValue).Equals(newValue)))
            {
                MonitorValue monitorValue = new MonitorValue(monitorId, newValue);
                calculatedValues.Add(monitorValue);
                // The cache is updated right away, and because recursion is post-order, child
                // entries are added to the list before their parent's.
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(monitorValue);
            }
            return newValue;
        }
    }
}
