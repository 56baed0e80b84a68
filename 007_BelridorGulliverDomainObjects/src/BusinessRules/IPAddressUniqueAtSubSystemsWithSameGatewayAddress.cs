/*
 * Checks that a processor or connect bridge does not take a static IP address that is already used
 * within the processor systems sharing its default gateway. ValidateRule branches on the target
 * type and on the property being set. A processor's IPAddress or DefaultGateway change goes to
 * ValidateUniqueIPAddressForEachProcessor, which gets the incoming value and the processor's other
 * current value. A connect bridge is checked inline, and only against processors. While the static
 * IgnoreFutureDuplicatesForIPAddresses switch on ProcessorSystem is set, every path passes.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Net;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class IPAddressUniqueAtSubSystemsWithSameGatewayAddress : PreValidationBusinessRuleBase
    {
        #region c'tor
        /// <summary>
        /// c'tor
        /// </summary>
        private IPAddressUniqueAtSubSystemsWithSameGatewayAddress(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Failures of this rule are tagged with error code A0006.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.A0006;
        }
        #endregion

        #region factory method
        /// <summary>
        /// Create
        /// </summary>
        public static IPAddressUniqueAtSubSystemsWithSameGatewayAddress Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new IPAddressUniqueAtSubSystemsWithSameGatewayAddress(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion

        #region ValidateRule
        /// <summary>
        /// Validate Rule
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Starts out valid and branches can only set it to false, so a target that is neither
            // a Processor nor a BelridorConnectBridge always passes.
            bool isValid = true;

            // When this static switch is set, no check runs and the rule returns true.
            if (!ProcessorSystem.IgnoreFutureDuplicatesForIPAddresses)
            {
                if (target is Processor)
                {
                    Processor processor = target as Processor;
                    Domain domain = processor.Domain;
                    switch (PropertyName)
                    {
                        case "IPAddress":
                            // A null value, or one that is not an IPAddress, means no static
                            // address is being set, so the processor branch passes without
                            // scanning.
                            IPAddress ipAddress = propertyValue as IPAddress;
                            if (ipAddress == null)
                            {
                                break;
                            }
                            IPAddress defaultGatewayIPAddress = processor.ProcessorSystemAssignedTo.DefaultGateway;
                            isValid = ValidateUniqueIPAddressForEachProcessor(domain, processor, ipAddress, defaultGatewayIPAddress);
                            break;
                        case "DefaultGateway":
                            // Here the incoming value is the candidate gateway and the address is
                            // the processor's existing one, so a gateway change fails if the
                            // current address is already used under the new gateway; a null
                            // gateway matches no system and passes.
                            IPAddress defaultGateway = propertyValue as IPAddress;
                            IPAddress processorIPAddress = processor.IPAddress;
                            isValid = ValidateUniqueIPAddressForEachProcessor(domain, processor, processorIPAddress, defaultGateway);
                            break;
                        default:
                            break;
                    }
                }

                // A bridge fails only when both it and a processor have DHCP off and share the
                // address; other bridges are not compared.
                if (target is BelridorConnectBridge)
                {
                    BelridorConnectBridge belridorConnectBridge = target as BelridorConnectBridge;
                    if (belridorConnectBridge != null)
                    {
                        Domain domain = belridorConnectBridge.Domain;

                        IPAddress ipAddress = propertyValue as IPAddress;
                        if (ipAddress != null)
                        {
                            foreach (ProcessorSystem processorSystem in domain.GetChildProcessorSystems())
                            {
                                // Systems are matched by gateway value rather than by identity, so
                                // the bridge's own system is scanned as well.
                                if (belridorConnectBridge.ProcessorSystemAssignedTo?.DefaultGateway != null && belridorConnectBridge.ProcessorSystemAssignedTo.DefaultGateway.Equals(processorSystem.DefaultGateway))
                                {
                                    foreach (Processor processor in processorSystem.GetAssignedProcessors())
                                    {
                                        if (!belridorConnectBridge.DHCPEnabled && ipAddress.Equals(processor.IPAddress) && !processor.DHCPEnabled)
                                        {
                                            isValid = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Returns false when, in any system whose gateway equals defaultGatewayIPAddress, another
        /// processor or that system's connect bridge already holds ipAddress. Only the DHCP flag of
        /// the processor being validated is consulted, so a processor on DHCP always passes.
        /// </summary>
        private bool ValidateUniqueIPAddressForEachProcessor(Domain domain, Processor processor, IPAddress ipAddress, IPAddress defaultGatewayIPAddress)
        {
            bool isValid = true;

            foreach (ProcessorSystem processorSystem in domain.GetChildProcessorSystems())
            {
                if (ipAddress != null && defaultGatewayIPAddress != null && defaultGatewayIPAddress.Equals(processorSystem.DefaultGateway))
                {
                    foreach (Processor assignedProcessor in processorSystem.GetAssignedProcessors())
                    {
                        // ReferenceEquals skips the processor itself, so its own current address
                        // never counts as a clash.
                        if (ipAddress.Equals(assignedProcessor.IPAddress) && !ReferenceEquals(assignedProcessor, processor) && !processor.DHCPEnabled)
                        {
                            isValid = false;
                        }
                    }

                    // The system's assigned connect bridge, if there is one, also counts as a
                    // holder of the address.
                    if (processorSystem.AssignedConnectBridge != null && ipAddress.Equals(processorSystem.AssignedConnectBridge.IPAddress) && !processor.DHCPEnabled)
                    {
                        isValid = false;
                    }
                }
            }
            return isValid;
        }
        #endregion
    }
}
