/*
 * Checks a BACnet ID against the minimum and maximum that BACNetIdManager gives for the target's
 * object type, and throws a PreValidationException that carries both limits when the ID is out of
 * range. A null value passes.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class RangeValidationOfBacnetID : PreValidationBusinessRuleBase
    {
        private readonly string propertyName;

        private RangeValidationOfBacnetID(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
        }

        public static RangeValidationOfBacnetID Create(System.Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new RangeValidationOfBacnetID(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool bIsValidValue = true;
            uint minValue = 0;
            uint maxValue = 0;

            // The target must implement IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>,
            // or this cast throws. The limits are looked up on every call, by the target's
            // ObjectType.
            BACNetIdManager.GetManager().GetMinMaxBacNetId(((IObjectWithIdentifierAndEnumeratedType<uint, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType>)target).ObjectType, out minValue, out maxValue);

            if (propertyValue != null)
            {
                // The value must be a boxed uint to unbox here. Both limits are inclusive.
                uint lightingZoneLevel = (uint)propertyValue;
                bIsValidValue = (lightingZoneLevel >= minValue) && (lightingZoneLevel <= maxValue);
            }

            if (!bIsValidValue)
            {
                // A failure throws rather than returning false, so a call that returns at all
                // returns true.
                throw new PreValidationException(this.errorMessageStringKey, minValue.ToString(), maxValue.ToString());
            }
            return bIsValidValue;
        }
    }
}
