/*
 * Pre-validation rule that passes a facing-direction angle only when the target is a
 * FacingDirection and the value converts to a whole number from 0 to 359. Any other target fails,
 * and instances come only from Create because the constructor is private.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// FacingDirectionAngleValidationRule
    /// </summary>
    internal class FacingDirectionAngleValidationRule : PreValidationBusinessRuleBase
    {
        private FacingDirectionAngleValidationRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) 
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static FacingDirectionAngleValidationRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new FacingDirectionAngleValidationRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var retVal = false;
            if (target is FacingDirection)
            {
                // Convert.ToUInt16 rounds a fractional value to the nearest integer, so 359.4
                // becomes 359 and passes while 359.6 becomes 360 and fails. A value below 0 or
                // above 65535 makes the conversion throw OverflowException instead of returning
                // false.
                var angle = Convert.ToUInt16(propertyValue);
                if (angle >= 0 && angle <= 359)
                {
                    retVal = true;
                }
            }
            return retVal;
        }
    }

}
