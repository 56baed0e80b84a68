/*
 * Reports a composite HVAC monitor's fault status, an HVACFaultStatusInfo that pairs a fault type
 * with a fault status. The value comes from the last child monitor, including nested composites,
 * that gives one. A composite's first value is stored only if its fault type matches the fault
 * property that composite watches. Later values are emitted only when the fault type is unchanged
 * and the status differs. Emitted values go into the shared results list and MonitorCache, with
 * nested composites before their parent.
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

    class HVACFaultStatusCalculator : IMonitorValueCalculateStrategy
    {

        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetValue(monitorId as CompositeMonitorIdentifier);
            return calculatedValues;
        }

        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(BelridorI18NReader.GetReader().GetInstance().GetExceptionString((I18NStringKey)BelridorI18NErrorCode.MethodNotImplementedErrorMsg, new object[] { "HVACFaultStatusCalculator", "CalculatedHVACFaultStatus" }));
        }

        private void InitializeBeforeCalculate()
        {
            this.calculatedValues.Clear();
        }

        private object GetValue(CompositeMonitorIdentifier compositeMonitorId)
        {
            object faultStatusValue = null;

            // Each child overwrites faultStatusValue, so the last child in order wins, and a
            // nested composite that gives null clears an earlier leaf's value.
            foreach (MonitorIdentifier childId in compositeMonitorId.ChildMonitorIdentifiers)
            {
                if (childId is LeafMonitorIdentifier)
                {
                    MonitorValue monitorValueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(childId);
                    if (monitorValueInCache != null && monitorValueInCache.ParameterValue != null)
                    {
                        // The cached object is passed on unchanged, and the checks below cast it
                        // to HVACFaultStatusInfo.
                        faultStatusValue = monitorValueInCache.ParameterValue;
                    }
                }
                else
                {
                    faultStatusValue = GetValue(childId as CompositeMonitorIdentifier);
                }
            }

            MonitorValue compositeMonitorValueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(compositeMonitorId);
            object compositeMonitorValue = null;
            if (compositeMonitorValueInCache != null && compositeMonitorValueInCache.ParameterValue != null)
            {
                compositeMonitorValue = compositeMonitorValueInCache.ParameterValue;
            }

            // A composite's first value is accepted only when ShouldProcess confirms its fault
            // type belongs to this composite's property. For example, a composite watching clogged
            // filters ignores a first compressor pressure fault.
            if ((compositeMonitorValue == null && faultStatusValue != null && ShouldProcess(compositeMonitorId, ((HVACFaultStatusInfo)faultStatusValue).FaultType))
                || (compositeMonitorValue != null && faultStatusValue != null && !AreEqual(compositeMonitorValue, faultStatusValue)))
            {
                MonitorValue calcValue = new MonitorValue(compositeMonitorId, faultStatusValue);
                this.calculatedValues.Add(calcValue);

                //This is just to ensure that the value goes inside the cache so that the subsequent logic downstream can pick the value from the cache
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(calcValue);
            }
            return faultStatusValue;
        }

        private bool ShouldProcess(CompositeMonitorIdentifier compositeMonitorId, HVACFaultTypeEnum currentFaultType)
        {
            bool shouldProcess = false;

            // Find the fault type of the wildcard monitor id
            switch ((uint)((WildcardMonitorIdentifier)compositeMonitorId).PropertyNumber)
            {
                case (uint)ConfigurationPropertyNumberEnum.HVACSystemNeedsServiceProp:
                    shouldProcess = currentFaultType == HVACFaultTypeEnum.SystemNeedsService;
                    break;
                case (uint)ConfigurationPropertyNumberEnum.HVACCloggedFilterHPProp:
                    shouldProcess = currentFaultType == HVACFaultTypeEnum.CloggedFilter;
                    break;
                case (uint)ConfigurationPropertyNumberEnum.HVACCompPressureProp:
                    shouldProcess = currentFaultType == HVACFaultTypeEnum.CompressorPressure;
                    break;
                case (uint)ConfigurationPropertyNumberEnum.HVACMotorThermalSwithProp:
                    shouldProcess = currentFaultType == HVACFaultTypeEnum.MotorThermalSwitch;
                    break;
                // Unlisted property numbers never accept a first value, so such composites never
                // take their first value from this calculator.
                default:
                    break;
            }

            return shouldProcess;
        }

        private bool AreEqual(object valueInCache, object faultStatusValue)
        {
            bool areEqual=true;
            HVACFaultStatusInfo valueInCacheInfo = (HVACFaultStatusInfo)valueInCache;
            HVACFaultStatusInfo faultStatusValueInfo=(HVACFaultStatusInfo)faultStatusValue;
            
            // If the fault type is same and fault status is different, then only raise status change
            if (valueInCacheInfo.FaultType == faultStatusValueInfo.FaultType && valueInCacheInfo.FaultStatus != faultStatusValueInfo.FaultStatus)
            {
                areEqual = false;
            }
            return areEqual;
        }

        /// <summary>
        /// Shared across calls and returned by reference, and cleared at the start of each call.
        /// </summary>
        private List<MonitorValue> calculatedValues = new List<MonitorValue>();
    }
}
