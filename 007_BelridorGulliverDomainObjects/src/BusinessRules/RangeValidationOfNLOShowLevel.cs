/*
 * Checks a level on NaturalLightOptimizerTemplateSettings, with the rule's type fixed in the
 * constructor. Stored values are compared against limits scaled by 100, so 0 to 10000 pass. The
 * exact value 0xFF00 is also accepted. Anything else throws, with the unscaled 0 and 100 shown in
 * the message.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class RangeValidationOfNLOShowLevel : PreValidationBusinessRuleBase
    {
        private readonly int minValue = 0;
        private readonly int maxValue = 100;

        private RangeValidationOfNLOShowLevel(string propertyName, I18NStringKey errorMessageStringKey)
            : base(typeof(NaturalLightOptimizerTemplateSettings), propertyName, errorMessageStringKey)
        {   
        }

        public static RangeValidationOfNLOShowLevel Create(string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new RangeValidationOfNLOShowLevel(propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool bIsValidValue = true;

            // Null values and targets of any other type pass without a check.
            if (propertyValue != null)
            {
                if (target as NaturalLightOptimizerTemplateSettings != null)
                {
                    // The value must be a boxed int. For example, 5000 is within 0 to 10000 and
                    // passes, while 10001 fails and throws.
                    int levelPropertyBitmap = (int)propertyValue;
                    bIsValidValue = (levelPropertyBitmap >= minValue * 100 && levelPropertyBitmap <= maxValue * 100) || levelPropertyBitmap == 0xFF00;
                    if (!bIsValidValue)
                    {
                        throw new PreValidationException(this.errorMessageStringKey, minValue.ToString(), maxValue.ToString());
                    }
                }
            }
            return bIsValidValue;
        }
    }
}
