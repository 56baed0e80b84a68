/*
 * Holds an arc as a center, two radii, a start angle and a sweep angle. The defaults (radii 5,
 * sweep 360) describe a full circle around the origin.
 */
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
	public class ArcData : ShapeData
	{
	    private Point centerPoint = new(0, 0);
	    private double xRadius = 5;
	    private double yRadius = 5;
	    private double startAngle;
	    private double sweepAngle = 360;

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

	    public double StartAngle
	    {
		    get { return startAngle; }
		    set { startAngle = value; }
	    }
		
	    public double SweepAngle
	    {
		    get { return sweepAngle; }
		    set { sweepAngle = value; }
	    }

	    public override Point? GetLeftTopPoint()
	    {
			// Gives the point XRadius left of and YRadius above the center, ignoring the angles and rotation, e.g.
			// center (0,0) gives (-5,-5).
			return new Point(Center.X - XRadius, Center.Y - YRadius);
	    }
	}
}
