/*
 * Geometry variant for GetShapeGeometry; CompleteShapeGeometry is the default argument.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

/// <summary>
/// List of supported Geometry Types
/// </summary>
public enum ShapeGeometryTypes
{
    CompleteShapeGeometry = 0,
    Snapping = 1,
    DragSelection = 2,
}
