/*
 * Lets the user outline floor-plan perimeters as polygons and move or resize them, all driven by
 * canvas mouse and key events. A ghost image follows the pointer in place of the system cursor,
 * and its position is what clicks use once it is shown. The first click arms drawing and the
 * mouse-up starts a polygon, and later clicks append points, with angular snapping once two points
 * exist. The outline ends by double-click, Enter, a template change or leaving the tool, and
 * `polygonMode` decides which of drawing, moving or resizing every event applies to.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    using CoreInfrastructure;
    using DomainObjects;
    using DomainObjects.FloorPlan;

    using Belridor.Gulliver.FloorPlan.Drawing.Layers;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;

    using UIFramework.WpfCore;

    /// <summary>
    /// Keeps one polygon in progress in the inherited `activeDrawingShape` and one ghost image, and
    /// all its mode changes go through `polygonMode`.
    /// </summary>
    internal class PerimeterHandler : ShapeHandlerBase
    {
        #region -- Fields --

        /// <summary>
        /// Where the ghost image was last placed on the snapping path, so the next move can be
        /// given as a shift from this point.
        /// </summary>
        private Point lastGhostImagePosition;

        private PerimeterAnnotationTemplate perimeterTemplate;

        private CompositeShape ghostImage;

        /// <summary>
        /// Shift applied to the ghost image on both axes, divided by the zoom factor so it stays
        /// the same on screen at every zoom.
        /// </summary>
        private const double ghostImageOffset = -11.0;

        /// <summary>
        /// True only between `RenderGhostImage` and `DeleteGhostImage`, and it guards removing the
        /// ghost image and restoring the cursor.
        /// </summary>
        private bool isGhostImageRenederedOnCanvas = false;

        private Point lastReferencePoint;

        protected Cursor cursor;

        /// <summary>
        /// Position the ghost image was last moved to, used as the starting point when it is moved
        /// again outside drawing mode.
        /// </summary>
        private Point lastKnownPositionOfStamp = new Point(0, 0);

        /// <summary>
        /// Last pointer position after snapping, set on each mouse move inside the canvas; clicks
        /// add this point rather than the raw event position while the ghost image is shown.
        /// </summary>
        protected Point destinationClickPoint = new Point(0, 0);

        /// <summary>
        /// Index of the tracker being dragged, with -1 meaning no tracker has been hit yet.
        /// </summary>
        protected int lastTrackerIndex = -1;

        protected PerimeterDrawingMode polygonMode;

        private Point lastTrackerPoint;

        private const int MinimumHeight = 10;

        private const int MinimumWidth = 10;

        public PerimeterAnnotationTemplate PerimeterTemplate
        {
            get
            {
                return perimeterTemplate;
            }

            set
            {
                // Compares references, so setting the same template again leaves the drawing as it
                // is, and a different one first commits any outline in progress under the old
                // template.
                if (!ReferenceEquals(perimeterTemplate, value))
                {
                    CommitShape();
                    perimeterTemplate = value;
                }
            }
        }

        public override Cursor Cursor
        {
            get
            {
                return cursor;
            }
        }

        /// <summary>
        /// Passed as the release position when a move ends on lost mouse capture.
        /// </summary>
        private Point pointWithoutOverlapping = new Point(0, 0);

        /// <summary>
        /// Pointer position at the last click, and during a left-button drag it is updated on every
        /// move, so each move shifts the selection only by the distance since the previous event.
        /// </summary>
        protected Point mouseClickPoint = new Point(0, 0);

        /// <summary>
        /// Set by a single click outside drawing mode so that the next mouse-up starts a new
        /// polygon.
        /// </summary>
        private bool isStartDrawingRequiredOnMouseUp;

        /// <summary>
        /// When true, mouse moves neither snap the new point nor move the polygon's point to the
        /// pointer.
        /// </summary>
        protected bool normalizeShapeRequired;

        private const double doubleClickTime = 250.0;

        protected enum PerimeterDrawingMode
        {
            None = 0,
            Resize = 1,
            Move = 2,
            Drawing = 3
        }

        #endregion

        #region -- Methods --

        /// <summary>
        /// Puts the perimeter layer back, removes and disposes the ghost image, and commits any
        /// outline still being drawn, so leaving the tool never loses a valid polygon in progress.
        /// </summary>
        public override void Exit(DrawingCanvas canvas)
        {
            base.Exit(canvas);

            if (canvas != null)
            {
                canvas.SendLayerToBack(LayerType.PerimeterLayer);
                canvas.ClearSnapping();
            }

            if (ghostImage != null)
            {
                DeleteGhostImage(canvas);
                ghostImage.Dispose();
                ghostImage = null;
            }

            if (IsDrawingMode(polygonMode))
            {
                ReleaseDrawing(canvas);
            }
        }

        /// <summary>
        /// Builds the polygon from the current template and then also passes the start point to
        /// `AddPoint`, so it starts with the click point both as its first point and as the next
        /// point to be placed.
        /// </summary>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            Polygon drawingShape = (Polygon)DrawingShapeCreator.CreateShapeForGraphicalPerimeter(new PointData { Points = { referencePoint } }, PerimeterTemplate);
            activeDrawingShape = drawingShape;
            drawingShape.AddPoint(referencePoint);
            return activeDrawingShape;
        }

        protected override void AddShapeInCanvas(IDrawableShape shape, DrawingCanvas canvas)
        {
            LayerInfo layerInfo = canvas.GetLayerInfo(shape.LayerType, PerimeterTemplate);
            canvas.AddShape(shape, layerInfo);
        }

        /// <summary>
        /// Removes the second-to-last entry and keeps the last one, so the point under the pointer
        /// stays. With points A, B and C, B is removed and A and C remain. With two points or
        /// fewer, nothing fixed would be left, so the whole outline is cancelled.
        /// </summary>
        protected void RevertLastCommit(DrawingCanvas canvas)
        {
            PointData shapeData = ((Polygon)activeDrawingShape).ShapeData;

            if (shapeData.Points.Count > 2)
            {
                Point pointToRemove = shapeData.Points[shapeData.Points.Count - 2];
                shapeData.Points.Remove(pointToRemove);
                activeDrawingShape.RefreshDrawing();
            }
            else
            {
                CancelDrawing(canvas);
            }
        }

        /// <summary>
        /// Wraps a polygon holding only the given point in an `AreaShape` with an empty name.
        /// </summary>
        protected AreaShape GetDrawingShape(Point referencePoint)
        {
            Polygon areaPolygon = new Polygon(new Point[]
            {
                referencePoint
            });

            return new AreaShape((IDrawableShape)areaPolygon, string.Empty);
        }

        /// <summary>
        /// Does nothing if no canvas is given. Otherwise it adds the ghost image and then shifts it
        /// so its first tracker point lands on the destination. It then hides the system cursor, so
        /// the ghost image acts as the cursor.
        /// </summary>
        protected void RenderGhostImage(DrawingCanvas canvas, Point destinationPoint)
        {
            if (canvas != null)
            {
                // Set before the refresh, so the refresh redraws the existing children without
                // building them again.
                ghostImage.IsChildShapeRecreationRequired = false;
                ghostImage.RefreshDrawing();

                DrawingUtilityFactory.GetDrawingUtility.SetPropertiesForGhostImage(ghostImage);
                canvas.AddShape(ghostImage);

                HandlerCommonFuncitons.MoveSelectedShapes(new[] { ghostImage }, destinationPoint, ghostImage.TrackerRectangles[0].GetTrackerPoint());

                this.lastKnownPositionOfStamp = destinationPoint;
                lastGhostImagePosition = destinationPoint;
                cursor = Cursors.None;
                canvas.SetCursor(Cursor);
                isGhostImageRenederedOnCanvas = true;
            }
        }

        /// <summary>
        /// Raises the perimeter layer above the others and hides the system cursor until a ghost
        /// image is drawn. It then takes the snapping type from the canvas's selected handler.
        /// </summary>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            if (canvas != null)
            {
                canvas.BringLayerToTop(LayerType.PerimeterLayer);

                cursor = Cursors.None;
                canvas.SetCursor(Cursor);
                Singleton<LayerOpacityManager>.Instance.ApplyLayerOpactiyFor(Type, canvas);
                canvas.ClearSelection();
                canvas.SnappingType = canvas.SelectedHandler.Type.GetSnappingType();
            }
        }

        /// <summary>
        /// A double-click ends the outline only while drawing; otherwise it is ignored.
        /// </summary>
        protected void HandleMouseDoubleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (IsDrawingMode(polygonMode) && activeDrawingShape != null)
            {
                ReleaseDrawing(canvas);
            }
        }

        /// <summary>
        /// Rebuilds the ghost image at the current mouse position so its size and offset follow the
        /// new zoom. It is drawn again only if it was showing before.
        /// </summary>
        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
        {
            CreateGhostImage(canvas, Belridor.Gulliver.CoreInfrastructure.Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas), true, isGhostImageRenederedOnCanvas);

            if (canvas != null)
            {
                canvas.SetCursor(Cursor);
            }
        }

        /// <summary>
        /// Recreates the ghost image at the pointer and moves the polygon's point to the entry
        /// position, so an outline in progress stays attached to the pointer.
        /// </summary>
        public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            CreateGhostImage(canvas, Belridor.Gulliver.CoreInfrastructure.Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));

            if (this.activeDrawingShape != null)
            {
                lastReferencePoint = e.GetPosition(canvas);
                UpdateActiveDrawingShape(canvas, lastReferencePoint);
            }

            base.HandleMouseEnter(canvas, e);
        }

        /// <summary>
        /// Disposes the ghost image on leaving, so the next `HandleMouseEnter` or mouse move builds
        /// a new one.
        /// </summary>
        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            DeleteGhostImage(canvas);
            ghostImage?.Dispose();
            this.ghostImage = null;
            canvas.ClearSnapping();
            base.HandleMouseLeave(canvas, e);
        }

        /// <summary>
        /// Losing capture ends a move or resize drag. The shapes are released at their current
        /// place, the mode returns to None, and an undoable operation starts on the selection.
        /// </summary>
        public override void HandleLostMouseCapture(DrawingCanvas canvas)
        {
            base.HandleLostMouseCapture(canvas);

            if (this.polygonMode == PerimeterDrawingMode.Move)
            {
                HandlerCommonFuncitons.ReleaseShapesMove(canvas, canvas.SelectedShapes, this.pointWithoutOverlapping, this.mouseClickPoint);
                this.polygonMode = PerimeterDrawingMode.None;
                canvas.StartRevertableOperationOnSelectedShape();
                DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
            }
            else if (this.polygonMode == PerimeterDrawingMode.Resize)
            {
                HandlerCommonFuncitons.ReleaseShapesResize(canvas, lastTrackerPoint, lastTrackerIndex);
                this.lastTrackerIndex = -1;
                this.polygonMode = PerimeterDrawingMode.None;
                canvas.StartRevertableOperationOnSelectedShape();
                DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
            }
        }

        /// <summary>
        /// Setting the cursor to null brings back the default cursor once the ghost image is gone.
        /// </summary>
        private void DeleteGhostImage(DrawingCanvas canvas)
        {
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
                activeDrawingShape.UpdatePosition(referencePoint);
            }
        }

        /// <summary>
        /// While drawing, and unless `normalizeShapeRequired` is set, the point goes through
        /// angular snapping. In every other mode the ghost image just moves by the pointer's shift
        /// since the last stamp position, and the point is returned as given.
        /// </summary>
        protected Point CalculateAngularSnappedPoint(DrawingCanvas canvas, MouseEventArgs e, Point destinationPoint, Point referencePoint, CompositeShape ghostImage, Point lastKnownPositionOfStamp)
        {
            if (this.IsDrawingMode(polygonMode) && normalizeShapeRequired == false)
            {
                destinationPoint = this.CalculateAngularSnappedPointInternal(canvas, e, destinationPoint, referencePoint, ghostImage);
            }
            else
            {
                HandlerCommonFuncitons.MoveSelectedShapes(new[] { ghostImage }, destinationPoint, lastKnownPositionOfStamp);
                lastGhostImagePosition = destinationPoint;
            }

            return destinationPoint;
        }

        /// <summary>
        /// First moves the ghost image to the raw pointer position. Snapping needs at least two
        /// polygon points, so the first segment can be drawn freely. It is also skipped when
        /// snapping is off, for example after Shift was pressed, and then the raw point is
        /// returned.
        /// </summary>
        private Point CalculateAngularSnappedPointInternal(DrawingCanvas canvas, MouseEventArgs e, Point destinationPoint, Point referencePoint, CompositeShape ghostImage)
        {
            HandlerCommonFuncitons.MoveSelectedShapes(new[] { ghostImage }, referencePoint, lastGhostImagePosition);
            lastGhostImagePosition = referencePoint;

            PointData pointData = ((Polygon)activeDrawingShape).ShapeData;
            if ((canvas.SnappingType != SnappingType.NoSnapping) && pointData.Points.Count > 1)
            {
                canvas.SnappingType = SnappingType.AngularSnapping;
                destinationPoint = canvas.SnapObjectOnMove(e, new AngularSnappingData(pointData), ghostImage);
            }

            return destinationPoint;
        }

        /// <summary>
        /// Click counts above two are ignored.
        /// </summary>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                HandleMouseSingleClick(canvas, e);
            }
            else if (e.ClickCount == 2)
            {
                HandleMouseDoubleClick(canvas, e);
            }
        }

        /// <summary>
        /// While drawing, the click adds the snapped `destinationClickPoint`. Otherwise it only
        /// arms `isStartDrawingRequiredOnMouseUp`, so the polygon is created on the following
        /// mouse-up.
        /// </summary>
        protected void HandleMouseSingleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            Point destinationPoint = e.GetPosition(canvas);

            if (isGhostImageRenederedOnCanvas)
            {
                destinationPoint = destinationClickPoint;
            }

            canvas.ClearSelection();

            if (IsDrawingMode(polygonMode))
            {
                this.HandleDrawingMode(canvas, e);
            }
            else
            {
                this.isStartDrawingRequiredOnMouseUp = true;
            }

            DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
            canvas.StartRevertableOperationOnSelectedShape();
            this.mouseClickPoint = destinationPoint;
        }

        /// <summary>
        /// A new polygon starts from the raw mouse-up position, not the snapped one.
        /// </summary>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if ((IsDrawingMode(polygonMode) == false) && isStartDrawingRequiredOnMouseUp)
            {
                Point referencePoint = e.GetPosition(canvas);
                StartDrawing(canvas, referencePoint);
                polygonMode = PerimeterDrawingMode.Drawing;
                isStartDrawingRequiredOnMouseUp = false;
            }
            else if ((canvas.IsMouseCaptured && polygonMode == PerimeterDrawingMode.Move) || polygonMode == PerimeterDrawingMode.Resize)
            {
                canvas.ReleaseMouseCapture();
                polygonMode = PerimeterDrawingMode.None;
            }
            else if (IsDrawingMode(polygonMode))
            {
                // Marks the event handled while drawing, so a mouse-up between clicks does nothing
                // else.
                e.Handled = true;
            }
            else
            {
                polygonMode = PerimeterDrawingMode.None;
            }
        }

        /// <summary>
        /// Looks for a tracker of the shape under the point. On a hit it records the tracker's
        /// point and index, switches to Resize and makes that shape the only selection, then
        /// returns true. Without a hit it returns false and leaves everything as it was.
        /// </summary>
        protected bool HandlePerimeterResize(DrawingCanvas canvas, IDrawableShape currentShape, Point referencePoint)
        {
            bool returnValue = false;
            List<Tracker> trackers = currentShape.TrackerRectangles;

            //Get Trackers Around Selected Shape if any shape is selected
            if (trackers.Any(rect => rect.Contains(referencePoint)))
            {
                var tracker = trackers.Find(rect => rect.Contains(referencePoint));
                lastTrackerPoint = tracker.GetTrackerPoint();
                lastTrackerIndex = trackers.IndexOf(tracker);
                polygonMode = PerimeterDrawingMode.Resize;
                canvas.ClearSelection();
                canvas.SelectShapes(new List<IDrawableShape> { currentShape });
                returnValue = true;
            }
            else
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// With the left button held, it first moves or resizes the selection. It then updates the
        /// ghost image and snapping, but only while the pointer is inside the canvas. Last, it
        /// moves the polygon's point to the resulting position.
        /// </summary>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            Point destinationPoint = e.GetPosition(canvas);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                switch (polygonMode)
                {
                    case PerimeterDrawingMode.Resize:
                        {
                            // A resize with no tracker yet tries a hit test on the first selected
                            // shape. If nothing is hit, it leaves Resize mode and releases
                            // capture.
                            bool isCanvasCapturableToResize = lastTrackerIndex != -1;

                            if (!isCanvasCapturableToResize)
                            {
                                var currentShape = canvas.SelectedShapes.FirstOrDefault();
                                if (currentShape != null)
                                {
                                    isCanvasCapturableToResize = this.HandlePerimeterResize(canvas, currentShape, destinationPoint);
                                }
                            }

                            if (isCanvasCapturableToResize)
                            {
                                canvas.CaptureMouse();
                                HandlerCommonFuncitons.ResizeSelectedShapes(canvas, destinationPoint, lastTrackerIndex);
                            }
                            else
                            {
                                canvas.ReleaseMouseCapture();
                                this.polygonMode = PerimeterDrawingMode.None;
                            }

                            break;
                        }

                    case PerimeterDrawingMode.Move:
                        {
                            canvas.CaptureMouse();
                            // The ghost image is hidden during a move and the move cursor is shown
                            // instead.
                            DeleteGhostImage(canvas);
                            cursor = Cursors.SizeAll;
                            canvas.SetCursor(Cursor);
                            HandlerCommonFuncitons.MoveSelectedShapes(canvas.SelectedShapes, destinationPoint, this.mouseClickPoint);
                            break;
                        }

                    case PerimeterDrawingMode.None:
                        {
                            break;
                        }
                }

                mouseClickPoint = destinationPoint;
            }

            Point referencePoint = destinationPoint;

            if ((ghostImage != null) && canvas.IsPointWithinCanvas(destinationPoint))
            {
                // Restored on every move, since snapping may have been turned off or switched to
                // angular snapping earlier.
                canvas.SnappingType = Type.GetSnappingType();

                // Hides the ghost image once it pokes past the canvas edge. Snapping is only
                // cleared when no button is held, so a drag keeps its snapping state.
                if (isGhostImageRenederedOnCanvas && !IsGhostImageWithinCanvas(canvas) && (polygonMode != PerimeterDrawingMode.Move))
                {
                    DeleteGhostImage(canvas);

                    if (e.LeftButton == MouseButtonState.Released)
                    {
                        canvas.ClearSnapping();
                    }
                }
                else if (!(polygonMode == PerimeterDrawingMode.Move || polygonMode == PerimeterDrawingMode.Resize))
                {
                    // Builds and shows the ghost image on every other move, except while moving or
                    // resizing.
                    CreateGhostImage(canvas, Belridor.Gulliver.CoreInfrastructure.Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));
                }

                if (polygonMode == PerimeterDrawingMode.Resize)
                {
                    DeleteGhostImage(canvas);
                    HandlerCommonFuncitons.ResizeSelectedShapes(canvas, destinationPoint, lastTrackerIndex);
                }

                destinationPoint = this.CalculateAngularSnappedPoint(canvas, e, destinationPoint, referencePoint, ghostImage, lastKnownPositionOfStamp);
                lastKnownPositionOfStamp = destinationPoint;
                lastReferencePoint = referencePoint;

                // If the ghost image is hidden but snapping moved the point away from the pointer,
                // it is drawn again at the snapped point.
                if (!isGhostImageRenederedOnCanvas && polygonMode != PerimeterDrawingMode.Resize)
                {
                    if ((referencePoint.X != destinationPoint.X) || (referencePoint.Y != destinationPoint.Y))
                    {
                        CreateGhostImage(canvas, destinationPoint);
                    }
                }

                DrawingUtilityFactory.GetDrawingUtility.SetRotationTranformOnShape(ghostImage);
                // Saves the snapped position, which the next single click will add as a polygon
                // point.
                destinationClickPoint = destinationPoint;
            }

            if (!normalizeShapeRequired)
            {
                this.UpdateActiveDrawingShape(canvas, destinationPoint);
            }
        }

        /// <summary>
        /// Chooses the cursor from the shape at `destinationClickPoint`. For a perimeter shape
        /// other than the one being drawn, a selected shape shows the tracker cursor over a tracker
        /// or the move cursor elsewhere, and an unselected one shows the default cursor. Each of
        /// these hides the ghost image. With no perimeter parent, the handler's own cursor is used.
        /// </summary>
        private void UpdateCanvasCursor(DrawingCanvas canvas)
        {
            var hitShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, destinationClickPoint, SupportedFeatureType.Selection) as IDrawableShape;
            var childType = hitShape != null && hitShape.ParentGraphicalItem != null ? hitShape.ParentGraphicalItem.GraphicalItemType : GraphicalItemType.GI_Invalid;
            if (hitShape != activeDrawingShape && childType == GraphicalItemType.Perimeter)
            {
                if (hitShape.IsSelected)
                {
                    var trackers = hitShape.TrackerRectangles;
                    int index = trackers.IndexOf(trackers.Where(rect => rect.Contains(this.destinationClickPoint)).FirstOrDefault());

                    if (hitShape.IsResizable && index != -1)
                    {
                        Cursor trackerCursor = hitShape.GetTrackerCursor(index);
                        // Snapping is cleared only when the tracker has its own cursor.
                        if (trackerCursor != null)
                        {
                            canvas.ClearSnapping();
                        }

                        this.DeleteGhostImage(canvas);
                        canvas.SetCursor(trackerCursor);
                    }
                    else
                    {
                        canvas.ClearSnapping();
                        this.DeleteGhostImage(canvas);
                        cursor = Cursors.SizeAll;
                        canvas.SetCursor(Cursor);
                    }
                }
                else
                {
                    this.DeleteGhostImage(canvas);
                    canvas.SetCursor(null);
                }
            } 
            else if (childType == GraphicalItemType.GI_Invalid)
            {
                canvas.SetCursor(Cursor);
            }
        }

        private bool IsGhostImageWithinCanvas(DrawingCanvas canvas)
        {
            return DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, ghostImage);
        }

        /// <summary>
        /// Appends the snapped click position, not the position carried by the event arguments.
        /// </summary>
        protected void HandleDrawingMode(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {
            if (activeDrawingShape != null)
            {
                activeDrawingShape.AddPoint(destinationClickPoint);
            }
        }

        /// <summary>
        /// Width and height must both exceed the minimum. A 10 by 50 outline fails, while an 11 by
        /// 11 one passes.
        /// </summary>
        protected bool IsValidShape()
        {
            RectangleData bounds = activeDrawingShape.GetBounds();

            if (((bounds.Right - bounds.Left) > MinimumWidth) && ((bounds.Bottom - bounds.Top) > MinimumHeight))
            {
                return true;
            }

            return false;
        }

        protected bool IsDrawingMode(PerimeterDrawingMode mode)
        {
            return mode == PerimeterDrawingMode.Drawing;
        }

        /// <summary>
        /// Escape removes the latest point, Enter finishes the outline and Delete throws it away.
        /// Shift is checked apart from these and turns snapping off while drawing. Keys that are
        /// not handled go to the base handler.
        /// </summary>
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            if (IsDrawingMode(polygonMode) && activeDrawingShape != null)
            {
                if (e.Key == Key.Escape)
                {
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

                if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                {
                    canvas.SnappingType = SnappingType.NoSnapping;
                    e.Handled = true;
                }
            }

            if (e.Handled == false)
            {
                base.HandleKeyDown(canvas, e);
            }
        }

        /// <summary>
        /// If the commit fails the shape is removed from the canvas rather than kept. In both cases
        /// the handler goes back to None with no active shape.
        /// </summary>
        private void ReleaseDrawing(DrawingCanvas canvas)
        {
            if (activeDrawingShape.Commit(true))
            {
                canvas.RaiseShapeAddedCommand(activeDrawingShape, this);
                CommitActiveDrawingShape();
            }
            else
            {
                canvas.DeleteShape(activeDrawingShape);
            }

            ResetInternal(canvas);
        }

        /// <summary>
        /// Gets the canvas from the polygon's parent, so an outline that was never added to a
        /// canvas is left as it is.
        /// </summary>
        private void CommitShape()
        {
            if (IsDrawingMode(polygonMode) && activeDrawingShape != null)
            {
                DrawingCanvas canvas = ((Polygon)activeDrawingShape).Parent as DrawingCanvas;
                if(canvas != null)
                {
                   ReleaseDrawing(canvas);
                }
            }
        }

        private void CancelDrawing(DrawingCanvas canvas)
        {
            canvas.DeleteShape(activeDrawingShape);
            ResetInternal(canvas);
        }

        /// <summary>
        /// With `recreate`, the existing ghost image is removed and disposed first. A new one is
        /// built only when none exists. It is an image rectangle inside a composite shape that can
        /// only be moved, sized as the icon's size divided by the zoom factor. At zoom level 200
        /// the factor is 2, so a 22-wide icon becomes 11 units wide and the offset becomes -5.5.
        /// </summary>
        protected void CreateGhostImage(DrawingCanvas canvas, Point destinationPoint, bool recreate = false, bool render = true)
        {
            if (recreate)
            {
                if (this.ghostImage != null)
                {
                    this.ghostImage.RemoveFromCanvas();
                    this.ghostImage.Dispose();
                }

                this.ghostImage = null;
            }

            double zoomFactor = Singleton<DrawingCommonData>.Instance.ZoomLevel / 100;

            if (ghostImage == null)
            {
                XAMLIconProvider canvasImageProvider = new XAMLIconProvider();
                CanvasImage canvasImage = canvasImageProvider.GetCanvasImage(new ControlStaticImageParam(GetGhostImageResource()));

                // The brush is cloned so the ghost image gets its own copy of the icon's image
                // brush.
                Brush brush = canvasImage.Image.Clone();
                Rectangle image = new Rectangle(new RectangleData(0.0, 0.0, canvasImage.Width / zoomFactor, canvasImage.Height / zoomFactor))
                {
                    FillBrush = brush,
                    BorderColor = Colors.Transparent,
                    SupportedFeatureType = SupportedFeatureType.None
                };

                var ghost = new CompositeShape(new Rectangle { BorderColor = Colors.Transparent }, new SinglePointData(), UIElementShapeType.Unknown)
                {
                    SupportedFeatureType = SupportedFeatureType.Move
                };
                    
                ghost.AddShape(image, ChildRelationType.DirectChild);

                image.RefreshDrawing();
                ghost.RefreshDrawing();

                ghostImage = ghost;
            }

            ghostImage.Offset = new Vector(ghostImageOffset / zoomFactor, ghostImageOffset / zoomFactor);

            if (render)
            {
                RenderGhostImage(canvas, destinationPoint);
            }
        }

        protected string GetGhostImageResource()
        {
            return "AreaPolygonCursor";
        }

        /// <summary>
        /// Clears the active shape and mode so the next mouse-up can start a new polygon.
        /// </summary>
        private void ResetInternal(DrawingCanvas canvas)
        {
            this.activeDrawingShape = null;
            this.polygonMode = PerimeterDrawingMode.None;
            canvas.ClearSnapping();
        }

        #endregion
    }
}
