using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Xunit;

namespace Belridor.Gulliver.OneLineDrawLibrary.Tests;

/// <summary>
/// A GRAFIK Eye switch leg's label on the one-line drawing comes from the load type 007's switch leg
/// carries (the first commit's LoadType members), through the composer the factory builds for it.
/// </summary>
public class GrafikEyeSwitchLegTests
{
    private static void Set(object item, Type declaring, string property, object value) =>
        declaring.GetField($"<{property}>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(item, value);

    private static string ComponentName(LoadType loadType)
    {
        // A switch leg under a locally assigned zone, as 007's one-line model builds it from the domain switch leg.
        var zone = (OneLineBallastZone)RuntimeHelpers.GetUninitializedObject(typeof(OneLineBallastZone));
        var switchLeg = (OneLineSwitchLeg)RuntimeHelpers.GetUninitializedObject(typeof(OneLineSwitchLeg));
        Set(switchLeg, typeof(OneLineSwitchLeg), nameof(OneLineSwitchLeg.LoadType), loadType);
        Set(switchLeg, typeof(OneLineItem), nameof(OneLineItem.Parent), zone);

        // the composer ComponentCompositionLogicFactory builds for a GrafikEyeSwitchLeg item (the factory's switch
        // names WPF types, which do not load here)
        object logic = Activator.CreateInstance(typeof(DxfDrawFactory).Assembly.GetType("Belridor.Gulliver.OneLineDrawLibrary.Composers.GrafikEye.SwitchLegCompositionLogic")!,
            BindingFlags.Public | BindingFlags.Instance, null, new object[] { switchLeg }, null)!;
        return (string)logic.GetType().GetMethod("GetBaseComponentName", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(logic, null)!;
    }

    [Fact]
    public void ASwitchLegIsLabelledForTheLoadTypeItCarries()
    {
        Assert.Equal("LoadType_LEDForwardPhase", ComponentName(LoadType.LEDForwardPhase));
        Assert.Equal("LoadType_LedDali", ComponentName(LoadType.LEDDALI));
        Assert.Equal("LoadType_FLD_010", ComponentName(LoadType.FluorescentDimmingZeroToTenVolt));
        // a load type the drawing has no label for falls back to the incandescent one
        Assert.Equal("LoadType_IncHal", ComponentName(LoadType.Motor));
    }
}
