/*
 * Checks a new default gateway address. A Processor must have one unless DHCP is enabled, and an
 * RFGateway must always have one. Only the presence of an address is tested, never its value, and
 * other object types pass.
 */
using System;
using System.Net;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ValidateDefaultGatewayAddressRule : PreValidationBusinessRuleBase
    {
        #region Constructors
        private ValidateDefaultGatewayAddressRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }
        #endregion

        #region Methods
        #region Create
        /// <summary>
        /// Create a new instance of this business rule.
        /// </summary> 
        public static ValidateDefaultGatewayAddressRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ValidateDefaultGatewayAddressRule(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        #region ValidateRule
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // A value that is not an IPAddress becomes null and is treated as a missing address.
            var networkValue = propertyValue as IPAddress;
            return IsIPAddressValid(target, networkValue);
        }
        #endregion

        private bool IsIPAddressValid(IDomainObject target, IPAddress ipaddress)
        {
            switch (target.ObjectType)
            {
                case ObjectType.Processor:
                    // Example: DHCP off with no address fails; DHCP on with no address passes.
                    if (!((Processor)target).DHCPEnabled && ipaddress == null)
                    {
                        return false;
                    }
                    break;
                case ObjectType.RFGateway:
                    if (ipaddress == null)
                    {
                        return false;
                    }
                    break;
            }
            // Any object type other than Processor and RFGateway ends here as valid.
            return true;
        }
        #endregion
    }
}
