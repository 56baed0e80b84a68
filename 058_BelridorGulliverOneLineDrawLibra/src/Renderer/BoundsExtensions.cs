/*
 * Shifts bounds in place, moving only MinX by offset.X and MaxY by offset.Y, and returns the same
 * instance.
 */
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    public static class BoundsExtensions
    {
        public static Bounds Offset(this Bounds bounds, Point offset)
        {
            bounds.MinX += offset.X;
            bounds.MaxY += offset.Y;
            return bounds;
        }
    }
}
