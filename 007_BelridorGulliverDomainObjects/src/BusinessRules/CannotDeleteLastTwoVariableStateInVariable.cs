/*
 * Refuses deletion of a VariableState when its parent Variable has exactly two states.
 * ValidateRule goes from the targeted state to its Variable through two unchecked casts and
 * compares GetChildVariableStates().Count with two; every other count passes.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents the business rule which validates the deletion of last variable state in variable.
    /// </summary>
    internal class CannotDeleteLastTwoVariableStateInVariable : PreValidationBusinessRuleBase
    {
        private CannotDeleteLastTwoVariableStateInVariable(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CannotDeleteLastTwoVariableStateInVariable"/>.
        /// </summary>
        /// <param name="commandType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CannotDeleteLastTwoVariableStateInVariable"/></returns>
        public static CannotDeleteLastTwoVariableStateInVariable Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteLastTwoVariableStateInVariable(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The count includes the state being deleted. With 3 states the delete passes and
            // leaves 2, while with 2 states it fails, so a variable that reaches two states by
            // deletion keeps them. Counts of 1 or 0 do not equal 2 and pass.
            if (((Variable)((VariableState)target).BelridorParent).GetChildVariableStates().Count == 2)
            {
                return false;
            }

            return true;
        }
    }
}
