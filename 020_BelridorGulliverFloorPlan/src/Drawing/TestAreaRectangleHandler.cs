/*
 * In drawing mode, a mouse button event only normalizes the drawn area and continues if it
 * overlaps another.
 */
using System.Windows.Input;

namespace Belridor.Gulliver.FloorPlan.Drawing;

internal class TestAreaRectangleHandler : AreaRectangleHandler
{
    public TestAreaRectangleHandler()
    {
    }

    protected override void HandleDrawingMode(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
    {
        // The event arguments are not used here, and null is passed in their place.
        NormalizeAreaAndContinueIfOverlap(canvas, null);
    }
}
