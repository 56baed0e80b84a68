/*
 * Reports a composite HVAC monitor's call status by walking its child monitors, including nested
 * composites, and taking the value of the last child that gives one. Each composite whose status
 * is new or has changed gets a MonitorValue added to the shared results list and written to
 * MonitorCache. Because of this, nested composites are emitted before their parent.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.HVAC;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.RuntimeServer
{

    class HVACCallStatusCalculator:IMonitorValueCalculateStrategy
    {

        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetValue(monitorId as CompositeMonitorIdentifier);
            return calculatedValues;
        }

        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString((I18NStringKey)BelridorI18NErrorCode.MethodNotImplementedErrorMsg, new object[] { "HVACCallStatusCalculator", "CalculatedHVACCallStatus" }));
        }

        private void InitializeBeforeCalculate()
        {
            this.calculatedValues.Clear();
        }

        private object GetValue(CompositeMonitorIdentifier compositeMonitorId)
        {
            object callStatusValue = null;

            // Each child overwrites callStatusValue, so the last child in order wins. A nested
            // composite that gives null also clears a value taken from an earlier leaf.
            foreach (MonitorIdentifier childId in compositeMonitorId.ChildMonitorIdentifiers)
            {
                if (childId is LeafMonitorIdentifier)
                {
                    MonitorValue monitorValueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(childId);
                    if (monitorValueInCache != null && monitorValueInCache.ParameterValue != null)
                    {
                        // Cached readings are converted to an int and kept as HVACCallStatusEnum.
                        callStatusValue = (HVACCallStatusEnum)Convert.ToInt32(monitorValueInCache.ParameterValue);
                    }
                }
                else
                {
                    callStatusValue = GetValue(childId as CompositeMonitorIdentifier);
                }
            }

            MonitorValue compositeMonitorValueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(compositeMonitorId);
            object compositeMonitorValue=null;
            if (compositeMonitorValueInCache != null && compositeMonitorValueInCache.ParameterValue != null)
            {
                compositeMonitorValue = compositeMonitorValueInCache.ParameterValue;
            }

            // A null result never replaces the cached value. A change is emitted only when the
            // cache is empty or AreEqual reports a difference.
            if ((compositeMonitorValue == null && callStatusValue != null) || (compositeMonitorValue != null && callStatusValue != null && !AreEqual(compositeMonitorValue, callStatusValue)))
            {
                MonitorValue calcValue = new MonitorValue(compositeMonitorId, callStatusValue);
                this.calculatedValues.Add(calcValue);

                //This is just to ensure that the value goes inside the cache so that the subsequent logic downstream can pick the value from the cache
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(calcValue);
            }
            return callStatusValue;
        }

        private bool AreEqual(object valueInCache,object callStatusValue)
        {
            // Statuses are compared by their display string keys rather than by raw numbers, so
            // two values that share a key count as equal. Convert.ToByte throws OverflowException
            // for values above 255.
            I18NStringKey callStatusInCache = BelridorEnum.GetValueStringKey((HVACCallStatusEnum)Convert.ToByte(valueInCache));
            I18NStringKey newCallStatus = BelridorEnum.GetValueStringKey((HVACCallStatusEnum)Convert.ToByte(callStatusValue));
            return callStatusInCache == newCallStatus;
        }

        /// <summary>
        /// Shared across calls and returned by reference, so a list a caller already holds is
        /// emptied by the next call.
        /// </summary>
        private List<MonitorValue> calculatedValues = new List<MonitorValue>();
    }
}
