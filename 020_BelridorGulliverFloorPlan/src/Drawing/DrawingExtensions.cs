/*
 * Extension helpers for plan geometry. GetIntersetPoint finds where the infinite lines through two
 * segments cross, rounded to five decimals, and returns a sentinel point for parallel lines, which
 * IsEmpty detects. LineSegmentContains then checks such a point against a segment's rounded
 * bounds. ToRect converts stored rectangle data to a WPF Rect, and GetClosestPoint ranks points by
 * the distance the shared drawing utility reports.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.FloorPlan.Drawing;

public static class DrawingExtensions
{
    /// <summary>
    /// Solves both line equations by Cramer's rule, so the result may lie beyond either segment.
    /// For (0,0)-(2,2) against (0,2)-(2,0): a1=2, b1=-2, c1=0, a2=-2, b2=-2, c2=-4, determinant -8,
    /// giving (1,1).
    /// </summary>
    internal static Point GetIntersetPoint(this LineSegment referenceSegment, LineSegment lineSegment)
    {
        // Line1 represented as a1x + b1y = c1
        double a1 = referenceSegment.SecondPoint.Y - referenceSegment.FirstPoint.Y;
        double b1 = referenceSegment.FirstPoint.X - referenceSegment.SecondPoint.X;
        double c1 = (a1 * referenceSegment.FirstPoint.X) + (b1 * referenceSegment.FirstPoint.Y);

        // Line2 represented as a2x + b2y = c2
        double a2 = lineSegment.SecondPoint.Y - lineSegment.FirstPoint.Y;
        double b2 = lineSegment.FirstPoint.X - lineSegment.SecondPoint.X;
        double c2 = (a2 * lineSegment.FirstPoint.X) + (b2 * lineSegment.FirstPoint.Y);

        double determinant = (a1 * b2) - (a2 * b1);

        // A zero determinant covers both parallel and coincident lines, and the comparison is
        // exact.
        if (determinant == 0)
        {
            // The lines are parallel, so the empty point is returned.
            return EmptyPoint;
        }

        double x;
        double y;
        // Rounding of at the fifth decimal digit - For getting proper intersection point.
        x = System.Math.Round(((b2 * c1) - (b1 * c2)) / determinant, 5);
        y = System.Math.Round(((a1 * c2) - (a2 * c1)) / determinant, 5);

        return new Point(x, y);
    }

    /// <summary>
    /// Endpoints are rounded to five decimals to match the rounding in GetIntersetPoint. A point
    /// equal to either endpoint is not contained. Only the box spanned by the endpoints is tested,
    /// so the point is expected to already lie on the segment's line.
    /// </summary>
    internal static bool LineSegmentContains(this LineSegment lineSegment, Point point)
    {
        Point firstPoint = new Point(System.Math.Round(lineSegment.FirstPoint.X, 5), System.Math.Round(lineSegment.FirstPoint.Y, 5));
        Point secondPoint = new Point(System.Math.Round(lineSegment.SecondPoint.X, 5), System.Math.Round(lineSegment.SecondPoint.Y, 5));

        var isContained = false;

        if (point.X != firstPoint.X || point.Y != firstPoint.Y)
        {
            if (point.X != secondPoint.X || point.Y != secondPoint.Y)
            {
                if ((point.X >= firstPoint.X && point.X <= secondPoint.X) || (point.X <= firstPoint.X && point.X >= secondPoint.X))
                {
                    if ((point.Y >= firstPoint.Y && point.Y <= secondPoint.Y) || (point.Y <= firstPoint.Y && point.Y >= secondPoint.Y))
                    {
                        isContained = true;
                    }
                }
            }
        }

        return isContained;
    }

    internal static bool IsEmpty(this Point point)
    {
        bool isEmpty = false;

        if (point.Equals(EmptyPoint))
        {
            isEmpty = true;
        }

        return isEmpty;
    }

    public static Rect ToRect(this RectangleData rectangleData)
    {
        // Building a Rect from two corners orders them, so swapped edges still give a non-negative
        // size.
        return new Rect(new Point(rectangleData.Left, rectangleData.Top), new Point(rectangleData.Right, rectangleData.Bottom));
    }

    public static Point GetClosestPoint(this IEnumerable<Point> points, Point referencePoint)
    {
        // An empty sequence gives the default Point (0,0). OrderBy is stable, so on equal
        // distances the earliest point wins.
        return points.OrderBy(p => DrawingUtilityFactory.GetDrawingUtility.GetDistanceBetweenPoints(p, referencePoint)).FirstOrDefault();
    }

    private static Point EmptyPoint = new Point(-1.0, -1.0);
}
