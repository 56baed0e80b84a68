/*
 * Checks dates being added to a schedule's date list. The command type picks the list: exception,
 * execution or disable dates. The add is allowed only when the new dates and the existing dates
 * are all of one kind. The constructor and Create take the domain object type first but pass the
 * command type first to the base.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// To verify whether the Yearless dates are specified in a Schedule.
    /// </summary>
    internal class VerifyDatesInSchedules : PreValidationBusinessRuleBase
    {
        private VerifyDatesInSchedules(Type domainObjectType,Type command, I18NStringKey errorMessageStringKey)
            : base(command,domainObjectType, errorMessageStringKey)
        {
        }

        public static VerifyDatesInSchedules Create(Type domainObjectType,Type command, I18NStringKey errorMessageStringKey)
        {
            return new VerifyDatesInSchedules(domainObjectType, command, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {

            // Each command type is paired with its own schedule type, and the target is cast to
            // that type to reach the matching list.
            AddCustomDatesCommandBase addDatesCommand = null;
            DateList targetDateList = null;

            // Commands used for validation

            if (command is AddExceptionDatesCommand)
            {
                addDatesCommand = command as AddExceptionDatesCommand;
                targetDateList = (target as TimeClockEventScheduleByDay).ExceptionDateList;

            }
            else if (command is AddExecutionnDatesCommand)
            {
                addDatesCommand = command as AddExecutionnDatesCommand;
                targetDateList = (target as TimeClockEventScheduleByDate).ExecutionDateList;

            }
            else if (command is AddDisableDatesCommand)
            {
                addDatesCommand = command as AddDisableDatesCommand;
                targetDateList = (target as TimeClockEventSchedule).DisableDateList;
            }


            // An unrecognised command leaves both values null and falls through to return false.
            if (addDatesCommand != null && targetDateList != null)
            {

                // All is true for an empty sequence, so an empty command or an empty list passes
                // this test. Example: adding specific-year dates to an empty list returns true.
                if (addDatesCommand.Dates.All(date => date.Year != null))  // only Specific year dates specified in the Command
                {
                    if (targetDateList.Dates.All(date => date.Year != null)) // if all the dates are specific year return true
                    {
                        return true;
                    }
                }

                // Yearless dates are accepted only into lists that are not Inclusive. A command
                // that mixes yearless and specific-year dates fails both tests and is refused.
                if (targetDateList.DateListType != DateListType.Inclusive)
                {

                    if (addDatesCommand.Dates.All(date => (date.Year == null))) // only Yearless dates specified in the Command
                    {
                        if (targetDateList.Dates.All(date => date.Year == null))  // if all the dates are yearless return true
                        {
                            return true;
                        }
                    }
                }

            }
            return false;
        }

    }
}
