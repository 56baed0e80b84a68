/*
 * Checks a markup or discount value on a report template parameter. For the three non-zero markup
 * and discount parameter types, the value must parse as an unsigned 16-bit number from 10 to 1000
 * inclusive. Any other parameter type passes unchecked.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class PricingFactorRange : PreValidationBusinessRuleBase
    {
        private PricingFactorRange(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static PricingFactorRange Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new PricingFactorRange(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, Object propertyValue)
        {
            ReportTemplateParameterValue rpv = (ReportTemplateParameterValue)target;
            if (rpv.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.MarkupOrDiscountNonZero ||
                rpv.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.MarkupNonZero ||
                rpv.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.DiscountNonZeroNonOneHundred)
            {
                UInt16 value = 0;
                // Text that is not a whole number, is negative or exceeds 65535 fails to parse and
                // is rejected; for example, "abc" and "-5" both return false.
                if (!UInt16.TryParse(propertyValue.ToString(), out value))
                {
                    return false;
                }

                // The bounds are inclusive: "10" and "1000" pass, while "9" and "1001" fail.
                if (value < 10 || value > 1000)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
