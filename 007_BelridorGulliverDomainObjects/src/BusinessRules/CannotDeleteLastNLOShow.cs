/*
 * Prevents deleting the last NaturalLightOptimizerShow. ValidateRule acts only on a DeleteCommand
 * aimed at a NaturalLightOptimizerShow, and it leaves the decision about "last" to the show's own
 * IsLastShow. The constructor also tags failures of this rule with a specific business-rule error
 * code.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents the business rule which validates the deletion of last NLO Show.
    /// </summary>
    internal class CannotDeleteLastNLOShow : PreValidationBusinessRuleBase
    {
        private CannotDeleteLastNLOShow(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Stores NLOShowDeletionError in the inherited error code field; rules that leave this
            // field alone keep whatever value the base class holds.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.NLOShowDeletionError;
        }

        /// <summary>
        /// Creates an instance of <see cref="CannotDeleteLastNLOShow"/>.
        /// </summary>
        /// <param name="commandType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CannotDeleteLastNLOShow"/></returns>
        public static CannotDeleteLastNLOShow Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteLastNLOShow(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <see cref="ICommand"/> and <see cref="IDomainObject"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if it is valid; false, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts as valid, so a command that is not a delete, or a target that is not a show,
            // passes this rule unchanged.
            var result = true;

            // Uses as, so a target of another type yields null instead of throwing.
            var naturalLightOptimizerShow = target as NaturalLightOptimizerShow;
            // All three conditions must hold. Short-circuit && means IsLastShow is called only on
            // a non-null show and only for a DeleteCommand.
            if (naturalLightOptimizerShow != null && command is DeleteCommand && naturalLightOptimizerShow.IsLastShow())
            {
                result = false;
            }

            return result;
        }
    }
}
