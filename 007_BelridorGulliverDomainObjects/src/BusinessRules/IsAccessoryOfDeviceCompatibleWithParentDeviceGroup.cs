/*
 * Checks that an enclosure device's accessory model fits together with the enclosure and device
 * models, leaving the compatibility decision to ModelInfoController. The rule works in one of two
 * modes, chosen by which constructor and Create overload builds it. In command mode it vets a
 * MoveAllDevicesFromEnclosureCommand by testing every device of the moved enclosures against the
 * target enclosure's model. In property mode it checks an enclosure device when its
 * SelectedAccessory is set. Both modes report failures with code A0212.
 */
using System.Collections;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	internal class IsAccessoryOfDeviceCompatibleWithParentDeviceGroup : PreValidationBusinessRuleBase
    {
        #region c'tor

        /// <summary>
        /// init a new IsAccessoryOfDeviceCompatibleWithParentDeviceGroup business rule.
        /// </summary>
        /// <param name="domainObjectType">DomainObject type to be validated.</param>
        /// <param name="commandType">Command type to be validated.</param>
        /// <param name="errorMessageStringKey">Runtime error msg string key</param>
        private IsAccessoryOfDeviceCompatibleWithParentDeviceGroup(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.A0212;
        }

        /// <summary>
        /// private ctor
        /// </summary>
        private IsAccessoryOfDeviceCompatibleWithParentDeviceGroup(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.A0212;
        }


        #endregion

        #region factory method

        /// <summary>
        /// Create a IsAccessoryOfDeviceCompatibleWithParentDeviceGroup instance.
        /// </summary>
        /// <param name="domainObjectType">DomainObject type to be validated.</param>
        /// <param name="commandType">Command type to be validated.</param>
        /// <param name="errorMessageStringKey">Runtime error msg string key</param>
        /// <returns>IsAccessoryOfDeviceCompatibleWithParentDeviceGroup</returns>
        public static IsAccessoryOfDeviceCompatibleWithParentDeviceGroup Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new IsAccessoryOfDeviceCompatibleWithParentDeviceGroup(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Create
        /// </summary>
        public static IsAccessoryOfDeviceCompatibleWithParentDeviceGroup Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new IsAccessoryOfDeviceCompatibleWithParentDeviceGroup(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion

        #region ValidateRule

        /// <summary>
        /// Validate business rule
        /// </summary>
        /// <param name="command">ICommand to be validated.</param>
        /// <param name="target">IDomainObject to be validated.</param>
        /// <returns>true - rule passes; false = rule fails.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
		{
			// Stays true for any command or target other than a MoveAllDevicesFromEnclosureCommand
			// on an Enclosure.
			bool isValid = true;

            if (command is MoveAllDevicesFromEnclosureCommand && target is Enclosure)
			{
				Enclosure targetEnclosure = (Enclosure)target;
                // Command parameter 1 holds the moved objects; only the enclosures among them are
                // checked, and ToList builds the filtered list once before looping.
                IEnumerable<Enclosure> enclosuresToMove = ((command.CommandParameters[1] as IEnumerable<ProjectDomainObjectBase>).OfType<Enclosure>()).ToList();
                foreach (Enclosure enclosure in enclosuresToMove)
                {
                    foreach (EnclosureDevice enclDevice in enclosure.ObservableEnclosureDevices)
                    {
                        // Only the first available option is taken as the device's accessory; with
                        // none, null is passed as the accessory model.
                        AvailableOption availableAccessory = enclDevice.ChildAvailableOptions.FirstOrDefault();
                        if (ModelInfoController.GetController().IsAccessoryModelInfoCompatibleWithParentContainerAndDevice(targetEnclosure.ModelInfo, enclDevice.ModelInfo, availableAccessory?.AvailableOptionalModelInfo) == false)
                        {
                            // The first incompatible device rejects the whole move without
                            // checking the rest.
                            return false;
                        }
                    }
                }
			}

			return isValid;
		}

		/// <summary>
		/// Validate business rule
		/// </summary>
		/// <param name="target">IDomainObject to be validated.</param>
		/// <param name="propertyValue">selected accessory modelinfo</param>
		/// <returns>true - rule passes; false = rule fails.</returns>
		protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;
            if (target is EnclosureDevice)
            {
                // Changes to any other property pass unchecked.
                if (PropertyName == "SelectedAccessory")
                {
                    // The hard cast requires a ModelInfo; a null value stays null and is handed on
                    // as the accessory model.
                    ModelInfo accessoryModelInfo = (ModelInfo)propertyValue;
                    EnclosureDevice enclosureDevice = (EnclosureDevice)target;
                    // The result of the controller's compatibility check is the rule's result.
                    isValid = ModelInfoController.GetController().IsAccessoryModelInfoCompatibleWithParentContainerAndDevice(enclosureDevice.ParentPanel.ModelInfo, enclosureDevice.ModelInfo, accessoryModelInfo);
                }
            }

            return isValid;
        }
        #endregion
    }
}
