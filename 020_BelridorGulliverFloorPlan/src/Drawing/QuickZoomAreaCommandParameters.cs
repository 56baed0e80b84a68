/*
 * Command argument pairing a rectangle with the zoom direction to apply.
 */
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Drawing;

public struct QuickZoomAreaCommandParameters
{
    public Rect Rectangle;
    public ZoomOperation ZoomOperation;
}
