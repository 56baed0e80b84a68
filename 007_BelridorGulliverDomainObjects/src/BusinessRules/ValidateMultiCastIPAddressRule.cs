/*
 * When multicast is switched on in GulliverConfiguration, checks that the multicast address of a
 * design or processor system has 239 as its first byte and is not 239.255.255.255. The address
 * arrives either as a property value or from an AddNewProcessorSystemCommand, and both paths call
 * IsIPAddressValidMulticastIPAddress. With multicast switched off, or for any other object type,
 * every address passes. The message key comes from the caller through Create.
 */
using System;
using System.Net;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects;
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
    internal class ValidateMultiCastIPAddressRule : PreValidationBusinessRuleBase
    {
        #region Fields
        /// <summary>
        /// This address is parsed once per rule instance and compared by value with Equals, so only
        /// this exact address is excluded from the otherwise allowed first-byte range.
        /// </summary>
        readonly IPAddress MulticastAddressNotAllowed = IPAddress.Parse("239.255.255.255");
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ValidateMultiCastIPAddressRule class.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateMultiCastIPAddressRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Initializes a new instance of the ValidateMultiCastIPAddressRule class.
        /// </summary>
        /// <param name="commandType">Source command type.</param>
        /// <param name="domainObjectType">The target domain object type.</param>             
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateMultiCastIPAddressRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create method of ValidateMultiCastIPAddressRule instance,you must use this method to create instance.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateMultiCastIPAddressRule instance</returns>
        public static ValidateMultiCastIPAddressRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // This overload is chosen when the second argument is a string naming the property.
            return new ValidateMultiCastIPAddressRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Create method of ValidateMultiCastIPAddressRule instance,you must use this method to create instance.
        /// </summary>    
        /// <param name="commandType">Source command type.</param>
        /// <param name="domainObjectType">The target domain object type.</param>             
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateMultiCastIPAddressRule instance.</returns>
        public static ValidateMultiCastIPAddressRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // This overload is chosen when the second argument is a Type. The constructor passes
            // the command type to the base before the domain object type.
            return new ValidateMultiCastIPAddressRule(domainObjectType, commandType, errorMessageStringKey);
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
            // Values that are not an IPAddress become null here.
            IPAddress multiCastIPAdress = propertyValue as IPAddress;
            return IsIPAddressValidMulticastIPAddress(target, multiCastIPAdress);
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

            // Any command other than AddNewProcessorSystemCommand passes unchecked.
            if (addNewProcessorSystemCommand == null)
            {
                return true;
            }

            // The multicast address of the new processor system is taken from the command, and the
            // given target decides which object-type check applies.
            return IsIPAddressValidMulticastIPAddress(target, addNewProcessorSystemCommand.MulticastAddress);
        }

        /// <summary>
        /// Validates an IP Address and returns the results of the validation.
        /// </summary>
        /// <param name="target">Target domain object.</param>
        /// <param name="property">Propery Value.</param>
        /// <returns>If the rule has been validate.</returns>
        private bool IsIPAddressValidMulticastIPAddress(IDomainObject target, IPAddress multicastAddress)
        {
            // Design and ProcessorSystem share one check, and all other types fall through to the
            // final true.
            switch (target.ObjectType)
            {
                case ObjectType.Design:
                case ObjectType.ProcessorSystem:
                    {
                        // The configuration switch is read on every call, so changing it changes
                        // the outcome of the next validation.
                        if (!GulliverConfiguration.Instance.UseMulticast)
                        {
                            return true;
                        }
                        else if (multicastAddress == null || !multicastAddress.GetAddressBytes()[0].Equals(239) || multicastAddress.Equals(this.MulticastAddressNotAllowed))
                        {
                            return false;
                        }
                    }
                    break;
            }

            // This is reached both by a valid multicast address and by object types that are not
            // checked.
            return true;
        }
        #endregion
    }
}
