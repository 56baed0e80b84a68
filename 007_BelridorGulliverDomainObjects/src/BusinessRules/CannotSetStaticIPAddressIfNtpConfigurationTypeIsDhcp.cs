/*
 * Property rule that refuses turning DHCP off on a Processor, and so setting a static IP address,
 * while that processor's system takes its NTP settings from DHCP.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Built from a domain object type and a property name instead of a command type, and validates
    /// through the (target, propertyValue) overload.
    /// </summary>
    internal class CannotSetStaticIPAddressIfNtpConfigurationTypeIsDhcp : PreValidationBusinessRuleBase
    {
        private CannotSetStaticIPAddressIfNtpConfigurationTypeIsDhcp(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        internal static CannotSetStaticIPAddressIfNtpConfigurationTypeIsDhcp Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            CannotSetStaticIPAddressIfNtpConfigurationTypeIsDhcp retValue = new CannotSetStaticIPAddressIfNtpConfigurationTypeIsDhcp(domainObjectType, propertyName, errorMessageStringKey);
            return retValue;
        }

        /// <summary>
        /// Validation of business rule.
        /// </summary>
        /// <param name="target">The target object for setting value.</param>
        /// <param name="propertyValue">The set value for the corresponding property.</param>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Values that are not bool always pass; the value is read as a DHCP flag, so false
            // means a static address.
            if (propertyValue is bool)
            {
                bool isDHCP = (bool)propertyValue;
                // The null-conditional makes the comparison false when the processor has no system
                // assigned, so such a processor passes, as does any non-Processor target.
                if (!isDHCP && (target as Processor) is { } processor && (processor.ProcessorSystemAssignedTo?.NtpServerProperties.ConfigurationType == Services.Core.LAPFramework.Enums.NtpServerConfigurationType.DHCP))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
