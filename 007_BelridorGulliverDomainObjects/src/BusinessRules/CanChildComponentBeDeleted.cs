/*
 * Blocks deleting a panel component that its parent panel will not let go of, and explains why by
 * throwing PreValidationException with a specific string key. Only DeleteCommand is checked. The
 * panel's CanDeleteComponent makes the decision, and this rule only chooses the message. A wire
 * landing board gets one of two messages, depending on the panel type and on how many boards
 * remain. Any other component gets the PoE switch message when the panel has no PoE switch;
 * otherwise the rule simply fails.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business Rule to check if the Wire Landing Board can be deleted from the enclosure.
    /// </summary>
    internal class CanChildComponentBeDeleted : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Create an instance and set error message.
        /// Constructor is private. Use "Create" static method to get an instance.
        /// </summary>
        /// <param name="commandType">Command to which this rule belongs.</param>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        private CanChildComponentBeDeleted(
            Type commandType,
            Type domainObjectType,
            I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }
        #endregion

        #region Create Method

        /// <summary>
        /// Create an instance and set error message.
        /// </summary>
        /// <param name="commandType">Command to which this rule belongs.</param>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        /// <returns>An instance of CanChildComponentBeDeleted business rule.</returns>
        public static CanChildComponentBeDeleted Create(
            Type commandType,
            Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            return new CanChildComponentBeDeleted(commandType, domainObjectType, errorMessageStringKey);
        }
        #endregion

        #region Validation Methods

        /// <summary>
        /// True if the target DomainObject can be deleted under the parent.
        /// </summary>
        /// <param name="command">DeleteCommand.</param>
        /// <param name="target">Object under validation.</param>
        /// <returns>True if valid.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is DeleteCommand)
            {
                // Components without a parent panel, and components the panel agrees to delete,
                // pass.
                if (target is IPanelComponent componentUnderTest && 
                    componentUnderTest.ParentPanel != null && 
                    !componentUnderTest.ParentPanel.CanDeleteComponent(componentUnderTest))
                {
                    // Refused wire landing boards always end in a thrown exception and never reach
                    // the plain false below.
                    if (componentUnderTest.ComponentModelInfo.IsWireLandingBoard())
                    {
                        if (componentUnderTest.ParentPanel.Is120VQSDinRailPanel)
                        {
                            // A count of 1 takes the last-board message on a 120V QS DIN rail
                            // panel. Two or more boards fall through to the general wire landing
                            // board message.
                            if (componentUnderTest.ParentPanel.ObservableEnclosureDevices
                                   .Count(ed => ed.ModelInfo.IsWireLandingBoard()) == 1)
                            {
                                // This is the last LB on 120V QS panel - throw special error
                                throw new PreValidationException(I18NStringKey.ImproperWireLandingBoardRemoval);
                            }
                        }

                        // Throw special error to say that WLB cannot be deleted in order to remove PoE switch
                        throw new PreValidationException(I18NStringKey.IsWireLandingBoardRequiredForPoESwitch);
                    }

                    // If the device is not a Wire landing board and the parent panel does not have PoE switch
                    if (!componentUnderTest.ParentPanel.HasPoESwitch)
                    {
                        // If the target device can not be deleted then throw special error
                        // because it is required for PoE switch
                        throw new PreValidationException(I18NStringKey.IsPoESwitchRequired);
                    }

                    // The panel refuses deletion but has a PoE switch, so the rule fails with its
                    // own error message instead of a thrown one.
                    return false;
                }
            }

            // Any command other than DeleteCommand passes.
            return true;
        }
        #endregion
    }
}
