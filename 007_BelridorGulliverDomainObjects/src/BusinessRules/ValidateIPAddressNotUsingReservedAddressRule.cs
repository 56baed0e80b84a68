/*
 * Rejects an address that NetworkUtilities.IsIPAddressUsingReservedAddresses reports as reserved,
 * for whatever object type and property the rule is registered on. It reads nothing from the
 * target and looks at no DHCP setting, so the check is the same for every object. It matches
 * ValidateGatewayAddressNotUsingReservedAddressRule except for the utility method it calls.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validate rule ValidateIPAddressNotUsingReservedAddressRule.
    /// </summary>
    internal class ValidateIPAddressNotUsingReservedAddressRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the ValidateIPAddressNotUsingReservedAddressRule class.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateIPAddressNotUsingReservedAddressRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Create method of ValidateIPAddressNotUsingReservedAddressRule instance,you must use this method to create instance.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateIPAddressNotUsingReservedAddressRule instance</returns>
        public static ValidateIPAddressNotUsingReservedAddressRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The private constructor makes this the only way to build the rule, and the caller's
            // message key goes unchanged to the base class.
            return new ValidateIPAddressNotUsingReservedAddressRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validate rule execution.
        /// </summary> 
        /// <param name="target">Target domain object.</param>
        /// <param name="property">Propery Value.</param> 
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Values that are not an IPAddress reach the utility as null. A true answer from the
            // utility becomes a failed rule.
            if (NetworkUtilities.IsIPAddressUsingReservedAddresses(propertyValue as System.Net.IPAddress))
            {
                return false;
            }
            return true;
        }
    }
}
