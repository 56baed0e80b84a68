/*
 * Refuses a command when the targeted touchscreen device user interface already holds as many area
 * user interfaces as its dynamic keypad's device info permits. The command itself is not examined.
 * The limit comes from the DynamicKeypad found by walking up from the target, and the count of
 * area user interfaces comes from the target's children.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Business Rule class MaxNumberofTouchscreenAreaUserInterfaces
    /// </summary>
    internal class MaxNumberOfTouchscreenAreaUserInterfaces : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxNumberOfTouchscreenAreaUserInterfaces"/> class
        /// </summary>
        /// <param name="commandType">
        /// command to which business rule belongs.
        /// </param>
        /// <param name="domainObjectType">
        /// Domain Object type on which business rule needs to be executed
        /// </param>
        /// <param name="errorMessageStringKey">
        /// Localized Error message.
        /// </param>
        private MaxNumberOfTouchscreenAreaUserInterfaces(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates instance of MaxNumberOfTouchscreenAreaUserInterfaces object
        /// </summary>
        /// <param name="commandType">
        /// command to which business rule belongs.
        /// </param>
        /// <param name="domainObjectType">
        /// Domain Object type on which business rule needs to be executed
        /// </param>
        /// <param name="errorMessageStringKey">
        /// Localized Error message.
        /// </param>
        /// <returns>returns MaxNumberOfTouchscreenAreaUserInterfaces object</returns>
        public static MaxNumberOfTouchscreenAreaUserInterfaces Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfTouchscreenAreaUserInterfaces(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates Rule
        /// </summary>
        /// <param name="command">
        /// command to which business rule belongs.
        /// </param>
        /// <param name="target">
        /// target Domain Object on which business rule needs to be executed
        /// </param>
        /// <returns> Boolean value depending on the action should be taken</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is expected to be a TouchscreenDeviceUserInterface with a DynamicKeypad
            // ancestor, since both are read without a type check.
            TouchscreenDeviceUserInterface touchscreenDeviceUserInterface = target as TouchscreenDeviceUserInterface;
            DynamicKeypad dynamicKeypad = touchscreenDeviceUserInterface.GetAncestorObject(ObjectType.DynamicKeypad) as DynamicKeypad;
            // The comparison is strict because the check runs before the addition. With a maximum
            // of 4, a count of 3 allows one more and a count of 4 refuses.
            if (touchscreenDeviceUserInterface.GetChildTouchscreenAreaUserInterfaces().Count < dynamicKeypad.TouchscreenDeviceInfo.MaxNumberOfTouchscreenAreaUserInterfaces)
            {
                return true;
            }

            return false;
        }
    }
}
