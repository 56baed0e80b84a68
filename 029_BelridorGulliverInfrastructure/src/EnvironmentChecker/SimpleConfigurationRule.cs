/*
 * Ensures a setting has a value. FindVitalErrors reports a vital rule whose value and default are
 * both empty. Fix fills an empty value from a non-empty default. A non-empty value is never
 * checked or changed.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    internal class SimpleConfigurationRule : ConfigurationRule
    {
        public SimpleConfigurationRule(GulliverApplicationId application, bool isVital, String defaultValue)
            : base(application, isVital)
        {
            this.defaultValue = defaultValue;
        }

        public override List<string> FindVitalErrors(string key, string actualValue)
        {
            List<string> vitalErrors = new List<string>();

            // A missing value counts as an error only when no default exists, because otherwise
            // Fix supplies one.
            if (String.IsNullOrEmpty(actualValue) && String.IsNullOrEmpty(defaultValue) && IsVital)
            {
                vitalErrors.Add("Key -  " + key + " : Value is missing from config file");
            }

            return vitalErrors;
        }

        public override void Fix(string key, string actualValue)
        {
            // An empty default never overwrites anything.
            if (!string.IsNullOrEmpty(defaultValue) && string.IsNullOrEmpty(actualValue))
            {
                GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(key, defaultValue);
            }
        }

        private string defaultValue;
    }
}
