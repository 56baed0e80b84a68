/*
 * Turns floor-plan area shapes into WPF geometries and decides whether two shapes match by
 * comparing their areas and their overlap. GetShapeGeometry handles rectangles, rotated ellipses
 * and polygons, and CompareDrawingData runs it on both shapes before measuring them with GetArea.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    /// <summary>
    /// Represents a provider which provides geometry of the particular shape in the drawing data of 2 dimensional jig
    /// </summary>
    public class AreaShapeGeometryProvider
    {
        /// <summary>
        /// Gets the geometry object for the given shape drawing data
        /// </summary>
        /// <param name="drawingData">The drawing data for which we need the geometry</param>
        /// <returns> returns the geometry object for the given shape drawing data</returns>
        public static Geometry GetShapeGeometry(IDrawingData drawingData)
        {            
            // Stays null for any drawing data type other than the three handled below.
            Geometry geometry = null;

            if (drawingData is RectangleData)
            {
                RectangleData rectangleData = drawingData as RectangleData;
                // Built from two opposite corners, so Rect normalizes them even if Left exceeds
                // Right or Top exceeds Bottom.
                geometry = new RectangleGeometry(new Rect(new Point(rectangleData.Left, rectangleData.Top),
                                                          new Point(rectangleData.Right, rectangleData.Bottom)));
            }
            else if (drawingData is EllipseData)
            {
                EllipseData ellipseData = drawingData as EllipseData;
                // The rotation is applied about the ellipse center, so the center stays fixed
                // while the radii turn by RotationAngle degrees.
                geometry = new EllipseGeometry(ellipseData.Center,
                                               ellipseData.XRadius,
                                               ellipseData.YRadius,
                                               new RotateTransform(ellipseData.RotationAngle, ellipseData.Center.X, ellipseData.Center.Y));
            }
            else if (drawingData is PointData)
            {
                PointData pointData = drawingData as PointData;

                StreamGeometry streamGeometry = new StreamGeometry();
                using (StreamGeometryContext streamGeometryContext = streamGeometry.Open())
                {
                    // The first point starts a filled, closed figure, and the remaining points are
                    // joined by straight lines that close back to it; an empty point list makes
                    // First throw.
                    streamGeometryContext.BeginFigure(pointData.Points.First(), true, true);
                    PointCollection pointCollection = new PointCollection(pointData.Points.Skip(1));
                    streamGeometryContext.PolyLineTo(pointCollection, true, true);
                }
                geometry = streamGeometry;
            }
            return geometry;
        }


        /// <summary>
        /// Evaluates if the target drawing data geometry contains the source drawing data and the matching percentage is based on the area of the geometry
        /// </summary>
        /// <param name="sourceDrawingData">The source drawing data which will be matched with target drawing data</param>
        /// <param name="targetDrawingData">The target drawing data to which the source drawing data will be matched</param>
        /// <param name="comparingPercentage">The matching percentage beyond which the result will be true</param>
        /// <returns>true/false based on the matching percentage and condition(target should contain source)</returns>
        public static bool CompareDrawingData(IDrawingData sourceDrawingData, IDrawingData targetDrawingData, double comparingPercentage)
        {
            Geometry sourceGeometry = GetShapeGeometry(sourceDrawingData);
            Geometry targetGeometry = GetShapeGeometry(targetDrawingData);

            double targetGeometryArea = targetGeometry.GetArea();
            double sourceGeometryArea = sourceGeometry.GetArea();

            // A zero-area source is rejected before the division. Otherwise, the size difference
            // relative to the source must not exceed 100 minus the percentage: source 100, target
            // 120 and 90 percent give a 20 percent difference, above 10, so the result is false.
            if (sourceGeometryArea == 0.0 || (Math.Abs(targetGeometryArea - sourceGeometryArea) / sourceGeometryArea * 100) > (100 - comparingPercentage))
            {
                return false;
            }

            // The target area variable is reused for the area of the intersection of both shapes.
            targetGeometryArea = (new CombinedGeometry(GeometryCombineMode.Intersect, sourceGeometry, targetGeometry)).GetArea();

            // Example: source 100, intersection 95 and percentage 90 give 95 percent, which
            // passes; a same-sized target shifted aside has a smaller intersection and fails.
            return ((targetGeometryArea / sourceGeometryArea * 100) >= comparingPercentage);
        }
    }
}
