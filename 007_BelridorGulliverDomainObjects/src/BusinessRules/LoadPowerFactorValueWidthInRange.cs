/*
 * Accepts a power factor only when the property belongs to a LoadTypeValues object and its value
 * converts to a number greater than 0 and at most 1. Only the property form exists, built through
 * the single Create overload, and every other target fails.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A rule to check if the Power Factor (Smart Lamp) value is within the range specified.
    /// </summary>
    internal class LoadPowerFactorValueWidthInRange : PreValidationBusinessRuleBase
    {
        #region Private member data

        private IBelridorI18NReaderInstance stringManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Private constructor for the business rule.
        /// </summary>
        /// <param name="domainObjectType">The type of the Belridor.Gulliver.BusinessObjects.DomainObjects.IDomainObject that the rule pertains to.</param>
        /// <param name="propertyName">The name of the property the rule targets.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        private LoadPowerFactorValueWidthInRange(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.stringManager = BelridorI18NReader.GetReader().GetInstance();
        }

        #endregion

        #region Creation Methods

        /// <summary>
        /// Create a new instance of this rule, validated against a property value.
        /// </summary>
        /// <param name="domainObjectType">The type of the Belridor.Gulliver.BusinessObjects.DomainObjects.IDomainObject that the rule pertains to.</param>
        /// <param name="propertyName">The name of the property the rule targets.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>A new rule instance.</returns>
        public static LoadPowerFactorValueWidthInRange Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new LoadPowerFactorValueWidthInRange(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validation logic applied when rule is validated against a property value.
        /// </summary>
        /// <param name="target">The object that the rule is validating against.</param>
        /// <param name="propertyValue">The value being validated.</param>
        /// <returns>True if the rule passes. Otherwise, false.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The type test comes first, so values on other objects never reach the conversion.
            if (target is LoadTypeValues)
            {
                try
                {
                    double powerFactorValue = Convert.ToDouble(propertyValue);
                    // The lower bound is exclusive and the upper inclusive: 0.85 and 1 pass, while
                    // 0 and 1.2 fail. NaN fails because both comparisons are false.
                    if (powerFactorValue > 0 && powerFactorValue <= 1)
                    {
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
            // Out-of-range values and targets other than LoadTypeValues end here as failures.
            return false;
        }
        #endregion
    }
}
