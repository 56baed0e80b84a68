/*
 * Checks that a city name is not already used under the same state, either when a city's name
 * property changes or when a new city is added beneath a state. Both ValidateRule overloads reduce
 * their input to a trimmed name and a state id, then pass them to IsUniqueCityName. That method
 * fetches the state again and asks it for a city of that name. The rule passes when the state
 * cannot be fetched and fails only when the lookup returns a city other than the one being edited.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.DomainObjects.ApplicationData;
    using Belridor.Gulliver.DomainObjects.ApplicationData.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Business Rule to verify that the changed City Name is unique at its level
    /// </summary>
    class CityNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Prevents a default instance of the CityNameUniqueAtSameLevel class from being created.
        /// </summary>
        /// <param name="domainObjectType">Associated Domain Object Type of the Business Rule.</param>
        /// <param name="propertyName">Name of the property the business rule applies to.</param>
        /// <param name="errorMessageStringKey">I18NString to be displayed in the client application, if the business rule is broken.</param>
        private CityNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey) { }

        /// <summary>
        /// Prevents a default instance of the CityNameUniqueAtSameLevel class from being created.
        /// </summary>
        /// <param name="domainObjectType">Associated Domain Object Type of the Business Rule.</param>
        /// <param name="commandType">Associated Command Type of the Business Rule.</param>
        /// <param name="errorMessageStringKey">I18NString to be displayed in the client application, if the business rule is broken.</param>
        private CityNameUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey) { }

        /// <summary>
        /// Creates an instance of this business rule.
        /// </summary>
        /// <param name="domainObjectType">The type of the object to which the property the business rule applies to belongs.</param>
        /// <param name="propertyName">Name of the property the business rule applies to.</param>
        /// <param name="errorMessageStringKey">String key for the string to be displayed in case the property breaks the business rule.</param>
        /// <returns>An instance of the CityNameUniqueAtSameLevel business rule.</returns>
        public static CityNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CityNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Creates an instance of this business rule.
        /// </summary>
        /// <param name="domainObjectType">The type of the object to which the property the business rule applies to belongs.</param>
        /// <param name="commandType">The type of the command to validate.</param>
        /// <param name="errorMessageStringKey">String key for the string to be displayed in case the property breaks the business rule.</param>
        /// <returns>An instance of the CityNameUniqueAtSameLevel business rule.</returns>
        public static CityNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CityNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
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
            // Property-change path: target is expected to be a LocationCity with a LocationState
            // set, and that parent state, found by its Id, is the scope of the uniqueness check.
            uint ParentState = (target as LocationCity).LocationState.Id;

            // The new name is trimmed before the lookup, so " Springfield " is checked as
            // "Springfield"; propertyValue must be non-null for ToString to be called.
            return this.IsUniqueCityName((propertyValue.ToString().Trim()), ParentState, target as LocationCity);
        }

        /// <summary>
        /// Perform the required processing to enforce this business rule for PreValidation.
        /// Filpped the bool return type as per the PropertyBusinessRuleBase.cs
        /// </summary>
        /// <param name="command">Command being validated</param>
        /// <param name="target">The domain object on which a command will be performed.</param>
        /// <returns>Boolean true if the condition associated with this business rule is met, false otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Command path: the name comes from the command, which is expected to be an
            // AddNewLocationCityCommand whenever the target is a state.
            AddNewLocationCityCommand CityCommand = command as AddNewLocationCityCommand;

            // Only additions beneath a LocationState are checked; with any other target the
            // command passes unchecked.
            if (target is LocationState)
            {
                // Here the target itself is the parent state, so its own Id is the scope.
                uint ParentState = (target as LocationState).Id;
                return this.IsUniqueCityName(CityCommand.ChildName.ToString().Trim(), ParentState);
            }

            return true;
        }

        /// <summary>
        /// Shared by both paths: true means the name is free under the state with the given Id,
        /// or is held only by the city being edited.
        /// </summary>
        private bool IsUniqueCityName(string cityName, uint locationStateId, LocationCity editedCity = null)
        {
            // The state is fetched by Id rather than taken from the caller, so both overloads end
            // in the same lookup.
            LocationState parentState = LocationState.Fetch(locationStateId);

            // A state that cannot be fetched leaves nothing to compare against, so the rule passes
            // rather than blocking the change.
            if (parentState == null)
            {
                return true;
            }
            // The city being edited is skipped, so only another city the lookup returns under
            // this state breaks the rule.
            LocationCity existingCity = parentState.GetApplicationCityByNameAndState(cityName);
            if (existingCity != null && (editedCity == null || existingCity.Id != editedCity.Id))
            {
                // return false for duplicate City Name also for fresh update of City.
                return false;
            }

            return true;
        }
    }
}
