/*
 * Checks the Aggregator's space utilization roll-ups and the Tolerator's percentage check. Each
 * roll-up test stores leaf values in the process-wide MonitorCache, attaches the leaves to a
 * composite identifier, and reads back the single value the Aggregator computes. The tolerance
 * test goes through the ServiceLocator singleton instead, so its client must be disconnected
 * before the test ends.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Occupancy;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Xunit;
using OccupancyStatus = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.OccupancyStatus;

namespace Belridor.Gulliver.RuntimeServer.Tests;

/// <summary>
/// 013's space utilization roll-ups, computed by the Aggregator from the values in its MonitorCache, and
/// the tolerator's check of a value against a client's tolerance.
/// </summary>
public class SpaceUtilizationRollUpTests : IClassFixture<ConfiguredFolder>
{
    /// <summary>
    /// Builds an Area leaf and caches its value. A null value leaves the leaf unreported, so the
    /// aggregator finds nothing for it.
    /// </summary>
    private static LeafMonitorIdentifier Leaf(uint id, RuntimePropertyNumberEnum property, object? value)
    {
        var leaf = new LeafMonitorIdentifier(id, ObjectType.Area, (ushort)property, true);
        if (value != null)
            MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(leaf, value));
        return leaf;
    }

    /// <summary>
    /// Single throws unless the aggregator yields exactly one value for the composite.
    /// </summary>
    private static float? UtilizedSpace(CompositeMonitorIdentifier composite) =>
        ((SpaceUtilizaionData)Aggregator.Instance.CalculateValues(composite).Single().ParameterValue).UtilizedSpace;

    [Fact]
    public void AnAreasOwnOccupancyCountsOnceAndASubAreaWithoutAValueNotAtAll()
    {
        var area = new CompositeMonitorIdentifier(0xA100, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.SpaceUtilization, true, MonitorValueCalculatorType.SpaceUtilizationAggregation);
        area.AddChild(Leaf(0xA101, RuntimePropertyNumberEnum.OccupancyStatus, (byte)OccupancyStatus.Occupied));
        area.AddChild(Leaf(0xA101, RuntimePropertyNumberEnum.OccupancyProcessingState, (byte)OccupancyProcessingStateEnum.MasterLeader));
        area.AddChild(Leaf(0xA102, RuntimePropertyNumberEnum.SpaceUtilization, new SpaceUtilizaionData(0, 1)));
        // The expected 50 is (100 + 0) / 2. A101's status and processing-state leaves make one
        // entry, and A103 makes none.
        area.AddChild(Leaf(0xA103, RuntimePropertyNumberEnum.SpaceUtilization, null));   // has not reported yet

        // the occupied area (100) and its empty sub-area (0)
        Assert.Equal(50, UtilizedSpace(area));
    }

    [Fact]
    public void ABuildingLeavesAnAreaWhoseOccupancyIsDisabledOutOfItsAverage()
    {
        var building = new CompositeMonitorIdentifier(0xB100, ObjectType.Area, (ushort)GatewayRuntimePropertyNumberEnum.CurrentSpaceUtilization, true, MonitorValueCalculatorType.SpaceUtilizationCalculatorForCompositeBuilding);
        // A gateway leaf cannot come from Leaf, so its value is cached directly below.
        var occupied = new LeafMonitorIdentifierWithGatewayData("group", 1, 0xB101, ObjectType.Area, GatewayRuntimePropertyNumberEnum.OccupancyStatus);
        MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(occupied, (byte)OccupancyStatus.Occupied));
        building.AddChild(occupied);
        // The -1 marks disabled occupancy, so the average is over the occupied area alone: 100 / 1
        // = 100.
        building.AddChild(Leaf(0xB102, RuntimePropertyNumberEnum.SpaceUtilization, new SpaceUtilizaionData(-1, 0)));   // disabled

        Assert.Equal(100, UtilizedSpace(building));
    }

    [Fact]
    public void AFractionalChangeBeyondTheToleranceIsForwarded()
    {
        var client = new RecordingClient(pushInterval: 20);
        var zoneLevel = new LeafMonitorIdentifier(0xC100, ObjectType.Zone, (ushort)RuntimePropertyNumberEnum.Level, true);
        Assert.True(ServiceLocator.Instance.Connect(client));
        try
        {
            ServiceLocator.Instance.RuntimeMonitorServer.Subscribe(client, zoneLevel, 1);   // 1 percent

            // The first value is forwarded regardless of tolerance and gives the baseline.
            Tolerator.Instance.HandleTelemetry(new RuntimeTelemetry(zoneLevel, 10.2f));
            RuntimeServerTests.WaitUntil(() => client.Values.Count >= 1);
            // (10.4 - 10.2) / 10.2 ≈ 1.96 percent, beyond the 1 percent tolerance.
            Tolerator.Instance.HandleTelemetry(new RuntimeTelemetry(zoneLevel, 10.4f));   // about 2 percent
            RuntimeServerTests.WaitUntil(() => client.Values.Any(v => Equals(v.ParameterValue, 10.4f)));

            // Distinct allows the push loop's repeated sends, as in the integer tolerance test.
            Assert.Equal(new object[] { 10.2f, 10.4f }, client.Values.Select(v => v.ParameterValue).Distinct());
        }
        finally
        {
            ServiceLocator.Instance.Disconnect(client);
        }
    }
}
