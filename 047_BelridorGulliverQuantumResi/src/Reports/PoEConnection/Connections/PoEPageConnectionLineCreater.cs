/*
 * Routes each connection line on a page as three straight legs and records every drawn leg so that
 * later lines can hop over earlier ones. CreatePathSegments first runs horizontally from the
 * output point to a margin column beyond the output bounds. It then runs vertically to the input
 * point's height, and finally horizontally to the input point. Each horizontal leg is checked
 * against the stored vertical lines, and each vertical leg against the stored horizontal lines. At
 * every crossing, an arc of the configured hop size replaces the stretch around it. The shared
 * lists stay in the singleton until Clear, so the order in which connections are created decides
 * which ones carry the hops.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Belridor.Gulliver.CoreInfrastructure;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.Connections
{
    public class PoEPageConnectionLineCreater : Singleton<PoEPageConnectionLineCreater>
    {
        /// <summary>
        /// Straight horizontal pieces already drawn, each stored with X1 &lt;= X2 and Y1 == Y2. Hop
        /// arcs are never added, and the crossing tests rely on this ordering.
        /// </summary>
        public List<Line> HorizontalLines = new List<Line>();
        /// <summary>
        /// Straight vertical pieces already drawn, each stored with Y1 &lt;= Y2, which
        /// GetIntersetingPointsWithVerticalLines relies on.
        /// </summary>
        public List<Line> VerticalLines = new List<Line>();

        private PoEPageConnectionLineCreater()
        {
        }

        protected override void OnCleanUp()
        {
            this.Clear();
        }

        /// <summary>
        /// Without this, legs from earlier connections keep causing hops on every later connection.
        /// </summary>
        public void Clear()
        {
            this.HorizontalLines.Clear();
            this.VerticalLines.Clear();
        }

        /// <summary>
        /// Returns the points where the horizontal leg at the start point's height crosses a stored
        /// vertical line. The endpoints are swapped first so the X range test works in either
        /// direction. Bounds are inclusive, so a vertical line touching a leg's end also counts as
        /// a crossing.
        /// </summary>
        private List<Point> GetIntersetingPointsWithVerticalLines(Point lineStartPoint, Point lineEndPoint)
        {
            if (lineStartPoint.X > lineEndPoint.X)
            {
                Point temp = lineStartPoint;
                lineStartPoint = lineEndPoint;
                lineEndPoint = temp;
            }

            var intersectionPoint = new List<Point>();

            this.VerticalLines.ForEach(l =>
            {
                if (l.X1 >= lineStartPoint.X && l.X1 <= lineEndPoint.X && lineStartPoint.Y >= l.Y1 && lineStartPoint.Y <= l.Y2)
                {
                    intersectionPoint.Add(new Point(l.X1, lineStartPoint.Y));
                }
            });

            return intersectionPoint;
        }

        /// <summary>
        /// Mirror of the vertical test: finds where the vertical leg at the start point's X crosses
        /// stored horizontal lines, using inclusive bounds after ordering the endpoints by Y.
        /// </summary>
        private List<Point> GetIntersetingPointsWithHorizentalLines(Point lineStartPoint, Point lineEndPoint)
        {
            if (lineStartPoint.Y > lineEndPoint.Y)
            {
                Point temp = lineStartPoint;
                lineStartPoint = lineEndPoint;
                lineEndPoint = temp;
            }

            var intersectionPoint = new List<Point>();

            this.HorizontalLines.ForEach(l =>
            {
                if (lineStartPoint.X >= l.X1 && lineStartPoint.X <= l.X2 && l.Y1 >= lineStartPoint.Y && l.Y1 <= lineEndPoint.Y)
                {
                    intersectionPoint.Add(new Point(lineStartPoint.X, l.Y1));
                }
            });

            return intersectionPoint;
        }

        /// <summary>
        /// Builds the Line stored for crossing tests, normalized so the changing coordinate
        /// ascends. Equal Ys mean horizontal, and the Xs are ordered. Otherwise the Ys are ordered
        /// and the Xs are kept as given, so the caller must pass equal Xs. A zero-length piece
        /// counts as horizontal.
        /// </summary>
        private Line CreateLine(double startPointX, double startPointY, double endPointX, double endPointY)
        {
            Line line = new Line();

            if (startPointY == endPointY)
            {
                if (endPointX > startPointX)
                {
                    line.X1 = startPointX;
                    line.X2 = endPointX;
                }
                else
                {
                    line.X1 = endPointX;
                    line.X2 = startPointX;
                }

                line.Y1 = startPointY;
                line.Y2 = endPointY;
            }
            else
            {
                if (endPointY > startPointY)
                {
                    line.Y1 = startPointY;
                    line.Y2 = endPointY;
                }
                else
                {
                    line.Y1 = endPointY;
                    line.Y2 = startPointY;
                }

                line.X1 = startPointX;
                line.X2 = endPointX;
            }

            return line;
        }

        /// <summary>
        /// Example with hop width 5, going from X=0 to X=100 and crossing a vertical line at X=40:
        /// it emits a segment to 35, an arc to 45, then a segment to 100, while Lines gets 0–35 and
        /// 45–100. Going from 100 to 0, the adjustment is -5 and crossings are visited in
        /// descending X, giving a segment to 45 and an arc to 35.
        /// </summary>
        private PathSegmentResult CreateHorizontalPathSegments(Point startPoint, Point endPoint)
        {
            var result = new PathSegmentResult();

            Size hopSize = PoEReportConfigurationData.ConnectionLineConfiguration.HoppingSize;

            List<Point> intersectionPoints = this.GetIntersetingPointsWithVerticalLines(startPoint, endPoint);

            var tempStartPoint = startPoint;

            if (intersectionPoints.Count > 0)
            {
                // Crossings must be visited in travel order so that each segment continues from
                // the end of the previous arc.
                intersectionPoints = intersectionPoints.OrderBy(point => point.X).ToList();

                double hopAdjustment = hopSize.Width;

                if (startPoint.X > endPoint.X)
                {
                    hopAdjustment = -hopSize.Width;
                    intersectionPoints = intersectionPoints.OrderByDescending(point => point.X).ToList();
                }

                foreach (var intersectionPoint in intersectionPoints)
                {
                    result.PathSegments.Add(new LineSegment(new Point(intersectionPoint.X - hopAdjustment, tempStartPoint.Y), true));

                    result.Lines.Add(this.CreateLine(tempStartPoint.X, tempStartPoint.Y, intersectionPoint.X - hopAdjustment, tempStartPoint.Y));

                    result.PathSegments.Add(new ArcSegment(new Point(intersectionPoint.X + hopAdjustment, tempStartPoint.Y), hopSize, 0d, true, SweepDirection.Clockwise, true));

                    // The next straight piece starts after the arc, so the hop gap is left out of
                    // the recorded lines.
                    tempStartPoint = new Point(intersectionPoint.X + hopAdjustment, tempStartPoint.Y);
                }
            }

            // The last straight piece is always added. With no crossings, the whole leg is this
            // single piece.
            result.Lines.Add(this.CreateLine(tempStartPoint.X, tempStartPoint.Y, endPoint.X, endPoint.Y));

            result.PathSegments.Add(new LineSegment(new Point(endPoint.X, endPoint.Y), true));
            return result;
        }

        /// <summary>
        /// Same as the horizontal leg but along Y, using the hop height. With hop height 4, going
        /// from Y=10 to Y=60 across a horizontal line at Y=30, it emits a segment to 26, an arc to
        /// 34 and a segment to 60.
        /// </summary>
        private PathSegmentResult CreateVerticalPathSegments(Point startPoint, Point endPoint)
        {
            var result = new PathSegmentResult();

            Size hopSize = PoEReportConfigurationData.ConnectionLineConfiguration.HoppingSize;

            List<Point> intersectionPoints = this.GetIntersetingPointsWithHorizentalLines(startPoint, endPoint);

            var tempStartPoint = startPoint;

            if (intersectionPoints.Count > 0)
            {
                intersectionPoints = intersectionPoints.OrderBy(point => point.Y).ToList();

                double hopAdjustment = hopSize.Height;
                if (startPoint.Y > endPoint.Y)
                {
                    hopAdjustment = -hopAdjustment;
                    intersectionPoints = intersectionPoints.OrderByDescending(point => point.Y).ToList();
                }

                foreach (var intersectionPoint in intersectionPoints)
                {
                    result.PathSegments.Add(new LineSegment(new Point(tempStartPoint.X, intersectionPoint.Y - hopAdjustment), true));

                    result.Lines.Add(this.CreateLine(tempStartPoint.X, tempStartPoint.Y, tempStartPoint.X, intersectionPoint.Y - hopAdjustment));

                    result.PathSegments.Add(new ArcSegment(new Point(tempStartPoint.X, intersectionPoint.Y + hopAdjustment), hopSize, 0d, true, SweepDirection.Clockwise, true));

                    tempStartPoint = new Point(tempStartPoint.X, intersectionPoint.Y + hopAdjustment);
                }
            }

            result.Lines.Add(this.CreateLine(tempStartPoint.X, tempStartPoint.Y, endPoint.X, endPoint.Y));

            result.PathSegments.Add(new LineSegment(new Point(endPoint.X, endPoint.Y), true));
            return result;
        }

        /// <summary>
        /// Returns only segments; the caller must start the figure at outputPoint. The margin
        /// column X is outputBounds.Right + margin, or outputPoint.X + margin when the bounds are
        /// empty. For example, Right 120 and margin 10 give X=130.
        /// </summary>
        public List<PathSegment> CreatePathSegments(Point inputPoint, Point outputPoint, Rect outputBounds, double margin)
        {
            var currentHorizontalLines = new List<Line>();
            var currentVerticalLines = new List<Line>();

            Point tempInputPoint = outputPoint;

            var pathSegments = new List<PathSegment>();

            // To apply margin
            double X = outputBounds.IsEmpty ? tempInputPoint.X + margin : outputBounds.Right + margin;

            double Y = tempInputPoint.Y;

            // tempInputPoint holds outputPoint, so the first leg starts on the output side.
            PathSegmentResult result = this.CreateHorizontalPathSegments(tempInputPoint, new Point(X, Y));

            currentHorizontalLines.AddRange(result.Lines);
            pathSegments.AddRange(result.PathSegments);

            // The vertical leg runs along the margin column from the output's height to the
            // input's height.
            result = this.CreateVerticalPathSegments(new Point(X, Y), new Point(X, inputPoint.Y));
            currentVerticalLines.AddRange(result.Lines);
            pathSegments.AddRange(result.PathSegments);

            Y = inputPoint.Y;

            result = this.CreateHorizontalPathSegments(new Point(X, Y), new Point(inputPoint.X, Y));

            currentHorizontalLines.AddRange(result.Lines);
            pathSegments.AddRange(result.PathSegments);

            // New legs are stored only after all three are built. A connection therefore never
            // hops over its own legs, only over those of connections created before it.
            this.HorizontalLines.AddRange(currentHorizontalLines);
            this.VerticalLines.AddRange(currentVerticalLines);

            return pathSegments;
        }

        /// <summary>
        /// Pairs the segments to draw with the straight pieces to record for later crossing tests.
        /// </summary>
        private class PathSegmentResult
        {
            public List<PathSegment> PathSegments = new List<PathSegment>();
            public List<Line> Lines = new List<Line>();
        }
    }
}
