/*
 * Pre-validation rule that checks a device being assigned to a power supply output against the
 * links that output's power supply serves. The output's BelridorParent is taken as the power
 * supply, and the moving device is read from whichever of the two supported assignment commands
 * was issued. The assignment passes only if the moving device's communication link is one of the
 * power supply's link associations. Device-specific plug-in power supplies and shade enclosure
 * devices skip the check. The private constructor sets the error code the base class reports when
 * ValidateRule returns false, so instances are built only through Create.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// <see cref="Link"/> has a list of device that can be power supply devices
    /// this rule evaluates the command attempting to assign a device under link
    /// is not the same device that is providing power and thus should fail validation
    /// </summary>
    internal class PowerSupplyDeviceCannotProvidePowerOnOtherLink : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor for PowerSupplyDeviceCannotProvidePowerOnOtherLink.
        /// This class calls better constructor.
        /// </summary>
        /// <param name="commandType">The command to check.</param>
        /// <param name="domainObjectType">The target domain object type.</param>
        /// <param name="errorMessageStringKey">The key for the error message.</param>
        private PowerSupplyDeviceCannotProvidePowerOnOtherLink(Type commandType, Type domainObjectType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Replaces the base error code, so a failure of this rule is reported as the link
            // being unable to receive power for the assigned power supply device.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LinkCannotReceivePowerForAssignedPowerSupplyDevice;
        }

        /// <summary>
        /// Sets the default values for PowerSupplyDeviceCannotProvidePowerOnOtherLink.;
        /// </summary>
        /// <param name="commandType">The command to check.</param>
        /// <param name="domainObjectType">The target domain object type.</param>
        /// <param name="errorMessageStringKey">The key for the error message.</param>
        public static PowerSupplyDeviceCannotProvidePowerOnOtherLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new PowerSupplyDeviceCannotProvidePowerOnOtherLink(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates if command device can assign to link
        /// </summary>
        /// <param name="command">The command for the transfer device</param>
        /// <param name="target">The target <see cref="T:Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject" /></param>
        /// <returns>
        /// True if the rule is satisfied; otherwise, false.
        /// </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is the output the device is being placed on; its parent device is the
            // power supply whose link associations decide the result.
            var powerSupplyOutput = target as PowerSupplyOutput;
            var powSupplyDevice = powerSupplyOutput.BelridorParent as DomainDeviceBase;
            // Stays null unless the command is one of the two assignment types handled below.
            DomainDeviceBase commandDevice = null;

            //get the moving device
            if (command is AssignItemCommand assignItemCommand)
            {
                // Child is cast with as, so a child that is not a DomainDeviceBase leaves
                // commandDevice null.
                commandDevice = assignItemCommand.Child as DomainDeviceBase;
            }
            else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                // For the rearrange command, the device being moved comes directly from
                // DeviceToMove rather than from a child item.
                commandDevice = ((AssignAndReArrangeDevicesOnPowerSupplyOutput)command).DeviceToMove;
            }

            //special case for si11, does not need to validate against this rule.
            if (powSupplyDevice.IsDeviceSpecificPluginPowerSupply || (commandDevice != null && commandDevice.IsShadeEnclosureDevice()))
                return true;

            //get target device parent link, the link about to receive the device
            var linkAssociated = commandDevice?.LinkToCommunicationsMasterDevice;


            //Command is device moving into link, if data object device that links param parent enclosure power list
            return IsPowerSupplyDeviceAssignedToLink(linkAssociated, powSupplyDevice);
        }


        /// <summary>
        /// Iterates powersupply devices powering state for links
        /// command target device is a powersupply device moving into link against
        /// ensures power supply device can move into assignable links
        /// </summary>
        /// <param name="linkAssociated"></param>
        /// <param name="powerSupplyDevice"></param>
        /// <returns></returns>
        private bool IsPowerSupplyDeviceAssignedToLink(Link linkAssociated, DomainDeviceBase powerSupplyDevice)
        {
            // A power supply with no link associations is not limited to any link, and a device
            // with no link has nothing to compare against, so both cases pass.
            if (powerSupplyDevice.ObservablePowerSupplyLinkAssociations.Count == 0 || linkAssociated == null)
                return true;

            // Example: a supply associated with links A and B accepts a device whose link is B and
            // rejects one whose link is C.
            foreach (var linkAssociation in powerSupplyDevice.ObservablePowerSupplyLinkAssociations)
            {
                // The first association whose assigned link equals the device's link satisfies the
                // rule, so the remaining associations are not examined.
                if (linkAssociation.LinkAssignedTo == linkAssociated)
                {
                    return true;
                }
            }
            // Reached only when the supply has at least one association and none of them is the
            // device's link.
            return false;
        }
    }
}
