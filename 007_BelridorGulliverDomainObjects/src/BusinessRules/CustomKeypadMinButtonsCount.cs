/*
 * Stops a button change on a custom QS keypad from leaving the device with too few ordinary
 * buttons; raise/lower and IR buttons do not count as ordinary. It runs before an
 * UpdateButtonForCustomKeypadCommand and compares the device's current child buttons with the
 * button type the command previously selected. On failure it throws a PreValidationException
 * instead of returning false, so the only value ValidateRule returns is true.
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
    /// Class represents the button count validation for custom keypad
    /// if the current count is 0 one buttons is allowed to be added but if the current count is 1 then no buttons are allowed to be created.
    /// </summary>
    class CustomKeypadMinButtonsCount : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Prevents a default instance of the CustomKeypadMinButtonsCount class from being created.
        /// </summary>
        /// <param name="commandType">Associated Command Type of the Business Rule.</param>
        /// <param name="domainObjectType">Associated Domain Object Type of the Business Rule.</param>
        /// <param name="errorMessageStringKey">I18NString to be displayed in the client application, if the business rule is broken.</param>
        private CustomKeypadMinButtonsCount(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code of the rule; the exception thrown on failure carries the same
            // CustomQS_Validation code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CustomQS_Validation;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Creates an instance of CustomKeypadMinButtonsCount business rule.
        /// </summary>
        /// <param name="commandType">The type of the command to which the business rule applies to belongs.</param>
        /// <param name="domainObjectType">The type of the object to which the property the business rule applies to belongs.</param>
        /// <param name="errorMessageStringKey">String key for the string to be displayed in case the property breaks the business rule.</param>
        /// <returns>Instance of CustomKeypadMinButtonsCount business rule.</returns>
        public static CustomKeypadMinButtonsCount Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CustomKeypadMinButtonsCount(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Perform the required processing to enforce this business rule for PreValidation.
        /// Filpped the bool return type as per the PropertyBusinessRuleBase.cs
        /// If Prevalidation fails exception is thrown
        /// In the case the CommandStart is called by others like graphics associate etc then BROKENBusinessrules list is populated with these exception.
        /// </summary>
        /// <param name="command">Command being validated.</param>
        /// <param name="target">Device currently owning this buttons.</param>
        /// <returns>Return true if the minimum of single button is assigned to device else returns false and throws exception.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // target is expected to be a ControlStationDevice; with any other target nothing is
            // checked and the rule passes.
            ControlStationDevice device = target as ControlStationDevice;
            // cmd is read only after the device checks pass, so it must be an
            // UpdateButtonForCustomKeypadCommand whenever the device is a custom QS keypad.
            UpdateButtonForCustomKeypadCommand cmd = command as UpdateButtonForCustomKeypadCommand;
            bool isValidated = true;

            // A previous selection of None skips the count check entirely.
            if (device != null && device.IsCustomQSKeypad && cmd.PreviousSelectedCustomButtonType != CustomKeypadButtonType.None)
            {
                if (cmd.PreviousSelectedCustomButtonType == CustomKeypadButtonType.RaiseLowerAndIRButtonWithStopButton ||
                    cmd.PreviousSelectedCustomButtonType == CustomKeypadButtonType.RaiseLowerAndIRButtonWithoutStopButton)
                {
                    // After a raise/lower-with-IR selection, with or without a stop button, one
                    // ordinary button is enough. Example: a device with one ordinary button and
                    // two raise/lower buttons counts 1, which passes here.
                    isValidated = device.ChildButtons.Count(b => !IsRaiseLowerOrIRButton(b)) >= 1;
                }
                else
                {
                    // Any other previous type needs at least two ordinary buttons, so the same
                    // device counting 1 fails.
                    isValidated = device.ChildButtons.Count(b => !IsRaiseLowerOrIRButton(b)) > 1;
                }
            }

            // A failed count throws with the CustomQSDeviceAddValidation message key and the
            // CustomQS_Validation code, so the return below is reached only when isValidated is
            // true.
            if (!isValidated)
            {
                // Doing the hanlding for Purging the Device,Buttons if the Domain Device Add command fails and as a result of that domain ojects remains in POST.
                // So when later on we are trying to increase the button count of custom keypad, it fails with Error: "Operation not allowed."
                throw new PreValidationException(StringKeysCIR.CustomQSDeviceAddValidation, BusinessRulesErrorCodeEnum.CustomQS_Validation);
            }

            return isValidated;
        }
        
        /// <summary>
        /// Returns true if raise or lower is included in the keypad's button.
        /// </summary>
        /// <param name="keypadButton">Keypad button.</param>
        /// <returns>return true if the button is a raise/lower or IR button.</returns>
        private bool IsRaiseLowerOrIRButton(KeypadButton keypadButton)
        {
            // A raise/lower button is excluded from the count whatever its IR flag says.
            if (keypadButton.IsSeeTouchRaiseLowerButton)
            {
                return true;
            }

            // A null IsIRButton counts as not IR, so such a button is treated as ordinary.
            return keypadButton.IsIRButton.HasValue ? keypadButton.IsIRButton.Value : false;
        }

        #endregion
    }
}
