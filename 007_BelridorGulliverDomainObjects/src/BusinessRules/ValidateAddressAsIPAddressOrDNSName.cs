/*
 * Accepts a processor-system address only when NetworkUtilities judges it a valid DNS name or,
 * failing that, a valid IP address. An empty or null address is allowed only while no assigned
 * processor reports IsIPAddressValidForTCPCommunication; once one does, the address is required
 * and must pass one of the two tests.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;
using System.Net.Sockets;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// To validate the address for Processors which use TCP
    /// </summary>
    internal class ValidateAddressAsIpAddressOrDnsName : PreValidationBusinessRuleBase
    {
        #region Private Constructors
        /// <summary>
        /// Class constructor for Business rule to determine whether string is valid for a domain object, number of domain objects, and a property
        /// </summary>
        /// <param name="domainObjectType">Domain object</param>
        /// <param name="propertyName">Property user is editing </param>
        /// <param name="errorMessageStringKey">Error message string key to look up in the string resources file</param>
        private ValidateAddressAsIpAddressOrDnsName(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }
        #endregion Private Constructors

        #region Public Methods

        /// <summary>
        /// Public factory method.
        /// </summary>
        /// <param name="domainObjectType">Domain object</param>
        /// <param name="propertyName">Property user is editing </param>
        /// /// <param name="errorMessageStringKey">Error message string key to look up in the string resources file</param>
        /// <returns></returns>
        public static ValidateAddressAsIpAddressOrDnsName Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Only a property-based rule can be built; there is no command overload.
            return new ValidateAddressAsIpAddressOrDnsName(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Validates the provided property value against business rule criteria
        /// </summary>
        /// <param name="target">The domain object on which the rule applies</param>
        /// <param name="propertyValue">Value of the property that is to be validated as a string</param>
        /// <returns>True if validation is successful. False otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // target is cast directly to ProcessorSystem, so the rule only works when registered
            // for that type.
            bool value = false;
            // When any assigned processor reports true this block is skipped, a null value is
            // rejected, and even an empty string goes through the name and address tests below.
            if (!((ProcessorSystem)target).ObservableAssignedProcessors.Any(proc => proc.IsIPAddressValidForTCPCommunication))
            {
                // if none of the Processors uses TCP communication, check the value in the field, just to ensure (*) required
                if (propertyValue == null || String.IsNullOrEmpty(propertyValue.ToString()))
                {
                    // Empty is accepted because no assigned processor uses the address for TCP
                    // communication.
                    value = true;
                    return value;
                }
            }
            if (propertyValue == null)
            {
                return value;
            }
            // The DNS test runs first and the IP test only when it fails, so a value accepted by
            // either one passes.
            value = NetworkUtilities.IsValidDNSName(propertyValue.ToString());
            //If value is not DNS name then check for IP(for back-compatibility with PCD)
            if (!value)
            {
                value = NetworkUtilities.IsValidIpAddress(propertyValue.ToString());
            }

            // False only when both tests reject the value.
            return value;
        }

        #endregion Protected Methods
    }
}
