/*
 * Blocks a fixture dimension change that would turn the fixture's family into stairwell while any
 * of its switch legs is assigned to a zonable controller or shares its zone with other zonables.
 * ValidateRule receives the new property value. IsFamilyChangingToStairwell works out whether that
 * value sets the family to stairwell, either directly or through the dimensions it forces to
 * change.
 */
using System;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// The business rule validates when a family is trying to be changed to stairwell.
    /// This is allowable only if its the only fixture which is load sensing contained in a zone.
    /// </summary>
    internal class CanChangeFixtureToStairwellFamilyType : PreValidationBusinessRuleBase
    {

        // to prevent other instances than the one created by factory
        private CanChangeFixtureToStairwellFamilyType(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CAN_CHANGE_TO_STAIRWELL;
        }

        /// <summary>
        /// factory method for this instance
        /// </summary>
        /// <returns></returns>
        public static CanChangeFixtureToStairwellFamilyType Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CanChangeFixtureToStairwellFamilyType(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Targets that are not BelridorFixture, fixtures that are already stairwell, and changes
        /// that do not reach the stairwell family always pass.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var retVal = true;
            if (target is BelridorFixture)
            {
                var belridorFixture = (BelridorFixture)target;
                if (!belridorFixture.IsStairwellFixture && IsFamilyChangingToStairwell(belridorFixture, propertyValue))
                {
                    // Each fixture assignment's parent is cast to SwitchLeg. The first leg that is
                    // on a zonable controller, or whose zone holds more than one zonable, fails
                    // the rule; a leg with no zone passes. Example: a zone with two zonables gives
                    // a count of 2, which is greater than 1, so the result is false.
                    foreach (FixtureAssignment associatedFixture in belridorFixture.GetAllFixtureAssignments())
                    {
                        SwitchLeg switchLeg = (SwitchLeg)associatedFixture.BelridorParent;
                        if (switchLeg.ZonableControllerAssignedTo != null)
                        {
                            return false;
                        }

                        if (switchLeg.AssociatedZone != null && switchLeg.AssociatedZone.GetAssignedZonables().Count > 1)
                        {
                            return false;
                        }
                    }
                }
            }

            return retVal;
        }

        private bool IsFamilyChangingToStairwell(BelridorFixture belridorFixture, object propertyValue)
        {
            // The property value must be a FixtureDimension.
            FixtureDimension newDimensionToSet = (FixtureDimension)propertyValue;

            FixtureDimension modifiedFixtureDimension;
            // A family-type dimension is the new family itself. Any other dimension may force the
            // family to change, so the fixture is asked which dependent dimensions must change,
            // and the first family-type one is used.
            if (newDimensionToSet.GetDimensionType() == FixtureDimensionType.Family)
            {
                modifiedFixtureDimension = newDimensionToSet;
            }
            else
            {
                modifiedFixtureDimension = belridorFixture.GetDependentDimensionsThatNeedChange(newDimensionToSet)
                                         .FirstOrDefault(dim => dim.GetDimensionType() == FixtureDimensionType.Family);
            }
            // A change that touches no family dimension gives null and does not count as a change
            // to stairwell.
            return modifiedFixtureDimension != null && modifiedFixtureDimension == FixtureFamily.Stairwell;
        }
    }
}
