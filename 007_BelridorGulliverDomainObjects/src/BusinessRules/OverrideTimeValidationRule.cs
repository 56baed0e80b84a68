/*
 * Pre-validates a proposed override time for one property of one domain object type before it is
 * set. Values from 1 through 300 and 0xFFFF are accepted, and everything else, including 0, is
 * rejected. The factory binds the rule to the type, property name and message key, and
 * ValidateRule checks each proposed value.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.I18N;
    using System;

    /// <summary>
    /// Override time cannot be 0 and greater than 300
    /// </summary>
    /// <seealso cref="Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationBusinessRuleBase" />
    internal class OverrideTimeValidationRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see>OverrideTimeValidationRule</see> class.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="propertyName">The property name.</param>
        /// <param name="errorMessageStringKey">The error message.</param>
        private OverrideTimeValidationRule(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Failures of this rule carry the override time range error code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.OverrideTime;
        }

        /// <summary>
        /// Creates the specified domain object type.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="propertyName">The property name.</param>
        /// <param name="errorMessageStringKey">The error message.</param>
        /// <returns>It returns an instance of the <see>OverrideTimeValidationRule</see> class.</returns>
        public static OverrideTimeValidationRule Create(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            // The constructor is private, so this factory is the only way to build the rule.
            return new OverrideTimeValidationRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the pre rule.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>It returns whether: 
        /// Override Time cannot be 0 and greater than 300
        /// </returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool result = false;

            // Convert.ToUInt16 returns 0 for null, which then fails. Negative values or values
            // above 65535 throw OverflowException instead of returning false, and fractional
            // values are rounded, so 0.6 becomes 1 and passes.
            ushort overrideTime = Convert.ToUInt16(propertyValue);
            // 0xFFFF is ushort.MaxValue and the only value outside 1–300 that passes; for example,
            // 0 and 301 both return false.
            if ((overrideTime >= 1 && overrideTime <= 300) || overrideTime == 0xFFFF)
            {
                result = true;
            }

            return result;
        }
    }
}
