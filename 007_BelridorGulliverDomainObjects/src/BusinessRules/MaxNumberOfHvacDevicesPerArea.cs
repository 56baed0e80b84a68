/*
 * Blocks putting a second third-party climate device into an area. For each of three command
 * shapes that can bring such a device in, it scans the receiving area and refuses the command if
 * any enclosure device there already counts as a third-party HVAC device. The check runs only for
 * two product types, and ValidateRule returns true at once for every other product. ValidateRule
 * is the base-class hook, ValidateRuleOnCommand picks out the command and its incoming device, and
 * IsAnyHvacDevicePresentInArea does the scan.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class validates that newly added area does not contain more than one HVAC device.
    /// </summary>
    internal class MaxNumberOfHvacDevicesPerArea : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        public MaxNumberOfHvacDevicesPerArea(Type commandType, Type domainObjectType,
            I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an MaxNumberOfHvacDevicesPerArea of the specified type
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static MaxNumberOfHvacDevicesPerArea Create(Type domainObjectType, Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            // The arguments are reordered here: Create takes the object type first, while the
            // constructor takes the command type first.
            return new MaxNumberOfHvacDevicesPerArea(commandType, domainObjectType, errorMessageStringKey);
        }

        #region PreValidationBusinessRuleBase Overriden Methods

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Any product type other than the two listed skips the rule entirely, so the add or
            // move is allowed.
            if ((GulliverConfiguration.Instance.ProductType != ProductType.QuantumResi) &&
                (GulliverConfiguration.Instance.ProductType != ProductType.TriPanelLCD))
                return true;

            return ValidateRuleOnCommand(command, target);
        }

        #endregion

        #region Private helper methods

        #region Private helper methods

        /// <summary>
        /// ValidateRuleOnCommand validates for command
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private bool ValidateRuleOnCommand(ICommand command, IDomainObject target)
        {
            // Starts as true, so an unmatched command type passes, and so does a matched command
            // whose incoming device is not third-party HVAC.
            var returnValue = true;

            if (command is AddNewAreaChildCommand addNewAreaChildCommand)
            {
                // The null-conditional chain yields null when model info or enclosure device info
                // is absent, and null == true is false, so such an add is not checked.
                if (addNewAreaChildCommand.ModelInfo?.EnclosureDeviceInfo?.EnclosureDeviceType
                    .IsThirdPartyHvacDevice() == true)
                {
                    // The target is cast straight to Area, so for this command the rule relies on
                    // being run against an area.
                    returnValue = !IsAnyHvacDevicePresentInArea((Area)target);
                }
            }
            else if (command is MoveChildCommand moveChildCommand)
            {
                // A moved enclosure is checked if any one of its devices is third-party HVAC;
                // moving any child that is not an enclosure is always allowed here.
                if (moveChildCommand.Child is Enclosure enclosure &&
                    enclosure.GetEnclosureDevices().Any(ed => ed.EnclosureDeviceType.IsThirdPartyHvacDevice()))
                {
                    returnValue = !IsAnyHvacDevicePresentInArea((Area)target);
                }
            }
            else if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
            {
                // Here the area comes from the command's parent object rather than from target,
                // and only children of type EnclosureDevice are checked.
                var addCommand = (AddNewGraphicalObjectAndAssociatedDomainObjectCommand)command;
                if (addCommand.ParentObject is Area area &&
                    addCommand.ChildObjectType == ObjectType.EnclosureDevice &&
                    addCommand.ModelInfo?.EnclosureDeviceInfo?.EnclosureDeviceType.IsThirdPartyHvacDevice() == true)
                {
                    returnValue = !IsAnyHvacDevicePresentInArea(area);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Checks if any of the hvac devices is already present in the area.
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        private bool IsAnyHvacDevicePresentInArea(Area area)
        {
            // One matching device anywhere in the area's enclosure devices is enough to refuse.
            return area.GetAllEnclosureDevices().Any(ed => ed.EnclosureDeviceType.IsThirdPartyHvacDevice());
        }

        #endregion

        #endregion
    }
}
