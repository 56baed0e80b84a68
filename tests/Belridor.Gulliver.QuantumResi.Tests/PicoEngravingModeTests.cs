using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Design;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>
/// The engraving tab's mode for a 4-button Pico follows the engraving type 033 gives the device
/// (Standard for a model that is not engravable, Custom for one that is, Suggestions as offered on the screen).
/// </summary>
public class PicoEngravingModeTests
{
    [Fact]
    public void APicoEngravingTypeOpensTheEngravingModeOfItsName()
    {
        Assert.Equal(SelectedEngravingModeType.Standard, Pico4ButtonEngravingType.Standard.GetEngravingModeType());
        Assert.Equal(SelectedEngravingModeType.Suggestions, Pico4ButtonEngravingType.Suggestions.GetEngravingModeType());
        Assert.Equal(SelectedEngravingModeType.Custom, Pico4ButtonEngravingType.Custom.GetEngravingModeType());
        // A device whose type was never set (Unknown) opens in the default Custom mode.
        Assert.Equal(SelectedEngravingModeType.Custom, Pico4ButtonEngravingType.Unknown.GetEngravingModeType());
    }
}
