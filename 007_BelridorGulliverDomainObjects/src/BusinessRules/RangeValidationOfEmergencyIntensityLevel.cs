/*
 * Checks a PowerOnState's emergency intensity. Values from 0 to 100 pass, and so does the exact
 * value 0xFF00, but only when the state's IsDaliCCTLoad is set. Other targets and null values
 * pass. Failure is reported by returning false.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class RangeValidationOfEmergencyIntensityLevel : PreValidationBusinessRuleBase
    {
        const int minValue = 0;
        const int maxValue = 100;

        private RangeValidationOfEmergencyIntensityLevel(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static RangeValidationOfEmergencyIntensityLevel Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new RangeValidationOfEmergencyIntensityLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool bIsValidValue = true;
            PowerOnState powerOnState = target as PowerOnState;
            if (propertyValue != null && powerOnState != null)
            {
                // The value must be a boxed uint to unbox. For example, 50 passes, 150 fails, and
                // 0xFF00 passes only for a state with IsDaliCCTLoad set.
                uint emergencyIntensityValue = (uint)propertyValue;
                if (emergencyIntensityValue < minValue || emergencyIntensityValue > maxValue)
                {
                    if (emergencyIntensityValue == 0xFF00 && powerOnState.IsDaliCCTLoad)
                    {
                        bIsValidValue = true;
                    }
                    else
                    {
                        bIsValidValue = false;
                    }
                }
            }
            return bIsValidValue;
        }
    }
}
