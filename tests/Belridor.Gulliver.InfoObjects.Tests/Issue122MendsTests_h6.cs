using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;
using CatalogueModel = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// Issue 122: catalogue objects that lack an optional part, the appearance cache, and the report filter that selects
/// every category. The parts come from SQL Server, so they are handed over as the loaders leave them.
/// </summary>
[Collection("Configured")]
public class Issue122MendsTests_h6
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

    [Fact]
    public void AFetchedPlugInDimmerAppearanceIsFoundInTheCacheUnderItsOwnType()
    {
        // the loader caches the appearance it built; a later fetch of that id takes it without a query
        var dimmer = (PluginDimmerAppearanceTypeInfo)Activator.CreateInstance(typeof(PluginDimmerAppearanceTypeInfo), nonPublic: true)!;
        typeof(ModelInfoObjectBase).GetProperty(nameof(ModelInfoObjectBase.Id))!.SetValue(dimmer, 1u);
        ModelInfoController.GetController().ModelInfoObjectCache.Add(dimmer);
        Assert.Same(dimmer, PluginDimmerAppearanceTypeInfo.Fetch(1));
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
