/*
 * Pre-validation rule for a SetNightTimeStepTimePropertiesCommand on a NaturalShow. The new night
 * time and the existing day time are each computed by TimeCalculator.CalculateFixedTime from a
 * setting and an offset. The two must be at least SecondsPerMinute plus TwoMinutesGap apart.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ValidateTimeGapBetweenNightTimeModes : PreValidationBusinessRuleBase
    {
        private ValidateTimeGapBetweenNightTimeModes(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) :
                                     base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Uses the same error code as the day-time rule, so both report the same kind of
            // failure.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.TimeGapRequiredBetweenModes;
        }

        public static ValidateTimeGapBetweenNightTimeModes Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ValidateTimeGapBetweenNightTimeModes(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts false, so commands of another type, or targets that are not a NaturalShow,
            // fail.
            bool isValid = false;
            SetNightTimeStepTimePropertiesCommand setNightTimeToDayTimeMode = command as SetNightTimeStepTimePropertiesCommand;
            if (setNightTimeToDayTimeMode != null && target is NaturalShow)
            {
                int newNightTimeValue = TimeCalculator.CalculateFixedTime(setNightTimeToDayTimeMode.TimeSettingsToSet, setNightTimeToDayTimeMode.TimeOffSetToSet);
                int existingDayTimeValue = TimeCalculator.CalculateFixedTime(setNightTimeToDayTimeMode.ExsistingDayTime, setNightTimeToDayTimeMode.ExsistingDayTimeOffset);

                // Unlike the day-time rule, there is no minimum on the new value itself; only the
                // absolute gap is tested. A gap equal to the threshold passes.
                int timeDifference = Math.Abs(existingDayTimeValue - newNightTimeValue);
                if (timeDifference >= (TimeCalculator.SecondsPerMinute + TimeCalculator.TwoMinutesGap))
                    isValid = true;
            }

            return isValid;
        }
    }
}
