/*
 * Blocks edits to a Zone property when the zone is NonLoad, or when it allows multiple fixtures
 * and already has more than one assigned zonable. Unlike the command rules, it is built from a
 * domain object type and a property name. Its ValidateRule receives the target and the proposed
 * property value, but the value is not read, so only the zone's current state decides.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class represents the business rule which validates the editing of total fixture quantity in case of
    /// zone is switch leg.
    /// </summary>
    internal class CannotEditMultipleSwitchlegZoneTotalFixtureQuantity : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CannotEditMultipleSwitchlegZoneTotalFixtureQuantity"/> Business Rule.
        /// Private constructor for its creation by its static Create method.
        /// </summary>
        /// <param name="domainObjectType">The object type for which this validation applies to.</param>
        /// <param name="propertyName">Name of the property for which this validation applies to.</param>
        /// <param name="errorMessageStringKey">Error message string key associated with this Business Rule.</param>
        private CannotEditMultipleSwitchlegZoneTotalFixtureQuantity(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Tags failures with CannotEditMultipleSwitchLegZoneTotalFixtureQuantity in the
            // inherited error code field.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotEditMultipleSwitchlegZoneTotalFixtureQuantity;
        }

        /// <summary>
        /// Creates a new instance of <see cref="CannotEditMultipleSwitchlegZoneTotalFixtureQuantity"/> Business Rule.
        /// </summary>
        /// <param name="domainObjectType">The object type for which this validation applies to.</param>
        /// <param name="propertyName">Name of the property for which this validation applies to.</param>
        /// <param name="errorMessageStringKey">Error message string key associated with this Business Rule.</param>
        /// <returns><see cref="CannotEditMultipleSwitchlegZoneTotalFixtureQuantity"/> business rule instance.</returns>
        public static CannotEditMultipleSwitchlegZoneTotalFixtureQuantity Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotEditMultipleSwitchlegZoneTotalFixtureQuantity(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the business rule for the given <paramref name="target"/> and <paramref name="propertyValue"/>.
        /// </summary>
        /// <param name="target">Domain Object for which this Business Rule must be validated.</param>
        /// <param name="propertyValue">Passed value for the property for which this Business Rule must be validated.</param>
        /// <returns>True, if valid; <see langword="false"/>, otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Uses as, but the result is read on the next line without a null test, so the rule
            // expects a Zone target.
            Zone currentZone = target as Zone;
            // && binds tighter than ||, so this reads NonLoad || (CanAllowMultipleFixtures &&
            // assigned count > 1). A NonLoad zone always fails. A zone that allows multiple
            // fixtures fails with 2 assigned zonables and passes with 1.
            if (currentZone.LoadType == LoadType.NonLoad || (currentZone.CanAllowMultipleFixtures) && currentZone.GetAssignedZonables().Count > 1)
            {
                return false;
            }

            // Any zone that is not NonLoad and either disallows multiple fixtures or has at most
            // one zonable allows the edit.
            return true;
        }
    }
}
