/*
 * Accepts a signed offset only when it is zero or its size lies between 15 and 240 inclusive, on
 * either side of zero. The error code reported on failure is set in the constructor.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class StartHyperionTimeValidationRule : PreValidationBusinessRuleBase
    {
        private StartHyperionTimeValidationRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.NaturalProductOutOfStartHypeionRange;
        }

        public static StartHyperionTimeValidationRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new StartHyperionTimeValidationRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool res = false;
            // Convert.ToInt16 turns the boxed value into a short, and a null value becomes 0 and
            // therefore passes.
            short value = Convert.ToInt16(propertyValue);
            // For example, 10 and -14 fail, while -15, 120 and 240 pass and 241 fails.
            if (value == 0 || (value <= (-15) && value >= (-240))|| (value >= 15 && value <= 240))
            {
                res = true;
            }

            return res;
        }
    }
}
