/*
 * Lets the user draw an area as a polygon one click at a time. Each accepted click appends a
 * vertex to the active shape, a double-click finishes it, and the undo step removes the most
 * recent vertex or cancels the drawing when too few remain. While the mouse moves, the ghost
 * cursor image either follows the pointer or is pinned to the shape's reference point and
 * angularly snapped against the points already placed. The lastGhostImagePosition field is shared
 * by every ghost-moving path, so each move starts from where the ghost was last put. The
 * isLastPointAdded field links each click to the double-click that may follow it, and editing or
 * redrawing swaps the area's inner shape for a polygon that keeps the old line and colour
 * settings.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.FloorPlan.Configuration;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Belridor.Gulliver.DomainObjects;

    /// <summary>
    /// Represents a handler for drawing polygon shaped area on the canvas.
    /// </summary>
    internal class AreaPolygonHandler : AreaHandler
    {
        /// <summary>
        /// Gets or sets the last ghost image position.
        /// </summary>
        private Point lastGhostImagePosition;

        /// <summary>
        /// To track where last point is sucessfully added
        /// </summary>
        private bool isLastPointAdded;

        /// <summary>
        /// Initializes a new instance of the <see cref="AreaPolygonHandler"/> class.
        /// </summary>
        public AreaPolygonHandler()
        {
        }

        /// <summary>
        /// This method is used to normalize shape
        /// </summary>
        /// <param name="isOverLapping">specifies whether shape is over lapping or not</param>
        /// <returns>true or false</returns>
        protected override bool NormalizeShape(bool isOverLapping)
        {
            // The overlap flag is ignored; the result is whatever CommitShape reports.
            return this.CommitShape();
        }

        /// <summary>
        /// Gets the area shape to be drawn.
        /// </summary>
        /// <param name="referencePoint">The drawing point of the shape.</param>
        /// <returns>The area shape</returns>
        protected override AreaShape GetDrawingShape(Point referencePoint)
        {
            // The polygon is built from the reference point and then given the same point again
            // through AddPoint. Overlapping other areas is refused, but the outline may cross
            // itself.
            Polygon polygon = new Polygon(new Point[1] { referencePoint }) { BorderColor = AreaHandler.BorderColor, FillColor = AreaHandler.FillColor, IsOverlappingAllowed = false, CanSelfIntersect = true };
            polygon.AddPoint(referencePoint);

            return new AreaShape(polygon, this.Text);
        }

        /// <summary>
        /// Updates the drawing shape while mouse of the canvas.
        /// </summary>
        /// <param name="referencePoint">The drawing point of the shape.</param>
        protected override void UpdateDrawingShape(Point referencePoint)
        {
            // Only point-based shape data is extended, and the reference point is appended twice
            // on each call; any other shape data leaves the shape unchanged.
            PointData pointData = (activeDrawingShape as AreaShape).Shape.GetShapeData() as PointData;
            if (pointData != null)
            {
                pointData.Points.Add(referencePoint);
                pointData.Points.Add(referencePoint);
            }
        }

        /// <summary>
        /// Handles the drawing mode.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="eventArgs">The event arguments.</param>
        protected override void HandleDrawingMode(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {
            // Cleared first, so the flag reports only whether this click added a vertex;
            // HandleMouseDoubleClick reads it so a rejected click cannot finish the shape.
            isLastPointAdded = false;
            if (activeDrawingShape != null && DrawingUtilityFactory.GetDrawingUtility.CanAddPointInPolygonArea(canvas, activeDrawingShape))
            {
                canvas.ClearSelection();
                // The click position stored by the base handler is adjusted to avoid overlapping
                // other areas. The drawing utility's EmptyPoint comes back when no usable point
                // exists, and then nothing is appended.
                Point newPoint = this.GetOptimizedPointWithoutOverlapping(canvas, destinationClickPoint);
                if(newPoint != DrawingUtilityFactory.GetDrawingUtility.EmptyPoint)
                {
                    activeDrawingShape.AddPoint(newPoint);
                    isLastPointAdded = true;
                }
                // Intersection regions are redrawn even when the point was rejected, so the
                // display always matches the current outline.
                DrawingUtilityFactory.GetDrawingUtility.DrawIntersectRegions(canvas, activeDrawingShape);
            }
        }

        /// <summary>
        /// This method is used to revert last operation on the shape.
        /// </summary>
        /// <param name="canvas">The canvas object.</param>
        protected override void RevertLastCommit(DrawingCanvas canvas)
        {
            // The direct casts require the active shape to be an AreaShape holding point data; any
            // other state throws here.
            PointData polygonData = (PointData)((AreaShape)activeDrawingShape).ShapeData;

            // With more than two points the second-to-last one is removed and the last point
            // stays, so [A, B, C, M] becomes [A, B, M]. With two or fewer points the whole drawing
            // is cancelled instead.
            if (polygonData.Points.Count > 2)
            {
                polygonData.Points.RemoveAt(polygonData.Points.Count - 2);

                // Redrawn after the removal so neither the outline nor the intersection highlights
                // still show the removed vertex.
                activeDrawingShape.RefreshDrawing();
                DrawingUtilityFactory.GetDrawingUtility.DrawIntersectRegions(canvas, activeDrawingShape);
            }
            else
            {
                CancelDrawing(canvas);
            }
        }

        /// <summary>
        /// Handles the mouse double click event to finish drawing.
        /// </summary>
        /// <param name="canvas">The active canvas.</param>
        /// <param name="e">The mouse button event args.</param>
        protected override void HandleMouseDoubleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // Finishing uses the double-click position and happens only when the click just before
            // it added a vertex; otherwise the base handler decides.
            if (IsDrawingMode(polygonMode) && activeDrawingShape != null && isLastPointAdded)
            {
                NormalizeAreaAndContinueIfOverlap(canvas, e.GetPosition(canvas));
            }
            else
            {
                base.HandleMouseDoubleClick(canvas, e);
            }
        }

        /// <summary>
        /// Handles the key up event.
        /// </summary>
        /// <param name="canvas">The active canvas.</param>
        /// <param name="e">The key event args.</param>
        public override void HandleKeyUp(DrawingCanvas canvas, KeyEventArgs e)
        {
            // The base handler runs first. Afterwards Shift and Ctrl releases are always marked
            // handled, and other keys keep whatever the base set.
            base.HandleKeyUp(canvas, e);

            switch (e.Key)
            {
                case Key.LeftShift:
                case Key.RightShift:
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Render ghost image of the handler on the canvas.
        /// </summary>
        /// <param name="canvas">The actie Drawing Canvas</param>
        /// <param name="destinationPoint">The destination point.</param>
        protected override void RenderGhostImage(DrawingCanvas canvas, Point destinationPoint)
        {
            base.RenderGhostImage(canvas, destinationPoint);
            // The destination point the ghost was rendered at is recorded, so the next ghost move
            // starts from where the ghost actually is.
            lastGhostImagePosition = destinationPoint;
        }

        /// <summary>
        /// Calculate angular snapping with angular snapping behaviour activated
        /// </summary>
        /// <param name="canvas">The actie Drawing Canvas</param>
        /// <param name="e">mouse button event args</param>
        /// <param name="destinationPoint">The destination point of the mouse</param>
        /// <param name="referencePoint">The reference point of the shape</param>
        /// <param name="ghostImage">The ghost image of the shape which is going to be drawn</param>
        /// <param name="lastKnownPositionOfStamp">The last known position of stamp</param>
        /// <returns>The snapped point</returns>
        protected override Point CalculateAngularSnappedPoint(DrawingCanvas canvas, MouseEventArgs e, Point destinationPoint, Point referencePoint, CompositeShape ghostImage, Point lastKnownPositionOfStamp)
        {
            // Snapping applies only while drawing a polygon with no normalization pending; in
            // every other case the ghost moves straight to the pointer and that position is
            // remembered.
            if (IsDrawingMode(polygonMode) && !normalizeShapeRequired)
            {
                destinationPoint = this.CalculateAngularSnappedPointInternal(canvas, e, destinationPoint, referencePoint, ghostImage, lastKnownPositionOfStamp);
            }
            else
            {
                HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[1] { ghostImage }, destinationPoint, lastKnownPositionOfStamp);
                lastGhostImagePosition = destinationPoint;
            }

            return destinationPoint;
        }

        /// <summary>
        /// Calculate angular snapping with angular snapping behaviour activated
        /// </summary>
        /// <param name="canvas">The actie Drawing Canvas</param>
        /// <param name="e">mouse button event args</param>
        /// <param name="destinationPoint">The destination point of the mouse</param>
        /// <param name="referencePoint">The reference point of the shape</param>
        /// <param name="ghostImage">The ghost image of the shape which is going to be drawn</param>
        /// <param name="lastKnownPositionOfStamp">The last known position of stamp</param>
        /// <returns>The snapped point</returns>
        private Point CalculateAngularSnappedPointInternal(DrawingCanvas canvas, MouseEventArgs e, Point destinationPoint, Point referencePoint, CompositeShape ghostImage, Point lastKnownPositionOfStamp)
        {
            // The ghost is pinned to the reference point when the pointer sits exactly on it or
            // when the configuration overrides edge snapping; otherwise it just follows the
            // pointer.
            if (destinationPoint == referencePoint || FloorPlanShapeConfigurationManager.Instance.DefaultShapeConfigurationValues.OverrideEdgeSnapping)
            {
                HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[1] { ghostImage }, referencePoint, lastGhostImagePosition);
                lastGhostImagePosition = referencePoint;

                // Bitwise test: angular snapping must be among the enabled snapping behaviours.
                if ((SnappingUtility.Instance.SnappingBehaviour & SnappingBehaviour.Angular) == SnappingBehaviour.Angular)
                {
                    PointData pointData = (PointData)((AreaShape)activeDrawingShape).ShapeData;

                    // Needs at least two points so there is an earlier edge to snap against, and
                    // is skipped while the canvas has snapping turned off. When these checks fail,
                    // the unmodified pointer position is returned even though the ghost stays at
                    // the reference point.
                    if (canvas.SnappingType != SnappingType.None && pointData.Points.Count > 1)
                    {
                        canvas.SnappingType = SnappingType.AngularSnapping;
                        destinationPoint = canvas.SnapObjectOnMove(e, new AngularSnappingData(pointData), ghostImage, 15, null);
                    }
                }
            }
            else
            {
                HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[1] { ghostImage }, destinationPoint, lastGhostImagePosition);
                lastGhostImagePosition = destinationPoint;
            }

            return destinationPoint;
        }

        /// <summary>
        /// Gets the resource preset at application level.
        /// </summary>
        /// <returns>The path of the resource.</returns>
        protected override string GetGhostImageResource()
        {
            // Resource key of the cursor image used as this handler's ghost.
            return "AreaPolygonCursor";
        }

        /// <summary>
        /// resetLinkedShape or Resets polygon areashape while editing - improved editing.
        /// This method converts both perpendicular and rectangle area to polygonal area on every 
        /// area edit. Resulted polygon conversion has 90 degree corners which will not form a perfect rectangle when editing 
        /// the rectangle shape with its extracted points.
        /// </summary>
        protected override void ResetForEditing()
        {
            base.ResetForEditing();
            AreaShape areaShape = activeDrawingShape as AreaShape;

            // Only non-point shape data, such as a rectangle, is converted; an area already held
            // as a polygon is left as it is.
            if (!(areaShape.Shape.GetShapeData() is PointData))
            {
                // When a shape transform is set, its transformed bounding box is used rather than
                // the untransformed bounds.
                Rect rect = areaShape.ShapeTransform != null ? areaShape.ShapeTransform.TransformBounds(areaShape.GetBounds().ToRect()) : areaShape.GetBounds().ToRect();
                // The new polygon is built from the four corners of those bounds. It carries over
                // fill, border, dash and line width.
                Polygon polygon = new Polygon(new[]
                {
                    new Point(rect.Left, rect.Top),
                    new Point(rect.Right, rect.Top),
                    new Point(rect.Right, rect.Bottom),
                    new Point(rect.Left, rect.Bottom)
                })
                { FillColor = areaShape.ShapeData.FillColor,
                    BorderColor = areaShape.ShapeData.BorderColor,
                    DashOffset = areaShape.ShapeData.DashOffset,
                    DashWidth = areaShape.ShapeData.DashWidth,
                    LineWidth = areaShape.ShapeData.LineWidth,
                    ParentGraphicalItem = activeDrawingShape.ParentGraphicalItem,
                    CanSelfIntersect = true
                };

                areaShape.ResetShape(polygon);
            }
        }

        /// <summary>
        /// Resets polygon area before redrawing.
        /// This marks shape to reset to redraw it again. 
        /// </summary>
        protected override void ResetForRedrawing()
        {
            // Whatever shape the area had, it is replaced by an empty polygon that keeps only the
            // style values, so the next clicks build the outline from scratch.
            base.ResetForRedrawing();
            AreaShape areaShape = activeDrawingShape as AreaShape;
            PointData pointData = new PointData
            {
                FillColor = areaShape.ShapeData.FillColor,
                BorderColor = areaShape.ShapeData.BorderColor,
                DashOffset = areaShape.ShapeData.DashOffset,
                DashWidth = areaShape.ShapeData.DashWidth,
                LineWidth = areaShape.ShapeData.LineWidth
            };
            Polygon polygon = new Polygon(pointData) { ParentGraphicalItem = activeDrawingShape.ParentGraphicalItem, CanSelfIntersect = true };
            areaShape.ResetShape(polygon);
        }
    }
}
