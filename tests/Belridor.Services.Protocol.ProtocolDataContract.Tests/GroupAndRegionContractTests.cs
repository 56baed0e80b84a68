/*
 * Checks that bodies rebuilt from another body's Values keep their child lists. It also checks
 * that Clone copies every value into objects the source does not share. A negative time span
 * shorter than a minute must keep its minus sign when parsed. Each list check adds one child and
 * expects exactly one in the rebuilt body.
 */
using System;
using Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DaylightingGroupResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DaylightingRegionResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceGroupResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.LinkNodeResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation;
using Xunit;

public class GroupAndRegionContractTests
{
    [Fact]
    public void BodiesBuiltFromAnotherBodysValuesKeepItsLists()
    {
        var testGroup = new DaliEmergencyTestGroupDefinition();
        testGroup.SwitchLegs.Add(new SwitchLegDefinition());
        // The Values constructor must carry the SwitchLegs list over rather than start with an
        // empty one.
        Assert.Single(new DaliEmergencyTestGroupDefinition(testGroup.Values).SwitchLegs);

        var statuses = new MultipleDaliEmergencyTestGroupStatuses();
        statuses.DaliEmergencyTestGroupStatuses.Add(new DaliEmergencyTestGroupStatus());
        Assert.Single(new MultipleDaliEmergencyTestGroupStatuses(statuses.Values).DaliEmergencyTestGroupStatuses);

        var daylightingGroups = new MultipleDaylightingGroupDefinitions();
        daylightingGroups.DaylightingGroups.Add(new DaylightingGroupDefinition());
        Assert.Single(new MultipleDaylightingGroupDefinitions(daylightingGroups.Values).DaylightingGroups);

        var region = new DaylightingRegionDefinition();
        region.GainGroups.Add(new GainGroupHyperReference());
        var regions = new MultipleDaylightingRegionDefinitions();
        regions.DaylightingRegions.Add(region);
        // Nesting is covered twice: the region rebuilt alone keeps its gain group, and the
        // collection rebuilt keeps its region.
        Assert.Single(new DaylightingRegionDefinition(region.Values).GainGroups);
        Assert.Single(new MultipleDaylightingRegionDefinitions(regions.Values).DaylightingRegions);

        var deviceGroup = new DeviceGroupDefinition(1, "Hall", "/devicegroup/1");
        deviceGroup.ChildDeviceGroup.Add(new DeviceGroupHyperReference());
        deviceGroup.ChildDevice.Add(new DeviceHyperReference());
        var deviceGroups = new MultipleDeviceGroupDefinitions();
        deviceGroups.DeviceGroups.Add(deviceGroup);
        // A device group holds two lists, and both must come through; the collection copy must
        // also keep the group's name.
        var deviceGroupCopy = new DeviceGroupDefinition(deviceGroup.Values);
        Assert.Single(deviceGroupCopy.ChildDeviceGroup);
        Assert.Single(deviceGroupCopy.ChildDevice);
        Assert.Equal("Hall", Assert.Single(new MultipleDeviceGroupDefinitions(deviceGroups.Values).DeviceGroups).Name);

        var templates = new FixtureTemplates();
        templates.Fixtures.Add(new FixtureDefinition());
        templates.FixtureGroups.Add(new FixtureGroupDefinition());
        // Fixture templates must keep both lists, fixtures and fixture groups.
        var templatesCopy = new FixtureTemplates(templates.Values);
        Assert.Single(templatesCopy.Fixtures);
        Assert.Single(templatesCopy.FixtureGroups);
    }

    [Fact]
    public void ClonesCarryEveryValueAndShareNoChild()
    {
        var command = new DaliEmergencyTestCommand(
            DaliEmergencyTestCommandType.TestThisDaliEmergencyTestGroup,
            new[] { new DaliEmergencyTestParameters(DaliEmergencyTestCommandParameterType.TestTypeToExecute, "FunctionTest") });
        var commandClone = (DaliEmergencyTestCommand)command.Clone();
        // The clone must still find the test type parameter by its type.
        Assert.Equal("FunctionTest", commandClone.GetParameter(DaliEmergencyTestCommandParameterType.TestTypeToExecute).ParameterValue);
        Assert.Empty(commandClone.DaliEmergencyTestCommandParameters);

        var count = (FixtureCount)new FixtureCount(12) { Id = 4, Href = "/fixture/4" }.Clone();
        // Id and Href come from the initializer and Count from the constructor, and the clone must
        // carry all three.
        Assert.Equal((4, "/fixture/4", 12), (count.Id, count.Href, count.Count));

        var device = new DeviceDefinition { CommunicationLinkNode = new LinkNodeHyperReference(2, "Link 1", "/link/2", 1, "QS link") };
        ((DeviceDefinition)device.Clone()).CommunicationLinkNode.Name = "Link 2";
        Assert.Equal("Link 1", device.CommunicationLinkNode.Name);
    }

    [Fact]
    public void NegativeSpanUnderOneMinuteKeepsItsSign()
    {
        // The hour part of -0:30 is zero, so a sign carried only by that number would be lost; the
        // result must be minus 30 seconds.
        Assert.Equal(TimeSpan.FromSeconds(-30), DateTimeUtilities.GetTimeSpanFromString("-0:30"));
        // TimeSpan.ToString writes minus 30 seconds as -00:00:30, which must parse back to the
        // same span.
        Assert.Equal(TimeSpan.FromSeconds(-30), DateTimeUtilities.GetTimeSpanFromString(TimeSpan.FromSeconds(-30).ToString()));
    }
}
