/*
 * Refuses deletion of a TimeClockMode when some TimeClockEvent uses it as its only mode
 * association. ValidateRule goes through every association assigned to the mode, reads each one's
 * parent event, and fails as soon as an event has one association or fewer. This is the same test
 * the per-association delete rule applies, here repeated across every event that uses the mode.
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
    internal class CannotDeleteTimeClockModeWhichIsOnlyAssociatedWithTimeClockEvent : PreValidationBusinessRuleBase
    {
        private CannotDeleteTimeClockModeWhichIsOnlyAssociatedWithTimeClockEvent(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CannotDeleteTimeClockModeWhichIsOnlyAssociatedWithTimeClockEvent"/>.
        /// </summary>
        /// <param name="commandType">Type of command for which this Business Rule must be validated.</param>
        /// <param name="domainObjectType">Type of domain object for which this Business Rule must be validated.</param>
        /// <param name="errorMessageStringKey">Error Message to be displayed when command will be validated against this business rule and returns false.</param>
        /// <returns>Instance of <see cref="CannotDeleteTimeClockModeWhichIsOnlyAssociatedWithTimeClockEvent"/></returns>
        public static CannotDeleteTimeClockModeWhichIsOnlyAssociatedWithTimeClockEvent Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteTimeClockModeWhichIsOnlyAssociatedWithTimeClockEvent(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="command"/> and <paramref name="target"/>.
        /// </summary>
        /// <param name="command">Command for which this Business Rule must be validated.</param>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Unchecked cast to TimeClockMode. A mode with no assigned associations never enters
            // the loop and passes.
            foreach (var timeClockEventModeAssociation in ((TimeClockMode)target).GetAssignedTimeClockEventModeAssociations())
            {
                // Each association's parent must be a TimeClockEvent. The count includes this
                // association, so an event with 1 association fails while one with 2 passes.
                if (((TimeClockEvent)timeClockEventModeAssociation.BelridorParent).ObservableTimeClockEventModeAssociations.Count <= 1)
                {
                    // The first event that fails ends the loop; later events are not inspected.
                    return false;
                }
            }

            // Reached only when every event using the mode has another association.
            return true;
        }
    }
}
