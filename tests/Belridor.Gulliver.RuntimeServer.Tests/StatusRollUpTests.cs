/*
 * Tests that a composite monitor's calculated value follows its child leaves. Each test creates
 * leaf monitors and stores their values in the shared MonitorCache singleton. It then links those
 * leaves under a composite with a calculator kind and asks the Aggregator singleton to calculate
 * the composite. The leaves must have cache values before the calculation, because the Aggregator
 * reads them from there. Each test uses its own range of object ids, so the values one test puts
 * in the shared cache are kept under different identifiers from those of another test.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;
using Xunit;

namespace Belridor.Gulliver.RuntimeServer.Tests;

/// <summary>
/// 013's status and count roll-ups, computed by the Aggregator from the values in its MonitorCache.
/// </summary>
public class StatusRollUpTests : IClassFixture<ConfiguredFolder>
{
    /// <summary>
    /// Builds an EnclosureDevice leaf with the property number cast to ushort and records the value
    /// as its last update before returning it. The result can therefore go straight into Composite,
    /// and calling this again with the same id and property changes what the next calculation
    /// reads.
    /// </summary>
    private static LeafMonitorIdentifier Leaf(uint id, RuntimePropertyNumberEnum property, object value)
    {
        var leaf = new LeafMonitorIdentifier(id, ObjectType.EnclosureDevice, (ushort)property, true);
        MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(leaf, value));
        return leaf;
    }

    /// <summary>
    /// Builds an Area composite with the given calculator kind and adds the children in argument
    /// order; it stores no value for the composite itself.
    /// </summary>
    private static CompositeMonitorIdentifier Composite(uint id, RuntimePropertyNumberEnum property, MonitorValueCalculatorType kind, params MonitorIdentifier[] children)
    {
        var composite = new CompositeMonitorIdentifier(id, ObjectType.Area, (ushort)property, true, kind);
        foreach (MonitorIdentifier child in children)
            composite.AddChild(child);
        return composite;
    }

    [Fact]
    public void ABallastThatRespondsWithAnOrdinaryLevelIsNormal()
    {
        // Both leaves share object id 0x9101 and differ only in property: a response state of 1
        // and a current level of 50.
        var ballast = Composite(0x9100, RuntimePropertyNumberEnum.BallastStatus, MonitorValueCalculatorType.BallastStatus,
            Leaf(0x9101, RuntimePropertyNumberEnum.DeviceResponseState, 1), Leaf(0x9101, RuntimePropertyNumberEnum.CurrentLevel, 50));

        // Single also asserts that exactly one value comes back from the calculation.
        Assert.Equal(BallastStatusEnum.Normal, Aggregator.Instance.CalculateValues(ballast).Single().ParameterValue);
    }

    [Fact]
    public void ALampStatusAndAnAlertCountFollowTheirLeavesBackToNormal()
    {
        var lamp = Composite(0x9200, RuntimePropertyNumberEnum.LampStatus, MonitorValueCalculatorType.LampStatus,
            Leaf(0x9201, RuntimePropertyNumberEnum.LampStatus, 0));
        // A lamp leaf at 0 rolls up to NotApplicable.
        Assert.Equal(LampStatusEnum.NotApplicable, Aggregator.Instance.CalculateValues(lamp).Single().ParameterValue);
        // This rewrites the cached value of the same leaf to 50; the lamp composite is reused, so
        // the next calculation reads the new value.
        Leaf(0x9201, RuntimePropertyNumberEnum.LampStatus, 50);
        Assert.Equal(LampStatusEnum.Normal, Aggregator.Instance.CalculateValues(lamp).Single().ParameterValue);

        // This leaf carries gateway data and is not built by Leaf, so nothing is cached for it
        // until the cache update that follows.
        var alerts = new LeafMonitorIdentifierWithGatewayData("group", 1, 0x9301, ObjectType.Area, GatewayRuntimePropertyNumberEnum.ActiveAlertCount);
        var area = Composite(0x9300, RuntimePropertyNumberEnum.AlertCount, MonitorValueCalculatorType.CompositeAlertCount, alerts);
        MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(alerts, new ActiveAlertCounts(new List<AlertCountPair> { new(AlertTypes.LampFailure, 2) }, 2)));
        // One LampFailure pair of 2, with a total of 2, gives the area a total of 2.
        Assert.Equal(2, ((ActiveAlertCounts)Aggregator.Instance.CalculateValues(area).Single().ParameterValue).TotalAlertCount);
        // every alert cleared: the area's count goes back to none
        MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(alerts, new ActiveAlertCounts(new List<AlertCountPair>(), 0)));
        // An empty pair list with a total of 0 brings the area's total to 0.
        Assert.Equal(0, ((ActiveAlertCounts)Aggregator.Instance.CalculateValues(area).Single().ParameterValue).TotalAlertCount);
    }

    [Fact]
    public void AnAreaWhoseLightsLoseTheirLevelsKeepsItsLastLevel()
    {
        // This child is built directly and not through Leaf, so the cache holds no value for it;
        // only the area itself has a cached level, 70.
        var area = Composite(0x9400, RuntimePropertyNumberEnum.LightLevel, MonitorValueCalculatorType.Aggregation,
            new LeafMonitorIdentifier(0x9401, ObjectType.EnclosureDevice, (ushort)RuntimePropertyNumberEnum.LightLevel, true));
        MonitorCache.Instance.UpdateLastUpdatedValue(new MonitorValue(area, new LightLevelInfo(70, OriginatorFeature.AGGREGRATION)));

        // With no child value to combine, the calculation returns no value at all, so the area's
        // cached 70 is not replaced.
        Assert.Empty(Aggregator.Instance.CalculateValues(area));
    }
}
