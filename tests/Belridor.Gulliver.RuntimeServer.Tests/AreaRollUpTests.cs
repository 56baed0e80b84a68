using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.RuntimeServer.Tests;

/// <summary>
/// An area's rolled-up values as 007's AreaRuntimeDomainObject composes them (a non-leaf area over its
/// leaf areas, a leaf area over its processor enclosures' devices) with the calculator kinds it names, computed by
/// 013's Aggregator.
/// </summary>
public class AreaRollUpTests : IClassFixture<ConfiguredFolder>
{
    private static LeafMonitorIdentifier Device(uint id, DeviceResponseStateEnum state)
    {
        var leaf = new LeafMonitorIdentifier(id, ObjectType.EnclosureDevice, (ushort)RuntimePropertyNumberEnum.ResponseRecieved, true);
        MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(leaf, (byte)state));
        return leaf;
    }

    private static CompositeMonitorIdentifier Composite(uint id, ObjectType type, RuntimePropertyNumberEnum property, MonitorValueCalculatorType kind, params MonitorIdentifier[] children)
    {
        var composite = new CompositeMonitorIdentifier(id, type, (ushort)property, true, kind);
        foreach (MonitorIdentifier child in children)
            composite.AddChild(child);
        return composite;
    }

    /// <summary>An enclosure device's response for its connected devices, as its "or" node names it.</summary>
    private static CompositeMonitorIdentifier Enclosure(uint id, params MonitorIdentifier[] devices) =>
        Composite(id, ObjectType.EnclosureDevice, RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, MonitorValueCalculatorType.DeviceState, devices);

    private static object ValueOf(List<MonitorValue> values, uint objectId) => values.Last(value => value.MonitorIdentifier.ObjectId == objectId).ParameterValue;

    [Fact]
    public void AnAreasFailedBallastCountIsSummedOverItsAreasAndEnclosures()
    {
        // leaf area 0x8101 holds two enclosures: one whose devices answer in part, one whose devices do not answer
        var firstLeaf = Composite(0x8101, ObjectType.Area, RuntimePropertyNumberEnum.FailedBallastsCount, MonitorValueCalculatorType.FailedBallastsCount,
            Enclosure(0x8111, Device(0x8121, DeviceResponseStateEnum.Responding), Device(0x8122, DeviceResponseStateEnum.NotResponding)),
            Enclosure(0x8112, Device(0x8123, DeviceResponseStateEnum.NotResponding), Device(0x8124, DeviceResponseStateEnum.Unknown)));
        var secondLeaf = Composite(0x8102, ObjectType.Area, RuntimePropertyNumberEnum.FailedBallastsCount, MonitorValueCalculatorType.FailedBallastsCount,
            Enclosure(0x8113, Device(0x8125, DeviceResponseStateEnum.NotResponding)));
        var area = Composite(0x8100, ObjectType.Area, RuntimePropertyNumberEnum.FailedBallastsCount, MonitorValueCalculatorType.FailedBallastsCount, firstLeaf, secondLeaf);

        List<MonitorValue> values = Aggregator.Instance.CalculateValues(area);

        Assert.Equal(1u, ValueOf(values, 0x8101));
        Assert.Equal(1u, ValueOf(values, 0x8102));
        Assert.Equal(2u, ValueOf(values, 0x8100));
        // the enclosures' own states were computed on the way and are reported with the counts
        Assert.Equal((byte)DeviceResponseStateEnum.NotResponding, ValueOf(values, 0x8112));
    }

    [Fact]
    public void AnAreasPowerIsTheSumOfItsLeafAreasPower()
    {
        CompositeMonitorIdentifier LeafArea(uint id, uint totalPower)
        {
            var data = new LeafMonitorIdentifier(id, ObjectType.Area, (ushort)RuntimePropertyNumberEnum.PowerAndEnergySavingsData, true);
            MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(data, new PowerAndEnergySavingsData(totalPower, null, 900, 800, 0)));
            return Composite(id, ObjectType.Area, RuntimePropertyNumberEnum.AreaPower, MonitorValueCalculatorType.PowerAndEnergySavingsAggregation, data);
        }
        var area = Composite(0x8200, ObjectType.Area, RuntimePropertyNumberEnum.AreaPower, MonitorValueCalculatorType.PowerAndEnergySavingsAggregation,
            LeafArea(0x8201, 300), LeafArea(0x8202, 150));

        List<MonitorValue> values = Aggregator.Instance.CalculateValues(area);

        Assert.Equal(300u, ValueOf(values, 0x8201));
        Assert.Equal(450u, Convert.ToUInt32(ValueOf(values, 0x8200)));
        // a roll-up of a number the area's power data does not carry is refused
        var lightLevel = Composite(0x8203, ObjectType.Area, RuntimePropertyNumberEnum.LightLevel, MonitorValueCalculatorType.PowerAndEnergySavingsAggregation,
            LeafArea(0x8204, 100).ChildMonitorIdentifiers.Single());
        Assert.Throws<ArgumentException>(() => Aggregator.Instance.CalculateValues(lightLevel));
    }

    /// <summary>
    /// A processor's, link's or area's response for all its connected devices is the worst of its children's; an
    /// enclosure device answers for its connected devices when any of them answers.
    /// </summary>
    [Fact]
    public void AResponseForAllConnectedDevicesNeedsEveryDeviceWhileADevicesOwnNeedsAny()
    {
        byte Fold(uint id, MonitorValueCalculatorType kind, params DeviceResponseStateEnum[] states)
        {
            var composite = Composite(id, ObjectType.Processor, RuntimePropertyNumberEnum.ResponseRecievedForAllConnectedDevices, kind,
                states.Select((state, index) => (MonitorIdentifier)Device(id + 1 + (uint)index, state)).ToArray());
            return (byte)ValueOf(Aggregator.Instance.CalculateValues(composite), id);
        }

        Assert.Equal((byte)DeviceResponseStateEnum.NotResponding, Fold(0x8300, MonitorValueCalculatorType.DeviceStateForConnectedDevices, DeviceResponseStateEnum.Responding, DeviceResponseStateEnum.NotResponding));
        Assert.Equal((byte)DeviceResponseStateEnum.Unknown, Fold(0x8310, MonitorValueCalculatorType.DeviceStateForConnectedDevices, DeviceResponseStateEnum.Responding, DeviceResponseStateEnum.Unknown));
        Assert.Equal((byte)DeviceResponseStateEnum.Responding, Fold(0x8320, MonitorValueCalculatorType.DeviceStateForConnectedDevices, DeviceResponseStateEnum.Responding, DeviceResponseStateEnum.Responding));
        Assert.Equal((byte)DeviceResponseStateEnum.Responding, Fold(0x8330, MonitorValueCalculatorType.DeviceState, DeviceResponseStateEnum.NotResponding, DeviceResponseStateEnum.Responding));
    }
}
