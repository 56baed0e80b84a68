/*
 * Holds the two endpoints of a line segment as a value type with public, writable fields. Each
 * copy is independent, either point can be changed on its own, and the default value has both
 * points at (0,0).
 */
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Drawing;

/// <summary>
/// Represents the line segments information.
/// </summary>
public struct LineSegment
{
    /// <summary>
    /// Constructor of the LineSegment.
    /// </summary>
    /// <param name="firstPoint"></param>
    /// <param name="secondPoint"></param>
    public LineSegment(Point firstPoint, Point secondPoint)
    {
        FirstPoint = firstPoint;
        SecondPoint = secondPoint;
    }

    /// <summary>
    /// First point of the line segment.
    /// </summary>
    public Point FirstPoint;
    /// <summary>
    /// Second point of the line segment.
    /// </summary>
    public Point SecondPoint;
}
