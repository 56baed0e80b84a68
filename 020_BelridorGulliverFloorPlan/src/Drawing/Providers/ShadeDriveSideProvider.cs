/*
 * Determines whether the operator of a shade drive sits on the left or the right, relative to the
 * room the drive lies in. GetOperatorSideType takes the drive rectangle's horizontal centre line,
 * rotates it with the drive and stretches it to the edge of the enclosing area shape. It then
 * builds the perpendicular bisector of that line. CheckIfShadeOnTheLeftSide finds where the
 * bisector meets the area, or the canvas when no area is found, and tests on which side the drive
 * centre lies. A shape not hosted directly on a Canvas is always reported as Left.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing.Providers
{
    using Belridor.Gulliver.FloorPlan.Drawing;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.Infrastructure;
    using System.Windows;
    using System.Windows.Controls;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.CoreInfrastructure;

    /// <summary>
    /// Class to get the operator side for a shade drive graphical item.
    /// </summary>
    public class ShadeDriveSideProvider : Singleton<ShadeDriveSideProvider>
    {
        /// <summary>
        /// Private constructor to ensure this class to be singeton.
        /// </summary>
        private ShadeDriveSideProvider()
        {
        }

        /// <summary>
        /// This method returns the operator side of a shade drive shape.
        /// </summary>
        /// <param name="shape">Selected Control Shape</param>
        /// <param name="parentAreaShape">A parent area shape, like Generic Load, especially in export.</param>
        /// <returns>The operator side type.</returns>
        public OperatorSideType GetOperatorSideType(CompositeShape shape, AreaShape parentAreaShape = null)
        {
            // To find operator lies left or right, without considering rotation
            Point shadedriveCenter;
            // xSlope and ySlope hold the midpoint coordinates of the stretched reference line.
            double xSlope;
            double ySlope;
            LineSegment refrenceLine;
            Point intersectionPoint;

            // The drive must be a direct child of a Canvas; otherwise there is nothing to hit-test
            // against, and the method falls through to Left.
            if (((System.Windows.Media.ContainerVisual)shape).Parent is Canvas canvas)
            {
                // get center point of the operator shadedrive, considering ratation.
                shadedriveCenter = shape.GetCentroid();

                // Get two reference points(Mid points of Centre height line of the operator) of shade drive, NOT considering rotation.
                Shapes.Rectangle shape1 = ((Shapes.Rectangle)shape.Shape);
                // The line runs along the rectangle's vertical middle, from its left edge to its
                // right edge, before rotation; for example, left 0, bottom 20, height 10 and width
                // 40 give (0,15) and (40,15).
                Point firstPoint = new Point(shape1.Left, shape1.Bottom - (shape1.DrawingRectangle.Height / 2));
                Point secondPoint = new Point(firstPoint.X + shape1.DrawingRectangle.Width, firstPoint.Y);

                // Get Modified points, which are considered roation of operator
                firstPoint = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(firstPoint, shadedriveCenter, shape.ShapeData.RotationAngle);
                // Both ends turn by the same RotationAngle around the centroid, so the line keeps
                // its length and follows the drive's orientation.
                secondPoint = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(secondPoint, shadedriveCenter, shape.ShapeData.RotationAngle);

                // Create Line with rotation considered just two address out, which one is winding side.
                refrenceLine = new LineSegment(firstPoint, secondPoint);

                // Get Intersection point of areaShape by borderpen width(centre of pen) and line.
                AreaShape shadeCompositeAreaShape = (DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, shadedriveCenter, SupportedFeatureType.Container) as AreaShape) ?? parentAreaShape;

                // The area under the centre point is preferred and parentAreaShape is only the
                // fallback; with neither, the line keeps its drive-width length and the canvas
                // edge is used later.
                if (shadeCompositeAreaShape != null)
                {
                    intersectionPoint = DrawingUtilityFactory.GetDrawingUtility.GetClosestIntersectionPointOfShapeAndLine(shadeCompositeAreaShape.GetShapeGeometry(Shapes.ShapeGeometryTypes.CompleteShapeGeometry), refrenceLine, firstPoint, shadeCompositeAreaShape.BorderPen, true);

                    // Get new second point of line ,an extended line.
                    if (!DrawingExtensions.IsEmpty(intersectionPoint))
                    {
                        // Only the second end moves, so the line now spans from the drive's first
                        // end to the nearest boundary hit; a boundary at x 100 turns
                        // (0,15)-(40,15) into (0,15)-(100,15).
                        secondPoint = intersectionPoint;
                    }
                }

                // Get MID point of edges.
                xSlope = (firstPoint.X + secondPoint.X) / 2;
                ySlope = (firstPoint.Y + secondPoint.Y) / 2;

                // Create Reference points by rotation of edges of extendend line by 90 angle on its perpendicular bisector.
                Point referencePoint = new Point(xSlope, ySlope);
                // Turning both ends 90 degrees about the midpoint yields the perpendicular
                // bisector; with the example midpoint (50,15), the ends land at (50,-35) and
                // (50,65), in an order set by the rotation helper.
                firstPoint = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(firstPoint, referencePoint, 90);
                secondPoint = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(secondPoint, referencePoint, 90);

                // Create New line for this cases.
                LineSegment crossLine = new LineSegment(firstPoint, secondPoint);

                // get state if for comparing the three points.
                return this.CheckIfShadeOnTheLeftSide(crossLine, referencePoint, shape, shadedriveCenter, shadeCompositeAreaShape) ? OperatorSideType.Right : OperatorSideType.Left;
            }

            return OperatorSideType.Left;
        }

        /// <summary>
        /// checkers the refrence line to decide whether the shade is on the left or right.
        /// </summary>
        /// <param name="refrenceLine">Refrenece line</param>
        /// <param name="referencePoint">point on line.</param>
        /// <param name="shape">shape.</param>
        /// <param name="firstPoint">first reference point.</param>
        /// <param name="parentShape">parent shape.</param>
        /// <returns>true if the shade exists on the left side.</returns>
        private bool CheckIfShadeOnTheLeftSide(LineSegment refrenceLine, Point referencePoint, CompositeShape shape, Point firstPoint, AreaShape parentShape)
        {
            // A true result, meaning the drive centre lies left of the line from the bisector
            // midpoint to the boundary hit, is turned by the caller into OperatorSideType.Right,
            // and false into Left.
            Point intersectionPoint;
            // The canvas is used only when no area shape was found; in that case the canvas edge
            // serves as the boundary.
            Canvas canvas = ((System.Windows.Media.ContainerVisual)shape).Parent as Canvas;
            if (parentShape != null)
            {
                intersectionPoint = DrawingUtilityFactory.GetDrawingUtility.GetClosestIntersectionPointOfShapeAndLine(parentShape.GetShapeGeometry(Shapes.ShapeGeometryTypes.CompleteShapeGeometry), refrenceLine, referencePoint, parentShape.BorderPen);
            }
            else
            {
                intersectionPoint = DrawingUtilityFactory.GetDrawingUtility.GetClosestIntersectionPointOfCanvasAndLine(canvas, refrenceLine, referencePoint);
            }

            // When the bisector hits nothing, the empty intersection counts as not left and so
            // yields Left; the parameter named firstPoint receives the drive centre from
            // GetOperatorSideType.
            return !DrawingExtensions.IsEmpty(intersectionPoint) && DrawingUtilityFactory.GetDrawingUtility.IsLeftPointFromTwoPoints(referencePoint, intersectionPoint, firstPoint);
        }
    }
}
