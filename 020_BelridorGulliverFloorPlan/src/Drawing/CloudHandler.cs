/*
 * Turns mouse and key input on the drawing canvas into cloud annotation shapes, and moves or
 * resizes cloud shapes that are already selected. A shape begins on the first single click. A drag
 * larger than the minimum size on mouse up becomes a four-corner rectangle and is committed at
 * once. Otherwise later clicks add points until a double click, Enter, Escape on the last point,
 * or Delete ends it. Throughout, a zoom-scaled icon shape follows the mouse in place of the system
 * cursor. The polygonMode field selects what move, up and key events do, and ResetInternal returns
 * everything to None after a shape is committed or cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Points of the shape being drawn are kept as the committed vertices followed by one trailing
    /// point that follows the mouse, so the list always holds at least two points while drawing.
    /// </summary>
    internal class CloudHandler : ShapeHandlerBase
    {
        /// <summary>
        /// Position the ghost image was last moved to on the snapping path; the next move is
        /// computed relative to it.
        /// </summary>
        private Point lastGhostImagePosition;
        private CloudAnnotationTemplate cloudTemplate;

        public CloudAnnotationTemplate CloudTemplate
        {
            get => this.cloudTemplate;
            set
            {
                // Only a different template instance triggers a commit, so assigning the same
                // template again leaves an unfinished shape untouched.
                if (!ReferenceEquals(this.cloudTemplate, value))
                {
                    // Any shape still being drawn is finished with the old template before the new
                    // one is stored, so it never mixes two templates.
                    CommitShape();
                    this.cloudTemplate = value;
                }
            }
        }

        public override Cursor Cursor
        {
            get => this.cursor;
        }

        /// <summary>
        /// Icon shape drawn under the mouse instead of a system cursor; it is null after the mouse
        /// leaves the canvas or the handler exits.
        /// </summary>
        private CompositeShape ghostImage = null;
        /// <summary>
        /// Offset in screen pixels; CreateGhostImage divides it by the zoom scale so the on-screen
        /// offset stays the same at every zoom.
        /// </summary>
        private const double ghostImageOffset = -11;
        /// <summary>
        /// True only while the ghost image is actually added to the canvas; DeleteGhostImage and
        /// RenderGhostImage keep it in step.
        /// </summary>
        bool isGhostImageRenederedOnCanvas;
        private Point lastReferencePoint;
        protected Cursor cursor;
        /// <summary>
        /// Canvas position the ghost image was last placed at, used as the "from" point when it is
        /// moved again.
        /// </summary>
        private Point lastKnownPositionOfStamp = new Point();
        protected CloudDrawingMode polygonMode = CloudDrawingMode.None;
        /// <summary>
        /// Set by the first click of a new shape; the following mouse up then decides whether a
        /// drag made a rectangle or click-by-click drawing continues.
        /// </summary>
        private bool isStartDrawingRequiredOnMouseUp;
        /// <summary>
        /// Last ghost-image position seen in HandleMouseMove; single clicks and HandleDrawingMode
        /// use it instead of the raw mouse position.
        /// </summary>
        protected Point destinationClickPoint = new Point(0, 0);
        /// <summary>
        /// Index of the tracker grabbed for resizing, or -1 while none has been picked.
        /// </summary>
        protected int lastTrackerIndex = -1;
        protected bool normalizeShapeRequired = false;
        private Point pointWithoutOverlapping = new Point(0, 0);
        private const double doubleClickTime = 250;
        /// <summary>
        /// Previous mouse position; move operations shift shapes by the difference from it, and it
        /// is updated after each step so the shifts add up.
        /// </summary>
        protected Point mouseClickPoint = new Point(0, 0);
        private Point lastTrackerPoint;
        /// <summary>
        /// Both limits are strict: a drag must exceed 10 units in width and in height to become a
        /// rectangle.
        /// </summary>
        private const int MinimumHeight = 10;
        private const int MinimumWidth = 10;

        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            // With a null canvas nothing is set up, including the layer and cursor state.
            if (canvas != null)
            {
                canvas.BringLayerToTop(LayerType.CloudAnnotation);
                // The system cursor is hidden because the ghost image stands in for it.
                this.cursor = Cursors.None;
                canvas.SetCursor(Cursor);
                LayerInfo cloudAnnotationLayer = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.CloudAnnotation);
                cloudAnnotationLayer.LayerState = LayerState.On;
                Singleton<LayerOpacityManager>.Instance.ApplyLayerOpactiyFor(this.Type, canvas);
                canvas.ClearSelection();
                // The snapping type comes from the canvas's currently selected handler, not from
                // this instance.
                canvas.SnappingType = canvas.SelectedHandler.Type.GetSnappingType();
            }
        }
        public override void Exit(DrawingCanvas canvas)
        {
            // Base cleanup runs first; the cloud layer, ghost image and any open shape are then
            // handled here.
            base.Exit(canvas);
            if (canvas != null)
            {
                canvas.SendLayerToBack(LayerType.CloudAnnotation);
                canvas.ClearSnapping();
            }
            if (ghostImage != null)
            {
                DeleteGhostImage(canvas);
                this.ghostImage.Dispose();
                this.ghostImage = null;
            }
            // A shape still in progress is committed rather than discarded when the tool is left.
            if (IsDrawingMode(this.polygonMode))
            {
                this.ReleaseDrawing(canvas);
            }
        }

        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            // The reference point is added twice: the first copy is the fixed start vertex and the
            // second is the trailing point that later mouse moves update.
            PointData shapeData = new PointData();
            shapeData.Points.Add(referencePoint);
            shapeData.Points.Add(referencePoint);
            CompositeShapeData compositeData = new CompositeShapeData(shapeData);
            activeDrawingShape = DrawingShapeCreator.CreateShapeForGraphicalCloud(compositeData, CloudTemplate, DrawingType.DrawingOnCanvas);
            return activeDrawingShape;
        }

        protected override void AddShapeInCanvas(IDrawableShape shape, DrawingCanvas canvas)
        {
            // The layer is looked up with the current template, so shapes drawn with different
            // templates can land on different layer entries.
            LayerInfo layerInfo = canvas.GetLayerInfo(shape.LayerType, CloudTemplate);
            canvas.AddShape(shape, layerInfo);
        }

        protected void RevertLastCommit(DrawingCanvas canvas)
        {
            // Points.Count - 2 is the last committed vertex; the last entry is the trailing mouse
            // point and is kept. For points A, B, trail, B is removed and A, trail remain.
            PointData compositePointData = (PointData)((CompositeShape)this.activeDrawingShape).Shape.GetShapeData();
            if (compositePointData.Points.Count > 2)
            {
                compositePointData.Points.RemoveAt(compositePointData.Points.Count - 2);
                activeDrawingShape.RefreshDrawing();
            }
            else
            {
                CancelDrawing(canvas);
            }
        }

        protected void RenderGhostImage(DrawingCanvas canvas, Point destinationPoint)
        {
            if (canvas != null)
            {
                // Recreation is switched off so the refresh only redraws the existing child
                // rectangle with the icon brush.
                ghostImage.IsChildShapeRecreationRequired = false;
                ghostImage.RefreshDrawing();
                DrawingUtilityFactory.GetDrawingUtility.SetPropertiesForGhostImage(ghostImage);
                canvas.AddShape(ghostImage);
                // The ghost is moved so that its first tracker point lands on the destination
                // point.
                HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { ghostImage }, destinationPoint, ghostImage.TrackerRectangles[0].GetTrackerPoint());
                lastKnownPositionOfStamp = destinationPoint;
                lastGhostImagePosition = destinationPoint;
                cursor = Cursors.None;
                canvas.SetCursor(Cursor);
                isGhostImageRenederedOnCanvas = true;
            }
        }

        protected void HandleMouseDoubleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // A double click only finishes a shape while one is being drawn; otherwise it is
            // ignored.
            if (IsDrawingMode(polygonMode) && activeDrawingShape != null)
            {
                ReleaseDrawing(canvas);
            }
        }

        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
        {
            // A zoom or opacity change rebuilds the ghost so its size and offset are recomputed
            // for the new zoom. It is put back on the canvas only if it was visible before.
            CreateGhostImage(canvas, Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas), recreate: true, render: isGhostImageRenederedOnCanvas);
            if (canvas != null)
            {
                canvas.SetCursor(Cursor);
            }
        }

        public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            // Each time the mouse enters, a new ghost image is built, because HandleMouseLeave
            // disposed the previous one.
            CreateGhostImage(canvas, Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));
            if (this.activeDrawingShape != null)
            {
                // The trailing point jumps to where the mouse came back in, so the preview edge
                // does not point to where it left.
                lastReferencePoint = e.GetPosition(canvas);
                UpdateActiveDrawingShape(canvas, lastReferencePoint);
            }
            base.HandleMouseEnter(canvas, e);
        }

        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {

            // The ghost is removed from the canvas before being disposed and dropped; the next
            // HandleMouseEnter creates a new one.
            DeleteGhostImage(canvas);
            this.ghostImage?.Dispose();
            this.ghostImage = null;
            canvas.ClearSnapping();
            base.HandleMouseLeave(canvas, e);
        }

        public override void HandleLostMouseCapture(DrawingCanvas canvas)
        {
            base.HandleLostMouseCapture(canvas);
            // A move or resize still active when capture is lost is completed here. It is recorded
            // as a revertable operation and the selection rectangle is refreshed.
            if (polygonMode == CloudDrawingMode.Move)
            {
                HandlerCommonFuncitons.ReleaseShapesMove(canvas, canvas.SelectedShapes, pointWithoutOverlapping, mouseClickPoint);
                polygonMode = CloudDrawingMode.None;
                canvas.StartRevertableOperationOnSelectedShape();
                DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
            }
            else if (polygonMode == CloudDrawingMode.Resize)
            {
                HandlerCommonFuncitons.ReleaseShapesResize(canvas, this.lastTrackerPoint, this.lastTrackerIndex);
                // The tracker index is cleared so the next resize has to find a tracker again.
                this.lastTrackerIndex = -1;
                polygonMode = CloudDrawingMode.None;
                canvas.StartRevertableOperationOnSelectedShape();
                DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
            }
        }

        private void DeleteGhostImage(DrawingCanvas canvas)
        {
            // Does nothing unless the ghost is on the canvas, so repeated calls are harmless.
            if (isGhostImageRenederedOnCanvas)
            {
                ghostImage.RemoveFromCanvas();
                if (canvas != null)
                {
                    cursor = null;
                    canvas.SetCursor(Cursor);
                }
                isGhostImageRenederedOnCanvas = false;
            }
        }

        protected void UpdateActiveDrawingShape(DrawingCanvas canvas, Point referencePoint)
        {
            if (activeDrawingShape != null)
            {
                // Moves the trailing point of the shape in progress; with no shape in progress
                // nothing happens.
                activeDrawingShape.UpdatePosition(referencePoint);
            }
        }

        protected Point CalculateAngularSnappedPoint(DrawingCanvas canvas, MouseEventArgs e, Point destinationPoint, Point referencePoint, CompositeShape ghostImage, Point lastKnownPositionOfStamp)
        {
            // Angular snapping applies only while drawing and when no normalization is pending.
            // Otherwise the ghost is simply moved from its last known stamp position to the
            // destination.
            if (IsDrawingMode(polygonMode) && !normalizeShapeRequired)
            {
                destinationPoint = CalculateAngularSnappedPointInternal(canvas, e, destinationPoint, referencePoint, ghostImage);
            }
            else
            {
                HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { ghostImage }, destinationPoint, lastKnownPositionOfStamp);
                lastGhostImagePosition = destinationPoint;
            }
            return destinationPoint;
        }

        private Point CalculateAngularSnappedPointInternal(DrawingCanvas canvas, MouseEventArgs e, Point destinationPoint, Point referencePoint, CompositeShape ghostImage)
        {
            // The ghost is first placed on the unsnapped reference point so that snapping starts
            // from where the mouse really is.
            HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { ghostImage }, referencePoint, lastGhostImagePosition);
            lastGhostImagePosition = referencePoint;
            PointData shapeData = (PointData)((CompositeShapeData)activeDrawingShape.GetShapeData()).ShapeData;

            // Smart snapping, when chosen, takes priority and angular snapping is skipped.
            if (canvas.SnappingType != SnappingType.SmartSnapping)
            {
                // Angular snapping needs an existing vertex to measure the angle from, which is
                // why more than one point is required. This always holds once drawing has started.
                if (shapeData.Points.Count > 1)
                {
                    canvas.SnappingType = SnappingType.AngularSnapping;
                    destinationPoint = canvas.SnapObjectOnMove(e, new AngularSnappingData(shapeData), ghostImage);
                }
            }
            return destinationPoint;
        }

        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // The test-mode check lets automated tests stand in for a real double click; click
            // counts above 2 fall through to neither branch.
            if (e.ClickCount == 2 || UtilityFunctions.IsMouseDoubleClickedInTestMode(e))
            {
                HandleMouseDoubleClick(canvas, e);
            }
            else if (e.ClickCount == 1)
            {
                HandleMouseSingleClick(canvas, e);
            }
        }

        protected void HandleMouseSingleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            Point mousePosition = e.GetPosition(canvas);
            // While the ghost is shown, the click uses the last position from HandleMouseMove
            // (destinationClickPoint), so the vertex lands where the ghost is.
            if (isGhostImageRenederedOnCanvas)
            {
                mousePosition = destinationClickPoint;
            }
            canvas.ClearSelection();
            if (!IsDrawingMode(polygonMode))
            {
                // The first click creates the shape and sets Drawing. It also arms the mouse-up
                // check that may turn a drag into a rectangle.
                StartDrawing(canvas, mousePosition);
                polygonMode = CloudDrawingMode.Drawing;
                isStartDrawingRequiredOnMouseUp = true;
            }
            else
            {
                HandleDrawingMode(canvas, e);
            }
            DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
            // Every click is recorded as a revertable operation on the selection, whether it
            // started a shape or added a point.
            canvas.StartRevertableOperationOnSelectedShape();
            mouseClickPoint = mousePosition;
        }
        protected bool IsValidShape()
        {
            // Only the first two points are compared: the start vertex and the trailing drag
            // point. E.g. a drag from (100,100) to (115,108) gives width 15 and height 8, so it
            // fails on height.
            IList<Point> shapePoints = ((PointData)((CompositeShapeData)(activeDrawingShape.GetShapeData())).ShapeData).Points;
            if ((Math.Abs(shapePoints[0].X - shapePoints[1].X) > MinimumWidth)
                && (Math.Abs(shapePoints[0].Y - shapePoints[1].Y) > MinimumHeight))
            {
                return true;
            }
            return false;
        }

        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // Only the mouse up that follows the click that started a shape takes this path. Later
            // mouse ups during click drawing use the else branch.
            if (isStartDrawingRequiredOnMouseUp)
            {
                // A drag too small in either direction is not turned into a rectangle. The shape
                // stays in Drawing mode, so later clicks add points to it.
                if (IsValidShape())
                {
                    IList<Point> r = ((PointData)((CompositeShapeData)(this.activeDrawingShape.GetShapeData())).ShapeData).Points;
                    Point topLeft = r[0];
                    // The corners are r[0], (r[0].X, r[1].Y), r[1], (r[1].X, r[0].Y), which go
                    // round the rectangle. E.g. r[0]=(0,0) and r[1]=(40,30) give (0,0), (0,30),
                    // (40,30), (40,0).
                    Point topRight = new Point(r[0].X, r[1].Y);
                    Point bottomRight = r[1];
                    Point bottomLeft = new Point(r[1].X, r[0].Y);
                    activeDrawingShape.UpdatePosition(topRight);
                    activeDrawingShape.AddPoint(bottomRight);
                    activeDrawingShape.AddPoint(bottomLeft);
                    activeDrawingShape.AddPoint(bottomLeft);
                    // The rectangle is committed at once; ReleaseDrawing also resets the mode, so
                    // the next line sets None again.
                    this.ReleaseDrawing(canvas);
                    polygonMode = CloudDrawingMode.None;

                }
                // Cleared in both cases, so a failed drag never re-runs this check on later mouse
                // ups.
                isStartDrawingRequiredOnMouseUp = false;
            }
            else
            {
                // Move needs the canvas to hold capture, but Resize releases capture either way.
                // The mode is cleared only after ReleaseMouseCapture, so any lost-capture handling
                // inside that call still sees Move or Resize.
                if ((canvas.IsMouseCaptured && polygonMode == CloudDrawingMode.Move) || polygonMode == CloudDrawingMode.Resize)
                {
                    canvas.ReleaseMouseCapture();
                    polygonMode = CloudDrawingMode.None;
                }
                else if (IsDrawingMode(polygonMode))
                {
                    // While points are being clicked, the mouse up is marked handled so other
                    // handlers do not act on it.
                    e.Handled = true;
                }
                else
                {
                    polygonMode = CloudDrawingMode.None;
                }
            }
        }

        protected bool HandleCloudResize(DrawingCanvas canvas, IDrawableShape currentShape, Point referencePoint)
        {
            bool result = false;
            List<Tracker> trackers = currentShape.TrackerRectangles;
            // Only the first tracker that contains the point is used; if none does, the mode and
            // tracker state are left unchanged and false is returned.
            if (trackers.Any(rect => rect.Contains(referencePoint)))
            {
                Tracker tracker = trackers.Find(rect => rect.Contains(referencePoint));
                // The tracker point and index are stored for ResizeSelectedShapes and for
                // ReleaseShapesResize when capture is lost.
                this.lastTrackerPoint = tracker.GetTrackerPoint();
                this.lastTrackerIndex = trackers.IndexOf(tracker);
                this.polygonMode = CloudDrawingMode.Resize;
                canvas.ClearSelection();
                // The resized shape becomes the only selected shape, because the shared resize
                // helpers act on the selection.
                canvas.SelectShapes(new List<IDrawableShape>() { currentShape }, true);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Only Drawing counts as drawing in IsDrawingMode; Resize and Move work on shapes that are
        /// already committed.
        /// </summary>
        protected enum CloudDrawingMode
        {
            None,
            Resize,
            Move,
            Drawing
        }

        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            Point referencePoint = e.GetPosition(canvas);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                switch (polygonMode)
                {
                    case CloudDrawingMode.Resize:
                        {
                            // A tracker index of -1 means no tracker was grabbed yet, so the first
                            // selected shape is checked for a tracker under the mouse.
                            bool isMouseCaptured = lastTrackerIndex != -1;
                            if (!isMouseCaptured)
                            {
                                IDrawableShape currentShape = canvas.SelectedShapes.FirstOrDefault();
                                if (currentShape != null)
                                {
                                    isMouseCaptured = this.HandleCloudResize(canvas, currentShape, referencePoint);
                                }
                            }
                            if (isMouseCaptured)
                            {
                                canvas.CaptureMouse();
                                HandlerCommonFuncitons.ResizeSelectedShapes(canvas, referencePoint, lastTrackerIndex);
                            }
                            else
                            {
                                canvas.ReleaseMouseCapture();
                                polygonMode = CloudDrawingMode.None;
                            }
                        }
                        break;
                    case CloudDrawingMode.Move:
                        {
                            canvas.CaptureMouse();
                            // While shapes are dragged, the ghost is hidden and a move cursor is
                            // shown in its place.
                            DeleteGhostImage(canvas);
                            cursor = Cursors.SizeAll;
                            canvas.SetCursor(Cursor);
                            // Shapes move by the distance from the previous position;
                            // mouseClickPoint is then updated below, so each step adds only the
                            // new distance.
                            HandlerCommonFuncitons.MoveSelectedShapes(canvas.SelectedShapes, referencePoint, mouseClickPoint);
                        }
                        break;
                    default:
                        break;
                }
                mouseClickPoint = referencePoint;
            }

            Point destinationPoint = referencePoint;

            if (ghostImage != null)
            {
                // Ghost handling is skipped when the mouse is outside the canvas, and
                // destinationClickPoint keeps its last value.
                if (canvas.IsPointWithinCanvas(destinationPoint))
                {
                    canvas.SnappingType = Type.GetSnappingType();
                    // A ghost that sticks out past the canvas edge is hidden. Snapping is cleared
                    // only when no button is held, so a drag in progress keeps its snapping.
                    if (isGhostImageRenederedOnCanvas && !IsGhostImageWithinCanvas(canvas) && polygonMode != CloudDrawingMode.Move)
                    {
                        DeleteGhostImage(canvas);
                        if (e.LeftButton == MouseButtonState.Released)
                        {
                            canvas.ClearSnapping();
                        }
                    }
                    else if (polygonMode != CloudDrawingMode.Move && polygonMode != CloudDrawingMode.Resize)
                    {
                        // CreateGhostImage reuses the existing ghost, applies the offset for the
                        // current zoom, and renders it at the mouse.
                        this.CreateGhostImage(canvas, Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));
                    }
                    if (polygonMode == CloudDrawingMode.Resize)
                    {
                        DeleteGhostImage(canvas);
                        // Resizing removes the ghost and resizes the selection with the tracker
                        // grabbed earlier.
                        HandlerCommonFuncitons.ResizeSelectedShapes(canvas,destinationPoint, lastTrackerIndex);
                    }
                    destinationPoint = CalculateAngularSnappedPoint(canvas, e, destinationPoint, referencePoint, ghostImage, lastKnownPositionOfStamp);
                    lastKnownPositionOfStamp = destinationPoint;
                    lastReferencePoint = referencePoint;

                    if (!isGhostImageRenederedOnCanvas && polygonMode != CloudDrawingMode.Resize)
                    {
                        if (referencePoint.X != destinationPoint.X || referencePoint.Y != destinationPoint.Y)
                        {
                            CreateGhostImage(canvas, destinationPoint);
                        }
                    }

                    DrawingUtilityFactory.GetDrawingUtility.SetRotationTranformOnShape(ghostImage);
                    // Stored for the next single click, so a new vertex goes where the ghost was
                    // last shown.
                    destinationClickPoint = destinationPoint;
                }
            }

            // When normalizeShapeRequired is set, the trailing point is not moved by the mouse.
            if (!normalizeShapeRequired)
            {
                UpdateActiveDrawingShape(canvas, destinationPoint);
            }
        }
        private void UpdateCanvasCursor(DrawingCanvas canvas)
        {
            IDrawableShape shapeAtClickPoint = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, destinationClickPoint, SupportedFeatureType.Selection) as IDrawableShape;
            // UInt16.MaxValue is used as a marker for "no shape, or a shape with no parent item"
            // at the point.
            GraphicalItemType itemType = (shapeAtClickPoint != null && shapeAtClickPoint.ParentGraphicalItem != null) ? shapeAtClickPoint.ParentGraphicalItem.GraphicalItemType : (GraphicalItemType)UInt16.MaxValue;

            // Applies only to a cloud shape other than the one being drawn, so hovering the shape
            // in progress never swaps the cursor.
            if ((!ReferenceEquals(shapeAtClickPoint, activeDrawingShape)) && itemType == GraphicalItemType.Cloud)
            {
                if (shapeAtClickPoint.IsSelected)
                {
                    List<Tracker> trackers = shapeAtClickPoint.TrackerRectangles;
                    var selectedTrackers = trackers.Where(rect => rect.Contains(this.destinationClickPoint)).FirstOrDefault();
                    int trackerIndex = trackers.IndexOf(selectedTrackers);
                    // Over a tracker of a resizable shape the tracker's own cursor is shown.
                    // Snapping is cleared only when that cursor exists.
                    if (shapeAtClickPoint.IsResizable && trackerIndex != -1)
                    {
                        Cursor cursorToMove = shapeAtClickPoint.GetTrackerCursor(trackerIndex);
                        if (cursorToMove != null)
                        {
                            canvas.ClearSnapping();
                        }
                        DeleteGhostImage(canvas);
                        canvas.SetCursor(cursorToMove);
                    }
                    else
                    {
                        canvas.ClearSnapping();
                        DeleteGhostImage(canvas);
                        cursor = Cursors.SizeAll;
                        canvas.SetCursor(Cursor);
                    }
                }
                else
                {
                    // Over a cloud shape that is not selected, the ghost is hidden and a null
                    // cursor is passed to the canvas.
                    DeleteGhostImage(canvas);
                    canvas.SetCursor(null);
                }
            }
            else if (itemType == (GraphicalItemType)UInt16.MaxValue)
            {
                canvas.SetCursor(Cursor);
            }
        }

        private bool IsGhostImageWithinCanvas(DrawingCanvas canvas)
        {
            // Checks the ghost's extent, not just the mouse point, so it is hidden before it
            // crosses the edge.
            return DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, ghostImage);
        }

        protected void HandleDrawingMode(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {
            // The point comes from the last mouse move, not from the event arguments, which are
            // not read.
            AddPoint(destinationClickPoint);
        }

        private void AddPoint(Point point)
        {
            // With no shape in progress the click adds nothing.
            if (activeDrawingShape != null)
            {
                activeDrawingShape.AddPoint(point);
            }
        }

        protected bool IsDrawingMode(CloudDrawingMode mode)
        {
            return mode == CloudDrawingMode.Drawing;
        }

        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            // Keys act on the shape only while one is being drawn. Keys left unhandled go to the
            // base handler.
            if (IsDrawingMode(this.polygonMode) && activeDrawingShape != null)
            {
                if (e.Key == Key.Escape)
                {
                    // Escape removes the last vertex, or cancels the whole shape when only the
                    // start vertex is left.
                    RevertLastCommit(canvas);
                    e.Handled = true;
                }
                else if (e.Key == Key.Enter)
                {
                    ReleaseDrawing(canvas);
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete)
                {
                    CancelDrawing(canvas);
                    e.Handled = true;
                }
                // This is a separate if, not an else-if, so Shift turns off snapping without
                // conflicting with the keys above.
                if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                {
                    canvas.SnappingType = SnappingType.NoSnapping;
                    e.Handled = true;
                }
            }
            if (!e.Handled)
            {
                base.HandleKeyDown(canvas, e);
            }
        }

        private void ReleaseDrawing(DrawingCanvas canvas)
        {
            // Commit decides whether the shape is kept; if not, it is deleted from the canvas and
            // nothing is reported.
            bool addShape = activeDrawingShape.Commit(true, false);
            if (addShape)
            {
                // The shape-added command is raised before the base bookkeeping in
                // CommitActiveDrawingShape runs.
                canvas.RaiseShapeAddedCommand(activeDrawingShape, this);
                CommitActiveDrawingShape();
            }
            else
            {
                canvas.DeleteShape(activeDrawingShape);
            }
            // Runs on both paths, so after this activeDrawingShape is null and the next click
            // starts a new shape.
            ResetInternal(canvas);
        }

        private void CommitShape()
        {
            if (IsDrawingMode(this.polygonMode) && activeDrawingShape != null)
            {
                // Uses the canvas the shape is attached to, because the template setter has no
                // canvas of its own. A shape with no parent canvas stays as it is.
                DrawingCanvas canvas = activeDrawingShape.GetParentDrawingCanvas();
                if (canvas != null)
                {
                    ReleaseDrawing(canvas);
                }
            }
        }

        private void CancelDrawing(DrawingCanvas canvas)
        {
            // The shape is removed outright with no commit, and the handler goes back to idle.
            canvas.DeleteShape(activeDrawingShape);
            ResetInternal(canvas);
        }

        protected void CreateGhostImage(DrawingCanvas canvas, Point destinationPoint, bool recreate = false, bool render = true)
        {
            // Recreate throws away the current ghost, so the icon and its size are rebuilt for the
            // current zoom.
            if (recreate)
            {
                if (ghostImage != null)
                {
                    ghostImage.RemoveFromCanvas();
                    ghostImage.Dispose();
                }

                ghostImage = null;
            }
            double zoomLevel = Singleton<DrawingCommonData>.Instance.ZoomLevel;
            // The zoom level is treated as a percentage. E.g. zoom 200 gives scale 2, so a
            // 32-pixel-wide icon becomes a 16-unit rectangle, which shows as 32 pixels again on
            // screen.
            double scaleFactor = zoomLevel / ((double)100.0);

            if (ghostImage == null)
            {
                XAMLIconProvider converter = new XAMLIconProvider();
                CanvasImage image = converter.GetCanvasImage(new ControlStaticImageParam(this.GetGhostImageResource()));
                // The brush is cloned so the ghost does not share the provider's image brush.
                System.Windows.Media.Brush brush = image.Image.Clone();
                Rectangle rect = new Rectangle(new RectangleData(0, 0, image.Width / scaleFactor, image.Height / scaleFactor))
                {
                    FillBrush = brush,
                    BorderColor = System.Windows.Media.Colors.Transparent,
                    SupportedFeatureType = SupportedFeatureType.None

                };
                // The icon rectangle is wrapped in a composite whose only feature is Move, which
                // lets the shared move helpers move it. The inner rectangle supports nothing, so
                // it is not picked by selection.
                CompositeShape shape = new CompositeShape(new Rectangle() { BorderColor = System.Windows.Media.Colors.Transparent },
                                                            new SinglePointData(), UIElementShapeType.Unknown) { SupportedFeatureType = SupportedFeatureType.Move };
                shape.AddShape(rect);
                rect.RefreshDrawing();
                shape.RefreshDrawing();
                ghostImage = shape;
            }
            // The offset is reapplied on every call, so a reused ghost also picks up the current
            // zoom. E.g. at scale 2 it becomes (-5.5, -5.5).
            ghostImage.Offset = new Vector(ghostImageOffset / scaleFactor, ghostImageOffset / scaleFactor);
            if (render)
            {
                this.RenderGhostImage(canvas, destinationPoint);
            }
        }

        protected string GetGhostImageResource()
        {
            return "CloudPolygonCursor";
        }

        private void ResetInternal(DrawingCanvas canvas)
        {
            // Clearing the shape and the mouse-up flag here means no later event can touch a shape
            // that was just committed or deleted.
            activeDrawingShape = null;
            isStartDrawingRequiredOnMouseUp = false;
            polygonMode = CloudDrawingMode.None;
            canvas.ClearSnapping();
        }

    }
}
