/*
 * Limits the third-party devices on a processor's Ethernet link to five, for the product types
 * selected by IsQuantumOrMyRoomOrHWQSOrRadioRa3 only. Assigning a third-party device to a full
 * processor throws PreValidationException. Adding a processor to a processor system, or removing
 * its first processor, is refused when CanAssignEthernetDevice finds that the processor concerned
 * already holds more than five.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Represents The business rule to limit that maximum number of ethernet devices supported on pod processor at a time
    /// </summary>
    internal class MaxNumberOfEthernetDevicesCanBeAssignedOnEthernetLink : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Also passed to PreValidationException as the count shown in the error message.
        /// </summary>
        private const uint MaxThirdPartyDevicesOnEthernetLink = 5;

        private MaxNumberOfEthernetDevicesCanBeAssignedOnEthernetLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfEthernetDevicesOnEthernetLink;
        }

        /// <summary>
        /// Generates an instance of the business rule.
        /// </summary>
        /// <param name="domainObjectType"><inheritdoc cref="PreValidationBusinessRuleBase.PreValidationBusinessRuleBase(Type, I18NStringKey)"/></param>
        /// <param name="commandType"><inheritdoc cref="PreValidationBusinessRuleBase.PreValidationBusinessRuleBase(Type, Type, I18NStringKey)"/></param>
        /// <param name="errorMessageStringKey"><inheritdoc cref="PreValidationBusinessRuleBase.PreValidationBusinessRuleBase(Type, Type, I18NStringKey)"/></param>
        /// <returns></returns>
        public static MaxNumberOfEthernetDevicesCanBeAssignedOnEthernetLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfEthernetDevicesCanBeAssignedOnEthernetLink(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Determines if the command can be executed based on which products are in the project.
        /// </summary>
        /// <param name="command">The command being executed.</param>
        /// <param name="target">The target device of the command.</param>
        /// <returns><c>true</c> if the ethernet link capacity is not exceeded by the command, <c>false</c> otherwise</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool canExecuteCommand = true;
            // For other product types every command passes.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
            {

                // Commands are split into assignments, which cover both third-party devices and
                // processors, and unassignments, which cover only processors.
                AssignItemCommand assignItemCommand = (command as AssignItemCommand);
                if (assignItemCommand != null)
                {
                    Processor consumerKeypadParent = target as Processor;

                    // Uses an at-least comparison: with five or more devices already on the processor
                    // the next one throws, while four let the fifth through.
                    if (consumerKeypadParent != null && assignItemCommand.Child is ThirdPartyDevice)
                    {
                        if (consumerKeypadParent.ObservableThirdPartyDevices.Count >= MaxThirdPartyDevicesOnEthernetLink)
                        {
                            throw new PreValidationException(I18NStringKey.ETHERNET_EXCEED_COUNT_ON_LINK, businessRulesErrorCodeEnum, MaxThirdPartyDevicesOnEthernetLink);
                        }
                    }
                    else
                    {
                        ProcessorSystem processorSystem = target as ProcessorSystem;

                        if (processorSystem != null)
                        {
                            Processor processor = assignItemCommand.Child as Processor;

                            if (processor != null)
                            {
                                // Gets the next free processor number in the system, to compare
                                // with the first processor's one-based address.
                                uint dropNumberOfEthernetLink = processorSystem.GetNextAvailableProcessorNumberInSystem();
                                
                                //DropNumber is increased.
                                if (processorSystem.GetFirstProcessor() != null &&  dropNumberOfEthernetLink < processorSystem.GetFirstProcessor().AddressOfProcessorInSystemOneBased &&
                                    CanAssignEthernetDevice(processor))
                                {
                                    // Refused when a first processor exists, the next free number
                                    // is below its address and the processor being added already
                                    // carries more than five third-party devices; for example,
                                    // next number 1, first processor at address 2 and six devices
                                    // gives a refusal.
                                    canExecuteCommand = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Only an unassign from a ProcessorSystem is checked; all other commands pass.
                    UnassignItemCommand unassignItemCommand = (command as UnassignItemCommand);

                    if (unassignItemCommand != null && target is ProcessorSystem)
                    {
                        Processor processor = unassignItemCommand.Child as Processor;
                        // Only removing the first processor is checked, against the processor
                        // adjacent to it as returned by GetAdjacentProcessor.
                        if (processor != null && processor.IsFirstProcessor)
                        {
                            Processor adjacentProcessor = processor.GetAdjacentProcessor();
                            // A null adjacent processor lets the removal through.
                            if (adjacentProcessor != null && CanAssignEthernetDevice(adjacentProcessor))
                            {
                                canExecuteCommand = false;
                            }
                        }
                    }
                }
            }
            return canExecuteCommand;
        }

        /// <summary>
        /// Determines if the processor has more third party devices assigned than the ethernet link supports.
        /// </summary>
        /// <param name="processor"> The processor to check for.</param>
        /// <returns>Whether the processor's third party devices exceed the ethernet link capacity.</returns>
        private static bool CanAssignEthernetDevice(Processor processor)
        {
            // Returns true when the processor holds more than five third-party devices, so callers
            // treat true as grounds to refuse: six devices give true, five give false.
            return processor.GetAssignedThirdPartyDevices().Count > MaxThirdPartyDevicesOnEthernetLink;
        }
    }
}
