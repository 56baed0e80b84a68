using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>Issue 122 (h5): lookups of the catalogue's fixture options.</summary>
public class Issue122MendsTests_h5
{
    [Fact]
    public void AVoltageCodeThatSeveralVoltagesShareGivesTheFirstOfThem()
    {
        Assert.Same(LedFixtureVoltageType.Volts120, LedFixtureVoltageType.FromCode("1"));
        Assert.Same(LedClassicFixtureVoltages.Volts110, LedClassicFixtureVoltages.FromCode("2"));
    }
}
