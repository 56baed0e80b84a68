/*
 * Counts how many leaf monitors in a monitor tree report a failure, and records the totals of
 * composite monitors whose count changed since the last calculation.
 * CalculateChildCompositeMonitorValues clears the shared result list, walks the tree from the
 * given identifier and returns that same list, which the next call reuses and clears.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.RuntimeServer
{
    internal class LampFailureCalculator : IMonitorValueCalculateStrategy
    {
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetSum(monitorId);
            return calculatedValues;
        }

        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }

        //Get sum of status, counting the leaf monitors that report an error
        private int? GetSum(MonitorIdentifier monitorId)
        {
            // A leaf counts 1 when its cached value converts to 65532, 0 for any other cached
            // value, and null when the cache holds nothing for it, so leaves that have not
            // reported are left out of the total.
            if (monitorId is LeafMonitorIdentifier)
            {
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null)
                {
                    if (Convert.ToInt32(Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue) == 65532)
                    {
                        return 1;
                    }
                    return 0;
                }
                return null;
            }
            // Starts at null rather than 0, so a composite with no reporting children stays null;
            // for children giving 1, 0 and null, the sum is 1.
            int? sum = null;            
            foreach (MonitorIdentifier childMonitorId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                int? status = GetSum(childMonitorId);
                if (status != null)
                {
                    if (sum != null)
                        sum += (int)status;
                    else
                        sum = status;
                }
            }            
            MonitorValue lastUpdatedValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            // A composite is recorded and written back to the cache when its count differs from
            // the cached one, when only one of the two is known, or when the cached parameter
            // value is null; a cached 0 with a new sum of 1 adds a value, while an unchanged 1
            // adds nothing.
            if ((lastUpdatedValue == null && sum != null) || (lastUpdatedValue != null && (lastUpdatedValue.ParameterValue == null || sum == null || Convert.ToInt32(lastUpdatedValue.ParameterValue) != (int)sum)))
            {
                MonitorValue monitorValue = new MonitorValue(monitorId, sum);                
                calculatedValues.Add(monitorValue);
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(monitorValue);
            }

            // Returning the sum lets the parent add it, so a nested composite contributes its
            // whole count.
            return sum;
        }

        /// <summary>
        /// This Method throws Exception as it is not used.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.NotImplementedException, new object[] { "LampFailureCalculator", "CalculateValue" }));
        }

        /// <summary>
        /// Only composites are added here, never leaves, and always children before their parents.
        /// </summary>
        private List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
    }
}
