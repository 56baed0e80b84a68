/*
 * Refuses to delete the Day and Night time clock modes; every other mode type can be deleted.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class CannotDeleteDefaultTimeClockModes : PreValidationBusinessRuleBase
    {
        private CannotDeleteDefaultTimeClockModes(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static CannotDeleteDefaultTimeClockModes Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteDefaultTimeClockModes(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The cast throws if this rule is registered for a target that is not a TimeClockMode.
            TimeClockMode timeClockModeTobeDeleted = (TimeClockMode)target;
            if (timeClockModeTobeDeleted.TimeClockModeType == TimeClockModeType.Day ||
                timeClockModeTobeDeleted.TimeClockModeType == TimeClockModeType.Night)
            {
                // Failure is reported by returning false, so the message is the key given when the
                // rule was created.
                return false;
            }

            return true;
        }
    }
}
