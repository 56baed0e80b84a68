/*
 * Derives an emergency lighting circuit's fault status from the light level cached for a leaf
 * identifier. Leaves translate their cached level into a DaliEmergencySwitchLegStatusType. A
 * composite takes the status of its first child only, recursing through nested composites. Each
 * composite level whose status is new or differs from its cache entry is added to calculatedValues
 * and written to MonitorCache, children before parents.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.RuntimeServer
{
    class DALIEmmergencySwitchLegStatusCalculator : IMonitorValueCalculateStrategy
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

        private DaliEmergencySwitchLegStatusType GetValue(MonitorIdentifier monitorId)
        {
            if (monitorId is LeafMonitorIdentifier)
            {
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null)
                {
                   // The cache is read a second time for the same identifier. The cast gives null
                   // for a null ParameterValue and throws for an object that is not a
                   // LightLevelInfo.
                   LightLevelInfo lightLevel = (LightLevelInfo)Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue;
                    // A null light level is treated as 0, which falls to Normal; only the three
                    // listed levels map to failure statuses.
                    switch (lightLevel != null ? Convert.ToInt32(lightLevel.Level) : 0)
                    {
                        case 65287:
                            return DaliEmergencySwitchLegStatusType.Emergfailure_lampfailure;
                        case 65288:
                            return DaliEmergencySwitchLegStatusType.Emergfailure_batteryfailure;
                        case 65289:
                            return DaliEmergencySwitchLegStatusType.Emergfailure_othrefailure;
                        default:
                            return DaliEmergencySwitchLegStatusType.NormalOperation;
                    }
                }
                else
                {
                    // DataNotAvailable marks a leaf with no cache entry at all.
                    return DaliEmergencySwitchLegStatusType.DataNotAvailable;
                }
            }
            // Only the first child is read; an empty child list throws
            // ArgumentOutOfRangeException.
            DaliEmergencySwitchLegStatusType childEmergencyofOn = GetValue(((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers[0]);
           MonitorValue valueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            // DataNotAvailable is passed up without being reported or cached, so the composite
            // keeps its previous cached status.
            if (childEmergencyofOn == DaliEmergencySwitchLegStatusType.DataNotAvailable)
            {
                return childEmergencyofOn;
            }
            // The cached value is unboxed as a nullable status and compared with the child's
            // status; a missing or null entry always reports.
            if (valueInCache == null || valueInCache.ParameterValue == null || (DaliEmergencySwitchLegStatusType?)valueInCache.ParameterValue != childEmergencyofOn)
            {
               MonitorValue mv = new MonitorValue(monitorId, childEmergencyofOn);
                calculatedValues.Add(mv);
                Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(mv);
            }
            return childEmergencyofOn;
        }

        public object CalculateValue(MonitorIdentifier id)
        {
            // Always throws; only CalculateChildCompositeMonitorValues yields values.
            throw new System.Exception(stringManager.GetExceptionString(I18NStringKey.MethodNotDefined, "DALIEmmergencySwitchLegStatusCalculator", "CalculateValue"));

        }
    }
}
