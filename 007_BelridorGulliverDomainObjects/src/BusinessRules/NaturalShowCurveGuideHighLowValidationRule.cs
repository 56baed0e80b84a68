/*
 * Keeps each minimum strictly below its maximum for a natural show curve's intensity and CCT. The
 * property being edited is compared against its stored partner on the curve. Properties not listed
 * always pass.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class NaturalShowCurveGuideHighLowValidationRule : PreValidationBusinessRuleBase
    {
        private NaturalShowCurveGuideHighLowValidationRule(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey) :
            base(domainObjectType, propertyName, errorMessageStringKey)
        {

        }

        public static NaturalShowCurveGuideHighLowValidationRule Create(Type domainObjectType, string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new NaturalShowCurveGuideHighLowValidationRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var curve = target as NaturalShowCurveGuide;
            // Convert.ToUInt32 turns null into 0 and throws on negative or non-numeric values.
            uint intValue = Convert.ToUInt32(propertyValue);

            switch (PropertyName)
            {
                // The comparisons are strict, so equal limits are rejected. Example: setting
                // MinIntensity to 50 while MaxIntensity is 50 fails, because 50 > 50 is false.
                case nameof(NaturalShowCurveGuide.MinIntensity):
                    return curve.MaxIntensity > intValue;
                case nameof(NaturalShowCurveGuide.MaxIntensity):
                    return curve.MinIntensity < intValue;
                case nameof(NaturalShowCurveGuide.MinCCT):
                    return curve.MaxCCT > intValue;
                case nameof(NaturalShowCurveGuide.MaxCCT):
                    return curve.MinCCT < intValue;
            }

            return true;
        }
    }
}
