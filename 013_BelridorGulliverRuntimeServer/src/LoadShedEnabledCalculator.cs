/*
 * Propagates a load shed enabled byte from leaf monitors in the MonitorCache up a composite
 * hierarchy. Each composite takes the value of its first child that has one.
 * CalculateChildCompositeMonitorValues clears the reused list and starts the recursive GetValue.
 * Composites whose result differs from their cached value are written to the cache and collected,
 * so the list holds the changed nodes in the order the walk finishes them.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.RuntimeServer
{
    /// <summary>
    /// This class takes all the child monitor identifiers and find out if any of them are enabled or disabled.
    /// </summary>
    public class LoadShedEnabledCalculator : IMonitorValueCalculateStrategy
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

            // Start calculating the load shed enabled values and generate
            // a list of monitor values.
            GetValue(monitorId);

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
        /// Gets the load shed enabled.
        /// </summary>
        /// <param name="monitorId">The monitor id.</param>
        /// <returns>The load shed enabled.</returns>
        private byte? GetValue(MonitorIdentifier monitorId)
        {

            // Check if its a wildcard monitor id or leaf
            if (monitorId is LeafMonitorIdentifier)
            {
                // Get the value from the cache; non-NULL indicated it was updated.
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null &&
                    Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null)
                {
                    // return the value.
                    return Convert.ToByte(
                        Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue);
                }
                else
                {
                    // Null means no cached value, so the parent moves on to its next child.
                    return null;
                }
            }
            else
            {
                // Get the descendants of this node.
                byte? curr = null;
                // Stays null when no child reports a value.
                byte? result = null;

                // Children are visited in order. Example: children null, 1, 0 give 1, and the
                // third child is never evaluated.
                foreach (MonitorIdentifier child in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
                {
                    // Recursively find the value.
                    curr = GetValue(child);

                    // If we are non-null, stop looking; we're done.
                    if (curr != null)
                    {
                        result = curr;
                        // Because of the break, composite children after the first one with a
                        // value are not recalculated in this call, so their cache entries and list
                        // entries are not produced.
                        break;
                    }
                }

                MonitorValue cachevalue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
                // A write happens when nothing was cached and a value now exists, or when a cached
                // entry differs. With a non-null value cached, a null result compares unequal
                // and is written as null. A cached value above 255
                // makes Convert.ToByte throw.
                if (((cachevalue == null || cachevalue.ParameterValue == null) && result.HasValue) ||
                    (cachevalue != null && cachevalue.ParameterValue != null &&
                     Convert.ToByte(cachevalue.ParameterValue) != result))
                {
                    // The same MonitorValue goes both into the returned list and into the cache.
                    MonitorValue mv = new MonitorValue(monitorId, result);
                    this.calculatedValues.Add(mv);
                    Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(mv);
                }

                // The parent stops at the first non-null value it receives.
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
                I18NStringKey.BelridorException_I18N_NotImplemented, "LoadShedEnabledCalculator",
                "CalculateValue"));
        }

        #endregion
    }
}
