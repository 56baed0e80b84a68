using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The snapshots that a multi-zone fixture replacement takes (ReplacingObjectInfo), grouped into circuits by
/// ReplaceableGroupObjectInfo, and the replacement's handling of the zones its switch legs are in.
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

    [Fact]
    public void Switch_legs_without_a_zone_do_not_stop_a_replacement_with_one_fixture()
    {
        // A leg in no zone, with the selected assignment on it.
        var leg = new DeviceSwitchLeg();
        FixtureAssignment assignment = Factory.DomainObjectFactory.CreateFixtureAssignment(ObjectType.DeviceSwitchLeg);
        assignment.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(leg));

        // The command as its constructor fills it (the constructor's Area names WPF types, which do not load here): the
        // selection, the new fixture, and the selected legs grouped by their zone, here the null key.
        var command = (UpdateMultiZoneFixtureAssignmentCommand)RuntimeHelpers.GetUninitializedObject(typeof(UpdateMultiZoneFixtureAssignmentCommand));
        void Set(string property, object value) => typeof(UpdateMultiZoneFixtureAssignmentCommand).GetProperty(property, BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(command, value);
        Set(nameof(command.FixtureAssignmentsToUpdate), new List<FixtureAssignment> { assignment });
        Set(nameof(command.NewFixtureObject), Activator.CreateInstance(typeof(Fixture), nonPublic: true)!);
        Set(nameof(command.ZoneToSwitchLegsMapping), new List<SwitchLeg> { leg }.GroupBy(swl => swl.AssociatedZone).ToList());

        // The zone limit that the area's MaxNumberOfSwitchLegOnZone rule asks for counts no leg for the missing zone, and
        // the fixture path that ExecuteDo takes gives those legs the fixture; both read the null zone's type and threw.
        // (ExecuteDo's zone step names Area.)
        Assert.False(command.CheckIfAnyZoneHavingMoreThanMaxSwitchLegs(99));
        typeof(UpdateMultiZoneFixtureAssignmentCommand).GetMethod("UpdateSwitchLegsAndSwitchLegGroupForGivenFixture", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(command, null);
        // The same count when the fixture is taken off (no new fixture).
        Set(nameof(command.NewFixtureObject), null!);
        Assert.False(command.CheckIfAnyZoneHavingMoreThanMaxSwitchLegs(99));
    }
}
