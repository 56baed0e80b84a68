using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The licence manager's walk over the licences (UpdateAreaItemsOnLicensesChange, Link's walk) revalidates
/// the area items whose licence bits changed, found through AreaItemTypeHelperMethods.
/// </summary>
public class AreaItemLicenceTests
{
    private static AreaItemType[] ItemsRevalidated(RentaTiawareLicenseType oldValue, RentaTiawareLicenseType newValue) =>
        Enum.GetValues<RentaTiawareLicenseType>()
            .Select(licence => (licence, item: AreaItemTypeHelperMethods.GetAreaItemTypeForRentaTiawareLicenseType(licence)))
            .Where(pair => pair.item != AreaItemType.None && ((oldValue ^ newValue) & pair.licence) != 0)
            .Select(pair => pair.item).Distinct().ToArray();

    [Fact]
    public void TheFloorPlanLicenceTheQuantumVueChoiceAddsRevalidatesTheFloorPlanItemsAlone()
    {
        // Selecting QuantumVue adds GraphicalFloorPlan; the comment there calls it the FloorPlan licence.
        RentaTiawareLicenseType held = RentaTiawareLicenseType.Lights | RentaTiawareLicenseType.Reporting;
        Assert.Equal(new[] { AreaItemType.FloorPlan }, ItemsRevalidated(held, held | RentaTiawareLicenseType.GraphicalFloorPlan));
        // A licence no area item stands for (the lighting licence the manager adds for loads) revalidates none: the GPD items are on bits nothing adds.
        Assert.Empty(ItemsRevalidated(held, held | RentaTiawareLicenseType.Shades | RentaTiawareLicenseType.Biometrics));
        Assert.Equal(new[] { AreaItemType.PersonnaPC }, ItemsRevalidated(held, held | RentaTiawareLicenseType.PersonnaPC));
    }

    [Fact]
    public void EachAreaItemsLicenceMapsBackToTheSameItem()
    {
        foreach (AreaItemType item in new[] { AreaItemType.FloorPlan, AreaItemType.GreenGlance, AreaItemType.PersonnaPC, AreaItemType.MobileControl, AreaItemType.HotSOSIntegration })
        {
            RentaTiawareLicenseType licence = AreaItemTypeHelperMethods.GetRentaTiawareLicenseTypeForAreaItemType(item);
            Assert.NotEqual(RentaTiawareLicenseType.None, licence);
            Assert.Equal(item, AreaItemTypeHelperMethods.GetAreaItemTypeForRentaTiawareLicenseType(licence));
        }
        Assert.Equal(AreaItemType.GPDPropertyManagement, AreaItemTypeHelperMethods.GetAreaItemTypeForRentaTiawareLicenseType(RentaTiawareLicenseType.GPDWithGoogleMatter));
    }
}
