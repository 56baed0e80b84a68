/*
 * Draws the stem of a tap-off line for mouse hover and points it to one side of the parent
 * connection, depending on the side where the connected device lies.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing;

public class TTapMouseHoverGeometryProvider : TTapShapeGeometryProvider
{
    protected override PathFigure GetVerticalLineGeometry(TTapShape tTapShape)
    {
        var verticalLine = new PathFigure();
        verticalLine.StartPoint = tTapShape.ShapeData.Point;
        var verticalLineMultiple = 1;
        var sourse = tTapShape.ParentConnectionShape.ConnectionSource.GetCentroid();
        var destination = tTapShape.ParentConnectionShape.ConnectionDestination.GetCentroid();
        if (tTapShape.ConnectedShape is null)
        {
            return base.GetVerticalLineGeometry(tTapShape);
        }

        var device = tTapShape.ConnectedShape.GetCentroid();
        if (sourse.X < destination.X
                ? IsPointAboveLine(sourse, destination, device) is false
                : IsPointAboveLine(destination, sourse, device))
        {
            // A negative length flips the stem to the other side. The line is always tested from
            // its left end to its right end, so the side does not depend on which end is the
            // source.
            verticalLineMultiple = -1;
        }

        verticalLine.Segments.Add(new System.Windows.Media.LineSegment()
        {
            Point = DrawingUtilityFactory.GetDrawingUtility.GetPointOnLineAtDistance(
                verticalLine.StartPoint,
                destination,
                tTapShape.VerticalLineLength * verticalLineMultiple,
                true)
        });

        return verticalLine;
    }

    private bool IsPointAboveLine(Point startPoint, Point endPoint, Point pointToCheck)
    {
        // Compares the point's Y with the line's Y at the same X. In WPF, Y grows downward, so a
        // smaller Y means the point is higher on screen.
        if (startPoint.X == endPoint.X)
        {
            // A vertical line has no slope; the side is taken relative to the direction from
            // the start point to the end point.
            return (endPoint.Y - startPoint.Y) * (pointToCheck.X - startPoint.X) > 0;
        }

        var slope = (startPoint.Y - endPoint.Y) / (startPoint.X - endPoint.X);
        return pointToCheck.Y < (slope * pointToCheck.X) + ((startPoint.Y) - (slope * startPoint.X));
    }
}
