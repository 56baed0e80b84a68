/*
 * Closed outline drawn as a power-limit marker. It has sharp corners, or, when CornerRadius has a
 * value, every corner is replaced by a quadratic curve. The rounded path is built point by point:
 * each new vertex pulls the previous straight segment back by the radius, adds a curve through the
 * corner and adds a line to the new vertex. CloseRoundedFigure then rounds the last two corners
 * and moves the start point so the first corner is rounded too. Drawing zeroes the base hit
 * buffer, and selection leaves the layer order unchanged.
 */
using System;
using System.Linq;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using System.Windows;

namespace Belridor.Gulliver.FloorPlan.Drawing.Shapes
{
    /// <summary>
    /// Poly Line Shape for showing exceeded wattage limit
    /// </summary>
    public class PowerDrawnInfoShape : PolyLine
    {

        #region DATA MEMBERS      

        /// <summary>
        /// null selects the straight-edged closed figure; any value, 0 included, selects the curved
        /// path.
        /// </summary>
        double? cornerRadius;

        WarningIconType powerDrawnState;       
        #endregion

        #region CONSTRUCTOR

        public PowerDrawnInfoShape(double? cornerRadius, PointData shapeData)
            : base(shapeData)
        {
            this.CanExistWithoutDomainObject = false;
            CornerRadius = cornerRadius;
        }

        public PowerDrawnInfoShape()
            : this(null, new PointData())
        {
        }

        public PowerDrawnInfoShape(double? cornerRadius, params Point[] points)
            : this(null, new PointData())
        {
            foreach (Point point in points)
            {
                this.ShapeData.Points.Add(point);
            }
            // The chained constructor passes null, so the radius is applied only after the points
            // have been added.
            CornerRadius = cornerRadius;
        }

        #endregion

        #region PROPERTIES

        public double? CornerRadius
        {
            get { return cornerRadius; }
            set 
            {
                cornerRadius = value;
            }
        }

        public WarningIconType PowerDrawnState
        {
            get { return powerDrawnState; }
            set 
            {
                powerDrawnState = value;
            }
        }

        #endregion


        #region METHODS
        /// <summary>
        /// Draws the object onto the drawing context.
        /// </summary>
        /// <param name="drawingContext">The drawing context.</param>
        /// <param name="fillBrush">The fill brush.</param>
        public override void Draw(DrawingContext drawingContext, Brush fillBrush)
        {
            if (drawingContext == null)
            {
                throw new ArgumentNullException("drawingContext");
            }

            // With zero, the invisible hit stroke from PolyLine.Draw is only LineWidth wide.
            this.lineBuffer = 0;
            base.Draw(drawingContext, fillBrush);
        }

        /// <summary>
        /// Gets the actual shape's geometry.
        /// </summary>
        /// <returns>The actual shape's geometry.</returns>
        public override Geometry GetShapeGeometry(ShapeGeometryTypes geometryType = ShapeGeometryTypes.CompleteShapeGeometry)
        {
            if (cornerRadius.HasValue)
            {
                PathFigure pathFigure = new PathFigure();
                Point? prePrevPoint = null;
                Point? prevPoint = null;

                // After each pass the loop's prePrevPoint holds currentPoint. So on the next pass
                // it is the vertex just before, and prevPoint is the one before that. They are
                // passed in that order as AddPointToPath's prevPoint and prevPrevPoint.
                for (int i = 0; i < ShapeData.Points.Count; i++)
                {
                    Point currentPoint = ShapeData.Points[i];
                    AddPointToPath(pathFigure, currentPoint, prePrevPoint, prevPoint);
                    prevPoint = prePrevPoint;
                    prePrevPoint = currentPoint;
                }

                // Needs at least two points, since CloseRoundedFigure reads Points[1] and
                // Points[Count - 2].
                CloseRoundedFigure(pathFigure);

                return new PathGeometry(){ Figures = { pathFigure }  };

            }    
            else
            {
                // Without a radius, this is the same filled, closed figure as a Polygon, but it
                // calls First() with no empty check.
                StreamGeometry streamGeometry = new StreamGeometry();
                using (StreamGeometryContext context = streamGeometry.Open())
                {
                    context.BeginFigure(this.ShapeData.Points.First(), true, true);
                    PointCollection polylinePoints = new PointCollection(this.ShapeData.Points.Skip(1));
                    context.PolyLineTo(polylinePoints, true, true);
                }

                return streamGeometry;
            }            
        }      

        protected override bool IsBringToTopOnSelection
        {
            // The PolyLine.IsSelected setter checks this, so selecting this shape never moves its
            // layer to the top.
            get { return false; }
        }

