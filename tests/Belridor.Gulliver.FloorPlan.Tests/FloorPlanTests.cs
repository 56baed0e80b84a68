using Belridor.Gulliver.FloorPlan;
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
}
