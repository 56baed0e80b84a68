/*
 * Blocks assigning a zone when only some of its switch legs are already attached to zonable
 * controllers. The rule therefore fails when a zone has both controlled and uncontrolled legs.
 * Create hands the error code and message key to the base class. ValidateRule acts only when the
 * configured product type passes IsQuantumOrStandAloneOrMyRoomProduct, and it returns true
 * whenever it does not apply.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This rule is defined to verify cannot assign zone partially assigned on some other device 
    /// </summary>
    /// <inheritdoc />
    internal class CannotAssignZonePartiallyAssignedOnSomeOtherDevice : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Private, so instances come only from Create; the base constructor receives commandType
        /// before domainObjectType, the reverse of this signature's order.
        /// </summary>
        private CannotAssignZonePartiallyAssignedOnSomeOtherDevice(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignZonePartiallyAssignedOnDevice;
        }

        /// <summary>
        /// Rule creation
        /// </summary>
        /// <param name="domainObjectType">
        /// Type of the domain object
        /// </param>
        /// <param name="commandType">
        /// Command type to evaluate the business rule for.
        /// </param>
        /// <param name="errorMessageStringKey">
        /// Error message string key to show if the rule is violated.
        /// </param>
        /// <returns>
        /// Instance of this rule
        /// </returns>
        public static CannotAssignZonePartiallyAssignedOnSomeOtherDevice Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CannotAssignZonePartiallyAssignedOnSomeOtherDevice(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            var valid = true;

            if (ProductTypeExtensionMethods.IsQuantumOrStandAloneOrMyRoomProduct(GulliverConfiguration.Instance.ProductType))
            {
                // Stays false unless the command asks for full pre-validation; any other command
                // type leaves the rule passing.
                bool preValidateFlag = false;

                if (command is AssignItemCommand)
                {
                    var assignItemCommand = (AssignItemCommand)command;

                    ZoneControlUI zoneControlUI = assignItemCommand.Child as ZoneControlUI;
                    // Only a non-remote ZoneControlUI child under full pre-validation triggers the
                    // check; any other child, including null, passes.
                    preValidateFlag = assignItemCommand.PreValidateAllRules && zoneControlUI != null && !zoneControlUI.IsRemoteZone;
                }
                else if (command is AssignToLinkCommand)
                {
                    // Link assignments need only the pre-validation flag, with no check on the
                    // child.
                    preValidateFlag = ((AssignToLinkCommand)command).PreValidateAllRules;
                }    
      
                if (preValidateFlag && target is Zone)
                {
                    // Check whether the target zone which partially assigned
                    var switchLegs = ((Zone)target).GetAssignedSwitchLegs();

                    var assignedSwitchlegCount = switchLegs.Count(switchLeg => switchLeg.ZonableControllerAssignedTo != null);

                    // The zone is partial when the count is neither zero nor the total; e.g. 2 of
                    // 4 legs assigned fails, while 0 of 4 or 4 of 4 passes, and a zone with no
                    // legs gives 0 of 0 and passes.
                    if (assignedSwitchlegCount != 0 && assignedSwitchlegCount != switchLegs.Count())
                    {
                        valid = false;
                    }
                }
            }

            return valid;
        }
    }
}
