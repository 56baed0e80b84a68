/*
 * Pre-validation for fixture property changes that checks a new DimmingRange, LampQuantity or
 * LampWattage against ballast data from BallastCalculator. It overrides Validate directly.
 * Failures are signalled by throwing PreValidationException with a specific string key, and every
 * other outcome returns true. The rule only runs for fixtures that have a BallastInfo. If any
 * ballast available for the fixture's load type is the unspecified ballast, every change is
 * accepted.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Represents the business rules for checking that the fixture dimming range and the fixture wattage are compatible with the fixture ballast.
    /// </summary>
    internal class IsDimmingRangeAndWattageCompatibleWithBallastDriver : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// constructor of IsDimmingRangeAndWattageCompatibleWithBallastDriver Class
        /// </summary>
        /// <param name="domainObjectType"> The domain object type  </param>
        /// <param name="errorMessageStringKey"> The error message string key for business rule </param>
        private IsDimmingRangeAndWattageCompatibleWithBallastDriver(Type domainObjectType, string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // No Body
        }

        /// <summary>
        /// create instance of IsDimmingRangeAndWattageCompatibleWithBallastDriver
        /// </summary>
        /// <param name="domainObjectType"> The domain object type  </param>
        /// <param name="errorMessageStringKey"> The error message string key for business rule </param>
        public static IsDimmingRangeAndWattageCompatibleWithBallastDriver Create(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            return new IsDimmingRangeAndWattageCompatibleWithBallastDriver(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validates the rule.
        /// </summary>
        /// <param name="target"> IDomainObject </param>
        /// <returns> true if rule is true  </returns>
        public override bool Validate(IDomainObject target, object propertyValue)
        {
            // Targets that are not fixtures, and fixtures without a ballast, always pass.
            if (target is Fixture fixture && fixture.BallastInfo is not null)
            {
                var availableBallastList = BallastCalculator.GetFilteredBallastList(fixture.LoadType);
                // When an unspecified ballast is among the candidates for the load type, no
                // further checking is done.
                if (availableBallastList.Count() > 0 && availableBallastList.Any(ballast => ballast.ModelInfo.BallastInfo.IsUnspecifiedBallast))
                {
                    return true;
                }

                uint lampQuantity;
                uint lampWattage;

                switch (this.PropertyName)
                {
                    case "DimmingRange":
                        // A dimming range passes if it equals the current one, or if at least one
                        // candidate ballast supports it for the fixture's load type.
                        if (fixture.DimmingRange == (DimmingRangeType)propertyValue ||
                            availableBallastList.Any(ballast =>
                            BallastCalculator.IsDimmingRangeSupported(fixture.LoadType,ballast.ModelInfo.Id,(DimmingRangeType)propertyValue)))
                        {
                            break;
                        }

                        // This rule rejects by throwing instead of returning false, so the caller
                        // receives the dimming-range error key and code.
                        throw new PreValidationException(I18NStringKey.IncompatibleDimmingRangeError,
                        BusinessRulesErrorCodeEnum.NotCompatibleDimmingRange);

                    case "LampQuantity":
                        // A fixture whose current ballast is the unspecified one accepts any lamp
                        // quantity.
                        if (fixture.BallastInfo.BallastInfo.IsUnspecifiedBallast)
                            break;
                        // In this case the quantity comes from propertyValue and the wattage from
                        // the fixture. For example, a new quantity of 2 with a 32 W lamp gives a
                        // product of 64.
                        lampQuantity = this.PropertyName.Equals("LampQuantity") ? (uint)propertyValue
                            : fixture.LampQuantity;
                        lampWattage = this.PropertyName.Equals("LampWattage") ? (uint)propertyValue
                            : fixture.LampWattage;
                        // The product of quantity and wattage is passed to BallastCalculator under
                        // the name lumens.
                        int lumens = (int)(lampQuantity * lampWattage);

                        int minLevel = 0;
                        var loadTypeOfFixture = fixture.LoadType;
                        DimmingRangeType fixtureDimmingRange = fixture.DimmingRange;
                        LampType fixtureLampType = fixture.FixtureLampType;
                        // GetValuesForBallast receives the current ballast id and the interface id
                        // (0 when there is no interface), along with the product and other values
                        // passed by reference. A false return rejects the change.
                        if (!BallastCalculator.GetValuesForBallast(fixture.BallastInfo.Id, fixture.BallastInterface == null ? 0 : fixture.BallastInterface.Id,
                                loadTypeOfFixture,
                                ref lumens,
                                ref minLevel,
                                ref fixtureDimmingRange,
                                ref fixtureLampType))
                        {
                            throw new PreValidationException(I18NStringKey.IncompatibleLampWattageQuantityError,
                            BusinessRulesErrorCodeEnum.NotCompatibleDimmingRange);
                        }
                        break;

                    case "LampWattage":
                        if (fixture.BallastInfo.BallastInfo.IsUnspecifiedBallast)
                            break;
                        // Same steps as the LampQuantity case, except that here the wattage comes
                        // from propertyValue and the quantity from the fixture.
                        lampQuantity = this.PropertyName.Equals("LampQuantity") ? (uint)propertyValue
                            : fixture.LampQuantity;
                        lampWattage = this.PropertyName.Equals("LampWattage") ? (uint)propertyValue
                            : fixture.LampWattage;
                        int lumens1 = (int)(lampQuantity * lampWattage);

                        int minLevel1 = 0;
                        var loadTypeOfFixture1 = fixture.LoadType;
                        DimmingRangeType fixtureDimmingRange1 = fixture.DimmingRange;
                        LampType fixtureLampType1 = fixture.FixtureLampType;
                        if (!BallastCalculator.GetValuesForBallast(fixture.BallastInfo.Id, fixture.BallastInterface == null ? 0 : fixture.BallastInterface.Id,
                                loadTypeOfFixture1,
                                ref lumens1,
                                ref minLevel1,
                                ref fixtureDimmingRange1,
                                ref fixtureLampType1))
                        {
                            throw new PreValidationException(I18NStringKey.IncompatibleLampWattageQuantityError,
                                BusinessRulesErrorCodeEnum.NotCompatibleDimmingRange);
                        }
                        break;
                    default: break;
                }
            }
            // Every path that does not throw ends here and accepts the change.
            return true;
        }
    }
}
