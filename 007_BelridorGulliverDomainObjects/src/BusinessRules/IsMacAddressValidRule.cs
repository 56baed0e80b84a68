/*
 * Checks that a string property holds a MAC address in one of two forms: six hex pairs split by
 * colons or hyphens, or twelve hex digits with no separators. ValidateRule lets null and empty
 * values pass. Otherwise it passes only when IsValidMAC, which returns the matched address or an
 * empty string, finds a match.
 */
using System;
using System.Text.RegularExpressions;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Determines whether the property of a domain object holds a valid MAC address.
    /// An empty string(") or null value passes the rule.
    /// </summary>
    internal class IsMacAddressValidRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="domainObjectType">Type of domain object holding the property to be validated</param>
        /// <param name="propertyName">Name of property on domain object being validated</param>
        /// <param name="errorMessageStringKey">i18n key to error message to display if rule fails</param>
        private IsMacAddressValidRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Factory method - instantiates a IsMacAddressValidRule
        /// </summary>             
        /// <param name="domainObjectType">Type of domain object holding the property to be validated</param>
        /// <param name="propertyName">Name of property on domain object being validated</param>
        /// <param name="errorMessageStringKey">I18N key for the error message associated with this business rule</param>          
        /// <returns>A new instance of a IsMacAddressValidRule</returns>
        public static IsMacAddressValidRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new IsMacAddressValidRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Core method containing the implementation of this business rule        
        /// </summary>
        /// <param name="target">The IDomainObject which owns the property being validated</param>
        /// <param name="propertyValue">The value the property property holds before the change</param>
        /// <returns>A bool, indicating whether the property value passes this business rule</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (propertyValue != null)
            {
                // The property is expected to hold a string.
                string macAddress = (string)propertyValue;

                // Any non-empty text passes exactly when IsValidMAC returns a non-empty match.
                if (String.IsNullOrEmpty(macAddress)) // No business rule for empty string(")
                    return true;
                else
                    return !String.IsNullOrEmpty(IsValidMAC(macAddress));
            }
            else
                return true; // No business rule for empty string(")
        }

        /// <summary>
        /// This Method will check if the MAC address is in valid format.
        ///  Formats:
        ///  1. 12-hex chars(seperated by ':' OR '-'):  "00:16:6B:A8:8F:C3" OR "00-16-6B-A8-8F-C3"
        ///  2. 12-hex chars(no seperation):            "00166BA88FC3"
        ///  Ref1:Have used Microsoft solution for MAC format check.
        ///  http://msdn.microsoft.com/en-us/library/chtz265f.aspx
        /// </summary>
        /// <param name="macAddress"></param>
        /// <returns>Returns valid MAC or empty string</returns>
        private static string IsValidMAC(string macAddress)
        {
            // Empty means no match; callers test for emptiness, not for the returned text.
            string validMAC = String.Empty;

            //MAC with special chars 00:16:6B:A8:8F:C3
            if (macAddress.Length > 17)
            {
                return validMAC;
            }
            // Inputs over 17 characters were already turned away, so a 17-character match means
            // the whole input is in the separated form. Each separator is matched on its own, so
            // mixed forms such as 00:16-6B:A8-8F:C3 also match.
            Regex myRegex3 = new Regex("([0-9a-fA-F][0-9a-fA-F][:-]){5}([0-9a-fA-F][0-9a-fA-F])", RegexOptions.IgnoreCase);
            validMAC = myRegex3.Match(macAddress).Groups[0].Value;

            // A successful match of this pattern is always 17 characters long, so the length test
            // stands in for checking Success.
            if (validMAC.Length == 17)
                return validMAC;

            //MAC without special chars 001116AA85E6
            if (macAddress.Length > 12)
            {
                // At this point validMAC is empty, because the separated pattern found nothing.
                return validMAC;
            }
            // The input is now at most 12 characters, so a 12-character match covers the whole
            // string, as with 00166BA88FC3.
            Regex myRegex2 = new Regex("([0-9a-fA-F][0-9a-fA-F]){5}([0-9a-fA-F][0-9a-fA-F])", RegexOptions.IgnoreCase);
            validMAC = myRegex2.Match(macAddress).Groups[0].Value;

            if (validMAC.Length == 12)
                return validMAC;

            // Reached only when neither pattern matched, so the value returned here is empty.
            return validMAC;
        }
    }
}
