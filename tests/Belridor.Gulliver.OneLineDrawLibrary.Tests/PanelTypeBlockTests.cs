/*
 * Checks through reflection that each 120V DIN panel type from GetAllAthenaDinPanelTypes maps to
 * its own block name in the panel composer, with the panel size fixed at Two2SPanelType.
 */
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Xunit;

namespace Belridor.Gulliver.OneLineDrawLibrary.Tests;

/// <summary>
/// The 120V DIN panel types the panel screen offers reach the one-line composer's block switch.
/// </summary>
public class PanelTypeBlockTests
{
    [Fact]
    public void OfferedPanelTypesReachTheirPanelBlocks()
    {
        System.Type composer = typeof(DxfDrawFactory).Assembly.GetType("Belridor.Gulliver.OneLineDrawLibrary.Composers.PanelCompositionLogic")!;
        // No constructor runs, so the composer's fields stay at their defaults and the call relies
        // only on the two arguments passed in.
        object logic = RuntimeHelpers.GetUninitializedObject(composer);
        MethodInfo block = composer.GetMethod("Get120VDinRailPanelBaseComponent", BindingFlags.NonPublic | BindingFlags.Instance)!;

        // The expected names follow the order in which GetAllAthenaDinPanelTypes yields the types.
        Assert.Equal(new[] { "ALPD8B", "ALPD4C", "ALPD2S" }, AthenaDinPanelTypeExtensionMethods.GetAllAthenaDinPanelTypes()
            .Select(panelType => (string)block.Invoke(logic, new object[] { PowerPanelSize.Two2SPanelType, panelType })!));
    }
}
