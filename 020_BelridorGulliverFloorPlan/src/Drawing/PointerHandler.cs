/*
 * Turns mouse and keyboard input on a drawing canvas into selecting, box-selecting, moving,
 * resizing, rotating, deleting and popup opening for shapes, with the gesture in progress held in
 * one PointerMode value. A single click picks the mode from what lies under the cursor: empty
 * space or an unselected container starts a selection rectangle, a rotation thumb starts rotation,
 * a tracker starts resize, and any other shape is selected and becomes a move on the first drag.
 * HandleMouseMove applies the mode only while the canvas holds mouse capture. HandleMouseUp
 * releases capture, and HandleLostMouseCapture commits the operation and resets the mode. Between
 * gestures, mouse moves refresh the cursor, tooltip and a highlight rectangle for the shape under
 * the pointer, and arrow keys nudge the selection, which is committed on key up. Snapping state is
 * shared through the SnappingUtility singleton, and a nested ShapePointHandler gets its own turn
 * at mouse and key events.
 */
#nullable disable
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// The class that handles mouse and keyboard events for the Pointer mode.
    /// </summary>
    [BelridorLogging]
    internal class PointerHandler : ShapeHandlerBase
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        /// <summary>
        /// Gesture in progress. It is set on mouse down or by StartEditing, read by the move, up
        /// and key handlers, and set back to None when capture is lost, except that Popup survives
        /// capture loss.
        /// </summary>
        private enum PointerMode
        {
            None,
            Resize,
            Move,
            SelectionTracking,
            Rotation,
            Popup
        };

        /// <summary>
        /// Static, so it is shared by every instance. Cursor returns it, and UpdateCanvasCursor
        /// falls back to it when the pointer is over nothing that asks for a special cursor.
        /// </summary>
        static Cursor cursor = Cursors.Arrow;
        private PointerMode pointerMode;

        /// <summary>
        /// Last pointer position. A drag step moves shapes from this point, and the move and key-up
        /// commits end at it. It starts at (0,0) so arrow-key moves have a base point before any
        /// click, and it is set to null on mouse up in Popup mode.
        /// </summary>
        private Point? mouseClickPoint = new(0, 0);
        /// <summary>
        /// Point where the current move began. ReleaseShapesMove receives it together with
        /// mouseClickPoint. It is set on every single click and moved to mouseClickPoint after each
        /// arrow-key commit.
        /// </summary>
        private Point pointWithoutOverlapping;
        /// <summary>
        /// Index into the clicked shape's TrackerRectangles of the grabbed resize tracker, or -1
        /// when none is grabbed. SetAngularSnappping also uses it as a vertex index into an area's
        /// points.
        /// </summary>
        private int lastTrackerIndex = -1;
        /// <summary>
        /// Position of the grabbed tracker, passed to ReleaseShapesResize when the resize ends.
        /// </summary>
        private Point lastTrackerPoint;
        /// <summary>
        /// Previous pointer direction during rotation. Each step measures the turn angle from it
        /// around rotationCenterPoint.
        /// </summary>
        private Point rotationLastPoint = new(0, 0);
        /// <summary>
        /// Centroid of the clicked shape, used as the pivot for the whole rotation.
        /// </summary>
        private Point rotationCenterPoint = new(0, 0);
        /// <summary>
        /// Rubber-band rectangle for box selection, created in AddDrawingObject. It is removed from
        /// the canvas on release, and ReleaseGroupSelection sets it back to null.
        /// </summary>
        private SelectionRectangle previousSelectionRectangle;
        private readonly AreaShapePopupHandler areaFunctionsWarningPopupHandler = new AreaShapePopupHandler();
        private readonly ShapePointHandler shapePointHandler = new ShapePointHandler();
        /// <summary>
        /// Shape found under the pointer by the last hover update. The highlight is rebuilt only
        /// when a new hover result differs from it.
        /// </summary>
        private IDrawableShape hitTestShape;
        /// <summary>
        /// Highlight rectangle added to the canvas while a SelectableChild shape is hovered. It is
        /// removed when the hover target changes, on double click, on any key down, when a move
        /// starts and when the mouse leaves the canvas.
        /// </summary>
        private Rectangle hightlightedBallast;
        /// <summary>
        /// Shape passed to StartEditing. In Popup mode a click opens a popup only for a shape that
        /// shares this shape's ParentGraphicalItem.
        /// </summary>
        private IDrawableShape popupShape = null;
        /// <summary>
        /// Shape hit by the last single click. Resize snapping and every rotation step reuse it.
        /// </summary>
        private IDrawableShape currentShape;
        /// <summary>
        /// Offset between the pointer and the snapping source, computed in SetSnappingInfo.
        /// SnapObjectOnMove receives it so the shape keeps the spot where it was grabbed.
        /// </summary>
        private Point mouseoffset;
        /// <summary>
        /// Corner where box selection started. ReleaseGroupSelection uses it to pick the nearest
        /// captured shape as snapping source.
        /// </summary>
        private Point selectionRectangleStartPoint;

        /// <inheritdoc />
        public override Cursor Cursor => cursor;

        /// <inheritdoc />
        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas = null)
        {
            // The nested point handler gets the same scale and opacity as this handler, so its
            // overlays match the canvas zoom.
            base.HandleCanvasStateChange(scaleLevel, opacity, canvas);
            shapePointHandler.HandleCanvasStateChange(scaleLevel, opacity, canvas);
        }

        /// <summary>
        /// Enter the mode this handler represents
        /// </summary>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            // A null canvas makes Enter do nothing at all, including the base Enter.
            if (canvas != null)
            {
                base.Enter(canvas, isSelectionClearRequired);

                Singleton<LayerOpacityManager>.Instance.ApplyLayerOpactiyFor(Type, canvas);

                // Clears any earlier popup target and gives the canvas focus so key presses reach
                // it.
                popupShape = null;
                canvas.Focus();
            }
        }

        /// <summary>
        /// Exit the mode this handler represents
        /// </summary>
        public override void Exit(DrawingCanvas canvas)
        {
            // Snapping and callout popups are cleared only when a canvas exists. The base exit and
            // the resets of internal state below always run.
            if (canvas != null)
            {
                canvas.ClearSnapping();
                canvas.RemoveAllCallOutPopup();
            }
            
            base.Exit(canvas);
            areaFunctionsWarningPopupHandler.Reset();
            shapePointHandler.Exit();
            popupShape = null;
            hitTestShape = null;
        }

        /// <inheritdoc />
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            base.OnFloorChanged(oldCanvas, newCanvas);
            // The warning popup handler keeps state per floor, so it is reset when the canvas
            // changes.
            areaFunctionsWarningPopupHandler.Reset();
        }

        #region HandlerBase Implementation
        /// <inheritdoc />
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            // Both corners start at the click point, so the rectangle has zero area until
            // UpdatePosition stretches it. HandleMouseUp relies on that zero area to treat an
            // undragged box as a plain click. The rectangle is flagged so it can live on the
            // canvas without a domain object and is stored in previousSelectionRectangle.
            double x1 = referencePoint.X;
            double y1 = referencePoint.Y;
            previousSelectionRectangle = new SelectionRectangle(x1, y1, x1, y1) { CanExistWithoutDomainObject = true, IsTransparencyAllowed = false};
            previousSelectionRectangle.LayerType = LayerType.Drawing;
            return previousSelectionRectangle;
        }

        /// <summary>
        /// Handles Mouse Click events based on the click count:
        /// - Single Click: Selects or deselects the shape under the cursor, preparing it for editing or other actions.
        /// - Double Click: Opens a popup for editing shape properties if the shape is in a session warning state.
        /// - Left Click: If a left-click occurs while the popup is open, it could hide the popup or select shapes on the canvas, preparing them for editing or movement.
        ///
        /// MouseEventArgs contains details about the click count, allowing for differentiation between single, double, and left clicks.
        /// </summary>
        /// <param name="canvas">The DrawingCanvas where the mouse click occurred.</param>
        /// <param name="e">MouseEventArgs provides additional information about the mouse event</param>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            try
            {
                Log.LogInformation("Executing PointerHandler.HandleMouseClick");
                //Normalizing point with current scroll position and zoom level.
                Point referencePoint = e.GetOriginalPosition(canvas);
                // The area warning popup gets the click first. When it consumes the click, only
                // the popup target is cleared in the else branch.
                if (!areaFunctionsWarningPopupHandler.HandleMouseClick(canvas, e))
                {
                    IDrawableShape popupShapeOnPoint = null;
                    // The popup hit test runs only while a popup target exists, so
                    // popupShapeOnPoint stays null otherwise.
                    if (popupShape != null)
                    {
                        popupShapeOnPoint = DrawingUtilityFactory.GetDrawingUtility.GetFirstChildOrAnyShapeOnPoint(canvas, referencePoint, SupportedFeatureType.Popup) as IDrawableShape;
                    }

                    // In Popup mode, a click on a non-grouped shape that belongs to the same item
                    // as the edited shape opens that shape's popup instead of changing the
                    // selection. The stored point lets HandleMouseMove detect a drag away from it.
                    if (pointerMode == PointerMode.Popup
                        && popupShapeOnPoint != null
                        && popupShapeOnPoint.LayerType != LayerType.GroupedShape
                        && popupShapeOnPoint.ParentGraphicalItem == popupShape.ParentGraphicalItem)
                    {
                        Log.LogInformation("Opening shape popup");
                        mouseClickPoint = referencePoint;
                        canvas.RaiseOpenPopupCommand(popupShapeOnPoint);
                        e.Handled = true;
                    }
                    else if (e.ClickCount == 1) // Handle Single click
                    {
                        Log.LogInformation("Handling Single click");

                        // A single click cancels any popup mode. The same point becomes the move
                        // base, the move start and the box-selection origin.
                        pointerMode = PointerMode.None;
                        popupShape = null;

                        pointWithoutOverlapping = referencePoint;
                        mouseClickPoint = referencePoint;
                        selectionRectangleStartPoint = referencePoint;

                        //Get the first responder, prioritizing child shapes over parents
                        SupportedFeatureType searchShapeType = SupportedFeatureType.Popup;
                        // First lookup is for popup-capable shapes. If the hit shape's layer can
                        // show a warning, the selection is cleared and a mouse-over popup opens
                        // instead of a selection.
                        currentShape = GetPerimeterOrAnyShapeOnPoint(canvas, referencePoint, searchShapeType);
                        if (currentShape != null && currentShape.LayerType.CanShowWarning())
                        {
                            canvas.ClearSelection();
                            canvas.RaiseOpenMouseOverPopupCommand(currentShape);
                        }
                        else
                        {
                            // The point handler sees the mouse down before the shape lookup. If it
                            // handled the click, neither box selection nor plain selection
                            // happens.
                            searchShapeType = SupportedFeatureType.Selection | SupportedFeatureType.Edit | SupportedFeatureType.RotationThumb;
                            bool hasShapePointHandlerHandledClick = shapePointHandler.HandleMouseDown(canvas, referencePoint);
                            currentShape = GetPerimeterOrAnyShapeOnPoint(canvas, referencePoint, searchShapeType);

                            // && binds tighter than ||, so this reads as "no shape, or an
                            // unselected container". Clicking empty space or an unselected
                            // container starts box selection, while a selected container falls
                            // through to resize or select.
                            if (currentShape == null || (currentShape.SupportedFeatureType & SupportedFeatureType.Container) == SupportedFeatureType.Container && !currentShape.IsSelected)
                            {
                                // Selection Tracking
                                if (!hasShapePointHandlerHandledClick)
                                {
                                    pointerMode = PointerMode.SelectionTracking;
                                    base.HandleMouseClick(canvas, e);
                                }
                            }
                            else if ((currentShape.SupportedFeatureType & SupportedFeatureType.RotationThumb) == SupportedFeatureType.RotationThumb)
                            {
                                // Rotation: the cursor changes, a global in-progress flag is
                                // raised, the shape's centroid becomes the fixed pivot, and mouse
                                // capture is taken so HandleMouseMove keeps receiving events.
                                pointerMode = PointerMode.Rotation;
                                canvas.SetCursor(ShapeRotationProvider.RotationAnchorMouseDownCursor);
                                Singleton<DrawingCommonData>.Instance.IsRotationInProgress = true;
                                rotationCenterPoint = currentShape.GetCentroid();
                                rotationLastPoint = referencePoint;
                                canvas.CaptureMouse();
                            }
                            else
                            {
                                // Resize
                                if (!HandleShapeResize(canvas, currentShape, referencePoint) && !hasShapePointHandlerHandledClick)
                                {
                                    HandlerCommonFuncitons.HandleShapeSelection(canvas, currentShape, HandlerCommonFuncitons.CanMultipleSelect());
                                    DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
                                }

                                // Setup Snapping Properties
                                SetSnappingInfo(canvas, referencePoint, currentShape);
                                // SubTree capture keeps move and up events going to the canvas
                                // during the drag, even when the pointer is over child elements.
                                Mouse.Capture(canvas, CaptureMode.SubTree);
                            }
                        }

                        // Every single click that reaches this point starts a revertable operation
                        // on whatever is selected after the click.
                        canvas.StartRevertableOperationOnSelectedShape();
                    }
                    else if (e.ClickCount == 2) // Handle double click
                    {
                        // Double click edits the shape under the pointer. Editable text goes to
                        // the Note handler. Editable shapes on an EDU callout layer and
                        // connections open their own popup, and other editable shapes raise the
                        // popup command with null. Non-editable devices open their popup.
                        Log.LogInformation("Handling double click");
                        // Remove ballast highlight when open popup
                        if (hightlightedBallast != null)
                        {
                            hightlightedBallast.RemoveFromCanvas();
                        }
                        // Search for the shape to edit
                        SupportedFeatureType searchShapeType = SupportedFeatureType.Selection | SupportedFeatureType.Edit;
                        IDrawableShape shape = DrawingUtilityFactory.GetDrawingUtility.GetFirstChildOrAnyShapeOnPoint(canvas, referencePoint, searchShapeType) as IDrawableShape;
                        // Unknown when no shape was hit or the shape has no parent item, which
                        // also leaves the event unhandled at the end.
                        GraphicalItemType graphicalItemType = shape != null && shape.ParentGraphicalItem != null ? shape.ParentGraphicalItem.GraphicalItemType : GraphicalItemType.Unknown;
                        // Start Edit mode
                        if (shape is TextShape textShape)
                        {
                            if (textShape.IsEditable)
                            {
                                // Editing is delegated to a handler generated for the Note type,
                                // not to this instance.
                                HandlerFactory.GenerateHandler(HandlerType.Note).StartEditing(textShape);
                                e.Handled = true;
                            }
                        }
                        else if (shape != null && (shape.SupportedFeatureType & SupportedFeatureType.Edit) == SupportedFeatureType.Edit)
                        {
                            if (shape.LayerType.IsLayerForEDUCallout() ||
                                shape is ConnectionShape)
                            {
                                // Show warning popup
                                canvas.RaiseOpenPopupCommand(shape);
                                e.Handled = true;
                            }
                            else
                            {
                                // Not show  warning popup
                                canvas.RaiseOpenPopupCommand(null);
                            }
                        }
                        else if (graphicalItemType.IsDevice())
                        {
                            // Shape type devices
                            canvas.RaiseOpenPopupCommand(shape);

                        }
                        // Any hit shape whose parent item type is known marks the double click as
                        // handled, even if no branch above opened anything.
                        if (graphicalItemType != GraphicalItemType.Unknown)
                        {
                            e.Handled = true;
                        }

                    }
                }
                else
                {
                    popupShape = null;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failing click leaves the event
                // unhandled but does not escape the handler.
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// Handles Mouse Movement events In the following scenarios:
        /// - If mouse left button is not pressed: Maintains hit-test shapes to manage cursor appearance and highlighting by resetting highlighted shapes when the hit-test shape changes, and refreshing drawing canvas shape points to show distinct cursor overlay.
        /// - If mouse left button is pressed:
        ///   - If the popup is open:
        ///     - If single shape is selected and mouse has moved from the initial click location, displays resize and rotation sliders for the selected shape.
        ///   - If mouse pointer mode is None and shapes are selected on the canvas:
        ///     - Sets mouse mode to 'Move' and moves the selected shape to the new position.
        ///     - Clears selection-rectangle.
        ///   - For Move/Resize/Rotation/SelectionTracking pointer modes, performs associated actions:
        ///     - For Resize Action:
        ///       - Adjusts the size of shapes limited by geometric properties.
        ///       - For valid snapping scenarios, sets snapping information.
        ///       - For area shapes, sets angular snapping information and adjusts tracker point for snapping.
        /// </summary>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            Point referencePoint = e.GetOriginalPosition(canvas);

            // The tooltip follows the pointer on every move, whatever the mode or button state.
            Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltipPositionOnMouseMove(canvas, e);

            // In Popup mode, a drag of more than 2 units on either axis from the click leaves
            // popup mode. For example, a click at (10,10) then a move to (12.5,10) gives 2.5 > 2.
            // This happens only when the single selected shape is the movable shape under the
            // pointer and the event comes from the canvas itself.
            if (e.LeftButton == MouseButtonState.Pressed && pointerMode == PointerMode.Popup)
            {   
                //Check if mouse is moved from initial clicked location
                bool mouseIsMoved = mouseClickPoint.HasValue && (Math.Abs(referencePoint.X - mouseClickPoint.Value.X) > 2 || Math.Abs(referencePoint.Y - mouseClickPoint.Value.Y) > 2);
                SupportedFeatureType searchShapeType = SupportedFeatureType.Move;
                IDrawableShape shape = DrawingUtilityFactory.GetDrawingUtility.GetFirstChildOrAnyShapeOnPoint(canvas, referencePoint, searchShapeType) as IDrawableShape;

                // Show resize and rotation seek slider popup if there is a shape on the click location & check whether the mouse has moved from initial click location
                if (canvas != null && canvas.SelectedShapes.Count == 1 && e.Source == canvas)
                {
                    //Has a shape on the click location
                    if (canvas.SelectedShapes.First() == shape && mouseIsMoved == true)
                    {
                        canvas.RemoveAllCallOutPopup();
                        pointerMode = PointerMode.None;
                        popupShape = null;
                        // Capture is taken and the mode becomes None, so the check below turns
                        // this same event into a Move.
                        Mouse.Capture(canvas, CaptureMode.SubTree);
                    }
                }
            }

            // A pressed button with no gesture and a non-empty selection is a drag: this is where
            // a click that selected a shape becomes a move.
            if (e.LeftButton == MouseButtonState.Pressed && pointerMode == PointerMode.None && canvas != null && canvas.SelectedShapes.Count > 0)
            {
                pointerMode = PointerMode.Move;
                //Removing highlighted ballast when try to move shape
                if (hightlightedBallast != null)
                {
                    hightlightedBallast.RemoveFromCanvas();
                }
            }

            // Hover feedback (cursor, highlight, tooltip) is refreshed only while the left button
            // is up.
            if (e.LeftButton == MouseButtonState.Released)
            {
                UpdateCanvasCursor(canvas, referencePoint, Type);
            }

            // Without capture no gesture is running, so nothing below applies.
            if (!canvas.IsMouseCaptured)
            {
                return;
            }
            
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                switch (pointerMode)
                {
                    case PointerMode.SelectionTracking:
                        UpdateGroupSelection(referencePoint);
                        break;
                    case PointerMode.Move:
                        // The move cursor appears only if at least one selected shape supports
                        // Move.
                        if (canvas.SelectedShapes.Any(item => (item.SupportedFeatureType & SupportedFeatureType.Move) == SupportedFeatureType.Move))
                        {
                            canvas.SetCursor(Cursors.SizeAll);
                        }
                        // When the canvas snapping type allows snapping while moving and the
                        // snapping source is in the selection, the pointer is snapped first,
                        // keeping the grab offset in mouseoffset.
                        if (canvas.SnappingType.SupportsSnappingWhileMoving() && Singleton<SnappingUtility>.Instance.SnappingSource is not null && canvas.SelectedShapes.Contains(Singleton<SnappingUtility>.Instance.SnappingSource))
                        {
                            referencePoint = canvas.SnapObjectOnMove(Singleton<SnappingUtility>.Instance.SnappingSource, referencePoint, mouseoffset, Singleton<SnappingUtility>.Instance.SnappingSource);
                        }
                        //Using Move,orientation indication tool hides the object's preview when it is pressed before the shape is moved
                        if (mouseClickPoint.HasValue)
                        {
                            // The point pair spans only the last mouse step, because
                            // mouseClickPoint is overwritten after the switch. For example, a
                            // previous event at (100,50) and the current one at (104,47) pass
                            // those two points.
                            HandlerCommonFuncitons.MoveSelectedShapes(canvas.SelectedShapes.ToList(), referencePoint, mouseClickPoint.Value);
                        }
                        break;
                    case PointerMode.Resize:
                        // Snapping info is recomputed on each resize step. Then edge snapping, and
                        // for area vertices angular snapping, adjusts the point before the grabbed
                        // tracker is resized.
                        if (Singleton<SnappingUtility>.Instance.SnappingSource is not null && canvas.SelectedShapes.Contains(Singleton<SnappingUtility>.Instance.SnappingSource))
                        {
                            SetSnappingInfo(canvas, referencePoint, currentShape);
                            referencePoint = canvas.SnapObjectOnMove(Singleton<SnappingUtility>.Instance.SnappingSource, referencePoint, mouseoffset, Singleton<SnappingUtility>.Instance.SnappingSource);
                            referencePoint = SetAngularSnappping(canvas, e, referencePoint);
                        }
                        HandlerCommonFuncitons.ResizeSelectedShapes(canvas, referencePoint, lastTrackerIndex);
                        break;
                    case PointerMode.Rotation:
                        // Rotation mode : Set up rotation properties when single shape is selected
                        if (currentShape != null)
                        {
                            // The angle is measured between the last and current directions around
                            // the fixed centre. rotationLastPoint is then turned about the centre
                            // by the difference in RotationAngle read from shapeData before and
                            // after the rotation, and the next step measures from there.
                            var shapeData = currentShape.GetShapeData();
                            double shapeAngle = shapeData.RotationAngle;
                            double angle = referencePoint.GetAngleFrom(rotationCenterPoint, rotationLastPoint);
                            HandlerCommonFuncitons.RotateSelectedShapes(canvas, canvas.SelectedShapes.ToList(), angle);
                            double lastRotationAngle = shapeData.RotationAngle;
                            rotationLastPoint = DrawingUtilityFactory.GetDrawingUtility.RotatePointAroundAnotherPoint(rotationLastPoint, rotationCenterPoint, lastRotationAngle - shapeAngle);
                        }
                        break;
                    default:
                        // Ignore;
                        break;
                }

                // Save the Mouse position when the moving or resizing occurring on canvas
                mouseClickPoint = referencePoint;
            }
        }

        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            base.HandleMouseLeave(canvas, e);
            // Remove ballast highlight when mouse out of canvas
            if (hightlightedBallast != null)
            {
                // Leaving the canvas drops the hover highlight, since no further move event will
                // clear it.
                hightlightedBallast.RemoveFromCanvas();
            }
        }

        /// <summary>
        /// Handles Mouse Click Up events based on the pointer mode as follows:
        /// - Removes previous selection rectangle from canvas on mouse up if its size is zero (temporary object).
        /// - Selects shapes that have been tracked inside selection rectangle on released mouse.
        /// - Cleans up variables associated with each pointer mode and the shapes that are part of its process (i.e. Move, selection tracking, resizing, etc.)
        /// </summary>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            Point referencePoint = e.GetOriginalPosition(canvas);

            // When the warning popup consumes the mouse up, capture is kept and the selection
            // rectangle is not processed here.
            bool isWarningPopupClicked = areaFunctionsWarningPopupHandler.HandleMouseUp(canvas, e);

            if (canvas.IsMouseCaptured && !isWarningPopupClicked)
            {
                // A zero-area rectangle means the box was never dragged, so it is removed and the
                // release is treated as a click on a container. Setting the mode to None keeps
                // HandleLostMouseCapture from also running the group release.
                if (previousSelectionRectangle is not null && previousSelectionRectangle.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry).GetArea() == 0)
                {
                    previousSelectionRectangle.Commit(false, false);
                    canvas.DeleteShape(previousSelectionRectangle);

                    // skip searching for feature Selection because it will introduce multiple shape selection
                    IDrawableShape shape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, referencePoint, SupportedFeatureType.Container) as IDrawableShape;
                    if (shape != null && pointerMode == PointerMode.SelectionTracking && canvas.IsRestricted == false)
                    {
                        HandlerCommonFuncitons.HandleShapeSelection(canvas, shape, HandlerCommonFuncitons.CanMultipleSelect());
                        pointerMode = PointerMode.None;
                        DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
                    }
                }

                if (pointerMode == PointerMode.Rotation)
                {
                    // Stored so the cursor can be refreshed at this point when capture loss ends
                    // the rotation.
                    mouseClickPoint = referencePoint;
                }

                canvas.ReleaseMouseCapture();
            }

            // Popup mode survives a left or right release and ends only on a middle-button
            // release. Clearing mouseClickPoint turns off the drag check in HandleMouseMove until
            // the next click sets it.
            if (pointerMode == PointerMode.Popup)
            {
                mouseClickPoint = null;
                if (e.ChangedButton == MouseButton.Middle)
                {
                    pointerMode = PointerMode.None;
                }
            }
            else
            {
                // All other modes pass the release to the point handler and go back to idle.
                shapePointHandler.HandleMouseUp(canvas, referencePoint);
                pointerMode = PointerMode.None;
            }

            // Snapping feedback is cleared on every release, whatever the mode.
            canvas.ClearSnapping();
        }

        ///<summary>
        /// Handler called on Key Down; The shapes are moved across the canvas, when using arrow keys.
        /// The following moves are made using keyboard shortcut-keys in UI:
        /// Selected shapes are Moved Left, Right, Up, Down using Left, Right, Up, Down keys.
        /// Selected Shapes are Deleted using the Delete key.
        /// All the shapes are selected when using the Ctrl+A keys.
        /// When the escape key is pressed, existing selection is removed and shape movement is stopped.
        ///</summary>
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            //Removing highlighted ballast when try to move shape
            if (hightlightedBallast != null)
            {
                // Any key press drops the hover highlight.
                hightlightedBallast.RemoveFromCanvas();
            }

            // Shortcuts work only with no gesture running, after the base handler has had the key.
            if (pointerMode == PointerMode.None)
            {
                base.HandleKeyDown(canvas, e);
                switch (e.Key)
                {
                    case Key.Delete:
                        e.Handled = true;
                        canvas.RaiseDeleteSelectedCommand();
                        break;
                    case Key.A:                        
                        // Modifiers must equal exactly Control, so Ctrl+Shift+A does not select
                        // all.
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                        {
                            e.Handled = true;
                            canvas.SelectAll();
                            DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
                        }
                        break;
                    case Key.Escape:
                        // The event is marked handled only on an unrestricted canvas, but the
                        // selection, ghost image, tooltip, snapping source and callouts are
                        // cleared either way.
                        e.Handled = !canvas.IsRestricted;
                        //Removing the existing selection.
                        canvas.ClearSelection();
                        shapePointHandler.RemoveGhostImage();
                        shapePointHandler.RemoveTooltipText();
                        Singleton<SnappingUtility>.Instance.SnappingSource = null;
                        canvas.RemoveAllCallOutPopup();
                        break;
                    case Key.Up:
                        e.Handled = true;
                        // Screen Y grows downward, so Up uses a negative Y offset and Left a
                        // negative X offset. The offset size comes from GetKeyMovementOffset for
                        // this key event.
                        MoveShapeOnKeyPress(canvas, 0, -DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e));
                        break;
                    case Key.Down:
                        e.Handled = true;
                        MoveShapeOnKeyPress(canvas, 0, DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e));
                        break;
                    case Key.Left:
                        e.Handled = true;
                        MoveShapeOnKeyPress(canvas, -DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e), 0);
                        break;
                    case Key.Right:
                        e.Handled = true;
                        MoveShapeOnKeyPress(canvas, DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e), 0);
                        break;
                    default:
                        //Ignore
                        break;
                }
            }
            // Escape in Popup mode leaves it, clearing selection, snapping source and callouts.
            // Because the mode becomes None, the point handler below also receives this Escape.
            if (pointerMode == PointerMode.Popup && e.Key is Key.Escape)
            {
                e.Handled = true;
                canvas.ClearSelection();
                Singleton<SnappingUtility>.Instance.SnappingSource = null;
                DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                canvas.RemoveAllCallOutPopup();
                pointerMode = PointerMode.None;
            }

            //Call base after all the Keydown Functionality in Pointer Mode End
            if (pointerMode == PointerMode.None)
            {
                // The nested point handler receives keys last, and only while idle.
                shapePointHandler.HandleKeyDown(canvas, e);
            }
        }

        /// <summary>
        /// Once the mouse keypress action is finished, the Previously saved click-points for the selected shapes are released and the last pressed keypoint is saved for next keydown resetting respectively.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="e"></param>
        public override void HandleKeyUp(DrawingCanvas canvas, KeyEventArgs e)
        {
            base.HandleKeyUp(canvas, e); 
            switch (e.Key)
            {
                // Releasing an arrow key commits the moves made by repeated presses as one move,
                // from pointWithoutOverlapping to the current mouseClickPoint. The end point then
                // becomes the start of the next key move, and a new revertable operation starts.
                // This runs in any mode.
                case Key.Left or Key.Right or Key.Up or Key.Down:
                    if (DrawingUtilityFactory.GetDrawingUtility.IsValidForKeyMovement && canvas.SelectedShapes.Any() && mouseClickPoint.HasValue)
                    {
                        e.Handled = true;
                        HandlerCommonFuncitons.ReleaseShapesMove(canvas, canvas.SelectedShapes, pointWithoutOverlapping, mouseClickPoint.Value);
                        pointWithoutOverlapping = new Point(mouseClickPoint.Value.X, mouseClickPoint.Value.Y);
                        DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                        canvas.StartRevertableOperationOnSelectedShape();
                    }
                    break;            
            }
            // While idle, the point handler also sees key up and the default cursor is restored.
            if (pointerMode == PointerMode.None)
            {
                shapePointHandler.HandleKeyUp(canvas, e);
                canvas.SetCursor(Cursor);
            }
        }

        /// <inheritdoc />
        public override void HandleLostMouseCapture(DrawingCanvas canvas)
        {
            // Finishes the gesture that held capture. Box selection picks up the enclosed shapes.
            // Move and resize are committed. Rotation clears the global flag, commits and
            // refreshes rotate transforms. Each commit starts a new revertable operation and
            // refreshes the selection rectangle.
            base.HandleLostMouseCapture(canvas);
            switch (pointerMode)
            {
                case PointerMode.SelectionTracking:
                    ReleaseGroupSelection(canvas);
                    break;
                case PointerMode.Move:
                    if (mouseClickPoint.HasValue)
                    {
                        HandlerCommonFuncitons.ReleaseShapesMove(canvas, canvas.SelectedShapes, pointWithoutOverlapping, mouseClickPoint.Value);
                    }

                    canvas.StartRevertableOperationOnSelectedShape();
                    DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                    break;
                case PointerMode.Resize:
                    HandlerCommonFuncitons.ReleaseShapesResize(canvas, lastTrackerPoint, lastTrackerIndex);
                    // -1 marks that no tracker is grabbed until the next resize.
                    lastTrackerIndex = -1;
                    canvas.StartRevertableOperationOnSelectedShape();
                    DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                    break;
                case PointerMode.Rotation:
                    Singleton<DrawingCommonData>.Instance.IsRotationInProgress = false;
                    HandlerCommonFuncitons.ReleaseShapesRotate(canvas, canvas.SelectedShapes);
                    canvas.RefreshSelectedShapesFor(SupportedFeatureType.RotateTransform);
                    UpdateCanvasCursor(canvas, mouseClickPoint.Value, Type);
                    canvas.StartRevertableOperationOnSelectedShape();
                    DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                    break;
                case PointerMode.Popup:
                    // In Popup mode the cursor is refreshed only when a click point is known.
                    if (mouseClickPoint != null)
                    {
                        UpdateCanvasCursor(canvas, mouseClickPoint.Value, Type);
                    }

                    break;
                default:
                    // ignore
                    break;
            }

            // Popup mode outlives capture loss, so popup clicks keep working after the drag ends.
            // Every other mode returns to None.
            if (pointerMode != PointerMode.Popup)
            {
                pointerMode = PointerMode.None;
            }
            canvas.SetCursor(Cursor);
        }

        /// <summary>
        /// Puts this handler into Popup mode for the given shape. From then on, clicks on shapes of
        /// the same item open popups until a plain click, Escape, a middle release or a drag away
        /// from the click ends the mode.
        /// </summary>
        public override void StartEditing(IDrawableShape shape)
        {
            popupShape = shape;
            pointerMode = PointerMode.Popup;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// To move a shape on key press by the key movement offset in the corresponding direction
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="xOffset"></param>
        /// <param name="yOffset"></param>
        private void MoveShapeOnKeyPress(DrawingCanvas canvas, double xOffset, double yOffset)
        {
            // With no selection nothing moves and mouseClickPoint is kept. Otherwise the utility's
            // returned point becomes the new base, which HandleKeyUp uses as the end of the
            // committed move.
            if (canvas.SelectedShapes.Any())
            {
                mouseClickPoint = DrawingUtilityFactory.GetDrawingUtility.MoveShapeOnKeyPress(canvas, xOffset, yOffset, mouseClickPoint ?? pointWithoutOverlapping);
            }
        }

        /// <summary>
        /// Shape resize logic as follows:
        /// - Updates pointer mode to resize and changes mouse cursor to resize trackpoint indicator (e.g. single size arrow, double size arrow, etc.)
        /// - Assigns variables with values needed to later resize shape.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="currentShape"></param>
        /// <param name="referencePoint"></param>
        /// <returns></returns>
        private bool HandleShapeResize(DrawingCanvas canvas, IDrawableShape currentShape, Point referencePoint)
        {
            // Resize starts only when the shape is resizable for this handler type and the point
            // lies in one of its trackers. Trackers are tested through the shape's transform, so
            // rotated shapes are matched where they are drawn. Find uses the same test, so the
            // first matching tracker is grabbed. The selection is replaced by this shape alone. On
            // false, no field changes.
            bool resized = false;

            var childShapeTrackers = currentShape.TrackerRectangles;
            if (DrawingUtilityFactory
                .GetDrawingUtility.IsResizable(currentShape, Type)
                && childShapeTrackers.Any(rect => rect.Contains(referencePoint, currentShape.ShapeTransform)))
            {
                Tracker selectedTrackerRect = childShapeTrackers.Find(rect => rect.Contains(referencePoint, currentShape.ShapeTransform));
                lastTrackerPoint = selectedTrackerRect.GetTrackerPoint();
                lastTrackerIndex = childShapeTrackers.IndexOf(selectedTrackerRect);
                pointerMode = PointerMode.Resize;

                // Update Shape Selection
                canvas.ClearSelection();
                canvas.SelectShapes(new List<IDrawableShape> { currentShape }, true);

                resized = true;
            }

            return resized;
        }

        /// <summary>
        /// Takes the first shape with the requested feature. Among all such shapes at the point
        /// that have a parent item, if every one is an Area, Zone or PassThruRegion, the first Area
        /// or PassThruRegion wins, so an area is picked over a zone lying on top of it. If any
        /// other item type is present, or no area or region is found, the first hit stands. With no
        /// parented shapes, All is true but FirstOrDefault is null, so the first hit is kept.
        /// </summary>
        private static IDrawableShape GetPerimeterOrAnyShapeOnPoint(DrawingCanvas canvas, Point referencePoint, SupportedFeatureType supportedFeatureShapeToSearch)
        {
            IDrawableShape shape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, referencePoint, supportedFeatureShapeToSearch) as IDrawableShape;
            var result = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesOnPoint(canvas, referencePoint, supportedFeatureShapeToSearch).OfType<IDrawableShape>().Where(shape => shape.ParentGraphicalItem is not null);
            if (result.All(shape => shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area || shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Zone || shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.PassThruRegion))
            {
                IDrawableShape firstResponder = result.FirstOrDefault(shape => shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area || shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.PassThruRegion);
                if (firstResponder != null)
                {
                    shape = firstResponder;
                }
            }

            return shape;
        }

        private void UpdateCanvasCursor(DrawingCanvas canvas, Point referencePoint, HandlerType type)
        {
            // Hover hit test for anything that affects cursor, tooltip or highlight.
            IDrawableShape newHitTestShape = GetPerimeterOrAnyShapeOnPoint(canvas, referencePoint, SupportedFeatureType.Move | SupportedFeatureType.RotationThumb | SupportedFeatureType.ToolTip | SupportedFeatureType.SelectableChild);

            // Update Highlighted Shape
            if (newHitTestShape != hitTestShape)
            {
                // Reset selection in hit test shape
                if (hightlightedBallast is not null)
                {
                    hightlightedBallast.RemoveFromCanvas();
                }

                // hightlight bollast if possible
                if (newHitTestShape is not null && (newHitTestShape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild)
                {
                    var graphicalItem = newHitTestShape.ParentGraphicalItem;
                    // The parent shape is looked up on the hovered shape's own canvas. Its
                    // transform is applied to the highlight so the highlight lines up with the
                    // rotated or moved parent, and the transform is null when no parent shape is
                    // found.
                    IDrawableShape parentShape = newHitTestShape.GetParentDrawingCanvas().GetShape<IDrawableShape>(graphicalItem);
                    Transform parentShapeTransform = parentShape?.ShapeTransform;
                    RectangleData rectangleData = newHitTestShape.GetShapeData() as RectangleData;

                    hightlightedBallast = DrawingShapeCreator.CreateBallastHighlightedShape(rectangleData, Color.FromRgb(0x17, 0x7C, 0x60), LayerType.Foreground);
                    canvas.AddShape(hightlightedBallast);
                    hightlightedBallast.ApplyTransform(parentShapeTransform);
                    hightlightedBallast.RefreshDrawing();
                }

                hitTestShape = newHitTestShape;
            }

            // Update canvas cursor only when shape point handler doesn't update it
            if (!shapePointHandler.UpdateGhostImage(canvas, referencePoint))
            {
                if (newHitTestShape is not null && newHitTestShape.IsSelected)
                {
                    // Get selected Trackers
                    var childShapeTrackers = newHitTestShape.TrackerRectangles;
                    // IndexOf of a null FirstOrDefault gives -1 when the pointer is over no
                    // tracker.
                    int trackerIndex = childShapeTrackers.IndexOf(childShapeTrackers.FirstOrDefault(rect => rect.Contains(referencePoint, newHitTestShape.ShapeTransform)));

                    // Update Mouse Cursor
                    if (DrawingUtilityFactory.GetDrawingUtility.IsResizable(newHitTestShape, type) && trackerIndex != -1)
                    {
                        Cursor cursor = newHitTestShape.GetTrackerCursor(trackerIndex);
                        canvas.SetCursor(cursor);
                    }
                    else if ((newHitTestShape.SupportedFeatureType & SupportedFeatureType.Move) == SupportedFeatureType.Move)
                    {
                        canvas.SetCursor(Cursors.SizeAll);
                    }
                }
                else if(newHitTestShape is not null && (newHitTestShape.SupportedFeatureType & SupportedFeatureType.RotationThumb) == SupportedFeatureType.RotationThumb)
                {
                    canvas.SetCursor(ShapeRotationProvider.RotationAnchorMouseOverCursor);
                }
                else
                {
                    canvas.SetCursor(cursor);
                }
            }

            // The point handler's tooltip wins. Otherwise a shape with the ToolTip feature shows
            // generated text, and anything else clears the tooltip with an empty string.
            if (!shapePointHandler.UpdateTooltip(canvas, referencePoint))
            {
                if (newHitTestShape is not null && (newHitTestShape.SupportedFeatureType & SupportedFeatureType.ToolTip) == SupportedFeatureType.ToolTip)
                {
                    // Update tooltip
                    string text = Singleton<ShapeToolTipGenerator>.Instance.GetShapeToolTip(newHitTestShape);
                    Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(text, false, true);
                } 
                else
                {
                    // Clear tooltip
                    Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(string.Empty, false, true);
                }
            }
        }

        /// <summary>
        /// Update group selection raw bounds
        /// </summary>
        private void UpdateGroupSelection(Point referencePoint)
        {
            // Moves the free corner of the rubber band. Nothing happens when no box is being
            // drawn.
            if (previousSelectionRectangle is not null)
            {
                previousSelectionRectangle.UpdatePosition(referencePoint);
            }
        }

        private void ReleaseGroupSelection(DrawingCanvas canvas)
        {
            if (previousSelectionRectangle is not null)
            {
                // The rectangle leaves the canvas first, but its geometry is still read below to
                // find the enclosed shapes.
                previousSelectionRectangle.Commit(false, false);
                canvas.DeleteShape(previousSelectionRectangle);
                // If Ctrl key was not down while lasso selecting, deselect all objects.
                if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control && (Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift)
                {
                    canvas.ClearSelection();
                    Singleton<SnappingUtility>.Instance.SnappingSource = null;
                }
                // Only Selection-capable shapes lying fully inside the box are taken, and the hit
                // list is reversed before it is appended.
                IEnumerable<IDrawableShape> shapesOnRectangle = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(canvas,
                      previousSelectionRectangle.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry), SupportedFeatureType.Selection, GeometryIntersectionType.FullContains)
                      .OfType<IDrawableShape>().Reverse();

                canvas.AppendSelection(shapesOnRectangle, false);
                previousSelectionRectangle = null;
                DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
                // A snapping source kept from an additive selection stays. Otherwise the captured
                // shape nearest the box's starting corner becomes the source.
                if (Singleton<SnappingUtility>.Instance.SnappingSource == null)
                {
                    Singleton<SnappingUtility>.Instance.SnappingSource = Singleton<SnappingUtility>.Instance.GetNearestShape(selectionRectangleStartPoint, shapesOnRectangle);
                }
            }
        }

        private void SetSnappingInfo(DrawingCanvas canvas, Point referencePoint, IDrawableShape currentShape)
        {
            // The clicked shape becomes the snapping source when it is selected, valid for
            // snapping and Ctrl is not held. Otherwise an existing source is kept, unless it is
            // null, disposed or no longer selected, in which case the first valid selected shape
            // takes over.
            if (currentShape != null && currentShape.IsSelected && Singleton<SnappingUtility>.Instance.IsValidForSnap(currentShape) && (Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
            {
                Singleton<SnappingUtility>.Instance.SnappingSource = currentShape;
            }
            if (Singleton<SnappingUtility>.Instance.SnappingSource == null || Singleton<SnappingUtility>.Instance.SnappingSource.IsDisposed || !Singleton<SnappingUtility>.Instance.SnappingSource.IsSelected)
            {
                Singleton<SnappingUtility>.Instance.SnappingSource = canvas.SelectedShapes.FirstOrDefault(shape => Singleton<SnappingUtility>.Instance.IsValidForSnap(shape));
            }

            // With a source, the grab offset and the snapping type for the whole selection are
            // computed. With none, both keep their old values.
            if (Singleton<SnappingUtility>.Instance.SnappingSource != null)
            {
                mouseoffset = Singleton<SnappingUtility>.Instance.GetPointOffset(Singleton<SnappingUtility>.Instance.SnappingSource, referencePoint);
                canvas.SnappingType = Singleton<SnappingUtility>.Instance.GetSelectedShapesSnappingType(canvas);
            }
        }

        /// <summary>
        /// Returns a copy of the point unchanged unless the active handler type snaps and the
        /// source is an area shape with point data. In that case the canvas switches to edge plus
        /// angular snapping around the dragged vertex, which is the vertex at lastTrackerIndex when
        /// that index is within the point list. A single-point area is not snapped.
        /// </summary>
        private Point SetAngularSnappping(DrawingCanvas canvas, MouseEventArgs e, Point referencePoint)
        {
            Point referncePoint = new Point(referencePoint.X, referencePoint.Y);
            if (canvas is not null && canvas.SelectedHandler.Type.GetSnappingType() != 0)
            {
                if (Singleton<SnappingUtility>.Instance.SnappingSource is AreaShape shape && shape.GetShapeData() is PointData pointData)
                {
                    Singleton<SnappingUtility>.Instance.SnappingBehaviour = (SnappingBehaviour.Edge | SnappingBehaviour.Angular);
                    canvas.SnappingType = SnappingType.AngularSnapping;
                    var data = shape.GetPointData();
                    if (lastTrackerIndex >= 0 && lastTrackerIndex < data.Points.Count)
                    {
                        Point point = data.Points.ElementAt(lastTrackerIndex);

                        if (data.Points.Count > 1)
                        {
                            AngularSnappingData angularObject = new AngularSnappingData(data, point, point);

                            referncePoint = canvas.SnapObjectOnMove(e, angularObject, shape);
                        }
                    }
                }
            }
            return referncePoint;
        }
        #endregion
    }
}
