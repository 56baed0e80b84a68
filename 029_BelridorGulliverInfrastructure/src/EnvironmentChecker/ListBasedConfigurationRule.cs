/*
 * Checks a setting against a list of allowed values and replaces it with a given default when the
 * base class Find does not locate it in that list. Only the four-argument constructor supplies the
 * list and the default. With the two-argument constructor both stay null, and FindVitalErrors
 * reports that as a vital error when the rule is vital.
 */
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    internal class ListBasedConfigurationRule : ConfigurationRule
    {
        public ListBasedConfigurationRule(GulliverApplicationId applications, bool isVital, string[] expectedValues, string defaultValue)
            : base(applications, isVital)
        {
            this.expectedValues = expectedValues;
            this.defaultValue = defaultValue;
        }

        public ListBasedConfigurationRule(GulliverApplicationId applications, bool isVital)
            : base(applications, isVital)
        {
        }

        public override List<string> FindVitalErrors(string key, string actualValue)
        {
            List<string> vitalErrors = new List<string>();

            // A vital error arises only when neither a list nor a default was supplied. The actual
            // value is not examined here.
            if (expectedValues == null && defaultValue == null && IsVital)
            {
                vitalErrors.Add("Key " + key + " : Expected value missing");
            }

            return vitalErrors;
        }

        public override void Fix(string key, string actualValue)
        {
            if (!Find(actualValue, expectedValues))
            {
                // This writes defaultValue, which is null when the two-argument constructor was
                // used.
                GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(key, defaultValue);
            }
        }

        private string[] expectedValues;
        private string defaultValue;
    }
}
