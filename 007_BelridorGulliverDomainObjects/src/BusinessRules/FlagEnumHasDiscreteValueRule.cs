/*
 * Pre-validation rule that accepts a flags-enum value only when it has no bit set or exactly one
 * bit set, so at most one option is chosen.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class FlagEnumHasDiscreteValueRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Holds the property name given at creation.
        /// </summary>
        private string propertyName;
        private FlagEnumHasDiscreteValueRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, params object[] tokenReplacementValues) : base(domainObjectType, propertyName, errorMessageStringKey, tokenReplacementValues)
        {
            this.propertyName = propertyName;
        }

        private FlagEnumHasDiscreteValueRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
        }

        public static FlagEnumHasDiscreteValueRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey, params object[] tokenReplacementValues)
        {
            return new FlagEnumHasDiscreteValueRule(domainObjectType, propertyName, errorMessageStringKey, tokenReplacementValues);
        }

        public static FlagEnumHasDiscreteValueRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new FlagEnumHasDiscreteValueRule(domainObjectType, propertyName, errorMessageStringKey);
        }
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Unboxing to int works for a boxed int or an enum whose underlying type is int; other
            // boxed types throw InvalidCastException.
            var value = (int)propertyValue;
            if (value != 0)
            {
                // Subtracting one and masking clears the lowest set bit, so the result is zero
                // only when a single bit was set. For 4 (0100), 4 & 3 gives 0, which is valid. For
                // 6 (0110), 6 & 5 gives 4, which is rejected.
                return ((value &= value - 1) == 0);
            }
            // Zero, meaning no option selected, is accepted.
            return true;
        }
    }
}
