/*
 * Snaps a shape being dragged on a DrawingCanvas to at most one neighbour per axis, and draws
 * dashed guide lines for the alignment in use. For each move, SnapObjectOnMove first searches a
 * band around the shape's current snapping bounds for a neighbour, and that search records which
 * features line up (the centre, top or bottom, left or right). It then redraws the guide lines
 * from that choice. Finally it shifts the destination point when the translated bounds fall within
 * the snap tolerance. The horizontal pass decides the returned Y and the vertical pass the
 * returned X. The two dictionaries own the guide lines now on the canvas, and the two
 * snapping-type fields carry the chosen features from the search to the drawing and the point
 * adjustment, so those three steps must run in that order.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Runtime;
namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// State is kept between calls. Each call overwrites both snapping-type fields and replaces all
    /// guide lines, so the state always reflects only the latest move.
    /// </summary>
    internal class PointSnappingEngine : ISnappingEngine
    {
        /// <summary>
        /// Guide lines that align Y, keyed by the neighbour shape they were drawn for. Old entries
        /// are deleted from the canvas and removed before new ones are added, so the map holds
        /// lines for at most the one candidate found by the last move.
        /// </summary>
        private Dictionary<IDrawableShape, List<Line>> horizontalSnappingMap;

        /// <summary>
        /// Same as horizontalSnappingMap, for the vertical lines that align X.
        /// </summary>
        private Dictionary<IDrawableShape, List<Line>> verticalSnappingMap;

        /// <summary>
        /// Only neighbours whose SupportedFeatureType maps to this value through SnappingUtility
        /// are considered. Nothing in this class changes it.
        /// </summary>
        private SnappingType snappingType = SnappingType.MiddleCenterSnapping;

        /// <summary>
        /// Flags picked by the last horizontal search: Center, Top, Bottom, or several combined on
        /// a tie. Read by the horizontal guide-line drawing and by GetHorizontalSnappingPoint.
        /// </summary>
        private SupportedPointSnappingTypeOnShape horizontalSnappingType = SupportedPointSnappingTypeOnShape.Center;

        /// <summary>
        /// Flags picked by the last vertical search: Center, Right, Left, or several combined on a
        /// tie. Read by the vertical line drawing and by GetVerticalSnappingPoint.
        /// </summary>
        private SupportedPointSnappingTypeOnShape verticalSnappingType = SupportedPointSnappingTypeOnShape.Center;

        public PointSnappingEngine()
        {
            horizontalSnappingMap = new Dictionary<IDrawableShape, List<Line>>();
            verticalSnappingMap = new Dictionary<IDrawableShape, List<Line>>();
        }

        /// <summary>
        /// The code treats destinationPoint minus mouseOffset as the shape's new top-left corner,
        /// and snapping moves destinationPoint itself.
        /// </summary>
        public Point SnapObjectOnMove(DrawingCanvas canvas, IDrawableShape targetShape, Point destinationPoint, Point mouseOffset, IDrawableShape shapeToBeremoved)
        {
            // Reset before each search, because a search only overwrites these fields when it
            // finds a neighbour.
            horizontalSnappingType = SupportedPointSnappingTypeOnShape.Center;
            verticalSnappingType = SupportedPointSnappingTypeOnShape.Center;
            // The bounds are read once and reused for both axes. The neighbour search below uses
            // the shape's current position, while the snap calculation moves these bounds to the
            // destination.
            RectangleData bounds = targetShape.GetBounds(ShapeBoundsTypes.Snapping);
            // Must come before the line drawing and the point calculation, because it sets
            // horizontalSnappingType and both of them read it.
            IEnumerable<IDrawableShape> intersectShapes = GetHorizontalIntersectShapes(targetShape, canvas);
            ShowHorizontalSnappingLines(intersectShapes, canvas);
            // Both passes start from the unsnapped point, so the X snap does not depend on the Y
            // snap.
            Point oldPoint = destinationPoint;
            Point point2 = GetHorizontalSnappingPoint(oldPoint, bounds, intersectShapes, mouseOffset);
            intersectShapes = GetVerticalIntersectShapes(targetShape, canvas);
            ShowVerticalSnappingLines(intersectShapes, canvas);
            // X comes from the vertical pass and Y from the horizontal pass. When neither finds a
            // neighbour within tolerance, destinationPoint comes back unchanged.
            return new Point(GetVerticalSnappingPoint(oldPoint, bounds, intersectShapes, mouseOffset).X, point2.Y);
        }

        /// <summary>
        /// Deletes every guide line from the canvas and empties both maps. Without this call, the
        /// lines from the last move stay drawn.
        /// </summary>
        public void ClearSnapping()
        {
            RemoveAllHorzontalSnappingGuideLines();
            RemoveAllVerticalSnappingGuideLines();
        }

        /// <summary>
        /// Shifts only X. The bounds are first moved to the destination, then compared with the
        /// nearest candidate, and the shift applies only within SnappingVerticalOffset. Example:
        /// translated bounds 280..380 give centre 330. A candidate snapping point at X 334 gives
        /// value 4, so with a tolerance of 5 the returned X grows by 4 and the centre lands on 334.
        /// </summary>
        private Point GetVerticalSnappingPoint(Point targetLocation, RectangleData shapeBound, IEnumerable<IDrawableShape> shapes, Point offset)
        {
            Point result = targetLocation;
            shapeBound = TranslateShapeBound(targetLocation, shapeBound, offset);
            IDrawableShape verticalSnappingCandidate = GetVerticalSnappingCandidate(shapeBound, shapes);
            if (verticalSnappingCandidate != null)
            {
                // The candidate's snapping point is the target for the centre case; the edge cases
                // use its snapping bounds instead.
                Point shapePointFor = verticalSnappingCandidate.GetShapePointFor(ShapePointTypes.Snapping);
                // The checks form an else-if chain, so with combined flags Center wins over Right
                // and Right over Left, even though a line is drawn for every flag that is set.
                if ((verticalSnappingType & SupportedPointSnappingTypeOnShape.Center) != SupportedPointSnappingTypeOnShape.None)
                {
                    Point shapePoint = new Point((shapeBound.Left + shapeBound.Right) / 2.0, (shapeBound.Top + shapeBound.Bottom) / 2.0);
                    double value = shapePointFor.X - shapePoint.X;
                    // A candidate beyond this tolerance still has its guide line drawn, but the
                    // point is not moved.
                    if (Math.Abs(value) <= (double)Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingVerticalOffset)
                    {
                        result.X += value;
                    }
                }
                else if ((verticalSnappingType & SupportedPointSnappingTypeOnShape.Right) != SupportedPointSnappingTypeOnShape.None)
                {
                    // Right-edge case: the gap from the translated right edge to the candidate's
                    // right edge is added to X in full.
                    double num = verticalSnappingCandidate.GetBounds(ShapeBoundsTypes.Snapping).Right - shapeBound.Right;
                    if (Math.Abs(num) <= (double)Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingVerticalOffset)
                    {
                        result.X += num;
                    }
                }
                else if ((verticalSnappingType & SupportedPointSnappingTypeOnShape.Left) != SupportedPointSnappingTypeOnShape.None)
                {
                    double num2 = verticalSnappingCandidate.GetBounds(ShapeBoundsTypes.Snapping).Left - shapeBound.Left;
                    if (Math.Abs(num2) <= (double)Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingVerticalOffset)
                    {
                        result.X += num2;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Mirror of GetVerticalSnappingPoint on the Y axis: the centre, top or bottom of the
        /// translated bounds is moved onto the candidate's when the gap is within
        /// SnappingHorizontalOffset. Example: top 190 and bottom 240 give centre 215. A candidate
        /// snapping Y of 212 gives value -3, so with a tolerance of 5 the returned Y drops by 3.
        /// </summary>
        private Point GetHorizontalSnappingPoint(Point targetLocation, RectangleData shapeBound, IEnumerable<IDrawableShape> shapes, Point offset)
        {
            Point result = targetLocation;
            shapeBound = TranslateShapeBound(targetLocation, shapeBound, offset);
            IDrawableShape horizontalSnappingCandidate = GetHorizontalSnappingCandidate(shapeBound, shapes);
            if (horizontalSnappingCandidate != null)
            {
                Point shapePointFor = horizontalSnappingCandidate.GetShapePointFor(ShapePointTypes.Snapping);
                // Same priority as the vertical case: Center, then Top, then Bottom.
                if ((horizontalSnappingType & SupportedPointSnappingTypeOnShape.Center) != SupportedPointSnappingTypeOnShape.None)
                {
                    Point shapePoint = new Point((shapeBound.Left + shapeBound.Right) / 2.0, (shapeBound.Top + shapeBound.Bottom) / 2.0);
                    double value = shapePointFor.Y - shapePoint.Y;
                    if (Math.Abs(value) <= (double)Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingHorizontalOffset)
                    {
                        result.Y += value;
                    }
                }
                else if ((horizontalSnappingType & SupportedPointSnappingTypeOnShape.Top) != SupportedPointSnappingTypeOnShape.None)
                {
                    // Top-edge case: aligns the translated top with the top of the candidate's
                    // snapping bounds.
                    double num = horizontalSnappingCandidate.GetBounds(ShapeBoundsTypes.Snapping).Top - shapeBound.Top;
                    if (Math.Abs(num) <= (double)Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingHorizontalOffset)
                    {
                        result.Y += num;
                    }
                }
                else if ((horizontalSnappingType & SupportedPointSnappingTypeOnShape.Bottom) != SupportedPointSnappingTypeOnShape.None)
                {
                    double num2 = horizontalSnappingCandidate.GetBounds(ShapeBoundsTypes.Snapping).Bottom - shapeBound.Bottom;
                    if (Math.Abs(num2) <= (double)Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingHorizontalOffset)
                    {
                        result.Y += num2;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes all previous vertical guide lines, then draws lines for the current candidates.
        /// The keys are copied with ToList because RemoveVerticalSnappingGuideLine removes entries,
        /// and changing a dictionary while enumerating its live key collection throws.
        /// </summary>
        private void ShowVerticalSnappingLines(IEnumerable<IDrawableShape> newCandidates, DrawingCanvas canvas)
        {
            foreach (IDrawableShape item in verticalSnappingMap.Keys.ToList())
            {
                RemoveVerticalSnappingGuideLine(item);
            }
            foreach (IDrawableShape newCandidate in newCandidates)
            {
                AddVerticalSnappingGuideLine(newCandidate, canvas);
            }
        }

        /// <summary>
        /// Builds bounds of the same width and height, with the top-left at destinationPoint minus
        /// offset. Arguments follow RectangleData's Top, Left, Right, Bottom order, as at the other
        /// call sites. Example: destination (300, 200), offset (20, 10), and bounds 100 wide and 50
        /// high give left 280, top 190, right 380, bottom 240.
        /// </summary>
        private RectangleData TranslateShapeBound(Point destinationPoint, RectangleData shapeBound, Point offset)
        {
            return new RectangleData(
                destinationPoint.Y - offset.Y,
                destinationPoint.X - offset.X,
                destinationPoint.X - offset.X + shapeBound.Right - shapeBound.Left,
                destinationPoint.Y - offset.Y + shapeBound.Bottom - shapeBound.Top
                );
        }

        /// <summary>
        /// Horizontal counterpart of ShowVerticalSnappingLines; the keys are copied for the same
        /// reason.
        /// </summary>
        private void ShowHorizontalSnappingLines(IEnumerable<IDrawableShape> newCandidates, DrawingCanvas canvas)
        {
            foreach (IDrawableShape item in horizontalSnappingMap.Keys.ToList())
            {
                RemoveHorizontalSnappingGuideLine(item);
            }
            foreach (IDrawableShape newCandidate in newCandidates)
            {
                AddHorizontalSnappingGuideLine(newCandidate, canvas);
            }
        }

        /// <summary>
        /// Picks the shape whose snapping-bounds centre is closest in X to the centre of
        /// targetShapeBound. The Count guard returns null for an empty input, since Aggregate
        /// throws on an empty sequence. On equal distances the later shape wins, because p1 is kept
        /// only when strictly closer.
        /// </summary>
        private IDrawableShape GetVerticalSnappingCandidate(RectangleData targetShapeBound, IEnumerable<IDrawableShape> shapes)
        {
            IDrawableShape result = null;
            if (shapes.Count() > 0)
            {
                result = shapes.Select((IDrawableShape sp) => new
                {
                    Shape = sp,
                    Distance = Math.Abs((sp.GetBounds(ShapeBoundsTypes.Snapping).Left + sp.GetBounds(ShapeBoundsTypes.Snapping).Right) / 2.0 - (targetShapeBound.Left + targetShapeBound.Right) / 2.0)
                }).Aggregate((p1, p2) => (!(p1.Distance < p2.Distance)) ? p2 : p1).Shape;
            }
            return result;
        }

        /// <summary>
        /// Same as GetVerticalSnappingCandidate, but measures the distance between centres in Y.
        /// </summary>
        private IDrawableShape GetHorizontalSnappingCandidate(RectangleData targetShapeBound, IEnumerable<IDrawableShape> shapes)
        {
            IDrawableShape result = null;
            if (shapes.Count() > 0)
            {
                result = shapes.Select((IDrawableShape sp) => new
                {
                    Shape = sp,
                    Distance = Math.Abs((sp.GetBounds(ShapeBoundsTypes.Snapping).Top + sp.GetBounds(ShapeBoundsTypes.Snapping).Bottom) / 2.0 - (targetShapeBound.Top + targetShapeBound.Bottom) / 2.0)
                }).Aggregate((p1, p2) => (!(p1.Distance < p2.Distance)) ? p2 : p1).Shape;
            }
            return result;
        }

        /// <summary>
        /// Finds the single neighbour in the moving shape's column that its X alignment should
        /// follow. As a side effect it stores the features to align in verticalSnappingType.
        /// Returns an empty list or a list of exactly one shape.
        /// </summary>
        private IEnumerable<IDrawableShape> GetVerticalIntersectShapes(IDrawableShape shape, DrawingCanvas canvas)
        {
            RectangleData rectibound = shape.GetBounds(ShapeBoundsTypes.Snapping);
            // When the shape has a ShapeTransform, the search uses the axis-aligned box of the
            // transformed bounds, so the area searched matches what the transformed shape covers.
            Rect transformRect = (shape.ShapeTransform != null) ? shape.ShapeTransform.TransformBounds(Singleton<SnappingUtility>.Instance.GetShapeRect(rectibound)) : Singleton<SnappingUtility>.Instance.GetShapeRect(rectibound);
            rectibound = new RectangleData(transformRect.Top, transformRect.Left, transformRect.Right, transformRect.Bottom);
            // The search area is a column as wide as the shape, stretched up and down by the
            // lookup offset (see GetVerticalProximityRect).
            Geometry verticalProximityGeometry = GetVerticalProximityGeometry(rectibound, canvas, GetSnappingLookupVerticalOffset(shape.ParentGraphicalItem));
            IEnumerable<IDrawableShape> list;
            // If the active handler type does not snap including selected shapes, selected shapes
            // are excluded. In both branches, Light-layer shapes and shapes whose feature type
            // does not map to snappingType are dropped.
            if (!canvas.SelectedHandler.Type.SnapIncludingSelectedShapes())
            {
                list = from cs in DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(canvas, verticalProximityGeometry, SupportedFeatureType.MiddleCenterSnapping, GeometryIntersectionType.Intersect).Select((DependencyObject cs) => (IDrawableShape)(object)cs)
                       where !cs.IsSelected && cs.LayerType != DomainObjects.FloorPlan.LayerType.Light && snappingType == Singleton<SnappingUtility>.Instance.GetSnappingType(cs.SupportedFeatureType)
                       select cs;
            }
            else
            {
                List<IDrawableShape> source = (from cs in DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(canvas, verticalProximityGeometry, SupportedFeatureType.MiddleCenterSnapping, GeometryIntersectionType.Intersect).Select((DependencyObject cs) => (IDrawableShape)(object)cs)
                                               where cs.LayerType != DomainObjects.FloorPlan.LayerType.Light && snappingType == Singleton<SnappingUtility>.Instance.GetSnappingType(cs.SupportedFeatureType)
                                               select cs).ToList();
                list = source;
            }
            // FilterShapesToSnap then applies the parent-item rules. ToList makes the filter run
            // only once.
            List<IDrawableShape> list2 = (from s in list
                                          where FilterShapesToSnap(shape, s, canvas)
                                          select s).ToList();
            Point shapePoint = new Point((transformRect.Left + transformRect.Right) / 2.0, (transformRect.Top + transformRect.Bottom) / 2.0);
            // Half the moving shape's width widens the acceptance band below.
            double shapeWidth = transformRect.Width / 2.0;
            uint horizontalOffset = Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingHorizontalLineOffset;
            SupportedPointSnappingTypeOnShape verticalSnappingTypeBetweenShapes = SupportedPointSnappingTypeOnShape.Center;
            // Member initializers run in order, and Distance comes before VerticalSnappingType. So
            // each item carries the flags that the out argument set for that same shape.
            var source2 = from sp in list2
                          select new
                          {
                              Shape = sp,
                              Distance = GetMinimumHorizontalDistanceBetweenShapes(sp, transformRect, shape.GetSupportedPointSnappingTypeForShape(), out verticalSnappingTypeBetweenShapes),
                              VerticalSnappingType = verticalSnappingTypeBetweenShapes
                          } into grp
                          where grp.Distance <= horizontalOffset || Math.Abs(grp.Distance - horizontalOffset) <= shapeWidth
                          select grp;
            IDrawableShape drawableShape = null;
            if (source2.Any())
            {
                // Keeps the smallest distance, with the later item winning a tie. Only the
                // winner's flags are stored in the field.
                var value = source2.Aggregate((sp1, sp2) => (!(sp1.Distance < sp2.Distance)) ? sp2 : sp1);
                drawableShape = value.Shape;
                verticalSnappingType = value.VerticalSnappingType;
            }
            List<IDrawableShape> collection = new List<IDrawableShape>();
            if (drawableShape != null)
            {
                collection.Add(drawableShape);
            }
            return collection;
        }

        /// <summary>
        /// Returns the shade-specific lookup offset when the parent item is a HorizonatalShade,
        /// otherwise the default lookup offset. A null parent gets the default.
        /// </summary>
        private double GetSnappingLookupVerticalOffset(GraphicalObjectBase parentGraphicalItem)
        {
           double snappingLookupVerticalOffset = parentGraphicalItem != null
                    && parentGraphicalItem.GraphicalItemType == DomainObjects.GraphicalItemType.HorizonatalShade
                    ? Singleton<FloorPlanShapeConfigurationManager>.Instance.ShadeSnappingConfiguration.SnappingLookupHorizontalOffsetForShade
                    : Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingLookupHorizontalOffset;
            return snappingLookupVerticalOffset;
        }

        /// <summary>
        /// Same selection as GetSnappingLookupVerticalOffset; here it sizes the row searched by the
        /// horizontal pass.
        /// </summary>
        private double GetSnappingLookupHorizontalOffset(GraphicalObjectBase parentGraphicalItem)
        {
           double snappingLookupHorizontalOffset = parentGraphicalItem != null
                    && parentGraphicalItem.GraphicalItemType == DomainObjects.GraphicalItemType.HorizonatalShade
                    ? Singleton<FloorPlanShapeConfigurationManager>.Instance.ShadeSnappingConfiguration.SnappingLookupHorizontalOffsetForShade
                    : Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingLookupHorizontalOffset;
            return snappingLookupHorizontalOffset;
        }

        /// <summary>
        /// Y-axis counterpart of GetVerticalIntersectShapes: it searches a row as tall as the
        /// moving shape and stores the chosen Center, Top or Bottom flags in
        /// horizontalSnappingType.
        /// </summary>
        private IEnumerable<IDrawableShape> GetHorizontalIntersectShapes(IDrawableShape shape, DrawingCanvas canvas)
        {
            RectangleData rectibound = shape.GetBounds(ShapeBoundsTypes.Snapping);
            Rect transformRect = (shape.ShapeTransform != null) ? shape.ShapeTransform.TransformBounds(Singleton<SnappingUtility>.Instance.GetShapeRect(rectibound)) : Singleton<SnappingUtility>.Instance.GetShapeRect(rectibound);
            rectibound = new RectangleData(transformRect.Top, transformRect.Left, transformRect.Right, transformRect.Bottom);
            Geometry horizontalProximityGeometry = GetHorizontalProximityGeometry(rectibound, canvas, GetSnappingLookupHorizontalOffset(shape.ParentGraphicalItem));
            IEnumerable<IDrawableShape> source;
            if (!canvas.SelectedHandler.Type.SnapIncludingSelectedShapes())
            {
                source = from cs in DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(canvas, horizontalProximityGeometry, SupportedFeatureType.MiddleCenterSnapping, GeometryIntersectionType.Intersect).Select((DependencyObject cs) => (IDrawableShape)(object)cs)
                         where !cs.IsSelected && cs.LayerType != DomainObjects.FloorPlan.LayerType.Light && snappingType == Singleton<SnappingUtility>.Instance.GetSnappingType(cs.SupportedFeatureType)
                         select cs;
            }
            else
            {
                List<IDrawableShape> source2 = (from cs in DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(canvas, horizontalProximityGeometry, SupportedFeatureType.MiddleCenterSnapping, GeometryIntersectionType.Intersect).Select((DependencyObject cs) => (IDrawableShape)(object)cs)
                                                where cs.LayerType != DomainObjects.FloorPlan.LayerType.Light && snappingType == Singleton<SnappingUtility>.Instance.GetSnappingType(cs.SupportedFeatureType)
                                                select cs).ToList();
                source = source2;
            }
            // Left lazy; it is enumerated through source4 below.
            IEnumerable<IDrawableShape> source3 = from s in source
                                                  where FilterShapesToSnap(shape, s, canvas)
                                                  select s;
            Point shapePoint = new Point((transformRect.Left + transformRect.Right) / 2.0, (transformRect.Top + transformRect.Bottom) / 2.0);
            // Half the height widens the acceptance band, just as half the width does in the
            // vertical pass.
            double shapeHeight = transformRect.Height / 2.0;
            uint verticalOffset = Singleton<FloorPlanShapeConfigurationManager>.Instance.DefaultShapeConfigurationValues.SnappingVerticalLineOffset;
            SupportedPointSnappingTypeOnShape horizontalSnappingTypeBetweenShapes = SupportedPointSnappingTypeOnShape.Center;
            // As in the vertical pass, the out value is read in the same initializer, right after
            // Distance sets it.
            var source4 = from sp in source3
                          select new
                          {
                              Shape = sp,
                              Distance = GetMinimumVerticalDistanceBetweenShapes(sp, transformRect, shape.GetSupportedPointSnappingTypeForShape(), out horizontalSnappingTypeBetweenShapes),
                              horizontalSnappingType = horizontalSnappingTypeBetweenShapes
                          } into grp
                          where grp.Distance <= verticalOffset || Math.Abs(grp.Distance - verticalOffset) <= shapeHeight
                          select grp;
            IDrawableShape drawableShape = null;
            if (source4.Any())
            {
                // The smallest distance wins, the later item on a tie, and its flags become
                // horizontalSnappingType.
                var value = source4.Aggregate((sp1, sp2) => (!(sp1.Distance < sp2.Distance)) ? sp2 : sp1);
                drawableShape = value.Shape;
                horizontalSnappingType = value.horizontalSnappingType;
            }
            List<IDrawableShape> collection = new List<IDrawableShape>();
            if (drawableShape != null)
            {
                collection.Add(drawableShape);
            }
            return collection;
        }

        /// <summary>
        /// Wraps the row rectangle as a Geometry for the canvas hit search.
        /// </summary>
        private Geometry GetHorizontalProximityGeometry(RectangleData rectangleBound, DrawingCanvas canvas, double snappingLookupHorizontalOffset)
        {
            return new RectangleGeometry(GetHorizontalProximityRect(rectangleBound, canvas, snappingLookupHorizontalOffset));
        }

        /// <summary>
        /// The row keeps the shape's top and bottom and extends left and right by the offset. It
        /// falls back to the canvas edge when the offset is not positive or would pass that edge.
        /// Example: left 100, right 150, top 40, bottom 60 and offset 50 on a 1000-wide canvas give
        /// x 50, y 40, width 150, height 20. With offset 200, the left end clamps to 0 and the rect
        /// is 350 wide.
        /// </summary>
        private Rect GetHorizontalProximityRect(RectangleData rectangleBound, DrawingCanvas canvas, double snappingLookupHorizontalOffset)
        {
            double left = rectangleBound.Left;
            double hasOffset = snappingLookupHorizontalOffset;
            double x = (hasOffset > 0.0 && left > 0.0 && hasOffset < left) ? (rectangleBound.Left - hasOffset) : 0.0;
            double y = rectangleBound.Top;
            // left is reused here for the room between the shape's right edge and the canvas edge.
            left = canvas.ActualWidth - rectangleBound.Right;
            // width holds an x coordinate, the right end of the row; the Rect's width is width
            // minus x.
            double width = ((hasOffset > 0.0 && hasOffset < left) ? (rectangleBound.Right + hasOffset) : canvas.ActualWidth);
            // A shape lying wholly left of the canvas sets the row's right end to 0.
            if (rectangleBound.Right < 0.0)
            {
                width = 0.0;
            }
            double bottom = rectangleBound.Bottom;
            // Math.Abs keeps both sizes non-negative, since a WPF Rect rejects negative width or
            // height.
            return new Rect(x, y, Math.Abs(width - x), Math.Abs(bottom - y));
        }

        private Geometry GetVerticalProximityGeometry(RectangleData rectangleBound, DrawingCanvas canvas, double snappingLookupVerticalOffset)
        {
            return new RectangleGeometry(GetVerticalProximityRect(rectangleBound, canvas, snappingLookupVerticalOffset));
        }

        /// <summary>
        /// Column version of GetHorizontalProximityRect: it keeps the shape's left and right and
        /// extends top and bottom by the offset, clamping to 0 and to the canvas height. Example:
        /// top 100, bottom 140 and offset 30 on a 600-high canvas give y 70 and a bottom end of
        /// 170, so a height of 100.
        /// </summary>
        private Rect GetVerticalProximityRect(RectangleData rectangleBound, DrawingCanvas canvas, double snappingLookupVerticalOffset)
        {
            double top = rectangleBound.Top;
            double hasOffset = snappingLookupVerticalOffset;
            double left = rectangleBound.Left;
            double y = (hasOffset > 0.0 && top > 0.0 && hasOffset < top) ? (rectangleBound.Top - hasOffset) : 0.0;
            // top is reused here for the room between the shape's bottom and the canvas bottom.
            top = canvas.ActualHeight - rectangleBound.Bottom;
            double right = rectangleBound.Right;
            double height = ((hasOffset > 0.0 && hasOffset < top) ? (rectangleBound.Bottom + hasOffset) : canvas.ActualHeight);
            // A shape lying wholly above the canvas sets the column's bottom end to 0.
            if (rectangleBound.Bottom < 0.0)
            {
                height = 0.0;
            }
            return new Rect(left, y, Math.Abs(right - left), Math.Abs(height - y));
        }

        /// <summary>
        /// Draws one full-width line per flag set in horizontalSnappingType: at the candidate's
        /// snapping point Y for Center, and at its bounds' top or bottom for the edges. These
        /// checks are independent, unlike the snap calculation, so a tie that set two flags draws
        /// two lines.
        /// </summary>
        private List<Line> AddHorizontalSnappingGuideLine(IDrawableShape targetShape, DrawingCanvas canvas)
        {
            List<Line> list = new List<Line>();
            RectangleData bounds = targetShape.GetBounds(ShapeBoundsTypes.Snapping);
            if ((horizontalSnappingType & SupportedPointSnappingTypeOnShape.Center) != SupportedPointSnappingTypeOnShape.None)
            {
                Point shapePointFor = targetShape.GetShapePointFor(ShapePointTypes.Snapping);
                Point startPoint = new Point(0.0, shapePointFor.Y);
                Point endPoint = new Point(canvas.ActualWidth, shapePointFor.Y);
                list.Add(AddSnappingGuideLine(startPoint, endPoint, canvas));
            }
            if ((horizontalSnappingType & SupportedPointSnappingTypeOnShape.Top) != SupportedPointSnappingTypeOnShape.None)
            {
                Point startPoint2 = new Point(0.0, bounds.Top);
                Point endPoint2 = new Point(canvas.ActualWidth, bounds.Top);
                list.Add(AddSnappingGuideLine(startPoint2, endPoint2, canvas));
            }
            if ((horizontalSnappingType & SupportedPointSnappingTypeOnShape.Bottom) != SupportedPointSnappingTypeOnShape.None)
            {
                Point startPoint3 = new Point(0.0, bounds.Bottom);
                Point endPoint3 = new Point(canvas.ActualWidth, bounds.Bottom);
                list.Add(AddSnappingGuideLine(startPoint3, endPoint3, canvas));
            }
            // ShowHorizontalSnappingLines has already emptied the map, so this adds a fresh entry
            // that owns the new lines.
            horizontalSnappingMap[targetShape] = list;
            return list;
        }

        /// <summary>
        /// Vertical counterpart: draws full-height lines at the candidate's snapping point X, right
        /// edge or left edge, one for each flag set in verticalSnappingType.
        /// </summary>
        private List<Line> AddVerticalSnappingGuideLine(IDrawableShape targetShape, DrawingCanvas canvas)
        {
            List<Line> list = new List<Line>();
            RectangleData bounds = targetShape.GetBounds(ShapeBoundsTypes.Snapping);
            if ((verticalSnappingType & SupportedPointSnappingTypeOnShape.Center) != SupportedPointSnappingTypeOnShape.None)
            {
                Point shapePointFor = targetShape.GetShapePointFor(ShapePointTypes.Snapping);
                Point startPoint = new Point(shapePointFor.X, 0.0);
                Point endPoint = new Point(shapePointFor.X, canvas.ActualHeight);
                list.Add(AddSnappingGuideLine(startPoint, endPoint, canvas));
            }
            if ((verticalSnappingType & SupportedPointSnappingTypeOnShape.Right) != 0)
            {
                Point startPoint2 = new Point(bounds.Right, 0.0);
                Point endPoint2 = new Point(bounds.Right, canvas.ActualHeight);
                list.Add(AddSnappingGuideLine(startPoint2, endPoint2, canvas));
            }
            if ((verticalSnappingType & SupportedPointSnappingTypeOnShape.Left) != 0)
            {
                Point startPoint3 = new Point(bounds.Left, 0.0);
                Point endPoint3 = new Point(bounds.Left, canvas.ActualHeight);
                list.Add(AddSnappingGuideLine(startPoint3, endPoint3, canvas));
            }
            // The new lines are recorded so that the next move or ClearSnapping can delete them.
            verticalSnappingMap[targetShape] = list;
            return list;
        }

        /// <summary>
        /// Creates a dashed line in the snapping style from DrawingStyleFactory, on the
        /// Construction layer. It adds the line to the canvas and redraws it at once so it shows
        /// during the drag. The caller must record the returned line in a map, or ClearSnapping
        /// cannot delete it.
        /// </summary>
        private Line AddSnappingGuideLine(Point startPoint, Point endPoint, DrawingCanvas canvas)
        {
            IShapeData snappingLineStyle = DrawingStyleFactory.GetSnappingLineStyle();
            Line line = new Line(startPoint, endPoint)
            {
                LineWidth = snappingLineStyle.LineWidth,
                DashWidth = snappingLineStyle.DashWidth,
                BorderColor = snappingLineStyle.BorderColor,
                DashOffset = snappingLineStyle.DashOffset,
                LayerType = DomainObjects.FloorPlan.LayerType.Construction,
                SupportedFeatureType = SupportedFeatureType.None
            };
            canvas.AddShape(line);
            line.RefreshDrawing();
            return line;
        }

        /// <summary>
        /// Deletes the lines of every entry, then clears the map, so the map is never changed while
        /// it is being enumerated.
        /// </summary>
        private void RemoveAllHorzontalSnappingGuideLines()
        {
            foreach (KeyValuePair<IDrawableShape, List<Line>> keyValuePair in horizontalSnappingMap)
            {
                foreach (Line currentShape in keyValuePair.Value)
                {
                    RemoveShape(currentShape);
                }
            }
            horizontalSnappingMap.Clear();
        }

        /// <summary>
        /// The indexer requires shape to be a key; callers pass keys taken from the map itself.
        /// </summary>
        private void RemoveHorizontalSnappingGuideLine(IDrawableShape shape)
        {
            foreach (Line currentShape in horizontalSnappingMap[shape])
            {
                RemoveShape(currentShape);
            }
            horizontalSnappingMap.Remove(shape);
        }

        /// <summary>
        /// Vertical counterpart of RemoveAllHorzontalSnappingGuideLines.
        /// </summary>
        private void RemoveAllVerticalSnappingGuideLines()
        {
            foreach (KeyValuePair<IDrawableShape, List<Line>> keyValuePair in verticalSnappingMap)
            {
                foreach (Line currentShape in keyValuePair.Value)
                {
                    RemoveShape(currentShape);
                }
            }
            verticalSnappingMap.Clear();
        }

        private void RemoveVerticalSnappingGuideLine(IDrawableShape shape)
        {
            foreach (Line currentShape in verticalSnappingMap[shape])
            {
                RemoveShape(currentShape);
            }
            verticalSnappingMap.Remove(shape);
        }

        /// <summary>
        /// Null lines are skipped.
        /// </summary>
        private void RemoveShape(Line childShape)
        {
            childShape?.DeleteShape();
        }

        /// <summary>
        /// Decides whether a neighbour may be a snapping target. A neighbour with no parent item,
        /// on a layer equal to the moving shape's, passes directly. Otherwise it passes when its
        /// parent supports middle snapping for the current handler type. Failing that, it passes
        /// when the moving shape has a parent and the neighbour's parent supports middle snapping
        /// with it.
        /// </summary>
        private bool FilterShapesToSnap(IDrawableShape movingShape, IDrawableShape targetShape, DrawingCanvas canvas)
        {
            if (targetShape.ParentGraphicalItem != null || !Belridor.Gulliver.DomainObjects.FloorPlan.LayerTypeExtensions.IsEqual(targetShape.LayerType, movingShape.LayerType))
            {
                if (!targetShape.ParentGraphicalItem.IsMiddleSnapSupportedForHandler(canvas.SelectedHandler.Type))
                {
                    if (movingShape.ParentGraphicalItem != null)
                    {
                        return targetShape.ParentGraphicalItem.IsMiddleSnapSupportedWithShape(movingShape.ParentGraphicalItem);
                    }
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Returns the smallest rounded Y gap between matching features of the neighbour and the
        /// moving shape, and reports through the out flags which features gave it. Only features
        /// the moving shape supports are compared. Example: a centre gap of 12.4 rounds to 12 with
        /// flags Center. A top gap of 3 is smaller, giving 3 and Top. A bottom gap of 3 then ties,
        /// giving Top | Bottom.
        /// </summary>
        private double GetMinimumVerticalDistanceBetweenShapes(IDrawableShape targetShape, Rect transformRectOfMovingShape, SupportedPointSnappingTypeOnShape snappingTypeBetweenShapes, out SupportedPointSnappingTypeOnShape horizontalSnappingTypeBetweenShapes)
        {
            double num = 0.0;
            horizontalSnappingTypeBetweenShapes = SupportedPointSnappingTypeOnShape.None;
            if ((snappingTypeBetweenShapes & SupportedPointSnappingTypeOnShape.Center) != SupportedPointSnappingTypeOnShape.None)
            {
                Point shapePoint = new Point((transformRectOfMovingShape.Left + transformRectOfMovingShape.Right) / 2.0, (transformRectOfMovingShape.Top + transformRectOfMovingShape.Bottom) / 2.0);
                // Gaps are rounded to whole units, so nearly equal gaps tie and combine their
                // flags.
                num = Math.Round(Math.Abs(targetShape.GetShapePointFor(ShapePointTypes.Snapping).Y - shapePoint.Y));
                horizontalSnappingTypeBetweenShapes = SupportedPointSnappingTypeOnShape.Center;
            }
            // Edge comparisons are skipped only for a neighbour on an EDU-callout layer whose
            // snapping bounds match the moving shape's width and height to three decimals. Such a
            // pair is compared by centre alone.
            if (!Belridor.Gulliver.DomainObjects.FloorPlan.LayerTypeExtensions.IsLayerForEDUCallout(targetShape.LayerType) || (Math.Round(Belridor.Gulliver.FloorPlan.Drawing.DrawingExtensions.ToRect(targetShape.GetBounds(Belridor.Gulliver.FloorPlan.Drawing.Shapes.ShapeBoundsTypes.Snapping)).Width, 3) != Math.Round(transformRectOfMovingShape.Width, 3) || Math.Round(Belridor.Gulliver.FloorPlan.Drawing.DrawingExtensions.ToRect(targetShape.GetBounds(Belridor.Gulliver.FloorPlan.Drawing.Shapes.ShapeBoundsTypes.Snapping)).Height, 3) != Math.Round(transformRectOfMovingShape.Height, 3)))
            {
                if ((snappingTypeBetweenShapes & SupportedPointSnappingTypeOnShape.Top) != SupportedPointSnappingTypeOnShape.None)
                {
                    double num2 = Math.Round(Math.Abs(targetShape.GetBounds(ShapeBoundsTypes.Snapping).Top - transformRectOfMovingShape.Top));
                    // A strictly smaller gap replaces both the distance and the flags; an equal
                    // gap adds its flag.
                    if (num > num2)
                    {
                        num = num2;
                        horizontalSnappingTypeBetweenShapes = SupportedPointSnappingTypeOnShape.Top;
                    }
                    else if (num == num2)
                    {
                        horizontalSnappingTypeBetweenShapes |= SupportedPointSnappingTypeOnShape.Top;
                    }
                }
                if ((snappingTypeBetweenShapes & SupportedPointSnappingTypeOnShape.Bottom) != SupportedPointSnappingTypeOnShape.None)
                {
                    double num3 = Math.Round(Math.Abs(targetShape.GetBounds(ShapeBoundsTypes.Snapping).Bottom - transformRectOfMovingShape.Bottom));
                    if (num > num3)
                    {
                        num = num3;
                        horizontalSnappingTypeBetweenShapes = SupportedPointSnappingTypeOnShape.Bottom;
                    }
                    else if (num == num3)
                    {
                        horizontalSnappingTypeBetweenShapes |= SupportedPointSnappingTypeOnShape.Bottom;
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// X-axis counterpart: compares centre X, right edges and left edges, and returns the
        /// smallest rounded gap with the flags that reached it.
        /// </summary>
        private double GetMinimumHorizontalDistanceBetweenShapes(IDrawableShape targetShape, Rect transformRectOfMovingShape, SupportedPointSnappingTypeOnShape snappingTypeBetweenShapes, out SupportedPointSnappingTypeOnShape verticalSnappingTypeBetweenShapes)
        {
            double num = 0.0;
            verticalSnappingTypeBetweenShapes = SupportedPointSnappingTypeOnShape.None;
            if ((snappingTypeBetweenShapes & SupportedPointSnappingTypeOnShape.Center) != SupportedPointSnappingTypeOnShape.None)
            {
                Point shapePoint = new Point((transformRectOfMovingShape.Left + transformRectOfMovingShape.Right) / 2.0, (transformRectOfMovingShape.Top + transformRectOfMovingShape.Bottom) / 2.0);
                num = Math.Round(Math.Abs(targetShape.GetShapePointFor(ShapePointTypes.Snapping).X - shapePoint.X));
                verticalSnappingTypeBetweenShapes = SupportedPointSnappingTypeOnShape.Center;
            }
            // Same EDU-callout rule: a neighbour of equal size on that layer is matched by centre
            // only.
            if (!Belridor.Gulliver.DomainObjects.FloorPlan.LayerTypeExtensions.IsLayerForEDUCallout(targetShape.LayerType) || (Math.Round(Belridor.Gulliver.FloorPlan.Drawing.DrawingExtensions.ToRect(targetShape.GetBounds(Belridor.Gulliver.FloorPlan.Drawing.Shapes.ShapeBoundsTypes.Snapping)).Width, 3) != Math.Round(transformRectOfMovingShape.Width, 3) || Math.Round(Belridor.Gulliver.FloorPlan.Drawing.DrawingExtensions.ToRect(targetShape.GetBounds(Belridor.Gulliver.FloorPlan.Drawing.Shapes.ShapeBoundsTypes.Snapping)).Height, 3) != Math.Round(transformRectOfMovingShape.Height, 3)))
            {
                if ((snappingTypeBetweenShapes & SupportedPointSnappingTypeOnShape.Right) != SupportedPointSnappingTypeOnShape.None)
                {
                    // The right-edge gap replaces the centre gap only when strictly smaller, and
                    // adds Right when equal.
                    double num2 = Math.Round(Math.Abs(targetShape.GetBounds(ShapeBoundsTypes.Snapping).Right - transformRectOfMovingShape.Right));
                    if (num > num2)
                    {
                        num = num2;
                        verticalSnappingTypeBetweenShapes = SupportedPointSnappingTypeOnShape.Right;
                    }
                    else if (num == num2)
                    {
                        verticalSnappingTypeBetweenShapes |= SupportedPointSnappingTypeOnShape.Right;
                    }
                }
                if ((snappingTypeBetweenShapes & SupportedPointSnappingTypeOnShape.Left) != SupportedPointSnappingTypeOnShape.None)
                {
                    double num3 = Math.Round(Math.Abs(targetShape.GetBounds(ShapeBoundsTypes.Snapping).Left - transformRectOfMovingShape.Left));
                    if (num > num3)
                    {
                        num = num3;
                        verticalSnappingTypeBetweenShapes = SupportedPointSnappingTypeOnShape.Left;
                    }
                    else if (num == num3)
                    {
                        verticalSnappingTypeBetweenShapes |= SupportedPointSnappingTypeOnShape.Left;
                    }
                }
            }
            return num;
        }
    }
}
