/*
 * Holds a circle as a center and radius; its top reference point lies Radius above the center,
 * e.g. (0,-10) by default.
 */
using System.Windows;

namespace Belridor.Gulliver.DomainObjects
{
	public class CircleData : ShapeData
	{
	    private Point centerPoint = new(0, 0);
	    private double radius = 10;

	    public Point Center
	    {
		    get { return centerPoint; }
		    set { centerPoint = value; }
	    }

	    public double Radius
	    {
		    get { return radius; }
		    set { radius = value; }
	    }
		
	    public override Point? GetLeftTopPoint()
	    {
			return new Point(Center.X, Center.Y - Radius);
	    }
	}
}
