/*
 * Pre-validation rule that rejects putting power supply enclosure devices on a link type they
 * report as incompatible. It covers two commands. When a single enclosure device is assigned and
 * rearranged, the link's type is read from the command's parameters. When a new standalone link is
 * created with devices assigned to it, every power supply among those devices is checked against
 * the MasterRepeater link type. Any other command and target combination passes.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class PowerSupplyLinkRestrictionsRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Adds nothing to the base constructor and keeps the base class's error code; callers
        /// build instances through Create.
        /// </summary>
        private PowerSupplyLinkRestrictionsRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {

        }
        /// <summary>
        /// Sets the default values for PowerSupplyLinkRestrictionsRule.;
        /// </summary>
        /// <param name="commandType">The command to check.</param>
        /// <param name="domainObjectType">The target domain object type.</param>
        /// <param name="errorMessageStringKey">The key for the error message.</param>
        public static PowerSupplyLinkRestrictionsRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new PowerSupplyLinkRestrictionsRule(commandType, domainObjectType, errorMessageStringKey);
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
            // Starts as satisfied so that commands and targets not matched below pass unchanged.
            var validationSatisfied = true;

            if(command is AssignPowerSupplyDeviceAndReArrange && target is EnclosureDevice)
            {
                var ed = (EnclosureDevice)target;
                // The link is read by position from the third command parameter, so this relies on
                // the order in which the command stores its parameters.
                var linkAssociated = command.CommandParameters[2] as Link;

                // The enclosure device decides compatibility from the link's type; a true result
                // fails the rule.
                if(ed.IncompatibleLinkTypeForDevice(linkAssociated.LinkInfo.LinkType))
                {
                    validationSatisfied = false;
                }
            }
            else if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
            {
                var devicesToMove = ((AddNewStandaloneQSLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                var area = target as IRootAreaParent;

                // When the command names no devices, every device in the target's root area is
                // checked instead.
                if(devicesToMove == null || devicesToMove.Count() == 0)
                {
                    devicesToMove = area.RootArea.GetAllDevices();
                }

                // Keeps only devices whose model has enclosure info with a power supply enclosure
                // type; other devices cannot fail this check. The filter is deferred and runs when
                // Any evaluates it.
                devicesToMove = devicesToMove.Where(device => (device.ModelInfo.EnclosureDeviceInfo != null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowerSupply()));

                // Any stops at the first incompatible supply, and no power supplies at all means
                // the rule passes. Example: three devices, one of them a supply incompatible with
                // MasterRepeater, make Any true and the rule false.
                validationSatisfied = !devicesToMove.Any(ed => ed.IncompatibleLinkTypeForDevice(LinkType.MasterRepeater));
            }

            return validationSatisfied;
        }
    }
}
