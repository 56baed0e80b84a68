/*
 * Rejects a work-surface height outside 0 to 84 inclusive and reports it with the InvalidInteger
 * error code.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class WorkSurfaceHeightValidationRule : PreValidationBusinessRuleBase
    {
        private WorkSurfaceHeightValidationRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.InvalidInteger;
        }

        public static WorkSurfaceHeightValidationRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new WorkSurfaceHeightValidationRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValidHeight = false;
            double inchValue = Convert.ToDouble(propertyValue);
            // Both ends are inclusive: 0 and 84 pass, while -0.1 and 84.5 fail.
            if (inchValue >= 0 && inchValue <= 84.0)
                isValidHeight = true;
            return isValidHeight;
        }
    }
}
