/*
 * Combines subsystem active-state lists up a tree of monitor identifiers. GetValue recurses: a
 * gateway leaf returns its cached list, and a composite concatenates its children's lists in child
 * order into a new list. Each composite level is compared with its own cache entry. When it is
 * first seen or has changed, it is appended to calculatedValues and written back, so nested
 * composites are reported before their parents. The shared list is cleared per call and returned
 * as is.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.RuntimeServer
{
    class CompositeVariableStatesCalculator : IMonitorValueCalculateStrategy
    {
        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetValue(monitorId);
            return calculatedValues;
        }

        public object CalculateValue(MonitorIdentifier id)
        {
            // Always throws; values come only from CalculateChildCompositeMonitorValues.
            throw new System.Exception(stringManager.GetExceptionString(I18NStringKey.MethodNotDefined, "VariableStatesCalculator", "CalculateValue"));
        }
        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }

        private List<SubsystemActiveState> GetValue(MonitorIdentifier monitorId)
        {
            if (monitorId is LeafMonitorIdentifierWithGatewayData)
            {
               MonitorValue valueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
                if (valueInCache != null && valueInCache.ParameterValue != null)
                {
                    // The as-cast yields null when the cached object is not a
                    // List<SubsystemActiveState>, so such a leaf counts as having no data.
                    return valueInCache.ParameterValue as List<SubsystemActiveState>;
                }
                return null;
            }
            List<SubsystemActiveState> answer = null;
            // Any identifier that is not a gateway leaf must be composite, or this cast throws.
            foreach (MonitorIdentifier childId in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
            {
                List<SubsystemActiveState> childSubsystemActiveState = GetValue(childId);
                if (childSubsystemActiveState != null)
                {
                    if (answer != null)
                    {
                        updateSubsystemActiveStates(answer, childSubsystemActiveState);
                    }
                    else
                    {
                        // A fresh list is built so that appending later children never alters a
                        // child's list held in the cache.
                        answer = new List<SubsystemActiveState>();
                        updateSubsystemActiveStates(answer, childSubsystemActiveState);
                    }
                }              
            }
           MonitorValue valueInCache1 = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            // Two cases report: no usable cache entry with a non-null answer, or a cached list
            // that AreEqual finds different. A null answer, meaning no child had data, is never
            // reported and leaves the cache as it is.
            if ((valueInCache1 == null || valueInCache1.ParameterValue == null) && answer != null)
            {
               MonitorValue mv = new MonitorValue(monitorId, answer);
                calculatedValues.Add(mv);
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(mv);
            }
            else if (answer != null && valueInCache1 != null && !AreEqual((List<SubsystemActiveState>)valueInCache1.ParameterValue, answer))
            {
               MonitorValue mv = new MonitorValue(monitorId, answer);
                calculatedValues.Add(mv);
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(mv);
            }
            return answer;
        }
        /// <summary>
        /// Appends every element of the second list to the first, keeping their order; the source
        /// list is left unchanged.
        /// </summary>
        public void updateSubsystemActiveStates(List<SubsystemActiveState> updatedActiveSates, List<SubsystemActiveState> subsystemActiveStates)
        {
            foreach (SubsystemActiveState subsystemActiveState in subsystemActiveStates)
            {
                updatedActiveSates.Add(subsystemActiveState);
            }
        }

        /// <summary>
        /// Equal only when both lists have the same length and hold the same object references in
        /// the same order. Merged lists reuse the elements of cached child lists, so children whose
        /// cached lists are unchanged produce identical references. Cached [a, b] against new [a,
        /// b] is equal, but [a, c], with c a new object, is a change.
        /// </summary>
        private bool AreEqual(List<SubsystemActiveState> valueInCache, List<SubsystemActiveState> finalValue)
        {
            if (valueInCache.Count() != finalValue.Count())
            {
                return false;
            }
            for (int ctr = 0; ctr < valueInCache.Count(); ctr++)
            {
                if ((object)valueInCache[ctr] != (object)finalValue[ctr])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
