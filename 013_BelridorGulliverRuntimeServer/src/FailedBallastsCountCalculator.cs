/*
 * Counts failed lamp drivers under a composite monitor by walking its child monitors recursively.
 * A leaf whose cached reading is On counts 0, any other cached reading counts 1, and a monitor
 * with no cached reading is skipped. Each composite whose total is new or has changed gets a
 * MonitorValue added to the results and is written back to MonitorCache, so parent composites and
 * later logic read the fresh total. CalculateChildCompositeMonitorValues is the only working entry
 * point, and CalculateValue always throws.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// Class FailedBallastsCountCalculator
    /// </summary>
    class FailedBallastsCountCalculator : IMonitorValueCalculateStrategy
    {
        #region Variables

        /// <summary>
        /// Shared across calls and returned by reference, so a list a caller already holds is
        /// emptied and refilled by the next CalculateChildCompositeMonitorValues call.
        /// </summary>
        List<MonitorValue> calculatedValues = new List<MonitorValue>();
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion Variables

        #region Implementation of ICompositeMonitorValueCalculator

        /// <summary>
        /// Calculates all the child monitor values
        /// </summary>
        /// <param name="monitorId"></param>
        /// <returns>List<MonitorValue></returns>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            InitializeBeforeCalculate();
            GetValue(monitorId);
            return calculatedValues;
        }

        /// <summary>
        /// CalculateValue
        /// </summary>
        /// <param name="id"></param>
        /// <returns>object</returns>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(stringManager.GetExceptionString(I18NStringKeys.MethodNotImplementedErrorMsg, new object[] { "FailedBallastsCalculator", "CalculateValue" }));
        }

        /// <summary>
        /// Initializes the parameters that are based on the results of the current calculation
        /// </summary>
        private void InitializeBeforeCalculate()
        {
            calculatedValues.Clear();
        }

        /// <summary>
        /// This method calculates the value of a given monitor identifier and returns it.
        /// </summary>
        /// <param name="monitorId">The monitor identifier</param>
        /// <returns>The value of the given monitor identifier</returns>
        private uint? GetValue(MonitorIdentifier monitorId)
        {
            // A monitor whose calculator type is not FailedBallastsCount is counted as a
            // single item, and only that type is summed over its children.
            if (monitorId.MonitorValueCalculatorType != MonitorValueCalculatorType.FailedBallastsCount)
            {
                // Values that Aggregator produces for this monitor are collected so they are
                // returned together with the counts.
                calculatedValues.AddRange(Aggregator.Instance.CalculateValues(monitorId as CompositeMonitorIdentifier));

                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null &&
                    Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null)
                {
                    // A reading of On means the driver responds and adds 0, and any other state
                    // adds 1.
                    return ((DeviceResponseStateEnum)Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue == DeviceResponseStateEnum.Responding) ? Convert.ToUInt32(0) : Convert.ToUInt32(1);
                }
                return null;
            }
            else
            {
                // Example: children reading On, Off and no cached value give 0 + 1 + nothing = 1.
                uint? sum = Convert.ToUInt32(0);
                uint? childValue;
                foreach (MonitorIdentifier childId in (monitorId as CompositeMonitorIdentifier).ChildMonitorIdentifiers)
                {
                    childValue = GetValue(childId);
                    if (childValue.HasValue)
                    {
                        sum += childValue;
                    }
                }

                var monitorValueInCache = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);

                // A value is emitted only when the cache has none yet or holds a different total,
                // so an unchanged total produces no output.
                if ((monitorValueInCache == null || monitorValueInCache.ParameterValue == null) ||
                     (sum.HasValue && monitorValueInCache != null && !sum.Equals((uint?)monitorValueInCache.ParameterValue)))
                {
                    MonitorValue calcValue = new MonitorValue(monitorId, sum);
                    this.calculatedValues.Add(calcValue);

                    //This is just to ensure that the value goes inside the cache so that the subsequent logic downstream can pick the value from the cache
                    Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(calcValue);
                }
                // Returning the total lets a parent composite add it into its own sum.
                return sum;
            }
        }

        #endregion Implementation of ICompositeMonitorValueCalculator
    }
}
