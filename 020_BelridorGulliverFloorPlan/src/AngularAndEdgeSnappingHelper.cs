/*
 * Finds area shapes near a shape that is being drawn or moved, picks the closest roughly
 * horizontal and roughly vertical edges among them, and draws dashed guide lines for those edges
 * across the whole canvas. Callers first get candidate areas from
 * InitialiseHorizontalIntersectShapes or InitialiseVerticalIntersectShapes, which search a band
 * around the shape's snapping bounds. They then pass those areas and a reference point to
 * ShowSnappingLines. That call sorts every area edge by its distance to the point and chooses one
 * edge per direction. It places each guide line either on the edge itself or one
 * DistanceBetweenAreas gap beside it, on a side where no container shape is found. The returned
 * dictionary, keyed by orientation, holds the guide lines added to the canvas, and ClearSnapping
 * or RemoveSnappingWithKey must be called to delete them again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DomainObjects = Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Shapes = Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Singleton = Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.FloorPlan.SnappingUtility>;
using Belridor.Gulliver.CoreInfrastructure;


namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// Holds no state except one static tolerance, computed once from DistanceBetweenAreas when the
    /// type is initialised. The tolerance is 2 when the gap is larger than 2, otherwise the gap
    /// minus 0.5, so a gap of 1.5 gives 1.0. It decides which edges count as horizontal or
    /// vertical, and it widens the edge spans tested in the single-direction guide line methods.
    /// Configuration values other than this tolerance are read from the configuration singleton on
    /// each use.
    /// </summary>
    internal static class AngularAndEdgeSnappingHelper
    {
        /// <summary>
        /// The delta value. Difference between actual of edge and considering that edge are horizontal or vertical
        /// </summary>
        static readonly double horizontalVerticalLineDelta = (2 < Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas) ? 2 : (Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas - 0.5);

        /// <summary>
        /// Method to create initial intersect shapes
        /// </summary>
        /// <param name="targetShape"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        internal static IEnumerable<AreaShape> InitialiseHorizontalIntersectShapes(IDrawableShape targetShape, DrawingCanvas canvas)
        {
            // Uses the snapping bounds of the shape, so the search band is built around those
            // bounds and not around the drawn outline.
            DomainObjects.RectangleData shapeBounds = targetShape.GetBounds(ShapeBoundsTypes.Snapping);
            // Starts with an empty list, so a caller always gets a non-null sequence, even when
            // the bounds are degenerate.
            IEnumerable<AreaShape> areaShapesHorizontalList = new List<AreaShape>();

            // A shape with zero or negative width or height has no band to search, so no
            // neighbouring areas are returned for it.
            if ((shapeBounds.Bottom - shapeBounds.Top > 0) && (shapeBounds.Right - shapeBounds.Left > 0))
            {
                Rect shapeRect = Singleton.Instance.GetShapeRect(shapeBounds);
                // The band stretches sideways by the lookup offset and only slightly up and down,
                // so it catches areas that lie to the left or right of the shape.
                Geometry LookupGeometry = GetHorizontalProximityGeometry(shapeBounds, canvas);
                // Keeps only the shapes whose feature flags contain EdgeSnapping and casts them to
                // AreaShape; ToList fixes the result so that later enumeration does not query the
                // canvas again.
                areaShapesHorizontalList = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(
                                                        canvas,
                                                        LookupGeometry,
                                                        SupportedFeatureType.EdgeSnapping,
                                                        GeometryIntersectionType.Intersect)
                                                        .Where(cs => (((IDrawableShape)cs).SupportedFeatureType & SupportedFeatureType.EdgeSnapping) == SupportedFeatureType.EdgeSnapping)
                                                        .Select(cs => (AreaShape)cs).ToList();

            }
            return areaShapesHorizontalList;
        }

        /// <summary>
        /// Wraps the band rectangle in a geometry, because the drawing utility's shape query takes
        /// a Geometry.
        /// </summary>
        private static Geometry GetHorizontalProximityGeometry(DomainObjects.RectangleData rectangleBound, DrawingCanvas canvas)
        {
            return new RectangleGeometry(GetHorizontalProximityRect(rectangleBound, canvas));
        }

        /// <summary>
        /// Builds a band around the bounds that reaches SnappingLookupHorizontalOffsetForArea to
        /// the left and right and SnappingHorizontalLineOffset up and down, clipped to the canvas.
        /// Example: bounds Left 300, Top 100, Right 400, Bottom 150, lookup offset 200, line offset
        /// 10, canvas 1000 by 800. This gives left 100, top 90, right 600, bottom 160, so the
        /// result is Rect(100, 90, 500, 70).
        /// </summary>
        private static Rect GetHorizontalProximityRect(DomainObjects.RectangleData rectangleBound, DrawingCanvas canvas)
        {
            //Get left of proximity
            double diffBetweenAreaBoundsAndCanvas = rectangleBound.Left;
            double SnappingLookupOffset = Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.SnappingLookupHorizontalOffsetForArea;
            // The left side moves out by the lookup offset only when that offset is positive and
            // smaller than the distance from the canvas edge; otherwise the band starts at x = 0.
            // With Left 150 and offset 200 the band starts at 0.
            double horOffset = (SnappingLookupOffset > 0 && diffBetweenAreaBoundsAndCanvas > 0 && SnappingLookupOffset < diffBetweenAreaBoundsAndCanvas) ? rectangleBound.Left - SnappingLookupOffset : 0;

            //Get top of Proximity.
            double proximityTop = (rectangleBound.Top - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingHorizontalLineOffset) < 0 ? 0 : rectangleBound.Top - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingHorizontalLineOffset;

            //Get Right of Proximity
            diffBetweenAreaBoundsAndCanvas = canvas.ActualWidth - rectangleBound.Right;
            // The right side moves out only when the offset still fits inside the canvas width;
            // otherwise the band runs to ActualWidth, which also happens when the offset is zero
            // or negative.
            double proximityRight = (SnappingLookupOffset > 0 && SnappingLookupOffset < diffBetweenAreaBoundsAndCanvas) ? rectangleBound.Right + SnappingLookupOffset : canvas.ActualWidth;

            // A shape lying wholly left of the canvas gets a right side of 0, so the band
            // collapses toward the canvas origin instead of reaching across the canvas.
            if (rectangleBound.Right < 0)
            {
                proximityRight = 0;
            }

            // Get Bottom of Proximity
            double proximityBottom = (rectangleBound.Bottom + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingHorizontalLineOffset) > canvas.ActualHeight ? canvas.ActualHeight : rectangleBound.Bottom + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingHorizontalLineOffset;
            // Math.Abs keeps the width and height non-negative even when clamping leaves the right
            // side left of the left side or the bottom above the top, because Rect rejects
            // negative sizes.
            return new Rect(horOffset, proximityTop, Math.Abs(proximityRight - horOffset), Math.Abs(proximityBottom - proximityTop));
        }

        /// <summary>
        /// Method to create initial intersect shapes
        /// </summary>
        /// <param name="targetShape"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        internal static IEnumerable<AreaShape> InitialiseVerticalIntersectShapes(IDrawableShape targetShape, DrawingCanvas canvas)
        {
            // Same flow as the horizontal search, but it uses the vertical band, which finds areas
            // that lie above or below the shape.
            DomainObjects.RectangleData shapeBounds = targetShape.GetBounds(ShapeBoundsTypes.Snapping);
            IEnumerable<AreaShape> areaShapesVerticalList = new List<AreaShape>();

            // Degenerate bounds return the empty list created above, and no canvas query is made.
            if ((shapeBounds.Bottom - shapeBounds.Top > 0) && (shapeBounds.Right - shapeBounds.Left > 0))
            {
                Rect shapeRect = Singleton.Instance.GetShapeRect(shapeBounds);
                Geometry LookupGeometry = GetVerticalProximityGeometry(shapeBounds, canvas);
                // Only shapes with the EdgeSnapping flag are kept and cast to AreaShape, so the
                // edge code can read their polygon points.
                areaShapesVerticalList = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(
                                                        canvas,
                                                        LookupGeometry,
                                                        SupportedFeatureType.EdgeSnapping,
                                                        GeometryIntersectionType.Intersect)
                                                        .Where(cs => (((IDrawableShape)cs).SupportedFeatureType & SupportedFeatureType.EdgeSnapping) == SupportedFeatureType.EdgeSnapping)
                                                        .Select(cs => (AreaShape)cs).ToList();

            }
            return areaShapesVerticalList;
        }

        /// <summary>
        /// Turns the vertical band rectangle into a geometry for the shape query.
        /// </summary>
        private static Geometry GetVerticalProximityGeometry(DomainObjects.RectangleData rectangleBound, DrawingCanvas canvas)
        {
            return new RectangleGeometry(GetVerticalProximityRect(rectangleBound, canvas));
        }

        /// <summary>
        /// Mirror of the horizontal band: it reaches SnappingLookupVerticalOffsetForArea up and
        /// down and SnappingVerticalLineOffset left and right. Example: bounds Left 300, Top 100,
        /// Right 400, Bottom 150, lookup offset 200, line offset 10, canvas 1000 by 800. Top 100 is
        /// not larger than 200, so the top becomes 0, and the result is Rect(290, 0, 120, 350).
        /// </summary>
        private static Rect GetVerticalProximityRect(DomainObjects.RectangleData rectangleBound, DrawingCanvas canvas)
        {
            //Get left of Proximity
            double diffBetweenAreaBoundsAndCanvas = rectangleBound.Top;
            double SnappingLookupOffset = Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.SnappingLookupVerticalOffsetForArea;
            // The left side of the band is the shape's left minus the vertical line offset,
            // clamped at x = 0.
            double verOffset = (rectangleBound.Left - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingVerticalLineOffset) < 0 ? 0 : rectangleBound.Left - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingVerticalLineOffset;

            //Get top of proximity
            double proximityTop = (SnappingLookupOffset > 0 && diffBetweenAreaBoundsAndCanvas > 0 && SnappingLookupOffset < diffBetweenAreaBoundsAndCanvas) ? rectangleBound.Top - SnappingLookupOffset : 0;

            // Get Bottom of Proximity
            diffBetweenAreaBoundsAndCanvas = canvas.ActualHeight - rectangleBound.Bottom;
            // The band reaches down by the lookup offset only if that stays inside ActualHeight;
            // otherwise it runs to the canvas bottom.
            double proximityBottom = (SnappingLookupOffset > 0 && SnappingLookupOffset < diffBetweenAreaBoundsAndCanvas) ? rectangleBound.Bottom + SnappingLookupOffset : canvas.ActualHeight;


            // Get Right of Proximity
            double proximityRight = (rectangleBound.Right + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingVerticalLineOffset) > canvas.ActualWidth ? canvas.ActualWidth : rectangleBound.Right + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingVerticalLineOffset;
            // A shape wholly above the canvas gets a bottom of 0, which together with Math.Abs
            // keeps the rectangle valid.
            if (rectangleBound.Bottom < 0)
            {
                proximityBottom = 0;
            }

            return new Rect(verOffset, proximityTop, Math.Abs(proximityRight - verOffset), Math.Abs(proximityBottom - proximityTop));
        }

        /// <summary>
        /// To ShowSnappingLines
        /// </summary>
        /// <param name="targetShape"></param>
        /// <param name="canvas"></param>
        internal static Dictionary<SnappingLineOrientation, Tuple<Shapes.Line, Shapes.Line, bool>> ShowSnappingLines(IDrawableShape targetShape, DrawingCanvas canvas, IEnumerable<AreaShape> areaShapes, Point calculatedPoint, IDrawableShape shapeToBeRemoved)
        {
            // A new dictionary is made on each call, so it holds at most one Horizontal entry and
            // one Vertical entry. Each value holds the source area edge, the guide line added to
            // the canvas, and whether the edge was picked from the edges lying over the point.
            Dictionary<SnappingLineOrientation, Tuple<Shapes.Line, Shapes.Line, bool>> snappingLines = new Dictionary<SnappingLineOrientation, Tuple<Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line, Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line, bool>>();
            // Fills the dictionary in place; if no edge qualifies, it comes back empty and nothing
            // is drawn.
            DrawSnappingLinesForArea(targetShape, canvas, areaShapes, calculatedPoint, shapeToBeRemoved, snappingLines);
            return snappingLines;
        }

        /// <summary>
        /// Get the offset distance of snapping line
        /// </summary>
        /// <param name="isEdgeConsidered">bool for edge</param>
        /// <returns></returns>
        internal static double GetSnappingLineOffsetDistance(bool isEdgeConsidered)
        {
            // When the edge was picked from the edges lying over the point, the limit grows by one
            // gap. With a line offset of 10 and a gap of 5, the result is 15 with the flag set and
            // 10 without it. ValidateHorizontalLine and ValidateVerticalLine use this value as
            // their limit.
            if (isEdgeConsidered)
            {
                return Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.AreaSnappingLineOffset + Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas;
            }
            else
            {
                return Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.AreaSnappingLineOffset;
            }
        }

        /// <summary>
        /// Get the snipping line offset distance.
        /// </summary>
        /// <param name="isEdgeConsidered">bool for edge</param>
        /// <returns></returns>
        internal static double GetSnippingLineOffsetDistance(this bool isEdgeConsidered)
        {
            // Same pattern as GetSnappingLineOffsetDistance, but based on AreaSnippingOffset: the
            // area gap is added only when the flag is set.
            if (isEdgeConsidered)
            {
                return Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.AreaSnippingOffset + Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas;
            }
            else
            {
                return Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.AreaSnippingOffset;
            }

        }
     
        /// <summary>
        /// Get Horizontal and Vertical Snappable Lines
        /// </summary>
        private static void GetHorizontalAndVerticalSnappableLines(IEnumerable<AreaShape> areaShapes,Point calculatedPoint,out List<Tuple<Shapes.Line, IDrawableShape, double>> horizontalSnappableLines,out List<Tuple<Shapes.Line, IDrawableShape, double>> verticalSnappableLines )
        {
            // Both lists are always created, so the caller can read Count on them without a null
            // check.
            horizontalSnappableLines = new List<Tuple<Shapes.Line, IDrawableShape, double>>();
            verticalSnappableLines = new List<Tuple<Shapes.Line, IDrawableShape, double>>();

            foreach (var areaShape in areaShapes)
            {
                // Every area contributes one edge per polygon point, including the edge that
                // closes the polygon.
                List<Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line> edgesOfCurrentArea = CreateEdgesForArea(areaShape);

                foreach (Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line edgeOfCurrentArea in edgesOfCurrentArea)
                {
                    // It will decide horizontal or vertical line based on their x or y axis.
                    if (IsHorizontalLine(edgeOfCurrentArea))
                    {
                        // Horizontal edges are tested first, so a very short edge that passes both
                        // tests is put only in the horizontal list. Edges that pass neither test
                        // are dropped.
                        horizontalSnappableLines.Add(new Tuple<Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line, IDrawableShape, double>(edgeOfCurrentArea, areaShape, GetDistanceOfHorizontalLine(edgeOfCurrentArea, calculatedPoint)));
                    }
                    else if (IsVerticalLine(edgeOfCurrentArea))
                    {
                        // Each entry keeps the edge, its owning area and its distance to the
                        // point; the lists are left unsorted here and are sorted by the caller.
                        verticalSnappableLines.Add(new Tuple<Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line, IDrawableShape, double>(edgeOfCurrentArea, areaShape, GetDistanceOfVerticalLine(edgeOfCurrentArea, calculatedPoint)));
                    }
                }
            }

        }

        /// <summary>
        /// Both Y values are cast to int, which truncates them toward zero, before they are
        /// compared with the tolerance. Example with tolerance 2: Y values 10.9 and 11.2 become 10
        /// and 11, their difference is 1, so the edge is horizontal. Y values 10.0 and 12.0 differ
        /// by 2, which is not less than 2, so that edge is not horizontal.
        /// </summary>
        private static bool IsHorizontalLine(Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line line)
        {
            return Math.Abs((int)line.Start.Y - (int)line.End.Y) < horizontalVerticalLineDelta;
        }

        /// <summary>
        /// Same truncating test as IsHorizontalLine, applied to the X values of the edge.
        /// </summary>
        private static bool IsVerticalLine(Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line line)
        {
            return Math.Abs((int)line.Start.X - (int)line.End.X) < horizontalVerticalLineDelta;
        }

        private static double GetDistanceOfVerticalLine(Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line edgeOfCurrentArea,  Point calculatedPoint)
        {
            // Only the start X is used, because an edge that passed IsVerticalLine is treated as
            // having a single X value.
            return Math.Abs(calculatedPoint.X - edgeOfCurrentArea.Start.X);
        }

        private static double GetDistanceOfHorizontalLine(Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line edgeOfCurrentArea,  Point calculatedPoint)
        {
            // The vertical gap to the point is measured from the start Y only, because an edge
            // that passed IsHorizontalLine is treated as flat.
            return Math.Abs(calculatedPoint.Y - edgeOfCurrentArea.Start.Y);
        }

        /// <summary>
        /// Creating lines for all edges of the current area.
        /// </summary>
        /// <param name="drawShape"></param>
        /// <returns></returns>
        private static List<Shapes.Line> CreateEdgesForArea(AreaShape drawShape)
        {
            // Getting all edges(points) of the current shape.
            DomainObjects.PointData pointData = drawShape.GetPointData();
            // Areas with fewer than two points yield no edges, so they are ignored by every later
            // step.
            List<Shapes.Line> edges = new List<Shapes.Line>();

            // Creating edges for current area
            if (pointData.Points.Count > 1)
            {
                for (int i = 0; i < pointData.Points.Count; i++)
                {
                    Point edgeStartPoint = pointData.Points[i];
                    // The index wraps from the last point to the first, which closes the polygon.
                    // Four corners P0 to P3 give four edges, the last being P3 to P0. Two points
                    // give two edges, A to B and B to A.
                    Point edgeEndPoint = pointData.Points[(i + 1 == pointData.Points.Count) ? 0 : i + 1];

                    Shapes.Line edgeOfCurrentArea = new Shapes.Line(edgeStartPoint, edgeEndPoint);
                    edges.Add(edgeOfCurrentArea);
                }
            }

            return edges;
        }

        /// <summary>
        /// Selects the point of Horizontally Snapping Edge.
        /// </summary>
        private static Tuple<Shapes.Line, bool> GetHorizontallySnappingEgde(Point calculatedPoint, List<Tuple<Shapes.Line, IDrawableShape, double>> horizontalSnappableLines)
        {
            // The distance stays 0 unless an edge lying over the point is found, and it is
            // compared only in that case.
            double distance = 0;
            // The list must already be sorted by ascending distance, so its first entry is the
            // nearest horizontal edge overall. An empty list returns null.
            if (horizontalSnappableLines.Count > 0)
            {
                bool isEdgeConsidered = false;
                Shapes.Line selectedEdge = horizontalSnappableLines.First().Item1;

                List<Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line> edgesToConsider = new List<Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line>();
                foreach (Tuple<Shapes.Line, IDrawableShape, double> item in horizontalSnappableLines)
                {
                    // The X span of the edge is computed with the ends in either order, because
                    // the polygon may run in either direction.
                    double edgeMinimum = (item.Item1.Start.X < item.Item1.End.X) ? item.Item1.Start.X : item.Item1.End.X;
                    double edgeMaximum = (item.Item1.Start.X > item.Item1.End.X) ? item.Item1.Start.X : item.Item1.End.X;

                    //Horizontaly Snapping the Lines
                    if (calculatedPoint.X <= edgeMaximum && calculatedPoint.X >= edgeMinimum)
                    {
                        if (item.Item3 <= (Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.AreaSnappingLineOffset + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas))
                        {
                            edgesToConsider.Add(item.Item1);
                        }
                    }
                }

                // With no candidates, the nearest edge overall is used, and the flag stays false,
                // so validation uses the smaller limit.
                if (edgesToConsider.Count == 0)
                {
                    selectedEdge = horizontalSnappableLines.First().Item1;
                }
                else
                {
                    isEdgeConsidered = true;
                    // The distance of the first candidate is looked up by matching the line in the
                    // sorted list with ==, and then the loop below keeps the candidate with the
                    // smallest distance.
                    distance = horizontalSnappableLines.Where(x => x.Item1 == edgesToConsider[0]).First().Item3;

                    foreach (var lines in edgesToConsider)
                    {
                        // The >= test means that, among candidates with equal distance, the one
                        // that comes later in the list is kept.
                        if (distance >= horizontalSnappableLines.Where(x => x.Item1 == lines).First().Item3)
                        {
                            selectedEdge = lines;
                            distance = horizontalSnappableLines.Where(x => x.Item1 == lines).First().Item3;
                        }
                    }
                }

                // Compares the chosen candidate with the nearest edge overall. When the point is
                // above that edge, the candidate is replaced only if the nearest edge is farther.
                // Otherwise the candidate is replaced when the nearest edge is strictly closer,
                // and the flag is then cleared. Example, limit 15: edge A at y 100 spans x 0 to
                // 100, edge B at y 110 spans x 100 to 200, and the point is (150, 102). Only B
                // covers x 150 (distance 8), but A is 2 away, so A is chosen and the flag is
                // false.
                if (isEdgeConsidered)
                {
                    if (calculatedPoint.Y < horizontalSnappableLines[0].Item1.Start.Y)
                    {
                        if (horizontalSnappableLines[0].Item3 > distance)
                        {
                            distance = horizontalSnappableLines[0].Item3;
                            selectedEdge = horizontalSnappableLines[0].Item1;
                            isEdgeConsidered = false;
                        }                       
                    }
                    else if (horizontalSnappableLines[0].Item3 < distance)
                    {
                        distance = horizontalSnappableLines[0].Item3;
                        selectedEdge = horizontalSnappableLines[0].Item1;
                        isEdgeConsidered = false;
                    }                    
                }

                // Item2 tells the caller which limit to validate with and is later stored in the
                // snapping dictionary.
                return new Tuple<Shapes.Line, bool>(selectedEdge, isEdgeConsidered);
            }
            return null;
        }

        /// <summary>
        /// Selects the point of Vertically Snapping Edge.
        /// </summary>
        private static Tuple<Shapes.Line, bool> GetVerticallySnappingEgde(Point calculatedPoint, List<Tuple<Shapes.Line, IDrawableShape, double>> verticalSnappableLines)
        {
            // Mirror of the horizontal selection, using Y spans and X distances.
            double distance = 0;
            // Relies on the list being sorted by ascending distance; an empty list returns null.
            if (verticalSnappableLines.Count > 0)
            {
                bool isEdgeConsidered = false;
                Shapes.Line selectedEdge = verticalSnappableLines.First().Item1;

                List<Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line> edgesToConsider = new List<Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line>();
                foreach (Tuple<Shapes.Line, IDrawableShape, double> item in verticalSnappableLines)
                {
                    double edgeMinimum = (item.Item1.Start.Y < item.Item1.End.Y) ? item.Item1.Start.Y : item.Item1.End.Y;
                    double edgeMaximum = (item.Item1.Start.Y > item.Item1.End.Y) ? item.Item1.Start.Y : item.Item1.End.Y;

                    //Vertically Snapping the Lines
                    if (calculatedPoint.Y <= edgeMaximum && calculatedPoint.Y >= edgeMinimum)
                    {
                        if (item.Item3 <= (Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaSnapping.AreaSnappingLineOffset + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas))
                        {
                            edgesToConsider.Add(item.Item1);
                        }
                    }
                }

                // With no candidates, the nearest vertical edge is used and the flag stays false.
                if (edgesToConsider.Count == 0)
                {
                    selectedEdge = verticalSnappableLines.First().Item1;
                }
                else
                {
                    isEdgeConsidered = true;
                    distance = verticalSnappableLines.Where(x => x.Item1 == edgesToConsider[0]).First().Item3;

                    foreach (var lines in edgesToConsider)
                    {
                        // Keeps the candidate with the smallest distance; when distances are
                        // equal, the one later in the list wins.
                        if (distance >= verticalSnappableLines.Where(x => x.Item1 == lines).First().Item3)
                        {
                            selectedEdge = lines;
                            distance = verticalSnappableLines.Where(x => x.Item1 == lines).First().Item3;
                        }
                    }
                }

                // When the point is left of the nearest edge, the candidate is replaced only if
                // that edge is farther. Otherwise the nearest edge replaces the candidate when it
                // is strictly closer, and the flag is cleared.
                if (isEdgeConsidered)
                {
                    if (calculatedPoint.X < verticalSnappableLines[0].Item1.Start.X)
                    {
                        if (verticalSnappableLines[0].Item3 > distance)
                        {
                            distance = verticalSnappableLines[0].Item3;
                            selectedEdge = verticalSnappableLines[0].Item1;
                            isEdgeConsidered = false;
                        }                        
                    }
                    else if (verticalSnappableLines[0].Item3 < distance)
                    {
                        distance = verticalSnappableLines[0].Item3;
                        selectedEdge = verticalSnappableLines[0].Item1;
                        isEdgeConsidered = false;
                    }
                }

                return new Tuple<Shapes.Line, bool>(selectedEdge, isEdgeConsidered);
            }
            return null;
        }

        /// <summary>
        /// Validate vertical line
        /// </summary>
        /// <param name="minVerticalDistance"></param>
        /// <param name="isEdgeConsidered"></param>
        /// <returns></returns>
        private static bool ValidateVerticalLine(double minVerticalDistance, bool isEdgeConsidered)
        {
            // The edge is valid when its distance does not exceed the limit. Example with offset
            // 10 and gap 5: a distance of 12 passes with the flag set (15 ≥ 12) and fails without
            // it (10 < 12).
            return (GetSnappingLineOffsetDistance(isEdgeConsidered) >= minVerticalDistance);
        }

        /// <summary>
        /// Validate horizontal line
        /// </summary>
        /// <param name="minHorizontalDistance"></param>
        /// <param name="isEdgeConsidered"></param>
        /// <returns></returns>
        private static bool ValidateHorizontalLine(double minHorizontalDistance, bool isEdgeConsidered)
        {
            // Uses the same limit as the vertical check, so both directions pass or fail under the
            // same rule.
            return GetSnappingLineOffsetDistance(isEdgeConsidered) >= minHorizontalDistance;
        }

        /// <summary>
        /// For calculating simmilar to magnitude.
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <returns></returns>
        private static double GetDistance(Point point1, Point point2)
        {
            // Euclidean distance; for example, (0, 0) and (3, 4) give 5.
            return Math.Sqrt(Math.Pow(point1.X - point2.X, 2) + Math.Pow(point1.Y - point2.Y, 2));
        }

        /// <summary>
        /// Get the coordinate for snapping.
        /// </summary>
        /// <param name="snappingX"></param>
        /// <param name="snappingY"></param>
        /// <param name="points"></param>
        /// <param name="canvas"></param>
        /// <param name="edgeToHorizontallySnap"></param>
        /// <param name="edgeToVerticallySnap"></param>
        /// <param name="calculatedPoint"></param>
        private static void GetSnappingXandY(ref double snappingX, ref double snappingY, List<Point> points, DrawingCanvas canvas, Shapes.Line edgeToHorizontallySnap, Shapes.Line edgeToVerticallySnap, Point calculatedPoint)
        {
            // The point where the lines through the two chosen edges cross: the X of the vertical
            // edge and the Y of the horizontal edge.
            Point intersectionPoint = new Point(edgeToVerticallySnap.Start.X, edgeToHorizontallySnap.Start.Y);

            // Starts at the largest double, so the first candidate that is far enough from the
            // crossing point is always accepted.
            double dist = double.MaxValue;

            foreach (var point in points)
            {
                // Picks the candidate nearest the reference point, but only among candidates at
                // least one area gap away from the crossing point. If none qualifies, snappingX
                // and snappingY keep the values they came in with.
                if (GetDistance(point, calculatedPoint) < dist && GetDistance(intersectionPoint, point) >= Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas)
                {
                    {
                        dist = GetDistance(point, calculatedPoint);

                        snappingX = point.X;
                        snappingY = point.Y;
                    }
                }
            }
        }

        /// <summary>
        /// To Draw Line.
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="canvas"></param>
        /// <returns></returns>
        private static Shapes.Line AddSnappingGuideLine(Point startPoint, Point endPoint, DrawingCanvas canvas)
        {
            // Line width, dash, colour and dash offset all come from the shared snapping style, so
            // every guide line looks the same.
            DomainObjects.IShapeData snappingLineStyle = DrawingStyleFactory.GetSnappingLineStyle();
            Line guideLine = new Belridor.Gulliver.FloorPlan.Drawing.Shapes.Line(startPoint, endPoint)
            {
                LineWidth = snappingLineStyle.LineWidth,
                DashWidth = snappingLineStyle.DashWidth,
                BorderColor = snappingLineStyle.BorderColor,
                DashOffset = snappingLineStyle.DashOffset,
                LayerType = DomainObjects.FloorPlan.LayerType.Snapping,
                SupportedFeatureType = SupportedFeatureType.None
            };

            /* Mouse events can not be given for for snapping lines.
                so using the below method to prevent it */
            canvas.AddShape(guideLine, null);
            // Redraws the line after it is added to the canvas, so that it appears right away.
            guideLine.RefreshDrawing();
            // The returned line is stored in the snapping dictionary, and RemoveShape later
            // deletes it through that entry.
            return guideLine;
        }

        /// <summary>
        /// Snapping to the Edge.
        /// </summary>
        private static void DrawSnappingLinesForArea(IDrawableShape targetShape, DrawingCanvas canvas, IEnumerable<AreaShape> areaShapes, Point calculatedPoint, IDrawableShape shapeToBeRemoved, Dictionary<SnappingLineOrientation, Tuple<Shapes.Line, Shapes.Line, bool>> snappingLines)
        {
            // Both lists are assigned by the out call, so the null values here are never read.
            List<Tuple<Shapes.Line, IDrawableShape, double>> horizontalSnappableLines = null;
            List<Tuple<Shapes.Line, IDrawableShape, double>> verticalSnappableLines = null;

            GetHorizontalAndVerticalSnappableLines(areaShapes, calculatedPoint, out horizontalSnappableLines, out verticalSnappableLines);
            // The optional shape is left out of the container checks, so the shape being moved
            // does not block its own guide lines.
            List<IDrawableShape> shapesToExclude = new List<IDrawableShape>();
            if (shapeToBeRemoved != null)
            {
                shapesToExclude.Add(shapeToBeRemoved);
            }
            // Sorting by distance is required, because the edge selection methods and the
            // comparison with entry 0 assume that the nearest edge comes first.
            if (horizontalSnappableLines.Count > 0 || verticalSnappableLines.Count > 0)
            {
                // Sorting the list based on distance
                horizontalSnappableLines.Sort((edge1, edge2) => edge1.Item3.CompareTo(edge2.Item3));

                // Sorting the list based on distance
                verticalSnappableLines.Sort((edge1, edge2) => edge1.Item3.CompareTo(edge2.Item3));

                Tuple<Shapes.Line, bool> tupleEdgeToHorizontallySnap = GetHorizontallySnappingEgde(calculatedPoint, horizontalSnappableLines);
                Shapes.Line edgeToHorizontallySnap = (tupleEdgeToHorizontallySnap != null) ? tupleEdgeToHorizontallySnap.Item1 : null;
                // The chosen edge's distance is looked up again in the sorted list. When there is
                // no edge, double.MaxValue is used, although validation is skipped in that case
                // anyway.
                double horizontalEdgeDistance = (edgeToHorizontallySnap != null) ? horizontalSnappableLines.Where(x => x.Item1 == edgeToHorizontallySnap).First().Item3 : double.MaxValue;

                Tuple<Shapes.Line, bool> tupleEdgeToVerticallySnap = GetVerticallySnappingEgde(calculatedPoint, verticalSnappableLines);
                Shapes.Line edgeToVerticallySnap = (tupleEdgeToVerticallySnap != null) ? tupleEdgeToVerticallySnap.Item1 : null;
                double verticalEdgeDistance = (edgeToVerticallySnap != null) ? verticalSnappableLines.Where(x => x.Item1 == edgeToVerticallySnap).First().Item3 : double.MaxValue;

                // Validation uses the chosen edge's flag, so an edge lying over the point may be
                // one area gap farther away and still pass.
                bool validEdgeToHorizontallySnap = edgeToHorizontallySnap !=null? ValidateHorizontalLine(horizontalEdgeDistance, tupleEdgeToHorizontallySnap.Item2):false;
                bool validEdgeToVerticallySnap = edgeToVerticallySnap != null ? ValidateVerticalLine(verticalEdgeDistance, tupleEdgeToVerticallySnap.Item2) : false;

                // When both directions pass, the combined method places the lines so that they
                // agree near the corner. Otherwise only the direction that passed gets a line, and
                // if neither passes the dictionary stays empty.
                if (validEdgeToHorizontallySnap && validEdgeToVerticallySnap) { ShowHorizontallyAndVerticallySnappingLines(canvas, calculatedPoint, snappingLines, shapesToExclude, edgeToHorizontallySnap, edgeToVerticallySnap, tupleEdgeToVerticallySnap, tupleEdgeToHorizontallySnap); }
                else if (validEdgeToHorizontallySnap) { ShowHorizonallySnappingLines(canvas, calculatedPoint, snappingLines, shapesToExclude, edgeToHorizontallySnap, tupleEdgeToHorizontallySnap); }
                else if (validEdgeToVerticallySnap) { ShowVerticallySnappingLines(canvas, calculatedPoint, snappingLines, shapesToExclude, edgeToVerticallySnap, tupleEdgeToVerticallySnap); }
            }
        }

        private static void ShowVerticallySnappingLines(DrawingCanvas canvas, Point calculatedPoint, Dictionary<SnappingLineOrientation, Tuple<Shapes.Line, Shapes.Line, bool>> snappingLines, List<IDrawableShape> shapesToExclude, Shapes.Line edgeToVerticallySnap, Tuple<Shapes.Line, bool> verticalEdgeSnapped)
        {
            // The Y span of the edge is widened below by the tolerance. Example: a span of 100 to
            // 300 with tolerance 2 accepts point Y values from 98 to 302.
            double edgeMinimum = (edgeToVerticallySnap.Start.Y < edgeToVerticallySnap.End.Y) ? edgeToVerticallySnap.Start.Y : edgeToVerticallySnap.End.Y;
            double edgeMaximum = (edgeToVerticallySnap.Start.Y > edgeToVerticallySnap.End.Y) ? edgeToVerticallySnap.Start.Y : edgeToVerticallySnap.End.Y;
            if (calculatedPoint.Y <= (edgeMaximum + horizontalVerticalLineDelta) && calculatedPoint.Y >= (edgeMinimum - horizontalVerticalLineDelta))
            {
                // Looks for a container one gap to the left of the edge, at the point's height. If
                // none is found there, the guide line goes on that side.
                if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(edgeToVerticallySnap.Start.X - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas, calculatedPoint.Y), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    Point startPoint = new Point(edgeToVerticallySnap.Start.X - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas, 0);
                    Point endPoint = new Point(edgeToVerticallySnap.Start.X - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas, canvas.ActualHeight);
                    snappingLines.Add(SnappingLineOrientation.Vertical, new Tuple<Shapes.Line, Shapes.Line, bool>(edgeToVerticallySnap, AddSnappingGuideLine(startPoint, endPoint, canvas), verticalEdgeSnapped.Item2));
                }
                else if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(edgeToVerticallySnap.Start.X + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas, calculatedPoint.Y), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    Point startPoint = new Point(edgeToVerticallySnap.Start.X + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas, 0);
                    Point endPoint = new Point(edgeToVerticallySnap.Start.X + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas, canvas.ActualHeight);
                    snappingLines.Add(SnappingLineOrientation.Vertical, new Tuple<Shapes.Line, Shapes.Line, bool>(edgeToVerticallySnap, AddSnappingGuideLine(startPoint, endPoint, canvas), verticalEdgeSnapped.Item2));
                }
            }
            else
            {
                // When the point is beyond the ends of the edge, the guide line lies on the edge's
                // own X, without the gap offset.
                Point startPoint = new Point(edgeToVerticallySnap.Start.X, 0);
                Point endPoint = new Point(edgeToVerticallySnap.Start.X, canvas.ActualHeight);
                snappingLines.Add(SnappingLineOrientation.Vertical, new Tuple<Shapes.Line, Shapes.Line, bool>(edgeToVerticallySnap, AddSnappingGuideLine(startPoint, endPoint, canvas), verticalEdgeSnapped.Item2));
            }
        }

        private static void ShowHorizonallySnappingLines(DrawingCanvas canvas, Point calculatedPoint, Dictionary<SnappingLineOrientation, Tuple<Shapes.Line, Shapes.Line, bool>> snappingLines, List<IDrawableShape> shapesToExclude, Shapes.Line edgeToHorizontallySnap, Tuple<Shapes.Line, bool> horizontalEdgeSnapped)
        {
            // The X span of the horizontal edge, widened by the tolerance at both ends, decides
            // whether the line is offset by the gap or placed on the edge.
            double edgeMinimum = (edgeToHorizontallySnap.Start.X < edgeToHorizontallySnap.End.X) ? edgeToHorizontallySnap.Start.X : edgeToHorizontallySnap.End.X;
            double edgeMaximum = (edgeToHorizontallySnap.Start.X > edgeToHorizontallySnap.End.X) ? edgeToHorizontallySnap.Start.X : edgeToHorizontallySnap.End.X;
            if (calculatedPoint.X <= (edgeMaximum + horizontalVerticalLineDelta) && calculatedPoint.X >= (edgeMinimum - horizontalVerticalLineDelta))
            {
                // The side above the edge (smaller Y) is tried first; if no container is found
                // there, the line is placed one gap above the edge.
                if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(calculatedPoint.X, edgeToHorizontallySnap.Start.Y - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    Point startPoint = new Point(0, edgeToHorizontallySnap.Start.Y - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas);
                    Point endPoint = new Point(canvas.ActualWidth, edgeToHorizontallySnap.Start.Y - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas);
                    snappingLines.Add(SnappingLineOrientation.Horizontal, new Tuple<Shapes.Line, Shapes.Line, bool>(edgeToHorizontallySnap, AddSnappingGuideLine(startPoint, endPoint, canvas), horizontalEdgeSnapped.Item2));
                }
                else if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(calculatedPoint.X, edgeToHorizontallySnap.Start.Y + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    Point startPoint = new Point(0, edgeToHorizontallySnap.Start.Y + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas);
                    Point endPoint = new Point(canvas.ActualWidth, edgeToHorizontallySnap.Start.Y + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas);
                    snappingLines.Add(SnappingLineOrientation.Horizontal, new Tuple<Shapes.Line, Shapes.Line, bool>(edgeToHorizontallySnap, AddSnappingGuideLine(startPoint, endPoint, canvas), horizontalEdgeSnapped.Item2));
                }
            }
            else
            {
                // When the point's X is outside the widened span, the line runs along the edge's
                // own Y.
                Point startPoint = new Point(0, edgeToHorizontallySnap.Start.Y);
                Point endPoint = new Point(canvas.ActualWidth, edgeToHorizontallySnap.Start.Y);
                snappingLines.Add(SnappingLineOrientation.Horizontal, new Tuple<Shapes.Line, Shapes.Line, bool>(edgeToHorizontallySnap, AddSnappingGuideLine(startPoint, endPoint, canvas), horizontalEdgeSnapped.Item2));
            }
        }

        private static void ShowHorizontallyAndVerticallySnappingLines(DrawingCanvas canvas, Point calculatedPoint, Dictionary<SnappingLineOrientation, Tuple<Shapes.Line, Shapes.Line, bool>> snappingLines, List<IDrawableShape> shapesToExclude, Shapes.Line edgeToHorizontallySnap, Shapes.Line edgeToVerticallySnap, Tuple<Shapes.Line, bool> verticalEdgeSnapped, Tuple<Shapes.Line, bool> horizontalEdgeSnapped)
        {
            // Both coordinates start on the raw edges and are moved by the gap only where the
            // container checks allow it.
            double snappingX = edgeToVerticallySnap.Start.X, snappingY = edgeToHorizontallySnap.Start.Y;

            List<Point> points = new List<Point>();

            //Intersecting horizontal line with vertically selected line
            double minHorizontallyIntersectingLine = (edgeToHorizontallySnap.Start.X < edgeToHorizontallySnap.End.X) ? edgeToHorizontallySnap.Start.X : edgeToHorizontallySnap.End.X;
            double maxHorizontallyIntersectingLine = (edgeToHorizontallySnap.Start.X > edgeToHorizontallySnap.End.X) ? edgeToHorizontallySnap.Start.X : edgeToHorizontallySnap.End.X;
            // First candidate: Y is resolved before X. If the point's X lies over the horizontal
            // edge, Y moves one gap to whichever side has no container, trying the side above
            // first.
            if (calculatedPoint.X <= maxHorizontallyIntersectingLine && calculatedPoint.X >= minHorizontallyIntersectingLine)
            {
                if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(calculatedPoint.X, edgeToHorizontallySnap.Start.Y - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    snappingY = edgeToHorizontallySnap.Start.Y - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas;
                }
                else if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(calculatedPoint.X, edgeToHorizontallySnap.Start.Y + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    snappingY = edgeToHorizontallySnap.Start.Y + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas;
                }
            }

            //Intersecting vertical line with horizantally selected line
            double minVerticallyIntersectingLine = (edgeToVerticallySnap.Start.Y < edgeToVerticallySnap.End.Y) ? edgeToVerticallySnap.Start.Y : edgeToVerticallySnap.End.Y;
            double maxVerticallyIntersectingLine = (edgeToVerticallySnap.Start.Y > edgeToVerticallySnap.End.Y) ? edgeToVerticallySnap.Start.Y : edgeToVerticallySnap.End.Y;
            // X is then resolved using the Y just chosen, so the vertical check probes at the
            // corner height of this first candidate and not at the point's height.
            if (snappingY <= maxVerticallyIntersectingLine && snappingY >= minVerticallyIntersectingLine)
            {
                if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(edgeToVerticallySnap.Start.X - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas, snappingY), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    snappingX = edgeToVerticallySnap.Start.X - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas;
                }
                else if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(edgeToVerticallySnap.Start.X + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas, snappingY), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    snappingX = edgeToVerticallySnap.Start.X + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas;
                }
            }

            //Adding a point to the List.
            points.Add(new Point(snappingX, snappingY));

            //New point for the vertical line
            snappingX = edgeToVerticallySnap.Start.X;
            // Second candidate: the order is reversed, so X is resolved at the point's height
            // first and Y is then resolved at that X.
            snappingY = edgeToHorizontallySnap.Start.Y;

            //Intersecting vertical line with horizantally selected line
            minVerticallyIntersectingLine = (edgeToVerticallySnap.Start.Y < edgeToVerticallySnap.End.Y) ? edgeToVerticallySnap.Start.Y : edgeToVerticallySnap.End.Y;
            maxVerticallyIntersectingLine = (edgeToVerticallySnap.Start.Y > edgeToVerticallySnap.End.Y) ? edgeToVerticallySnap.Start.Y : edgeToVerticallySnap.End.Y;
            if (calculatedPoint.Y <= maxVerticallyIntersectingLine && calculatedPoint.Y >= minVerticallyIntersectingLine)
            {
                if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(edgeToVerticallySnap.Start.X - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas, calculatedPoint.Y), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    snappingX = edgeToVerticallySnap.Start.X - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas;
                }
                else if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(edgeToVerticallySnap.Start.X + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas, calculatedPoint.Y), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    snappingX = edgeToVerticallySnap.Start.X + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas;
                }
            }

            //Intersecting horizontal line with vertically selected line
            minHorizontallyIntersectingLine = (edgeToHorizontallySnap.Start.X < edgeToHorizontallySnap.End.X) ? edgeToHorizontallySnap.Start.X : edgeToHorizontallySnap.End.X;
            maxHorizontallyIntersectingLine = (edgeToHorizontallySnap.Start.X > edgeToHorizontallySnap.End.X) ? edgeToHorizontallySnap.Start.X : edgeToHorizontallySnap.End.X;
            if (snappingX <= maxHorizontallyIntersectingLine && snappingX >= minHorizontallyIntersectingLine)
            {
                if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(snappingX, edgeToHorizontallySnap.Start.Y - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    snappingY = edgeToHorizontallySnap.Start.Y - Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas;
                }
                else if (!(DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, new Point(snappingX, edgeToHorizontallySnap.Start.Y + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas), SupportedFeatureType.Container, shapesToExclude) is IDrawableShape))
                {
                    snappingY = edgeToHorizontallySnap.Start.Y + Belridor.Gulliver.CoreInfrastructure.Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.DistanceBetweenAreas;
                }
            }

            // The two candidates can be equal when both orders make the same choices.
            points.Add(new Point(snappingX, snappingY));

            //Get X and Y after lines are snapping.
            GetSnappingXandY(ref snappingX, ref snappingY, points, canvas, edgeToHorizontallySnap, edgeToVerticallySnap, calculatedPoint);

            // The horizontal guide line spans the whole canvas width at the chosen Y.
            Point horizontalLineStartPoint = new Point(0, snappingY), horizontalLineEndPoint = new Point(canvas.ActualWidth, snappingY);

            snappingLines.Add(SnappingLineOrientation.Horizontal, new Tuple<Shapes.Line, Shapes.Line, bool>(edgeToHorizontallySnap, AddSnappingGuideLine(horizontalLineStartPoint, horizontalLineEndPoint, canvas), horizontalEdgeSnapped.Item2));

            Point verticalLineStartPoint = new Point(snappingX, 0), verticalLineEndPoint = new Point(snappingX, canvas.ActualHeight);

            // Both entries are added to the fresh dictionary, so each key is added only once.
            snappingLines.Add(SnappingLineOrientation.Vertical, new Tuple<Shapes.Line, Shapes.Line, bool>(edgeToVerticallySnap, AddSnappingGuideLine(verticalLineStartPoint, verticalLineEndPoint, canvas), verticalEdgeSnapped.Item2));
        }

        /// <summary>
        /// This takes care of cleariing the snapping lines in snappingLines
        /// </summary>
        /// <param name="snappingLines"></param>
        internal static void ClearSnapping(ref Dictionary<SnappingLineOrientation, Tuple<Shapes.Line, Shapes.Line, bool>> snappingLines)
        {
            // A null dictionary is ignored, so it can be called before any snapping lines exist.
            if (snappingLines != null)
            {
                // Guide lines must be deleted from the canvas before the entries are dropped;
                // otherwise the lines would stay on the canvas with no reference left to delete
                // them.
                RemoveAllSnappingGuideLine(ref snappingLines);
                snappingLines.Clear();
            }
        }

        /// <summary>
        /// This will remove the Snapping LIne.
        /// </summary>
        /// <param name="snappingLines"></param>
        private static void RemoveAllSnappingGuideLine(ref Dictionary<SnappingLineOrientation, Tuple<Shapes.Line, Shapes.Line, bool>> snappingLines)
        {
            // Only Item2, the guide line, is deleted. Item1 is the edge built by
            // CreateEdgesForArea, which this code never adds to the canvas.
            foreach (var snappingLine in snappingLines.Values)
            {
                RemoveShape(snappingLine.Item2);
            }

            snappingLines.Clear();
        }

        internal static void RemoveSnappingWithKey(SnappingLineOrientation orientation, ref Dictionary<SnappingLineOrientation, Tuple<Shapes.Line, Shapes.Line, bool>> snappingLines)
        {
            // Unlike ClearSnapping, this expects a non-null dictionary; a missing key is ignored.
            // The other orientation's guide line is left on the canvas.
            if (snappingLines.ContainsKey(orientation))
            {
                RemoveShape(snappingLines[orientation].Item2);
                snappingLines.Remove(orientation);
            }
        }
        /// <summary>
        /// This is generalized method to Remove the Snapping Line.
        /// </summary>
        /// <param name="childShape"></param>
        private static void RemoveShape(Shapes.Line childShape)
        {
            // A null line is ignored, so entries without a guide line are skipped without an
            // error.
            if (childShape != null)
            {
                childShape.DeleteShape();
            }
        }
    }
}
