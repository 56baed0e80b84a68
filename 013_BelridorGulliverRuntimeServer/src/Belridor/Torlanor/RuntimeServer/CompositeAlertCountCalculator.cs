/*
 * Recursively totals active alert counts per alert type from leaf monitors up through a composite
 * monitor tree. Leaves read their last value from MonitorCache, and each composite sums its
 * children's counts. When a composite's sum is new or differs from its cached value, it is written
 * back to MonitorCache and added to the list returned to the caller. That list is an instance
 * field, cleared at the start of each calculation, so the caller receives the same list object
 * that the next call empties.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using I18N = Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;

using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Strategy class for calculating the alert count by traversing leaf count(s) for the monitor identifier
    /// </summary>
    class CompositeAlertCountCalculator : IMonitorValueCalculateStrategy
    {
        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        /// <summary>
        /// Used only to build the localized message for the unsupported CalculateValue.
        /// </summary>
        I18N.IBelridorI18NReaderInstance stringManager = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Calculates the active alert counts of all child monitor identifiers passed.
        /// It also returns Monitor Identifier and the corresponding calculated value pair object
        /// </summary>      
        /// <param name="monitorId">Monitor identifier for which active alert counts has to be calculated</param>
        /// <returns>List of Monitor Identifier and the corresponding calculated value pair object</returns>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            // The root and every composite below it are visited, but only those whose totals
            // changed appear in the returned list.
            InitializeBeforeCalculate();
            GetValue(monitorId);
            return calculatedValues;
        }

        #region Unimplemented Methods
        /// <summary>
        /// Not supported; always throws.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public object CalculateValue(MonitorIdentifier id)
        {
            // The message is the localized not-implemented text, filled with the class and method
            // names.
            throw new Exception(stringManager.GetExceptionString(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.NotImplementedSpecificFunctionInfo, "AlertCountCalculator", "CalculateValue"));
        }
        #endregion
        
        #region private functions
        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }

        /// <summary>
        /// Returns the alert count for a given monitor identifier
        /// </summary>
        /// <param name="monitorId"></param>
        private ActiveAlertCounts GetValue(MonitorIdentifier monitorId)
        {
            
            // Leaves end the recursion: their cached value is returned as ActiveAlertCounts, or
            // null when nothing is cached or it is another type.
            MonitorValue leftValue;
            if (monitorId is LeafMonitorIdentifierWithGatewayData)
            {
                leftValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
                if (leftValue != null && leftValue.ParameterValue != null)
                {
                    return leftValue.ParameterValue as ActiveAlertCounts;
                }
                return null;
            }

            Dictionary<AlertTypes, int> filteredCalculatedValues = new Dictionary<AlertTypes,int>();
            // Any identifier that is not this leaf type is cast to CompositeMonitorIdentifier.
            // Children's counts are summed by alert type, and pairs with no count are skipped;
            // children with {A:2, B:1} and {A:3} give {A:5, B:1}.
            foreach (MonitorIdentifier ChildMonitorValueGroup in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                ActiveAlertCounts alertCounts = GetValue(ChildMonitorValueGroup);
                if (alertCounts != null && alertCounts.AlertCountPairs != null)
                {
                    foreach (var alertCountPair in alertCounts.AlertCountPairs)
                    {
                        if (alertCountPair.AlertCount.HasValue)
                        {
                            if (filteredCalculatedValues.ContainsKey((AlertTypes)alertCountPair.AlertType))
                            {
                                filteredCalculatedValues[(AlertTypes)alertCountPair.AlertType] += alertCountPair.AlertCount.Value;
                            }
                            else
                            {
                                filteredCalculatedValues.Add((AlertTypes)alertCountPair.AlertType, alertCountPair.AlertCount.Value);
                            }
                        }
                    }
                }
            }

            ActiveAlertCounts finalValue = null;
            // With no counted pairs from any child, finalValue stays null and null is returned to
            // the parent; a previously cached non-zero value is reset to zero below.
            if (filteredCalculatedValues.Keys.Count > 0)
            {
                int outerTotal = 0;
                List<AlertCountPair> finalAlertCountList = new List<AlertCountPair>();
                foreach (var kv in filteredCalculatedValues)
                {
                    AlertCountPair alertCountPair = new AlertCountPair(kv.Key, kv.Value);
                    finalAlertCountList.Add(alertCountPair);
                    // The overall total is the sum across types, 6 in the example above.
                    outerTotal += kv.Value;
                }

                finalValue = new ActiveAlertCounts(finalAlertCountList, outerTotal);
            }

            leftValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);          

            // The cache is updated when it holds nothing and a value was computed, or when the
            // computed value differs. An unchanged value is returned to the parent but not
            // reported again.
            if (((leftValue == null || leftValue.ParameterValue == null) && finalValue != null) ||
                (finalValue != null && leftValue != null && !AreEqual((ActiveAlertCounts)leftValue.ParameterValue, finalValue)))
            {
                MonitorValue value = new MonitorValue(monitorId, finalValue);
                calculatedValues.Add(value);

                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(value);
            }
            else if (leftValue != null && leftValue.ParameterValue != null &&
                ((ActiveAlertCounts)leftValue.ParameterValue).AlertCountPairs != null &&
                ((ActiveAlertCounts)leftValue.ParameterValue).AlertCountPairs.Count() > 0)
            {
                MonitorValue value = new MonitorValue(monitorId, new ActiveAlertCounts(new List<AlertCountPair>(), 0));
                calculatedValues.Add(value);

                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(value);
            }

            return finalValue;
        }

        private bool AreEqual(ActiveAlertCounts valueInCache, ActiveAlertCounts finalValue)
        {
            // Pairs are compared position by position, so the same counts listed in a different
            // order count as a change.
            if (valueInCache.AlertCountPairs.Count() == finalValue.AlertCountPairs.Count())
            {
                for (int i = 0; i < valueInCache.AlertCountPairs.Count(); i++)
                {
                    if (!valueInCache.AlertCountPairs[i].Equals(finalValue.AlertCountPairs[i]))
                    {
                        return false;
                    }
                }

                return true;
            }
            return false;
        }
        #endregion
    }
}
