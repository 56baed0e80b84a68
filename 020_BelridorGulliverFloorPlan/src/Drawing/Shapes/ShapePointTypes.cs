/*
 * Selects which point GetShapePointFor returns; Default, value zero, is also the default argument
 * in IDrawingStrategy.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

/// <summary>
/// List of supported Shape point types for various operations.
/// </summary>
public enum ShapePointTypes
{
    // Default represents the whole shape.
    Default = 0,

    // Connection point, used whiile connection an area to switchleg
    Connection = 1,

    // Point for snapping
    Snapping = 2,

    // Point for inclusion/Containment
    Containment = 3,

    /// <summary>
    /// Rotation point, alongside GetRotationAnchorPoint.
    /// </summary>
    Rotation = 4,
}
