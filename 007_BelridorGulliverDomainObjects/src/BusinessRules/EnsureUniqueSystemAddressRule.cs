/*
 * Rejects a multicast address for a ProcessorSystem when another processor system in the same
 * Domain already uses it. The check runs only while GulliverConfiguration enables multicast; with
 * multicast off every value passes. ValidateRule extracts the target and the proposed IPAddress
 * and hands them to IsIPAddressUnique, which scans the processor systems of the nearest Domain.
 * Both factories exist so the rule can be registered against a property or a command type.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System.Net;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Rule that validates whether the System Address for the processor system is unique.
    /// </summary>
    internal class EnsureUniqueSystemAddressRule : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EnsureUniqueSystemAddressRule"/> class.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        private EnsureUniqueSystemAddressRule( Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey )
            : base( domainObjectType, propertyName, errorMessageStringKey )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EnsureUniqueSystemAddressRule" /> class.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        private EnsureUniqueSystemAddressRule( Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey )
            : base( commandType, domainObjectType, errorMessageStringKey )
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Factory for registering the rule against a property, whose new value arrives as
        /// propertyValue.
        /// </summary>
        public static EnsureUniqueSystemAddressRule Create( Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey )
        {
            EnsureUniqueSystemAddressRule ensureUniqueSystemAddressRule = new( domainObjectType, propertyName, errorMessageStringKey );
            return ensureUniqueSystemAddressRule;
        }

        /// <summary>
        /// Factory for registering the rule against a command type; arguments reach the base in
        /// command-then-domain order.
        /// </summary>
        public static EnsureUniqueSystemAddressRule Create( Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey )
        {
            EnsureUniqueSystemAddressRule ensureUniqueSystemAddressRule = new( domainObjectType, commandType, errorMessageStringKey );
            return ensureUniqueSystemAddressRule;
        }
        #endregion

        #region Overridden methods

        protected override bool ValidateRule( IDomainObject target, object propertyValue )
        {
            // A value that is not an IPAddress becomes null, and IPAddress.Equals returns false
            // for null, so it never clashes.
            IPAddress ipAddressToBeSet = propertyValue as IPAddress;
            // Targets other than a ProcessorSystem pass.
            ProcessorSystem currentProcessorSystem = target as ProcessorSystem;
            bool status = true;
            if (currentProcessorSystem != null)
            {
                status = IsIPAddressUnique( currentProcessorSystem, ipAddressToBeSet );
            }
            return status;
        }
        #endregion

        #region Helper methods

        /// <summary>
        /// Determines whether the specified IP address is unique
        /// This method check if the domain object to be updated has the same multicast address as other processor systems.
        /// </summary>
        /// <param name="currentProcessorSystem">The current processor system.</param>
        /// <param name="ipAddressToBeSet">The ip address to be set.</param>
        /// <returns>
        ///   <c>true</c> if [is ip address unique] [the specified current processor system]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsIPAddressUnique(ProcessorSystem currentProcessorSystem, IPAddress ipAddressToBeSet)
        {
            // With multicast disabled addresses may repeat, so the rule passes.
            if (GulliverConfiguration.Instance.UseMulticast)
            {
                // The nearest Domain ancestor bounds the search; systems in other domains may
                // share an address.
                Domain parentDomain = currentProcessorSystem.GetAncestorObject(ObjectType.Domain) as Domain;
                foreach (ProcessorSystem processorSystem in parentDomain.GetChildProcessorSystems())
                {
                    // Comparing Ids skips the system being edited, so setting its current address
                    // again passes; if another system in the domain already holds the address, the
                    // rule fails.
                    if (processorSystem.Id != currentProcessorSystem.Id
                        && processorSystem.MulticastAddress.Equals(ipAddressToBeSet))
                    {
                        // One clash is enough to fail.
                        return false;
                    }
                }
            }

            // Reached when multicast is off or no other system in the domain holds the address.
            return true;
        }

        #endregion
    }
}
