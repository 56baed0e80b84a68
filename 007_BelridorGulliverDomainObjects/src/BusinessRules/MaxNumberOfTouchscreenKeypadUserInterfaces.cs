/*
 * Limits the keypad pages on a touchscreen device to the maximum set by its dynamic keypad's
 * device info. ValidateRule first looks for the governing DynamicKeypad. For a touchscreen
 * function group target, it is taken directly as an ancestor. For a device user interface target,
 * it is looked up only when the command carries function group info of a keypad type. Once a
 * keypad is found, its device user interface's total keypad pages are compared with the maximum.
 * Paths that find no keypad keep the outcome set during the search.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Business Rule class MaxNumberofTouchscreenKeypadUserInterfaces
    /// </summary>
    internal class MaxNumberOfTouchscreenKeypadUserInterfaces : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MaxNumberOfTouchscreenKeypadUserInterfaces"/> class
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
        private MaxNumberOfTouchscreenKeypadUserInterfaces(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates instance of MaxNumberOfTouchscreenKeypadUserInterfaces object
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
        /// <returns>returns MaxNumberOfTouchscreenKeypadUserInterfaces object</returns>
        public static MaxNumberOfTouchscreenKeypadUserInterfaces Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfTouchscreenKeypadUserInterfaces(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates MaxNumberOfTouchscreenAreaUserInterfaces rule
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
            // Starts as false. It becomes true for non-keypad function group types, for commands
            // without function group info, and for a keypad under its limit. Any other object
            // type, or a function group with no keypad ancestor, stays false.
            bool valid = false;
            DynamicKeypad dynamicKeypad = null;
            // The target is expected to derive from ProjectDomainObjectBase, because its
            // ObjectType is read next.
            ProjectDomainObjectBase projectDomainObject = target as ProjectDomainObjectBase;

            switch (projectDomainObject.ObjectType)
            {
                case ObjectType.TouchscreenFunctionGroup:
                    {
                        var touchscreenFunctionGroup = projectDomainObject as TouchscreenFunctionGroup;
                        if (touchscreenFunctionGroup != null)
                        {
                            dynamicKeypad = touchscreenFunctionGroup.GetAncestorObject(ObjectType.DynamicKeypad) as DynamicKeypad;
                        }

                        break;
                    }

                case ObjectType.TouchscreenDeviceUserInterface:
                    {
                        TouchscreenFunctionGroupInfo touchscreenFunctionGroupInfo = null;
                        // Uses the first TouchscreenFunctionGroupInfo among the command's
                        // parameters, which are expected to be an object array.
                        foreach (var param in (object[])command.CommandParameters)
                        {
                            if (param is TouchscreenFunctionGroupInfo)
                            {
                                touchscreenFunctionGroupInfo = param as TouchscreenFunctionGroupInfo;
                                break;
                            }
                        }

                        if (touchscreenFunctionGroupInfo != null)
                        {
                            TouchscreenFunctionGroupType touchscreenFunctionGroupType = touchscreenFunctionGroupInfo.TouchscreenFunctionGroupType;
                            switch (touchscreenFunctionGroupType)
                            {
                                // Only keypad function group types lead to the keypad lookup and
                                // its page count check.
                                case TouchscreenFunctionGroupType.KeypadSingle:
                                case TouchscreenFunctionGroupType.KeypadMatrix:
                                    {
                                        TouchscreenDeviceUserInterface touchscreenDeviceUserInterface = projectDomainObject as TouchscreenDeviceUserInterface;
                                        dynamicKeypad = touchscreenDeviceUserInterface.GetAncestorObject(ObjectType.DynamicKeypad) as DynamicKeypad;
                                        break;
                                    }

                                default:
                                    {
                                        // Other function group types fall outside this limit and
                                        // pass.
                                        valid = true;
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            // With no function group info in the parameters, the command passes.
                            valid = true;
                        }

                        break;
                    }
            }

            if (dynamicKeypad != null)
            {
                // The comparison is strict because the check runs before the page is added. With a
                // maximum of 10, 9 pages allow another and 10 pages refuse. At or over the limit,
                // valid keeps its earlier value, which is false on both keypad paths.
                if (dynamicKeypad.TouchscreenDeviceUserInterface.TotalKeypadUserInterfacePages < dynamicKeypad.TouchscreenDeviceInfo.MaxNumberOfTouchscreenKeypadUserInterfaces)
                {
                    valid = true;
                }
            }

            return valid;
        }
    }
}
