/*
 * Blocks assigning a zonable load to an emitter controller that cannot drive every load type among
 * that zonable's associated fixtures. It works only in command mode: the single Create overload
 * builds a rule checked when a command is submitted. ValidateRule only inspects AssignItemCommand
 * instances whose child is an IZonable and whose target is an EmitterController; every other
 * combination passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A business rule that validates if an emitter controller supports the load types of the assigned fixtures.
    /// </summary>
    internal class LoadCompatibleWithEmitterController : PreValidationBusinessRuleBase
    {
        #region Constructors
        /// <summary>
        /// Private constructor for the business rule.
        /// </summary>
        private LoadCompatibleWithEmitterController(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Tags failures of this rule with the LoadMovedToEmitterController error code.
            this.businessRulesErrorCodeEnum = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.LoadMovedToEmitterController;
        }
        #endregion

        #region Creation Methods
        /// <summary>
        /// Creates the business rule.
        /// </summary>
        /// <param name="commandType">The type of command that the target must be in a valid state to accept.</param>
        /// <param name="domainObjectType">The type of the Belridor.Gulliver.BusinessObjects.DomainObjects.IDomainObject that the rule pertains to.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>Belridor.Gulliver.DomainObjects.BusinessRules.LoadCompatibleWithEmitterController</returns>
        public static LoadCompatibleWithEmitterController Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Unlike the sibling rules, this Create takes the command type before the domain
            // object type, the same order as the base constructor.
            return new LoadCompatibleWithEmitterController(commandType, domainObjectType, errorMessageStringKey);
        }
        #endregion

        #region Validation

        /// <summary>
        /// Validation logic applied when rule is validated using the target object at the time a command is submitted.
        /// </summary>
        /// <param name="command">The command that the rule is validating against.</param>
        /// <param name="target">The current target of the command.</param>
        /// <returns>True if the rule passes. Otherwise, false.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool commandPassesBusinessRules = true;

            if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = command as AssignItemCommand;
                IZonable zonable = assignItemCommand.Child as IZonable;
                // A child that is not IZonable, or a target that is not an EmitterController,
                // leaves the result true.
                if (zonable != null)
                {
                    EmitterController emitterController = target as EmitterController;
                    if (emitterController != null)
                    {
                        // Collects the load type of every associated fixture, duplicates included.
                        // A zonable with no fixtures gives an empty list and passes.
                        List<LoadType> loadTypeList = zonable.GetAssociatedFixtures().Select(f => f.LoadType).ToList();
                        foreach (LoadType loadType in loadTypeList)
                        {
                            // Stops at the first load type missing from the controller's
                            // controllable list. Fixtures of types X and Y on a controller that
                            // lists only X fail when Y is reached.
                            if (!emitterController.GetControllableLoadTypeList().Contains(loadType))
                            {
                                commandPassesBusinessRules = false;
                                break;
                            }
                        }
                    }
                }
            }
            return commandPassesBusinessRules;
        }
        #endregion
    }
}
