/*
 * Bounds a numeric coordinate property: the stored value is divided by 10 and must lie between a
 * minimum and maximum fixed at creation. Failures always use the latitude and longitude error
 * message.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class LatitudeAndLongitudeRangeValidationRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Inclusive bounds, compared after the stored value is divided by 10.
        /// </summary>
        private int minRange;
        private int maxRange;
        private string propertyName;
        
        private LatitudeAndLongitudeRangeValidationRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, int minRange, int maxRange)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.minRange = minRange;
            this.maxRange = maxRange;
            this.propertyName = propertyName;
        }

        public static LatitudeAndLongitudeRangeValidationRule Create(Type domainObjectType, string propertyName, int minRange, int maxRange)
        {
            return new LatitudeAndLongitudeRangeValidationRule(domainObjectType, propertyName, I18NStringKey.ErrorMessage_LatitudeAndLongitudeRangeInvalid, minRange, maxRange);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            double coordinateConvertedToDecimal = Convert.ToDouble(propertyValue) / 10;

            bool isValid = coordinateConvertedToDecimal >= minRange && coordinateConvertedToDecimal <= maxRange;

            // An out-of-range value throws instead of returning false; the message arguments are 0
            // and maxRange.
            if (!isValid)
            {
                throw new PreValidationException(this.errorMessageStringKey, new object[] { Convert.ToInt32(0), maxRange });
            }

            return isValid;
        }
    }
}