        private void AddPointToPath(PathFigure pathFigure, Point currentPoint, Point? prevPoint, Point? prevPrevPoint)
        {

            // The first vertex only sets the start point. The second adds a plain line, which the
            // third vertex's ConnectLinePoints later shortens.
            if (prevPoint == null)
            {
                pathFigure.StartPoint = currentPoint;
                return;
            }

            else if (prevPrevPoint == null)
            {
                System.Windows.Media.LineSegment ls = new System.Windows.Media.LineSegment {Point = currentPoint };
                pathFigure.Segments.Add(ls);
                return;
            }
            ConnectLinePoints(pathFigure, prevPrevPoint.Value, prevPoint.Value, currentPoint);
        }


        /// <summary>
        /// With firstPoint true, returns the point the given distance from p1 toward p2; with
        /// false, the point that distance back from p2 toward p1. For p1 (0,0), p2 (10,0) and
        /// distance 2, ratio 0.2 gives (2,0) and ratio 0.8 gives (8,0).
        /// </summary>
        private Point GetPointAtDistance(Point p1, Point p2, double distance, bool firstPoint)
        {
            // Calculate the distance between p1 and p2
            double lineDistance = Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));

            // Calculate the ratio between the specified distance and the total line distance
            double ratio = firstPoint ? distance / lineDistance : (lineDistance - distance) / lineDistance;

            // Calculate the coordinates of the point at the specified distance
            double x = p1.X + ratio * (p2.X - p1.X);
            double y = p1.Y + ratio * (p2.Y - p1.Y);

            return new Point(x, y);
        }

        /// <summary>
        /// Example with radius 2 and p1 (0,0), p2 (10,0), p3 (10,10): the last segment, a line to
        /// (10,0), is changed to end at p4 (8,0). A curve with control point (10,0) runs to p5
        /// (10,2), then a line goes to (10,10). The figure must already end in a LineSegment, as
        /// the cast requires.
        /// </summary>
        private void ConnectLinePoints(PathFigure pathFigure, Point p1, Point p2, Point p3)
        {
            double radius = cornerRadius.HasValue ? cornerRadius.Value : 0;

            // Compute the point on the line segment P1-P2 at a distance of "radius" from P2
            Point p4 = GetPointAtDistance(p1, p2, radius, false);

            // Now, compute the point on the line segment P2-P3 at a distance of "radius" from P2
            Point p5 = GetPointAtDistance(p2, p3, radius, true);

            // Replace the last segment AFTER we've computed p4 and p5 so we don't lose p1-p2 to p4 computation.
            int lastSegmentIndex = pathFigure.Segments.Count - 1;
            ((System.Windows.Media.LineSegment)pathFigure.Segments[lastSegmentIndex]).Point = p4;

            // Create a quadratic bezier between p4 and p5, using p2 as the control point
            QuadraticBezierSegment q = new QuadraticBezierSegment
            {
                Point1 = p2,
                Point2 = p5,
            };
            pathFigure.Segments.Add(q);

            // Create a line segment from p5 to p3
            System.Windows.Media.LineSegment ls = new System.Windows.Media.LineSegment
            {
                Point = p3,
            };
            pathFigure.Segments.Add(ls);
        }

        private void CloseRoundedFigure(PathFigure pathFigure)
        {
            double radius = cornerRadius.HasValue ? cornerRadius.Value : 0;

            // Continuing the square (0,0), (10,0), (10,10), (0,10) with radius 2: p4 is (0,2) on
            // the closing edge, and p5 is (2,0) on the first edge.
            Point p1 = ShapeData.Points[ShapeData.Points.Count - 1];
            Point p2 = ShapeData.Points[0];
            Point p3 = ShapeData.Points[1];

            Point p4 = GetPointAtDistance(p1, p2, radius, false);
            Point p5 = GetPointAtDistance(p2, p3, radius, true);

            // Rounds the corner at the last vertex, with p4 standing in for the next vertex. The
            // line to (0,10) becomes a line to (2,10), a curve via (0,10) reaches (0,8), and a
            // line runs on to (0,2).
            ConnectLinePoints(pathFigure, ShapeData.Points[ShapeData.Points.Count - 2], ShapeData.Points[ShapeData.Points.Count - 1], p4);  
            
            // Create a quadratic bezier between p4 and p5, using p2 as the control point
            QuadraticBezierSegment q = new QuadraticBezierSegment
            {
                Point1 = p2,
                Point2 = p5,
            };
            // The final curve, through the first vertex, ends at p5. Moving StartPoint to p5 makes
            // the first line segment run from (2,0) to (8,0). So the path starts and ends at
            // (2,0), and the first corner is rounded as well; the figure's IsClosed stays false.
            pathFigure.Segments.Add(q);
            pathFigure.StartPoint = p5;
        }       

    }

        #endregion

}
