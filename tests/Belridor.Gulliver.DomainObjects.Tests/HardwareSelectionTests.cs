using Belridor.Gulliver.Infrastructure.I18N;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

[Collection("Configured")]
public class HardwareSelectionTests
{
    [Fact]
    public void EngravedPalladiomModelNumberTakesTheEngravingSuffixWithAHyphenOnlyWhileItIsShort()
    {
        string engraving = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EngravingPrefix);

        Assert.Equal("HQWT-U-P2W-WH", FaceplateCalculator.AppendEngravingSuffixForPalladiomModels(false, "HQWT-U-P2W-WH"));
        Assert.Equal("HQWT-U-P2W-WH-" + engraving, FaceplateCalculator.AppendEngravingSuffixForPalladiomModels(true, "HQWT-U-P2W-WH"));
        // Past 14 characters the suffix is joined without a hyphen.
        Assert.Equal("HQWT-U-PN3W-SNL" + engraving, FaceplateCalculator.AppendEngravingSuffixForPalladiomModels(true, "HQWT-U-PN3W-SNL"));
    }

    [Fact]
    public void GeneralPurposePanelTakesCircuitSelectorsByItsLoadsAndRefusesMoreThanItHolds()
    {
        // Each selector step holds 24 loads; 73 to 144 loads take six; past 144 no panel fits (none).
        Assert.Equal(1, PowerPanelCalculator.GetCircuitSelectorRequiredForGPPanel(24));
        Assert.Equal(2, PowerPanelCalculator.GetCircuitSelectorRequiredForGPPanel(25));
        Assert.Equal(3, PowerPanelCalculator.GetCircuitSelectorRequiredForGPPanel(72));
        Assert.Equal(6, PowerPanelCalculator.GetCircuitSelectorRequiredForGPPanel(73));
        Assert.Equal(0, PowerPanelCalculator.GetCircuitSelectorRequiredForGPPanel(145));

        // A change of selectors brings the loads into their range, as the enclosure's solution update asks (0: they fit).
        Assert.Equal(24, PowerPanelCalculator.GetCompatibleLoadWithCircuitSelectorsForGPPanel(1, 30));
        Assert.Equal(25, PowerPanelCalculator.GetCompatibleLoadWithCircuitSelectorsForGPPanel(2, 10));
        Assert.Equal(0, PowerPanelCalculator.GetCompatibleLoadWithCircuitSelectorsForGPPanel(2, 40));
    }

    [Fact]
    public void PanelDeviceCountsTwoTvmModulesPerEarlierPositionAndOnePerTwoOutputs()
    {
        // Position 3, output 5: two earlier positions of two modules each, then outputs 1-5 need three.
        Assert.Equal(7u, PowerPanelCalculator.GetTVMCountForPanel(3, 5));
        Assert.Equal(2u, PowerPanelCalculator.GetTVMCountForPanel(0, 4));
    }
}
