/*
 * Moves a non-empty Rect by a given X and Y offset and keeps its size.
 */
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes;

public static class RectExtensionMethods
{
    public static Rect GetUpdatedRectWithOffset(this Rect rect, double deltaX, double deltaY)
    {
        // Rect.Empty is returned as is, because rebuilding it with its negative-infinite size
        // would throw.
        if (!rect.IsEmpty)
        {
            rect = new Rect(rect.X + deltaX, rect.Y + deltaY, rect.Width, rect.Height);
        }
        return rect;
    }
}
