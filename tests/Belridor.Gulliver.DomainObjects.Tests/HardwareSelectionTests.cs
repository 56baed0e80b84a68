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
}
