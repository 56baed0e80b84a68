/*
 * Written from its callers (the canvas, every handler and shape, the snapping engines, the DXF shade drawing) and
 * from MockDrawingUtility, which overrides its hit tests: the canvas's geometry and hit-test helpers, handed out by
 * DrawingUtilityFactory. Hit tests walk the canvas's visual tree (WPF's VisualTreeHelper) and keep the drawable shapes
 * that are visible and support the asked feature; the grid placement of an area's child shapes is static, as
 * AreaShape calls it. Lines given as equations are [slope, intercept] (y = slope * x + intercept); angles are degrees.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public interface IDrawingUtility : IDisposable
    {
        Point EmptyPoint { get; }

        bool IsValidForKeyMovement { get; }

        ReadOnlyCollection<DependencyObject> GetAllShapesOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType supportedFeature);

        ReadOnlyCollection<DependencyObject> GetAllShapesOnPointOrderBy(Canvas canvas, Point referencePoint, SupportedFeatureType clickBehaviour, Func<SupportedFeatureType, uint> keySelector);

        ReadOnlyCollection<DependencyObject> GetAllShapesInGeometry(Canvas canvas, Geometry referenceGeometry, SupportedFeatureType featureType, GeometryIntersectionType intersectionType);

        DependencyObject GetFirstShapeInGeometry(Canvas canvas, Geometry referenceGeometry, SupportedFeatureType featureType, IEnumerable<IDrawableShape> shapesToExclude, GeometryIntersectionType intersectionType);

        DependencyObject GetFirstShapeOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType featureType);

        DependencyObject GetFirstShapeOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType featureType, IEnumerable<IDrawableShape> shapesToExclude);

        DependencyObject GetFirstChildOrAnyShapeOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType featureType);

        DependencyObject GetFirstContainerOrAnyShapeOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType featureType);

        bool IsWithInCanvas(DrawingCanvas canvas, IDrawableShape visualShape);

        bool IsOverlapping(DrawingCanvas canvas, IDrawableShape visualShape, IEnumerable<IDrawableShape> shapesToExclude = null);

        void DrawIntersectRegions(DrawingCanvas canvas, IDrawableShape visualShape);

        bool CanAddPointInPolygonArea(DrawingCanvas canvas, IDrawableShape visualShape);

        Point GetOptimizedPointForResizingWithNoOverlapping(DrawingCanvas canvas, IDrawableShape visualShape, int trackerIndex, Point referencePoint);

        bool IsResizable(IDrawableShape visualShape, HandlerType handlerType);

        void SetPropertiesForGhostImage(IDrawableShape ghostImage);

        void SetRotationTranformOnShape(IDrawableShape visualShape);

        Rect GetTransformedBounds(IDrawableShape visualShape);

        double GetKeyMovementOffset(KeyEventArgs e);

        void UpdateForKeyMovement(DrawingCanvas canvas);

        Point MoveShapeOnKeyPress(DrawingCanvas canvas, double xOffset, double yOffset, Point lastPoint);

        void UpdateSelectionRectangle(DrawingCanvas canvas);

        Point RotatePointAroundAnotherPoint(Point point, Point centerPoint, double angle);

        Point GetCenterPointBetweenTwoPoints(Point firstPoint, Point secondPoint);

        double GetDistanceBetweenPoints(Point firstPoint, Point secondPoint);

        double GetPointsDistance(Point firstPoint, Point secondPoint);

        Point GetPointOnLineAtDistance(Point startPoint, Point endPoint, double distance, bool isPerpendicular);

        Point GetIntersectionPointOfPerpendicularFromPointToLine(Point point, LineSegment lineSegment);

        Point GetIntersectionPointOfPerpendicularFromPointToLine(Point point, List<double> lineEquation);

        List<double> GetEquationOfTangentOnTheEllipseAtPoint(Point point, IShapeData ellipseData);

        List<double> GetEquationOfALineHavingSlopeAndPassingThroughPoint(double slope, Point point);

        bool IsLeftPointFromTwoPoints(Point point, Point firstLinePoint, Point secondLinePoint);

        List<LineSegment> GetGeometryLineSegments(Geometry geometry);

        List<Point> GetLineSegmentIntersectionPointInGeometry(IEnumerable<LineSegment> geometryLineSegments, LineSegment lineSegment);

        Point GetClosestIntersectionPointOfShapeAndLine(Geometry shapeGeometry, LineSegment line, Point referencePoint, Pen borderPen, bool isFarthest = false);

        Point GetClosestIntersectionPointOfCanvasAndLine(Canvas canvas, LineSegment line, Point referencePoint);

        List<Point> GetZigZagPoints(Point startPoint, double length, double height, double baseLength);
    }

    public class DrawingUtility : IDrawingUtility
    {
        private const double Tolerance = 1e-9;

        public Point EmptyPoint { get; } = new Point(double.NegativeInfinity, double.NegativeInfinity);

        public bool IsValidForKeyMovement { get; private set; }

        #region Hit tests

        public virtual ReadOnlyCollection<DependencyObject> GetAllShapesOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType supportedFeature)
        {
            return HitTest(canvas, new PointHitTestParameters(referencePoint), supportedFeature, result => true).AsReadOnly();
        }

        public virtual ReadOnlyCollection<DependencyObject> GetAllShapesOnPointOrderBy(Canvas canvas, Point referencePoint, SupportedFeatureType clickBehaviour, Func<SupportedFeatureType, uint> keySelector)
        {
            return GetAllShapesOnPoint(canvas, referencePoint, clickBehaviour)
                .OrderBy(shape => keySelector(((IDrawableShape)shape).SupportedFeatureType))
                .ToList()
                .AsReadOnly();
        }

        public virtual ReadOnlyCollection<DependencyObject> GetAllShapesInGeometry(Canvas canvas, Geometry referenceGeometry, SupportedFeatureType featureType, GeometryIntersectionType intersectionType)
        {
            if (intersectionType == GeometryIntersectionType.ContainCentroid)
            {
                // Every shape whose centre lies in the geometry, wherever its outline is.
                return DrawableShapes(canvas)
                    .Where(shape => Supports(shape, featureType) && referenceGeometry.FillContains(shape.GetCentroid()))
                    .Cast<DependencyObject>()
                    .ToList()
                    .AsReadOnly();
            }

            // A shape fully inside the geometry is reported as FullyInside; Intersect takes any contact.
            return HitTest(canvas, new GeometryHitTestParameters(referenceGeometry), featureType, result =>
                {
                    IntersectionDetail detail = ((GeometryHitTestResult)result).IntersectionDetail;
                    return intersectionType == GeometryIntersectionType.FullContains
                        ? detail == IntersectionDetail.FullyInside
                        : detail != IntersectionDetail.Empty && detail != IntersectionDetail.NotCalculated;
                }).AsReadOnly();
        }

        public virtual DependencyObject GetFirstShapeInGeometry(Canvas canvas, Geometry referenceGeometry, SupportedFeatureType featureType, IEnumerable<IDrawableShape> shapesToExclude, GeometryIntersectionType intersectionType)
        {
            return GetAllShapesInGeometry(canvas, referenceGeometry, featureType, intersectionType)
                .FirstOrDefault(shape => shapesToExclude == null || !shapesToExclude.Contains((IDrawableShape)shape));
        }

        public virtual DependencyObject GetFirstShapeOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType featureType)
        {
            return GetAllShapesOnPoint(canvas, referencePoint, featureType).FirstOrDefault();
        }

        public virtual DependencyObject GetFirstShapeOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType featureType, IEnumerable<IDrawableShape> shapesToExclude)
        {
            return GetAllShapesOnPoint(canvas, referencePoint, featureType)
                .FirstOrDefault(shape => shapesToExclude == null || !shapesToExclude.Contains((IDrawableShape)shape));
        }

        /// <summary>The topmost child shape on the point, else the topmost shape of any kind.</summary>
        public virtual DependencyObject GetFirstChildOrAnyShapeOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType featureType)
        {
            return FirstOfKindOrAny(GetAllShapesOnPoint(canvas, referencePoint, featureType), SupportedFeatureType.Child);
        }

        /// <summary>The topmost container shape on the point, else the topmost shape of any kind.</summary>
        public virtual DependencyObject GetFirstContainerOrAnyShapeOnPoint(Canvas canvas, Point referencePoint, SupportedFeatureType featureType)
        {
            return FirstOfKindOrAny(GetAllShapesOnPoint(canvas, referencePoint, featureType), SupportedFeatureType.Container);
        }

        #endregion

        #region Overlapping and placement on the canvas

        public virtual bool IsWithInCanvas(DrawingCanvas canvas, IDrawableShape visualShape)
        {
            return visualShape != null && visualShape.IsWithInCanvas(canvas);
        }

        public bool IsOverlapping(DrawingCanvas canvas, IDrawableShape visualShape, IEnumerable<IDrawableShape> shapesToExclude = null)
        {
            return GetIntersections(canvas, visualShape, shapesToExclude).Any();
        }

        /// <summary>Draws on the shape where it overlaps shapes that allow no overlapping.</summary>
        public void DrawIntersectRegions(DrawingCanvas canvas, IDrawableShape visualShape)
        {
            visualShape.DrawIntersections(GetIntersections(canvas, visualShape, null), new SolidColorBrush(Color.FromArgb(128, 255, 0, 0)));
        }

        /// <summary>A polygon being drawn takes its next point only while it stays on the canvas and overlaps nothing.</summary>
        public bool CanAddPointInPolygonArea(DrawingCanvas canvas, IDrawableShape visualShape)
        {
            return IsWithInCanvas(canvas, visualShape) && (visualShape.IsOverlappingAllowed || !IsOverlapping(canvas, visualShape));
        }

        /// <summary>The point a tracker may be dragged to: where the mouse is, unless that lies in a shape the resized shape may not overlap.</summary>
        public Point GetOptimizedPointForResizingWithNoOverlapping(DrawingCanvas canvas, IDrawableShape visualShape, int trackerIndex, Point referencePoint)
        {
            if (visualShape.IsOverlappingAllowed)
            {
                return referencePoint;
            }

            foreach (Geometry geometry in GetOverlappingGeometry(visualShape, GetAllShapesOnPoint(canvas, referencePoint, SupportedFeatureType.Container)))
            {
                if (geometry.FillContains(referencePoint))
                {
                    return visualShape.GetOptimizedPointWithoutOverlapping(geometry, referencePoint);
                }
            }

            return referencePoint;
        }

        public bool IsResizable(IDrawableShape visualShape, HandlerType handlerType)
        {
            return visualShape != null && visualShape.IsResizable && visualShape.IsSelected;
        }

        /// <summary>A ghost image is drawn half transparent and takes no part in hit tests.</summary>
        public void SetPropertiesForGhostImage(IDrawableShape ghostImage)
        {
            ghostImage.IsTransparencyAllowed = true;
            ghostImage.SupportedFeatureType = SupportedFeatureType.None;
            ghostImage.UpdateOpactity(OpacityOptions.Full, 0.5);
        }

        /// <summary>Turns the shape by the rotation angle its data holds.</summary>
        public void SetRotationTranformOnShape(IDrawableShape visualShape)
        {
            IShapeData shapeData = visualShape.GetShapeData();
            if (shapeData != null && shapeData.RotationAngle != 0)
            {
                visualShape.ApplyRotation(shapeData.RotationAngle, false);
            }
        }

        public Rect GetTransformedBounds(IDrawableShape visualShape)
        {
            Rect bounds = visualShape.GetBounds().ToRect();
            return visualShape.ShapeTransform != null ? visualShape.ShapeTransform.TransformBounds(bounds) : bounds;
        }

        /// <summary>
        /// The shapes a moved or resized shape may not overlap: the geometries of the shapes that allow no overlapping
        /// among those the hit test found.
        /// </summary>
        protected virtual List<Geometry> GetOverlappingGeometry(IDrawableShape visualShape, ReadOnlyCollection<DependencyObject> hitTestResult)
        {
            return hitTestResult
                .OfType<IDrawableShape>()
                .Where(shape => shape != visualShape && !shape.IsOverlappingAllowed)
                .Select(shape => shape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry))
                .ToList();
        }

        private List<Geometry> GetIntersections(DrawingCanvas canvas, IDrawableShape visualShape, IEnumerable<IDrawableShape> shapesToExclude)
        {
            Geometry shapeGeometry = visualShape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry);
            var hits = GetAllShapesInGeometry(canvas, shapeGeometry, SupportedFeatureType.Container, GeometryIntersectionType.Intersect)
                .Where(shape => shapesToExclude == null || !shapesToExclude.Contains((IDrawableShape)shape))
                .ToList()
                .AsReadOnly();

            return GetOverlappingGeometry(visualShape, hits)
                .Select(geometry => (Geometry)Geometry.Combine(shapeGeometry, geometry, GeometryCombineMode.Intersect, null))
                .Where(intersection => !intersection.IsEmpty() && intersection.GetArea() > Tolerance)
                .ToList();
        }

        #endregion

        #region Moving with the keyboard

        /// <summary>Arrow keys move the selection one unit, ten with Shift held.</summary>
        public double GetKeyMovementOffset(KeyEventArgs e)
        {
            return (e.KeyboardDevice.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift ? 10 : 1;
        }

        /// <summary>The selection may be moved with the keyboard when it is not empty and every selected shape moves.</summary>
        public void UpdateForKeyMovement(DrawingCanvas canvas)
        {
            IsValidForKeyMovement = canvas.SelectedShapes.Any()
                && canvas.SelectedShapes.All(shape => (shape.SupportedFeatureType & SupportedFeatureType.Move) == SupportedFeatureType.Move);
        }

        /// <summary>Moves the selection by the offset, as a mouse drag from lastPoint would; returns where that drag ends.</summary>
        public Point MoveShapeOnKeyPress(DrawingCanvas canvas, double xOffset, double yOffset, Point lastPoint)
        {
            if (!IsValidForKeyMovement)
            {
                return lastPoint;
            }

            Point newPoint = new Point(lastPoint.X + xOffset, lastPoint.Y + yOffset);
            HandlerCommonFuncitons.MoveSelectedShapes(canvas.SelectedShapes, newPoint, lastPoint);
            UpdateSelectionRectangle(canvas);
            return newPoint;
        }

        /// <summary>Redraws the selected shapes, whose selection frame and trackers follow them.</summary>
        public void UpdateSelectionRectangle(DrawingCanvas canvas)
        {
            foreach (IDrawableShape shape in canvas.SelectedShapes.ToList())
            {
                shape.RefreshDrawing();
            }
        }

        #endregion

        #region Geometry

        public Point RotatePointAroundAnotherPoint(Point point, Point centerPoint, double angle)
        {
            return new RotateTransform(angle, centerPoint.X, centerPoint.Y).Transform(point);
        }

        public Point GetCenterPointBetweenTwoPoints(Point firstPoint, Point secondPoint)
        {
            return new Point((firstPoint.X + secondPoint.X) / 2, (firstPoint.Y + secondPoint.Y) / 2);
        }

        public double GetDistanceBetweenPoints(Point firstPoint, Point secondPoint)
        {
            return (secondPoint - firstPoint).Length;
        }

        public double GetPointsDistance(Point firstPoint, Point secondPoint)
        {
            return GetDistanceBetweenPoints(firstPoint, secondPoint);
        }

        /// <summary>
        /// The point at the distance from startPoint towards endPoint, or, when isPerpendicular, at the distance from
        /// startPoint square to that direction (to the left of it when walking from startPoint to endPoint on screen).
        /// </summary>
        public Point GetPointOnLineAtDistance(Point startPoint, Point endPoint, double distance, bool isPerpendicular)
        {
            Vector direction = endPoint - startPoint;
            if (direction.Length < Tolerance)
            {
                return startPoint;
            }

            direction.Normalize();
            if (isPerpendicular)
            {
                direction = new Vector(direction.Y, -direction.X);
            }

            return startPoint + direction * distance;
        }

        /// <summary>The foot of the perpendicular from the point onto the line through the segment.</summary>
        public Point GetIntersectionPointOfPerpendicularFromPointToLine(Point point, LineSegment lineSegment)
        {
            Vector direction = lineSegment.SecondPoint - lineSegment.FirstPoint;
            if (direction.LengthSquared < Tolerance)
            {
                return lineSegment.FirstPoint;
            }

            double along = Vector.Multiply(point - lineSegment.FirstPoint, direction) / direction.LengthSquared;
            return lineSegment.FirstPoint + direction * along;
        }

        /// <summary>The foot of the perpendicular from the point onto the line [slope, intercept]; an infinite slope is the vertical line x = intercept.</summary>
        public Point GetIntersectionPointOfPerpendicularFromPointToLine(Point point, List<double> lineEquation)
        {
            double slope = lineEquation[0];
            double intercept = lineEquation[1];
            if (double.IsInfinity(slope))
            {
                return new Point(intercept, point.Y);
            }

            double x = (point.X + slope * (point.Y - intercept)) / (1 + slope * slope);
            return new Point(x, slope * x + intercept);
        }

        /// <summary>
        /// The tangent [slope, intercept] at a point of the ellipse that the shape data describes (centre and radii, in
        /// the same y-up frame as the point); at the ends of the horizontal axis the tangent is vertical (infinite slope,
        /// the intercept then being its x).
        /// </summary>
        public List<double> GetEquationOfTangentOnTheEllipseAtPoint(Point point, IShapeData ellipseData)
        {
            var ellipse = (EllipseData)ellipseData;
            Point center = new Point(ellipse.Center.X, -ellipse.Center.Y);
            double dx = point.X - center.X;
            double dy = point.Y - center.Y;
            double a2 = ellipse.XRadius * ellipse.XRadius;
            double b2 = ellipse.YRadius * ellipse.YRadius;
            if (Math.Abs(dy) < Tolerance)
            {
                return new List<double> { double.PositiveInfinity, point.X };
            }

            double slope = -(dx * b2) / (dy * a2);
            return GetEquationOfALineHavingSlopeAndPassingThroughPoint(slope, point);
        }

        public List<double> GetEquationOfALineHavingSlopeAndPassingThroughPoint(double slope, Point point)
        {
            return double.IsInfinity(slope)
                ? new List<double> { slope, point.X }
                : new List<double> { slope, point.Y - slope * point.X };
        }

        /// <summary>Whether the point lies to the left of the line from the first to the second point (on screen, y down).</summary>
        public bool IsLeftPointFromTwoPoints(Point point, Point firstLinePoint, Point secondLinePoint)
        {
            return Vector.CrossProduct(secondLinePoint - firstLinePoint, point - firstLinePoint) < 0;
        }

        /// <summary>The straight edges of the geometry's outline (curves flattened), closing each closed figure.</summary>
        public List<LineSegment> GetGeometryLineSegments(Geometry geometry)
        {
            var segments = new List<LineSegment>();
            if (geometry == null || geometry.IsEmpty())
            {
                return segments;
            }

            foreach (PathFigure figure in geometry.GetFlattenedPathGeometry().Figures)
            {
                Point current = figure.StartPoint;
                foreach (PathSegment segment in figure.Segments)
                {
                    IEnumerable<Point> points = segment switch
                    {
                        System.Windows.Media.LineSegment line => new[] { line.Point },
                        PolyLineSegment polyLine => polyLine.Points,
                        _ => Enumerable.Empty<Point>(),
                    };
                    foreach (Point next in points)
                    {
                        segments.Add(new LineSegment(current, next));
                        current = next;
                    }
                }

                if (figure.IsClosed && current != figure.StartPoint)
                {
                    segments.Add(new LineSegment(current, figure.StartPoint));
                }
            }

            return segments;
        }

        /// <summary>Where the line through the segment crosses the geometry's edges.</summary>
        public List<Point> GetLineSegmentIntersectionPointInGeometry(IEnumerable<LineSegment> geometryLineSegments, LineSegment lineSegment)
        {
            var points = new List<Point>();
            foreach (LineSegment edge in geometryLineSegments)
            {
                if (TryIntersect(lineSegment, edge, false, out Point point))
                {
                    points.Add(point);
                }
            }

            return points;
        }

        /// <summary>
        /// Of the points where the line crosses the shape's outline (its stroke at the border pen), the one nearest the
        /// reference point, or the farthest when asked; EmptyPoint when the line misses the shape.
        /// </summary>
        public Point GetClosestIntersectionPointOfShapeAndLine(Geometry shapeGeometry, LineSegment line, Point referencePoint, Pen borderPen, bool isFarthest = false)
        {
            List<Point> points = GetLineSegmentIntersectionPointInGeometry(GetGeometryLineSegments(shapeGeometry), line)
                .Where(point => borderPen == null || shapeGeometry.StrokeContains(borderPen, point) || shapeGeometry.FillContains(point))
                .ToList();
            return Pick(points, referencePoint, isFarthest);
        }

        /// <summary>Of the points where the line crosses the canvas's edges, the one nearest the reference point.</summary>
        public Point GetClosestIntersectionPointOfCanvasAndLine(Canvas canvas, LineSegment line, Point referencePoint)
        {
            var canvasGeometry = new RectangleGeometry(new Rect(0, 0, canvas.ActualWidth, canvas.ActualHeight));
            return Pick(GetLineSegmentIntersectionPointInGeometry(GetGeometryLineSegments(canvasGeometry), line), referencePoint, false);
        }

        /// <summary>
        /// A zig-zag along the x axis from the start point: length long, height high, one tooth each baseLength
        /// (a last, shorter tooth where the length does not divide), starting and ending on the axis.
        /// </summary>
        public List<Point> GetZigZagPoints(Point startPoint, double length, double height, double baseLength)
        {
            var points = new List<Point> { startPoint };
            if (baseLength <= 0 || length <= 0)
            {
                return points;
            }

            for (double x = 0; x < length; x += baseLength)
            {
                double toothLength = Math.Min(baseLength, length - x);
                points.Add(new Point(startPoint.X + x + toothLength / 2, startPoint.Y - height));
                points.Add(new Point(startPoint.X + x + toothLength, startPoint.Y));
            }

            return points;
        }

        #endregion

        #region Placing an area's child shapes

        /// <summary>The points of a grid over the bounds, stepX and stepY apart, that lie inside the geometry.</summary>
        public static IEnumerable<Point> GetGridPoints(Geometry geometry, Rect bounds, double stepX, double stepY)
        {
            var points = new List<Point>();
            if (stepX <= 0 || stepY <= 0)
            {
                return points;
            }

            for (double y = bounds.Top + stepY / 2; y < bounds.Bottom; y += stepY)
            {
                for (double x = bounds.Left + stepX / 2; x < bounds.Right; x += stepX)
                {
                    var point = new Point(x, y);
                    if (geometry.FillContains(point))
                    {
                        points.Add(point);
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// Whether a shape of the given size (and margin) centred on the point lies inside the area and clear of the
        /// other shapes to place (their current outlines).
        /// </summary>
        public static bool IsPointValid(DrawingCanvas canvas, Geometry areaGeometry, IEnumerable<IDrawableShape> shapesToPlace, Rect shapeBounds, Point point, Thickness margin)
        {
            var candidate = new Rect(
                point.X - shapeBounds.Width / 2 - margin.Left,
                point.Y - shapeBounds.Height / 2 - margin.Top,
                shapeBounds.Width + margin.Left + margin.Right,
                shapeBounds.Height + margin.Top + margin.Bottom);
            var candidateGeometry = new RectangleGeometry(candidate);
            if (areaGeometry.FillContainsWithDetail(candidateGeometry) != IntersectionDetail.FullyContains)
            {
                return false;
            }

            return !DrawableShapes(canvas)
                .Where(shape => !shapesToPlace.Contains(shape) && (shape.SupportedFeatureType & SupportedFeatureType.Child) == SupportedFeatureType.Child)
                .Any(shape => shape.GetBounds().ToRect().IntersectsWith(candidate));
        }

        /// <summary>Moves the shape so that its centre lies on the point.</summary>
        public static void PlaceShapeOnPoint(IDrawableShape shape, Point point)
        {
            Point centroid = shape.GetCentroid();
            shape.Move(point.X - centroid.X, point.Y - centroid.Y, true);
        }

        /// <summary>Places the shape on the point when it fits there, clear of the exclusion geometry, and takes it off the list to place.</summary>
        public static void PlaceShapeOnPointIfValid(DrawingCanvas canvas, Geometry areaGeometry, Geometry exclusionGeometry, Rect shapeBounds, IList<IDrawableShape> shapesToProcess, IList<IDrawableShape> processedShapes, IDrawableShape shape, Point point)
        {
            if ((exclusionGeometry == null || !exclusionGeometry.FillContains(point))
                && IsPointValid(canvas, areaGeometry, shapesToProcess.Where(other => other != shape), shapeBounds, point, new Thickness(0)))
            {
                PlaceShapeOnPoint(shape, point);
            }

            processedShapes.Add(shape);
            shapesToProcess.Remove(shape);
        }

        /// <summary>
        /// Lays the shapes of each group (a shape and the shapes placed beside it) out on the grid points inside the area,
        /// a group per row (or column) in order, starting at the given point, each shape on the first free point where it
        /// overlaps no placement made before; returns the point after the last one used.
        /// </summary>
        public static Point? PlaceShapeInAreaGrid(Geometry areaGeometry, Rect areaBounds, List<IList<Point>> groupedGridPoints, IList<Tuple<IDrawableShape, IList<IDrawableShape>>> shapeGroups, IList<Geometry> existingPlacements, bool shouldSwitchGridPoints, Point? startPoint = null)
        {
            if (shapeGroups == null)
            {
                return startPoint;
            }

            IEnumerable<Point> freePoints = groupedGridPoints.SelectMany(group => group);
            if (startPoint.HasValue)
            {
                Point start = startPoint.Value;
                freePoints = freePoints.SkipWhile(point => point != start);
            }

            var queue = new Queue<Point>(freePoints);
            Point? lastPoint = startPoint;
            foreach (IDrawableShape shape in shapeGroups.SelectMany(group => new[] { group.Item1 }.Concat(group.Item2)).Where(shape => shape != null))
            {
                Rect bounds = shape.GetBounds().ToRect();
                while (queue.Count > 0)
                {
                    Point point = queue.Dequeue();
                    var placement = new RectangleGeometry(new Rect(point.X - bounds.Width / 2, point.Y - bounds.Height / 2, bounds.Width, bounds.Height));
                    if (areaGeometry.FillContainsWithDetail(placement) == IntersectionDetail.FullyContains
                        && !existingPlacements.Any(existing => existing.FillContainsWithDetail(placement) != IntersectionDetail.Empty))
                    {
                        PlaceShapeOnPoint(shape, point);
                        existingPlacements.Add(placement);
                        lastPoint = point;
                        break;
                    }
                }
            }

            return lastPoint;
        }

        #endregion

        public void Dispose()
        {
            IsValidForKeyMovement = false;
        }

        #region Private helpers

        private static bool Supports(IDrawableShape shape, SupportedFeatureType featureType)
        {
            return shape.IsVisible && (featureType == SupportedFeatureType.None || (shape.SupportedFeatureType & featureType) != 0);
        }

        private static IEnumerable<IDrawableShape> DrawableShapes(Canvas canvas)
        {
            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(canvas); index++)
            {
                if (VisualTreeHelper.GetChild(canvas, index) is IDrawableShape shape)
                {
                    yield return shape;
                }
            }
        }

        private static List<DependencyObject> HitTest(Canvas canvas, HitTestParameters parameters, SupportedFeatureType featureType, Func<HitTestResult, bool> accept)
        {
            var shapes = new List<DependencyObject>();
            VisualTreeHelper.HitTest(
                canvas,
                null,
                result =>
                {
                    // The hit may be a part of a shape; the shape is its nearest drawable ancestor.
                    DependencyObject hit = result.VisualHit;
                    while (hit != null && hit != canvas && hit is not IDrawableShape)
                    {
                        hit = VisualTreeHelper.GetParent(hit);
                    }

                    if (hit is IDrawableShape shape && Supports(shape, featureType) && accept(result) && !shapes.Contains(hit))
                    {
                        shapes.Add(hit);
                    }

                    return HitTestResultBehavior.Continue;
                },
                parameters);
            return shapes;
        }

        private static DependencyObject FirstOfKindOrAny(IList<DependencyObject> shapes, SupportedFeatureType kind)
        {
            return shapes.FirstOrDefault(shape => (((IDrawableShape)shape).SupportedFeatureType & kind) == kind) ?? shapes.FirstOrDefault();
        }

        private static bool TryIntersect(LineSegment line, LineSegment edge, bool lineIsBounded, out Point point)
        {
            point = default;
            Vector r = line.SecondPoint - line.FirstPoint;
            Vector s = edge.SecondPoint - edge.FirstPoint;
            double denominator = Vector.CrossProduct(r, s);
            if (Math.Abs(denominator) < Tolerance)
            {
                return false;
            }

            Vector q = edge.FirstPoint - line.FirstPoint;
            double t = Vector.CrossProduct(q, s) / denominator;
            double u = Vector.CrossProduct(q, r) / denominator;
            if (u < -Tolerance || u > 1 + Tolerance || (lineIsBounded && (t < -Tolerance || t > 1 + Tolerance)))
            {
                return false;
            }

            point = line.FirstPoint + r * t;
            return true;
        }

        private Point Pick(List<Point> points, Point referencePoint, bool isFarthest)
        {
            if (!points.Any())
            {
                return EmptyPoint;
            }

            return isFarthest
                ? points.OrderByDescending(point => (point - referencePoint).LengthSquared).First()
                : points.OrderBy(point => (point - referencePoint).LengthSquared).First();
        }

        #endregion
    }
}
