/*
 * Returns false for a device reorder on a link when the device at the drop point would land on a
 * power supply output that cannot carry it. It handles ReOrderDevicesOnLinkCommand on a Link, and
 * AssignAndReArrangeDevicesOnLink with a target device on a LinkNode. It reads the target device,
 * the source device and the next output from the command's object-array parameters, whose layout
 * differs by command. A Processor at the target, or at the head of the link when there is no
 * source device, also gives false.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Rule that validates if the device dragged from one link is inserted onto another link
    /// </summary>
    class ValidateDeviceReorderingOnLink : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// private constructor to avoid directly creating object with this type.
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        private ValidateDeviceReorderingOnLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Create a command related rule instance.
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static ValidateDeviceReorderingOnLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new ValidateDeviceReorderingOnLink(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// validations for command related rules.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Any other command, target type, or rearrange without a target device returns true.
            bool isRuleApplicable = true;

            bool isRearrangeDevices = command is AssignAndReArrangeDevicesOnLink && ((command as AssignAndReArrangeDevicesOnLink).DeviceAtTargetLocation) != null;

            if ((command is ReOrderDevicesOnLinkCommand && target is Link) || (isRearrangeDevices && target is LinkNode))
            {
                // The three values are read in sequence, from indices 3, 4 and 5 for the rearrange
                // command and from 0, 1 and 2 for the reorder command.
                int cmdParamIndex = isRearrangeDevices ? 3 : 0;

                object[] commandParameters = (object[])command.CommandParameters;
                DomainDeviceBase deviceAtTargetLocation = (DomainDeviceBase)commandParameters[cmdParamIndex++];
                DomainDeviceBase deviceAtSource = (DomainDeviceBase)commandParameters[cmdParamIndex++];
                PowerSupplyOutput nextPowerSupplyOutputAssigned = (PowerSupplyOutput)commandParameters[cmdParamIndex++];

                // The rearrange command carries its link at parameter index 1, while the reorder
                // command uses the target Link.
                System.Collections.ObjectModel.ReadOnlyCollection<ILinkAssignable> devicesOnLink = isRearrangeDevices ? ((Link)commandParameters[1]).DevicesOnLink : (target as Link).DevicesOnLink;

                if (deviceAtTargetLocation is Processor)
                {
                    isRuleApplicable = false;
                }
                else if (deviceAtSource == null)
                {
                    // With no source device, only the first device on the link is inspected, so
                    // the link must hold at least one device here.
                    if (devicesOnLink[0] is Processor)
                    {
                        isRuleApplicable = false;
                    }
                    else
                    {
                        isRuleApplicable = true;
                    }
                }
                else if (deviceAtTargetLocation.GetChildPowerSupplyOutput().Count == 0 && nextPowerSupplyOutputAssigned!=null)
                {
                    if (!nextPowerSupplyOutputAssigned.IsRemainingPowerAvailableForDevice(deviceAtTargetLocation))
                    {
                      // A lack of remaining power is tolerated when the target device is already
                      // assigned to that same output; otherwise the reorder is rejected.
                      if(deviceAtTargetLocation.PowerSupplyOutputAssignedTo==null || nextPowerSupplyOutputAssigned != deviceAtTargetLocation.PowerSupplyOutputAssignedTo)
                      {
                        isRuleApplicable = false;
                      }
                    }
                }

            }


            return isRuleApplicable;
        }
    }
}
