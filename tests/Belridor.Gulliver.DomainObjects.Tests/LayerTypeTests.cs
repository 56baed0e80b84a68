using Belridor.Gulliver.DomainObjects.FloorPlan;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The layer types 020's floor plan sets on its shapes and layers, as 007's layer rules rank and group them: the
/// overlap order of the canvas, the reference-line and wired-link tests and the device-coverage test.
/// </summary>
public class LayerTypeTests
{
    /// <summary>
    /// A cross-floor connection (020's connection handler) is a reference line, drawn with the connection lines and
    /// kept on the shade-drive report; a daylight row's connection line (020's daylight handler) is drawn with them
    /// too; a MyRoom link connection (020's layer list) is a wired link connection.
    /// </summary>
    [Fact]
    public void ConnectionLinesTheFloorPlanDrawsAreRankedAndTestedAsConnections()
    {
        Assert.True(LayerType.CrossFloorConnection.IsLayerForReferenceLine());
        Assert.Equal(6u, LayerType.CrossFloorConnection.GetPriority());
        Assert.True(LayerType.CrossFloorConnection.IsLayerSupportedOnShadeDriveLayoutReport());
        Assert.Equal(6u, LayerType.DaylightRowConnection.GetPriority());
        Assert.True(LayerType.MyRoomLinkConnections.IsLayerForWiredLinkConnection());
        Assert.False(LayerType.WiredConnection.IsLayerForWiredLinkConnection());
    }

    /// <summary>
    /// Shapes the floor plan puts on the sensor-device, T-tap, loop-name, RF-range and cloud layers overlap in 007's
    /// order (cloud below areas, T-taps above connection lines, sensors with the devices, loop names above device
    /// names); the RF range is device coverage, and a cloud keeps its rank in connection mode.
    /// </summary>
    [Fact]
    public void ShapesTheFloorPlanLayersOverlapInTheDomainsOrder()
    {
        Assert.Equal(LayerType.Child.GetPriority(), LayerType.SensorDevices.GetPriority());
        Assert.Equal(7u, LayerType.TTapShapesLayer.GetPriority());
        Assert.True(LayerType.LoopName.GetPriority() > LayerType.DeviceName.GetPriority());
        Assert.Equal(11u, LayerType.RFRange.GetPriority());
        Assert.True(LayerType.RFRange.IsLayerForDeviceCoverage());
        Assert.True(LayerType.Cloud.GetPriority() < LayerType.Area.GetPriority());
        Assert.Equal(2u, LayerType.Cloud.GetPriorityInConnectionMode());
    }
}
