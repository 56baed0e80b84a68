/*
 * Checks a proposed start time for a rentable-space programming criterion before the command runs.
 * It rejects the time when a live sibling criterion under the same rentable space already uses the
 * same start minutes and offset. The values come from the command's parameters, and the duplicate
 * search runs only for the start-time option.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This rule is to Validate StartTime for RST POC rule should be unique.
    /// </summary>
    class RSProgrammingCriteriaStartTimeValidation : PreValidationBusinessRuleBase
    {
        #region Constructors

        private RSProgrammingCriteriaStartTimeValidation(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Every failure this rule reports carries the start-time-must-be-unique error code.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.RS_OPENING_CLOSING_CRITERIA_START_TIME_MUST_BE_UNIQUE;
        }
        #endregion Constructors

        #region Methods

        public static RSProgrammingCriteriaStartTimeValidation Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new RSProgrammingCriteriaStartTimeValidation(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            #region [validation]

            // A target of another type, or one whose parent is not a RentableSpace, fails rather
            // than passing unchecked.
            var rule = target as RentableSpaceProgrammingCriteria;

            if (rule == null)
            {
                return false;
            }

            var parent = rule.BelridorParent as RentableSpace;

            if (parent == null)
            {
                return false;
            }

            // Exactly four parameters are required: index 1 is the time-range option, index 2 the
            // minutes and index 3 the offset, and index 0 is not read here.
            if (command.CommandParameters.Length != 4)
            {
                return false;
            }

            var option = (CriteriaTimeRange)command.CommandParameters[1];
            var newMinutes = (Nullable<int>)command.CommandParameters[2];
            var newOffset = (Nullable<int>)command.CommandParameters[3];

            // A null minutes value makes both lifted comparisons false, so it passes this range
            // check.
            if(newMinutes >= RentableSpaceProgrammingCriteriaList.MAX_MINS_PER_DAY && newMinutes < 2000)
            {
                return false;
            }

            // Other time-range options skip the duplicate search and pass.
            if (option == CriteriaTimeRange.StartTime)
            {
                // Nullable equality treats two nulls as equal, so a sibling at minutes 480 with a
                // null offset conflicts with a new 480 and null offset when both share the guest
                // presence programming type. The rule itself and deleted siblings are skipped.
                var ret = Enumerable.Any(parent.GetChildRentableSpaceProgrammingCriteria(), c => 
                {
                    return (c != rule) && (c.IsDeleted == false) &&
                    (c.GuestPresenceDetectionProgrammingType == rule.GuestPresenceDetectionProgrammingType) &&
                    ((c.TimeOfDayStartTime == newMinutes) && (c.TimeOfDayStartOffset == newOffset));
                });

                if (ret == true)
                {
                    return false;
                }
            }

            return true;
            #endregion [validation]
        }
        #endregion Methods


    }
}
