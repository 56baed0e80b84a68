/*
 * Rejects a positive after-hours timeout that is shorter than the warning-level timeout already
 * set on the same domain or occupancy group. The two factories register the rule either on a
 * property or on a command type. Only the property-value check is overridden here.
 */
using System;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class AfterHoursTimeoutLessThanBlinkwarnRules : PreValidationBusinessRuleBase
    {
        #region Constructors

        private AfterHoursTimeoutLessThanBlinkwarnRules(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        { }

        private AfterHoursTimeoutLessThanBlinkwarnRules(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        { }

        public static AfterHoursTimeoutLessThanBlinkwarnRules Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new AfterHoursTimeoutLessThanBlinkwarnRules(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static AfterHoursTimeoutLessThanBlinkwarnRules Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new AfterHoursTimeoutLessThanBlinkwarnRules(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion Constructors

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (target is Domain)
            {
                Domain domainOG = (Domain)target;

                // A value of zero or less skips the comparison. Example with a warning timeout of
                // 60: 30 is rejected, while 60 (equal) and 0 are accepted.
                if ((int)propertyValue > 0 && domainOG.WarningLevelTimeout > (int)propertyValue)
                {
                    return false;
                }
            }
            else if (target is OccupancyGroup)
            {
                OccupancyGroup occOG = (OccupancyGroup)target;

                if ((int)propertyValue > 0 && occOG.WarningLevelTimeout > (int)propertyValue)
                {
                    return false;
                }
            }
            // Targets other than a domain or an occupancy group always pass.
            return true;
        }
    }
}
