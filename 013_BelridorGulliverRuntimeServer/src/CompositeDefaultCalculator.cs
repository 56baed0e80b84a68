/*
 * Reports a composite monitor's value by copying the cached reading of its single child, typed as
 * T. CalculateChildCompositeMonitorValues clears the shared calculatedValues list, computes the
 * value, and returns that same list, so the result holds only until the next call on this
 * instance. A value is added to the list and written to MonitorCache only when it differs from
 * what the cache holds for the composite. Composites with zero or several children only log their
 * children and report nothing.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.RuntimeServer
{
    [BelridorLogging]
    public class CompositeDefaultCalculator<T> : IMonitorValueCalculateStrategy
    {
        /// <summary>
        /// Reused across calls: cleared at the start of each calculation and returned directly
        /// rather than copied.
        /// </summary>
        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Always throws; values here come only from CalculateChildCompositeMonitorValues.
        /// </summary>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new NotSupportedException();
        }

        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
           // A non-composite identifier fails this cast with InvalidCastException.
           GetValue((CompositeMonitorIdentifier)monitorId);
            return calculatedValues;
        }

        private object GetValue(CompositeMonitorIdentifier monitorId)
        {
            T answer = default(T);
            if (monitorId.ChildMonitorIdentifiers.Count == 1)
            {
               MonitorIdentifier childId = monitorId.ChildMonitorIdentifiers[0];
                // A child of any other identifier type leaves answer at default(T).
                if (childId is LeafMonitorIdentifierWithGatewayData)
                {
                    answer = GetValue((LeafMonitorIdentifierWithGatewayData)childId);
                }
               MonitorValue valueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
                Object valueInCacheOfT = null;
                if (valueInCache != null && valueInCache.ParameterValue != null)
                {
                    valueInCacheOfT = valueInCache.ParameterValue;
                }
                // Equals compares against the boxed cache value. For T = int, a child with no
                // cached reading gives 0, 0.Equals(null) is false, and 0 is reported. For a
                // reference T, the null default reports nothing.
                if (answer != null && !answer.Equals(valueInCacheOfT))
                {
                   MonitorValue mv = new MonitorValue(monitorId, answer);
                    calculatedValues.Add(mv);
                    Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(mv);
                }
            }
            else
            {
                Log.LogInformation("{ChildCount} childMonitorIdentifiers are present for a single CompositemonitorIdentifier objectId {ObjectId}, objectType {ObjectType}, propertyNumber {PropertyNumber} which is not expected. Details of the monitoridentifiers are", monitorId.ChildMonitorIdentifiers.Count, monitorId.ObjectId, monitorId.ObjectType, monitorId.PropertyNumber);
                foreach (MonitorIdentifier m in monitorId.ChildMonitorIdentifiers)
                {
                    Log.LogInformation("ChildMonitorIdentifier added for the objectId {ObjectId}, objectType {ObjectType}, propertyNumber {PropertyNumber}", m.ObjectId, m.ObjectType, m.PropertyNumber);
                }
            }
            return answer;
        }

        /// <summary>
        /// Overridable read of the child's cached value; the cast throws if the cached object is
        /// not a T.
        /// </summary>
        protected virtual T GetValue(LeafMonitorIdentifierWithGatewayData monitorId)
        {
            T answer = default(T);
           MonitorValue valueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
            if (valueInCache != null && valueInCache.ParameterValue != null)
            {
                answer = (T)valueInCache.ParameterValue;
            }
            return answer;
        }

        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }

        private static ILogger<CompositeDefaultCalculator<T>> Log => BelridorLogging<CompositeDefaultCalculator<T>>.Log;
    }
}
