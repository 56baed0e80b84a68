using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Business rules of 007 run as the command framework runs them, on the commands the program builds.
/// </summary>
[Collection("Configured")]
public class SplitFixtureZoneLimitTests
{
    [Fact]
    public void SplittingFixturesOffALoadWithoutAZoneIsNotRefusedByTheZoneLimit()
    {
        // SwitchLeg registers the zone limit for the split command in its static constructor; the floor plan's split
        // (FixtureShapeActionsHandler.SplitFixtures) builds the command through SwitchLeg.SplitFixtureCircuit.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SwitchLeg).TypeHandle);
        var load = (SwitchLeg)Activator.CreateInstance(typeof(SwitchLeg), nonPublic: true)!;
        var split = new SplitFixtureAssignmentCommand(load, Array.Empty<GraphicalFixtureAssignment>());

        // A load not yet in a zone has no zone limit to keep.
        BusinessRuleManager.Instance.PreValidate(split, load, typeof(MaxNumberOfSwitchLegOnZone));
    }
}
