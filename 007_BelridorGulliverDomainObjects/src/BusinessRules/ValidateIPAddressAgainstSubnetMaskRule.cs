/*
 * Checks that a static IP address lies inside its subnet mask, whichever of the two is being
 * changed. For a Processor or a BelridorConnectBridge, the new value fills one side and the stored
 * value of the other side is read from the target. For a ProcessorSystem, the new mask is tested
 * against every statically addressed processor in the system, and an exception is thrown at the
 * first mismatch. Processors with DHCP enabled always pass. The final decision is left to
 * NetworkUtilities.IsIPAddressValidAgainstSubnetMask.
 */
using System;
using System.Net;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validate rule ValidateIPAddressAgainstSubnetMaskRule.
    /// </summary>
    internal class ValidateIPAddressAgainstSubnetMaskRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the ValidateIPAddressAgainstSubnetMaskRule class.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateIPAddressAgainstSubnetMaskRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Create method of ValidateIPAddressAgainstSubnetMaskRule instance,you must use this method to create instance.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateIPAddressAgainstSubnetMaskRule instance.</returns>
        public static ValidateIPAddressAgainstSubnetMaskRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The private constructor makes this the only way to build the rule.
            return new ValidateIPAddressAgainstSubnetMaskRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validate rule execution.
        /// </summary>
        /// <param name="target">Target domain object.</param>
        /// <param name="propertyValue">Propery Value.</param>
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Both values start null. Any object type or property name not handled below reaches
            // the final check with whatever is still null here.
            IPAddress ipAddress = null;
            IPAddress subnetMask = null;
            // Only the Processor branch sets this flag, so bridges and processor systems never get
            // the DHCP exemption.
            bool isDhcpEnabled = false;
            switch (target.ObjectType)
            {
                case ObjectType.Processor:
                    var processor = target as Processor;
                    isDhcpEnabled = processor.DHCPEnabled;
                    // The configured property name decides which side is the new value. A name
                    // other than these two leaves both sides null.
                    switch (this.PropertyName)
                    {
                        case "IPAddress":
                            {
                                ipAddress = propertyValue as IPAddress;
                                // The stored mask is read only when the processor belongs to a
                                // processor system. Otherwise the mask stays null for the final
                                // check.
                                if (processor.ProcessorSystemAssignedTo != null)
                                {
                                    subnetMask = processor.SubnetMask;
                                }
                            }
                            break;
                        case "SubnetMask":
                            {
                                subnetMask = propertyValue as IPAddress;
                                // When the mask changes, it is tested against the processor's
                                // stored address.
                                ipAddress = processor.IPAddress;
                            }
                            break;
                    }
                    break;
                // This branch pairs the values the same way as for a processor, but the bridge's
                // DHCP setting is not read.
                case ObjectType.BelridorConnectBridge:
                    var mylutronBridge = target as BelridorConnectBridge;
                    switch (this.PropertyName)
                    {
                        case "IPAddress":
                            {
                                ipAddress = propertyValue as System.Net.IPAddress;
                                // As with a processor, the stored mask is used only when the
                                // bridge is assigned to a processor system.
                                if (mylutronBridge.ProcessorSystemAssignedTo != null)
                                {
                                    subnetMask = mylutronBridge.SubnetMask;
                                }
                            }
                            break;
                        case "SubnetMask":
                            {
                                subnetMask = propertyValue as System.Net.IPAddress;
                                ipAddress = mylutronBridge.IPAddress;
                            }
                            break;
                    }
                    break;
                case ObjectType.ProcessorSystem:

                    var processorSystem = target as ProcessorSystem;
                    // At the system level, the new value is always treated as the mask, whatever
                    // the property name.
                    subnetMask = propertyValue as IPAddress;
                    foreach (Processor processorDO in processorSystem.ObservableAssignedProcessors)
                    {
                        // Only statically addressed processors are tested, and processors with
                        // DHCP enabled are skipped.
                        if (processorDO.DHCPEnabled == false)
                        {
                            // The exception stops validation at the first processor that fails. It
                            // carries its own message key rather than the rule's key.
                            if (!NetworkUtilities.IsIPAddressValidAgainstSubnetMask(processorDO.IPAddress, subnetMask))
                            {
                                // Processor system level subnet mask can't be changed if any static processor address is not valid against it.

                                throw new PreValidationException(I18NStringKey.BusinessRuleErrorMessage_ProcessorSystem_ChangeSubnetMask);
                            }
                        }
                    }
                    // After the loop, ipAddress is still null, so the result then depends on how
                    // the utility treats a null address paired with the new mask.
                    break;
            }
            // The DHCP exemption is applied after the switch, so for a DHCP processor the values
            // read above are ignored.
            if (isDhcpEnabled == true)
            {
                return true;
            }

            // The utility decides whether the address fits the mask, and its answer is returned
            // unchanged.
            if (!NetworkUtilities.IsIPAddressValidAgainstSubnetMask(ipAddress, subnetMask))
            {
                return false;
            }
            return true;
        }
    }
}
