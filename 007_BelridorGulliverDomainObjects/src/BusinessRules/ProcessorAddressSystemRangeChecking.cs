/*
 * Range check for a processor's or processor system's address value. The value, converted with
 * Convert.ToUInt32, must be at most 15, so 0 to 15 pass and 16 fails. Any other object type throws
 * BelridorInvalidArgumentException with the object type as its argument.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ProcessorAddressSystemRangeChecking : PreValidationBusinessRuleBase
    {
        private ProcessorAddressSystemRangeChecking(Type domainObjectType, string propertyName,
                                         I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Sets the error code that is reported when this rule fails.
            base.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ProcessorAddressSystemRangeChecking;
        }
        public static ProcessorAddressSystemRangeChecking Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ProcessorAddressSystemRangeChecking(domainObjectType, propertyName, errorMessageStringKey);
        }
        protected override bool ValidateRule(IDomainObject target, Object propertyValue)
        {
            // Convert.ToUInt32 throws OverflowException for negative or too-large numbers and
            // FormatException for non-numeric strings, so such values throw rather than return
            // false. A null value converts to 0 and passes.
            UInt32 addressSystem = Convert.ToUInt32(propertyValue);
            switch (target.ObjectType)
            {
                case ObjectType.Processor:
                case ObjectType.ProcessorSystem:
                    if (addressSystem < 0 || addressSystem > 15)
                    {
                        
                        return false;
                    }
                    return true;
                default:
                    throw new BelridorInvalidArgumentException((I18NStringKey)7763, target.ObjectType.ToString());
            }

        }

    }

}
