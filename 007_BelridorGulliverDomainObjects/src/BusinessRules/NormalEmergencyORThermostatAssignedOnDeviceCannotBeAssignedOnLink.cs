/*
 * Pre-validation rule that runs only for the product types accepted by
 * IsQuantumOrStandAloneOrMyRoomProduct and passes unconditionally for every other product. For
 * link assignment commands that target a LinkNode, it inspects the node's parent device. A load
 * control station with a switch leg on a switch leg controller raises its own exception. An
 * integration-type enclosure whose first available option carries optional model info makes the
 * rule fail. Independently, an AssignItemCommand fails when it moves a switch leg whose load
 * control station is already linked to a communications master. The base class reports failures
 * with the error code set in the constructor.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class NormalEmergencyORThermostatAssignedOnDeviceCannotBeAssignedOnLink : PreValidationBusinessRuleBase
    {
        private NormalEmergencyORThermostatAssignedOnDeviceCannotBeAssignedOnLink(Type commandType, Type domainObjectType, global::Belridor.Gulliver.Infrastructure.I18N.I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // The base reports this error code when the rule returns false. The exception thrown
            // further down carries the same code but its own message key.
            businessRulesErrorCodeEnum = global::Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.AssignmentNotPossible_Thermostat_nonLAP;
        }

        public static NormalEmergencyORThermostatAssignedOnDeviceCannotBeAssignedOnLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new NormalEmergencyORThermostatAssignedOnDeviceCannotBeAssignedOnLink(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                {
                    // Both assignment command types share this check, and it applies only when the
                    // target is a LinkNode.
                    if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
                    {
                        if (target is LinkNode)
                        {
                            // The parent is tried as each device type in turn. Each variable stays
                            // null unless the parent is of that type, and the two checks below run
                            // one after the other.
                            EnclosureDevice enclosureDevice = (((LinkNode)target)?.BelridorParent) as EnclosureDevice;
                            LoadControlStationDevice loadControlStationDevice = (((LinkNode)target)?.BelridorParent) as LoadControlStationDevice;
                            if (loadControlStationDevice != null)
                            {
                                bool isSwitchLegAssignedOnController = loadControlStationDevice.GetDeviceSwitchLegs().Any(swl => swl.IsAssignedToSwitchLegController);
                                if (isSwitchLegAssignedOnController)
                                {
                                    // Throwing here replaces the rule's own error message with the
                                    // LCSD-specific key, and it stops the enclosure check below
                                    // from running.
                                    throw new PreValidationException(I18NStringKey.LCSD_OnLAP_CannotBeAssignedOnQL, BusinessRulesErrorCodeEnum.AssignmentNotPossible_Thermostat_nonLAP);
                                }
                            }
                            // The conditions short-circuit left to right, so the EnclosureType
                            // test is reached only when an enclosure and its EnclosureInfo are
                            // both present. Only the option at index 0 is inspected.
                            if (enclosureDevice != null && enclosureDevice.ModelInfo.EnclosureInfo != null && enclosureDevice.ModelInfo.EnclosureInfo.EnclosureType == InfoObjects.ModelInfo.EnclosureType.Integration && enclosureDevice.ObservableAvailableOptions[0].AvailableOptionalModelInfo != null)
                            {
                                isValid = false;
                            }
                        }

                    }

                    // This check is separate from the block above, so a command could match both.
                    // Either one on its own is enough to set isValid to false.
                    if (command is AssignItemCommand)
                    {
                        SwitchLeg switchLeg = (((AssignItemCommand)command)?.Child) as SwitchLeg;
                        // The pattern match binds the parent as a LoadControlStationDevice. A
                        // switch leg under any other parent, or under a station with no
                        // communications master link, leaves the result valid.
                        if (switchLeg!= null&& switchLeg.BelridorParent is LoadControlStationDevice device && device.LinkToCommunicationsMasterDevice != null)
                        {
                            isValid = false;
                        }
                    }
                }
            }
            return isValid;
        }
    }

}
