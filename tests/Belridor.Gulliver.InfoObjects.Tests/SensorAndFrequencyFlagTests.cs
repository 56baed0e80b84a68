using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// A catalogue sensor's types and a region's radio frequencies are flag sets of first-commit bits;
/// the appended kinds the program tests them against must not read as set from those bits.
/// </summary>
public class SensorAndFrequencyFlagTests
{
    [Fact]
    public void CatalogueSensorTypesReadNoAppendedKindTheCodeTests()
    {
        // every first-commit kind at once, as no catalogue sensor carries more
        var catalogue = (SensorTypes)((1 << 25) - 1);
        foreach (var tested in new[] { SensorTypes.Thermostat, SensorTypes.WallControl, SensorTypes.IREye, SensorTypes.Relay,
                     SensorTypes.Hyperion, SensorTypes.TwoStateOutput, SensorTypes.PhantomButtons, SensorTypes.DryContact,
                     SensorTypes.OccupancyHandheld, SensorTypes.TELNERIA_ELI, SensorTypes.UnAssigned, SensorTypes.Unknown })
        {
            Assert.Equal(SensorTypes.None, catalogue & tested);
            Assert.False(catalogue.HasFlag(tested));
        }
    }

    [Fact]
    public void AnAppendedSensorKindIsNoWiredOrOccupancySensor()
    {
        Assert.False(SensorTypes.Thermostat.IsWired());
        Assert.False(SensorTypes.Thermostat.IsOccupancySensor());
        Assert.False(SensorTypes.DoorContact.IsWireless());
        Assert.True((SensorTypes.Occupancy | SensorTypes.LightLevel).IsWired());
    }

    [Fact]
    public void ARegionsFrequenciesSplitIntoTheFrequenciesItHolds()
    {
        var region = RFFrequencyType.FourHundredThirtyFourMHz | RFFrequencyType.Freq924_928MHz;
        Assert.Equal(new[] { RFFrequencyType.FourHundredThirtyFourMHz, RFFrequencyType.Freq924_928MHz }, region.GetAllContainedRFFrequencyTypes());
        Assert.Equal(new[] { RFFrequencyType.NoRF }, RFFrequencyType.NoRF.GetAllContainedRFFrequencyTypes());
    }
}
