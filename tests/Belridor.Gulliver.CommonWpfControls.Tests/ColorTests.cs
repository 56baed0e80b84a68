using Belridor.Gulliver.CommonWpfControls;
using Xunit;

namespace Belridor.Gulliver.CommonWpfControls.Tests;

/// <summary>
/// The colour editor's format conversion (ColorPalette and ColorSelector edit an ExtendedColor in RGB, CMYK or HSL).
/// </summary>
public class ColorTests
{
    [Fact]
    public void ColourEnteredInCmykIsShownInRgbAndHsl()
    {
        var color = new ExtendedColor(cyan: 0, megenta: 255, yellow: 255, key: 51);

        Assert.Equal((204, 0, 0), (color.Red, color.Green, color.Blue));
        Assert.Equal((0, 240, 96), (color.Hue, color.Sat, color.Lum));
        Assert.Equal(51, color.Key);
    }

    [Fact]
    public void EditingAnRgbChannelMovesItsComplementAndDropsTheKey()
    {
        var color = new ExtendedColor(cyan: 0, megenta: 255, yellow: 255, key: 51);

        color.Red = 100;

        Assert.Equal(155, color.Cyan);
        Assert.Equal(255, color.Magenta);
        Assert.Equal(0, color.Key);
    }

    [Fact]
    public void EditingTheHueRecomputesRgbAndCmy()
    {
        var color = new ExtendedColor(red: 255, green: 0, blue: 0);

        color.Hue = 80; // 80 of 0..239 is 120.5 degrees: green with a trace of blue

        Assert.Equal((0, 255, 2), (color.Red, color.Green, color.Blue));
        Assert.Equal((255, 0, 253), (color.Cyan, color.Magenta, color.Yellow));
    }

    [Theory]
    [InlineData(128, 128, 128, 0, 0, 120)]   // a grey has no hue or saturation
    [InlineData(0, 0, 255, 159, 240, 120)]   // blue: the hue branch of the largest channel
    [InlineData(255, 0, 255, 199, 240, 120)] // magenta: red is the largest, hue below zero wraps round
    [InlineData(255, 128, 128, 0, 240, 180)] // light red: luminance above half takes the other saturation formula
    public void RgbToHslFollowsEachBranch(byte red, byte green, byte blue, byte hue, byte saturation, byte lum)
    {
        HSL hsl = ColorConversionUtilityFuntions.RGBtoHSL(new RGB(red, green, blue));

        Assert.Equal((hue, saturation, lum), (hsl.Hue, hsl.Saturation, hsl.Lum));
    }
}
