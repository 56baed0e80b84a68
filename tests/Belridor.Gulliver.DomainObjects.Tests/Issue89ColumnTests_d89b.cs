using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Issue 89: the values the jobs set into 007's byte and 16-bit columns (the writers' `(byte)`, `Convert.ToByte` and
/// `(ushort)`, read back with `GetByte`/`GetUInt16`) are members those columns hold, so they reload as themselves.
/// </summary>
public class Issue89ColumnTests_d89b
{
    // (value a job sets, the column's largest number): the fixture and switch leg's LoadType, the HVAC properties'
    // ZoneConfigurationType, the manual control setting's ControlType, the project's ProductType (bytes), the HVAC
    // load's AvailableOperatingModes (16 bits).
    private static readonly (Enum Value, ulong Max)[] SetByJobs =
    [
        (LoadType.EcosystemEmbeddedFixture, byte.MaxValue), (LoadType.FluorescentAbsolute, byte.MaxValue),
        (LoadType.QuickDALIDimming, byte.MaxValue), (LoadType.AdjustableRelay, byte.MaxValue),
        (LoadType.BelridorZeroToTenVolt, byte.MaxValue), (LoadType.Genericdalitype8, byte.MaxValue),
        (LoadType.SmartLightLumarisZone, byte.MaxValue), (LoadType.QuorumRegILRS, byte.MaxValue),
        (LoadType.NonRegILRS, byte.MaxValue), (ProductType.ALL, byte.MaxValue),
        (ZoneConfigurationTypes.Zone1, byte.MaxValue), (ZoneConfigurationTypes.Zone2, byte.MaxValue),
        (ZoneConfigurationTypes.SingleZone, byte.MaxValue), (ManualControlType.WholeRoom, byte.MaxValue),
        (ManualControlType.Column, byte.MaxValue), (OperatingModes.EcoOff, ushort.MaxValue),
    ];

    [Fact]
    public void Each_value_a_job_saves_fits_its_column_and_no_other_member_shares_it()
    {
        foreach (var (value, max) in SetByJobs)
        {
            ulong number = Convert.ToUInt64(value);
            Assert.True(number <= max, $"{value.GetType().Name}.{value} = {number}");
            var sharing = Enum.GetNames(value.GetType()).Where(name => Convert.ToUInt64(Enum.Parse(value.GetType(), name)) == number);
            Assert.Equal([value.ToString()], sharing);
            bool isFlags = value.GetType().IsDefined(typeof(FlagsAttribute), false);
            // A flags member a job sets is one bit that no other member holds.
            Assert.True(!isFlags || (number & (number - 1)) == 0, $"{value} is one bit");
        }
    }

    [Fact]
    public void A_project_with_no_RF_band_saves_as_the_value_with_no_bit()
    {
        // Project.7's writer narrows with Convert.ToByte, which threw for the first commit's default.
        byte saved = Convert.ToByte(RFFrequencyType.Unspecified);
        Assert.Equal(RFFrequencyType.Unspecified, (RFFrequencyType)saved);
        Assert.Empty(RFFrequencyType.Unspecified.GetAllContainedRFFrequencyTypes());
        Assert.False(ProductInfoHelper.ISRFFrequencySupportedInProject(RFFrequencyType.FourHundredThirtyFourMHz, RFFrequencyType.Unspecified));
        Assert.True(ProductInfoHelper.ISRFFrequencySupportedInProject(RFFrequencyType.None, RFFrequencyType.Unspecified));

        // The HVAC screens test an operating mode's absence against None and Ignore, and warn on NoValue.
        Assert.Equal(0, (int)(OperatingModes.None | OperatingModes.Ignore | OperatingModes.NoValue));
    }
}
