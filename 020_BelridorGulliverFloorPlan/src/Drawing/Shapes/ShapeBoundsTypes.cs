/*
 * Selector passed to GetBounds; Default, value zero, is also the parameter default in
 * IDrawingStrategy.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

/// <summary>
/// List of supported bounds types this determines to include interaction with various feature
/// like with popup, snapping etc..
/// </summary>
public enum ShapeBoundsTypes
{
    Default = 0,
    Snapping = 1,
    Popup = 2,
}
