/*
 * Blocks deleting an integration command when it is the only one left in its parent integration
 * command set. The framework builds the rule through the static Create factory and, for a command
 * aimed at an IntegrationCommand, calls ValidateRule. A false result marks the command invalid for
 * this rule, with the error message key given at creation.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents when atleast one integration command must be created for an Integration Command Set.
    /// So if we are deleting create integration command, validation will fail.
    /// </summary>
    internal class CannotDeleteLastIntegrationCommandInAnIntegrationCommandSet : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Private, so instances come only from Create; all three values go straight to the base
        /// rule.
        /// </summary>
        private CannotDeleteLastIntegrationCommandInAnIntegrationCommandSet(Type commnadType, Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commnadType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CannotDeleteLastIntegrationCommandInAnIntegrationCommandSet"/>.
        /// </summary>
        /// <param name="commnadType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CannotDeleteLastIntegrationCommandInAnIntegrationCommandSet"/></returns>
        public static CannotDeleteLastIntegrationCommandInAnIntegrationCommandSet Create(Type commnadType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteLastIntegrationCommandInAnIntegrationCommandSet(commnadType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Both casts are unchecked: the target must be an IntegrationCommand whose
            // BelridorParent is an IntegrationCommandSet, or an InvalidCastException is thrown.
            IntegrationCommandSet integrationCommandSet = (IntegrationCommandSet)((IntegrationCommand)target).BelridorParent;

            // The count still includes the command being deleted, so a count of one means the set
            // would be left empty; a set holding 3 commands gives 3 and the delete is allowed.
            if (integrationCommandSet.ObservableIntegrationCommands.Count == 1)
            {
                return false;
            }

            // Any count other than one passes, including a set that somehow reports zero commands.
            return true;
        }
    }
}
