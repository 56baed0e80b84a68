/*
 * Supplies the integer-point geometry the partition shapes use for hit-testing. It covers squared
 * distances, a cross-product side test, squared point-to-segment distance, and projection of a
 * point onto a segment's line. Distances stay squared, so callers compare against squared
 * thresholds such as 9 for a 3-unit tolerance.
 */
using System;
using System.Drawing;

namespace Belridor.Gulliver.DomainObjects.PartitionToolDomainObjects
{
    /// <summary>
    /// Common functions needed by shapes.
    /// </summary>
    public class CommonFunctions
    {
        /// <summary>
        /// Gets area of triangle, formed by joining 
        /// the given three points.
        /// </summary>
        /// <param name="p1">Point 1.</param>
        /// <param name="p2">Point 2.</param>
        /// <param name="p3">Point 3.</param>
        /// <returns>Area of triangle, formed by joining 
        /// the given three points.</returns>
        public static double AreaOfTriangle(Point p1, Point p2, Point p3)
        {
            // The value is the cross product of p1−p3 and p2−p3, computed in int before widening.
            // Its magnitude is twice the triangle's area and its sign follows the winding; e.g.
            // (0,0), (4,0), (0,3) gives −12 for an area of 6.
            return (p1.Y - p3.Y) * (p2.X - p3.X) - (p2.Y - p3.Y) * (p1.X - p3.X);
        }

        /// <summary>
        /// Gets square distance between two points.
        /// </summary>
        /// <param name="p1">Point 1.</param>
        /// <param name="p2">Point 2.</param>
        /// <returns>Square distance between two points.</returns>
        public static double SquareDistance(Point p1, Point p2)
        {
            // Computed in float and then widened to double; e.g. (1,2) and (4,6) give 9 + 16 = 25.
            PointF p1Float = new PointF(p1.X, p1.Y);
            PointF p2Float = new PointF(p2.X, p2.Y);
            return (p1Float.X - p2Float.X) * (p1Float.X - p2Float.X) + (p1Float.Y - p2Float.Y) * (p1Float.Y - p2Float.Y);
        }

        /// <summary>
        /// Uses cross product formula, which gives zero is the point lie on the line.
        /// </summary>
        /// <param name="p1">Line point 1.</param>
        /// <param name="p2">Line point 2.</param>
        /// <param name="p">Point which needs to find whether is lies on the line or not.</param>
        /// <returns>Zero if the point lies on the line.</returns>
        public static double CheckIfPointLiesOnLine(Point p1, Point p2, Point p)
        {
            // Zero when p is collinear with p1 and p2; otherwise the sign tells which side of the
            // directed line p1→p2 the point falls on.
            return (p.Y - p1.Y) * (p2.X - p1.X) - (p2.Y - p1.Y) * (p.X - p1.X);
        }

        public static double CheckIfPointLiesOnLine(PointF p1, PointF p2, PointF p)
        {
            PointF p1Float = new PointF(p1.X, p1.Y);
            PointF p2Float = new PointF(p2.X, p2.Y);
            PointF pFloat = new PointF(p.X, p.Y);
            // The same cross product, in float coordinates.
            return (pFloat.Y - p1Float.Y) * (p2Float.X - p1Float.X) - (p2Float.Y - p1Float.Y) * (pFloat.X - p1Float.X);
        }

        /// <summary>
        /// Returns the square distance of given point from segment joining two points.
        /// </summary>
        /// <param name="p1">Point 1 of segment.</param>
        /// <param name="p2">Point 2 of segment.</param>
        /// <param name="p">Point.</param>
        /// <returns>Square distance of given point from segment joining two points.</returns>
        public static double SegmentToPointSquareDistance(Point p1, Point p2, Point p)
        {
            // distance1 is measured to p2, distance2 to p1, and lengthSquare is the segment
            // itself. By the law of cosines, d1 + L <= d2 means the angle at p2 is not acute, so p
            // lies past p2 and p2 is nearest. For example, on (0,0)-(10,0) with p=(13,4) this
            // gives d1=25, d2=185 and L=100, and returns 25.
            double distance1 = SquareDistance(p2, p),
                distance2 = SquareDistance(p, p1),
                lengthSquare = SquareDistance(p1, p2);
            if (distance1 < lengthSquare)
            {
                if (lengthSquare < distance2 && lengthSquare + distance1 <= distance2)
                {
                    return distance1; 
                }
                else if (lengthSquare <= distance1 + distance2)
                {
                    double cross = AreaOfTriangle(p1, p2, p);
                    return cross * cross / lengthSquare;
                }
            }
            else if (distance1 < distance2)
            {
                if (distance1 + lengthSquare <= distance2)
                {
                    return distance1;
                }
            }
            else if (lengthSquare + distance2 <= distance1)
            {
                // Mirror case: L + d2 <= d1 puts p past p1, so p1 is nearest.
                return distance2;
            }
            // Otherwise the squared perpendicular distance is cross² / L; e.g. p=(5,1) on
            // (0,0)-(10,0) gives cross −10 and 100/100 = 1. A zero-length segment never gets here,
            // since L=0 makes d1 equal d2 and the previous check returns distance2.
            double temp = AreaOfTriangle(p1, p2, p);
            return temp * temp / lengthSquare;
        }
        public static Point ClosestPointOnTheSegmentFromPoint(Point p1, Point p2, Point p)
        {
            double lengthSquare = SquareDistance(p1, p2);
            Point p3 = new Point();            
            // ratio is the projection parameter: 0 gives p1, 1 gives p2, and it is not limited to
            // 0..1, so the result can lie on the line beyond either end. For example, p=(4,3) on
            // (0,0)-(10,0) gives ratio 0.4 and the point (4,0). Convert.ToInt32 rounds to nearest,
            // with halves going to even, and a zero-length segment returns p1.
            if (lengthSquare != 0)
            {
                double ratio = ((p.X - p1.X) * (p2.X - p1.X) + (p.Y - p1.Y) * (p2.Y - p1.Y)) / lengthSquare;
                p3.X = Convert.ToInt32(p1.X + ratio * (p2.X - p1.X));
                p3.Y = Convert.ToInt32(p1.Y + ratio * (p2.Y - p1.Y));
                return p3;
            }
            else
                return p1;            
        }
    }
}
