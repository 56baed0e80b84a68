using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Xunit;

namespace Belridor.Gulliver.FloorPlan.Tests;

public class FloorPlanTests
{
    /// <summary>
    /// The snapping rules the handlers rest on: several behaviours give one snapping type by precedence
    /// (edge, angular, middle-centre, length), and an angle zone wraps around 0 degrees.
    /// </summary>
    [Fact]
    public void SnappingBehaviourPrecedenceAndAngleZonesWrapAroundZero()
    {
        Assert.Equal(SnappingType.EdgeSnapping, (SnappingBehaviour.Length | SnappingBehaviour.Edge).GetSnappingType());
        Assert.Equal(SnappingType.AngularSnapping, (SnappingBehaviour.Length | SnappingBehaviour.Angular).GetSnappingType());
        Assert.Equal(SnappingType.NoSnapping, SnappingBehaviour.Grid.GetSnappingType());
        Assert.True(SnappingType.MiddleCenterSnapping.SupportsSnappingWhileMoving());

        AngularSnapZone zone = AngularSnapZone.GetDefaultAngularSnapZone()[0];
        Assert.True(zone.IsAngleBetweenZone(358));
        Assert.False(zone.IsAngleBetweenZone(12));
    }

    /// <summary>A folder holding one JSON floor plan (one record on one line), as the JSON import reads it.</summary>
    private static string PlanFolder(string plan)
    {
        string folder = Directory.CreateTempSubdirectory("floorplan-json").FullName;
        File.WriteAllText(Path.Combine(folder, "Plan1.json"), plan);
        return folder;
    }

    /// <summary>
    /// The JSON import's check of a folder: a plan tied to a floor passes when its only shapes are lines
    /// (whatever their case), which need no area.
    /// </summary>
    [Fact]
    public void JsonFloorPlanOfLinesOnAFloorPassesTheImportCheck()
    {
        string folder = PlanFolder("{\"Id\":3,\"AssociatedObjectId\":5,\"Name\":\"Level 1\",\"Shapes\":[{\"Type\":\"line\",\"AssociatedObjectId\":0},{\"Type\":\"LINE\",\"AssociatedObjectId\":0}]}");

        Assert.Equal(FloorPlanJsoanValidationStatus.Successful, JSONGraphicaItemComposer.Instance.ValidateFloorPlan(folder));
    }

    /// <summary>
    /// The import check refuses a plan tied to no floor, and a plan whose drawn shape is tied to no area.
    /// </summary>
    [Fact]
    public void JsonFloorPlanWithoutItsFloorOrAnAreaIsRefused()
    {
        Assert.Equal(FloorPlanJsoanValidationStatus.UnassociatedFloorFound,
            JSONGraphicaItemComposer.Instance.ValidateFloorPlan(PlanFolder("{\"Id\":3,\"AssociatedObjectId\":0,\"Name\":\"Level 1\",\"Shapes\":[]}")));
        Assert.Equal(FloorPlanJsoanValidationStatus.UnassociatedAreaFound,
            JSONGraphicaItemComposer.Instance.ValidateFloorPlan(PlanFolder("{\"Id\":3,\"AssociatedObjectId\":5,\"Name\":\"Level 1\",\"Shapes\":[{\"Type\":\"Line\",\"AssociatedObjectId\":0},{\"Type\":\"Rectangle\",\"AssociatedObjectId\":0}]}")));
    }
}
