/*
 * Computes remaining lamp hours for composite monitors from a rated-hours child and a run-time
 * child, walking the monitor tree recursively and reading leaf values from the shared monitor
 * cache. A composite is written to the cache and collected into a list when its result differs
 * from the cached value or has no usable cached value. CalculateChildCompositeMonitorValues clears
 * that list on each call and returns it.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.RuntimeServer
{
    internal class LampHoursRemainingCalculator : IMonitorValueCalculateStrategy
    {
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

        private int? GetValue(MonitorIdentifier monitorId)
        {
            if (monitorId is LeafMonitorIdentifier)
            {
                // A leaf gives its cached value as an int, or null when either the cache entry or
                // its parameter value is missing.
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null && Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null)
                {
                    return Convert.ToInt32(Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue);
                }
                return null;
            }

            int? runTimeValue = null;
            int? ratedValue = null;
            // Remaining Hours = Rated Hours - Run Time Hour
            foreach (MonitorIdentifier childMontorIdentifier in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                int? value = GetValue(childMontorIdentifier);
                // Each child fills one slot according to its IsRuntimeProperty flag; if several
                // children are of the same kind, the last one read wins, and a nested composite
                // supplies its own remaining hours.
                if (childMontorIdentifier.IsRuntimeProperty)
                {
                    // if its RunTimeHour, set the run time value
                    runTimeValue = value;
                }
                else
                {
					// if its Rated Hr, set the rated value
                    ratedValue = value;
                }
            }
			int? remainingHr = null;
            // Both values must be known, otherwise the result stays null; with rated 20000 and run
            // time 5000 the result is 15000, and with run time 25000 it is clamped to 0 rather
            // than going negative.
            if (runTimeValue.HasValue && ratedValue.HasValue)
            {
                if (runTimeValue.Value < ratedValue.Value)
                {
                    remainingHr = (ratedValue.Value - runTimeValue.Value);
                }
                else
                {
                    remainingHr = 0;
                }
            }

            MonitorValue lastUpdatedValue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            // A value is recorded when the cache holds nothing or a null for this composite, even
            // if remainingHr is null, or when both values are known and differ; a null result over
            // a cached number is not recorded, so the old number stays in the cache.
            if (lastUpdatedValue == null || lastUpdatedValue.ParameterValue == null || (lastUpdatedValue != null && remainingHr != null && Convert.ToInt32(lastUpdatedValue.ParameterValue) != (int)remainingHr))
            {
                MonitorValue monitorValue = new MonitorValue(monitorId, remainingHr);
                calculatedValues.Add(monitorValue);
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(monitorValue);
            }

            // The parent uses this as its run-time or rated value, depending on this composite's
            // IsRuntimeProperty flag.
            return remainingHr;
        }

        /// <summary>
        /// This Method throws Exception as it is not used.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKey.NotImplementedException, new object[] { "LampHoursRemainingCalculator", "CalculateValue" }));
        }

        private List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
    }
}
