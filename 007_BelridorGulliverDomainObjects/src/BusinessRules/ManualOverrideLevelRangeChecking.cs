/*
 * Checks that a manual override level falls between 0 and 100 before the change is accepted. The
 * factory builds the rule for a given object type, property and message key, and the validator
 * passes the proposed value to ValidateRule. The value is read through its text form, so any value
 * whose text parses as a byte is checked, for example the number 75 or the string "75". The rule
 * keeps no state beyond what the base class stores from the constructor.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Pre-validation BusinessRule to check Manual override level range
    /// </summary>
    internal class ManualOverrideLevelRangeChecking : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The constructor is private, so instances come only from Create.
        /// </summary>
        private ManualOverrideLevelRangeChecking(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey) { }

        /// <summary>
        /// Factory method that creates an instance of the ManualOverrideLevelRangeChecking class
        /// </summary>
        /// <param name="domainObjectType">domain object against which the business rule must be evaluated</param>
        /// <param name="propertyName">property on the domain object to which the business rule must be applied</param>
        /// <param name="errorMessageStringKey">The key to the error message to be returned if this business rule is invalid</param>
        /// <returns>An instance of the ManualOverrideLevelRangeChecking business rule</returns>
        public static ManualOverrideLevelRangeChecking Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ManualOverrideLevelRangeChecking(domainObjectType, propertyName, errorMessageStringKey);
        }
        /// <summary>
        /// Checks to ensure the given manual override level lies between 0 and 100.
        /// </summary>
        /// <param name="target">The DomainObject to be validated</param>
        /// <param name="propertyValue">The value of the specific property being validated</param>
        /// <returns>True if target has a valid ManualOverrideLevel with in range, otherwise false.</returns>         
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            byte levelValue = 0;
            // The value is turned into text and parsed as a byte, so a boxed number and a numeric
            // string are treated alike.
            if (byte.TryParse(propertyValue.ToString(), out levelValue))
            {
                // The range is inclusive at both ends: 0 and 100 pass, and 101 fails.
                if(levelValue < 0 || levelValue > 100)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
