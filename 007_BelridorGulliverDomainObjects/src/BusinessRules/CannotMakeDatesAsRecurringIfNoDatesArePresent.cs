/*
 * Allows a make-recurring command only when it carries a date list holding at least one date.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    ///   A BusienssRule to ensure that the Date List should contain atleast one date in it for date to be considered as recurring
    /// </summary>
    internal class CannotMakeDatesAsRecurringIfNoDatesArePresent : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The parameters go to the base in the same order they arrive, command type first.
        /// </summary>
        private CannotMakeDatesAsRecurringIfNoDatesArePresent(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static CannotMakeDatesAsRecurringIfNoDatesArePresent Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotMakeDatesAsRecurringIfNoDatesArePresent(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // A command of another type casts to null and fails the rule. A null DateList or one
            // without dates fails as well.
            MakeDatesAsRecurringCommand makeDatesAsRecurringCommand = command as MakeDatesAsRecurringCommand;

            if (makeDatesAsRecurringCommand != null && makeDatesAsRecurringCommand.DateList != null &&
                makeDatesAsRecurringCommand.DateList.Dates.Any())
            {
                return true;
            }

            return false;
        }
    }
}
