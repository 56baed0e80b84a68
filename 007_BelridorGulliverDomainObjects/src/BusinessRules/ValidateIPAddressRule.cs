using System;
using System.Net;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A pre-validation business rule to validate whether the IP address of a DomainObject is valid.
    /// </summary>
    internal class ValidateIPAddressRule : PreValidationBusinessRuleBase
    {
        #region Fields
        /// <summary>
        /// These names are compared with PropertyName to pick the processor-system check. A
        /// processor-system property not named here passes.
        /// </summary>
        private const string MulticastAddressProperty = "MulticastAddress";
        private const string PreferredDnsAddressProperty = "PreferredDnsAddress";
        private const string AlternateDnsAddressProperty = "AlternateDnsAddress";

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ValidateIPAddressRule class.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateIPAddressRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ValidateIPAddressRule class.
        /// </summary>
        /// <param name="commandType">Source command type.</param>
        /// <param name="domainObjectType">The target domain object type.</param>             
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateIPAddressRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create method of ValidateIPAddressRule instance,you must use this method to create instance.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateIPAddressRule instance</returns>
        public static ValidateIPAddressRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // This overload is chosen when the second argument is a string naming the property.
            return new ValidateIPAddressRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Create method of ValidateIPAddressRule instance,you must use this method to create instance.
        /// </summary>    
        /// <param name="commandType">Source command type.</param>
        /// <param name="domainObjectType">The target domain object type.</param>             
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateIPAddressRule instance.</returns>
        public static ValidateIPAddressRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // This overload is chosen when the second argument is a Type. The constructor passes
            // the command type to the base before the domain object type.
            return new ValidateIPAddressRule(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion

        #region User Methods
        /// <summary>
        /// Validate rule execution.
        /// </summary>
        /// <param name="target">Target domain object.</param>
        /// <param name="property">Propery Value.</param>
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Anything that is not an IPAddress becomes null, which counts as invalid only for the
            // processor-system properties.
            IPAddress ipAddress = propertyValue as IPAddress;
            return IsIPAddressValid(target, ipAddress);
        }

        /// <summary>
        /// Validate rule execution.
        /// </summary>
        /// <param name="command">Command object.</param>
        /// <param name="target">Target domain object.</param>        
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            AddNewProcessorSystemCommand addNewProcessorSystemCommand = command as AddNewProcessorSystemCommand;

            // Commands of any other type pass, because this path checks only the multicast address
            // of a new processor system.
            if (addNewProcessorSystemCommand == null)
            {
                return true;
            }

            // Only the command's MulticastAddress is checked, and for a processor system the
            // outcome still depends on PropertyName matching one of the constants above.
            return IsIPAddressValid(target, addNewProcessorSystemCommand.MulticastAddress);
        }

        /// <summary>
        /// Validates an IP Address and returns the results of the validation.
        /// </summary>
        /// <param name="target">Target domain object.</param>
        /// <param name="ipAddress">The IPAddress to be validated.</param>
        /// <returns>Returns true or false, based on the result of the validation.</returns>
        private bool IsIPAddressValid(IDomainObject target, IPAddress ipAddress)
        {
            bool isValid = true;
            switch (target.ObjectType)
            {
                case ObjectType.ProcessorSystem:
                    switch (this.PropertyName)
                    {
                        case MulticastAddressProperty:
                            {
                                if (ipAddress == null || ipAddress.Equals(IPAddress.Any))
                                {
                                    isValid = false;
                                }
                            }
                            break;
                        case PreferredDnsAddressProperty:
                        case AlternateDnsAddressProperty:
                            {
                                // DNS addresses fail only when missing. Unlike the multicast
                                // address, IPAddress.Any is accepted here.
                                if (ipAddress == null)
                                {
                                    isValid = false;
                                    /* Check if the IP Address is null*/
                                }
                            }
                            break;
                    }
                    break;
                case ObjectType.Processor:
                    {
                        // A static processor may not use IPAddress.Any. A null address passes, and
                        // with DHCP on any address passes.
                        if ((!(target as Processor).DHCPEnabled) && (ipAddress != null && ipAddress.Equals(IPAddress.Any)))
                        {
                            isValid = false;
                        }
                    }
                    break;
                case ObjectType.BelridorConnectBridge:
                    {
                        // This is the same test as for a processor, using the bridge's own DHCP
                        // setting.
                        if ((!(target as BelridorConnectBridge).DHCPEnabled) && (ipAddress != null && ipAddress.Equals(IPAddress.Any)))
                        {
                            isValid = false;
                        }
                    }
                    break;
                case ObjectType.UserDetail:
                    {
                        // User details reject IPAddress.Any with no DHCP condition, and a null
                        // address passes.
                        if ((ipAddress != null && ipAddress.Equals(IPAddress.Any)))
                        {
                            isValid = false;
                        }
                    }
                    break;
            }

            // Object types outside the switch keep the initial true.
            return isValid;
        }
        #endregion
    }
}
