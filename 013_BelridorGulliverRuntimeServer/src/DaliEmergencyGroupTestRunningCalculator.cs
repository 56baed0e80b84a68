/*
 * Decides whether any emergency-lighting test is running under a tree of monitor identifiers,
 * using three-valued logic where null means no data. Leaves with a cache entry defer to
 * IsDaliEmergencySwitchLegControllerRunningTest. Composites combine their children like an OR and
 * record changed results in calculatedValues and MonitorCache.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.RuntimeServer
{
    partial class DaliEmergencyGroupTestRunningCalculator : IMonitorValueCalculateStrategy
    {
        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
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

        private bool? GetValue(MonitorIdentifier monitorId)
        {
            // A leaf with no cache entry contributes null and is skipped by its parent.
            if (monitorId is LeafMonitorIdentifier)
            {
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null)
                {
                    return IsDaliEmergencySwitchLegControllerRunningTest(monitorId);
                }
                return null;
            }
            bool? anwer = null;
            bool? childIsOn;

            foreach (MonitorIdentifier childId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                childIsOn = GetValue(childId);
                if (childIsOn != null)
                {
                    // Non-null children replace null or false, and a true is kept once reached:
                    // children null, false, true give null, then false, then true. Children after
                    // a true are still visited, so their nested composites are recalculated in
                    // this pass.
                    if (anwer == null || (anwer != null && anwer == false))
                        anwer = childIsOn;
                }
            }
           MonitorValue valueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            // && binds tighter than ||. With a cached value, Convert.ToBoolean of it is compared
            // with the nullable answer, so a null answer against a cached value also counts as a
            // change and null is reported.
            if ((valueInCache == null || valueInCache.ParameterValue == null) && anwer != null ||
                (valueInCache != null && valueInCache.ParameterValue != null && Convert.ToBoolean(valueInCache.ParameterValue) != anwer))
            {
               MonitorValue mv = new MonitorValue(monitorId, anwer);
                calculatedValues.Add(mv);
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(mv);
            }
            return anwer;

        }

        public object CalculateValue(MonitorIdentifier id)
        {
            // Always throws; only CalculateChildCompositeMonitorValues yields values.
            throw new System.Exception(stringManager.GetExceptionString(I18NStringKey.MethodNotDefined, "AreaOnOffCalculator", "CalculateValue"));
        }

    }
}
