/*
 * Rejects a FixtureWattage value outside 0 to 9999, but only for fixtures that are not lighting
 * fixtures. Any other property, and any lighting fixture, passes unchecked.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This rule is to check if the value of maximum fixture wattage is within the range of 0 and 9999.
    /// </summary>
    internal class MaximumFixtureWattageRule : PreValidationBusinessRuleBase
    {
        private const int minValue = 0;
        private const int maxValue = 9999;

        private MaximumFixtureWattageRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static MaximumFixtureWattageRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaximumFixtureWattageRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;

            // The property name is matched as an exact literal, and the target is cast to Fixture.
            if ((PropertyName == "FixtureWattage") && (!((Fixture)target).IsLightingFixture))
            {
                // The value is parsed from its string form. A negative or non-numeric value makes
                // Parse throw rather than return false.
                UInt32 fixtureWattage = UInt32.Parse(propertyValue.ToString());
                // Both bounds are inclusive: 9999 passes and 10000 fails. The lower bound always
                // holds for an unsigned value.
                isValid = (fixtureWattage.CompareTo(minValue) >= 0 && !(fixtureWattage.CompareTo(maxValue) > 0));
            }


            return isValid;
        }

    }
}
