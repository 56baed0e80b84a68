/*
 * Rejects assigning days to an HVAC daily schedule when any of those days is already covered by
 * another enabled schedule in the same zone. It runs as a property rule on the proposed
 * DaysAssignedTo value.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    ///   CannotMapDayToMultipleHvacSchedulesRule
    /// </summary>
    internal class CannotMapDayToMultipleHvacSchedulesRule : PreValidationBusinessRuleBase
    {
        private CannotMapDayToMultipleHvacSchedulesRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static CannotMapDayToMultipleHvacSchedulesRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotMapDayToMultipleHvacSchedulesRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var hvacDailySchedule = (HvacDailySchedule)target;
            // The schedule's parent must be an HVACZone, or the cast fails.
            var hvacZone = (HVACZone)hvacDailySchedule.BelridorParent;
            DayOfWeekTypes newDaysAssignedTo = (DayOfWeekTypes)propertyValue;

            // Clearing every day (None) can never overlap, so it always passes.
            if(newDaysAssignedTo != DayOfWeekTypes.None)
            {
                DayOfWeekTypes mappedDays = DayOfWeekTypes.None;
                foreach(var hvacSchedule in hvacZone.ObservableHvacDailySchedules)
                {
                    // The schedule being edited is skipped by reference so its old days don't
                    // clash with its new ones. Disabled schedules claim no days.
                    if(hvacSchedule != hvacDailySchedule && hvacSchedule.ScheduleEnabled)
                    {
                        mappedDays = mappedDays | hvacSchedule.DaysAssignedTo;
                    }
                }

                // Days are bit flags. Example: other schedules cover Monday|Tuesday and the new
                // value is Tuesday|Wednesday; the AND leaves Tuesday, so the rule fails.
                if ((mappedDays & newDaysAssignedTo) != DayOfWeekTypes.None)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
