/*
 * Rejects setting a fixture's smart-lamp type to one that its current voltage cannot support. The
 * proposed value is matched by its string form against the known fixture types. The None type is
 * always rejected, and a matched type passes when any of its voltage types is compatible with
 * fixture.Voltage. Unmatched values and fixtures that are not lights pass.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CyteMex;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{

    /// <summary>
    /// Oblania product should not be allowed to change for incompatible voltage. example 0.5 kelvin does not support 277V therefore you won't be able to configure the device at same voltage again
    /// </summary>
    internal class CannotChangeOblaniaProductTypeForIncompatibleVoltage : PreValidationBusinessRuleBase
    {

        private CannotChangeOblaniaProductTypeForIncompatibleVoltage(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotChangeOblaniaProductTypeForIncompatibleVoltage;
        }

        /// <summary>
        /// Creates the rule object
        /// </summary>
        public static CannotChangeOblaniaProductTypeForIncompatibleVoltage Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotChangeOblaniaProductTypeForIncompatibleVoltage(domainObjectType, propertyName, errorMessageStringKey);
        }

        //Validations during changing of oblania product type
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {           
            bool validateProductType = true;
            var fixture = target as Fixture;
            // Only fixtures flagged IsBelridorLight are checked; any other target passes.
            if (fixture != null && fixture.IsBelridorLight)
            {               

                // Matching by ToString lets either a type value or a string holding its name
                // select the fixture type; a value naming no known type yields null and passes.
                var oblaniaFixtureType = SmartLampDataProvider.GetAllSmartLampFixtureTypes().FirstOrDefault(oblaniaFixtureType => oblaniaFixtureType.ToString() == propertyValue.ToString());
                if (oblaniaFixtureType != null)
                {
                    if (oblaniaFixtureType == SmartLampFixtureType.None)
                    {
                        validateProductType = false;
                    }
                    else
                    {
                        // One compatible voltage entry is enough to pass; a type whose voltage
                        // types all reject the fixture's voltage fails.
                        validateProductType = SmartLampDataProvider.GetFixtureVoltageTypes(oblaniaFixtureType).Any(fv => fv.IsCompatibleWithVoltage(fixture.Voltage));
                    }
                }
            }
            return validateProductType;
        }

    }
}
