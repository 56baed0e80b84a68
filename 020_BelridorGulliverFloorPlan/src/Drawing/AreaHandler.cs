/*
 * Provides the shared mouse and keyboard state machine for tools that draw area shapes on a
 * DrawingCanvas. Every handler branches on polygonMode, which moves between None, Drawing,
 * Editing, Redrawing, Move, Resize and Rotation. Enter raises the lighting layer, forces a layer
 * visible and builds a ghost preview that follows the pointer; Exit and OnFloorChanged undo this
 * and release any unfinished shape. A press over empty space starts a new shape through the
 * subclass hooks GetDrawingShape and UpdateDrawingShape, and mouse moves snap the ghost and
 * reshape the active shape. A delayed timer or the Return key then commits the shape unless it
 * overlaps another area. Over an existing map-plan item the same events select, move, resize
 * through tracker handles or rotate through the rotation thumb, and the loss of mouse capture
 * finalizes those operations.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Linq;
using Belridor.Gulliver.FloorPlan.Configuration;
using System.Collections.Generic;
using PointData = Belridor.Gulliver.DomainObjects.PointData;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Base for area tools. Subclasses supply the concrete shape and decide how each click extends
    /// it. This class owns mode changes, the ghost preview, snapping toggles, overlap handling and
    /// commit or cancel.
    /// </summary>
    internal abstract class AreaHandler : ShapeHandlerBase
    {
        /// <summary>
        /// Both colors are read once from the configuration singleton when the type is initialized,
        /// and all handler instances share them.
        /// </summary>
        protected static Color BorderColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.Border.BorderColor;
        protected static Color FillColor = Singleton<FloorPlanShapeConfigurationManager>.Instance.AreaShapeConfigration.areaName.ColorName.FillColor;
        /// <summary>
        /// Last pointer position seen during a press or drag. The next move uses it as the "from"
        /// point for relative moves, and it anchors keyboard nudges.
        /// </summary>
        protected Point mouseClickPoint = new Point(0, 0);
        /// <summary>
        /// Snapped position of the ghost preview. While the ghost is shown, clicks and mouse-up use
        /// this point instead of the raw pointer, so shapes start where the preview was drawn.
        /// </summary>
        protected Point destinationClickPoint = new Point(0, 0);
        protected AreaMode polygonMode;
        /// <summary>
        /// True only between RenderGhostImage and DeleteGhostImage. It keeps the ghost from being
        /// removed twice and decides whether a recreated ghost is rendered.
        /// </summary>
        private bool isGhostImageRenederedOnCanvas = false;
        /// <summary>
        /// Where the ghost was last moved to. The next move shifts the ghost relative to this point
        /// rather than placing it absolutely.
        /// </summary>
        private Point lastKnownPositionOfStamp = new Point();
        private Point lastReferencePoint = new Point();
        private Shapes.CompositeShape ghostImage = null;
        /// <summary>
        /// Point on the rotation circle reached by the previous rotation step. The angle for the
        /// next step is measured from it around rotationCenterPoint.
        /// </summary>
        private Point rotationLastPoint = new Point(0, 0);
        /// <summary>
        /// Index of the tracker handle grabbed for resizing; -1 means no handle is held.
        /// </summary>
        protected int lastTrackerIndex = -1;
        protected Cursor cursor;
        /// <summary>
        /// Start point of a mouse or keyboard move, passed with the end point to ReleaseShapesMove
        /// when the move is finalized.
        /// </summary>
        private Point pointWithoutOverlapping;
        private Point lastTrackerPoint;
        /// <summary>
        /// IsValidShape requires the bounds to be strictly larger than these, so a width of exactly
        /// 10 is rejected and 10.5 is accepted.
        /// </summary>
        private const int MinimumHeight = 10;
        private const int MinimumWidth = 10;
        protected bool normalizeShapeRequired = false;
        /// <summary>
        /// Delay in milliseconds before a single click commits a shape, which leaves time for a
        /// second click to turn it into a double click and suppress the commit.
        /// </summary>
        private const double doubleClickTime = 250.0;
        private bool isMouseSingleClick = true;
        private Point rotationCenterPoint = new Point(0, 0);
        /// <summary>
        /// Divided by the zoom factor before use, so at zoom 200 the ghost is offset by -5.5 units
        /// on each axis and keeps the same on-screen distance from the pointer.
        /// </summary>
        private const double ghostImageOffset = -11.0;
        private AreaShapePopupHandler areaFunctionsWarningPopupHandler = new AreaShapePopupHandler();
        /// <summary>
        /// Set after a new area is added, so the next arrow-key nudge first refreshes the
        /// key-movement state through UpdateForKeyMovement.
        /// </summary>
        private bool validateSelctionOnKeyPress;
        /// <summary>
        /// Event timestamps are in milliseconds; a press held longer than this counts as a drag in
        /// IsMouseDragged.
        /// </summary>
        private const int minimumHoldTimeForDrag = 250;
        private int beginDrawingTimestamp;
        /// <summary>
        /// Layer states saved in Enter and written back in Exit.
        /// </summary>
        private LayerState oldLayerState;
        private LayerState oldLayerStateRFI;
        private ShapePointHandler shapePointHandler = new ShapePointHandler();
        /// <summary>
        /// Shape hit by the last single click. Rotation mode reads its rotation angle before and
        /// after each step.
        /// </summary>
        IDrawableShape currentShape = null;
        /// <summary>
        /// Last pointer position at which the active shape fit inside the canvas, used to pull the
        /// shape back when an update pushes it outside. It is reset to (-1,-1) once no shape is
        /// active.
        /// </summary>
        Point lastRedrawReferencePoint = new Point(-1, -1);

        #region Constructors
        protected AreaHandler()
        {
        }
        #endregion Constructors

        #region Abstract

        /// <summary>
        /// Builds the new area shape for the first click at referencePoint. AddDrawingObject then
        /// assigns its layer and feature flags.
        /// </summary>
        protected abstract AreaShape GetDrawingShape(Point referencePoint);

        /// <summary>
        /// Applies a click to the active shape; it is called when a redraw begins with its first
        /// click.
        /// </summary>
        protected abstract void UpdateDrawingShape(Point referencePoint);

        #endregion Abstract

        #region Overrides

        /// <summary>
        /// Returns the cursor field; handlers reassign the field and then pass Cursor to SetCursor.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                return cursor;
            }
        }

        /// <summary>
        /// Puts an existing area into Editing mode. The shape's state is saved for undo, the shape
        /// is uncommitted, and it is immediately reshaped to the current pointer position. The
        /// ghost is hidden and the selection cleared so that only this shape reacts to input.
        /// </summary>
        public override void StartEditing(Shapes.IDrawableShape shape)
        {
            DrawingCanvas parent = shape.Parent as DrawingCanvas;
            if (shape != null && parent != null)
            {
                activeDrawingShape = shape;
                // Must come before any change so that DeleteOrRestoreShape can Undo back to this
                // state if editing is cancelled.
                activeDrawingShape.StartRevertableOperation();
                ResetForEditing();
                polygonMode = AreaMode.Editing;
                UncommitActiveDrawingShape();
                ((AreaShape)activeDrawingShape).ResetAreaShapePropertiesOnRedraw(0);
                UpdateActiveDrawingShape(parent, Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(parent));
                DeleteGhostImage(parent);
                cursor = Cursors.SizeAll;
                parent.ExitAllCallOutPopup();
                parent.SetCursor(Cursor);
                parent.ClearSelection();
            }
        }

        /// <summary>
        /// Starts redrawing an existing area from scratch. The shape is removed from the canvas and
        /// stays off it until the first click in HandleMouseSingleClick adds it back, or until a
        /// cancel restores it in DeleteOrRestoreShape.
        /// </summary>
        public override void RedrawShape(Shapes.IDrawableShape shape)
        {
            DrawingCanvas parent = shape.Parent as DrawingCanvas;
            if (shape != null && parent != null)
            {
                activeDrawingShape = shape;
                activeDrawingShape.StartRevertableOperation();
                polygonMode = AreaMode.Redrawing;
                UncommitActiveDrawingShape();
                ((AreaShape)activeDrawingShape).ResetAreaShapePropertiesOnRedraw(0);
                activeDrawingShape.RemoveFromCanvas();
                ResetForRedrawing();
                DeleteGhostImage(parent);
                cursor = Cursors.SizeAll;
                parent.ExitAllCallOutPopup();
                parent.SetCursor(Cursor);
                parent.ClearSelection();
            }
        }

        /// <summary>
        /// Hook that runs just before an edit switches to Editing mode; empty by default.
        /// </summary>
        protected virtual void ResetForEditing()
        {
        }

        /// <summary>
        /// Hook that runs after the shape is removed for a redraw; empty by default.
        /// </summary>
        protected virtual void ResetForRedrawing()
        {
        }

        /// <summary>
        /// Activates the tool on a canvas. It raises the lighting layer, hides the system cursor in
        /// favor of the ghost, enables both edge and angular snapping, and saves two layer states
        /// for Exit to restore. The ghost is rendered only if the pointer is already inside the
        /// canvas.
        /// </summary>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            if (canvas != null)
            {
                canvas.BringLayerToTop(LayerType.MapPlanLighting);
                cursor = Cursors.None;
                canvas.SetCursor(Cursor);
                CreateToolTip(canvas);
                Singleton<LayerOpacityManager>.Instance.ApplyLayerOpactiyFor(Type, canvas);
                canvas.ClearSelection();
                // Both behaviours start on; holding Ctrl or Shift clears one of them in
                // HandleKeyDown, and HandleKeyUp sets it back.
                Singleton<SnappingUtility>.Instance.SnappingBehaviour = SnappingBehaviour.Edge | SnappingBehaviour.Angular;
                canvas.SnappingType = canvas.SelectedHandler.Type.GetSnappingType();
                var layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.PEPCoveAreaHighlight);
                oldLayerState = layerInfo.LayerState;
                // This layer is forced visible for as long as the tool is active.
                layerInfo.LayerState = LayerState.On;
                var layerInfoResidentInfoField = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.ResidentInformation);
                // This state is only saved here; Exit writes it back.
                oldLayerStateRFI = layerInfoResidentInfoField.LayerState;
                isGhostImageRenederedOnCanvas = canvas.IsPointWithinCanvas(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));
                destinationClickPoint = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas);
                CreateGhostImage(canvas, destinationClickPoint, true, isGhostImageRenederedOnCanvas);
            }
        }

        /// <summary>
        /// Deactivates the tool. Any unfinished drawing is discarded or restored, the ghost is
        /// disposed so the next Enter builds a fresh one, and the saved layer states are written
        /// back.
        /// </summary>
        public override void Exit(DrawingCanvas canvas)
        {
            base.Exit(canvas);
            if (canvas != null)
            {
                canvas.SendLayerToBack(LayerType.MapPlanLighting);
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
                ReleaseAreaDrawing(canvas, true);
            }
            var layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.PEPCoveAreaHighlight);
            var layerInfoResidentInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.ResidentInformation);
            layerInfo.LayerState = oldLayerState;
            layerInfoResidentInfo.LayerState = oldLayerStateRFI;
            areaFunctionsWarningPopupHandler.Reset();
            shapePointHandler.Exit();
        }

        /// <summary>
        /// Releases an unfinished drawing on the old floor's canvas. The lighting layer is moved
        /// between canvases only when they differ.
        /// </summary>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            if (IsDrawingMode(polygonMode))
            {
                ReleaseAreaDrawing(oldCanvas, true);
            }
            if (oldCanvas != newCanvas)
            {
                oldCanvas.SendLayerToBack(LayerType.MapPlanLighting);
                newCanvas.BringLayerToTop(LayerType.MapPlanLighting);
            }
            areaFunctionsWarningPopupHandler.Reset();
        }

        #endregion Overrides

        #region Protected

        /// <summary>
        /// The returned shape becomes activeDrawingShape. Feature flags are added with |= so any
        /// flags the subclass already set are kept.
        /// </summary>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            activeDrawingShape = GetDrawingShape(referencePoint);
            activeDrawingShape.LayerType = LayerType.MapPlanLighting;
            activeDrawingShape.IsTransparencyAllowed = false;
            activeDrawingShape.SupportedFeatureType |= SupportedFeatureType.Edit | SupportedFeatureType.Container | SupportedFeatureType.KeyMovement;
            return activeDrawingShape;
        }

        /// <summary>
        /// Routes clicks by ClickCount. A double click clears isMouseSingleClick, and the pending
        /// commit timer in HandleDrawingMode checks that flag before committing.
        /// </summary>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                isMouseSingleClick = true;
                HandleMouseSingleClick(canvas, e);
                return;
            }
            if (e.ClickCount == 2)
            {
                isMouseSingleClick = false;
                HandleMouseDoubleClick(canvas, e);
            }
        }

        /// <summary>
        /// Outside drawing modes, a double click opens the popup for the map-plan item under the
        /// pointer.
        /// </summary>
        protected virtual void HandleMouseDoubleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (!IsDrawingMode(polygonMode))
            {
                OpenAreaPopUp(canvas, e.GetPosition(canvas));
            }
        }

        /// <summary>
        /// Name of the icon resource used as the ghost image; subclasses override it to supply
        /// their own.
        /// </summary>
        protected virtual string GetGhostImageResource()
        {
            return string.Empty;
        }

        /// <summary>
        /// Returns the cached ghost, building it when none exists or when recreate discards the old
        /// one. Its size is divided by the zoom factor so the icon keeps a constant screen size: a
        /// 32-unit icon at zoom 200 becomes 16 units. When render is true the ghost is also placed
        /// at destinationPoint.
        /// </summary>
        internal Shapes.CompositeShape CreateGhostImage(DrawingCanvas canvas, Point destinationPoint, bool recreate = false, bool render = true)
        {
            double Zoom = Singleton<DrawingCommonData>.Instance.ZoomLevel / 100;
            if (recreate)
            {
                // The old ghost is removed from the canvas and disposed before it is replaced, so
                // no stale copy stays on screen.
                if (ghostImage != null)
                {
                    ghostImage.RemoveFromCanvas();
                    ghostImage.Dispose();
                }
                ghostImage = null;
            }
            if (ghostImage == null)
            {
                XAMLIconProvider xamlIconProvider = new XAMLIconProvider();
                ControlStaticImageParam csip = new ControlStaticImageParam(GetGhostImageResource());
                CanvasImage canvasImage = xamlIconProvider.GetCanvasImage(csip) ;

                // Clones the icon brush so the ghost gets its own modifiable copy instead of
                // sharing the provider's brush.
                Brush brush = canvasImage.Image.Clone();
                Rectangle drawableShape = new Rectangle(new RectangleData(0, 0, canvasImage.Width / Zoom, canvasImage.Height / Zoom))
                {
                    FillBrush = brush,
                    BorderColor = Colors.Transparent,
                    SupportedFeatureType = SupportedFeatureType.None
                };

                Shapes.Rectangle parentShape = new Shapes.Rectangle();
                parentShape.BorderColor = Colors.Transparent;
                // The icon rectangle is wrapped in a composite that may only move, so the ghost
                // cannot be selected or resized like a real shape.
                ghostImage = new Shapes.CompositeShape(parentShape, new SinglePointData(), UIElementShapeType.Unknown)
                {
                    SupportedFeatureType = SupportedFeatureType.Move,
                    IsTransparencyAllowed = false
                };
                ghostImage.AddShape(drawableShape, ChildRelationType.DirectChild);
                drawableShape.RefreshDrawing();
                ghostImage.RefreshDrawing();
            }
            // Recomputed on every call because the zoom may have changed since the ghost was
            // built.
            ghostImage.Offset = new Vector(ghostImageOffset / Zoom, ghostImageOffset / Zoom);
            if (render)
            {
                RenderGhostImage(canvas, destinationPoint);
            }
            return ghostImage;
        }

        /// <summary>
        /// Adds the ghost to the canvas and moves it so that its first tracker point lands on
        /// destinationPoint. The system cursor is hidden while the ghost stands in for it.
        /// </summary>
        protected virtual void RenderGhostImage(DrawingCanvas canvas, Point destinationPoint)
        {
            if (canvas != null)
            {
                ghostImage.IsChildShapeRecreationRequired = false;
                ghostImage.RefreshDrawing();
                DrawingUtilityFactory.GetDrawingUtility.SetPropertiesForGhostImage(ghostImage);
                canvas.AddShape(ghostImage);
                // A relative move from the tracker point to the destination puts that tracker
                // exactly under the pointer.
                HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { ghostImage }, destinationPoint, ghostImage.TrackerRectangles[0].GetTrackerPoint());
                lastKnownPositionOfStamp = destinationPoint;
                cursor = Cursors.None;
                canvas.SetCursor(Cursor);
                isGhostImageRenederedOnCanvas = true;
            }
        }

        /// <summary>
        /// After a zoom or opacity change, the shape-point handler may set its own cursor.
        /// Otherwise the tool cursor is reapplied. The ghost is then rebuilt at the new zoom, and
        /// it is rendered only if it was showing before.
        /// </summary>
        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
        {
            base.HandleCanvasStateChange(scaleLevel, opacity, canvas);

            if (!shapePointHandler.HandleCanvasStateChange(scaleLevel, opacity, canvas))
            {
                if (canvas != null)
                {
                    canvas.SetCursor(Cursor);
                }
            }
            CreateGhostImage(canvas, Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas), true, isGhostImageRenederedOnCanvas);
        }

        /// <summary>
        /// Sets the hover cursor, ghost visibility and tooltip for the point under the pointer,
        /// using the snapped destinationClickPoint for the hit test. A tracker of a selected
        /// map-plan item gives its resize cursor, the body of a selected item gives SizeAll, an
        /// unselected item gives the default cursor, a rotation thumb gives the rotation cursor,
        /// and empty space gives the tool cursor.
        /// </summary>
        private void UpdateCanvasCursor(DrawingCanvas canvas, Point referencePoint)
        {
            IDrawableShape hitTestShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, destinationClickPoint, SupportedFeatureType.Container | SupportedFeatureType.RotationThumb) as IDrawableShape;
            GraphicalItemType graphicalItemType = hitTestShape != null && hitTestShape.ParentGraphicalItem != null ? hitTestShape.ParentGraphicalItem.GraphicalItemType : GraphicalItemType.Unknown;
            // The shape-point handler gets the first chance; when it handles the hover, the ghost
            // is simply hidden.
            if (!shapePointHandler.UpdateGhostImage(canvas, referencePoint))
            {
                if (hitTestShape != activeDrawingShape && graphicalItemType == GraphicalItemType.MapPlanItem)
                {
                    if (hitTestShape.IsSelected)
                    {
                        var trackerRectangles = hitTestShape.TrackerRectangles;
                        // Index of the tracker containing the point, tested through the shape's
                        // transform so rotated shapes work; -1 when the pointer is not on a
                        // handle.
                        int lastMouseTrackerIndex = trackerRectangles.IndexOf(trackerRectangles.Where(rect => rect.Contains(destinationClickPoint, hitTestShape.ShapeTransform)).FirstOrDefault());

                        if (hitTestShape.IsResizable && lastMouseTrackerIndex != -1)
                        {
                            Cursor cursor = hitTestShape.GetTrackerCursor(lastMouseTrackerIndex);
                            if (cursor != null)
                            {
                                canvas.ClearSnapping();
                            }
                            DeleteGhostImage(canvas);
                            canvas.SetCursor(cursor);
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
                        DeleteGhostImage(canvas);
                        canvas.SetCursor(null);
                    }
                    // When not drawing, a tooltip-bearing child of the hovered shape replaces
                    // hitTestShape, so the tooltip below describes that child rather than its
                    // parent.
                    if (!IsDrawingMode(polygonMode))
                    {
                        IDrawableShape shape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, destinationClickPoint, SupportedFeatureType.ToolTip) as IDrawableShape;
                        if (shape != null)
                        {
                            if (((DrawingVisual)hitTestShape).Children.Contains((Visual)shape))
                            {
                                hitTestShape = shape;
                            }
                        }
                    }
                }
                else if (hitTestShape != null && (hitTestShape.SupportedFeatureType & SupportedFeatureType.RotationThumb) == SupportedFeatureType.RotationThumb)
                {
                    canvas.ClearSnapping();
                    DeleteGhostImage(canvas);
                    canvas.SetCursor(ShapeRotationProvider.RotationAnchorMouseOverCursor);
                }
                else if (graphicalItemType == GraphicalItemType.Unknown)
                {
                    canvas.SetCursor(Cursor);
                }
            }
            else
            {
                DeleteGhostImage(canvas);
            }
            // The shape-point handler may supply its own tooltip; otherwise the tooltip shows text
            // for a hovered shape with the ToolTip feature and is cleared everywhere else.
            if (!shapePointHandler.UpdateTooltip(canvas, referencePoint))
            {
                if (hitTestShape != null && (hitTestShape.SupportedFeatureType & SupportedFeatureType.ToolTip) == SupportedFeatureType.ToolTip)
                {
                    var toolTipText = Singleton<ShapeToolTipGenerator>.Instance.GetShapeToolTip(hitTestShape);
                    Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(toolTipText, false);
                    canvas.SetCursor(Cursors.Arrow);
                }
                else
                {
                    Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(string.Empty, false);
                }
            }
        }

        /// <summary>
        /// Runs on every mouse move. With the button held, it first applies the active drag (move,
        /// resize or rotate). It then positions and snaps the ghost, stores the snapped point for
        /// the next click, updates the hover cursor when the button is up, and finally reshapes any
        /// active drawing to the snapped point.
        /// </summary>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            Point referencePoint = e.GetOriginalPosition(canvas);
            Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltipPositionOnMouseMove(canvas, e);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                switch (polygonMode)
                {
                    // Moves all selected shapes by the delta between the previous and current
                    // pointer positions, capturing the mouse so the drag keeps going outside the
                    // canvas.
                    case AreaMode.Move:
                        canvas.CaptureMouse();
                        DeleteGhostImage(canvas);
                        cursor = Cursors.SizeAll;
                        canvas.SetCursor(Cursor);
                        HandlerCommonFuncitons.MoveSelectedShapes(canvas.SelectedShapes, referencePoint, mouseClickPoint);
                        break;

                    // If no tracker was recorded at mouse-down, the handler tries to grab one
                    // under the pointer now. If that fails, the drag is abandoned and the mode
                    // returns to None.
                    case AreaMode.Resize:
                        bool shouldResize = lastTrackerIndex != -1;
                        if (!shouldResize)
                        {
                            var shape = canvas.SelectedShapes.FirstOrDefault();
                            if (shape != null)
                            {
                                shouldResize = HandleAreaResize(canvas, shape, referencePoint);
                            }
                        }
                        if (shouldResize)
                        {
                            canvas.CaptureMouse();
                            HandlerCommonFuncitons.ResizeSelectedShapes(canvas, referencePoint, lastTrackerIndex);
                        }
                        else
                        {
                            canvas.ReleaseMouseCapture();
                            polygonMode = AreaMode.None;
                        }
                        break;

                    // Rotates the selection by the angle swept around the centroid since the last
                    // step. rotationLastPoint advances only by the angle the shape actually
                    // turned, so any part of the requested angle that was not applied carries into
                    // the next move.
                    case AreaMode.Rotation:

                        if (currentShape != null)
                        {
                            canvas.CaptureMouse();
                            DeleteGhostImage(canvas);
                            canvas.SetCursor(ShapeRotationProvider.RotationAnchorMouseOverCursor);
                            IShapeData shapeData = currentShape.GetShapeData();
                            double previousAngle = shapeData.RotationAngle;
                            double angleToRotate = referencePoint.GetAngleFrom(rotationCenterPoint, rotationLastPoint);
                            HandlerCommonFuncitons.RotateSelectedShapes(canvas, canvas.SelectedShapes.ToList(), angleToRotate);
                            double angle = shapeData.RotationAngle;
                            rotationLastPoint = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(rotationLastPoint, rotationCenterPoint, angle - previousAngle);
                        }
                        break;
                }
                // Updated after each drag step so the next step's delta is measured from here.
                mouseClickPoint = referencePoint;
            }
            Point snappedPoint = referencePoint;
            // Ghost positioning and snapping happen only while a ghost exists and the pointer is
            // inside the canvas.
            if (ghostImage != null && canvas.IsPointWithinCanvas(snappedPoint))
            {
                canvas.SnappingType = Type.GetSnappingType();
                // Hides the ghost once it extends past the canvas edge, except during a move.
                // Snapping guides are cleared only when the button is up.
                if (isGhostImageRenederedOnCanvas && !IsGhostImageWithinCanvas(canvas) && polygonMode != AreaMode.Move)
                {
                    DeleteGhostImage(canvas);
                    if (e.LeftButton == MouseButtonState.Released)
                    {
                        canvas.ClearSnapping();
                    }
                }
                else if (polygonMode != AreaMode.Move && polygonMode != AreaMode.Resize && polygonMode != AreaMode.Rotation)
                {
                    // Outside move, resize and rotation, the ghost is placed again unless the
                    // pointer is over a map-plan item, where UpdateCanvasCursor shows a shape
                    // cursor instead.
                    IDrawableShape TargetHitTestShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, snappedPoint, SupportedFeatureType.Container) as IDrawableShape;
                    GraphicalItemType targetMouseItemType = TargetHitTestShape != null && TargetHitTestShape.ParentGraphicalItem != null ? TargetHitTestShape.ParentGraphicalItem.GraphicalItemType : GraphicalItemType.Unknown;
                    if (targetMouseItemType != GraphicalItemType.MapPlanItem)
                    {
                        CreateGhostImage(canvas, Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas), false);
                    }
                }

                // Edge snapping for a new drawing or idle hover. Editing and Redrawing also pass
                // activeDrawingShape to SnapObjectOnMove.
                if (IsDrawingMode(polygonMode) || polygonMode == AreaMode.None) //If its drawing mode, snap the object
                {
                    if (canvas.SnappingType != SnappingType.None && (Singleton<SnappingUtility>.Instance.SnappingBehaviour & SnappingBehaviour.Edge) == SnappingBehaviour.Edge)
                    {
                        canvas.SnappingType = SnappingType.EdgeSnapping;
                        if (polygonMode == AreaMode.Editing || polygonMode == AreaMode.Redrawing)
                        {
                            snappedPoint = canvas.SnapObjectOnMove(ghostImage, snappedPoint, default(Point), activeDrawingShape);
                        }
                        else
                        {
                            snappedPoint = canvas.SnapObjectOnMove(ghostImage, snappedPoint);
                        }
                    }
                }
                else if (polygonMode == AreaMode.Resize)
                {
                    // During a resize the snapped point is applied once more, after the raw point
                    // already used in the drag branch above.
                    if ((Singleton<SnappingUtility>.Instance.SnappingBehaviour & SnappingBehaviour.Edge) == SnappingBehaviour.Edge)
                    {
                        IDrawableShape targetShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, referencePoint, SupportedFeatureType.Container) as IDrawableShape;
                        snappedPoint = canvas.SnapObjectOnMove(ghostImage, snappedPoint, default(Point), targetShape);
                    }
                    DeleteGhostImage(canvas);
                    HandlerCommonFuncitons.ResizeSelectedShapes(canvas, snappedPoint, lastTrackerIndex);
                }
                else if (polygonMode == AreaMode.Move)
                {
                    // Edge snapping during a move applies only when no selected shape belongs to a
                    // map-plan item.
                    if (canvas.SelectedShapes.Count(x => x.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.MapPlanItem) == 0 && (Singleton<SnappingUtility>.Instance.SnappingBehaviour & SnappingBehaviour.Edge) == SnappingBehaviour.Edge)
                    {
                        snappedPoint = canvas.SnapObjectOnMove(ghostImage, snappedPoint);
                    }
                }
                // Angular snapping hook; it also moves the ghost from its last position to the
                // final point.
                snappedPoint = CalculateAngularSnappedPoint(canvas, e, snappedPoint, referencePoint, ghostImage, lastKnownPositionOfStamp);
                lastKnownPositionOfStamp = snappedPoint;
                lastReferencePoint = referencePoint;
                // If the ghost is hidden but snapping moved the point, for example a pointer at
                // (100,100) snapped to (96,100), the ghost is shown again at the snapped spot.
                if (!isGhostImageRenederedOnCanvas && polygonMode != AreaMode.Resize && polygonMode != AreaMode.Rotation)
                {
                    if (referencePoint.X != snappedPoint.X || referencePoint.Y != snappedPoint.Y)
                    {
                        CreateGhostImage(canvas, snappedPoint, false);
                    }
                }
                DrawingUtilityFactory.GetDrawingUtility.SetRotationTranformOnShape(ghostImage);
                // Stored so the next click or mouse-up starts exactly where the preview was drawn.
                destinationClickPoint = snappedPoint;
            }
            if (e.LeftButton == MouseButtonState.Released)
            {
                UpdateCanvasCursor(canvas, referencePoint);
            }
            // While a commit timer is pending, the shape is frozen at the clicked point. During
            // Redrawing the shape stays hidden until the first click.
            if (!normalizeShapeRequired && polygonMode != AreaMode.Redrawing)
            {
                UpdateActiveDrawingShape(canvas, snappedPoint);
            }
        }

        /// <summary>
        /// By default no angular correction is made: the ghost is moved by the delta from
        /// lastKnownPositionOfStamp to destinationPoint, and the point is returned unchanged.
        /// Subclasses may override this to adjust the point.
        /// </summary>
        protected virtual Point CalculateAngularSnappedPoint(DrawingCanvas canvas, MouseEventArgs e, Point destinationPoint, Point referencePoint, Shapes.CompositeShape ghostImage, Point lastKnownPositionOfStamp)
        {
            HandlerCommonFuncitons.MoveSelectedShapes(new CompositeShape[] { ghostImage }, destinationPoint, lastKnownPositionOfStamp);
            return destinationPoint;
        }

        /// <summary>
        /// The ghost is disposed whenever the pointer leaves, and HandleMouseEnter builds a new
        /// one.
        /// </summary>
        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            DeleteGhostImage(canvas);
            if (ghostImage != null)
            {
                ghostImage.Dispose();
                ghostImage = null;
            }
            canvas.ClearSnapping();
            base.HandleMouseLeave(canvas, e);
        }

        /// <summary>
        /// Because the ghost is null after a leave, CreateGhostImage builds a fresh one. An active
        /// drawing, except one waiting for its first redraw click, is updated to the entry point.
        /// </summary>
        public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            CreateGhostImage(canvas, Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas), false);
            if (activeDrawingShape != null && polygonMode != AreaMode.Redrawing)
            {
                var referencePoint = e.GetPosition(canvas);
                lastReferencePoint = referencePoint;
                UpdateActiveDrawingShape(canvas, referencePoint);
            }
            base.HandleMouseEnter(canvas, e);
        }

        /// <summary>
        /// Acts only when the ghost is rendered, so repeated calls do nothing. It also clears the
        /// tool cursor.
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

        private bool IsGhostImageWithinCanvas(DrawingCanvas canvas)
        {
            return DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, ghostImage);
        }

        /// <summary>
        /// While the ghost is shown, the release uses the snapped point. Finishing a move, resize
        /// or rotation releases capture before the mode is cleared; HandleLostMouseCapture
        /// finalizes those operations according to polygonMode. In other idle cases the warning
        /// popup sees the release and the mode returns to None.
        /// </summary>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            Point mouseUpPoint = e.GetOriginalPosition(canvas);
            if (isGhostImageRenederedOnCanvas)
            {
                mouseUpPoint = destinationClickPoint;
            }
            if (!IsDrawingMode(polygonMode))
            {
                shapePointHandler.HandleMouseUp(canvas, mouseUpPoint);
            }

            if (canvas.IsMouseCaptured && (polygonMode == AreaMode.Move || polygonMode == AreaMode.Resize || polygonMode == AreaMode.Rotation))
            {
                // Handle Area Shape Move (or Resize)
                canvas.ReleaseMouseCapture();
                polygonMode = AreaMode.None;
                return;
            }
            if (IsDrawingMode(polygonMode))
            {
                // In drawing modes the release is marked handled; the shape keeps waiting for
                // further clicks or its commit timer.
                e.Handled = true;
            }
            else
            {
                areaFunctionsWarningPopupHandler.HandleMouseUp(canvas, e);
                polygonMode = AreaMode.None;
            }
        }

        /// <summary>
        /// Valid only when the bounds are wider than MinimumWidth and taller than MinimumHeight; a
        /// 50 by 8 shape fails.
        /// </summary>
        protected bool IsValidShape()
        {
            var bounds = activeDrawingShape.GetBounds();
            if ((bounds.Right - bounds.Left) > MinimumWidth && (bounds.Bottom - bounds.Top) > MinimumHeight)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Two keyboard families. While drawing, Escape reverts, Return commits a large enough
        /// shape, Delete cancels, and Ctrl or Shift turn off edge or angular snapping until
        /// HandleKeyUp. When idle, Delete, Escape, Ctrl+A and the arrow keys act on the selection.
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
                else if (e.Key == Key.Return)
                {
                    if (IsValidShape())
                    {
                        NormalizeAreaAndContinueIfOverlap(canvas);
                    }
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete)
                {
                    CancelDrawing(canvas);
                    e.Handled = true;
                }
                else if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                {
                    if ((Singleton<SnappingUtility>.Instance.SnappingBehaviour & SnappingBehaviour.Edge) == SnappingBehaviour.Edge)
                    {
                        Singleton<SnappingUtility>.Instance.SetSnappingType(canvas);
                        canvas.ClearSnapping();
                        // The edge flag is cleared only if it was set, so auto-repeat while the
                        // key is held does nothing more.
                        Singleton<SnappingUtility>.Instance.SnappingBehaviour &= ~SnappingBehaviour.Edge;
                    }
                    e.Handled = true;
                }
                else if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                {
                    if ((Singleton<SnappingUtility>.Instance.SnappingBehaviour & SnappingBehaviour.Angular) == SnappingBehaviour.Angular)
                    {
                        Singleton<SnappingUtility>.Instance.SetSnappingType(canvas);
                        canvas.ClearSnapping();
                        Singleton<SnappingUtility>.Instance.SnappingBehaviour &= ~SnappingBehaviour.Angular;
                    }
                    e.Handled = true;
                }
            }
            else
            {
                if (!IsDrawingMode(polygonMode))
                {
                    if (e.Key == Key.Delete)
                    {
                        e.Handled = true;
                        canvas.RaiseDeleteSelectedCommand();
                    }
                    else if (e.Key == Key.Escape)
                    {
                        // Escape during a mouse move is swallowed without clearing the selection.
                        if (polygonMode == AreaMode.Move)
                        {
                            e.Handled = true;
                        }
                        else
                        {
                            // Marked handled only if there was something to clear, so base
                            // handling still sees Escape on an empty selection.
                            e.Handled = canvas.SelectedShapes.Count > 0;
                            canvas.RaiseClearSelectionCommand();
                            shapePointHandler.RemoveGhostImage();
                            shapePointHandler.RemoveTooltipText();
                            validateSelctionOnKeyPress = false;
                            DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                        }
                    }
                    else if (e.Key == Key.A && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        e.Handled = true;
                        canvas.SelectAll(GraphicalItemType.MapPlanItem);
                        validateSelctionOnKeyPress = false;
                        DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
                    }
                    else if (e.Key == Key.Up)
                    {
                        e.Handled = true;
                        MoveShapeOnKeyPress(canvas, 0, -DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e));
                    }
                    else if (e.Key == Key.Down)
                    {
                        e.Handled = true;
                        MoveShapeOnKeyPress(canvas, 0, DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e));
                    }
                    else if (e.Key == Key.Left)
                    {
                        e.Handled = true;
                        MoveShapeOnKeyPress(canvas, -DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e), 0);
                    }
                    else if (e.Key == Key.Right)
                    {
                        e.Handled = true;
                        MoveShapeOnKeyPress(canvas, DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e), 0);
                    }
                    else if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                    {
                        if ((Singleton<SnappingUtility>.Instance.SnappingBehaviour & SnappingBehaviour.Edge) == SnappingBehaviour.Edge)
                        {
                            Singleton<SnappingUtility>.Instance.SnappingBehaviour &= ~SnappingBehaviour.Edge;
                            Singleton<SnappingUtility>.Instance.SetSnappingType(canvas);
                            canvas.ClearSnapping();
                        }
                    }
                    else if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                    {
                        if ((Singleton<SnappingUtility>.Instance.SnappingBehaviour & SnappingBehaviour.Angular) == SnappingBehaviour.Angular)
                        {
                            Singleton<SnappingUtility>.Instance.SnappingBehaviour &= ~SnappingBehaviour.Angular;
                            Singleton<SnappingUtility>.Instance.SetSnappingType(canvas);
                            canvas.ClearSnapping();
                        }
                    }
                }
            }
            // The shape-point handler receives keys only while the tool is idle.
            if (polygonMode == AreaMode.None)
            {
                shapePointHandler.HandleKeyDown(canvas, e);
            }
            // Base handling runs only for keys nothing above consumed.
            if (!e.Handled)
            {
                base.HandleKeyDown(canvas, e);
            }
        }

        /// <summary>
        /// An arrow-key release finalizes a keyboard nudge the same way a mouse-move release does
        /// and starts a new revertable operation. Releasing Shift or Ctrl restores the snapping
        /// behaviour that HandleKeyDown removed.
        /// </summary>
        public override void HandleKeyUp(DrawingCanvas canvas, KeyEventArgs e)
        {
            base.HandleKeyUp(canvas, e);
            // With Alt held, WPF reports Key.System and puts the real key in SystemKey.
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            switch (key)
            {
                case Key.Left:
                case Key.Right:
                case Key.Up:
                case Key.Down:

                    if (DrawingUtilityFactory.GetDrawingUtility.IsValidForKeyMovement)
                    {
                        if (canvas.SelectedShapes.Any())
                        {
                            e.Handled = true;

                            HandlerCommonFuncitons.ReleaseShapesMove(canvas, canvas.SelectedShapes, pointWithoutOverlapping, mouseClickPoint);
                            // The next run of nudges starts from where this one ended.
                            pointWithoutOverlapping = new Point(mouseClickPoint.X, mouseClickPoint.Y);
                            validateSelctionOnKeyPress = false;
                            DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                            canvas.StartRevertableOperationOnSelectedShape();
                        }
                    }
                    break;
                case Key.LeftShift:
                case Key.RightShift:
                    // Angular snapping returns only when no Shift key is still down; releasing
                    // left Shift while right Shift is held keeps it off.
                    if ((e.KeyboardDevice.Modifiers & ModifierKeys.Shift) == 0)
                    {
                        Singleton<SnappingUtility>.Instance.SnappingBehaviour |= SnappingBehaviour.Angular;

                        if (canvas.SnappingType == SnappingType.None)
                        {
                            canvas.SnappingType = canvas.SelectedHandler.Type.GetSnappingType();
                        }
                    }
                    break;
                case Key.LeftCtrl:
                case Key.RightCtrl:
                    // Same rule for Ctrl: edge snapping returns only when neither Ctrl key is
                    // still held.
                    if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
                    {
                        Singleton<SnappingUtility>.Instance.SnappingBehaviour |= SnappingBehaviour.Edge;
                        if (canvas.SnappingType == SnappingType.None)
                        {
                            canvas.SnappingType = canvas.SelectedHandler.Type.GetSnappingType();
                        }
                    }
                    break;
            }
            if (polygonMode == AreaMode.None)
            {
                shapePointHandler.HandleKeyUp(canvas, e);
                canvas.SetCursor(Cursor);
            }
        }

        /// <summary>
        /// Finalizes the drag that owned the capture. Each branch applies the result, clears the
        /// mode and starts a new revertable operation so the next change can be undone separately.
        /// </summary>
        public override void HandleLostMouseCapture(DrawingCanvas canvas)
        {
            base.HandleLostMouseCapture(canvas);
            switch (polygonMode)
            {
                case AreaMode.Move:
                    HandlerCommonFuncitons.ReleaseShapesMove(canvas, canvas.SelectedShapes, pointWithoutOverlapping, mouseClickPoint);
                    polygonMode = AreaMode.None;
                    canvas.StartRevertableOperationOnSelectedShape();
                    validateSelctionOnKeyPress = false;
                    DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                    break;
                case AreaMode.Resize:
                    HandlerCommonFuncitons.ReleaseShapesResize(canvas, lastTrackerPoint, lastTrackerIndex);
                    // Reset so the next resize must find a tracker under the pointer again.
                    lastTrackerIndex = -1;
                    polygonMode = AreaMode.None;
                    validateSelctionOnKeyPress = false;
                    canvas.StartRevertableOperationOnSelectedShape();
                    DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                    break;
                case AreaMode.Rotation:
                    Singleton<DrawingCommonData>.Instance.IsRotationInProgress = false;
                    HandlerCommonFuncitons.ReleaseShapesRotate(canvas, canvas.SelectedShapes);
                    polygonMode = AreaMode.None;
                    canvas.RefreshSelectedShapesFor(SupportedFeatureType.RotateTransform);
                    canvas.StartRevertableOperationOnSelectedShape();
                    DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                    break;
            }
        }

        /// <summary>
        /// Escape while drawing; by default it cancels the whole shape, and subclasses may override
        /// it.
        /// </summary>
        protected virtual void RevertLastCommit(DrawingCanvas canvas)
        {
            CancelDrawing(canvas);
        }

        /// <summary>
        /// A click during Drawing or Editing on a large enough shape, either pressed or held past
        /// minimumHoldTimeForDrag, schedules a commit. The commit runs after doubleClickTime only
        /// if no double click intervened. Meanwhile normalizeShapeRequired stops mouse moves from
        /// reshaping the shape.
        /// </summary>
        protected virtual void HandleDrawingMode(DrawingCanvas canvas, MouseButtonEventArgs eventArgs)
        {
            if (activeDrawingShape != null && IsValidShape())
            {
                if (eventArgs.ButtonState == MouseButtonState.Pressed || IsMouseDragged(eventArgs.Timestamp, beginDrawingTimestamp))
                {
                    canvas.ClearSelection();
                    normalizeShapeRequired = true;
                    var referencePoint = eventArgs.GetPosition(canvas);
                    // A DispatcherTimer raises Tick on the dispatcher thread that created it, the
                    // same thread that runs the mouse handlers.
                    var timer = new DispatcherTimer(DispatcherPriority.Render);
                    timer.Interval = TimeSpan.FromMilliseconds(doubleClickTime);
                    timer.Tick += (s, e) =>
                    {
                        if (isMouseSingleClick && normalizeShapeRequired && activeDrawingShape != null)
                        {
                            NormalizeAreaAndContinueIfOverlap(canvas, referencePoint);
                        }
                        normalizeShapeRequired = false;
                        // Stopped after the first tick, so the timer fires once.
                        timer.Stop();
                    };
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// Strictly greater: a hold of exactly 250 ms is not a drag.
        /// </summary>
        private bool IsMouseDragged(int mouseUpTimeStamp, int mouseDownTimestamp)
        {
            bool mouseDragged = false;
            if (mouseUpTimeStamp - mouseDownTimestamp > minimumHoldTimeForDrag)
            {
                mouseDragged = true;
            }
            return mouseDragged;
        }

        /// <summary>
        /// Handles a single click. Outside drawing modes, the warning popup and shape-point handler
        /// see it first; an open popup blocks everything else. A rotation thumb starts Rotation,
        /// empty space starts a new area, and a map-plan item starts a resize or a move. In
        /// Redrawing the first click brings the shape back; in other drawing modes the click goes
        /// to HandleDrawingMode.
        /// </summary>
        protected void HandleMouseSingleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            Point referencePoint = e.GetOriginalPosition(canvas);
            if (isGhostImageRenederedOnCanvas)
            {
                referencePoint = destinationClickPoint;
            }
            // The active shape is excluded from the hit test so it never counts as the clicked
            // item.
            currentShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, referencePoint, SupportedFeatureType.Container | SupportedFeatureType.RotationThumb, new IDrawableShape[] { activeDrawingShape }) as IDrawableShape;
            GraphicalItemType graphicalItemType = currentShape != null && currentShape.ParentGraphicalItem != null ? currentShape.ParentGraphicalItem.GraphicalItemType : GraphicalItemType.Unknown;

            if (!IsDrawingMode(polygonMode))
            {
                bool isWarningMessagePopupOpened = areaFunctionsWarningPopupHandler.HandleMouseClick(canvas, e);
                bool shapePointMouseDownHandled = shapePointHandler.HandleMouseDown(canvas, referencePoint);
                if (!isWarningMessagePopupOpened)
                {
                    // Check if rotation - given priority
                    if (currentShape != null && (currentShape.SupportedFeatureType & SupportedFeatureType.RotationThumb) == SupportedFeatureType.RotationThumb)
                    {
                        polygonMode = AreaMode.Rotation;
                        canvas.SetCursor(ShapeRotationProvider.RotationAnchorMouseDownCursor);
                        Singleton<DrawingCommonData>.Instance.IsRotationInProgress = true;
                        rotationCenterPoint = currentShape.GetCentroid();
                        rotationLastPoint = referencePoint;
                    }
                    else
                    {
                        // If in no-area then draw a new area shape
                        if (!shapePointMouseDownHandled && (currentShape == null || (currentShape.ParentGraphicalItem == null && currentShape.CanExistWithoutDomainObject)))
                        {
                            canvas.ClearSelection();

                            beginDrawingTimestamp = e.Timestamp;
                            StartDrawing(canvas, referencePoint);
                            polygonMode = AreaMode.Drawing;
                        }
                        else if (graphicalItemType == GraphicalItemType.MapPlanItem)
                        {
                            // A tracker hit switches to Resize inside HandleAreaResize; otherwise
                            // the item is selected and a move begins.
                            bool shouldContinueToMoveOrResize = HandleAreaResize(canvas, currentShape, referencePoint);
                            if (!shapePointMouseDownHandled && !shouldContinueToMoveOrResize)
                            {
                                polygonMode = AreaMode.Move;
                                HandlerCommonFuncitons.HandleShapeSelection(canvas, currentShape, HandlerCommonFuncitons.CanMultipleSelect());
                            }
                            // Start point of the move, read later by ReleaseShapesMove.
                            pointWithoutOverlapping = referencePoint;
                        }
                    }
                }
            }
            else if (polygonMode == AreaMode.Redrawing)
            {
                beginDrawingTimestamp = e.Timestamp;
                // Puts back the shape RedrawShape removed, applies the first point and switches to
                // Editing, so later clicks go through HandleDrawingMode.
                canvas.AddShape(activeDrawingShape);
                UpdateDrawingShape(referencePoint);
                activeDrawingShape.RefreshDrawing();
                polygonMode = AreaMode.Editing;
            }
            else
            {
                HandleDrawingMode(canvas, e);
            }
            // These run after every click in every mode: key movement state is refreshed, a new
            // revertable operation starts, and the click becomes the base point for drags.
            validateSelctionOnKeyPress = false;
            DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
            canvas.StartRevertableOperationOnSelectedShape();
            mouseClickPoint = referencePoint;
        }

        protected void OpenAreaPopUp(DrawingCanvas canvas, Point referencePoint)
        {
            // The active shape is excluded from the hit test, so a double click on the shape being
            // drawn opens nothing.
            IDrawableShape shape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, referencePoint, SupportedFeatureType.Container, new IDrawableShape[] { activeDrawingShape }) as IDrawableShape;
            GraphicalItemType graphicalItemType = shape != null && shape.ParentGraphicalItem != null ? shape.ParentGraphicalItem.GraphicalItemType : GraphicalItemType.Unknown;
            if (graphicalItemType == GraphicalItemType.MapPlanItem)
            {
                // Open popup for the shape on double click

                IList<GraphicalObjectBase> argsList = new List<GraphicalObjectBase>();
                argsList.Add(shape.ParentGraphicalItem);
                canvas.RaiseOpenPopupCommand(argsList);
            }
        }

        /// <summary>
        /// Discards a new shape or restores an edited one, then clears the active shape and mode.
        /// </summary>
        protected void ReleaseAreaDrawing(DrawingCanvas canvas, bool isSilientCommitingRequire = false)
        {
            DeleteOrRestoreShape(canvas, polygonMode);
            activeDrawingShape = null;
            polygonMode = AreaMode.None;
        }

        /// <summary>
        /// Editing and Redrawing raise an update command, commit the shape and reset its redraw
        /// properties. New shapes raise an add command whose ref flag may switch the commit to
        /// silent. A popup for the shape's item opens unless the commit is silent.
        /// </summary>
        protected void RaiseAreaAddUpdateCommand(DrawingCanvas canvas, AreaMode mode, bool isSilientCommitingRequired, Point? referencePoint = null)
        {
            switch (mode)
            {
                case AreaMode.Editing:
                case AreaMode.Redrawing:
                    {
                        canvas.RaiseShapeUpdatedCommand(activeDrawingShape, new List<IDrawableShape>(), default(Point), true, ShapeUpdateType.Redraw);
                        if (activeDrawingShape != null)
                        {
                            activeDrawingShape.Commit(false, false);
                        }
                        CommitActiveDrawingShape();
                        ((AreaShape)activeDrawingShape).ResetAreaShapePropertiesOnRedraw(1);
                        validateSelctionOnKeyPress = false;
                        DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
                        break;
                    }
                default:
                    {
                        // The flag is passed inverted. Passing silent=false sends true; if the
                        // callee sets it to false, isSilientCommitingRequired becomes true and the
                        // popup below is skipped.
                        var tempbool = !isSilientCommitingRequired;
                        canvas.RaiseAreaShapeAddedCommand(activeDrawingShape, this, ref tempbool, referencePoint);
                        isSilientCommitingRequired = !tempbool;
                        CommitActiveDrawingShape();
                        validateSelctionOnKeyPress = true;
                        break;
                    }
            }

            // The editing branch leaves the flag as passed in, so callers passing false always get
            // the popup when the shape has a parent item.
            if (activeDrawingShape.ParentGraphicalItem != null && !isSilientCommitingRequired)
            {
                // Open popup for the shape
                IList<GraphicalObjectBase> argsList = new List<GraphicalObjectBase>();
                argsList.Add(activeDrawingShape.ParentGraphicalItem);
                canvas.RaiseOpenPopupCommand(argsList);
            }
        }

        /// <summary>
        /// Discards or restores the shape and then resets the mode and snapping guides.
        /// </summary>
        protected void CancelDrawing(DrawingCanvas canvas)
        {
            DeleteOrRestoreShape(canvas, polygonMode);
            ResetInternal(canvas);
        }

        protected void CancelSnapping(DrawingCanvas canvas)
        {
            Singleton<SnappingUtility>.Instance.SetSnappingType(canvas);
        }

        /// <summary>
        /// For edits, the shape is put back on the canvas if a redraw had removed it, rolled back
        /// with Undo to the state saved at StartEditing or RedrawShape, and committed again. A new
        /// shape is instead removed through the clear-drawing command.
        /// </summary>
        protected void DeleteOrRestoreShape(DrawingCanvas canvas, AreaMode mode)
        {
            switch (mode)
            {
                case AreaMode.Editing:
                case AreaMode.Redrawing:
                    {
                        if (mode == AreaMode.Redrawing)
                        {
                            canvas.AddShape(activeDrawingShape);
                        }
                        activeDrawingShape.Undo();
                        CommitActiveDrawingShape();
                        ((activeDrawingShape as AreaShape) as AreaShape).ResetAreaShapePropertiesOnRedraw(1);
                        break;
                    }
                default:
                    {
                        canvas.RaiseClearDrawingCommand(activeDrawingShape);
                        break;
                    }
            }
        }

        /// <summary>
        /// Leaves the handler idle with no active shape and no snapping guides.
        /// </summary>
        private void ResetInternal(DrawingCanvas canvas)
        {
            activeDrawingShape = null;
            polygonMode = AreaMode.None;
            canvas.ClearSnapping();
        }

        /// <summary>
        /// Commits the shape when it no longer overlaps another area after normalization; if the
        /// commit fails, the shape is restored or removed instead. If it still overlaps, drawing
        /// continues: a point is added at the click, or else at the last polygon point, and the
        /// intersections are drawn. Example: pressing Return on an overlapping polygon repeats its
        /// last point.
        /// </summary>
        protected void NormalizeAreaAndContinueIfOverlap(DrawingCanvas canvas, Point? referencePoint = null)
        {
            bool overlapping = DrawingUtilityFactory.GetDrawingUtility.IsOverlapping(canvas, activeDrawingShape);
            bool shapeNormalized = NormalizeShape(overlapping);
            if (!DrawingUtilityFactory.GetDrawingUtility.IsOverlapping(canvas, activeDrawingShape))
            {
                // The mode is stored before being cleared so the commit or restore still takes the
                // right branch.
                var mode = polygonMode;
                polygonMode = AreaMode.None;
                if (shapeNormalized)
                {
                    RaiseAreaAddUpdateCommand(canvas, mode, false, referencePoint);
                }
                else
                {
                    DeleteOrRestoreShape(canvas, mode);
                }
                ResetInternal(canvas);
            }
            else
            {
                // Add polygon point at the last clicked point so that drawing coninues from there.
                if (referencePoint == null)
                {
                    var polygonShapeData = ((activeDrawingShape as AreaShape) as AreaShape).ShapeData as PointData;
                    if (polygonShapeData != null)
                    {
                        referencePoint = polygonShapeData.Points.Last();
                    }
                }
                if (referencePoint.HasValue)
                {
                    activeDrawingShape.AddPoint(referencePoint.Value);
                    activeDrawingShape.RefreshDrawing();
                }
                DrawingUtilityFactory.GetDrawingUtility.DrawIntersectRegions(canvas, activeDrawingShape);
            }
        }

        /// <summary>
        /// The default normalization simply commits a shape that does not overlap; an overlapping
        /// shape is left uncommitted and false is returned.
        /// </summary>
        protected virtual bool NormalizeShape(bool isOverLapping)
        {
            bool shapeNormalized = false;
            if (!isOverLapping)
            {
                shapeNormalized = CommitShape();
            }
            return shapeNormalized;
        }

        /// <summary>
        /// Edits pass true as the second Commit argument; new shapes pass false. The return value
        /// reports whether the shape counts as normalized.
        /// </summary>
        protected bool CommitShape()
        {
            bool shapeNormalized = false;
            if (polygonMode == AreaMode.Editing || polygonMode == AreaMode.Redrawing)
            {
                shapeNormalized = activeDrawingShape.Commit(true, true);
            }
            else
            {
                shapeNormalized = activeDrawingShape.Commit(true, false);
            }
            return shapeNormalized;
        }

        /// <summary>
        /// Moves the active shape to a point adjusted to avoid overlap, skipping points that are
        /// empty or off the canvas. If the shape then reaches past the canvas, it returns to the
        /// last point that fit; otherwise that point is recorded and the shape redrawn.
        /// Intersection regions are refreshed every time.
        /// </summary>
        protected void UpdateActiveDrawingShape(DrawingCanvas canvas, Point referencePoint)
        {
            if (activeDrawingShape != null)
            {
                var shapePoint = GetOptimizedPointWithoutOverlapping(canvas, referencePoint);

                if (shapePoint != DrawingUtilityFactory.GetDrawingUtility.EmptyPoint && canvas.IsPointWithinCanvas(shapePoint))
                {
                    activeDrawingShape.UpdatePosition(shapePoint);
                }

                if (!DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, activeDrawingShape) && !lastRedrawReferencePoint.IsEmpty())
                {
                    activeDrawingShape.UpdatePosition(lastRedrawReferencePoint);
                }
                else
                {
                    lastRedrawReferencePoint = referencePoint;
                    activeDrawingShape.RefreshDrawing();
                }
                DrawingUtilityFactory.GetDrawingUtility.DrawIntersectRegions(canvas, activeDrawingShape);
            }
            else if (!lastRedrawReferencePoint.IsEmpty())
            {
                lastRedrawReferencePoint = new Point(-1, -1);
            }
        }

        /// <summary>
        /// Hit-tests all features except the active shape. If the shape found forbids overlapping,
        /// the active shape computes a point outside that shape's complete geometry; otherwise the
        /// raw point is used.
        /// </summary>
        protected Point GetOptimizedPointWithoutOverlapping(DrawingCanvas canvas, Point referencePoint)
        {
            Shapes.IDrawableShape overlappingShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, referencePoint, SupportedFeatureType.All, new IDrawableShape[] { activeDrawingShape }) as IDrawableShape;
            Point resultPoint = new Point();
            resultPoint = (overlappingShape == null || overlappingShape.IsOverlappingAllowed)
                ? referencePoint
                : activeDrawingShape.GetOptimizedPointWithoutOverlapping(overlappingShape.GetShapeGeometry(Shapes.ShapeGeometryTypes.CompleteShapeGeometry), referencePoint);
            return resultPoint;
        }

        /// <summary>
        /// If the point lies inside one of the shape's trackers, tested through its transform, the
        /// tracker point and index are recorded, the mode becomes Resize and only this shape is
        /// selected. Returns false, leaving the mode unchanged, when no tracker is hit.
        /// </summary>
        protected bool HandleAreaResize(DrawingCanvas canvas, IDrawableShape currentShape, Point referencePoint)
        {
            bool shouldContinueToMoveOrResize = false;
            var trackerRectangles = currentShape.TrackerRectangles;
            if (trackerRectangles.Any(rect => rect.Contains(referencePoint, currentShape.ShapeTransform)))
            {
                Tracker tracker = trackerRectangles.Find(rect => rect.Contains(referencePoint, currentShape.ShapeTransform));
                lastTrackerPoint = tracker.GetTrackerPoint();
                lastTrackerIndex = trackerRectangles.IndexOf(tracker);
                polygonMode = AreaMode.Resize;
                canvas.ClearSelection();
                canvas.SelectShapes(new List<Shapes.IDrawableShape> { currentShape });
                shouldContinueToMoveOrResize = true;
            }
            return shouldContinueToMoveOrResize;
        }
        #endregion Protected

        #region Private
        /// <summary>
        /// Drawing, Editing and Redrawing count as drawing modes; Move, Resize and Rotation are
        /// drags ended by the loss of mouse capture.
        /// </summary>
        protected enum AreaMode
        {
            None,
            Resize,
            Move,
            Drawing,
            Editing,
            Rotation,
            Redrawing
        }

        protected bool IsDrawingMode(AreaMode mode)
        {
            return mode == AreaMode.Drawing ||
                   mode == AreaMode.Editing ||
                   mode == AreaMode.Redrawing;
        }

        /// <summary>
        /// Lets code outside the handler ask whether an area is being drawn, edited or redrawn.
        /// </summary>
        public bool IsDrawingArea()
        {
            return IsDrawingMode(polygonMode);
        }

        /// <summary>
        /// The first nudge after adding an area refreshes the key-movement state. The returned
        /// point advances mouseClickPoint, so HandleKeyUp's ReleaseShapesMove spans from
        /// pointWithoutOverlapping to the nudge's end.
        /// </summary>
        private void MoveShapeOnKeyPress(DrawingCanvas canvas, double xOffset, double yOffset)
        {
            if (validateSelctionOnKeyPress)
            {
                validateSelctionOnKeyPress = false;
                DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
            }
            if (canvas.SelectedShapes.Any())
            {
                mouseClickPoint = DrawingUtilityFactory.GetDrawingUtility.MoveShapeOnKeyPress(canvas, xOffset, yOffset, mouseClickPoint);
            }
        }
        #endregion Private
    }
}
