/*
 * Zoom direction; None is the first member and so the default value.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing;

public enum ZoomOperation
{
    None,
    ZoomIn,
    ZoomOut,
}
