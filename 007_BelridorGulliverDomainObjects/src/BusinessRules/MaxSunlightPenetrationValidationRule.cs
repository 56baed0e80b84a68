/*
 * Accepts a sunlight-penetration property value only when it converts to a number from 0 through
 * 6000 inclusive.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

class MaxSunlightPenetrationValidationRule : PreValidationBusinessRuleBase
{
    private const double MaxSunlightPenetrationValue = 6000;

    private MaxSunlightPenetrationValidationRule(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        : base(domainObjectType, propertyName, errorMessageStringKey)
    {
        base.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxSunlightPenetration;
    }

    public static MaxSunlightPenetrationValidationRule Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
    {
        return new MaxSunlightPenetrationValidationRule(domainObjectType, propertyName, errorMessageStringKey);
    }

    protected override bool ValidateRule(IDomainObject target, object propertyValue)
    {
        bool validationResult = false;
        var seasonalLevelValue = System.Convert.ToDouble(propertyValue);
        // Both bounds are inclusive, so 0 and 6000 pass, while −1 and 6000.5 fail.
        if (seasonalLevelValue >= 0 && seasonalLevelValue <= MaxSunlightPenetrationValue)
        {
            validationResult = true;
        }
        return validationResult;
    }
}
