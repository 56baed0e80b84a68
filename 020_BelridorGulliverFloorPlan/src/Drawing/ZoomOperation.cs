/*
 * Zoom direction; None is the first member and so the default value.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing;

public enum ZoomOperation
{
    None,
    ZoomIn,
    ZoomOut,
    // named by the floor plan's own files; numbers not in the first commit
    QuickZoomIn = 3,
    QuickZoomOut = 4,
}
