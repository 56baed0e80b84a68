/*
 * Derives a lamp status for composite monitors from cached leaf values and writes it to the
 * MonitorCache. The recursive GetValue maps a leaf value to LampStatusEnum: 0 gives NotApplicable,
 * 65532 gives NotVerifiable, and any other value or a missing value gives Normal. A composite
 * takes the status of its first child only. Its status is written to the cache, and added to the
 * list that CalculateChildCompositeMonitorValues clears and returns, only when it differs from
 * the cached status and is either not Normal or replaces a cached status.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.RuntimeServer
{
    internal class LampStatusCalculator : IMonitorValueCalculateStrategy 
    {
        /// <summary>
        /// List of calculated values
        /// </summary>
        private List<MonitorValue> calculatedValues = new List<MonitorValue>();

        /// <summary>
        /// I18N strings manager instance
        /// </summary>
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #region IMonitorValueCalculateStrategy Members

        /// <summary>
        /// Calculates all values in the aggregation hierarchy based on the given monitorId.
        /// </summary>
        /// <param name="monitorId">The monitor id from which we calculate the value of
        /// the child monitors</param>
        /// <returns>List of monitor values of all the child monitors</returns>
        public List<MonitorValue> CalculateChildCompositeMonitorValues(MonitorIdentifier monitorId)
        {
            // Clear our calculated values
            this.InitializeBeforeCalculate();

            // Start calculating the LampStatus and generate
            // a list of monitor values.
            GetValue(monitorId);

            // The returned list is this instance's field, refilled on each call.
            return this.calculatedValues;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Initializes the calculated values collection.
        /// </summary>
        private void InitializeBeforeCalculate()
        {
            // Clear our calculated values
            this.calculatedValues.Clear();
        }

        /// <summary>
        /// Gets the lamp status.
        /// </summary>
        /// <param name="monitorId">The monitor id.</param>
        /// <returns>The lamp status.</returns>
        private LampStatusEnum GetValue(MonitorIdentifier monitorId)
        {
            // Check if its ainwildcard monitor id or leaf
            if (monitorId is LeafMonitorIdentifier)
            {
                // Get the value from the cache; non-NULL indicated it was updated.
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null &&
                    Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null)
                {
                    // Convert.ToInt32 throws if the cached value is not numeric or lies outside
                    // the int range.
                    int value = Convert.ToInt32(
                        Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue);

                    if (value == 0)
                    {
                        return LampStatusEnum.NotApplicable;
                    }
                    else if (value == 65532) // All one or all off
                    {
                        return LampStatusEnum.NotVerifiable;
                    }
                    else
                    {
                        return LampStatusEnum.Normal;
                    }
                }
                else
                {
                    // A leaf with no cached value counts as Normal, so it causes a write at its
                    // parent only when that replaces a cached status.
                    return LampStatusEnum.Normal;
                }
            }
            else
            {
                // Only the first child is visited. The other children are never read, and their
                // subtrees are not recalculated.
                LampStatusEnum result = GetValue(((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers[0]);
                MonitorValue cachevalue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);

                // Normal results are written only when they replace an existing cached status
                // for this node.
                if (result != LampStatusEnum.Normal ||
                    (cachevalue != null && cachevalue.ParameterValue != null))
                {                    
                    // The cast unboxes the cached value, so it must be stored as LampStatusEnum or
                    // its underlying integer type, or the cast throws.
                    if (!(cachevalue != null && cachevalue.ParameterValue != null &&
                          (LampStatusEnum)cachevalue.ParameterValue == result))
                    {
                        // The enum itself is stored, which is the form the unboxing check above
                        // expects on the next call.
                        MonitorValue mv = new MonitorValue(monitorId, result);
                        this.calculatedValues.Add(mv);
                        Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(mv);
                    }
                }

                // The status passes up unchanged, so the leaf under the chain of first children
                // decides every ancestor's status.
                return result;
            }
        }

        #endregion

        #region IMonitorValueCalculateStrategy Members


        /// <summary>
        /// Always throws, with a localized message built from the class and method names.
        /// </summary>
        public object CalculateValue(MonitorIdentifier id)
        {
            throw new Exception(stringManager.GetExceptionString(
                I18NStringKey.BelridorException_I18N_NotImplemented, "LampStatusCalculator",
                "CalculateValue"));
        }

        #endregion
    }
}
