/*
 * Implements the floor-plan zoning mode: the user picks devices by clicking them or by dragging a
 * selection box, then the zoning command either assigns them or opens a popup for zone input.
 * Mouse handlers record the press point and the shape under it. A press on empty space grows a
 * selection rectangle, while a drag that passes a small threshold moves the selected shapes
 * instead. Mouse capture loss finishes a move or resolves the rectangle into a selection. A
 * selection made on one canvas is kept when the floor changes, so the start floor's shapes can be
 * zoned together with shapes on other floors. The zoning preferences singleton holds the canvas
 * and popup state that RaiseZoningCommand and HandleZoneSelectionPopupClose share, so one must set
 * it before the other reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Providers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using SupportedFeatureType = Belridor.Gulliver.FloorPlan.Drawing.SupportedFeatureType;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    internal class ZoningHandler : ShapeHandlerBase
    {
        #region Private Fields

        /// <summary>
        /// Drag threshold in canvas units. Moving must exceed it on either axis, so a press at
        /// (100,100) moved to (102,100) is still a click, while (103,100) starts moving shapes.
        /// </summary>
        private const uint ShapeMovementOffset = 2;
        /// <summary>
        /// Zoning shape found under the pointer at mouse down; null for a press on empty space. It
        /// is cleared on mouse up and as soon as a drag starts, so a drag never also counts as a
        /// click.
        /// </summary>
        private IDrawableShape lastClickedShape;
        /// <summary>
        /// Anchor for incremental moves: each mouse-drag or arrow-key step moves shapes from here
        /// to the new point, then advances it.
        /// </summary>
        private Point lastClickedPoint;
        /// <summary>
        /// Press position at the start of a move. It is used for the drag threshold and as the
        /// start point when a move is committed.
        /// </summary>
        private Point mouseClickedPoint;
        private bool shapeMovementInProgress;
        /// <summary>
        /// Zone layer state saved on Enter before the layer is forced on, and restored on Exit.
        /// </summary>
        private LayerState oldLayerState;
        private LayerState oldLayerStateForTemplateLayer;
        private LayerState oldLayerStateForRiserLayer;
        /// <summary>
        /// Shapes this gesture added to the selection. If the zoning command fails they are passed
        /// back to AppendSelection with its second argument set to true.
        /// </summary>
        private readonly List<IDrawableShape> newlySelectedShapes = new List<IDrawableShape>();

        /// <summary>
        /// Highlight drawn over a hovered selectable child. It is removed on click, mouse leave,
        /// key down and when a drag begins.
        /// </summary>
        private Rectangle hightlightedBallast;
        /// <summary>
        /// Last shape found under the hovering pointer. The highlight is rebuilt only when this
        /// changes.
        /// </summary>
        private IDrawableShape hitTestShape;

        /// <summary>
        /// Press point of the selection box, used to pick the snapping source nearest to where the
        /// box began.
        /// </summary>
        private Point selectionRectangleStartPoint;
        /// <summary>
        /// True while zoning spans floors. It is set together with zoningStartCanvas and
        /// referenceText, and ResetFromAcrossFloorToSingleFloor clears all of them together.
        /// </summary>
        private bool isAcrossFloor;
        private DrawingCanvas zoningStartCanvas;
        /// <summary>
        /// Zoning-capable shapes selected on the start floor. They are passed to every zoning
        /// command while across floors and re-selected on return to that floor.
        /// </summary>
        private readonly List<IDrawableShape> selectedShapesFromZoningStartCanvas = new List<IDrawableShape>();
        private string referenceText = string.Empty;
        /// <summary>
        /// Cursor image built once and reused. Its Left and Right are rewritten on every cursor
        /// build.
        /// </summary>
        private Rectangle zoneCursoImageShape;
        private const uint cursorRefTextLeftPadding = 4;
        private const uint cursorRefTextTopPadding = 2;
        private const uint cursorRefTextFontSize = 11;
        private const uint cursorRefTextBorderWidth = 1;

        #endregion

        #region Properties

        /// <summary>
        /// True across floors, and also on a single floor once a zoning command has left zoning
        /// shapes remembered.
        /// </summary>
        private bool IsInZoningMode
        {
            get { return isAcrossFloor || this.selectedShapesFromZoningStartCanvas.Count > 0; }
        }

        public override Cursor Cursor
        {
            get
            {

                return Singleton<ShapeHandlerCursorProvider>.Instance.ZoneCursor;
            }
        }

        /// <summary>
        /// In zoning mode this becomes a built cursor that, across floors, carries the start
        /// floor's reference text; otherwise the base cursor is used.
        /// </summary>
        public override Cursor LeftViewCursor
        {
            get
            {
                if (IsInZoningMode)
                {
                    return GetLeftViewCursor();
                }

                return base.LeftViewCursor;
            }
        }
        public LayerState OldLayerState
        {
            get
            {
                return oldLayerState;
            }
        }
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Removing before adding keeps a repeated construction from subscribing twice to the
        /// singleton's event. The singleton holds this handler through the subscription until
        /// CleanUp removes it.
        /// </summary>
        public ZoningHandler()
        {
            Singleton<ZoningPreferences>.Instance.CloseZoneSelectionPopup -= OnCloseZoneSelectionPopup;
            Singleton<ZoningPreferences>.Instance.CloseZoneSelectionPopup += OnCloseZoneSelectionPopup;
        }
        #endregion

        #region Methods
        public override void CleanUp(DrawingCanvas canvas, bool disposing)
        {
            base.CleanUp(canvas, disposing);
            if (disposing)
            {
                Singleton<ZoningPreferences>.Instance.CloseZoneSelectionPopup -= OnCloseZoneSelectionPopup;
            }
        }

        /// <summary>
        /// The zone layer state is read before SwitchOnZoneNameLayer enables the layer, so Exit can
        /// restore what the user had. Per-gesture state and any cross-floor selection from an
        /// earlier session are reset here.
        /// </summary>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            base.Enter(canvas, isSelectionClearRequired);

            HandlerCommonFuncitons.ToggleLayerStateOnHandlerEnterExit(true, canvas, LayerType.LampTagLayer, ref oldLayerStateForTemplateLayer);
            HandlerCommonFuncitons.ToggleLayerStateOnHandlerEnterExit(true, canvas, LayerType.RiserSettingLayer, ref oldLayerStateForRiserLayer);
            lastClickedShape = null;
            this.newlySelectedShapes.Clear();
            this.shapeMovementInProgress = false;
            ResetFromAcrossFloorToSingleFloor();

            Singleton<LayerOpacityManager>.Instance.ApplyLayerOpactiyFor(Type, canvas);
            this.oldLayerState = Singleton<LayerInfoManager>.Instance
                .GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.ZoneLayer, null)
                .LayerState;
            SwitchOnZoneNameLayer(canvas);
        }

        /// <summary>
        /// Closes an open zone popup without applying it and clears the selection. Exit then drops
        /// cross-floor state and restores the layer states and opacity that Enter changed.
        /// </summary>
        public override void Exit(DrawingCanvas canvas)
        {
            base.Exit(canvas);
            if (Singleton<ZoningPreferences>.Instance.IsInUserInputMode)
            {
                HandleZoneSelectionPopupClose(false, true);
            }
            this.newlySelectedShapes.Clear();
            ResetFromAcrossFloorToSingleFloor();
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.ZoneLayer, null).LayerState = this.OldLayerState;
            HandlerCommonFuncitons.ToggleLayerStateOnHandlerEnterExit(false, canvas, LayerType.LampTagLayer, ref oldLayerStateForTemplateLayer);
            HandlerCommonFuncitons.ToggleLayerStateOnHandlerEnterExit(false, canvas, LayerType.RiserSettingLayer, ref oldLayerStateForRiserLayer);
            ResetOpacityForCanvas(canvas);
        }

        /// <summary>
        /// Opacity moves to the new canvas and any open popup is closed. Across floors, returning
        /// to the start canvas re-selects its stored shapes and leaves cross-floor mode. Otherwise,
        /// if shapes are remembered, the old canvas becomes the start floor and the reference text
        /// gets its name. For example, after selecting devices on A, switching to B enters
        /// cross-floor mode, switching on to C changes nothing, and returning to A restores them. A
        /// null new canvas drops the remembered shapes unless a cross-floor session is running.
        /// </summary>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            if (!(oldCanvas == newCanvas))
            {
                // Reset transparency on old cavas and set it on new one
                ResetOpacityForCanvas(oldCanvas);
                SetOpacityForCanvas(newCanvas);
                if (Singleton<ZoningPreferences>.Instance.IsInUserInputMode)
                {
                    HandleZoneSelectionPopupClose(false, true);
                }
                if (newCanvas != null)
                {
                    if (isAcrossFloor)
                    {
                        if (this.zoningStartCanvas == newCanvas)
                        {
                            this.zoningStartCanvas.AppendSelection(selectedShapesFromZoningStartCanvas, false);
                            this.isAcrossFloor = false;
                            this.zoningStartCanvas = null;
                            this.referenceText = string.Empty;
                        }

                    }
                    else if (this.selectedShapesFromZoningStartCanvas.Count > 0)
                    {
                        isAcrossFloor = true;
                        zoningStartCanvas = oldCanvas;
                        // The floor name is found by matching the canvas's parent sheet id against
                        // the project's graphical floor plans.
                        var floorplanID = FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(zoningStartCanvas);
                        referenceText = string.Format("{0} {1}", VisualIdManager.GetManager().GetString(I18NStringKey.Reference), Project.Fetch().ObservableGraphicalFloorPlans
                            .FirstOrDefault(floor => floor.Id == floorplanID).Name);
                    }
                    newCanvas.SetCursor(isAcrossFloor ? this.LeftViewCursor : this.Cursor);
                }
                else
                {
                    if (!isAcrossFloor)
                    {
                        this.selectedShapesFromZoningStartCanvas.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Starts a zero-size selection rectangle on the temporary layer at the press point.
        /// HandleMouseMove then resizes it, and ReleaseSelectionRectangle or the Escape path
        /// commits and removes it.
        /// </summary>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            double xPoint = referencePoint.X, yPoint = referencePoint.Y;
            this.activeDrawingShape = new SelectionRectangle(xPoint, yPoint, xPoint, yPoint)
            {
                CanExistWithoutDomainObject = true,
                IsTransparencyAllowed = false
            };
            activeDrawingShape.LayerType = LayerType.TemporaryLayer;
            return this.activeDrawingShape;
        }

        /// <summary>
        /// A press closes an open zone popup without applying it. Only a press that hits no zoning
        /// shape reaches the base handler. The press point is stored three times: as the drag
        /// origin, the move anchor and the box start.
        /// </summary>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if(Singleton<ZoningPreferences>.Instance.IsInUserInputMode)
            {
                HandleZoneSelectionPopupClose(false, false);
            }
            mouseClickedPoint = lastClickedPoint = e.GetPosition(canvas);
            selectionRectangleStartPoint = lastClickedPoint;
            lastClickedShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, lastClickedPoint, SupportedFeatureType.Zoning) as IDrawableShape;
            if(lastClickedShape == null)
                base.HandleMouseClick(canvas, e);
            if(hightlightedBallast != null)
            {
                hightlightedBallast.RemoveFromCanvas();
            }

        }

        /// <summary>
        /// The right button closes the popup. A click on a shape, which is not a drag because
        /// dragging nulls lastClickedShape, updates the selection with Ctrl multi-select. It raises
        /// the zoning command when the shape ended up selected or is a selectable child. Ctrl makes
        /// that an Assignment; otherwise the selection is made and the popup opens.
        /// </summary>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if(e.ChangedButton == MouseButton.Right &&Singleton<ZoningPreferences>.Instance.IsInUserInputMode) //close
            {
                HandleZoneSelectionPopupClose(false, false);
            }
            if(lastClickedShape != null)
            {
                this.newlySelectedShapes.Clear();
                bool IscontrolKeyPressed = HandlerCommonFuncitons.CanMultipleSelect();
                HandlerCommonFuncitons.HandleShapeSelection(canvas, lastClickedShape, IscontrolKeyPressed);
                Singleton<SnappingUtility>.Instance.SetSnappingSource(canvas);
                if(lastClickedShape.IsSelected || ((lastClickedShape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild))
                {
                    this.newlySelectedShapes.Add(lastClickedShape);
                    RaiseZoningCommand(canvas, IscontrolKeyPressed);
                }

                lastClickedShape = null;
                DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
            }
            else
            {
                // Nothing was clicked, so the drag or box is finished by releasing capture.
                // HandleLostMouseCapture then commits the move or resolves the rectangle.
                if(canvas.IsMouseCaptured)
                {
                    canvas.ReleaseMouseCapture();
                }
            }
        }

        /// <summary>
        /// Ignored while the zone popup takes input. The pointer either resizes the selection box,
        /// starts a drag of the pressed shape, or, with no button down, updates the hover highlight
        /// and tooltip.
        /// </summary>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            if(Singleton<ZoningPreferences>.Instance.IsInUserInputMode) //For Zone Name
            {
                return;
            }
            Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltipPositionOnMouseMove(canvas, e);
            var movingPoint = e.GetPosition(canvas);

            //Update rectangle size for zone selection
            if(this.activeDrawingShape != null)
            {
                activeDrawingShape.UpdatePosition(movingPoint);
            }
            else if(this.lastClickedShape != null && Equals(e.LeftButton, MouseButtonState.Pressed)) // left button is pressed but not rectangle
            {
                // The threshold is measured from the press point, not the anchor, so small jitter
                // never starts a move.
                shapeMovementInProgress = (Math.Abs(movingPoint.X - mouseClickedPoint.X) > ShapeMovementOffset) ||
                                          (Math.Abs(movingPoint.Y - mouseClickedPoint.Y) > ShapeMovementOffset);
                if(this.shapeMovementInProgress)
                {
                    // The pressed shape is added without clearing the selection, so it moves
                    // together with anything already selected; the revertable operation records
                    // the move.
                    canvas.AppendSelection(new IDrawableShape[] { this.lastClickedShape }, false);
                    canvas.StartRevertableOperationOnSelectedShape();
                    if(this.hightlightedBallast != null)
                    {
                        hightlightedBallast.RemoveFromCanvas();
                    }
                }
            }
            else if(Equals(e.LeftButton, MouseButtonState.Released))
            {
                UpdateCanvasCursor(canvas, movingPoint, Type);
            }
            // On every drag step the canvas takes the mouse and shapes move from the anchor to the
            // pointer. On the first step the anchor is still the press point, so the whole
            // distance moved so far is applied at once.
            if(this.shapeMovementInProgress)
            {
                canvas.CaptureMouse();
                HandlerCommonFuncitons.MoveSelectedShapes(canvas.SelectedShapes, movingPoint, lastClickedPoint);
                lastClickedPoint = movingPoint;
                lastClickedShape = null;
            }
        }

        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            base.HandleMouseLeave(canvas, e);
            if(this.hightlightedBallast != null)
            {
                hightlightedBallast.RemoveFromCanvas();
            }
        }

        public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            base.HandleMouseEnter(canvas, e);
            if(canvas != null)
            {
                canvas.SetCursor(this.Cursor);
            }
        }
        /// <summary>
        /// Called only with no button pressed. The tooltip is cleared first, so shapes without a
        /// tooltip case leave it empty. The highlight is rebuilt only when the hovered shape
        /// changes, and only selectable children get one. It takes the parent shape's transform so
        /// it lines up with a transformed parent.
        /// </summary>
        private void UpdateCanvasCursor(DrawingCanvas canvas, Point referencePoint, HandlerType Type)
        {
            Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(string.Empty);

            var selectedShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, referencePoint, SupportedFeatureType.Zoning) as IDrawableShape;
            if (selectedShape != hitTestShape)
            {
                if(hightlightedBallast != null)
                {
                    hightlightedBallast.RemoveFromCanvas();
                }
                if((selectedShape != null) && ((selectedShape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild))
                {
                    var graphicalItem = selectedShape.ParentGraphicalItem;
                    var parent = selectedShape.GetParentDrawingCanvas().GetShape<IDrawableShape>(graphicalItem);
                    var parentTransform = parent !=  null ? parent.ShapeTransform : null;
                    var data = selectedShape.GetShapeData() as RectangleData;
                    // Fixed highlight colour, drawn on the floating text layer.
                    hightlightedBallast = DrawingShapeCreator.CreateBallastHighlightedShape(data, Color.FromRgb(23, 124, 96), LayerType.FloatingTextLayer);
                    canvas.AddShape(hightlightedBallast, null);
                    hightlightedBallast.ApplyTransform(parentTransform);
                    hightlightedBallast.RefreshDrawing();
                }
                hitTestShape = selectedShape;
           }
            // Only fixture groups, fixture instances and smart lamps get tooltip text; every other
            // item type keeps the empty tooltip.
            if((selectedShape != null) && ((selectedShape.SupportedFeatureType & SupportedFeatureType.ToolTip) == SupportedFeatureType.ToolTip) && (selectedShape.ParentGraphicalItem != null))
            {
                switch(selectedShape.ParentGraphicalItem.GraphicalItemType)
                {
                    case GraphicalItemType.FixtureGroup:
                    case GraphicalItemType.FIXTURE_INSTANCE:
                        var fixtureToolTipMessage = Singleton<ShapeToolTipGenerator>.Instance.GetToolTipForFixtureAssignment(selectedShape);
                        Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(fixtureToolTipMessage);
                        break;

                    case GraphicalItemType.SmartLamp:
                        var smartLampToolTipMessage = Singleton<ShapeToolTipGenerator>.Instance.GetToolTipForSmartLamp(selectedShape);
                        Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(smartLampToolTipMessage);
                        break;
                }
            }
        }

        /// <summary>
        /// Losing capture during a drag commits the move from the press point to the last anchor.
        /// It then clears the selection, leaves cross-floor mode and starts a fresh revertable
        /// operation. Without a drag it resolves the selection box, or does nothing if there is
        /// none.
        /// </summary>
        public override void HandleLostMouseCapture(DrawingCanvas canvas)
        {
           if (this.shapeMovementInProgress)
            {
                this.shapeMovementInProgress = false;
                HandlerCommonFuncitons.ReleaseShapesMove(canvas, canvas.SelectedShapes, mouseClickedPoint, lastClickedPoint);

                canvas.ClearSelection();
                ResetFromAcrossFloorToSingleFloor();
                canvas.SetCursor(this.Cursor);
                Singleton<SnappingUtility>.Instance.SnappingSource = null;
                canvas.StartRevertableOperationOnSelectedShape();
                DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
            }
            else
            {
                ReleaseSelectionRectangle(canvas);
            }
        }
        /// <summary>
        /// Closes the zone popup without applying it and keeps the selection.
        /// </summary>
        public override void ExitAllCallOutPopup()
        {
            if (Singleton<ZoningPreferences>.Instance.IsInUserInputMode)
            {
                HandleZoneSelectionPopupClose(false, false);
            }
        }

        /// <summary>
        /// Steps run in order and each stops once the key is handled. Escape during a drag is
        /// swallowed so the move is not interrupted. In popup input mode Escape cancels and Enter
        /// applies. Escape then closes closable callouts, Escape or Delete discards a selection
        /// box, and Escape clears the selection and cross-floor state. Arrow keys move the
        /// selection. The base handler gets only unhandled keys on an unrestricted canvas.
        /// </summary>
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            if (this.shapeMovementInProgress && e.Key == Key.Escape)
            {
                e.Handled = true;
                return;
            }

            if(Singleton<ZoningPreferences>.Instance.IsInUserInputMode)
            {
                if(e.Key == Key.Escape)
                {
                    HandleZoneSelectionPopupClose(false, false);
                    e.Handled = true;
                }
                else if(e.Key == Key.Enter)
                {
                    HandleZoneSelectionPopupClose(true, false);
                    e.Handled = true;
                }
            }

            if(!e.Handled &&(e.Key == Key.Escape))
            {
               if(canvas.AlreadyOpenedPopUps().Any(p=> p.Container.CanClose))
               {
                  canvas.RemoveAllCallOutPopup();
                  e.Handled = true;
               }
            }

            // Any key press removes the hover highlight.
            if(this.hightlightedBallast != null)
            {
                hightlightedBallast.RemoveFromCanvas();
            }
            if(!e.Handled && (e.Key == Key.Escape || e.Key == Key.Delete))
            {
                e.Handled =  ReleaseSelectionRectangleOnEscapePress(canvas);
            }

            if(!e.Handled && (e.Key == Key.Escape))
            {
                if(canvas.SelectedShapes.Count > 0 || isAcrossFloor)
                {
                    e.Handled = true;
                    canvas.ClearSelection();
                    ResetFromAcrossFloorToSingleFloor();
                    canvas.SetCursor(this.Cursor);
                    Singleton<SnappingUtility>.Instance.SnappingSource = null;
                    DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                }
            }

            else if(e.Key == Key.Up)
            {
                e.Handled = true;
                MoveShapeOnKeyPress(canvas, 0, -DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e));
            }
            else if(e.Key == Key.Down)
            {
                e.Handled = true;
                MoveShapeOnKeyPress(canvas, 0, DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e));
            }
            else if(e.Key == Key.Left)
            {
                e.Handled = true;
                MoveShapeOnKeyPress(canvas, -DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e), 0);
            }
            else if(e.Key == Key.Right)
            {
                e.Handled = true;
                MoveShapeOnKeyPress(canvas, DrawingUtilityFactory.GetDrawingUtility.GetKeyMovementOffset(e), 0);
            }

            if(!e.Handled && !canvas.IsRestricted)
            {
                base.HandleKeyDown(canvas, e);
            }

        }
        /// <summary>
        /// Outside popup input, releasing Ctrl or Shift opens the popup once neither modifier is
        /// still held and something is selected. For example, Ctrl-clicking three devices raises
        /// three Assignment actions, and letting go of Ctrl then opens the popup for all of them.
        /// Releasing an arrow key commits the key move and rebases the press point to the anchor,
        /// so the next key sequence starts from the new position.
        /// </summary>
        public override void HandleKeyUp(DrawingCanvas canvas, KeyEventArgs e)
        {
            if(!Singleton<ZoningPreferences>.Instance.IsInUserInputMode)
            {
                if(e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl || e.Key == Key.LeftShift || e.Key == Key.RightShift)
                {
                    if((Keyboard.Modifiers & ModifierKeys.Shift) != ModifierKeys.Shift &&
                        (Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control && canvas.SelectedShapes.Count > 0)
                    {
                        RaiseZoningCommand(canvas, ZoningActionType.OpenPopup);
                    }
                }
            }

            if(e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
            {
                if(DrawingUtilityFactory.GetDrawingUtility.IsValidForKeyMovement && canvas.SelectedShapes.Any())
                {
                    e.Handled = true;
                    HandlerCommonFuncitons.ReleaseShapesMove(canvas, canvas.SelectedShapes, mouseClickedPoint, lastClickedPoint);
                    mouseClickedPoint = new Point(lastClickedPoint.X, lastClickedPoint.Y);
                    DrawingUtilityFactory.GetDrawingUtility.UpdateSelectionRectangle(canvas);
                    canvas.StartRevertableOperationOnSelectedShape();
                }
            }
            if(!e.Handled)
            {
                base.HandleKeyUp(canvas, e);
            }
        }

        /// <summary>
        /// Both opacity helpers accept null, because OnFloorChanged may pass a missing canvas.
        /// </summary>
        private void SetOpacityForCanvas(DrawingCanvas canvas)
        {
            if(canvas != null)
            {
                Singleton<LayerOpacityManager>.Instance.ApplyLayerOpactiyFor(Type, canvas);
            }
        }

        private void ResetOpacityForCanvas(DrawingCanvas canvas)
        {
            if(canvas != null)
            {
                canvas.ResetLayersOpacity();
            }
        }



        /// <summary>
        /// Commits and deletes the box, clears the selection unless Ctrl or Shift is held, then
        /// selects the zoning shapes fully inside it. The geometry is read before
        /// activeDrawingShape is nulled. The command runs only if some shape was not already
        /// selected. For example, a box over four devices, one already selected, with Ctrl held
        /// records three new shapes, appends all four and raises Assignment.
        /// </summary>
        private void ReleaseSelectionRectangle(DrawingCanvas canvas)
        {
            if(this.activeDrawingShape != null)
            {
                activeDrawingShape.Commit(false, false);
                canvas.DeleteShape(activeDrawingShape);
                bool IsMultipleSelect = HandlerCommonFuncitons.CanMultipleSelect();
                if(!IsMultipleSelect)
                {
                    canvas.ClearSelection();
                    Singleton<SnappingUtility>.Instance.SnappingSource = null;
                }
                var shapes = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(canvas, activeDrawingShape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry), SupportedFeatureType.Zoning, GeometryIntersectionType.FullContains).OfType<IDrawableShape>().Distinct();
                this.activeDrawingShape = null;
                this.newlySelectedShapes.Clear();
                this.newlySelectedShapes.AddRange(shapes.Where(shape => !shape.IsSelected));
                if(this.newlySelectedShapes.Count > 0 )
                {
                    canvas.AppendSelection(shapes, false);
                    RaiseZoningCommand(canvas, IsMultipleSelect);
                    if(Singleton<SnappingUtility>.Instance.SnappingSource == null)
                    {
                        // Snapping anchors on the shape nearest the box's start point, unless a
                        // source is already set.
                        Singleton<SnappingUtility>.Instance.SnappingSource = Singleton<SnappingUtility>.Instance.GetNearestShape(selectionRectangleStartPoint, shapes);
                    }
                }
                DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
            }
        }
        /// <summary>
        /// Discards an in-progress box without selecting anything. It returns true only when a box
        /// existed, so the key is consumed.
        /// </summary>
        private bool ReleaseSelectionRectangleOnEscapePress(DrawingCanvas canvas)
        {
            if (this.activeDrawingShape != null)
            {
                activeDrawingShape.Commit(false, false);
                canvas.DeleteShape(activeDrawingShape);
                this.activeDrawingShape = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Closing from the preferences side applies the zone input, like pressing Enter.
        /// </summary>
        private void OnCloseZoneSelectionPopup()
        {
            HandleZoneSelectionPopupClose(true, false);
        }

        private void RaiseZoningCommand(DrawingCanvas canvas, bool isControlPressed)
        {
            var actionType = isControlPressed ? ZoningActionType.Assignment : ZoningActionType.SelectionAndOpenPopup;
            RaiseZoningCommand(canvas, actionType);
        }
        /// <summary>
        /// Resets the preferences and hands them this canvas, which HandleZoneSelectionPopupClose
        /// later reads. The start floor's shapes are passed only across floors. On failure the new
        /// shapes are passed back and the preferences are reset. Popup input mode turns on only
        /// after a successful popup-opening action. On a single floor the selection's zoning shapes
        /// are remembered, which lets a later floor switch enter cross-floor mode; across floors
        /// the start floor's list is kept.
        /// </summary>
        private void RaiseZoningCommand(DrawingCanvas canvas, ZoningActionType actionType)
        {
            var zoningPreferences = Singleton<ZoningPreferences>.Instance;
            zoningPreferences.CleanUp();
            zoningPreferences.Canvas = canvas;
            canvas.RaiseZoningCommand(actionType, isAcrossFloor ? this.selectedShapesFromZoningStartCanvas : new List<IDrawableShape>());

            if (!zoningPreferences.IsActionSucessful)
            {
                canvas.AppendSelection(this.newlySelectedShapes, true);
                zoningPreferences.CleanUp();
            }
            this.newlySelectedShapes.Clear();
            zoningPreferences.IsInUserInputMode = zoningPreferences.IsActionSucessful && (actionType== ZoningActionType.SelectionAndOpenPopup || actionType== ZoningActionType.OpenPopup);
            if(!isAcrossFloor)
            {
                this.selectedShapesFromZoningStartCanvas.Clear();
                this.selectedShapesFromZoningStartCanvas.AddRange(canvas.SelectedShapes.Where(shape => (shape.SupportedFeatureType & SupportedFeatureType.Zoning) == SupportedFeatureType.Zoning));
            }
        }

        /// <summary>
        /// Closes the callouts and, when asked, applies an Assignment that also covers the start
        /// floor's shapes. A successful cross-floor apply ends the session and clears the
        /// selection. Focus returns to the canvas so Escape and arrow keys keep reaching this
        /// handler. CleanUp runs last because the steps above still read zoningPreferences.Canvas.
        /// </summary>
        private void HandleZoneSelectionPopupClose(bool raiseZoningCommandAgain, bool clearSelection)
        {
            var zoningPreferences = Singleton<ZoningPreferences>.Instance;
            zoningPreferences.Canvas.RemoveAllCallOutPopup();
            if(raiseZoningCommandAgain)
            {
               zoningPreferences.Canvas.RaiseZoningCommand(ZoningActionType.Assignment, isAcrossFloor ? this.selectedShapesFromZoningStartCanvas : new List<IDrawableShape>());
                if(zoningPreferences.IsActionSucessful)
                {
                    if(isAcrossFloor)
                    {
                        ResetFromAcrossFloorToSingleFloor();
                        zoningPreferences.Canvas.SetCursor(this.Cursor);
                        zoningPreferences.Canvas.ClearSelection();
                        Singleton<SnappingUtility>.Instance.SnappingSource = null;
                    }
                }
            }
            if(clearSelection)
            {
                zoningPreferences.Canvas.ClearSelection();
                Singleton<SnappingUtility>.Instance.SnappingSource = null;
            }
            this.newlySelectedShapes.Clear();
            Keyboard.Focus(zoningPreferences.Canvas);
            zoningPreferences.CleanUp();
        }

        private void ResetFromAcrossFloorToSingleFloor()
        {
            this.selectedShapesFromZoningStartCanvas.Clear();
            this.isAcrossFloor = false;
            this.zoningStartCanvas = null;
            this.referenceText = string.Empty;
        }

        /// <summary>
        /// Forces the zone layer on while zoning. It does nothing for a null canvas.
        /// </summary>
        private void SwitchOnZoneNameLayer(DrawingCanvas canvas)
        {
            if(canvas != null)
            {
                //Drawing zone name layer
                var zoneName = Singleton<LayerInfoManager>.Instance
                               .GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.ZoneLayer, null);
                zoneName.LayerState = LayerState.On;
            }
        }
        /// <summary>
        /// Builds a composite cursor around the cached image. Across floors, the reference text
        /// sits below the image with padded size, and the image is centred over it. For example, a
        /// 32-wide image with text 100 wide gives textWidth 108, image Left 38 and Right 70, and a
        /// cursor 140 wide. On a single floor Left is reset to 0, because a cross-floor build
        /// shifted the shared image shape.
        /// </summary>
        private Cursor GetLeftViewCursor()
        {
            var textWidth = 0d;
            var textHeight = 0d;
            if(zoneCursoImageShape == null)
            {
                var xamlIconProvider = new XAMLIconProvider();
                var cursorImage = xamlIconProvider.GetCanvasImage(new ControlStaticImageParam("ZoningCursor"));

                // Cloning gives the cursor its own brush instance.
                Brush sourceBrush = cursorImage.Image.Clone();
                var imageRectangle = new RectangleData(0, 0, cursorImage.Width, cursorImage.Height);

                zoneCursoImageShape = new Rectangle(imageRectangle)
                {
                    FillBrush = sourceBrush,
                    BorderColor = Colors.Transparent
                };
            }
            var zoneCursoImageWidth = zoneCursoImageShape.Right - zoneCursoImageShape.Left;
            var rectShape = new CompositeShape(new Rectangle { BorderColor = Colors.Transparent }, new SinglePointData(), UIElementShapeType.Unknown);

            rectShape.SetDrawingStrategy(new DefaultDrawingStrategy(), true);
            rectShape.Shape = zoneCursoImageShape;

            if(isAcrossFloor)
            {
                // The text's top is the image height plus twice the top padding (4 units), so it
                // starts just below the image.
                var text = new TextShape(this.referenceText, 0, this.zoneCursoImageShape.DrawingRectangle.Height + 2 * cursorRefTextTopPadding, Colors.White, new Thickness(cursorRefTextLeftPadding, cursorRefTextTopPadding, cursorRefTextLeftPadding, cursorRefTextTopPadding), cursorRefTextFontSize, null);
                Singleton<ShapeToolTipGenerator>.Instance.SetTooltipProperties(text, true);

                textWidth = text.FormattedText.Width + 2 * cursorRefTextLeftPadding;
                textHeight = text.FormattedText.Height + 2 * cursorRefTextTopPadding;
                zoneCursoImageShape.Left = ((textWidth / 2) - (zoneCursoImageShape.DrawingRectangle.Width / 2));
                zoneCursoImageShape.Right = zoneCursoImageShape.Left + zoneCursoImageWidth;
                rectShape.AddShape(text, ChildRelationType.DirectChild);
            }
            else
            {
                zoneCursoImageShape.Left = 0;
                zoneCursoImageShape.Right = zoneCursoImageWidth;
            }

            rectShape.RefreshDrawing();
            // The cursor is the image width plus the text width wide, and the image plus text plus
            // padding high; the image's left offset is passed along with zero.
            return CustomCursor.GetCursor(rectShape, zoneCursoImageShape.DrawingRectangle.Width + textWidth, zoneCursoImageShape.DrawingRectangle.Height + textHeight + 2 * cursorRefTextTopPadding, 1, (int)zoneCursoImageShape.Left, 0);
        }
        private void SetCursorRefTextProperties(TextShape text)
        {
            var typeface = new Typeface(new FontFamily("Arial"), FontStyles.Normal, FontWeights.Light, FontStretches.Normal);
            text.TextTypeFace = typeface;
            text.FillColor = Color.FromRgb(23, 124, 96);
            text.BorderColor = Color.FromRgb(147, 147, 149);
            text.LineWidth = cursorRefTextBorderWidth;
            text.CanExistWithoutDomainObject = true;
            text.LayerType = LayerType.FloatingTextLayer;
            text.IsTransparencyAllowed = false;
            text.IsEditable = false;
        }
        /// <summary>
        /// Does nothing without a selection. The drawing utility returns the moved anchor, which
        /// HandleKeyUp later uses to commit the move.
        /// </summary>
        private void MoveShapeOnKeyPress(DrawingCanvas canvas, double xOffset, double yOffset)
        {
            if(canvas.SelectedShapes.Any())
            {
                lastClickedPoint = DrawingUtilityFactory.GetDrawingUtility.MoveShapeOnKeyPress(canvas, xOffset, yOffset, lastClickedPoint);
            }
        }
        #endregion
    }
}
