/*
 * Rejects a link-local address set as the static IP address of a Processor, and leaves the test
 * itself to NetworkUtilities.IsLinkLocalIPAddress. The rule acts only when the target is a
 * Processor, the configured property is IPAddress, and DHCP is disabled on that processor. In
 * every other case it passes. The message key comes from the caller through Create.
 */
using System;
using System.Net;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validate rule ValidateIPAddressNotUsingLinkLocalAddressRule.
    /// </summary>
    internal class ValidateIPAddressNotUsingLinkLocalAddressRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the ValidateIPAddressNotUsingLinkLocalAddressRule class.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateIPAddressNotUsingLinkLocalAddressRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Create method of ValidateIPAddressNotUsingLinkLocalAddressRule instance,you must use this method to create instance.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateIPAddressNotUsingLinkLocalAddressRule instance</returns>
        public static ValidateIPAddressNotUsingLinkLocalAddressRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The private constructor makes this the only way to build the rule.
            return new ValidateIPAddressNotUsingLinkLocalAddressRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validate rule execution.
        /// </summary> 
        /// <param name="target">Target domain object.</param>
        /// <param name="property">Propery Value.</param> 
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;
            // Any other object type passes, even if the rule is registered for it.
            if (target.ObjectType == Infrastructure.DomainObjectFramework.ObjectType.Processor)
            {
                var processorDO = target as Processor;
                // If the rule is registered under any other property name, it passes without
                // checking.
                if (this.PropertyName == "IPAddress")
                {
                    // Values that are not an IPAddress become null here.
                    IPAddress ipAddress = propertyValue as System.Net.IPAddress;
                    // DHCP is tested first, so when DHCP is on the utility is never called and any
                    // address, link-local or not, passes.
                    if (processorDO.DHCPEnabled == false && NetworkUtilities.IsLinkLocalIPAddress(ipAddress))
                    {
                        isValid = false;
                    }
                }
            }
            return isValid;
        }
    }
}
