/*
 * Checks that FromCode, given a code several members share, returns the first of them as the same
 * instance.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>Lookups of the catalogue's fixture options.</summary>
public class FixtureVoltageCodeTests
{
    [Fact]
    public void AVoltageCodeThatSeveralVoltagesShareGivesTheFirstOfThem()
    {
        Assert.Same(LedFixtureVoltageType.Volts120, LedFixtureVoltageType.FromCode("1"));
        Assert.Same(LedClassicFixtureVoltages.Volts110, LedClassicFixtureVoltages.FromCode("2"));
    }
}
