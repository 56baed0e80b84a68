/*
 * Rejects any assign-item command whose child is a slider zone control UI flagged as a master
 * slider, whatever the target object is. Every other command passes, so this rule never throws for
 * an unrelated command. Only a command-bound factory exists, so the rule runs before a command
 * executes and never on property changes.
 */
#region Using Directives

using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

#endregion

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This Pre Validation business rule blocks the assigment of a master slider zone control UI.
    /// </summary>
    internal class ZoneCannotBeAssignedToMasterSlider : PreValidationBusinessRuleBase
    {
        #region Constructors    

        /// <summary>
        /// The base receives the command type before the domain object type, the reverse of this
        /// constructor's parameter order.
        /// </summary>
        private ZoneCannotBeAssignedToMasterSlider(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // This error code identifies the master slider rejection to callers.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ZoneCannotBeAssignedToMasterSliderRule;
        }

        /// <summary>
        /// Initializes a new instance of the ZoneCannotBeAssignedToMasterSlider class based on the supplied parameter.
        /// </summary>    
        /// <param name="domainObjectType">The type for which this rule is created.</param>
        /// <param name="commandType">The name of the command for which this rule is to be specified.</param>
        /// <param name="errorMessageStringKey">Specifies the error message id for this rule.</param>
        /// <returns>New Instance of ZoneCannotBeAssignedToMasterSlider class</returns>
        internal static ZoneCannotBeAssignedToMasterSlider Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // The factory is the only way to build the rule; the constructor is private.
            return new ZoneCannotBeAssignedToMasterSlider(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion

        #region Implement PreCommandBusinessRuleBase Method

        /// <summary>
        /// Validates the rule to check whether command is valid.  
        /// </summary>
        /// <param name="command">The command that is being executed.</param>
        /// <param name="target">The target object.</param>
        /// <returns>
        /// True - If command is valid and doesn't violate the rule. <para/>
        /// False - If command is not valid, violating the rule.
        /// </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                // The decision rests on the child alone. Non-slider children and sliders that are
                // not master sliders pass.
                if (assignItemCommand.Child is SliderZoneControlUI && ((SliderZoneControlUI)assignItemCommand.Child).IsMasterSlider)
                {
                    return false;
                }
            }
            // Non-assign commands pass as well.
            return true;
        }

        #endregion Implement PreCommandBusinessRuleBase Method
    }
}
