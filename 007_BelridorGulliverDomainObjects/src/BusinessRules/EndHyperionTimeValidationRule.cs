/*
 * Accepts an offset value only if it is zero or its magnitude lies between 15 and 240 inclusive,
 * before or after sunset. The factory builds the rule for a given property, and the constructor
 * tags its failures with a dedicated error code.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This business rule is to validate the End Hyperion time sunset offset time should not fall in
    /// between the duration (15 minutes before and 15 minute after/till) of Begin Hyperion time.
    /// </summary>
    internal class EndHyperionTimeValidationRule : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Constructor. Sets the data that is to be returned for the corresponding validation rule.
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        private EndHyperionTimeValidationRule( Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey )
            : base( domainObjectType, propertyName, errorMessageStringKey )
        {
            // Failures of this rule carry EndHyperionTimeValidationRuleFailed as their error code.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.EndHyperionTime;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Method that creates an object of this class.
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static EndHyperionTimeValidationRule Create( Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey )
        {
            EndHyperionTimeValidationRule endHyperionTimeValidationRule = new( domainObjectType, propertyName, errorMessageStringKey );
            return endHyperionTimeValidationRule;
        }

        /// <summary>
        /// This method validates that the value of the property is valid.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        protected override bool ValidateRule( IDomainObject target, object propertyValue )
        {
            // Starts false, so any value outside the accepted ranges below fails.
            bool status = false;
            // Convert.ToInt16 turns a null value into 0, which passes, and throws for non-numeric
            // text or values outside the short range.
            short offsetTime = Convert.ToInt16( propertyValue );

            // Zero counts as no offset. Examples: -15, -240, 15 and 240 pass since the bounds are
            // inclusive; -14 through -1, 1 through 14, -241 and 241 fail.
            if ( ( offsetTime == default ) || ( ( offsetTime <= -15 ) && ( offsetTime >= -240 ) ) ||
                ( ( offsetTime >= 15 ) && ( offsetTime <= 240 ) ) )
            {
                status = true;
            }
            return status;
        }
        #endregion
    }
}
