/*
 * Implements the daylight tool's mouse and keyboard behaviour on a floor-plan canvas as a small
 * state machine over Selection, RowAssignment and RubberBand modes. Clicking or rubber-band
 * selecting valid fixtures raises a daylight command through the canvas. A successful popup action
 * switches to RowAssignment, and the DaylightRowSelected callback from the shared
 * DaylightPreferences singleton then builds one ConnectionShape per selected fixture and enters
 * RubberBand mode. In that mode, mouse-up on a device is passed to a same-floor or across-floor
 * connection handler, and the public rubber-band members at the end serve those handlers. Enter
 * must run first, because it records layer state and subscribes to DaylightPreferences; Exit
 * restores both.
 */
#region Using

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Providers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

#endregion

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Passes itself to the connection handlers it creates, so they reach the public rubber-band
    /// members below through that reference. The shared DaylightPreferences singleton carries the
    /// canvas, the chosen row and the success flag between this class and the canvas commands.
    /// </summary>
    internal class DaylightHandler : ShapeHandlerBase, IConnectionHandler
    {
        /// <summary>
        /// Selection is the idle state. RowAssignment means the row popup is open, and mouse moves
        /// are ignored. RubberBand means connection lines follow the cursor until they are
        /// committed on a sensor.
        /// </summary>
        private enum DaylightHandlerModes
        {
            Selection,
            RowAssignment,
            RubberBand
        }

        #region private variables

        /// <summary>
        /// Drag threshold in canvas units, compared per axis with a strict greater-than. A press at
        /// (100,100) followed by a move to (102,100) does not start a drag, while a move to
        /// (103,100) does.
        /// </summary>
        const uint ShapeMovementOffset = 2;
        /// <summary>
        /// Owner shape under the last press. It is kept only if it is a daylight shape with scale
        /// and translate transforms or a ConnectionShape. It is cleared once a drag starts or
        /// mouse-up has been handled, which is how mouse-up tells a click from a drag.
        /// </summary>
        IDrawableShape lastClickedShape;
        /// <summary>
        /// Shape shrunk by the press animation. It is restored to its original size on mouse-up, on
        /// Exit, and when the mouse re-enters with the button released.
        /// </summary>
        IDrawableShape lastAnimatedShape;
        /// <summary>
        /// Last known drag or key-move position. Each move shifts the selection by the difference
        /// from this point and then overwrites it. It is nullable so that ResetLastSelectedObjects
        /// can clear it.
        /// </summary>
        Point? lastClickedPoint;
        /// <summary>
        /// Shapes added to the selection by the latest click or rectangle, as opposed to shapes
        /// that were already selected.
        /// </summary>
        List<IDrawableShape> newlySelectedShapes = new List<IDrawableShape>();
        /// <summary>
        /// Position of the press. It is the origin for the drag threshold and the start point
        /// passed to ReleaseShapesMove when a mouse or key move is committed.
        /// </summary>
        Point mouseClickedPoint;
        bool shapeMovementInProgress = false;
        /// <summary>
        /// Both connection handlers are created lazily, once per DaylightHandler, and
        /// FloorConnection picks between them on every use.
        /// </summary>
        SameFloorConnectionHandler sameFloorConnectionHandler;
        AcrossFloorConnectionHandler acrossFloorConnectionHandler;
        /// <summary>
        /// True while a rubber-band connection started on ConnStartCanvas is being carried to
        /// another floor.
        /// </summary>
        bool isAcrossFloor = false;
        DrawingCanvas connStartCanvas;
        DaylightHandlerModes handlerMode;
        /// <summary>
        /// Uncommitted rubber-band lines, one per selected fixture, all moved together with the
        /// cursor. The list is cleared after commit or cancel, while committed lines stay on the
        /// canvas.
        /// </summary>
        List<ConnectionShape> connectionShapes = new List<ConnectionShape>();
        /// <summary>
        /// Cursor image shape built once and reused. Its Left and Right are rewritten on every
        /// cursor build.
        /// </summary>
        Rectangle daylightCursorImageShape;
        /// <summary>
        /// Label built from a localized prefix and the name of the start floor. It keeps its last
        /// value when ConnStartCanvas is set to null.
        /// </summary>
        string referenceText = string.Empty;
        /// <summary>
        /// Daylight layer state captured on Enter, before the layer is forced visible, and written
        /// back on Exit.
        /// </summary>
        LayerState oldLayerState;
        ConnectionHandlerMode connectionHandlerMode;
        /// <summary>
        /// Both values are passed as-is to the tooltip fade-out after a commit.
        /// </summary>
        int fadeoutTime = 200;
        int fadeoutInterval = 5;
        LayerState oldLayerStateForTemplateLayer;
        /// <summary>
        /// Shape currently hovered for ballast highlighting. It is compared on each move, so the
        /// highlight is rebuilt only when the hovered shape changes.
        /// </summary>
        IDrawableShape connectionCandidateShape;
        Rectangle hightlightedBallast;
        /// <summary>
        /// Press position kept for the selection rectangle. When nothing is snapping yet, the shape
        /// nearest to it becomes the snapping source.
        /// </summary>
        Point selectionRectangleStartPoint;

        #endregion private variables

        #region Constructor

        public DaylightHandler()
        {
            SupportedFeatureType = SupportedFeatureType.Daylight;
        }

        #endregion Constructor

        #region Properties

        public override Cursor Cursor
        {
            get
            {
                return Singleton<ShapeHandlerCursorProvider>.Instance.DaylightCursor;
            }
        }

        /// <summary>
        /// In RubberBand mode a new composite cursor (icon plus optional floor label) is built on
        /// every read. Other modes use the base cursor.
        /// </summary>
        public override Cursor LeftViewCursor
        {
            get
            {
                if (handlerMode == DaylightHandlerModes.RubberBand)
                {
                    return GetLeftViewCursor();
                }
                else
                {
                    return base.LeftViewCursor;
                }
            }
        }

        /// <summary>
        /// Routes connection events to the across-floor handler while IsAcrossFloor is set,
        /// otherwise to the same-floor handler. Flipping the flag switches the target for the next
        /// call.
        /// </summary>
        FloorConnectionHandlerBase FloorConnection
        {
            get
            {
                if (IsAcrossFloor)
                {
                    return MultiFloorConnInstance;
                }
                else
                {
                    return SingleFloorConnInstance;
                }
            }
        }

        SameFloorConnectionHandler SingleFloorConnInstance
        {
            get
            {
                if (sameFloorConnectionHandler == null)
                {
                    sameFloorConnectionHandler = new SameFloorConnectionHandler(this);
                }
                return sameFloorConnectionHandler;
            }
        }

        AcrossFloorConnectionHandler MultiFloorConnInstance
        {
            get
            {
                if (acrossFloorConnectionHandler == null)
                {
                    acrossFloorConnectionHandler = new AcrossFloorConnectionHandler(this);
                }
                return acrossFloorConnectionHandler;
            }
        }
        public bool IsAcrossFloor
        {
            get
            {
                return isAcrossFloor;
            }
            set
            {
                isAcrossFloor = value;
            }
        }
        public DrawingCanvas ConnStartCanvas
        {
            get
            {
                return connStartCanvas;
            }
            // Setting a canvas also rebuilds referenceText from the floor plan whose Id matches
            // the canvas's parent sheet. Setting null only clears the field.
            set
            {
                connStartCanvas = value;
                if (ConnStartCanvas != null)
                {
                    int floorplanID = FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(ConnStartCanvas);
                    referenceText = String.Format("{0} {1}", VisualIdManager.GetManager().GetString(I18NStringKey.DaylightRefFloorText), Project.Fetch().ObservableGraphicalFloorPlans.FirstOrDefault(floor => floor.Id == floorplanID).Name);
                }
            }
        }
        public ConnectionHandlerMode ConnectionHandlerMode
        {
            get { return connectionHandlerMode; }
        }

        public SupportedFeatureType SupportedFeatureType
        { get; set; }

        #endregion Properties

        #region Functions

        /// <summary>
        /// Does nothing for a null canvas. Otherwise it resets the per-session state, records the
        /// daylight layer state before SwitchOnDaylightRowLayer makes it visible, and points
        /// DaylightPreferences at this canvas.
        /// </summary>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            if (canvas != null)
            {
                base.Enter(canvas, isSelectionClearRequired);
                HandlerCommonFuncitons.ToggleLayerStateOnHandlerEnterExit(true, canvas, LayerType.FloorPlan, ref oldLayerStateForTemplateLayer);
                IsAcrossFloor = false;
                lastClickedShape = null;
                lastAnimatedShape = null;
                newlySelectedShapes.Clear();
                shapeMovementInProgress = false;
                oldLayerState = Singleton<LayerInfoManager>.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.Daylight).LayerState;
                Singleton<LayerOpacityManager>.Instance.ApplyLayerOpactiyFor(Type, canvas);
                SwitchOnDaylightRowLayer(canvas);
                ResetMode();
                Singleton<DaylightPreferences>.Instance.Canvas = canvas;
                // Unsubscribing before subscribing keeps exactly one DaylightRowSelected handler
                // attached, even when Enter runs repeatedly without an Exit.
                Singleton<DaylightPreferences>.Instance.DaylightRowSelected -= DaylightRowSelected;
                Singleton<DaylightPreferences>.Instance.DaylightRowSelected += DaylightRowSelected;
            }
        }

        /// <summary>
        /// The row-selected subscription is dropped only when disposing. Exit drops it separately
        /// for a normal tool switch.
        /// </summary>
        public override void CleanUp(DrawingCanvas canvas, bool disposing)
        {
            base.CleanUp(canvas, disposing);
            if (disposing)
            {
                Singleton<DaylightPreferences>.Instance.DaylightRowSelected -= DaylightRowSelected;
            }
        }

        /// <summary>
        /// Handles a floor switch in the middle of an operation. Returning to the start floor of an
        /// across-floor connection turns it back into a same-floor one. Leaving a floor with
        /// pending connections makes the old canvas the start and marks the connection as
        /// across-floor. Losing the canvas outside an across-floor connection drops the pending
        /// lines and returns to Selection.
        /// </summary>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            if (oldCanvas != newCanvas)
            {
                ResetOpacityForCanvas(oldCanvas);
                SetOpacityForCanvas(newCanvas);
                // The popup is closed while DaylightPreferences.Canvas still refers to the old
                // canvas, because it is only updated to newCanvas at the end of this method.
                if (DaylightHandlerModes.RowAssignment == handlerMode)
                {
                    HandleDaylightRowSelectionPopupClose();
                }
                if (newCanvas != null)
                {
                    newCanvas.SetCursor(Cursor);
                    if (IsAcrossFloor)
                    {
                        if (ConnStartCanvas == newCanvas)
                        {
                            FloorConnection.FloorChanged(newCanvas);
                            ResetForSameFloorConnection();
                        }
                    }
                    else if (oldCanvas != null && connectionShapes.Count > 0)
                    {
                        ConnStartCanvas = oldCanvas;
                        FloorConnection.FloorChanged(oldCanvas);
                        IsAcrossFloor = true;
                    }
                }
                else if (!IsAcrossFloor)
                {
                    // Only the list is cleared here; the line shapes themselves are not deleted.
                    connectionShapes.Clear();
                    handlerMode = DaylightHandlerModes.Selection;
                }
                Singleton<DaylightPreferences>.Instance.Canvas = newCanvas;
            }
        }

        /// <summary>
        /// The popup is closed with clearSelection set, so leaving the tool also drops the fixture
        /// selection. Pending rubber-band lines are deleted, and the daylight and template layer
        /// states captured on Enter are restored.
        /// </summary>
        public override void Exit(DrawingCanvas canvas)
        {
            base.Exit(canvas);
            if (DaylightHandlerModes.RowAssignment == handlerMode)
            {
                HandleDaylightRowSelectionPopupClose(true);
            }
            RestShapeToOriginalSize(lastAnimatedShape);
            newlySelectedShapes.Clear();
            ResetOpacityForCanvas(canvas);
            Singleton<DaylightPreferences>.Instance.DaylightRowSelected -= DaylightRowSelected;
            DeleteConnectionForRubberMode();
            ResetMode();
            if (canvas != null)
            {
                Singleton<LayerInfoManager>.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.Daylight).LayerState = oldLayerState;
            }
           
            HandlerCommonFuncitons.ToggleLayerStateOnHandlerEnterExit(false, canvas, LayerType.FloorPlan, ref oldLayerStateForTemplateLayer);
        }

        /// <summary>
        /// Connections disposed while the cursor was on the canvas are removed when it leaves.
        /// Removing the last one drops back to Selection mode.
        /// </summary>
        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            base.HandleMouseLeave(canvas, e);
            DeleteInvalidConnectionShape();
        }

        public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            base.HandleMouseEnter(canvas, e);
            if (canvas != null)
            {
                canvas.SetCursor(Cursor);
                // The floor-name tooltip appears only while a rubber band started on a different
                // floor is entering this one.
                if (DaylightHandlerModes.RubberBand == handlerMode && this.ConnStartCanvas != null && this.ConnStartCanvas != canvas)
                {
                    Singleton<ShapeToolTipGenerator>.Instance.CreateTooltip(canvas, referenceText);
                }
            }
            // Undoes the press shrink when the button was released outside the canvas.
            if (e.LeftButton == MouseButtonState.Released)
            {
                RestShapeToOriginalSize(lastAnimatedShape);
                lastAnimatedShape = null;
            }
        }
        /// <summary>
        /// A click first closes any open row popup, then picks the top shape under the point. The
        /// ranking delegate gives Daylight-flagged shapes priority 1 and all others uint.MaxValue,
        /// and the first result's owner shape is used.
        /// </summary>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {

            if (DaylightHandlerModes.RowAssignment == handlerMode)
            {
                HandleDaylightRowSelectionPopupClose();
            }

            mouseClickedPoint = e.GetPosition(canvas);

            lastClickedPoint = mouseClickedPoint;
            this.selectionRectangleStartPoint = mouseClickedPoint;

            var selectedShapes = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesOnPointOrderBy(canvas, lastClickedPoint.Value, SupportedFeatureType.Selection | SupportedFeatureType.Daylight, (supportedFeatureType) =>
            {
                uint supportedFeatureTypePriority = uint.MaxValue;
                if ((supportedFeatureType & SupportedFeatureType.Daylight) == SupportedFeatureType.Daylight)
                {
                    supportedFeatureTypePriority = 1;
                }
                return supportedFeatureTypePriority;
            }).OfType<IDrawableShape>();

            if (selectedShapes.Any())
            {
                lastClickedShape = selectedShapes.FirstOrDefault().GetOwnerShape();
                if (lastClickedShape != null)
                {
                    // Daylight shapes with scale and translate transforms get a shrink animation
                    // as press feedback. ConnectionShapes are only remembered for dragging. Any
                    // other shape is discarded, so the base handler treats the click as one on
                    // empty space.
                    if (lastClickedShape.ParentGraphicalItem != null && (lastClickedShape.SupportedFeatureType & SupportedFeatureType.Daylight) == SupportedFeatureType.Daylight && lastClickedShape.SupportedFeatureType.HasScaleAndTranslateTransfrom())
                    {
                        Transform stretchTransform = DrawingStyleFactory.GetShapeShrinkAnimation(lastClickedShape.GetBounds());
                        lastClickedShape.ApplyTransform(stretchTransform);
                        lastAnimatedShape = lastClickedShape;
                    }
                    else if (IsValidForMovement(lastClickedShape))
                    {
                        lastAnimatedShape = lastClickedShape;
                    }
                    else
                    {
                        lastClickedShape = null;
                    }
                }
            }
            // When no usable shape was hit, the base handler takes over the click, which can start
            // a selection rectangle through AddDrawingObject.
            if (lastClickedShape == null)
            {
                base.HandleMouseClick(canvas, e);
            }
        }

        /// <summary>
        /// Restores the press animation first. In RubberBand mode, a mouse-up on a valid daylight
        /// device without a multi-select key hands the connection state by ref to the active floor
        /// handler, which may update the list, the clicked shape, the point and the movement flag.
        /// </summary>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (lastAnimatedShape != null)
            {
                RestShapeToOriginalSize(lastAnimatedShape);
                lastAnimatedShape = null;
            }

            if (DaylightHandlerModes.RowAssignment == handlerMode && e.ChangedButton == MouseButton.Right)
            {
                HandleDaylightRowSelectionPopupClose();
            }
            if (lastClickedShape != null)
            {
                bool isMultiSelectKeyPressed = HandlerCommonFuncitons.CanMultipleSelect();

                if (DaylightHandlerModes.RubberBand == handlerMode)
                {
                    if (DaylightPreferences.IsValidDeviceforDaylightAssignment(lastClickedShape) && !isMultiSelectKeyPressed)
                    {
                        FloorConnection.HandleMouseUp(canvas, ref connectionShapes, ref lastClickedShape, ref lastClickedPoint, ref shapeMovementInProgress, SupportedFeatureType.Daylight);
                    }
                }
                else
                {
                    // Clicking a fixture in Selection mode toggles its selection. If it ends up
                    // selected, a daylight command is raised; Ctrl opens the popup. A failed
                    // action clears the whole selection.
                    newlySelectedShapes.Clear();
                    if (IsFixture(lastClickedShape))
                    {
                        HandlerCommonFuncitons.HandleShapeSelection(canvas, lastClickedShape, isMultiSelectKeyPressed);
                        if (lastClickedShape.IsSelected)
                        {
                            newlySelectedShapes.Add(lastClickedShape);
                            RaiseDaylightCommand(canvas, isMultiSelectKeyPressed);
                            if (!Singleton<DaylightPreferences>.Instance.IsActionSucessful)
                            {
                                canvas.ClearSelection();
                                Singleton<SnappingUtility>.Instance.SnappingSource = null;
                            }
                        }
                        Singleton<SnappingUtility>.Instance.SetSnappingSource(canvas);
                    }
                    else if (lastClickedShape is ConnectionShape)
                    {
                        HandlerCommonFuncitons.HandleShapeSelection(canvas, lastClickedShape, isMultiSelectKeyPressed);
                    }
                    DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
                }
                lastClickedShape = null;
            }
            else
            {
                // After a drag, lastClickedShape was nulled during the move, so mouse-up comes
                // here. Releasing capture is where a drag or rectangle selection ends.
                if (canvas.IsMouseCaptured)
                {
                    canvas.ReleaseMouseCapture();
                }
            }
        }

        /// <summary>
        /// Tooltip tracking runs first in every mode. While the popup is open, nothing else reacts
        /// to movement.
        /// </summary>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltipPositionOnMouseMove(canvas, e);

            if (DaylightHandlerModes.RowAssignment == handlerMode)
            {
                return;
            }
            if (DaylightHandlerModes.RubberBand == handlerMode)
            {
                // Disposed lines are removed before the remaining lines are moved to the cursor,
                // so only live connections are updated.
                DeleteInvalidConnectionShape();
                UpdatePositionForConnectionShapes(e.GetPosition(canvas));
            }

            Point mousePosition = e.GetPosition(canvas);
            // Hovering a SelectableChild shape draws a highlight rectangle over it. The highlight
            // uses the parent shape's transform, so it lines up with the child as the parent
            // renders it.
            var highligtedBallastSourceShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, mousePosition, SupportedFeatureType.Zoning | SupportedFeatureType.SelectableChild) as IDrawableShape;

            if (connectionCandidateShape != highligtedBallastSourceShape)
            {
                // The previous highlight is removed only if the old candidate was a
                // SelectableChild, because highlights are created only for those.
                if (connectionCandidateShape != null && (connectionCandidateShape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild && hightlightedBallast != null)
                {
                    hightlightedBallast.RemoveFromCanvas();
                }
                connectionCandidateShape = highligtedBallastSourceShape;

                if (connectionCandidateShape != null && (connectionCandidateShape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild)
                {
                    GraphicalObjectBase graphicalObject = connectionCandidateShape.ParentGraphicalItem;
                    var parentShapeForSelectableChild = connectionCandidateShape.GetParentDrawingCanvas().GetShape<IDrawableShape>(graphicalObject);
                    Transform parentShapeTransform = parentShapeForSelectableChild != null ? parentShapeForSelectableChild.ShapeTransform : null;

                    RectangleData shapeData = connectionCandidateShape.GetShapeData() as RectangleData;
                    hightlightedBallast = DrawingShapeCreator.CreateBallastHighlightedShape(shapeData, Color.FromRgb(23, 124, 96), LayerType.Zoning);
                    canvas.AddShape(hightlightedBallast, null);
                    hightlightedBallast.ApplyTransform(parentShapeTransform);
                    hightlightedBallast.RefreshDrawing();
                }
            }

            // An active selection rectangle takes priority. Otherwise, a held button on a clicked
            // shape starts a drag once the threshold is passed, adding the shape to the selection
            // and opening a revertable operation.
            if (activeDrawingShape != null)
            {
                activeDrawingShape.UpdatePosition(mousePosition);
            }
            else if (lastClickedShape != null && e.LeftButton == MouseButtonState.Pressed)
            {
                shapeMovementInProgress = Math.Abs(mousePosition.X - mouseClickedPoint.X) > ShapeMovementOffset
                    || Math.Abs(mousePosition.Y - mouseClickedPoint.Y) > ShapeMovementOffset;
                if (shapeMovementInProgress)
                {
                    canvas.AppendSelection(new IDrawableShape[] { lastClickedShape }, false);
                    canvas.StartRevertableOperationOnSelectedShape();
                }
            }
            // Each step moves the whole selection by the delta from lastClickedPoint and keeps the
            // moved shape at its shrunken scale. Setting lastClickedShape to null makes the later
            // mouse-up skip click handling.
            if (shapeMovementInProgress)
            {
                canvas.CaptureMouse();
                HandlerCommonFuncitons.MoveSelectedShapes(canvas.SelectedShapes, mousePosition, lastClickedPoint.Value);
                lastClickedPoint = mousePosition;
                UpdateShapeTransformOnShapeMove(lastAnimatedShape);
                lastClickedShape = null;
            }
        }

        /// <summary>
        /// Losing capture during a drag commits the move from the press point to the last point,
        /// clears the selection and opens a new revertable operation. Otherwise, any pending
        /// selection rectangle is resolved into a selection.
        /// </summary>
        public override void HandleLostMouseCapture(DrawingCanvas canvas)
        {
            if (shapeMovementInProgress)
            {
                shapeMovementInProgress = false;
                HandlerCommonFuncitons.ReleaseShapesMove(canvas, canvas.SelectedShapes, mouseClickedPoint, lastClickedPoint.Value);
                canvas.ClearSelection();
                Singleton<SnappingUtility>.Instance.SnappingSource = null;
                DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                canvas.StartRevertableOperationOnSelectedShape();
                return;
            }

            ReleaseSelectionRectangle(canvas);
        }

        public override void ExitAllCallOutPopup()
        {
            if (DaylightHandlerModes.RowAssignment == handlerMode)
            {
                HandleDaylightRowSelectionPopupClose();
            }
        }

        /// <summary>
        /// Key precedence: popup keys first (Escape closes, Return confirms the row). Then Escape
        /// is swallowed during a drag, and Escape or Delete cancels a pending rectangle. A
        /// remaining Escape resets the mode and clears the selection, while Delete deletes the
        /// selection.
        /// </summary>
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            if (DaylightHandlerModes.RowAssignment == handlerMode)
            {
                if (e.Key == Key.Escape)
                {
                    HandleDaylightRowSelectionPopupClose();
                    e.Handled = true;
                }
                else if (e.Key == Key.Return)
                {
                    DaylightRowSelected();
                    e.Handled = true;
                }
            }
            if (!e.Handled)
            {
                if (shapeMovementInProgress && e.Key == Key.Escape)
                {
                    e.Handled = true;
                }
                else if (e.Key == Key.Escape || e.Key == Key.Delete)
                {
                    e.Handled = ReleaseSelectionRectangleOnEscapePress(canvas);
                }
            }
            if (!e.Handled)
            {
                if (e.Key == Key.Escape)
                {
                    // Escape is marked handled only when there was something to cancel, so with an
                    // empty selection in Selection mode it still reaches the base handler. The
                    // reset and clear still run either way.
                    if (canvas.SelectedShapes.Count > 0 || DaylightHandlerModes.RubberBand == handlerMode)
                    {
                        e.Handled = true;
                    }
                    ResetOnKeyPress();
                    canvas.ClearSelection();
                    Singleton<SnappingUtility>.Instance.SnappingSource = null;
                    DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                }
            }
            if (!e.Handled && e.Key == Key.Delete)
            {
                e.Handled = true;
                canvas.RaiseDeleteSelectedCommand();
                ResetOnKeyPress();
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
            if (!e.Handled)
            {
                base.HandleKeyDown(canvas, e);
            }
        }

        /// <summary>
        /// Releasing Ctrl or Shift once no modifier is still held, in Selection mode with at least
        /// one valid fixture selected, opens the row popup. Multi-select therefore stays open while
        /// a modifier is down.
        /// </summary>
        public override void HandleKeyUp(DrawingCanvas canvas, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl || e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                if (handlerMode == DaylightHandlerModes.Selection && !Keyboard.Modifiers.HasFlag(ModifierKeys.Control)
                    && !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) && GetSelectedShape(canvas).Count() > 0)
                {
                    RaiseDaylightCommand(canvas, DaylightActions.OpenPopup);
                }
            }
            else if ((e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right))
            {
                // Releasing an arrow key commits the accumulated key move from mouseClickedPoint
                // to lastClickedPoint. It then makes that end point the new start, so the next key
                // move is measured from there.
                if (DrawingUtilityFactory.GetDrawingUtility.IsValidForKeyMovement && canvas.SelectedShapes.Any())
                {
                    e.Handled = true;
                    HandlerCommonFuncitons.ReleaseShapesMove(canvas, canvas.SelectedShapes, mouseClickedPoint, lastClickedPoint.Value);
                    mouseClickedPoint = new Point(lastClickedPoint.Value.X, lastClickedPoint.Value.Y);
                    DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                    canvas.StartRevertableOperationOnSelectedShape();
                }
            }
            if (!e.Handled)
            {
                base.HandleKeyUp(canvas, e);
            }
        }

        /// <summary>
        /// Starts a zero-size selection rectangle at the press point on the Selection layer. It
        /// returns null in RubberBand mode, so no rectangle is drawn while lines are being dragged.
        /// </summary>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            if (DaylightHandlerModes.RubberBand != handlerMode)
            {
                var x1 = referencePoint.X;
                var y1 = referencePoint.Y;
                activeDrawingShape = new SelectionRectangle(x1, y1, x1, y1) { CanExistWithoutDomainObject = true, IsTransparencyAllowed = false };
                activeDrawingShape.LayerType = LayerType.Selection;
                return activeDrawingShape;
            }
            return null;
        }

        /// <summary>
        /// When the connection is across floors, the floor label is placed under the icon and the
        /// icon is centred above it. For example, a label 92 wide gets padding 4+4 to make 100; a
        /// 32-wide icon then gets Left 34 and Right 66. The else branch puts Left back at 0 because
        /// the cached image shape keeps the offsets from the previous build.
        /// </summary>
        private Cursor GetLeftViewCursor()
        {
            double daylightCursorTextWidth = 0, daylightCursorTextHeight = 0;

            if (daylightCursorImageShape == null)
            {
                var iconProvider = new XAMLIconProvider();
                var cursorImage = iconProvider.GetCanvasImage(new ControlStaticImageParam("DaylightCursor"));
                var image = cursorImage.Image.Clone();
                var bounds = new RectangleData(0, 0, cursorImage.Width, cursorImage.Height);
                daylightCursorImageShape = new Rectangle(bounds) { FillBrush = image, BorderColor = Colors.Transparent };
            }
            var daylightCursorImageWidth = daylightCursorImageShape.Right - daylightCursorImageShape.Left;
            var cursorImageAndTextComposite = new CompositeShape(new Rectangle { BorderColor = Colors.Transparent }, new SinglePointData(), UIElementShapeType.Unknown);
            cursorImageAndTextComposite.SetDrawingStrategy(new DefaultDrawingStrategy(), true);
            cursorImageAndTextComposite.Shape = daylightCursorImageShape;
            if (isAcrossFloor)
            {
                TextShape refText = new TextShape(referenceText, 0, daylightCursorImageShape.DrawingRectangle.Height + 4, Colors.White, new Thickness(4, 2, 4, 2), fontSize: 11);
                Singleton<ShapeToolTipGenerator>.Instance.SetTooltipProperties(refText, true);
                daylightCursorTextWidth = refText.FormattedText.Width + 8;
                daylightCursorTextHeight = refText.FormattedText.Height + 4;
                daylightCursorImageShape.Left = (daylightCursorTextWidth / 2) - (daylightCursorImageShape.DrawingRectangle.Width / 2);
                daylightCursorImageShape.Right = daylightCursorImageShape.Left + daylightCursorImageWidth;
                cursorImageAndTextComposite.AddShape(refText, ChildRelationType.DirectChild);
            }
            else
            {
                daylightCursorImageShape.Left = 0;
                daylightCursorImageShape.Right = daylightCursorImageWidth;
            }
            cursorImageAndTextComposite.RefreshDrawing();
            // Cursor size is the icon size plus the label size, with 4 extra units of height. The
            // icon's integer Left offset is passed along with 0.
            return CustomCursor.GetCursor(cursorImageAndTextComposite, daylightCursorImageShape.DrawingRectangle.Width + daylightCursorTextWidth, daylightCursorImageShape.DrawingRectangle.Height + daylightCursorTextHeight + 4, 1.0, (int)daylightCursorImageShape.Left, 0);
        }

        /// <summary>
        /// Shared by Escape and Delete: clears the tooltip text, deletes uncommitted lines and
        /// returns to Selection with no start canvas.
        /// </summary>
        private void ResetOnKeyPress()
        {
            Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(string.Empty, false, true);
            DeleteConnectionForRubberMode();
            ResetMode();
        }

        private bool IsValidForMovement(IDrawableShape selectedShape)
        {
            return selectedShape is ConnectionShape;
        }

        /// <summary>
        /// Stops any running scale and translate animations so that local values take effect, then
        /// fixes the scale at 0.8 about the shape's centre. For bounds 0..100 the centre is
        /// (50,50), which scales to (40,40), so a translate of (10,10) puts it back at (50,50).
        /// </summary>
        private void UpdateShapeTransformOnShapeMove(IDrawableShape drawingShape)
        {
            TransformGroup shapeTransform = drawingShape.ShapeTransform as TransformGroup;
            if (shapeTransform != null)
            {
                ScaleTransform scaleTransform = shapeTransform.Children.FirstOrDefault(transform => transform is ScaleTransform) as ScaleTransform;
                if (scaleTransform != null)
                {
                    scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, null);
                    scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, null);

                    double offsetScaleValue = 0.8;
                    scaleTransform.ScaleX = offsetScaleValue;
                    scaleTransform.ScaleY = offsetScaleValue;
                    TranslateTransform translateTransform = shapeTransform.Children.FirstOrDefault(transform => transform is TranslateTransform) as TranslateTransform;

                    if (translateTransform != null)
                    {
                        RectangleData bounds = drawingShape.GetBounds();
                        Point centerPtOfShape = new Point(((bounds.Right - bounds.Left) / 2) + bounds.Left, (((bounds.Bottom - bounds.Top) / 2) + bounds.Top));
                        Point offsetPt = new Point(centerPtOfShape.X * offsetScaleValue, centerPtOfShape.Y * offsetScaleValue);

                        Vector offsetVector = centerPtOfShape - offsetPt;
                        translateTransform.BeginAnimation(TranslateTransform.XProperty, null);
                        translateTransform.BeginAnimation(TranslateTransform.YProperty, null);
                        translateTransform.X = offsetVector.X;
                        translateTransform.Y = offsetVector.Y;
                    }
                }
                drawingShape.ApplyTransform(shapeTransform);
            }
        }

        /// <summary>
        /// Deletes only lines that are not committed, then forgets them all.
        /// </summary>
        private void DeleteConnectionForRubberMode()
        {
            DeleteNonCommitedShapes(connectionShapes);
            connectionShapes.Clear();
        }

        private void DeleteSelectedConnection(DrawingCanvas canvas)
        {
            var shapes = canvas.SelectedShapes
                .Where(shape => shape is ConnectionShape)
                .ToList();
            canvas.ClearSelection();
            if (shapes.Count > 0)
            {
                canvas.SelectShapes(shapes, true);
                canvas.RaiseDeleteSelectedCommand();
            }
        }

        /// <summary>
        /// ConnStartCanvas is set through its property, which skips the label rebuild for null.
        /// </summary>
        private void ResetMode()
        {
            handlerMode = DaylightHandlerModes.Selection;
            Singleton<DaylightPreferences>.Instance.IsActionSucessful = false;
            ConnStartCanvas = null;
        }

        private void SetCursorRefTextProperties(TextShape text)
        {
            Typeface typeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Light, FontStretches.Normal);
            text.TextTypeFace = typeface;
            text.FillColor = Color.FromRgb(23, 124, 96);
            text.BorderColor = Color.FromRgb(147, 147, 149);
            text.LineWidth = 1;
            text.CanExistWithoutDomainObject = true;
            text.LayerType = LayerType.Zoning;
            text.IsTransparencyAllowed = false;
            text.IsEditable = false;
        }

        /// <summary>
        /// Filters the canvas selection to shapes whose domain object passes the daylighting check.
        /// Both popup opening and connection building depend on this filter.
        /// </summary>
        private IEnumerable<IDrawableShape> GetSelectedShape(DrawingCanvas canvas)
        {
            return canvas.SelectedShapes.Where(shape => IsValidFixtureForDaylight(shape));
        }

        /// <summary>
        /// Callback for a confirmed row choice, raised by DaylightPreferences or by Return. If the
        /// assignment succeeded with a non-zero row, it starts rubber-banding from every selected
        /// valid fixture. Lines are added to this canvas only for same-floor work. The selection is
        /// cleared in every case.
        /// </summary>
        private void DaylightRowSelected()
        {
            DrawingCanvas canvas = Singleton<DaylightPreferences>.Instance.Canvas;
            HandleDaylightRowSelectionPopupClose();

            RaiseDaylightCommand(canvas, DaylightActions.RowAssignment);
            if (Singleton<DaylightPreferences>.Instance.IsActionSucessful && Singleton<DaylightPreferences>.Instance.DaylightRow.RowNumber != 0)
            {
                SwitchOnDaylightRowLayer(canvas);
                handlerMode = DaylightHandlerModes.RubberBand;
                connectionShapes = GetConnectionShapes(canvas);
                if (!IsAcrossFloor)
                {
                    foreach (var connection in connectionShapes)
                    {
                        canvas.AddShape(connection, null);
                    }
                }
            }
            canvas.ClearSelection();
            Singleton<SnappingUtility>.Instance.SnappingSource = null;
        }

        /// <summary>
        /// Resolves the rectangle into a selection. Only shapes fully inside it count, and only
        /// when they are not selectable children and are valid daylight fixtures. Without a
        /// multi-select key, the old selection is dropped first. A daylight command is raised only
        /// when at least one shape was not already selected.
        /// </summary>
        private void ReleaseSelectionRectangle(DrawingCanvas canvas)
        {
            if (activeDrawingShape != null)
            {
                activeDrawingShape.Commit(false);
                canvas.DeleteShape(activeDrawingShape);
                bool isMultiSelectKeyPressed = HandlerCommonFuncitons.CanMultipleSelect();
                if (!isMultiSelectKeyPressed)
                {
                    canvas.ClearSelection();
                    Singleton<SnappingUtility>.Instance.SnappingSource = null;
                }
                var graphicalObjects = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(canvas, activeDrawingShape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry), SupportedFeatureType.Daylight, GeometryIntersectionType.FullContains).OfType<IDrawableShape>().Distinct().ToList();
                activeDrawingShape = null;
                newlySelectedShapes.Clear();
                graphicalObjects = graphicalObjects.Where(shape => (shape.SupportedFeatureType & SupportedFeatureType.SelectableChild) != SupportedFeatureType.SelectableChild
                                                               && IsValidFixtureForDaylight(shape)).ToList();
                newlySelectedShapes.AddRange(graphicalObjects.Where(shape => !shape.IsSelected));
                if (newlySelectedShapes.Count > 0)
                {
                    canvas.AppendSelection(graphicalObjects, false);
                    RaiseDaylightCommand(canvas, isMultiSelectKeyPressed);
                }
                if (Singleton<SnappingUtility>.Instance.SnappingSource == null)
                {
                    Singleton<SnappingUtility>.Instance.SnappingSource = Singleton<SnappingUtility>.Instance.GetNearestShape(selectionRectangleStartPoint, graphicalObjects);
                }
                DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
            }
        }

        /// <summary>
        /// Cancels a pending rectangle without selecting anything. It returns whether there was
        /// one, so the caller knows the key was consumed.
        /// </summary>
        private bool ReleaseSelectionRectangleOnEscapePress(DrawingCanvas canvas)
        {
            if (activeDrawingShape != null)
            {
                activeDrawingShape.Commit(false);
                canvas.DeleteShape(activeDrawingShape);
                activeDrawingShape = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the three listed device item types count as fixtures. A shape with no parent
        /// graphical item never counts.
        /// </summary>
        private bool IsFixture(IDrawableShape shape)
        {
            bool isFixture = false;
            if (shape.ParentGraphicalItem != null)
            {
                switch (shape.ParentGraphicalItem.GraphicalItemType)
                {
                    case GraphicalItemType.FloorPlanDevice:
                    case GraphicalItemType.EssentialsFloorPlanDevice:
                    case GraphicalItemType.QFloorPlanDevice:
                        isFixture = true;
                        break;
                }
            }
            return isFixture;
        }

        /// <summary>
        /// Collects the daylightable items behind the shape and asks DaylightPreferences whether
        /// they qualify: a switch leg, all legs of a group, an output device's parent object, or a
        /// smart lamp's emitter. Any other object type, or no domain object, yields false.
        /// </summary>
        private bool IsValidFixtureForDaylight(IDrawableShape shape)
        {
            bool isValidFixture = false;
            ProjectDomainObjectBase underneathObject = shape.UnderneathDomainObject as ProjectDomainObjectBase;
            if (underneathObject != null)
            {
                switch (underneathObject.ObjectType)
                {
                    case ObjectType.SwitchLeg:
                        isValidFixture = DaylightPreferences.IsValidForDaylighting(new List<SwitchLeg>() { underneathObject as SwitchLeg });
                        break;
                    case ObjectType.SwitchLegGroup:
                        isValidFixture = DaylightPreferences.IsValidForDaylighting((underneathObject as SwitchLegGroup).GetAssociatedSwitchLegs());
                        break;
                    case ObjectType.DaylightableOutputDevice:
                        isValidFixture = DaylightPreferences.IsValidForDaylighting(new List<IDaylightable>() { underneathObject.BelridorParent as IDaylightable });
                        break;
                    case ObjectType.SmartLamp:
                        isValidFixture = DaylightPreferences.IsValidForDaylighting(new List<Emitter>() { (underneathObject as SmartLamp).Emitter });
                        break;
                }
            }

            return isValidFixture;
        }

        /// <summary>
        /// Always works on the DaylightPreferences canvas, not on a passed canvas. Focus returns to
        /// that canvas so that its key handling resumes after the popup goes away.
        /// </summary>
        private void HandleDaylightRowSelectionPopupClose(bool clearSelection = false)
        {
            DaylightPreferences daylightPreferences = Singleton<DaylightPreferences>.Instance;
            daylightPreferences.Canvas.RemoveAllCallOutPopup();
            if (clearSelection)
            {
                daylightPreferences.Canvas.ClearSelection();
                newlySelectedShapes.Clear();
                Singleton<SnappingUtility>.Instance.SnappingSource = null;
            }
            Keyboard.Focus(daylightPreferences.Canvas);
            daylightPreferences.CleanUp();
            handlerMode = DaylightHandlerModes.Selection;
        }

        private void SetOpacityForCanvas(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                Singleton<LayerOpacityManager>.Instance.ApplyLayerOpactiyFor(Type, canvas);
            }
        }

        /// <summary>
        /// Forces the daylight layer visible. The state it replaces was saved in Enter.
        /// </summary>
        private void SwitchOnDaylightRowLayer(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                Singleton<LayerInfoManager>.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.Daylight).LayerState = LayerState.On;
            }
        }

        private void ResetOpacityForCanvas(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                canvas.ResetLayersOpacity();
            }
        }

        /// <summary>
        /// Maps the current mode to an action: Selection sends Selection, or SelectionAndOpenPopup
        /// when the modifier flag is set, and RubberBand sends SensorAssignment. In RowAssignment
        /// mode nothing is raised.
        /// </summary>
        private void RaiseDaylightCommand(DrawingCanvas canvas, bool isControlPressed)
        {
            switch (handlerMode)
            {
                case DaylightHandlerModes.Selection:
                    DaylightActions actionType = isControlPressed ? DaylightActions.SelectionAndOpenPopup : DaylightActions.Selection;
                    RaiseDaylightCommand(canvas, actionType);
                    break;
                case DaylightHandlerModes.RubberBand:
                    actionType = DaylightActions.SensorAssignment;
                    RaiseDaylightCommand(canvas, actionType);
                    break;
            }
        }

        /// <summary>
        /// Resets the shared preferences, binds them to this canvas and passes the pending lines
        /// along with the command. Only a successful popup action moves into RowAssignment, and it
        /// also stops any drag that was in progress.
        /// </summary>
        private void RaiseDaylightCommand(DrawingCanvas canvas, DaylightActions actionType)
        {
            DaylightPreferences daylightPreferences = Singleton<DaylightPreferences>.Instance;
            daylightPreferences.CleanUp();
            daylightPreferences.Canvas = canvas;
            canvas.RaiseDaylightCommand(actionType, daylightPreferences.DaylightRow, connectionShapes);
            if (daylightPreferences.IsActionSucessful)
            {
                if (actionType == DaylightActions.SelectionAndOpenPopup || actionType == DaylightActions.OpenPopup)
                {
                    handlerMode = DaylightHandlerModes.RowAssignment;
                    shapeMovementInProgress = false;
                }
            }
        }

        private List<ConnectionShape> GetConnectionShapes(DrawingCanvas canvas)
        {
            List<ConnectionShape> sensorShapes = new List<ConnectionShape>();
            foreach (var shape in GetSelectedShape(canvas))
            {
                sensorShapes.Add(CreateConnectionShape(shape, canvas));
            }
            return sensorShapes;
        }

        /// <summary>
        /// Each line starts at the fixture and ends at a point shape under the current mouse
        /// position. Notifying the destination update lets the line take its initial geometry right
        /// away.
        /// </summary>
        private ConnectionShape CreateConnectionShape(IDrawableShape source, DrawingCanvas canvas)
        {
            ConnectionShape connShape = DrawingShapeCreator.GetConnectionShape();
            connShape.LayerType = LayerType.DaylightRowConnection;
            connShape.SupportedFeatureType |= SupportedFeatureType.Daylight;
            connShape.IsTransparencyAllowed = false;
            connShape.ConnectionSource = source;
            connShape.ConnectionDestination = new PointShape(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));
            connShape.ConnectionEndPointUpdated(EndPointType.Destination);
            return connShape;
        }

        private void UpdatePositionForConnectionShapes(Point referencePoint)
        {
            foreach (ConnectionShape connectionShape in connectionShapes)
            {
                connectionShape.UpdatePosition(referencePoint);
            }
        }

        /// <summary>
        /// Only a removal that empties the list returns to Selection. An already empty list leaves
        /// the mode unchanged.
        /// </summary>
        private void DeleteInvalidConnectionShape()
        {
            bool invalidShapeDeleted = false;
            foreach (ConnectionShape connectionShape in connectionShapes.Where(shape => shape.IsDisposed).ToList())
            {
                connectionShape.DeleteShape();
                connectionShapes.Remove(connectionShape);
                invalidShapeDeleted = true;
            }
            if (invalidShapeDeleted)
            {
                if (!connectionShapes.Any())
                {
                    handlerMode = DaylightHandlerModes.Selection;
                }
            }
        }

        /// <summary>
        /// Takes the lines off this canvas but keeps them in the list, so
        /// AddActiveDrawingShapesToCanvas can put them on another one.
        /// </summary>
        public void DeleteActiveDrawingShapesFromCanvas(DrawingCanvas canvas)
        {
            foreach (ConnectionShape connectionShape in connectionShapes.ToList())
            {
                canvas.DeleteShape(connectionShape);
            }
        }

        /// <summary>
        /// Requires at least one pending line, because Last throws on an empty list. The last line
        /// is re-anchored at the given shape and point, and the handler switches to RubberBand.
        /// </summary>
        public void InitializeRubberBandOn(IDrawableShape drawableShape, DrawingCanvas canvas, Point referencePoint)
        {
            StartDrawing(canvas, referencePoint);
            canvas.SetCursor(Cursor);
            ConnectionShape activeConnectionShape = connectionShapes.Last();
            activeConnectionShape.ConnectionSource = drawableShape;
            activeConnectionShape.ConnectionDestination = new PointShape(referencePoint);
            activeConnectionShape.UpdatePosition(referencePoint);
            handlerMode = DaylightHandlerModes.RubberBand;
        }

        /// <summary>
        /// Requires lastClickedShape to be set. The clicked shape is selected without multi-select
        /// before the pending lines are committed to the destination.
        /// </summary>
        public bool HandlerRubberBandCommitOn(IDrawableShape drawableShape, DrawingCanvas canvas, Point referencePoint)
        {
            HandlerCommonFuncitons.HandleShapeSelection(canvas, lastClickedShape, false);
            if (lastClickedShape.IsSelected)
            {
                newlySelectedShapes.Add(lastClickedShape);
            }

            return ProcessConnectionCommit(drawableShape, canvas, referencePoint);
        }

        public void ResetLastSelectedObjects()
        {
            lastClickedPoint = null;
            lastClickedShape = null;
            lastAnimatedShape = null;
        }

        public void AddActiveDrawingShapesToCanvas(DrawingCanvas canvas)
        {
            foreach (ConnectionShape connectionShape in connectionShapes.ToList())
            {
                canvas.AddShape(connectionShape, null);
            }
        }
        public void ResetForSameFloorConnection()
        {
            IsAcrossFloor = false;
            ConnStartCanvas = null;
        }
        /// <summary>
        /// Only lines that are neither Failed nor Commited get the destination. SensorAssignment is
        /// raised with them, and afterwards any line that is still uncommitted is deleted and the
        /// tooltip fades out.
        /// </summary>
        private bool ProcessConnectionCommit(IDrawableShape destinationShape, DrawingCanvas canvas, Point referencePoint)
        {
            foreach (ConnectionShape connectionShape in connectionShapes.Where(item => item.ConnectionState != ConnectionState.Failed && !(item.ConnectionState == ConnectionState.Commited)))
            {
                connectionShape.ConnectionDestination = destinationShape;
            }
            RaiseDaylightCommand(canvas, DaylightActions.SensorAssignment);
            handlerMode = DaylightHandlerModes.Selection;
            DeleteNonCommitedShapes(connectionShapes);
            connectionShapes.Clear();
            Singleton<ShapeToolTipGenerator>.Instance.DeleteTooltipWithFadingEffect(fadeoutTime, fadeoutInterval);
            canvas.ClearSelection();
            return true;
        }

        private static void DeleteNonCommitedShapes(List<ConnectionShape> shapes)
        {
            shapes.ForEach(item =>
            {
                if (item.ConnectionState != ConnectionState.Commited)
                {
                    item.DeleteShape();
                }
            }
            );
        }

        /// <summary>
        /// Arrow moves do nothing without a selection. The utility returns the new reference point,
        /// which HandleKeyUp later uses to commit the move.
        /// </summary>
        private void MoveShapeOnKeyPress(DrawingCanvas canvas, double xOffset, double yOffset)
        {
            if (canvas.SelectedShapes.Any())
            {
                lastClickedPoint = DrawingUtilityFactory.GetDrawingUtility.MoveShapeOnKeyPress(canvas, xOffset, yOffset, lastClickedPoint.Value);
            }
        }

        public void CancelCurrentOperation(LayerType? layerType = null, DrawingCanvas canvas = null)
        {
        }

        #endregion Functions
    }
}
