/*
 * Validates and repairs a setting that holds an IP address or host name. FindVitalErrors reports
 * problems only for rules built as vital. It flags an empty value, a value that is neither an IP
 * address nor a valid DNS name, and the unspecified address 0.0.0.0. Fix works on its own terms
 * and rewrites an empty or unrecognised value to the loopback address 127.0.0.1.
 */
using System;
using System.Net;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.Infrastructure.EnvironmentChecker
{
    internal class IPAddressConfigurationRule : ConfigurationRule
    {
        public IPAddressConfigurationRule(GulliverApplicationId application, bool isVital)
            : base(application, isVital)
        {
        }

        public override List<string> FindVitalErrors(string key, string actualValue)
        {
            List<string> vitalErrors = new List<string>();

            if (IsVital)
            {
                IPAddress assignedIPAddress = null;

                if (String.IsNullOrEmpty(actualValue))
                {
                    vitalErrors.Add("Key - " + key + " : Missing IP address");
                }
                else if (!IPAddress.TryParse(actualValue, out assignedIPAddress))
                {
                    // A value that fails IP parsing still passes if
                    // NetworkUtilities.IsValidDNSName accepts it, so host names are allowed.
                    if (!NetworkUtilities.IsValidDNSName(actualValue))
                        vitalErrors.Add("Key - " + key + " : Invalid IP address or DNS name");
                }
                else if (assignedIPAddress.Equals(IPAddress.Any))
                {
                    vitalErrors.Add("Key - " + key + " : Invalid IP address value");
                }
            }

            return vitalErrors;
        }

        public override void Fix(string key, string actualIPAddress)
        {
            IPAddress defaultIPAddress = null;

            // && binds tighter than ||, so the condition reads: empty, or (not an IP address and
            // not a DNS name). Any value that parses as an IP address is kept. For example, an
            // empty string becomes 127.0.0.1.
            if (String.IsNullOrEmpty(actualIPAddress) || !IPAddress.TryParse(actualIPAddress, out defaultIPAddress) && !NetworkUtilities.IsValidDNSName(actualIPAddress))
            {
                GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair(key, "127.0.0.1");
            }
        }
    }
}
