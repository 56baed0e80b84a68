/*
 * Pre-validation rule for a SetDayTimeStepTimePropertiesCommand on a NaturalShow. The new day time
 * must be at least SecondsPerMinute. It must also lie at least SecondsPerMinute plus TwoMinutesGap
 * away from the existing night time. TimeCalculator.CalculateFixedTime reduces each time, given as
 * a setting plus an offset, to a single integer before the comparison.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ValidateTimeGapBetweenDayTimeModes : PreValidationBusinessRuleBase
    {
        private ValidateTimeGapBetweenDayTimeModes(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) :
                                     base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Tags failures of this rule with the TimeGapRequiredBetweenModes error code.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.TimeGapRequiredBetweenModes;
        }

        public static ValidateTimeGapBetweenDayTimeModes Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ValidateTimeGapBetweenDayTimeModes(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Defaults to false, so any other command type or target type fails this rule.
            bool isValid = false;
            SetDayTimeStepTimePropertiesCommand settimetoDayTimeMode = command as SetDayTimeStepTimePropertiesCommand;
            if (settimetoDayTimeMode != null && target is NaturalShow)
            {
                int newDayTimeValue = TimeCalculator.CalculateFixedTime(settimetoDayTimeMode.TimeSettingsToSet, settimetoDayTimeMode.TimeOffSetToSet);
                int existingNightTimeValue = TimeCalculator.CalculateFixedTime(settimetoDayTimeMode.ExsistingNightTime, settimetoDayTimeMode.ExsistingNightTimeOffset);

                if (newDayTimeValue >= TimeCalculator.SecondsPerMinute)
                {
                    // Math.Abs makes the test symmetric, so it does not matter whether the day
                    // time comes before or after the night time. A difference exactly equal to the
                    // threshold passes.
                    int timeDifference = Math.Abs(existingNightTimeValue - newDayTimeValue);
                    if (timeDifference >= (TimeCalculator.SecondsPerMinute + TimeCalculator.TwoMinutesGap))
                        isValid = true;
                }
            }

            return isValid;
        }
    }
}
