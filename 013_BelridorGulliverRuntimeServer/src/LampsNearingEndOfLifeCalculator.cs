/*
 * Sums the counts of lamps nearing end of life from leaf monitors in the MonitorCache up through a
 * composite monitor hierarchy. CalculateChildCompositeMonitorValues clears the reused result list
 * and starts the recursive GetValue. Leaves return their cached count as an int, and composites
 * add up the counts of their non-null children. A composite whose total differs from its cached
 * value gets a new MonitorValue, written to the cache and added to the returned list, children
 * before parents.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.RuntimeServer
{
    internal class LampsNearingEndOfLifeCalculator : IMonitorValueCalculateStrategy 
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

            // Start calculating the LampsNearingEndOfLife and generate
            // a list of monitor values.
            GetValue(monitorId);

            // The same list instance is returned on every call and is cleared at the start of the
            // next one.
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
        /// Gets the number of lamps nearing end of life.
        /// </summary>
        /// <param name="monitorId">The monitor id.</param>
        /// <returns>The number of lamps nearing end of life.</returns>
        private int? GetValue(MonitorIdentifier monitorId)
        {
            // Check if its ainwildcard monitor id or leaf
            if (monitorId is LeafMonitorIdentifier)
            {
                // Get the value from the cache; non-NULL indicated it was updated.
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null &&
                    Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null)
                {
                    // return the value.
                    return Convert.ToInt32(Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue);
                }

                // Null means the leaf has no cached count. The parent skips it rather than
                // counting it as zero.
                return null;
            }
            else
            {
                // result stays null until some child reports a count, so a composite whose
                // children are all unknown returns null rather than 0.
                int? result = null;

                // Get the descendants of this node.
                foreach (MonitorIdentifier child in ((CompositeMonitorIdentifier)monitorId).ChildMonitorIdentifiers)
                {
                    // Recursively find the value.
                    int? curr = GetValue(child);

                    // Example: children 2, null, 3 give 2, then remain 2, then 5.
                    if (curr != null)
                    {
                        // Keep adding up the lamps nearing end of life
                        if (result != null)
                        {
                            result += curr;
                        }
                        else
                        {
                            result = curr;
                        }
                    }
                }

                // This node's cached total is read after the children, so composite children have
                // already been updated.
                MonitorValue cachevalue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);
                // A write happens when nothing was cached and a total now exists, or when a cached
                // entry differs. With a count cached, a null total compares unequal, so it is
                // written as null and replaces the cached count.
                if (((cachevalue == null || cachevalue.ParameterValue == null) && result.HasValue) ||
                    (cachevalue != null && cachevalue.ParameterValue != null &&
                     Convert.ToInt32(cachevalue.ParameterValue) != result))
                {
                    // The same MonitorValue instance goes both into the returned list and into the
                    // cache.
                    MonitorValue mv = new MonitorValue(monitorId, result);
                    this.calculatedValues.Add(mv);
                    Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(mv);
                }

                // The parent adds this total, or skips it when null.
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
                I18NStringKey.BelridorException_I18N_NotImplemented, "LampsNearingEndOfLifeCalculator",
                "CalculateValue"));
        }

        #endregion
    }
}
