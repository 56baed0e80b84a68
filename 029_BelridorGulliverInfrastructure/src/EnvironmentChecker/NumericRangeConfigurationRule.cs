/*
 * Keeps a numeric setting inside an inclusive range. Fix converts the text to T with
 * Convert.ChangeType. If the text is empty, cannot be converted, or lies below the minimum or
 * above the maximum, the default value's ToString is written back to the setting. No vital errors
 * are ever reported, and Fix discards the converted value.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    internal class NumericRangeConfigurationRule<T> : ConfigurationRule
        where T : IComparable<T>, IConvertible
    {
        public NumericRangeConfigurationRule(GulliverApplicationId application, T miniumumValue, T maximumValue, T defaultValue)
            : base(application, false)
        {
            minimumValue = miniumumValue;
            this.maximumValue = maximumValue;
            this.defaultValue = defaultValue;
        }

        public override List<string> FindVitalErrors(string key, string actualValue)
        {
            return new List<string>();
        }

        public override void Fix(string key, string actualValue)
        {
            // The returned value is ignored; only the write-back to the configuration has an
            // effect.
            ValidateNumericDataFromConfig(key, actualValue);
        }

        private T ValidateNumericDataFromConfig(string configKey, string configValue)
        {
            T result = defaultValue;
            string configValueStr = configValue;

            if (string.IsNullOrEmpty(configValueStr))
            {
                GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(configKey, defaultValue.ToString());
            }
            else
            {
                try
                {
                    // Convert.ChangeType with no provider uses the current culture, so decimal and
                    // group separators in the text are read by the machine's culture rules.
                    result = (T)Convert.ChangeType(configValueStr, typeof(T));

                    // Both bounds are inclusive. Example with minimum 1, maximum 10 and default 5:
                    // "10" is kept, while "12" compares greater than 10, so the setting is
                    // rewritten to "5".
                    if (result.CompareTo(minimumValue) < 0 || result.CompareTo(maximumValue) > 0)
                    {
                        result = defaultValue;
                        GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(configKey, defaultValue.ToString());
                    }
                }
                catch (FormatException)
                {
                    // Text such as "abc" for an int type ends up here and is replaced by the
                    // default.
                    result = defaultValue;
                    GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(configKey, defaultValue.ToString());
                }
                catch (ArgumentException)
                {
                    result = defaultValue;
                    GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(configKey, defaultValue.ToString());
                }
                catch (InvalidCastException)
                {
                    result = defaultValue;
                    GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(configKey, defaultValue.ToString());
                }
                catch (OverflowException)
                {
                    result = defaultValue;
                    GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(configKey, defaultValue.ToString());
                }
            }
            return result;
        }

        /// <summary>
        /// The bounds are kept as T so the checks use T.CompareTo, not string ordering.
        /// </summary>
        private T minimumValue;
        private T maximumValue;
        private T defaultValue;
    }
}
