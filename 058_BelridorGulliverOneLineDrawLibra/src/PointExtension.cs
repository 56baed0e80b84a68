/*
 * Adds extension methods that copy a WPF point's X and Y into CadLib's Point2D and Point3D types.
 */
using WW.Math;
using WindowsPointer = System.Windows;
namespace Belridor.Gulliver.OneLineDrawLibrary
{
    /// <summary>
    /// System.Windows.Point to WW.Math.Point3D
    /// </summary>
    internal static class PointExtension
    {
        public static Point3D ToPoint3D(this WindowsPointer.Point point)
        {
            // Z is always zero, so every converted point lies on the flat XY plane of the drawing.
            return new Point3D { X = point.X, Y = point.Y, Z = 0 };
        }
        /// <summary>
        /// Convert System.Windows.Point to WW.Math.Point2D
        /// </summary>
        public static Point2D ToPoint2D(this WindowsPointer.Point point)
        {
            return new Point2D { X = point.X, Y = point.Y };
        }   
    }
}
