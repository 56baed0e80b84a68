using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The snapshots that a multi-zone fixture replacement takes (ReplacingObjectInfo), grouped into circuits by
/// ReplaceableGroupObjectInfo.
/// </summary>
[Collection("Configured")]
public class FixtureReplacementSnapshotTests
{
    [Fact]
    public void A_switch_leg_without_fixtures_is_snapshotted_and_a_fixture_assignment_opens_its_own_circuit()
    {
        // A leg with no fixture assignment yet: its snapshot holds no assigned fixture (the first of an empty list threw).
        var leg = new DeviceSwitchLeg();
        ReplacingObjectInfo legInfo = ReplacingObjectInfo.Create(leg);
        Assert.Null(legInfo.AssignedObject);

        // A circuit that holds only that leg has no fixture assignment to compare a fixture assignment's leg with, so an
        // assignment on another leg does not join it (the empty pair's key was read and threw).
        var circuit = new ReplaceableGroupObjectInfo();
        circuit.Add(legInfo);
        FixtureAssignment assignment = Factory.DomainObjectFactory.CreateFixtureAssignment(ObjectType.DeviceSwitchLeg);
        assignment.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(new DeviceSwitchLeg()));
        Assert.False(circuit.CanAddToCircuit(new ReplacingObjectInfo(assignment)));
    }
}
