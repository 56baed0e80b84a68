/*
 * Pre-validation rule for assigning a device to a ballast-type link. When the device's enclosure
 * has switch leg controllers, at least one of them must already carry a switch leg. It inspects
 * only the two assign-to-link command types and lets every other command pass.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Business rule to allow only a switch leg to be assigned to ballast interface
    /// </summary>
    internal class CanAssignBallastInterfaceOnLink : PreValidationBusinessRuleBase
    {
        #region Constructor(s)

        /// <summary>
        /// Constructor for CanAssignBallastInterfaceOnLink
        /// </summary>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="domainObjectType">domain object type on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        private CanAssignBallastInterfaceOnLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code reported whenever the assignment is refused.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignNonBallastDevicesToBallastInterfaceDevice;
        }

        #endregion
        #region Method(s)

        /// <summary>
        /// Static method for object creation.
        /// </summary>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="domainObjectType">domain object type on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        /// <returns>new instance of CanAssignBallastInterfaceOnLink</returns>
        public static CanAssignBallastInterfaceOnLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return (new CanAssignBallastInterfaceOnLink(commandType, domainObjectType, errorMessageStringKey));
        }

        /// <summary>
        /// This method is used to validate the business rule before executing a command.
        /// </summary>
        /// <param name="command"> Command that may be executed if this rule passed validation </param>
        /// <param name="target"> Object on which the command will be executed</param>
        /// <returns> true if a rule validates successfully, false otherwise.</returns>        
        protected override bool ValidateRule(ICommand command, Infrastructure.DomainObjectFramework.IDomainObject target)
        {
            // Both command types carry the destination Link as their second parameter. The target
            // is expected to be the LinkNode being assigned.
            if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
            {
                LinkNode linkNode = target as LinkNode;

                // Non-ballast links pass without further checks.
                if ((((object[])command.CommandParameters)[1] as Link).LinkInfo.LinkType.IsLinkTypeBallast())
                {
                    // The node's parent must be an EnclosureDevice with at least one switch leg
                    // controller; otherwise the assignment passes.
                    EnclosureDevice enclosureDevice = linkNode.BelridorParent as EnclosureDevice;
                    if (enclosureDevice != null && enclosureDevice.GetSwitchLegControllers().Any())
                    {
                        // Fails only when every controller is unassigned. An enclosure with three
                        // controllers, none with an AssignedSwitchLeg, is refused; if one of the
                        // three has a switch leg, the assignment passes.
                        if (enclosureDevice.GetSwitchLegControllers().All(swlc => swlc.AssignedSwitchLeg == null))
                        {
                            return false;
                        }
                    }
                }
            }

            // Reached for other commands, non-ballast links, enclosures without controllers, and
            // enclosures with at least one assigned controller.
            return true;
        }

        #endregion
    }
}
