/*
 * Rejects a gain value outside the range set by InfoObjectsConstants.HyperionGainMinValue and
 * HyperionGainMaxValue, with both ends allowed. The message key and error code are fixed in the
 * constructor instead of being passed in by the caller. The two bounds are stored as replacement
 * tokens so the localized message can show the allowed range. Instances come only from Create,
 * because the constructor is private.
 */
using System;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A pre-validation business rule to validate whether the gain is with in the acceptable range
    /// </summary>
    internal class ValidateGainValueWithinRange : PreValidationBusinessRuleBase
    {
        #region Fields
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ValidateGainValueWithinRange class.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        private ValidateGainValueWithinRange(Type domainObjectType, string propertyName)
            : base(domainObjectType, propertyName, I18NStringKey.BusinessRuleErrorMessage_OverrideSettingGainValueOutOfRange)
        {
            // The code is set here rather than passed to Create, so every instance of this rule
            // reports the same error.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.OverrideSettingGainValueOutOfRange;
            // Both bounds are cast to uint to match the comparison in ValidateRule, and they are
            // passed to the message as tokens, minimum first and maximum second.
            tokenReplacementValues = new object[] { (uint)InfoObjectsConstants.HyperionGainMinValue, (uint)InfoObjectsConstants.HyperionGainMaxValue };          
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Create method of ValidateGainValueWithinRange instance,you must use this method to create instance.
        /// </summary>
        /// <param name="sourceType">Source type of property.</param>
        /// <param name="propertyName">Property Name.</param>
        /// <param name="errorMessageStringKey">Error message string key.</param>
        /// <returns>ValidateGainValueWithinRange instance.</returns>
        public static ValidateGainValueWithinRange Create(Type domainObjectType, string propertyName)
        {
            // Create is the only way to build the rule, and unlike the other rules it takes no
            // message key, because the key is fixed in the constructor.
            return new ValidateGainValueWithinRange(domainObjectType, propertyName);
        }
        #endregion

        #region User Methods
        /// <summary>
        /// Validate rule execution.
        /// </summary>
        /// <param name="target">Target domain object.</param>
        /// <param name="property">Propery Value.</param>
        /// <returns>If the rule has been validate.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Starting at false means a null value fails the rule without any conversion being
            // tried.
            bool isValid = false;
            if (propertyValue != null)
            {
                // Convert.ToUInt32 accepts any convertible value, but it does not return false for
                // bad input: a negative number or one above uint.MaxValue throws
                // OverflowException, and a non-numeric string throws FormatException.
                uint dbValue = Convert.ToUInt32(propertyValue);
                // Both ends are inclusive, so the minimum and the maximum themselves pass, while
                // one below the minimum or one above the maximum fails.
                isValid = dbValue >= (uint)InfoObjectsConstants.HyperionGainMinValue && dbValue <= (uint)InfoObjectsConstants.HyperionGainMaxValue ? true : false;
            }
            return isValid;
        }
        #endregion
    }
}
