/*
 * Pre-validation rule that stops a zonable from being reassigned while it is bound to an
 * automatically associated controller device. The zonable is the child of an item assignment onto
 * a zonable controller, or the target itself for a link assignment. It fails only when that
 * zonable already has a controller and also has an auto-associated controller device.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class RestrictZonableAssignmentOnZonableController : PreValidationBusinessRuleBase
    {
        #region Constructor

        private RestrictZonableAssignmentOnZonableController(
                                        Type commandType,
                                        Type domainObjectType,
                                        I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.RestrictZonableAssignmentOnZonableController;
        }
        #endregion

        #region Static Methods

        public static RestrictZonableAssignmentOnZonableController Create(
                                                                Type commandType,
                                                                Type domainObjectType,
                                                                I18NStringKey errorMessageStringKey)
        {
            RestrictZonableAssignmentOnZonableController rule = new RestrictZonableAssignmentOnZonableController(
                                                                commandType,
                                                                domainObjectType,
                                                                errorMessageStringKey);
            return rule;
        }
        #endregion

        #region Protected Methods
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            IZonable zonable = null;
            // The item-assignment case is taken only when the target is a zonable controller. Any
            // other target with an AssignItemCommand leaves the zonable null and passes.
            if (target is ZonableControllerBase && command as AssignItemCommand != null)
            {
                zonable = ((AssignItemCommand)command).Child as IZonable;
            }
            else if (command as AssignToLinkCommand != null)
            {
                zonable = target as IZonable;
            }

            // Passes when there is no zonable, when it is assigned to no controller, or when it
            // has no auto-associated controller device. All three conditions must fail for the
            // rule to reject.
            return zonable == null || zonable.ZonableControllerAssignedTo == null || zonable.GetAutoAssociatedControllerDevice() == null;
        }
    }
    #endregion
}
