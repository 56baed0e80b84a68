/*
 * Pre-validation rule that limits each power supply output to powering one shade enclosure device.
 * The device being assigned is read from one of two assignment command types, and any other
 * command passes at once. When that device is a shade, the devices already drawing power from the
 * output are counted for shades. The assignment fails if that count is one. The output itself
 * comes from the target, and only the devices listed on it are consulted.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A <see cref="PowerSupplyOutput"/> can provide power to a single shade only;
    /// this rule fails validation when a shade is assigned to an output
    /// that already powers a shade
    /// </summary>
    internal class PowerSupplyOutputCanProvidePowerToSingleShadeOnly : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor for PowerSupplyOutputCanProvidePowerToSingleShadeOnly.
        /// This class calls better constructor.
        /// </summary>
        /// <param name="commandType">The command to check.</param>
        /// <param name="domainObjectType">The target domain object type.</param>
        /// <param name="errorMessageStringKey">The key for the error message.</param>
        private PowerSupplyOutputCanProvidePowerToSingleShadeOnly(Type commandType, Type domainObjectType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Sets the default values for PowerSupplyOutputCanProvidePowerToSingleShadeOnly.;
        /// </summary>
        /// <param name="commandType">The command to check.</param>
        /// <param name="domainObjectType">The target domain object type.</param>
        /// <param name="errorMessageStringKey">The key for the error message.</param>
        public static PowerSupplyOutputCanProvidePowerToSingleShadeOnly Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new PowerSupplyOutputCanProvidePowerToSingleShadeOnly(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates if command device can assign to the power supply output
        /// </summary>
        /// <param name="command">The command for the transfer device</param>
        /// <param name="target">The target <see cref="T:Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject" /></param>
        /// <returns>
        /// True if the rule is satisfied; otherwise, false.
        /// </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is the output receiving the device; its list of powered devices is what
            // the shade count below is taken from.
            var powerSupplyOutput = target as PowerSupplyOutput;
            var belridorDevice = powerSupplyOutput.BelridorParent as DomainDeviceBase;
            DomainDeviceBase commandDevice = null;

            //get the moving device
            if (command is AssignItemCommand assignItemCommand)
            {
                // A child that is not a DomainDeviceBase leaves commandDevice null, which lets the
                // assignment pass at the end.
                commandDevice = assignItemCommand.Child as DomainDeviceBase;
            }
            else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                // For the rearrange command, the moving device comes directly from DeviceToMove.
                commandDevice = ((AssignAndReArrangeDevicesOnPowerSupplyOutput)command).DeviceToMove;
            }
            else
            {
                // Commands other than the two assignment types fall outside this rule and are
                // accepted.
                return true;
            }

            // If the command is for a shade device, ensure there are not other shades on the output
            if (commandDevice != null && commandDevice.IsShadeEnclosureDevice())
            {
                // Counts shade enclosure devices among those already listed on the output; if the
                // moving device is already listed there, it is counted as well.
                var numberOfShadesOnOutput = powerSupplyOutput.ObservableAssignedPowerDrawnDevices.Count(d => d.IsShadeEnclosureDevice());
                // Only a count of exactly one fails. For example, an output powering one shade and
                // two other devices rejects a new shade, while an output with no shade accepts it.
                if (numberOfShadesOnOutput == 1)
                {
                    return false;
                }
            }

            // Non-shade devices, a null moving device, and outputs without a shade all reach this
            // point and pass.
            return true;
        }
    }
}
