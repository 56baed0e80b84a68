/*
 * Property-level pre-validation for a processor system's NTP server settings. It rejects a Static
 * configuration with a blank hostname and accepts every other value.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Services.Core.LAPFramework.Enums;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Built through Create with a domain object type and a property name rather than a command
    /// type. This means it runs when that property is set.
    /// </summary>
    internal class NtpServerHostnameMustBeProvidedWhenTypeIsStatic : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// This BR validate that Hostname cannot be empty or white space when NtpServerConfigurationType is set to Static.
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        private NtpServerHostnameMustBeProvidedWhenTypeIsStatic(Type domainObjectType, string propertyName,
                                                                      I18NStringKey errorMessageStringKey) :
            base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        internal static NtpServerHostnameMustBeProvidedWhenTypeIsStatic Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new NtpServerHostnameMustBeProvidedWhenTypeIsStatic(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var property = propertyValue as NtpServerProperties;
            // A null value, or any configuration type other than Static, passes without further
            // checks.
            if (property != null && property.ConfigurationType == NtpServerConfigurationType.Static)
            {
                // The target's currently stored NtpServerProperties must also already be Static. A
                // target that is not a ProcessorSystem, or one still on another type, passes even
                // when the new value is Static.
                if (target is ProcessorSystem processorSystem && processorSystem.NtpServerProperties.ConfigurationType == NtpServerConfigurationType.Static)
                {
                    // For example, a Hostname of null, "" or "   " returns false, and any text
                    // containing a non-space character returns true.
                    return !string.IsNullOrWhiteSpace(property.Hostname);
                }
            }

            return true;
        }
    }
}
