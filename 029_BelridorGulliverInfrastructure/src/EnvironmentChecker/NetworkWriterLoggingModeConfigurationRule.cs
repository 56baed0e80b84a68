/*
 * Repairs the NetworkWriterLoggingMode setting, which holds one or more comma-separated mode
 * names. Fix compares each name with a fixed list, ignoring case and surrounding spaces. If the
 * value is empty or any name is unknown, the whole setting is reset to TextFiles. No vital errors
 * are ever reported.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    class NetworkWriterLoggingModeConfigurationRule : ConfigurationRule
    {
        public NetworkWriterLoggingModeConfigurationRule(GulliverApplicationId application)
            : base(application, false)
        {
        }

        public override List<string> FindVitalErrors(string key, string actualValue)
        {
            return new List<string>();
        }

        public override void Fix(string key, string actualValue)
        {
            if (string.IsNullOrEmpty(actualValue))
            {
                // The NetworkWriterLoggingMode key is written directly, whatever key was passed
                // in.
                GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair("NetworkWriterLoggingMode", "TextFiles");
                return;
            }

            actualValue = actualValue.ToUpperInvariant();
            string[] setOfValuesSeperatedBycomma = actualValue.Split(',');

            for (int index = 0; index < setOfValuesSeperatedBycomma.Length; index++)
            {
                // Example: "textfiles, CsvFiles" becomes TEXTFILES and CSVFILES after upper-casing
                // and trimming, so it is kept. "TextFiles," yields an empty last item, which is
                // not in the list, so the setting is reset.
                if (!expectedValues.Contains(setOfValuesSeperatedBycomma[index].Trim()))
                {
                    GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair("NetworkWriterLoggingMode", "TextFiles");
                    return;
                }
            }

            return;
        }

        /// <summary>
        /// The allowed names are upper-case, so the match depends on actualValue being upper-cased
        /// first.
        /// </summary>
        private static List<string> expectedValues = new List<string>(new string[] { "NONE", "TEXTFILES", "BINARYFILES", "XMLFILES", "CSVFILES" });
    }
}
