/*
 * Checks that the layer type chosen for a zone suits the load type of the fixtures assigned to it.
 * Targets that are not zones, and zones with no assigned fixture, always pass.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to check if the user-selected Zone Layer is valid for the Fixture. 
    /// </summary>
    internal class IsZoneLayerValidForFixtureType : PreValidationBusinessRuleBase
    {
        private IsZoneLayerValidForFixtureType(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.IsZoneLayerValidForFixtureType;
        }

        public static IsZoneLayerValidForFixtureType Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new IsZoneLayerValidForFixtureType(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool zoneLayerValidity = true;
            // Only the first assigned fixture's load type is consulted, so a zone with mixed
            // fixtures is judged by its first one. The new value must be boxed as ZoneLayerType or
            // the unboxing cast throws.
            if (target as Zone != null && ((Zone)target).AssignedFixture.Any())
            {
                zoneLayerValidity = ((ZoneLayerType)propertyValue).IsValidForLoadType(((Zone)target).AssignedFixture.First().LoadType);
            }
            return zoneLayerValidity;
        }
    }
}
