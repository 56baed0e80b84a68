/*
 * Clears a URL setting to an empty string when it is empty or does not match an http pattern. It
 * never reports vital errors.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    internal class URLConfigurationRule : ConfigurationRule
    {
        public URLConfigurationRule(GulliverApplicationId application)
            : base(application, false)
        {
        }

        public override void Fix(string key, string actualValue)
        {
            if (String.IsNullOrEmpty(actualValue) || !System.Text.RegularExpressions.Regex.IsMatch(actualValue, urlPattern))
            {
                GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(key, String.Empty);
                return;
            }
        }

        public override List<string> FindVitalErrors(string key, string actualValue)
        {
            return new List<string>();
        }

        /// <summary>
        /// The pattern needs the literal "http:", then one or more "//" or doubled-backslash
        /// groups, then an optional run of path characters.
        /// </summary>
        private static string urlPattern = @"((http):((//)|(\\\\))+[\w\d:#@%/;$()~_?\+-=\\\.&]*)";
    }
}
