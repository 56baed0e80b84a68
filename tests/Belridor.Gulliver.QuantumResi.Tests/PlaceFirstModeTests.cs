using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>Tools > Merge database is offered only outside the place-first view.</summary>
[Collection("Cloud")]
public class PlaceFirstModeTests
{
    [Fact]
    public void ThePlaceFirstViewTheSwitchSetsCountsAsPlaceFirstAndTheFileBasedViewDoesNot()
    {
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        ProductType before = configuration.ProductType;
        try
        {
            configuration.SetProductType(ProductType.Spencer);

            // The mode the View menu's switch to the place-first view sets, and a new project in places.
            Assert.True(WelcomeAndProductSelectionScreenMode.None.IsProjectOpenedFromPlaceFirstMode());
            Assert.True(WelcomeAndProductSelectionScreenMode.CreateNewProjectInPlaces.IsProjectOpenedFromPlaceFirstMode());
            Assert.False(WelcomeAndProductSelectionScreenMode.CreateNewProjectFromFileBased.IsProjectOpenedFromPlaceFirstMode());

            // Refused: a MaviSystem product is never in a place-first mode.
            configuration.SetProductType(ProductType.MaviSystem);
            Assert.False(WelcomeAndProductSelectionScreenMode.None.IsProjectOpenedFromPlaceFirstMode());
        }
        finally
        {
            configuration.SetProductType(before);
        }
    }
}
