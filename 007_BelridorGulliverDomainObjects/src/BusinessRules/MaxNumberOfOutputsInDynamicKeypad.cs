/*
 * Refuses adding another output to a touch keypad once its output total reaches the limit given by
 * the keypad's device info. The check starts from a touchscreen function group and walks up to its
 * touchscreen ancestor.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaxNumberOfOutputsInDynamicKeypad : PreValidationBusinessRuleBase
    {
        private MaxNumberOfOutputsInDynamicKeypad(Type commandType, Type domainObjectType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an MaxNumberOfOutputsInDynamicKeypad of the specified type
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static MaxNumberOfOutputsInDynamicKeypad Create(Type commandType, Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfOutputsInDynamicKeypad(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            DynamicKeypad dynamicKeypad = null;
            // The ancestor of object type Touchscreen is taken as a DynamicKeypad, so the rule
            // depends on the target being a TouchscreenFunctionGroup inside one.
            dynamicKeypad = ((target as TouchscreenFunctionGroup).GetAncestorObject(ObjectType.Touchscreen) as DynamicKeypad);
            // The comparison is strictly less than: with a limit of 8, a keypad holding 7 outputs
            // passes and one holding 8 fails.
            var ruleSatisfied = dynamicKeypad.TouchscreenDeviceUserInterface.TotalOutputs <
                       dynamicKeypad.TouchscreenDeviceInfo.MaxNumberOfTouchscreenZoneUserInterfaces;

            if (!ruleSatisfied)
            {
                // The error code is set only on failure, to the code for too many outputs for the
                // keypad button size; a passing call leaves the field as it was.
                businessRulesErrorCodeEnum =
                    BusinessRulesErrorCodeEnum.NumberOfOutputsExceedsThresholdForGivenKeypadButtonSize;
            }
            return ruleSatisfied;
        }
    }
}
