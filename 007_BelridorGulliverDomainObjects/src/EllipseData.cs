/*
 * Stores an ellipse as a center and two radii, rotated by the inherited RotationAngle in degrees.
 * It supplies hit testing, a rotated top reference point and value comparison. Hit testing and the
 * top point share the same degree-to-radian rotation.
 */
using System;
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
	public class EllipseData : ShapeData
	{
	    private Point centerPoint = new(0, 0);
	    private double xRadius = 5;
	    private double yRadius = 5;

	    public Point Center
	    {
		    get { return centerPoint; }
		    set { centerPoint = value; }
	    }

	    public double XRadius
	    {
		    get { return xRadius; }
		    set { xRadius = value; }
	    }

	    public double YRadius
	    {
		    get { return yRadius; }
		    set { yRadius = value; }
	    }

        public override bool IsPointWithinShape(Point point)
        {
			// The point's offset from the center is rotated into the ellipse's own axes, then
			// checked against the standard ellipse equation.
			double angleInRadians = RotationAngle * (Math.PI / 180);

			// Example with no rotation, center (0,0), radii 5 and 5, and point (3,4): 9/25 + 16/25
			// = 1.
			double result = Math.Pow((Math.Cos(angleInRadians) * (point.X - Center.X)) + (Math.Sin(angleInRadians) * (point.Y - Center.Y)), 2) / Math.Pow(XRadius, 2) + Math.Pow((Math.Sin(angleInRadians) * (point.X - Center.X)) - (Math.Cos(angleInRadians) * (point.Y - Center.Y)), 2) / Math.Pow(YRadius, 2);

			// Points on the boundary count as inside. A zero radius makes the result infinite or
			// NaN, so the test returns false.
			return result <= 1;
        }

	    public override Point? GetLeftTopPoint()
	    {
			// The top of the unrotated ellipse is rotated about the center, e.g. center (0,0),
			// YRadius 5 and 90 degrees give about (5,0).
			return RotatePointAroundAnotherPoint(new Point(Center.X, Center.Y - YRadius), Center, RotationAngle);
	    }

	    public override bool IsValueEqualTo(object obj)
	    {
		    bool result = false;

		    EllipseData ellipseData = obj as EllipseData;
		    if (ellipseData != null)
		    {
			    // Center and radii match after rounding each to five decimals, but rotation must
			    // match exactly. A null argument or another shape type gives false.
			    result = Math.Round(this.centerPoint.X, 5) == Math.Round(ellipseData.Center.X, 5) &&
			             Math.Round(this.centerPoint.Y, 5) == Math.Round(ellipseData.Center.Y, 5) &&
			             Math.Round(this.xRadius, 5) == Math.Round(ellipseData.XRadius, 5) &&
			             Math.Round(this.yRadius, 5) == Math.Round(ellipseData.YRadius, 5) &&
			             this.RotationAngle == ellipseData.RotationAngle;
		    }
		    return result;
	    }

	    ///<summary>
	    /// Rotates the pointToRotate around a reference point based on a given angle
	    ///</summary>
	    private Point RotatePointAroundAnotherPoint(Point pointToRotate, Point referencePoint, double rotationAngle)
	    {
		    // A point equal to the reference point is returned unchanged, since rotating it would
		    // give the same point.
		    if (pointToRotate.X != referencePoint.X || pointToRotate.Y != referencePoint.Y)
		    {
			    double theta = rotationAngle * (Math.PI / 180);
			    double resultX = ((Math.Cos(theta) * (pointToRotate.X - referencePoint.X)) - (Math.Sin(theta) * (pointToRotate.Y - referencePoint.Y))) + referencePoint.X;
			    double resultY = ((Math.Sin(theta) * (pointToRotate.X - referencePoint.X)) + (Math.Cos(theta) * (pointToRotate.Y - referencePoint.Y))) + referencePoint.Y;
			    return new Point(resultX, resultY);
		    }
		    return pointToRotate;
	    }
    }
}
