/*
 * Accepts a new component number for a PhantomKeypadButton only when no other button on the same
 * PhantomKeypad already has it. The number must also lie between 1 and a model-dependent maximum:
 * 2000 by default and 24 for the Ra3_Occwbdst control station type.
 */
using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ValidateComponentNumber : PreValidationBusinessRuleBase
    {
        #region Constructors
        /// <summary>
        /// Private; instances come only from Create.
        /// </summary>
        private ValidateComponentNumber(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }
        #endregion

        #region Methods

        #region Create
        /// <summary>
        /// Create a new instance of this business rule.
        /// </summary>
        public static ValidateComponentNumber Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ValidateComponentNumber(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion
        #region ValidateRule (FOR PROPERTY)

        /// <summary>
        /// Validates an Phantom Keypad Button .
        /// </summary>
        /// <param name="target">The target PhantomKeypadButton on which the rule runs.</param>
        /// <param name="propertyValue">The new value to assigned to the PhantomKeypadButton.</param>
        /// <returns>false, if the component number is already used or out of range, otherwise true.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Direct casts: the value must be a boxed ushort, and the target a PhantomKeypadButton
            // whose parent is a PhantomKeypad, or an InvalidCastException is thrown.
            ushort componentNumber = (ushort)propertyValue;

            PhantomKeypadButton phantomKeypadButton = (PhantomKeypadButton)target;

            PhantomKeypad phantomKeypad = (PhantomKeypad)phantomKeypadButton.BelridorParent;

            int maxSize = 2000;

            // Max is 24 buttons on a RA3_OCCWBDST
            if (phantomKeypad.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.Ra3_Occwbdst)
            {
                maxSize = 24;
            }

            // The button being edited is excluded, so keeping its own number passes. Example on an
            // Ra3_Occwbdst keypad: 24 is accepted if unused, while 25 and 0 are rejected; on other
            // keypads the upper limit is 2000. The expression maxSize + 1 - 1 equals maxSize.
            return phantomKeypad.ObservableButtons
                       .Where(p => p.ComponentNumber == componentNumber && p != phantomKeypadButton).Count() == 0
                   && componentNumber >= 1 && componentNumber <= maxSize + 1 - 1;
        }
        #endregion
        #endregion
    }
}
