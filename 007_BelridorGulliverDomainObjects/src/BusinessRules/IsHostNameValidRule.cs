/*
 * Validates host names for NTP server settings and for HTTPS and SOCKS proxy properties.
 * Uri.CheckHostName classifies each name, and source-generated regular expressions limit the
 * characters allowed. NTP settings arrive as an NtpServerProperties value, and proxies as strings
 * whose rules are chosen by PropertyName. Blank values, unknown property names and other value
 * types pass.
 */
using System;
using System.Text.RegularExpressions;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal partial class IsHostNameValidRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IsHostNameValidRule"/> class.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        public IsHostNameValidRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {

        }

        /// <summary>
        /// Allows only ASCII letters, digits, dots and hyphens, which excludes the colons and
        /// brackets of IPv6 literals.
        /// </summary>
        [GeneratedRegex(@"^[A-Za-z0-9.-]+$", RegexOptions.CultureInvariant)]
        private static partial Regex HttpsProxyHostNameRegex();

        /// <summary>
        /// Adds colon, square brackets and percent to the HTTPS set, so IPv6 literals and zone
        /// suffixes can pass.
        /// </summary>
        [GeneratedRegex(@"^[a-zA-Z0-9.\-:\[\]%]+$", RegexOptions.CultureInvariant)]
        private static partial Regex NtpServerHostNameRegex();
        internal static IsHostNameValidRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new IsHostNameValidRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the rule.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>
        ///   <c>true</c> if the host name is valid, otherwise <c>false</c>.
        /// </returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // An NTP host passes when it is blank, or when CheckHostName recognises it and the NTP
            // character set matches.
            if (propertyValue is NtpServerProperties ntpServerProperties)
            {
                if (string.IsNullOrWhiteSpace(ntpServerProperties.Hostname))
                {
                    return true;
                }
                var hostNameType = Uri.CheckHostName(ntpServerProperties.Hostname);
                return hostNameType != UriHostNameType.Unknown && NtpServerHostNameRegex().IsMatch(ntpServerProperties.Hostname);
            }

            var propertyValueAsString = propertyValue as string;
            if (propertyValueAsString != null)
            {
                // An empty string passes, which leaves the proxy host unset.
                if (!string.IsNullOrEmpty(propertyValueAsString))
                {
                    var hostNameType = Uri.CheckHostName(propertyValueAsString);
                    switch (this.PropertyName)
                    {
                        case "SocksProxyHostname":
                            // A SOCKS proxy accepts any name that CheckHostName recognises, IPv6
                            // included.
                            return hostNameType != UriHostNameType.Unknown;
                        case "HttpsProxyHostname":
                            switch(hostNameType)
                            {
                                case UriHostNameType.Unknown:
                                case UriHostNameType.IPv6: 
                                    return false;
                            }
                            return HttpsProxyHostNameRegex().IsMatch(propertyValueAsString);
                        default: break;
                    }
                }
            }
            // Non-string values and property names that are not listed above always pass.
            return true;
        }
    }
}
