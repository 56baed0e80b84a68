/*
 * Builds the geometry of a tap-off mark: a short piece of the parent connection centred on the tap
 * point, plus a stem from that point toward the connected shape. GetShapeGeometry draws the piece
 * and asks the virtual GetVerticalLineGeometry for the stem, so a subclass can override the stem
 * alone.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class TTapShapeGeometryProvider
    {
        public Geometry GetShapeGeometry(TTapShape tTapShape)
        {
            var tTapGeometry = new PathGeometry();
            // Without a parent connection there is nothing to centre on, and an empty geometry is
            // returned.
            if (tTapShape.ParentConnectionShape is not null)
            {
                var parentConnectionShapeConnectionSouce = tTapShape.ParentConnectionShape.ConnectionSource.GetCentroid();
                var parentConnectionShapeConnectionDestination =
                    tTapShape.ParentConnectionShape.ConnectionDestination.GetCentroid();
                var tTapStartPoint = tTapShape.ShapeData.Point;

                #region Parent Line

                // The piece runs half the horizontal length from the tap point toward the source
                // and half toward the destination, so a length of 20 gives 10 on each side.
                var parentConnectionMiddlepart = new PathFigure
                {
                    StartPoint = DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(tTapStartPoint,
                        parentConnectionShapeConnectionSouce,
                        tTapShape.HorizontalLineLength / 2,
                        false)
                };
                parentConnectionMiddlepart.Segments.Add(new System.Windows.Media.LineSegment()
                {
                    Point = DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(tTapStartPoint,
                        parentConnectionShapeConnectionDestination,
                        tTapShape.HorizontalLineLength / 2,
                        false)
                });
                tTapGeometry.Figures.Add(parentConnectionMiddlepart);
                #endregion
                var verticalLine = GetVerticalLineGeometry(tTapShape);
                tTapGeometry.Figures.Add(verticalLine);
            }
            return tTapGeometry;
        }

        protected virtual PathFigure GetVerticalLineGeometry(TTapShape tTapShape)
        {
            var connectedShapeStartPoint = tTapShape.ShapeData.Point;
            var verticalLine = new PathFigure();
            // With no connected shape, the figure is returned with no segments.
            if (tTapShape.ConnectedShape != null)
            {
                verticalLine.StartPoint = connectedShapeStartPoint;

                verticalLine.Segments.Add(new System.Windows.Media.LineSegment()
                {
                    Point = DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(
                        connectedShapeStartPoint,
                        tTapShape.ConnectedShape.GetCentroid(),
                        tTapShape.VerticalLineLength,
                        false)
                });
            }

            return verticalLine;
        }
    }
}
