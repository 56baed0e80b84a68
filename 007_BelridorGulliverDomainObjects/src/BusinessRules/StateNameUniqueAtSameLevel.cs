/*
 * Rejects a region name already used by another region in the same country. The target must be a
 * LocationState, and the check runs only when its ObjectType is LocationState; it passes
 * otherwise.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using System;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class StateNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        private StateNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static StateNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new StateNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            LocationState state = (LocationState)target;
            
            if (state.ObjectType == ObjectType.LocationState)
            {
                // The country is fetched again by id, and if none is found the rule passes without
                // checking the name.
                LocationCountry country = LocationCountry.Fetch(state.LocationCountry.Id);
                if (country == null)
                    return true;
                // Leading and trailing spaces are trimmed before the lookup, so ' North ' clashes
                // with an existing 'North'. Any match fails.
                if (country.GetApplicationStateByNameAndCountry(propertyValue.ToString().Trim()) !=null)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
