using Belridor.Gulliver.FloorPlan.Drawing;
using Xunit;

namespace Belridor.Gulliver.FloorPlan.Tests;

/// <summary>
/// What 047's floor-plan screen asks 020 about the tools it sets, answered without a canvas (the handlers and the
/// canvas are WPF types that don't load here).
/// </summary>
public class HandlerTypeTests
{
    /// <summary>
    /// The groups 047's keys, toolbar and palettes rest on. The A key advances its cycle (AreaRectangle, AreaPolygon,
    /// AreaEllipse) only while the current tool is an area tool, and the toolbar keeps each tool as the current tool
    /// of its group; the shade palette keeps its fixture only under a shade tool; the opacity keys stop under power
    /// assignment; the pointer (the select mode of the fixture, device, shade, riser and annotation panels) keeps its
    /// selection; the area-template and riser modes take no shape selection, so their context menus hide the item
    /// commands. NONE is in none of them.
    /// </summary>
    [Fact]
    public void ToolsThatTheFloorPlanScreenSetsFallInTheGroupsItTests()
    {
        foreach (HandlerType areaTool in new[] { HandlerType.AreaRectangle, HandlerType.AreaPolygon, HandlerType.AreaEllipse })
        {
            Assert.True(areaTool.IsAreaHandler());
            Assert.False(areaTool.IsZoneDaylightingHandler());
        }
        Assert.True(HandlerType.Zoning.IsZoneDaylightingHandler());
        Assert.True(HandlerType.Daylighting.IsZoneDaylightingHandler());
        Assert.True(HandlerType.DrawShade.IsShadeHandler());
        Assert.True(HandlerType.StampShade.IsShadeHandler());
        Assert.True(HandlerType.PowerAssignment.IsPowerAssignmentHandler());
        Assert.False(HandlerType.Connect.IsPowerAssignmentHandler());
        Assert.True(HandlerType.Pointer.DoesSupportPersistentSelection());
        Assert.False(HandlerType.AreaTemplate.DoesSupportsShapeSelection());
        Assert.False(HandlerType.Riser.DoesSupportsShapeSelection());
        Assert.True(HandlerType.Fixture.DoesSupportsShapeSelection());

        Assert.False(HandlerType.NONE.IsAreaHandler() || HandlerType.NONE.IsShadeHandler() || HandlerType.NONE.IsZoneDaylightingHandler()
                     || HandlerType.NONE.IsPowerAssignmentHandler() || HandlerType.NONE.DoesSupportPersistentSelection());
    }
}
