/*
 * Rejects a gateway address that NetworkUtilities.IsIPAddressUsingReservedAddressesExceptZero
 * reports as reserved. The test itself is done entirely by that utility, and this rule only
 * inverts its answer. It differs from ValidateIPAddressNotUsingReservedAddressRule only in which
 * utility method it calls. The rule reads nothing from the target, so the result depends only on
 * the proposed address.
 */
using System;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validate rule ValidateGatewayAddressNotUsingReservedAddressRule.
    /// </summary>
    internal class ValidateGatewayAddressNotUsingReservedAddressRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the ValidateGatewayAddressNotUsingReservedAddressRule class.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateGatewayAddressNotUsingReservedAddressRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Create method of ValidateGatewayAddressNotUsingReservedAddressRule instance,you must use this method to create instance.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateGatewayAddressNotUsingReservedAddressRule instance</returns>
        public static ValidateGatewayAddressNotUsingReservedAddressRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The private constructor forces construction through this method, and the message key
            // given here is passed unchanged to the base class.
            return new ValidateGatewayAddressNotUsingReservedAddressRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validate rule execution.
        /// </summary> 
        /// <param name="target">Target domain object.</param>
        /// <param name="property">Propery Value.</param> 
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The value is cast with as, so anything that is not an IPAddress reaches the utility
            // as null, and the result then depends on how the utility treats null. A true answer
            // from the utility becomes a failed rule.
            if (NetworkUtilities.IsIPAddressUsingReservedAddressesExceptZero(propertyValue as System.Net.IPAddress))
            {
                return false;
            }
            return true;
        }
    }
}
