/*
 * Stops a Belridor light fixture from getting a blank manufacturer model number before the change
 * is applied. Validate calls ValidateRule directly with the target and the proposed value.
 * Fixtures that are not Belridor lights, and targets that are not fixtures, always pass. A failure
 * is reported by throwing PreValidationException with the configured message key, not by returning
 * false, so callers must be ready to catch it. The constructor also fetches a string reader and
 * sets the rule's error code to None.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Pre-validation BusinessRule to check that the manufacturer model number of a Belridor light fixture is not empty.
    /// </summary>
    internal class ManufacturerModelNumberCannotBeEmpty : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Filled once in the constructor from the shared I18N reader.
        /// </summary>
        private IBelridorI18NReaderInstance stringManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManufacturerModelNumberCannotBeEmpty" /> class.
        /// </summary>
        /// <param name="domainObjectType">domain object against which the business rule must be evaluated.</param>
        /// <param name="propertyName">property on the domain object to which the business rule must be applied.</param>
        /// <param name="errorMessageStringKey">The key to the error message to be returned if this business rule is invalid.</param>
        private ManufacturerModelNumberCannotBeEmpty(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey) 
        {
            stringManager = BelridorI18NReader.GetReader().GetInstance();
            // No specific business rule error code goes with this rule, so None is recorded.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.None;
        }
        /// <summary>
        /// Factory method that creates an instance of the <see cref="ManufacturerModelNumberCannotBeEmpty" /> class.
        /// </summary>
        /// <param name="domainObjectType">domain object against which the business rule must be evaluated.</param>
        /// <param name="propertyName">domain object property to which the business rule must be applied.</param>
        /// <param name="errorMessageStringKey">error message to be displayed when this business rule fails.</param>
        /// <returns>an instance of the ManufacturerModelNumberCannotBeEmpty business rule.</returns>
        public static ManufacturerModelNumberCannotBeEmpty Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ManufacturerModelNumberCannotBeEmpty(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Pre-validation method to be called by the BusinessRuleValidator.Validate method
        /// </summary>
        /// <param name="target">domain object against which the business rule should be checked.</param>
        /// <param name="propertyValue">new value of the domain object property (the property against which the business rule should be checked).</param>
        /// <returns>True if the rule succeeds.</returns>
        public override bool Validate(IDomainObject target, object propertyValue)
        {
            // The result is whatever ValidateRule returns, which is true here or an exception.
            return ValidateRule(target, propertyValue);
        }

        /// <summary>
        /// Checks to ensure the manufacturer model number of a Belridor light fixture is not empty.
        /// </summary>
        /// <param name="target">The DomainObject to be validated.</param>
        /// <param name="propertyValue">The value of the specific property being validated.</param>
        /// <returns>True if the model number is valid; throws a PreValidationException otherwise.</returns>         
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The conditional cast yields null for non-fixture targets, and "?? false" then treats
            // them like fixtures that are not Belridor lights, so they pass.
            if ((target as Fixture)?.IsBelridorLight ?? false)
            {
                string manufacturerModelNumber = (string)(propertyValue);
                // Null, empty and whitespace-only values such as "   " all count as missing.
                bool isValid = !string.IsNullOrWhiteSpace(manufacturerModelNumber);
                if (!isValid)
                {
                    // The error message key passed at creation is carried in the exception, so the
                    // caller gets the localized reason.
                    throw new PreValidationException(errorMessageStringKey);
                }
            }
            // Reached for every non-Belridor target and for every Belridor light with a non-blank
            // model number.
            return true;
        }
    }
}
