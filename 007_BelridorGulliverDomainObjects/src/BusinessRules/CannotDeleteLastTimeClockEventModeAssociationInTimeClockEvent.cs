/*
 * Stops the last TimeClockEventModeAssociation in a TimeClockEvent from being deleted, so each
 * event keeps at least one mode association. ValidateRule casts the target to an association and
 * its parent to a TimeClockEvent. It fails when the event's
 * ObservableTimeClockEventModeAssociations count is one or less.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents the business rule which validates the deletion of last time clock event mode association in time clock event.
    /// </summary>
    internal class CannotDeleteLastTimeClockEventModeAssociationInTimeClockEvent : PreValidationBusinessRuleBase
    {
        private CannotDeleteLastTimeClockEventModeAssociationInTimeClockEvent(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CannotDeleteLastTimeClockEventModeAssociationInTimeClockEvent"/>.
        /// </summary>
        /// <param name="commandType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CannotDeleteLastTimeClockEventModeAssociationInTimeClockEvent"/></returns>
        public static CannotDeleteLastTimeClockEventModeAssociationInTimeClockEvent Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteLastTimeClockEventModeAssociationInTimeClockEvent(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Both casts are unchecked. The count still includes the target, so 1 fails and 2
            // passes; the <= test also fails a count of 0. The TimeClockMode deletion rule applies
            // the same test to every event that uses a mode.
            if (((TimeClockEvent)((TimeClockEventModeAssociation)target).BelridorParent).ObservableTimeClockEventModeAssociations.Count <= 1)
            {
                return false;
            }

            // Reached only when the event has at least one other association.
            return true;
        }
    }
}
