/*
 * Rolls lamp life expectancy and lamp pre-warning time values from leaf monitors in the
 * MonitorCache up into one 64-bit value for each composite monitor. Life expectancy goes in the
 * upper 32 bits and pre-warning time in the low bits. CalculateChildCompositeMonitorValues clears
 * the result list and starts a recursive GetValue walk. Leaves are read from the cache as they
 * are. Composites merge their children, and where children disagree on a part, that part becomes
 * 65535. A composite's value is written back to the cache, and collected, only when it differs
 * from what is cached.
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
    /// calculatedValues is per-instance state that every call clears and refills, so one instance
    /// can run only one calculation at a time.
    /// </summary>
    internal class LampSettingsAggregationCalculator : IMonitorValueCalculateStrategy 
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

            // Start calculating the LampSettings and generate
            // a list of monitor values.
            GetValue(monitorId);

            // The list returned is the field itself, so the next call on this instance empties and
            // refills the list a caller may still be holding.
            return this.calculatedValues;
        }

        /// <summary>
        /// Separates the lamp life expectancy and lamp pre-warning time parameters from
        /// a given aggregated value.
        /// </summary>
        /// <param name="value">The aggregated value to be separated.</param>
        /// <param name="lampLifeExpectancy">The lamp life expectancy parameter.</param>
        /// <param name="lampPreWarningTime">The lamp pre-warning time parameter.</param>
        public void SeparateAggregatedValues(object value, out uint lampLifeExpectancy, out ushort lampPreWarningTime)
        {
            // The value is expected to be a numeric value stored in the cache. Convert.ToUInt64
            // throws on a negative or non-numeric value.
            ulong ul = Convert.ToUInt64(value);
            // separate the combined value
            lampLifeExpectancy = Convert.ToUInt32(ul >> 32);
            // Example: 0x0000271000000C8 gives lampLifeExpectancy 0x2710 (10000) and
            // lampPreWarningTime 0xC8 (200). The mask keeps only the low 16 bits, so bits 16 to 31
            // are dropped.
            lampPreWarningTime = Convert.ToUInt16(ul & 0xffff);
        }

        #endregion

        #region Calculate Value of Parameters

        /// <summary>
        /// Aggregates both lamp life expectancy and lamp pre-warning time parameters into
        /// a single unsigned 64-bit value.
        /// </summary>
        /// <param name="lampLifeExpectancy">The lamp life expectancy parameter.</param>
        /// <param name="lampPreWarningTime">The lamp pre-warning time parameter.</param>
        /// <returns>The aggregated value.</returns>
        private ulong AggregateValues(ulong lampLifeExpectancy, ulong lampPreWarningTime)
        {
            // shift-left lamp life expectancy by 32-bits and add it to the lamp pre-warning time
            return ((lampLifeExpectancy << 32) + lampPreWarningTime);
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
        /// Gets the aggregated lamp settings value.
        /// </summary>
        /// <param name="monitorId">The monitor id.</param>
        /// <returns>The aggregated lamp settings value.</returns>
        private ulong? GetValue(MonitorIdentifier monitorId)
        {
            // Check if its ainwildcard monitor id or leaf
            if (monitorId is LeafMonitorIdentifier)
            {
                // Get the value from the cache; non-NULL indicated it was updated.
                if (Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId) != null &&
                    Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue != null)
                {
                    // return the value.
                    return Convert.ToUInt64(Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId).ParameterValue);
                }

                // A leaf with no cache entry or a null ParameterValue yields null. Every merge
                // branch below skips a null child instead of treating it as zero.
                return null;
            }
            else
            {
                // LampLifeExpectancy and LampPreWarningTime collect children that report the two
                // parts separately. LastValue collects children that already report the combined
                // value. Thevalue is this node's merged result.
                ulong? Thevalue = null, LampLifeExpectancy = null, LampPreWarningTime = null, LastValue = null;
                // Holds this node's own cached entry, read after the children so it can be
                // compared with the merged result.
                MonitorValue cachevalue;
                // Get the descendants of this node.
                foreach (MonitorIdentifier child in (((CompositeMonitorIdentifier) monitorId)).ChildMonitorIdentifiers)
                {
                    // Every child is cast to WildcardMonitorIdentifier to read its PropertyNumber;
                    // a child of another type makes the cast throw. Children whose property
                    // matches none of the cases are ignored.
                    ConfigurationPropertyNumberEnum prop =
                        (ConfigurationPropertyNumberEnum)(((WildcardMonitorIdentifier) child).PropertyNumber);
                    switch (prop)
                    {
                        // The first non-null child sets the value. Any later non-null child that
                        // differs turns it into 65535, and it then stays 65535. Example: children
                        // 10000, 10000, 12000 give 65535; children null, 10000 give 10000.
                        case ConfigurationPropertyNumberEnum.LampLifeExpectancy:
                            {
                                // Recursively find the value.
                                if (LampLifeExpectancy == null)
                                {
                                    // The recursion comes first, so a composite child's own value
                                    // is cached and listed before this node's value.
                                    var LampLifeExpectancyValue = GetValue(child);
                                    // A null child leaves the slot empty, so the next child can
                                    // still seed it.
                                    LampLifeExpectancy = LampLifeExpectancyValue == null
                                        ? (ulong?)null
                                        : Convert.ToUInt64(LampLifeExpectancyValue);
                                }
                                else
                                {
                                    // The child is evaluated even when the slot is already 65535,
                                    // so descendants' cached values are still refreshed in this
                                    // walk.
                                    var LampLifeExpectancyPeek = GetValue(child);
                                    if (LampLifeExpectancyPeek != null)
                                    {
                                        if (LampLifeExpectancy.Value != LampLifeExpectancyPeek)
                                        {
                                            // This check keeps an existing 65535 from being
                                            // reassigned; a differing child can only ever produce
                                            // 65535.
                                            if (LampLifeExpectancy.Value != 65535)
                                            {
                                                LampLifeExpectancy = 65535;
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        // Same rule as for life expectancy: the first non-null child seeds the
                        // value, and any later differing child makes it 65535.
                        case ConfigurationPropertyNumberEnum.LampPreWarningTime:
                            {
                                // Recursively get the value.
                                if (LampPreWarningTime == null)
                                {
                                    var LampPreWarningTimeValue = GetValue(child);
                                    LampPreWarningTime = LampPreWarningTimeValue == null
                                        ? (ulong?)null
                                        : Convert.ToUInt64(LampPreWarningTimeValue);
                                }
                                else
                                {
                                    // As above, the child is always evaluated so its subtree is
                                    // recalculated, even when its value no longer matters.
                                    var LampPreWarningTimePeek = GetValue(child);
                                    if (LampPreWarningTimePeek != null)
                                    {
                                        if (LampPreWarningTime.Value != LampPreWarningTimePeek)
                                        {
                                            if (LampPreWarningTime.Value != 65535)
                                            {
                                                LampPreWarningTime = 65535;
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        // Children that already carry the combined value are split into their two
                        // parts. Each differing part becomes 65535, and the parts are joined
                        // again. Example: last 10000/200 and child 10000/300 give 10000/65535.
                        case ConfigurationPropertyNumberEnum.LampSettings:
                        {
                            // The first non-null combined child seeds both LastValue and Thevalue,
                            // without splitting it.
                            if (LastValue == null)
                            {
                                var ChildValue = GetValue(child);
                                if (ChildValue != null)
                                {
                                    LastValue = Convert.ToUInt64(ChildValue.Value);
                                    Thevalue = LastValue;
                                }
                            }
                            else
                            {
                                var ChildPeekValue = GetValue(child);
                                // A null child is replaced by LastValue, so comparing them changes
                                // nothing.
                                var actualValue = ChildPeekValue ?? LastValue;
                                SeparateAggregatedValues(LastValue.Value, out uint LastLampLifeExpectancy, out ushort LastLampPreWarningTime);
                                SeparateAggregatedValues(actualValue.Value, out uint childLampLifeExpectancy, out ushort childLampPreWarningTime);

                                // Each part is compared independently, so one part can become
                                // 65535 while the other keeps the common value.
                                if(LastLampLifeExpectancy != childLampLifeExpectancy)
                                {
                                    if (LastLampLifeExpectancy != 65535)
                                    {
                                        LastLampLifeExpectancy = 65535;
                                    }
                                }
                                if (LastLampPreWarningTime != childLampPreWarningTime)
                                {
                                    if (LastLampPreWarningTime != 65535)
                                    {
                                        LastLampPreWarningTime = 65535;
                                    }
                                }

                                // Thevalue is rebuilt from the split parts on every later combined
                                // child, even when both parts matched. LastValue follows it, so
                                // the next child is compared against the merged result.
                                Thevalue = AggregateValues(LastLampLifeExpectancy, LastLampPreWarningTime);
                                LastValue = Thevalue;
                            }
                            break;
                        }
                    }
                }

                // Separately reported parts replace the combined-children result only when both
                // parts were seen. If only one was seen, Thevalue keeps the combined result or
                // stays null.
                if (LampLifeExpectancy != null && LampPreWarningTime != null)
                {                    
                    // Example: life expectancy 10000 and pre-warning 200 give 10000 << 32 + 200 =
                    // 42949672960200.
                    Thevalue = AggregateValues(LampLifeExpectancy.Value, LampPreWarningTime.Value);
                }

                cachevalue = Singleton<MonitorCache>.Instance.GetLastUpdatedValue(monitorId);

                // A null merged value is never written, so an older cached value for this node is
                // left in place.
                if (Thevalue != null)
                {
                    // Update the cache only when the value changed
                    if ((cachevalue == null || cachevalue.ParameterValue == null) || (Convert.ToUInt64(cachevalue.ParameterValue) != Thevalue))
                    {
                        // The entry is added after all children were processed, so the list holds
                        // descendants before their ancestors.
                        MonitorValue result = new MonitorValue(monitorId, Thevalue);
                        // Add the result to our list.
                        this.calculatedValues.Add(result);
                        // Update the cache
                        Singleton<MonitorCache>.Instance.UpdateLastUpdatedValue(result);
                    }
                }
                // The merged value, or null, goes back to the parent call whether or not the cache
                // changed.
                return Thevalue;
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
                I18NStringKey.BelridorException_I18N_NotImplemented, "LampSettingsAggregationCalculator",
                "CalculateValue"));
        }

        #endregion
    }
}
