/*
 * Allows verification settings to be assigned to a time clock only when one of that clock's events
 * already holds a time-clock-verification preset assignment for the settings' area.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class TimeClockVerificationSettingsAssignedToCompatibleTimeClock : PreValidationBusinessRuleBase
    {
        private const string TimeClockVerificationSettingsTimeClockPropertyName = "VerifiedTimeClock";

        private TimeClockVerificationSettingsAssignedToCompatibleTimeClock(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.TimeClockVerificationSettingsAssignedToCompatibleTimeClock;
        }

        public static TimeClockVerificationSettingsAssignedToCompatibleTimeClock Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new TimeClockVerificationSettingsAssignedToCompatibleTimeClock(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts false, so the rule fails for any command other than AssignItemCommand, for a
            // target that is not a TimeClock, and for a child that is not verification settings.
            bool isValid = false;
            AssignItemCommand assignItemCommand = command as AssignItemCommand;
            TimeClock timeClock = target as TimeClock;

            if (assignItemCommand != null && timeClock != null)
            {
                if (assignItemCommand.Child is TimeClockVerificationSettings verificationSettings)
                {
                    isValid = CheckTimeClockCompatibility(timeClock, verificationSettings);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Returns true at the first event holding the matching preset assignment; a clock with no
        /// events, or none that match, returns false. The area is the settings' parent and is
        /// passed as null when that parent is not an Area.
        /// </summary>
        private static bool CheckTimeClockCompatibility(TimeClock timeClock, TimeClockVerificationSettings timeClockVerificationSettings)
        {
            Area parentArea = timeClockVerificationSettings.BelridorParent as Area;
            foreach (TimeClockEvent timeClockEvent in timeClock.GetChildTimeClockEvents())
            {
                if (timeClockEvent.ContainsPresetAssignment(parentArea, AssignmentCommandType.TimeClockVerification))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
