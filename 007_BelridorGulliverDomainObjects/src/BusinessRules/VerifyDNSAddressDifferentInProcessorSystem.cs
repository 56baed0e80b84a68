/*
 * Rejects a ProcessorSystem DNS change that would make the preferred and alternate DNS addresses
 * equal. The new value of whichever property is being set is compared with the current value of
 * the other.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Net;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// To verify whether the specified PDC IP address is different than DNS Address
    /// If different, then can complete the operation.
    /// </summary>
    internal class VerifyDNSAddressDifferentInProcessorSystem : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// These must match the property names the rule is registered with; otherwise the switch
        /// below matches nothing and the value is accepted.
        /// </summary>
        private const string PreferredDnsAddressProperty = "PreferredDnsAddress";
        private const string AlternateDnsAddressProperty = "AlternateDnsAddress";

        private VerifyDNSAddressDifferentInProcessorSystem(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }
        public static VerifyDNSAddressDifferentInProcessorSystem Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new VerifyDNSAddressDifferentInProcessorSystem(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;
            // Any other property name leaves isValid true.
            switch (PropertyName)
            {
                case PreferredDnsAddressProperty:
                    {
                        IPAddress preferredDnsAddress = (IPAddress)propertyValue;
                        // The static Equals compares the address values and treats two nulls as
                        // equal, so a null value is rejected while the other address is also null.
                        isValid = !Equals(((ProcessorSystem)target).AlternateDnsAddress, preferredDnsAddress);
                    }
                    break;

                case AlternateDnsAddressProperty:
                    {
                        IPAddress alternateDnsAddress = (IPAddress)propertyValue;
                        // This mirrors the preferred-address case: the new alternate address is
                        // compared with the current preferred address.
                        isValid = !Equals(((ProcessorSystem)target).PreferredDnsAddress, alternateDnsAddress);
                    }
                    break;

            }

            return isValid;
        }
    }
}
