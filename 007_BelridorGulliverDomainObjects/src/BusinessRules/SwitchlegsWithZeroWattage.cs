/*
 * Reports a switch leg that drives a lighting fixture with zero wattage. It returns an error
 * carrying the switch leg's display path at the first such fixture assignment. Emergency loads and
 * colour-temperature loads are left out, and assignments without a fixture are skipped.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class SwitchlegsWithZeroWattage : PostValidationBusinessRuleBase
    {
        private SwitchlegsWithZeroWattage()
            : base(typeof(SwitchLeg), true, (I18NStringKey)MessageID.SwitchlegsWithZeroWattage, BusinessRuleSeverity.Error)
        {
        }

        public static SwitchlegsWithZeroWattage Create()
        {
            return new SwitchlegsWithZeroWattage();
        }
        
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // Validating only applicable fixtures - CEDES 26487
            // Lighting fixture
            // Not Emergency load type
            // Not NLTune
            if (target is SwitchLeg)
            {
                SwitchLeg switchLeg = target as SwitchLeg;
                foreach (FixtureAssignment assignment in switchLeg.GetFixtureAssignments())
                {
                    // All conditions must hold. For example, a 0 W lighting fixture of emergency
                    // load type passes, as does a 0 W fixture that is not a lighting fixture.
                    if (assignment.AssignedFixture != null &&
                        assignment.AssignedFixture.IsLightingFixture == true && assignment.AssignedFixture.FixtureWattage == 0 &&
                        assignment.AssignedFixture.LoadType != LoadType.Emergency &&
                        !assignment.AssignedFixture.LoadType.IsColorTempLoad())
                    {
                        return new ValidationError(
                            BelridorI18NReader.GetReader().GetInstance().GetExceptionString(
                            (I18NStringKey)MessageID.SwitchlegsWithZeroWattageInfo, switchLeg.GetDisplayPath()),
                            errorMessage, severity);
                    }
                }
            }
            // Null means the switch leg passes, also when it has no fixture assignments or the
            // target is not a SwitchLeg.
            return null;
        }
    }
}
