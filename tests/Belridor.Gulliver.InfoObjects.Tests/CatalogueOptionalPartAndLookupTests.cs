using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;
using CatalogueModel = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// Catalogue objects that lack an optional part, the appearance cache, the store's kit lookup, and the
/// report filter that selects every category. The parts come from SQL Server, so they are handed over as the loaders
/// leave them.
/// </summary>
[Collection("Configured")]
public class CatalogueOptionalPartAndLookupTests
{
    private static readonly BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void AModelWithoutItsControlStationOrAppearancePartIsCountedNotCrashed()
    {
        // switch legs of 4 and 8 scenes, and no control-station device info: the link load is their scenes
        var legs = new List<SwitchLegControllerInfo>();
        foreach (uint scenes in new uint[] { 4, 8 })
        {
            var leg = (SwitchLegControllerInfo)RuntimeHelpers.GetUninitializedObject(typeof(SwitchLegControllerInfo));
            typeof(SwitchLegControllerInfo).GetProperty(nameof(SwitchLegControllerInfo.MaxScenesNumber))!.SetValue(leg, scenes);
            legs.Add(leg);
        }
        var model = (CatalogueModel)RuntimeHelpers.GetUninitializedObject(typeof(CatalogueModel));
        typeof(CatalogueModel).GetField("switchLegControllerInfoList", Private)!.SetValue(model, legs);
        typeof(CatalogueModel).GetField("controlStationDeviceInfo", Private)!.SetValue(model,
            new ReferenceLazyLoad<uint, ModelInfoObjectType, ControlStationDeviceInfo>(null, ControlStationDeviceInfo.Fetch));
        Assert.Equal(12, model.GetLinkLoad());

        // a touchscreen keypad whose appearance is not resolved maps no button, so all programming is lost
        var keypad = (TouchscreenKeypadInfo)RuntimeHelpers.GetUninitializedObject(typeof(TouchscreenKeypadInfo));
        Assert.Equal(ProgrammingLostType.All, keypad.IsProgrammingLost(keypad));
    }

    /// <summary>A catalogue object as its loader leaves it in the cache: built by its own constructor, with its id.</summary>
    private static T Cached<T>(uint id) where T : ModelInfoObjectBase
    {
        var info = (T)Activator.CreateInstance(typeof(T), nonPublic: true)!;
        typeof(ModelInfoObjectBase).GetProperty(nameof(ModelInfoObjectBase.Id))!.SetValue(info, id);
        ModelInfoController.GetController().ModelInfoObjectCache.Add(info);
        return info;
    }

    [Fact]
    public void AFetchedPlugInDimmerAppearanceIsFoundInTheCacheUnderItsOwnType()
    {
        // a later fetch of the id takes the cached appearance without a query
        var dimmer = Cached<PluginDimmerAppearanceTypeInfo>(1);
        Assert.Same(dimmer, PluginDimmerAppearanceTypeInfo.Fetch(1));
    }

    [Fact]
    public void AStoreKitNumberFindsTheModelOfThatKitNotOfALongerOne()
    {
        // the button kit map as its query leaves it: a longer kit number comes first in row order
        CatalogueModel longer = Cached<CatalogueModel>(12201), kit = Cached<CatalogueModel>(12202);
        typeof(ModelInfoToPStoreButtonKitNumberMap).GetField("listOfModelInfoToPStoreEngravingIdMap", BindingFlags.NonPublic | BindingFlags.Static)!
            .SetValue(null, new List<Tuple<uint, Dictionary<uint, string>>> { new(longer.Id, new() { [1] = "KIT-3B-WH-L01" }), new(kit.Id, new() { [1] = "KIT-3B-WH" }) });
        Assert.Same(kit, ModelInfoToPStoreButtonKitNumberMap.GetGuiModelInfo("KIT-3B-WH"));
    }

    [Fact]
    public void TheAllCategoriesFilterSelectsTheLightControlsAndAccessories()
    {
        foreach (var category in new[] { ReportControlCategoryTypeOptions.BelridorLightControls, ReportControlCategoryTypeOptions.BelridorLightAccessories })
        {
            Assert.NotEqual(ReportControlCategoryTypeOptions.None, ReportControlCategoryTypeOptions.All & category);
        }
    }
}
