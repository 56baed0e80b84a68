/*
 * Checks, before an edit is applied, that a load's low end stays at or above the minimum of its
 * dimming range, from whichever side is edited. ValidateRule picks a path by the property the rule
 * was built for: a LowEnd edit is checked against the dimming range of the fixture concerned, and
 * a DimmingRange edit is checked against the fixture's low end and the low ends of every switch
 * leg it is assigned to. Both paths run only when the load type lets high end and low end be
 * edited. Both paths reject by throwing PreValidationException rather than by returning false.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.Utilities;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    internal class DimmingRangeShouldBeLessThanOrEqualsToLowEnd : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Must match the property name given to Create, or ValidateRule checks nothing and returns
        /// true.
        /// </summary>
        private const string LowEndProperty = "LowEnd";

        private const string DimmingRangeProperty = "DimmingRange";

        private DimmingRangeShouldBeLessThanOrEqualsToLowEnd(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Code carried by every PreValidationException this rule throws, including the one
            // raised for switch legs.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.DimmingRangeShouldBeLessThanOrEqualsToLowEnd;
        }

        public static DimmingRangeShouldBeLessThanOrEqualsToLowEnd Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new DimmingRangeShouldBeLessThanOrEqualsToLowEnd(domainObjectType, propertyName, errorMessageStringKey);
        }

        public override bool Validate(IDomainObject target, object propertyValue)
        {
            // Validate calls ValidateRule directly, so a call always ends in one of the two
            // property checks or in a plain true.
            return this.ValidateRule(target, propertyValue);
        }

        /// <summary>
        /// Validates the rule.
        /// </summary>
        /// <param name="target">target property value</param>
        /// <param name="propertyValue">property value</param>
        /// <returns>Validation status</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var isValid = true;
            switch (this.PropertyName)
            {
                case LowEndProperty:
                    isValid = this.ValidateLowEnd(target, propertyValue);
                    break;
                case DimmingRangeProperty:
                    isValid = this.ValidateDimmingRange(target, propertyValue);
                    break;
            }

            return isValid;
        }

        private bool ValidateLowEnd(IDomainObject target, object propertyValue)
        {
            var loadType = DimmingRangeType.NONE;
            // The new low end as an integer percentage; a value outside the UInt16 range makes
            // Convert throw before any rule check runs.
            var lowEndInQuestion = Convert.ToUInt16(propertyValue);
            if (this.IsLowEndEditable(target))
            {
                if (target is SwitchLeg)
                {
                    // A switch leg takes its dimming range from its first fixture assignment only;
                    // with no assignment, loadType stays NONE and nothing is rejected.
                    var currentlyAssignedFixture = ((SwitchLeg)target).GetFixtureAssignments();
                    if (currentlyAssignedFixture != null && currentlyAssignedFixture.Count > 0)
                    {
                        loadType = currentlyAssignedFixture[0].AssignedFixture.DimmingRange;
                    }
                }
                else if (target is Fixture)
                {
                    var fixture = (Fixture)target;
                    loadType = fixture.DimmingRange;

                    // Each switch leg linked to the fixture is checked with the same proposed low
                    // end, so a conflict on any of them throws from inside this loop.
                    foreach (var switchLeg in fixture.GetLinkedOrCustomSwitchLeg(false))
                    {
                        this.ValidateLowEnd(switchLeg, propertyValue);
                    }
                }

                if (loadType != DimmingRangeType.NONE)
                {
                    // The enum's value string is turned into a number by swapping the percent sign
                    // for a space; for example, a value string "5%" becomes "5 " and parses as
                    // 5.0.
                    var loadLowEnd = Convert.ToDouble(loadType.GetValueString().Replace(I18NUtilities.PercentSymbol, " "));
                    // Worked case: with that range minimum of 5, a proposed low end of 3 throws,
                    // while 5 or more passes.
                    if (lowEndInQuestion < loadLowEnd)
                    {
                        throw new PreValidationException(this.errorMessageStringKey, this.businessRulesErrorCodeEnum);
                    }
                }
            }

            // Reaching this line means the edit is accepted; every failure leaves by exception.
            return true;
        }

        private bool ValidateDimmingRange(IDomainObject target, object propertyValue)
        {
            // Clearing the dimming range to NONE is always allowed.
            if ((DimmingRangeType)propertyValue == DimmingRangeType.NONE)
            {
                return true;
            }

            var lowendValue = 0d;
            // Same percent-to-number step as in ValidateLowEnd, here applied to the proposed
            // range.
            var newDimmingRangeValue = Convert.ToDouble(((DimmingRangeType)propertyValue).GetValueString().Replace('%', ' '));
            if (this.IsLowEndEditable(target))
            {
                if (target is Fixture)
                {
                    var fixture = (Fixture)target;
                    lowendValue = fixture.LowEnd;

                    // Switch legs are checked before the fixture's own low end, so a switch-leg
                    // conflict reports its own message key.
                    this.ValidateNewDimmingRangeIsValidForAllSwitchLegsAssignedWithFixture(fixture, newDimmingRangeValue);
                }

                // For example, a fixture low end of 10 with a new range minimum of 15 throws,
                // while a minimum of 10 passes.
                if (newDimmingRangeValue > lowendValue)
                {
                    throw new PreValidationException(this.errorMessageStringKey, this.businessRulesErrorCodeEnum);
                }
            }

            return true;
        }

        private void ValidateNewDimmingRangeIsValidForAllSwitchLegsAssignedWithFixture(Fixture fixture, double dimmingRangeValueInQuestion)
        {
            // Walks the parent of every fixture assignment of the fixture and keeps only those
            // parents that are switch legs.
            foreach (var switchLeg in fixture.GetAllFixtureAssignments().Select(fa => fa.BelridorParent).OfType<SwitchLeg>())
            {
                // Any switch leg whose low end sits below the new range minimum blocks the change.
                if (switchLeg.LowEnd < dimmingRangeValueInQuestion)
                {
                    // New Dimming Range value is Invalid
                    throw new PreValidationException(I18NStringKey.SelectedNewDimmingRangeIsLessThanSwitchLegLowEndValue_65426, this.businessRulesErrorCodeEnum);
                }
            }
        }

        private bool IsLowEndEditable(IDomainObject target)
        {
            LoadType loadType;
            if (target is SwitchLeg)
            {
                loadType = ((SwitchLeg)target).LoadType;
            }
            else
            {
                // Any target that is not a SwitchLeg is cast to Fixture, so another type makes
                // this cast throw.
                loadType = ((Fixture)target).LoadType;
            }

            return LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(loadType);
        }
    }
}
