/*
 * Accepts an AccessType value only when it equals one of the declared GulliverApplicationId
 * members; edits to any other property always pass. The single ValidateRule override enumerates
 * the enum's values and stops at the first match.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Resources;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to check if User cannot have access to multiple applications
    /// </summary>
    internal class UserCannotHaveAccessToMultipleApplications : PreValidationBusinessRuleBase
    {
        

        #region Constants

        /// <summary>
        /// The property name the rule acts on; it is compared with PropertyName by ordinal,
        /// case-sensitive string equality.
        /// </summary>
        private const string AccessTypeProperty = "AccessType";

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for class.
        /// </summary>
        /// <param name="domainObjectType">
        /// The type of domain object on which the rule can be applied.
        /// </param>
        /// <param name="propertyName">
        /// Name of the property on which rule can be applied.
        /// </param>
        /// <param name="errorMessageStringKey">
        /// I18N string key for the error message to be displayed when
        /// the rule contradicted.
        /// </param>
        private UserCannotHaveAccessToMultipleApplications(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Public Factory Method to create business Rule object.
        /// </summary>
        /// <param name="domainObjectType">
        /// The type of domain object on which the rule can be applied.
        /// </param>
        /// <param name="propertyName">
        /// Name of the property on which rule can be applied.
        /// </param>
        /// <param name="errorMessageStringKey">
        /// I18N string key for the error message to be displayed when
        /// the rule contradicted.
        /// </param>
        /// <returns> Business Rule </returns>
        public static UserCannotHaveAccessToMultipleApplications Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Only a property-based rule can be built here; there is no command-based constructor.
            return new UserCannotHaveAccessToMultipleApplications(domainObjectType, propertyName, errorMessageStringKey);
        }

        #endregion

        #region Authentication businessrules methods

        /// <summary>
        /// This method will determine if user has access to multiple or few applications.
        /// </summary>
        /// <param name="target">Domain Object</param>
        /// <param name="propertyValue">propertyValue</param>
        /// <returns> True if the property value matches a single application id.
        /// Else it will return false.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // check for property name
            if (PropertyName == AccessTypeProperty)
            {
                // get all the enums for Gulliver application id enums 
                Array gulliverAppIds = Enum.GetValues(typeof(GulliverApplicationId));

                // Stays false unless a declared member matches, so an integer cast to the enum
                // that equals no member is rejected.
                bool validateFlag = false;   
                
                // get the Gulliver application ids and match it with the property value 
                // if the property value matches only to one domain value  
                // stop further check.
                foreach (var gulliverAppId in gulliverAppIds)
                {
                    // propertyValue is unboxed to GulliverApplicationId on every pass; a null
                    // value or a boxed value of an unrelated type throws instead of returning
                    // false.
                    if((GulliverApplicationId)gulliverAppId == (GulliverApplicationId)propertyValue)
                    {
                        validateFlag = true;
                        // Once a match is found the result cannot change, so the loop stops.
                        break; 
                    }
                }

                return validateFlag;
            }

            // Any property other than AccessType is outside this rule and validates.
            return true;
        }

        #endregion
    }
}
