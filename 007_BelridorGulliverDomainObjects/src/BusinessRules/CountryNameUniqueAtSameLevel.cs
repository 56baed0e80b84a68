/*
 * Checks that a country name is not already in use in the application data when a
 * LocationCountry's name property changes. Unlike the city rule, the scope is the whole
 * application data rather than a parent, and the name is looked up as given, without trimming.
 * Only the property-change path exists; there is no command-based constructor.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.ApplicationData;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business Rule to verify that the changed Country Name is unique at its level
    /// </summary>
    class CountryNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Prevents a default instance of the CountryNameUniqueAtSameLevel class from being created.
        /// </summary>
        /// <param name="domainObjectType">Associated Domain Object Type of the Business Rule.</param>
        /// <param name="propertyName">Name of the property the business rule applies to.</param>
        /// <param name="errorMessageStringKey">I18NString to be displayed in the client application, if the business rule is broken.</param>
        private CountryNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey) { }

        /// <summary>
        /// Creates an instance of this business rule.
        /// </summary>
        /// <param name="domainObjectType">The type of the object to which the property the business rule applies to belongs.</param>
        /// <param name="propertyName">Name of the property the business rule applies to.</param>
        /// <param name="errorMessageStringKey">String key for the string to be displayed in case the property breaks the business rule.</param>
        /// <returns>An instance of the CountryNameUniqueAtSameLevel business rule.</returns>
        public static CountryNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CountryNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Performs the required processing to enforce this business rule for PreValidation.
        /// Filpped the bool return type as per the PropertyBusinessRuleBase.cs
        /// </summary>
        /// <param name="target">The domain object for whose property this business rule will check validity.</param>
        /// <param name="propertyValue">The property value to be checked by this business rule.</param>
        /// <returns>Boolean true if the condition associated with this business rule is met, false otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The hard cast throws InvalidCastException for a target that is not a
            // LocationCountry; the ObjectType test then limits the check to objects reporting the
            // LocationCountry type.
            if (((LocationCountry)target).ObjectType == ObjectType.LocationCountry)
            {
                // Application data is fetched on every validation, and when none is available the
                // rule passes rather than blocking the edit.
                ApplicationData.ApplicationData applicationData = ApplicationData.ApplicationData.Fetch();

                if (applicationData == null)
                {
                    return true;
                }

                // Any country found under this name breaks the rule. Nothing here excludes the
                // country being renamed, so the lookup result alone decides; propertyValue must be
                // non-null for ToString to be called.
                if (applicationData.GetApplicationCountryByName(propertyValue.ToString()) != null)
                {
                    // return false for duplicate Country Name also for fresh update of Country.
                    return false;
                }
            }

            // Reached when the name is free or the object type did not match.
            return true;
        }
    }
}
