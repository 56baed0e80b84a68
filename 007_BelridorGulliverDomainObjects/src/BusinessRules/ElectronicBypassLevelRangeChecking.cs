/*
 * Checks that an electronic bypass level given as a property value lies between 0 and 100. The
 * value is read through its string form, so numbers and numeric strings are treated alike.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    internal class ElectronicBypassLevelRangeChecking : PreValidationBusinessRuleBase
    {
        private ElectronicBypassLevelRangeChecking(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static ElectronicBypassLevelRangeChecking Create(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new ElectronicBypassLevelRangeChecking(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            byte value = 0;
            // A value that does not parse as a byte skips the range test and returns true.
            if (byte.TryParse(propertyValue.ToString(), out value))
            {
                // For example, 100 passes and 101 fails; a byte cannot be negative, so only the
                // upper bound can reject.
                if (value < 0 || value > 100)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
