/*
 * Written for the build: the rule's command path checks a fixture or fixture group being assigned
 * to a switch leg or switch leg group through these two methods, which the first commit's piece of
 * this partial class calls but does not hold. A fixture group is represented by the load type of
 * its first assigned fixture, as the rule's single-switch-leg branch does; an empty group, or an
 * object that is neither, brings no load type and passes.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules;

internal partial class LoadTypeIsCompatibleWithEmergencyAndNightLightMode
{
    /// <summary>
    /// Every switch leg of the group must accept the load type the fixture object brings.
    /// </summary>
    private bool ValidateAssigningFixtureObjectOnSwitchLegGroup(DomainObjectBase fixtureObject, SwitchLegGroup switchLegGroup)
    {
        return switchLegGroup.GetAssociatedSwitchLegs().All(switchLeg => ValidateAssigningFixtureObjectOnSwitchLeg(fixtureObject, switchLeg));
    }

    private bool ValidateAssigningFixtureObjectOnSwitchLeg(DomainObjectBase fixtureObject, SwitchLeg switchLeg)
    {
        LoadType? loadType = fixtureObject switch
        {
            Fixture fixture => fixture.LoadType,
            FixtureGroup fixtureGroup when fixtureGroup.GetAssignedFixtures().Count > 0 => fixtureGroup.GetAssignedFixtures()[0].LoadType,
            _ => null
        };
        return !loadType.HasValue || CheckCompatibleLoadType(switchLeg, loadType.Value);
    }
}
