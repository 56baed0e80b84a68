/*
 * Accepts a shade movement time only when the value about to be set lies between 5 and 120
 * inclusive. The target object is not inspected, so the rule depends only on the candidate value
 * for the property it was created with.
 */
using System;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validating the Value passed to the Properties is with in Range.
    /// </summary>
    internal class ShadeMovementTimeValidationRule : PreValidationBusinessRuleBase
    {
        #region Constructors

        private ShadeMovementTimeValidationRule(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Failures of this rule carry the ShadeMovementTimeValidationError code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ShadeMovementTime;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Create an instance of <see cref="ShadeMovementTimeValidationRule"/>.
        /// </summary>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="propertyName">Name of the Property</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>ShadeMovementTimeValidationRule rule</returns>
        public static ShadeMovementTimeValidationRule Create(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
        {
            // Binds the rule to one property, and only the value being set on that property is
            // checked.
            return new ShadeMovementTimeValidationRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Implements the actual logic of this business rule.
        /// In this business rule, new Value is going to set to the property is compared with minimum and maximum value.
        /// Note, this validation is performed on value that is being set (not on the already set value of property).
        /// </summary>
        /// <param name="target">The target DomainObject, on which, this rule is being validated.</param> 
        /// <param name="propertyValue">Candidate value for the property for which, rule is being validated.</param> 
        /// <returns>True if the business rules succeeds, otherwise false.</returns>
        protected override Boolean ValidateRule(IDomainObject target, Object propertyValue)
        {
            // Starts as failing and is set to true only inside the range.
            Boolean isSuccess = false;
            // Convert.ToUInt16 throws for negative values or values above 65535, so those never
            // reach the range test. For example, 4 fails, 5 and 120 pass, and 121 fails.
            ushort shadeGroupMovementTime = Convert.ToUInt16(propertyValue);
            if ((shadeGroupMovementTime >= 5) && (shadeGroupMovementTime <= 120))
            {
                isSuccess = true;
            }

            return isSuccess;
        }

        #endregion Methods
    }
}
