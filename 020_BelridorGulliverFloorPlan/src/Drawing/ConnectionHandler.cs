/*
 * Turns mouse and key input on a DrawingCanvas into rubber-band ConnectionShapes that follow the
 * pointer from a source shape until they are committed onto a destination, fanned out from a
 * selection rectangle, or cancelled. State shared with the rest of the editor lives in the
 * ConnectionData singleton: the canvas in use, the shapes being processed grouped by state
 * (committed, failed, awaiting user input, confirmation, circuit-order confirmation, reordering)
 * and the wire being reconnected with its detached dependents. Every commit goes through
 * ProcessConnectionCommit, which raises a command and then reads those states back to decide
 * whether to continue the rubber band, wait for a popup, or hand input to a CircuitReorderHandler.
 * Same-floor and across-floor work is delegated to lazily created floor handlers chosen by
 * IsAcrossFloor, and Enter and Exit must be paired because Exit restores the layer states, layer
 * order and opacity that Enter changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Providers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Connection-mode handler: input first goes to the child reordering handler when one exists,
    /// then is ignored or limited while ConnectionData reports a pending popup, and otherwise
    /// drives hover highlighting, dragging, rectangle selection and the rubber bands in
    /// activeDrawingShapes.
    /// </summary>
    internal class ConnectionHandler : ShapeHandlerBase, IConnectionHandler
    {
        /// <summary>
        /// Drag threshold in canvas units: shapeMovementInProgress turns true once the pointer is
        /// more than 2 units from the press point on either axis. Pressing at (10,10) and moving to
        /// (12,11) leaves it false, while (13,10) sets it; the shape is moved on every step either
        /// way.
        /// </summary>
        private const uint ShapeMovementOffset = 2;

        /// <summary>
        /// Shape currently under the pointer, raised to the ToolTip layer while hovered and lowered
        /// again when the pointer leaves it. AddDrawingObject uses it as the template for a new
        /// ConnectionShape, which is why callers swap it temporarily before InitializeRubberBandOn
        /// and put the old value back afterwards.
        /// </summary>
        private IDrawableShape connectionCandidateShape;
        /// <summary>
        /// Base point of the current drag step; it advances with every move so each move applies
        /// only the difference since the previous step.
        /// </summary>
        private Point? lastClickedPoint;
        /// <summary>
        /// Point where the button was pressed; unlike lastClickedPoint it stays fixed for the whole
        /// drag and is used for the threshold and for releasing the move.
        /// </summary>
        private Point? mouseClickedPoint;
        /// <summary>
        /// Owner shape found under the last press, or null when empty space or nothing selectable
        /// was hit.
        /// </summary>
        private IDrawableShape lastClickedShape;
        /// <summary>
        /// Tooltip and cursor label naming the floor where an across-floor connection started;
        /// empty whenever ConnStartCanvas is null.
        /// </summary>
        private string referenceText = string.Empty;
        /// <summary>
        /// Non-null only while a selection rectangle is being dragged; while set, hover previews on
        /// wires are skipped and mouse moves resize the rectangle instead of moving the rubber
        /// bands.
        /// </summary>
        private SelectionRectangle selectionRectangle;
        private bool shapeMovementInProgress = false;
        /// <summary>
        /// Records whether the commit that opened the popup was a bulk one, so that closing the
        /// popup recommits or rebuilds rubber bands in the same way; HandleConnectionPopupClose
        /// always clears it at the end.
        /// </summary>
        private bool isInPauseModeForBulkSelection = false;
        /// <summary>
        /// Canvas on which an across-floor connection was started; the setter also rebuilds
        /// referenceText.
        /// </summary>
        private DrawingCanvas connStartCanvas;
        private bool isAcrossFloor;
        private SameFloorConnectionHandler singleFloorConn;
        private AcrossFloorConnectionHandler multiFloorConn;
        /// <summary>
        /// Rubber bands currently following the pointer; the floor handler receives this field by
        /// ref, so it can replace the list, and a non-empty list is what makes the handler count as
        /// being in rubber-band mode.
        /// </summary>
        private List<ConnectionShape> activeDrawingShapes = new List<ConnectionShape>();
        private ConnectionHandlerMode connectionHandlerMode = ConnectionHandlerMode.Connect;
        /// <summary>
        /// Cursor image, built once and reused; its Left and Right are rewritten on every
        /// GetLeftViewCursor call.
        /// </summary>
        private Rectangle imageShape;
        /// <summary>
        /// Overlay drawn over a hovered SelectableChild; it is removed when the hover target
        /// changes, on key down, on mouse leave and on double-click.
        /// </summary>
        private Rectangle hightlightedBallast;
        /// <summary>
        /// PowerDirection layer state saved by Enter and put back by Exit, because this mode forces
        /// the layer on.
        /// </summary>
        private LayerState powerDirectionLayerOldState;
        /// <summary>
        /// Keeps HandleLostMouseCapture from starting again while an earlier call is still running;
        /// Exit calls it directly as well as the capture-loss event.
        /// </summary>
        private bool lostCaptureInProgress;
        /// <summary>
        /// Child handler that receives clicks, double-clicks and keys before this handler while it
        /// is set; created by StartReorderingMode and cleared through ResetChildReorderingHanlder.
        /// </summary>
        private CircuitReorderHandler reorderingHandler;
        /// <summary>
        /// Set when disposed rubber bands were removed; HandleMouseMove combines it with an empty
        /// list to reset tooltip, layers and cursor once.
        /// </summary>
        private bool activeShapesCleared;

        public ConnectionHandler()
        {
            // Removing before adding keeps this instance subscribed at most once; the singleton
            // holds a reference to the handler until CleanUp with disposing removes it.
            Singleton<ConnectionData>.Instance.CloseConnectionPopup -= new Action(this.OnCloseConnectionPopup);
            Singleton<ConnectionData>.Instance.CloseConnectionPopup += new Action(this.OnCloseConnectionPopup);
        }

        /// <summary>
        /// Passed as a callback in the command parameter of ProcessConnectionCommit. When
        /// ConnectionData shows circuit-order confirmation or reordering pending, reordering mode
        /// starts on the stored canvas, and order editing opens at once only in the reordering
        /// case.
        /// </summary>
        private void BeforConnectionPopupOpens()
        {
            bool isInCircuitOrderConfirmationMode = this.IsInCircuitOrderConfirmationMode();
            bool isInConfirmationReorderingMode = this.IsInConfirmationReorderingMode();
            if (isInCircuitOrderConfirmationMode || isInConfirmationReorderingMode)
            {
                this.StartReorderingMode(Singleton<ConnectionData>.Instance.Canvas, isInConfirmationReorderingMode);
            }
        }

        /// <summary>
        /// Null unless a reordering session is active; exposed as the base handler type.
        /// </summary>
        internal ShapeHandlerBase ReorderingHandler
        {
            get
            {
                return this.reorderingHandler;
            }
        }

        public override Cursor Cursor
        {
            get
            {
                return Singleton<ShapeHandlerCursorProvider>.Instance.ConnectionCursor;
            }
        }

        /// <summary>
        /// Setting the start canvas rebuilds referenceText from the localized reference label and
        /// the name of the floor plan whose id matches the canvas's parent sheet; setting null
        /// leaves the text empty.
        /// </summary>
        public DrawingCanvas ConnStartCanvas
        {
            get { return this.connStartCanvas; }
            set
            {
                this.connStartCanvas = value;
                this.referenceText = string.Empty;
                if (this.connStartCanvas != null)
                {
                    int floorplanID = FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(this.ConnStartCanvas);
                    this.referenceText = string.Format("{0} {1}", VisualIdManager.GetManager().GetString(I18NStringKey.ToolTip_Reference), Project.Fetch().ObservableGraphicalFloorPlans.FirstOrDefault(floor => floor.Id == floorplanID).Name);
                }
            }
        }

        /// <summary>
        /// Chosen again on every access, so changing IsAcrossFloor switches which handler receives
        /// the next HandleMouseUp or FloorChanged call.
        /// </summary>
        private FloorConnectionHandlerBase FloorConnection
        {
            get { return this.IsAcrossFloor ? this.multiFloorConnInstance : this.singleFloorConnInstance; }
        }

        /// <summary>
        /// Created on first use and kept for the handler's lifetime; both floor handlers are given
        /// this instance.
        /// </summary>
        private SameFloorConnectionHandler singleFloorConnInstance
        {
            get
            {
                if (this.singleFloorConn == null)
                {
                    this.singleFloorConn = new SameFloorConnectionHandler(this);
                }
                return this.singleFloorConn;
            }
        }

        private AcrossFloorConnectionHandler multiFloorConnInstance
        {
            get
            {
                if (this.multiFloorConn == null)
                {
                    this.multiFloorConn = new AcrossFloorConnectionHandler(this);
                }
                return this.multiFloorConn;
            }
        }

        /// <summary>
        /// Is in rubber band mode when maintaining "ActiveConnections" present in the canvas.
        /// </summary>
        private bool IsInRubberbandMode
        {
            // Any rubber band in the list counts, whether it was started by a click, a selection
            // rectangle or reconnect mode.
            get { return this.activeDrawingShapes != null && this.activeDrawingShapes.Any(); }
        }

        public bool IsAcrossFloor
        {
            get { return this.isAcrossFloor; }
            set { this.isAcrossFloor = value; }
        }

        /// <summary>
        /// While rubber bands exist a new custom cursor is built on each read, so an across-floor
        /// label reflects the current referenceText.
        /// </summary>
        public override Cursor LeftViewCursor
        {
            get { return this.IsInRubberbandMode ? GetLeftViewCursor() : base.LeftViewCursor; }
        }

        public ConnectionHandlerMode ConnectionHandlerMode
        {
            get { return this.connectionHandlerMode; }
        }

        internal List<ConnectionShape> ActiveDrawingShapes
        {
            get { return this.activeDrawingShapes; }
        }

        /// <summary>
        /// New shapes go through AddShapeToLast instead of the base placement; the same call is
        /// used when rubber bands are put back on a canvas.
        /// </summary>
        protected override void AddShapeInCanvas(IDrawableShape shape, DrawingCanvas canvas)
        {
            canvas.AddShapeToLast(shape);
        }

        /// <summary>
        /// InitializeRubberBandOn and InitializeReconnectModeOn read activeDrawingShapes.Last()
        /// after StartDrawing, relying on this override having appended the new shape built from
        /// connectionCandidateShape.
        /// </summary>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            ConnectionShape connection = DrawingShapeCreator.GetConnectionShape(null, this.connectionCandidateShape);
            connection.IsTransparencyAllowed = false;
            this.activeDrawingShapes.Add(connection);
            return connection;
        }

        /// <summary>
        /// A ClickCount of 2, or the test-mode double-click check, goes to the double-click path;
        /// other counts such as 3 are not handled here.
        /// </summary>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2 || UtilityFunctions.IsMouseDoubleClickedInTestMode(e))
            {
                this.HandleMouseDoubleClick(canvas, e);
            }
            else if (e.ClickCount == 1)
            {
                this.HandleMouseSingleClick(canvas, e);
            }
        }

        /// <summary>
        /// Closing popups from outside is treated like clicking away: the rubber band continues,
        /// but the pending connection command is not raised.
        /// </summary>
        public override void ExitAllCallOutPopup()
        {
            if (this.reorderingHandler != null)
            {
                this.reorderingHandler.ExitAllCallOutPopup();
            }

            if (this.IsInUserInputMode())
            {
                this.HandleConnectionPopupClose(true, false);
            }
        }

        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltipPositionOnMouseMove(canvas, e);
            // While a popup awaits input or reordering confirmation, hover, rubber band movement
            // and dragging are all frozen; only the tooltip keeps following the pointer.
            if (this.IsInUserInputMode() || this.IsInConfirmationReorderingMode())
            {
                return;
            }

            // Disposed rubber bands are purged first so the loops below never touch them, and
            // activeShapesCleared is set for the reset at the end of this method.
            this.DeleteInvalidConnectionShape();
            Point referencePoint = e.GetPosition(canvas);
            IDrawableShape candidateShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, referencePoint, SupportedFeatureType.Connection | SupportedFeatureType.SupportTTap | SupportedFeatureType.ToolTip | SupportedFeatureType.SelectableChild) as IDrawableShape;
            // Hovering a TTapShape keeps the current candidate, so the wire that owns the tap
            // stays highlighted; the rest of this block runs only when the hovered shape changes.
            if (!(candidateShape is TTapShape) && this.connectionCandidateShape != candidateShape)
            {
                if (this.connectionCandidateShape != null && !this.connectionCandidateShape.IsDisposed)
                {
                    // The previous candidate is restored: a wire that supports taps gets
                    // HandleConnectionCommit, while a device goes back to its normal layer unless
                    // it is an endpoint of an active rubber band, which must stay raised, or is
                    // itself a ToolTip shape.
                    if ((this.connectionCandidateShape.SupportedFeatureType & SupportedFeatureType.SupportTTap) == SupportedFeatureType.SupportTTap)
                    {
                        (this.connectionCandidateShape as ConnectionShape).HandleConnectionCommit();
                    }
                    else if (this.activeDrawingShapes.All(shape => shape.ConnectionSource != this.connectionCandidateShape && shape.ConnectionDestination != this.connectionCandidateShape) && (this.connectionCandidateShape.SupportedFeatureType & SupportedFeatureType.ToolTip) != SupportedFeatureType.ToolTip)
                    {
                        this.MoveToLayer(this.connectionCandidateShape, canvas);
                    }
                    // Puts the tooltip back to the floor reference text, which is empty for
                    // same-floor work.
                    if (this.connectionCandidateShape.IsToolTipSupportedForHandlerType(HandlerType.Connect))
                    {
                        Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(this.referenceText, false, true);
                    }
                }

                if (this.hightlightedBallast != null)
                {
                    this.hightlightedBallast.RemoveFromCanvas();
                }

                this.connectionCandidateShape = candidateShape;
                if (this.connectionCandidateShape != null)
                {
                    if ((this.connectionCandidateShape.SupportedFeatureType & SupportedFeatureType.SupportTTap) == SupportedFeatureType.SupportTTap)
                    {
                        // The hover preview on a wire is skipped while dragging or while a
                        // selection rectangle is open.
                        if (this.shapeMovementInProgress == false && this.selectionRectangle == null)
                        {
                            (this.connectionCandidateShape as ConnectionShape).HandleMouseHover(referencePoint);
                        }
                    }
                    else if ((this.connectionCandidateShape.SupportedFeatureType & SupportedFeatureType.ToolTip) != SupportedFeatureType.ToolTip)
                    {
                        // Raising the hovered device to the ToolTip layer draws it above other
                        // shapes until the pointer leaves it.
                        this.MoveToLayer(this.connectionCandidateShape, canvas, LayerType.ToolTip);
                    }

                    if (this.connectionCandidateShape.IsToolTipSupportedForHandlerType(HandlerType.Connect))
                    {
                        string toolTipString = Singleton<ShapeToolTipGenerator>.Instance.GetShapeToolTip(this.connectionCandidateShape);
                        if (!string.IsNullOrEmpty(toolTipString))
                        {
                            Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(toolTipString, true, true);
                        }
                    }

                    // For a selectable child, an overlay is built from the child's rectangle data
                    // and given the parent shape's transform so it lines up with the parent; when
                    // the parent shape is not found the transform passed is null.
                    if ((this.connectionCandidateShape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild)
                    {
                        GraphicalObjectBase graphicalDomainObjectBase = this.connectionCandidateShape.ParentGraphicalItem;
                        IDrawableShape parentBallastShape = this.connectionCandidateShape.GetParentDrawingCanvas().GetShape<IDrawableShape>(graphicalDomainObjectBase);
                        var shapeTransform = parentBallastShape != null ? parentBallastShape.ShapeTransform : null;
                        RectangleData ballastShapeData = this.connectionCandidateShape.GetShapeData() as RectangleData;
                        this.hightlightedBallast = DrawingShapeCreator.CreateBallastHighlightedShape(ballastShapeData, Color.FromRgb(23, 124, 96));
                        canvas.AddShape(this.hightlightedBallast);
                        this.hightlightedBallast.ApplyTransform(shapeTransform);
                        this.hightlightedBallast.RefreshDrawing();
                    }
                }
            }

            // The selection rectangle takes priority over rubber bands; across floors the rubber
            // bands are not moved here.
            if (this.selectionRectangle != null)
            {
                this.selectionRectangle.UpdatePosition(referencePoint);
            }
            else if (!this.IsAcrossFloor)
            {
                this.UpdatePositionForConnectionShapes(referencePoint);
            }

            // Dragging applies only while the left button is held on a movable shape that is not a
            // container and a press point was recorded by a single click.
            if (e.LeftButton == MouseButtonState.Pressed && this.lastClickedShape != null && (this.lastClickedShape.SupportedFeatureType & SupportedFeatureType.Move) == SupportedFeatureType.Move && (this.lastClickedShape.SupportedFeatureType & SupportedFeatureType.Container) != SupportedFeatureType.Container && this.mouseClickedPoint.HasValue)
            {
                // Capturing keeps move events arriving outside the canvas; the move is finished in
                // HandleLostMouseCapture.
                canvas.CaptureMouse();
                this.shapeMovementInProgress = Math.Abs(referencePoint.X - this.mouseClickedPoint.Value.X) > ShapeMovementOffset || Math.Abs(referencePoint.Y - this.mouseClickedPoint.Value.Y) > ShapeMovementOffset;
                // Moves by the difference from the previous step: with lastClickedPoint (100,100)
                // and the pointer at (103,101) the shape moves by (3,1), and (103,101) becomes the
                // next base.
                HandlerCommonFuncitons.MoveSelectedShapes(new[] { this.lastClickedShape }, referencePoint, this.lastClickedPoint.Value);
                this.lastClickedPoint = referencePoint;

                // Update last clicked shape effect
                IAnimatable animatableShape = this.lastClickedShape as IAnimatable;
                if (animatableShape != null)
                {
                    animatableShape.UpdateClickEffectOnMove();
                }
                HandlerCommonFuncitons.HandleShapeSelection(canvas, this.lastClickedShape, HandlerCommonFuncitons.CanMultipleSelect());
            }

            ////When all the active connections was deleted
            if (this.activeShapesCleared && this.activeDrawingShapes.Count == 0)
            {
                Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(string.Empty, false, true);
                this.ResetLayerForPreviousTopShape(canvas);
                ////Cursor should be set based on mouse position over the sheet
                canvas.SetCursor(this.Cursor);
                if (this.IsAcrossFloor)
                {
                    this.ResetForSameFloorConnection();
                }
            }
        }

        /// <summary>
        /// Uses the shape's centroid as the drag base; mouseClickedPoint is left unchanged, so a
        /// drag still needs an earlier press.
        /// </summary>
        public void SetLastClickedShape(IDrawableShape shape)
        {
            this.lastClickedShape = shape;
            this.lastClickedPoint = shape.GetCentroid();
        }

        public override void HandleLostMouseCapture(DrawingCanvas canvas)
        {
            // Everything below runs inside the guard, and the finally block clears it even when a
            // step throws.
            if (!this.lostCaptureInProgress)
            {
                this.lostCaptureInProgress = true;
                try
                {
                    if (this.lastClickedShape != null && this.lastClickedPoint.HasValue && this.mouseClickedPoint.HasValue)
                    {
                        // The whole move is released from the original press point to the last
                        // drag point, covering all incremental steps at once.
                        HandlerCommonFuncitons.ReleaseShapesMove(canvas, canvas.SelectedShapes, this.mouseClickedPoint.Value, this.lastClickedPoint.Value);
                    
                        this.lastClickedShape.IsSelected = false;

                        if (!this.IsAcrossFloor)
                        {
                            // Same-floor rubber bands jump back to the press point after the drag
                            // ends.
                            this.UpdatePositionForConnectionShapes(this.mouseClickedPoint.Value);
                        }

                        // If the dragged shape was disposed during the drag, any open popups are
                        // closed.
                        if (this.lastClickedShape.IsDisposed)
                        {
                            this.ExitAllCallOutPopup();
                        }
                    }

                    // The selection rectangle is released even when no shape was dragged, which is
                    // how a rectangle drag ends.
                    this.ReleaseSelectionRectangle(canvas);
                }
                finally
                {
                    this.lostCaptureInProgress = false;
                }
            }
        }

        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // Mouse up is swallowed while a popup is pending so the floor handler cannot commit a
            // second time.
            if (this.IsInUserInputMode() || this.IsInConfirmationReorderingMode())
            {
                e.Handled = true;
                return;
            }

            // The fields are passed by ref so the floor handler can update rubber bands, the
            // pressed shape, the drag base and the movement flag in place.
            this.FloorConnection.HandleMouseUp(canvas, ref this.activeDrawingShapes, ref this.lastClickedShape, ref this.lastClickedPoint, ref this.shapeMovementInProgress, SupportedFeatureType.Connection);
        }

        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            // The reordering handler sees keys first, and anything it marks handled is not
            // processed here.
            if (this.reorderingHandler != null)
            {
                this.reorderingHandler.HandleKeyDown(canvas, e);
            }

            if (!e.Handled)
            {
                if (this.IsInUserInputMode())
                {
                    // Escape is swallowed while a popup waits for input, leaving the popup open;
                    // Enter confirms it.
                    if (e.Key == Key.Escape)
                    {
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Enter)
                    {
                        this.HandleConnectionPopupClose(true, true);
                        e.Handled = true;
                    }
                }

                if (this.hightlightedBallast != null)
                {
                    this.hightlightedBallast.RemoveFromCanvas();
                }

                this.DeleteInvalidConnectionShape();

                if (!e.Handled)
                {
                    // Escape during a drag is consumed so it does not also cancel the rubber
                    // bands.
                    if (this.shapeMovementInProgress && e.Key == Key.Escape)
                    {
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Escape || e.Key == Key.Delete)
                    {
                        Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(string.Empty, false, true);
                        this.ResetLayerForPreviousTopShape(canvas);

                        // The source canvas is read from the first rubber band before Clear
                        // empties the list, so its coverage circles are removed.
                        if (this.activeDrawingShapes.Count > 0)
                        {
                            e.Handled = true;
                            this.activeDrawingShapes.ForEach(connectionShape => connectionShape.DeleteShape());
                            this.RemoveRFDeviceCoverageRange(this.activeDrawingShapes.FirstOrDefault().ConnectionSource.GetParentDrawingCanvas());
                            this.activeDrawingShapes.Clear();
                            ////Cursor should be set based on mouse position over the sheet
                            canvas.SetCursor(this.Cursor);
                        }

                        this.ExitReconnectMode(canvas);

                        if (this.IsAcrossFloor)
                        {
                            // Across-floor state is dropped only when rubber bands were actually
                            // cancelled, which is when Handled was set above.
                            if ((e.Key == Key.Escape || e.Key == Key.Delete) && e.Handled)
                            {
                                this.ResetForSameFloorConnection();
                            }
                        }

                        // Delete still raises the normal delete-selected command after cancelling
                        // rubber bands.
                        if (e.Key == Key.Delete)
                        {
                            e.Handled = true;
                            canvas.RaiseDeleteSelectedCommand();
                        }
                    }
                }
            }

            if (!e.Handled)
            {
                // Escape is not passed to the base handler while a reordering handler exists.
                if (!(e.Key == Key.Escape && this.reorderingHandler != null))
                {
                    base.HandleKeyDown(canvas, e);
                }
            }
        }

        /// <summary>
        /// Leaves reconnect mode by restoring the original wire: tap shapes that had reference-text
        /// dependents get a newly created reference text, all other shapes get their detached
        /// dependents back, and the wire is added to the canvas again. When the wire is being
        /// disposed, or already is, it is not restored; the ConnectionData reconnect state is
        /// cleared in every case.
        /// </summary>
        private void ExitReconnectMode(DrawingCanvas canvas, bool isConnectionShapeDisposing = false)
        {
            if (this.connectionHandlerMode == ConnectionHandlerMode.ReConnect)
            {
                this.connectionHandlerMode = ConnectionHandlerMode.Connect;
                if (Singleton<ConnectionData>.Instance.ConnectionShapeToReconnect != null && !Singleton<ConnectionData>.Instance.ConnectionShapeToReconnect.IsDisposed && !isConnectionShapeDisposing)
                {
                    // Across floors the original wire belongs to the canvas where the connection
                    // started, not the current one.
                    DrawingCanvas currentCanvas = this.IsAcrossFloor ? this.connStartCanvas : canvas;
                    foreach (var shape in Singleton<ConnectionData>.Instance.ShapeToDependentShapeMapForReconnectMode.Keys)
                    {
                        if (shape is TTapShape && Singleton<ConnectionData>.Instance.ShapeToDependentShapeMapForReconnectMode[shape].Any(item => item.LayerType == LayerType.ReferenceText))
                        {
                            TTapShape ttap = shape as TTapShape;
                            if (ttap.ConnectedShape != null)
                            {
                                IDrawableShape destTextShape = ttap.ConnectedShape;
                                ttap.ConnectedShape = null;
                                destTextShape.DeleteShape();
                            }

                            currentCanvas.CreateAndAddReferenceText(ttap.ParentGraphicalItem as GraphicalDomainObjectBase, ttap);
                        }
                        else
                        {
                            Singleton<ConnectionData>.Instance.ShapeToDependentShapeMapForReconnectMode[shape].ForEach(dependentShape => shape.DependentShapes.Add(dependentShape));
                        }
                    }

                    currentCanvas.AddShape(Singleton<ConnectionData>.Instance.ConnectionShapeToReconnect);
                }

                Singleton<ConnectionData>.Instance.ConnectionShapeToReconnect = null;
                Singleton<ConnectionData>.Instance.ShapeToDependentShapeMapForReconnectMode.Clear();
                Singleton<ConnectionData>.Instance.CleanUp();
            }
        }

        /// <summary>
        /// Entering the mode clears stale click state, applies connection-mode layer order and
        /// opacity, switches RF coverage and power direction on, and keeps ZoneBoundary in step
        /// with the Device layer through a PropertyChanged subscription; removing before adding
        /// avoids a double subscription on repeated Enter.
        /// </summary>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            if (canvas != null)
            {
                this.CreateToolTip(canvas);
                this.ResetLastSelectedObjects();
                this.SetOpacityAndLayerOrderForCanvas(canvas);
                canvas.SetCursor(this.Cursor);
                canvas.ClearSelection();

                Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.RFDeviceCoverageRange).LayerState = LayerState.On;

                LayerInfo powerDirectionLayer = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.PowerDirection);
                this.powerDirectionLayerOldState = powerDirectionLayer.LayerState;
                powerDirectionLayer.LayerState = LayerState.On;

                LayerInfo deviceLayer = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.Device);
                Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.ZoneBoundary).LayerState = deviceLayer.LayerState;
                deviceLayer.PropertyChanged -= LayerInfo_PropertyChanged;
                deviceLayer.PropertyChanged += LayerInfo_PropertyChanged;
            }
        }

        /// <summary>
        /// Reacts to every property change of the Device layer and copies its current state to
        /// ZoneBoundary.
        /// </summary>
        private void LayerInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            LayerInfo deviceLayer = sender as LayerInfo;
            if(deviceLayer.Type == LayerType.Device)
            {
                Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.ZoneBoundary).LayerState = deviceLayer.LayerState;
            }
        }
        public override void Exit(DrawingCanvas canvas)
        {
            // Order matters: the child handler and popups are closed before drag and selection
            // state is reset, and rubber bands are deleted before ExitReconnectMode puts the
            // original wire back.
            base.Exit(canvas);
            if (this.reorderingHandler != null)
            {
                this.reorderingHandler.Exit(canvas);
            }

            if (this.IsInUserInputMode() || this.IsInConfirmationReorderingMode())
            {
                this.HandleConnectionPopupClose(false, false);
            }

            this.RestShapeToOriginalSize(this.lastClickedShape);

            if(this.lastClickedShape != null)
            {
                this.lastClickedShape.IsSelected = false;
            }

            // If the mouse is still captured, the drag or rectangle is finished as if capture had
            // been lost.
            if (canvas.IsMouseCaptured)
            {
                this.HandleLostMouseCapture(canvas);
            }

            this.ResetLastSelectedObjects();

            if (canvas != null)
            {
                this.ResetOpacityAndLayerOrderForCanvas(canvas);
                this.ResetLayerForPreviousTopShape(canvas);
                if (this.selectionRectangle != null)
                {
                    canvas.DeleteShape(this.selectionRectangle);
                    this.selectionRectangle = null;
                }
            }

            this.activeDrawingShapes.ForEach(connectionShape => connectionShape.DeleteShape());

            this.ExitReconnectMode(canvas);

            if (this.IsAcrossFloor)
            {
                this.ResetForSameFloorConnection();
            }

            // The rubber bands were deleted above but are still in the list here, so the source
            // canvas can be read for coverage removal before Clear.
            if (this.activeDrawingShapes.Count > 0)
            {
                this.RemoveRFDeviceCoverageRange(this.activeDrawingShapes.FirstOrDefault().ConnectionSource.GetParentDrawingCanvas());
            }

            this.activeDrawingShapes.Clear();
            Singleton<ConnectionData>.Instance.SelectedConnection = null;

            // RF coverage and ZoneBoundary are switched off regardless of their state before
            // Enter; only PowerDirection gets its saved state back.
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.RFDeviceCoverageRange).LayerState = LayerState.Off;
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.PowerDirection).LayerState = this.powerDirectionLayerOldState;
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.ZoneBoundary).LayerState = LayerState.Off;
            Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.Device).PropertyChanged -= LayerInfo_PropertyChanged;
        }

        /// <summary>
        /// On a floor switch the old canvas is restored and the new one configured. Across floors,
        /// returning to the start canvas hands the rubber band back to that floor and ends
        /// across-floor mode, re-creating reconnect mode when it was active; on another floor only
        /// the tooltip text is shown. On the same floor, leaving with rubber bands from a floor
        /// whose sheet still exists switches into across-floor mode, and having no new canvas drops
        /// the rubber bands.
        /// </summary>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            if (oldCanvas != newCanvas)
            {
                this.UpdateConnectionCandidateShape(oldCanvas);
                this.ResetOpacityAndLayerOrderForCanvas(oldCanvas);
                this.SetOpacityAndLayerOrderForCanvas(newCanvas);

                if (this.reorderingHandler != null)
                {
                    this.reorderingHandler.OnFloorChanged(oldCanvas, newCanvas);
                }
                else if (this.IsInUserInputMode() || this.IsInConfirmationReorderingMode())
                {
                    this.HandleConnectionPopupClose(false, false);
                }

                this.connectionCandidateShape = null;
                if (newCanvas != null)
                {
                    if (this.IsAcrossFloor)
                    {
                        if (this.ConnStartCanvas == newCanvas)
                        {
                            this.FloorConnection.FloorChanged(newCanvas);

                            if (this.connectionHandlerMode == ConnectionHandlerMode.ReConnect)
                            {
                                InitializeReconnectModeOn(Singleton<ConnectionData>.Instance.ConnectionShapeToReconnect, newCanvas);
                            }

                            this.ResetForSameFloorConnection();
                        }
                        else
                        {
                            //// Update tool tip to display connection direction
                            Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(this.referenceText, false, true);
                        }
                    }
                    else
                    {
                        // Only counts when a graphical sheet is found for the old canvas's sheet
                        // id.
                        bool connectionInProgressOnLeftFloor = oldCanvas != null && GraphicalSheet.Fetch((uint)FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(oldCanvas)) != null;
                        if (connectionInProgressOnLeftFloor && this.activeDrawingShapes.Count > 0)
                        {
                            // The start canvas is set before the flag, so FloorConnection still
                            // resolves to the same-floor handler for this FloorChanged call.
                            this.ConnStartCanvas = oldCanvas;
                            this.FloorConnection.FloorChanged(oldCanvas);
                            this.IsAcrossFloor = true;
                            Singleton<ShapeToolTipGenerator>.Instance.DeleteTooltipText();
                        }
                    }
                }
                else if (!this.IsAcrossFloor)
                {
                    this.activeDrawingShapes.ForEach(connectionShape => connectionShape.DeleteShape());
                    this.activeDrawingShapes.Clear();
                }
            }
        }

        public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            base.HandleMouseEnter(canvas, e);
            if (canvas != null)
            {
                canvas.SetCursor(this.Cursor);
                Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(this.referenceText, false, true);
                if (!this.IsAcrossFloor)
                {
                    foreach (ConnectionShape connectionShape in this.activeDrawingShapes)
                    {
                        if (!(connectionShape.ConnectionSource is TTapShape))
                        {
                            this.MoveToLayer(connectionShape.ConnectionSource, canvas, LayerType.ToolTip);
                        }
                    }
                }
            }
            // If the button was released outside the canvas, the last pressed shape is put back to
            // its original size.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                this.RestShapeToOriginalSize(this.lastClickedShape);
            }
        }

        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            base.HandleMouseLeave(canvas, e);

            if(this.hightlightedBallast != null)
            {
                this.hightlightedBallast.RemoveFromCanvas();
            }

            this.DeleteInvalidConnectionShape();
            this.ResetLayerForPreviousTopShape(canvas);
        }

        /// <summary>
        /// Only removes the rubber bands from the canvas; the list keeps them so they can be added
        /// to another canvas.
        /// </summary>
        public void DeleteActiveDrawingShapesFromCanvas(DrawingCanvas oldCanvas)
        {
            foreach (ConnectionShape shape in this.activeDrawingShapes.ToList())
            {
                oldCanvas.DeleteShape(shape);
            }
        }

        public void AddActiveDrawingShapesToCanvas(DrawingCanvas canvas)
        {
            foreach (ConnectionShape shape in this.activeDrawingShapes.ToList())
            {
                canvas.AddShapeToLast(shape);
            }
        }

        public void ResetForSameFloorConnection()
        {
            this.IsAcrossFloor = false;
            this.ConnStartCanvas = null;
        }

        public void ResetChildReorderingHanlder()
        {
            this.reorderingHandler = null;
        }

        /// <summary>
        /// Connection mode uses its own layer priority and per-handler opacity;
        /// ResetOpacityAndLayerOrderForCanvas returns to the normal priority and opacity.
        /// </summary>
        private void SetOpacityAndLayerOrderForCanvas(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                canvas.ResetLayerOrderBy(LayerTypeExtensions.GetPriorityInConnectionMode);
                Singleton<LayerOpacityManager>.Instance.ApplyLayerOpactiyFor(this.Type, canvas);
            }
        }

        private void ResetOpacityAndLayerOrderForCanvas(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                canvas.ResetLayerOrderBy(LayerTypeExtensions.GetPriority);
                canvas.ResetLayersOpacity();
            }
        }

        /// <summary>
        /// Stores the canvas in ConnectionData because popup handling later reads it from there.
        /// Clicking while a popup is pending closes it as a continue without committing. Empty
        /// space or a container starts a selection rectangle unless in reconnect mode, but only
        /// with at most one rubber band or when multi-select is allowed. Other shapes are either
        /// selected normally or prepared for dragging with a click effect.
        /// </summary>
        private void HandleMouseSingleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            Singleton<ConnectionData>.Instance.Canvas = canvas;

            if (this.reorderingHandler != null)
            {
                this.reorderingHandler.HandleMouseClick(canvas, e);
            }

            if (!e.Handled)
            {
                if (this.IsInUserInputMode() || this.IsInConfirmationReorderingMode())
                {
                    this.HandleConnectionPopupClose(true, false);
                }

                this.DeleteInvalidConnectionShape();

                Point referencePoint = e.GetPosition(canvas);
                this.lastClickedShape = GetFirstChildPerimeterOrAnyShapeOnPoint(canvas, referencePoint, SupportedFeatureType.Selection | SupportedFeatureType.Connection);
                if (this.lastClickedShape != null)
                {
                    // Clicks on a part of a shape are resolved to the owning shape, so selection
                    // and dragging act on the whole device.
                    this.lastClickedShape = this.lastClickedShape.GetOwnerShape();
                }

                this.lastClickedPoint = referencePoint;
                this.mouseClickedPoint = referencePoint;

                if (this.lastClickedShape == null || (this.lastClickedShape.SupportedFeatureType & SupportedFeatureType.Container) == SupportedFeatureType.Container)
                {
                    if(this.connectionHandlerMode != ConnectionHandlerMode.ReConnect)
                    {
                        bool multipleSelect = !this.IsAcrossFloor && HandlerCommonFuncitons.CanMultipleSelect();
                        if (!multipleSelect)
                        {
                            canvas.ClearSelection();
                        }

                        if(this.activeDrawingShapes.Count <= 1 || multipleSelect)
                        {
                            this.CreateSelectionRectangle(referencePoint, canvas);
                        }
                    }
                }
                else
                {
                    // Shapes that cannot take connections, taps or devices, and wires themselves,
                    // are selected normally; connectable shapes start a revertable drag instead.
                    if ((lastClickedShape.SupportedFeatureType & SupportedFeatureType.Connection) != SupportedFeatureType.Connection &&
                        (lastClickedShape.SupportedFeatureType & SupportedFeatureType.SupportTTap) != SupportedFeatureType.SupportTTap &&
                        (lastClickedShape.SupportedFeatureType & SupportedFeatureType.DeviceContainer) != SupportedFeatureType.DeviceContainer ||
                        lastClickedShape is ConnectionShape)
                    {
                        bool multipleSelect = !this.IsAcrossFloor && HandlerCommonFuncitons.CanMultipleSelect();
                        HandlerCommonFuncitons.HandleShapeSelection(canvas, this.lastClickedShape, multipleSelect);
                    }
                    else
                    {
                        canvas.ClearSelection();
                        canvas.StartRevertableOperationOnSelectedShape(new[] { this.lastClickedShape });

                        // Apply last clicked shape effect
                        IAnimatable animatableShape = this.lastClickedShape as IAnimatable;
                        if (animatableShape != null)
                        {
                            animatableShape.ApplyClickEffect();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the shape under the point, but when every parented shape there is a Ballast or
        /// EnergyProcessor item, the first Ballast wins; for an energy processor overlapping a
        /// ballast, the ballast is returned. When no parented shape is found, All is true on the
        /// empty set, no ballast is found and the first lookup stands.
        /// </summary>
        private static IDrawableShape GetFirstChildPerimeterOrAnyShapeOnPoint(DrawingCanvas canvas, Point referencePoint, SupportedFeatureType supportedFeatureShapeToSearch)
        {
            IDrawableShape shape = DrawingUtilityFactory.GetDrawingUtility.GetFirstChildOrAnyShapeOnPoint(canvas, referencePoint, supportedFeatureShapeToSearch) as IDrawableShape;
            var shapesOnPoint = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesOnPoint(canvas, referencePoint, supportedFeatureShapeToSearch).OfType<IDrawableShape>().Where(shape => shape.ParentGraphicalItem != null);
            if (shapesOnPoint.All(shape => shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Ballast || shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.EnergyProcessor))
            {
                IDrawableShape perimeterShape = shapesOnPoint.FirstOrDefault(shape => shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Ballast);
                if (perimeterShape != null)
                {
                    shape = perimeterShape;
                }
            }

            return shape;
        }

        /// <summary>
        /// A double-click cancels all rubber bands and reconnect mode, unless the child reordering
        /// handler handled it or a popup is waiting for input.
        /// </summary>
        private void HandleMouseDoubleClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (this.reorderingHandler != null)
            {
                this.reorderingHandler.HandleMouseDoubleClick(canvas, e);
            }

            if (!this.IsInUserInputMode() && !e.Handled)
            {
                if (this.hightlightedBallast != null)
                {
                    this.hightlightedBallast.RemoveFromCanvas();
                }

                this.DeleteInvalidConnectionShape();

                if (!e.Handled)
                {
                    Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(string.Empty, false, true);
                    this.ResetLayerForPreviousTopShape(canvas);

                    if (this.activeDrawingShapes.Count > 0)
                    {
                        e.Handled = true;
                        this.activeDrawingShapes.ForEach(connectionShape => connectionShape.DeleteShape());
                        this.RemoveRFDeviceCoverageRange(this.activeDrawingShapes.FirstOrDefault().ConnectionSource.GetParentDrawingCanvas());
                        this.activeDrawingShapes.Clear();
                        canvas.SetCursor(this.Cursor);
                    }

                    this.ExitReconnectMode(canvas);

                    if (this.IsAcrossFloor && e.Handled)
                    {
                        this.ResetForSameFloorConnection();
                    }
                }
            }
        }

        /// <summary>
        /// Starts reconnecting an existing wire: any drawing in progress is discarded, a rubber
        /// band is started from one end chosen by GetRubberBandSource, the wire's dependents are
        /// detached and its taps copied onto the rubber band. The original wire leaves the canvas
        /// but stays in ConnectionData, so ExitReconnectMode can restore it on cancel.
        /// </summary>
        public override void InitializeReconnectModeOn(ConnectionShape connectionShape, DrawingCanvas canvas)
        {
            if (this.activeDrawingShape != null)
            {
                this.activeDrawingShape.DeleteShape();
            }

            this.activeDrawingShapes.ForEach(shape => shape.DeleteShape());
            if (this.activeDrawingShapes.Count > 0)
            {
                this.RemoveRFDeviceCoverageRange(this.activeDrawingShapes.FirstOrDefault().ConnectionSource.GetParentDrawingCanvas());
            }

            this.activeDrawingShapes.Clear();

            // A reconnect already in progress is restored before the new one starts.
            this.ExitReconnectMode(canvas);

            Singleton<ShapeToolTipGenerator>.Instance.UpdateTooltip(string.Empty, false, true);
            this.ResetForSameFloorConnection();
            this.connectionHandlerMode = ConnectionHandlerMode.ReConnect;

            IDrawableShape rubberBandSource = GetRubberBandSource(connectionShape);

            Point referencePoint = rubberBandSource.GetCentroid();
            this.StartDrawing(canvas, referencePoint);

            ConnectionShape connection = this.activeDrawingShapes.Last();
            connection.ConnectionSource = rubberBandSource;
            connection.ConnectionDestination = new PointShape(referencePoint);

            connectionShape.ClearMouseHoverShapes();
            // If the original wire is disposed while it is off the canvas,
            // connectionShape_PropertyChanged cancels the reconnect.
            connectionShape.PropertyChanged += connectionShape_PropertyChanged;

            ConnectionShape tTapConnection = null;
            LayerInfo layerInfo = canvas.GetLayerInfo(connection);
            Singleton<ConnectionData>.Instance.SetDependentShapesMappingForReconnectMode(connectionShape);

            // Dependents are both unlinked and removed from the canvas; the mapping filled just
            // above is what ExitReconnectMode uses to link them again.
            foreach (IDrawableShape shape in Singleton<ConnectionData>.Instance.ShapeToDependentShapeMapForReconnectMode.Keys)
            {
                Singleton<ConnectionData>.Instance.ShapeToDependentShapeMapForReconnectMode[shape].ForEach(dependentShape =>
                {
                    shape.DependentShapes.Remove(dependentShape);
                    canvas.DeleteShape(dependentShape);
                });
            }

            // Each original tap becomes a new child tap on the rubber band, always inserted at
            // sort order 0 and pointed at the original tap's destination, so enumeration order
            // decides the resulting order.
            foreach (TTapShape tTapShape in GetTTapShapesForReconnectMode(connectionShape))
            {
                tTapConnection = DrawingShapeCreator.GetConnectionShape(null, tTapShape);
                TTapShape childTapShape = connection.AddNewChildTTapShape(tTapConnection, 0);
                tTapConnection.ConnectionSource = childTapShape;
                tTapConnection.ConnectionDestination = ((ConnectionShape)tTapShape.ConnectedShape).ConnectionDestination;
                tTapConnection.ConnectionEndPointUpdated(EndPointType.Destination);
                canvas.AddShape(tTapConnection, layerInfo);
                childTapShape.DependentShapes.Add(tTapConnection);

                // A reference-text destination is rebound to the new child tap and added to its
                // dependents, so it moves and is deleted with it.
                if (tTapConnection.ConnectionDestination.LayerType == LayerType.ReferenceText)
                {
                    ((CompositeShape)tTapConnection.ConnectionDestination).DependeeShape = childTapShape;
                    tTapConnection.ConnectionDestination.RefreshDrawing();
                    childTapShape.DependentShapes.Add(tTapConnection.ConnectionDestination);
                }
                childTapShape.UpdateStyle();
            }

            connection.UpdatePosition(referencePoint);

            this.RemoveRFDeviceCoverageRange(canvas);

            canvas.DeleteShape(connectionShape);
            Singleton<ConnectionData>.Instance.ConnectionShapeToReconnect = connectionShape;

            LayerInfo textLayerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.Text);
            // The Text layer is switched on when the reconnected wire has cross-floor text
            // parts, so they stay visible while reconnecting.
            if (textLayerInfo.LayerState == LayerState.Off && this.IsReconnectShapeHavingCrossFloorConnecitons())
            {
                textLayerInfo.LayerState = LayerState.On;
            }
        }

        /// <summary>
        /// Taps are taken in reverse when the wire ends at a note and does not start at a
        /// processor; otherwise they keep their stored order.
        /// </summary>
        private static IEnumerable<TTapShape> GetTTapShapesForReconnectMode(ConnectionShape connectionShape)
        {
            if (!IsDirectlyConnectedToProcessor(connectionShape) && connectionShape.ConnectionDestination.ParentGraphicalItem is GraphicalNote)
            {
                return connectionShape.ChildTTapShapes.AsEnumerable().Reverse();
            }
            else
            {
                return connectionShape.ChildTTapShapes;
            }
        }

        /// <summary>
        /// Decides which end stays fixed while the other end is moved: a wire ending at a note
        /// keeps its source only when it is neither directly wired to a device nor started at a
        /// processor; in every other case the rubber band starts from the destination.
        /// </summary>
        private IDrawableShape GetRubberBandSource(ConnectionShape connectionShape)
        {
            if (connectionShape.ConnectionDestination.ParentGraphicalItem is GraphicalNote)
            {
                if (IsDirectlyConnectedToWiredDevice(connectionShape) || IsDirectlyConnectedToProcessor(connectionShape))
                {
                    return connectionShape.ConnectionDestination;
                }
                else
                {
                    return connectionShape.ConnectionSource;
                }
            }
            else
            {
                return connectionShape.ConnectionDestination;
            }
        }

        private static bool IsDirectlyConnectedToWiredDevice(ConnectionShape connectionShape)
        {
            // True when any connection carries a wired input type and the source item has no
            // connection type that supports reconnection.
            return connectionShape.Connections.Any(con => con.ConnectionTypes.Any(conType => conType.IsWiredInputConnection()) && (connectionShape.ConnectionSource.ParentGraphicalItem as IGraphicalDomainObject).ConnectionInfo.ConnectableConnectionTypes.GetReconnectionSupportedConnectionType() == null);
        }

        /// <summary>
        /// True only for a source enclosure whose domain object is a processor and whose enclosure
        /// type is not IsEnergyTriPakHub; any other source gives false.
        /// </summary>
        private static bool IsDirectlyConnectedToProcessor(ConnectionShape connectionShape)
        {
            bool isDirectlyConnectedToProcessor = false;
            GraphicalEnclosure processorGraphicalEnclosure = connectionShape.ConnectionSource.ParentGraphicalItem as GraphicalEnclosure;
            if (processorGraphicalEnclosure != null)
            {
                Enclosure processor = processorGraphicalEnclosure.AssociatedDomainObject;
                isDirectlyConnectedToProcessor = processor.IsProcessor && !processor.ModelInfo.EnclosureInfo.EnclosureType.IsEnergyTriPakHub();
            }

            return isDirectlyConnectedToProcessor;
        }

        /// <summary>
        /// Disposal of the wire under reconnection drops the rubber bands and leaves reconnect mode
        /// without restoring it; the handler then unsubscribes so it fires once per wire.
        /// </summary>
        private void connectionShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDisposed")
            {
                if (this.activeDrawingShapes.Any())
                {
                    DrawingCanvas canvas = this.activeDrawingShapes.First().GetParentDrawingCanvas();
                    this.activeDrawingShapes.ForEach(shape => shape.DeleteShape());
                    this.activeDrawingShapes.Clear();
                    this.ExitReconnectMode(canvas, true);
                }

                (sender as ConnectionShape).PropertyChanged -= this.connectionShape_PropertyChanged;
            }
        }

        /// <summary>
        /// Starts one rubber band from a shape. A tap source commits its parent wire and gets a new
        /// child tap at the same sort order; any other source is used directly, and composite
        /// shapes show their RF coverage. The connection layer is switched on if it was
        /// off, so the new wire is visible.
        /// </summary>
        public void InitializeRubberBandOn(IDrawableShape drawableShape, DrawingCanvas canvas, Point referencePoint)
        {
            this.StartDrawing(canvas, referencePoint);
            ////Cursor should be set based on mouse position over the sheet
            canvas.SetCursor(this.Cursor);

            ConnectionShape connection = this.activeDrawingShapes.Last();

            TTapShape sourceTTapShape = drawableShape as TTapShape;
            if (sourceTTapShape != null)
            {
                sourceTTapShape.ParentConnectionShape.HandleConnectionCommit();
                connection.ConnectionSource = sourceTTapShape.ParentConnectionShape.AddNewChildTTapShape(connection, sourceTTapShape.SortOrder);
            }
            else
            {
                connection.ConnectionSource = drawableShape;
                if (drawableShape is CompositeShape)
                {
                    (drawableShape as CompositeShape).AddCoverageRangeForRFDevice();
                }
            }

            connection.ConnectionDestination = new PointShape(referencePoint);
            connection.UpdatePosition(referencePoint);

            if (connection.ConnectionDrawingStrategy != null)
            {
                LayerType layerType = connection.ConnectionDrawingStrategy.GetLayerType();
                LayerInfo layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.FloorPlan, layerType);
                if (layerInfo.LayerState == LayerState.Off)
                {
                    layerInfo.LayerState = LayerState.On;
                }
            }
        }

        /// <summary>
        /// Removes every RF coverage circle from all composite shapes on the canvas, including
        /// nested children; a null canvas does nothing.
        /// </summary>
        private void RemoveRFDeviceCoverageRange(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                var drawingShapes = canvas.DrawingLayerController.GetVisualCollection(LayerItemState.All).OfType<CompositeShape>();
                foreach (CompositeShape shape in drawingShapes)
                {
                    var coverageCircles = this.GetCompositeShapes(shape).SelectMany(item => item.ChildShapes.OfType<CoverageCircle>().Where(c => c.LayerType == LayerType.RFDeviceCoverageCircle));
                    foreach (var coverage in coverageCircles)
                    {
                        coverage.RemoveFromCanvas();
                    }
                }
            }
        }

        /// <summary>
        /// Flattens a composite tree depth-first with the parent first: a shape with child A that
        /// holds B gives shape, A, B.
        /// </summary>
        private IEnumerable<CompositeShape> GetCompositeShapes(CompositeShape shape)
        {
            List<CompositeShape> shapes = new List<CompositeShape>();
            shapes.Add(shape);

            if (shape.ChildShapes.Any())
            {
                shape.ChildShapes.OfType<CompositeShape>().ForEach(s =>
                    {
                        shapes.AddRange(this.GetCompositeShapes(s));
                    });
            }

            return shapes;
        }

        public bool HandlerRubberBandCommitOn(IDrawableShape drawableShape, DrawingCanvas canvas, Point referencePoint)
        {
            // The rubber bands are moved to a local list and the field emptied, so
            // ProcessConnectionCommit can refill it with the shapes that should keep following the
            // pointer.
            List<ConnectionShape> connectionShapesToProcess = new List<ConnectionShape>();
            connectionShapesToProcess.AddRange(this.activeDrawingShapes);
            this.activeDrawingShapes.Clear();

            TTapShape destinationTTapShape = drawableShape as TTapShape;
            // Onto a tap, each rubber band gets its own new child tap with consecutive sort
            // orders: a tap with sort order 3 and two rubber bands yields 3 and 4.
            int sortOrder = destinationTTapShape != null ? destinationTTapShape.SortOrder : 0;
            foreach (ConnectionShape connection in connectionShapesToProcess)
            {
                if (destinationTTapShape != null)
                {
                    destinationTTapShape.ParentConnectionShape.HandleConnectionCommit();          
                    connection.ConnectionDestination = destinationTTapShape.ParentConnectionShape.AddNewChildTTapShape(
                        connection, sortOrder);
                    ++sortOrder;
                }
                else
                {
                    connection.ConnectionDestination = drawableShape;
                }
            }

            return this.ProcessConnectionCommit(canvas, connectionShapesToProcess, false);
        }

        /// <summary>
        /// Publishes the shapes through ConnectionData, raises the add-connection command and reads
        /// the resulting states. Pending popups pause the flow; nothing committed returns failures
        /// to the rubber band or, for bulk, one new rubber band; a partial or full success deletes
        /// failures, may continue from a chosen shape, and returns true. The end-point type is
        /// DifferentDestination for several shapes, DifferentSource for one and Destination for any
        /// bulk commit.
        /// </summary>
        internal bool ProcessConnectionCommit(DrawingCanvas canvas, List<ConnectionShape> connectionShapesToProcess, bool isForBulkConnection)
        {
            bool sourceSelectionPointShouldChange = false;
            Singleton<ConnectionData>.Instance.Canvas = canvas;
            Singleton<ConnectionData>.Instance.ConnectionShapesToProcess.Clear();
            Singleton<ConnectionData>.Instance.ConnectionShapesToProcess.AddRange(connectionShapesToProcess);
            EndPointType createdEndPointType = connectionShapesToProcess.Count > 1 ? EndPointType.DifferentDestination : EndPointType.DifferentSource;
            if (isForBulkConnection)
            {
                createdEndPointType = EndPointType.Destination;
            }
            AddNewConnectionShapeCommandParameter newConnectionShapeCommandParameter = new AddNewConnectionShapeCommandParameter(this.Type, canvas, createdEndPointType, this.IsAcrossFloor, this.connectionHandlerMode, this.BeforConnectionPopupOpens);
            canvas.RaiseConnectionShapeAddedCommand(newConnectionShapeCommandParameter);

            if (this.IsInUserInputMode() || this.IsInConfirmationReorderingMode())
            {
                // The bulk flag is stored so that popup close can replay the same kind of commit.
                this.isInPauseModeForBulkSelection = isForBulkConnection;
                if (this.reorderingHandler == null)
                {
                    Singleton<ConnectionData>.Instance.SelectedConnection = null;
                }

                Singleton<ConnectionData>.Instance.ShapeForWhichRubberbandIsToBeContinued = null;
            }
            else if (Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.Commited) == 0)
            {
                ////Delete the connection
                List<ConnectionShape> failedConnectionShapes = Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.Failed);
                // Nothing was committed: a bulk attempt gets one fresh rubber band from the failed
                // source, otherwise every failed shape becomes a rubber band again.
                if (isForBulkConnection)
                {
                    this.AddRubberBandOnAllBulkFailed(canvas, failedConnectionShapes);
                    DeleteNonCommitedShapes(failedConnectionShapes);
                }
                else
                {
                    this.activeDrawingShapes.AddRange(failedConnectionShapes);
                    this.activeDrawingShapes.ForEach(item =>
                    {
                        // The destination is swapped back to the pointer position, and a tap
                        // created at the destination for this attempt is deleted.
                        IDrawableShape source = item.ConnectionDestination;
                        item.ConnectionDestination = new PointShape(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));
                        item.ConnectionEndPointUpdated(EndPointType.Destination);
                        TTapShape ttap = source as TTapShape;
                        if (ttap != null)
                        {
                            ttap.DeleteShape();
                        }
                    });
                }

                Singleton<ConnectionData>.Instance.CleanUp();
            }
            else
            {
                List<ConnectionShape> failedConnectionShapes = Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.Failed);
                this.activeDrawingShapes.AddRange(failedConnectionShapes);
                // The failed shapes are added only so ResetLayerForPreviousTopShape lowers their
                // sources, then the list is emptied and the shapes deleted.
                this.ResetLayerForPreviousTopShape(canvas);
                this.activeDrawingShapes.Clear();
                DeleteNonCommitedShapes(failedConnectionShapes);
                // When ConnectionData names a shape to continue from, a new rubber band starts at
                // the centroid of that shape's composite on this canvas.
                if (Singleton<ConnectionData>.Instance.ShapeForWhichRubberbandIsToBeContinued != null)
                {
                    IDrawableShape compositeShape = canvas.GetCompositeShape(Singleton<ConnectionData>.Instance.ShapeForWhichRubberbandIsToBeContinued.GetAssignedGraphicalObject());
                    if (compositeShape != null)
                    {
                        this.RemoveRFDeviceCoverageRange(connectionShapesToProcess.FirstOrDefault().ConnectionSource.GetParentDrawingCanvas());
                        IDrawableShape tempShapeOnWhichConnectionIsInitiated = this.connectionCandidateShape;
                        this.connectionCandidateShape = compositeShape;
                        this.InitializeRubberBandOn(compositeShape, canvas, compositeShape.GetCentroid());
                        this.connectionCandidateShape = tempShapeOnWhichConnectionIsInitiated;
                    }
                }

                // In reconnect mode the committed shapes are removed from ConnectionData and
                // deleted before reconnect state is cleared.
                if (this.connectionHandlerMode == ConnectionHandlerMode.ReConnect)
                {
                    Singleton<ConnectionData>.Instance.GetAndClearConnectionShapes(ConnectionDataState.Commited).ForEach(shape => shape.DeleteShape());
                    this.ExitReconnectMode(canvas);
                }

                Singleton<ConnectionData>.Instance.CleanUp();
                sourceSelectionPointShouldChange = true;
            }

            // Only after a successful commit: coverage circles are removed from both ends'
            // canvases.
            if (sourceSelectionPointShouldChange)
            {
                this.RemoveRFDeviceCoverageRange(connectionShapesToProcess.FirstOrDefault().ConnectionSource.GetParentDrawingCanvas());
                if (this.IsAcrossFloor)
                {
                    this.RemoveRFDeviceCoverageRange(connectionShapesToProcess.FirstOrDefault().ConnectionDestination.GetParentDrawingCanvas());
                }

                foreach (ConnectionShape connection in connectionShapesToProcess.ToList())
                {
                    // A composite destination shows its coverage again only when a rubber band
                    // continues.
                    if (connection.ConnectionDestination is CompositeShape && this.IsInRubberbandMode)
                    {
                        (connection.ConnectionDestination as CompositeShape).AddCoverageRangeForRFDevice();
                    }

                    // Connection shapes whose end is a TextShape are deleted once committed, when
                    // a canvas is found for that end.
                    if (connection.ConnectionDestination is TextShape)
                    {
                        this.RemoveConnectionShapoe(connection, connection.ConnectionDestination.GetParentDrawingCanvas());
                    }

                    if (connection.ConnectionSource is TextShape)
                    {
                        this.RemoveConnectionShapoe(connection, connection.ConnectionSource.GetParentDrawingCanvas());
                    }
                }

                Singleton<ShapeToolTipGenerator>.Instance.DeleteTooltipWithFadingEffect(200, 5);
            }

            return sourceSelectionPointShouldChange;
        }

        /// <summary>
        /// Deletes the connection only when a canvas was found for the end being checked.
        /// </summary>
        private void RemoveConnectionShapoe(ConnectionShape connection, DrawingCanvas drawingCanvas)
        {
            if (drawingCanvas != null)
            {
                connection.DeleteShape();
            }
        }

        /// <summary>
        /// The popup-close event from ConnectionData is treated as confirming, but only while a
        /// popup is actually pending.
        /// </summary>
        private void OnCloseConnectionPopup()
        {
            if (this.IsInUserInputMode() || this.IsInConfirmationReorderingMode())
            {
                this.HandleConnectionPopupClose(true, true);
            }
        }

        /// <summary>
        /// Ends a popup in one of three ways: confirm (raisePendingConnectionCommand) recommits or
        /// enters reordering editing, continueRubberBand keeps drawing from the shapes that did not
        /// commit, and neither flag cancels and deletes every pending shape. The canvas comes from
        /// ConnectionData, so it must have been set by the click or commit that opened the popup.
        /// </summary>
        private void HandleConnectionPopupClose(bool continueRubberBand, bool raisePendingConnectionCommand)
        {
            DrawingCanvas canvas = Singleton<ConnectionData>.Instance.Canvas;
            canvas.RemoveAllCallOutPopup();

            // Confirming while reordering is pending opens order editing instead of committing.
            if (raisePendingConnectionCommand && this.IsInConfirmationReorderingMode())
            {
                this.StartReorderingMode(canvas, true);
            }
            else
            {
                ////For previously moved text, user clicks cancel
                if (raisePendingConnectionCommand &&
                    (Singleton<ConnectionData>.Instance.SelectedConnection != null ||
                    this.IsInConfirmationMode() || this.IsInCircuitOrderConfirmationMode()))
                {
                    ////Raise connection changed only in case of confirm. No need to raise on cancel
                    Singleton<ConnectionData>.Instance.IsConnectionMadeAfterConfirmation = this.IsInConfirmationMode() || this.IsInCircuitOrderConfirmationMode();
                    // All pending shapes are taken out of ConnectionData and recommitted with the
                    // bulk flag stored when the popup opened.
                    List<ConnectionShape> connectionShapesToProcess = Singleton<ConnectionData>.Instance.GetAndClearConnectionShapes(ConnectionDataState.InUserInput, ConnectionDataState.RequiresConfirmation, ConnectionDataState.RequiresCircuitOrderConfirmation, ConnectionDataState.RequiresReordering);
                    bool continueRubberBandForConfirmation = this.ProcessConnectionCommit(canvas, connectionShapesToProcess, this.isInPauseModeForBulkSelection);

                    if (continueRubberBandForConfirmation)
                    {
                        this.ResetForSameFloorConnection();
                    }

                    if (this.reorderingHandler != null)
                    {
                        this.reorderingHandler.Exit(canvas);
                    }

                    // The confirmation flag is cleared here after use; ConnectionData is cleaned
                    // up only when the flag was not set.
                    if (Singleton<ConnectionData>.Instance.IsConnectionMadeAfterConfirmation)
                    {
                        Singleton<ConnectionData>.Instance.IsConnectionMadeAfterConfirmation = false;
                    }
                    else
                    {
                        Singleton<ConnectionData>.Instance.CleanUp();
                    }
                }
                else if (continueRubberBand)
                {
                    // Shapes still pending are gathered with the failed ones so they can be
                    // returned to the rubber band.
                    List<ConnectionShape> connectionShapesToProcess = Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.Failed);
                    connectionShapesToProcess.AddRange(Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.InUserInput));
                    connectionShapesToProcess.AddRange(Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresConfirmation));
                    connectionShapesToProcess.AddRange(Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresCircuitOrderConfirmation));
                    connectionShapesToProcess.AddRange(Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresReordering));

                    ////Add rubberband on BulkFailed Connections
                    if (Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.Commited) == 0)
                    {
                        // With nothing committed, a bulk attempt collapses to a single rubber band
                        // from the first source; otherwise the shapes themselves become rubber
                        // bands again.
                        if (this.isInPauseModeForBulkSelection)
                        {
                            this.AddRubberBandOnAllBulkFailed(canvas, connectionShapesToProcess);
                            DeleteNonCommitedShapes(connectionShapesToProcess);
                        }
                        else
                        {
                            this.activeDrawingShapes.AddRange(connectionShapesToProcess);
                        }
                    }
                    else
                    {
                        // Some shapes committed, so the remaining ones are deleted rather than
                        // kept as rubber bands.
                        DeleteNonCommitedShapes(connectionShapesToProcess);
                    }

                    Point mousePoint = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas);
                    // Every rubber band, including ones already active, is pointed at the current
                    // mouse position and loses any destination tap.
                    this.activeDrawingShapes.ForEach(item =>
                          {
                              IDrawableShape source = item.ConnectionDestination;
                              item.ConnectionDestination = new PointShape(mousePoint);
                              item.ConnectionEndPointUpdated(EndPointType.Destination);
                              TTapShape ttap = source as TTapShape;
                              if (ttap != null)
                              {
                                  ttap.DeleteShape();
                              }
                          });
                    Singleton<ConnectionData>.Instance.CleanUp();
                }
                else
                {
                    ////Delete the connection if rubberband is not to be continued
                    DeleteNonCommitedShapes(Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.Failed));
                    // On cancel, the shapes are deleted and both ends are moved back to their
                    // normal layers on their own canvases.
                    List<ConnectionShape> blinkingShape = Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.InUserInput);
                    blinkingShape.AddRange(Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresConfirmation));
                    blinkingShape.AddRange(Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresCircuitOrderConfirmation));
                    blinkingShape.AddRange(Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresReordering));
                    DeleteNonCommitedShapes(blinkingShape);
                    foreach (ConnectionShape shape in blinkingShape)
                    {
                        DrawingCanvas parentCanvasOfShape = shape.ConnectionSource.GetParentDrawingCanvas();
                        if (parentCanvasOfShape != null)
                        {
                            this.MoveToLayer(shape.ConnectionSource, parentCanvasOfShape);
                        }

                        DrawingCanvas parentCanvasOfDestShape = shape.ConnectionDestination.GetParentDrawingCanvas();
                        if (parentCanvasOfDestShape != null)
                        {
                            this.MoveToLayer(shape.ConnectionDestination, parentCanvasOfDestShape);
                        }
                    }

                    Singleton<ConnectionData>.Instance.CleanUp();
                }
            }

            // Keyboard focus goes back to the canvas so later Enter and Escape keys reach this
            // handler.
            this.isInPauseModeForBulkSelection = false;
            Keyboard.Focus(canvas);
        }
        
        /// <summary>
        /// Editing a wire in this mode opens circuit order editing on the wire's canvas.
        /// </summary>
        public override void StartEditing(IDrawableShape shape)
        {
            base.StartEditing(shape);
            if (shape is ConnectionShape)
            {
                 Singleton<ConnectionData>.Instance.Canvas = shape.GetParentDrawingCanvas();
                this.StartReorderingMode(Singleton<ConnectionData>.Instance.Canvas, true);
            }
        }

        /// <summary>
        /// Creates the child reordering handler once; before that, every in-process shape except
        /// those needing reordering or circuit-order confirmation is disposed. startOrderEditing
        /// opens editing even when the child already exists.
        /// </summary>
        private void StartReorderingMode(DrawingCanvas savedCanvas, bool startOrderEditing)
        {
            if (this.reorderingHandler == null)
            {
                ////Dispose already created connectionshapes
                this.DisposeConnectionShapesExceptShapesThatRequireReordering();
                this.reorderingHandler = (CircuitReorderHandler)HandlerFactory.GenerateHandler(HandlerType.CircuitReorder);
                this.reorderingHandler.SetOwnerHanlder(this);
                this.reorderingHandler.Enter(savedCanvas, false);
            }

            if (startOrderEditing)
            {
                this.reorderingHandler.StartEditing(null);
            }
        }

        private void DisposeConnectionShapesExceptShapesThatRequireReordering()
        {
            List<ConnectionShape> inProcessConnShapes = Singleton<ConnectionData>.Instance.GetConnectionShapes();
            inProcessConnShapes.AddRange(this.activeDrawingShapes);
            // A shape listed in ConnectionData and in activeDrawingShapes is visited twice; each
            // visit removes it from both lists and deletes it.
            foreach (ConnectionShape shapeToDispose in inProcessConnShapes.Except(Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresReordering)).Except(Singleton<ConnectionData>.Instance.GetConnectionShapes(ConnectionDataState.RequiresCircuitOrderConfirmation)))
            {
                this.activeDrawingShapes.Remove(shapeToDispose);
                Singleton<ConnectionData>.Instance.RemoveConnectionShape(shapeToDispose);
                shapeToDispose.DeleteShape();
                this.activeShapesCleared = true;
            }
        }

        /// <summary>
        /// Puts the hovered shape and every non-tap rubber band source back on their normal layers,
        /// using the start canvas across floors, then forgets the hover target; with a null canvas
        /// only the candidate is cleared.
        /// </summary>
        public void ResetLayerForPreviousTopShape(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                this.UpdateConnectionCandidateShape(canvas);
                foreach (ConnectionShape connectionShape in this.activeDrawingShapes)
                {
                    if (!(connectionShape.ConnectionSource is TTapShape))
                    {
                        if (!this.IsAcrossFloor)
                        {
                            this.MoveToLayer(connectionShape.ConnectionSource, canvas);
                        }
                        else
                        {
                            this.MoveToLayer(connectionShape.ConnectionSource, this.ConnStartCanvas);
                        }
                    }
                }
            }

            this.connectionCandidateShape = null;
        }

        /// <summary>
        /// Moves the composite shape that owns the item, or the shape itself when no composite is
        /// found, so whole devices change layer together.
        /// </summary>
        private void MoveToLayer(IDrawableShape shape, DrawingCanvas canvas, LayerType? layerType = null, bool isPermanentMovement = false)
        {
            GraphicalObjectBase parentGraphicalItem = shape.ParentGraphicalItem;
            IDrawableShape compositeShape = canvas.GetCompositeShape(parentGraphicalItem);
            compositeShape = compositeShape ?? shape;
            canvas.MoveToLayer(compositeShape, layerType, isPermanentMovement);
        }

        public void ResetLastSelectedObjects()
        {
            this.mouseClickedPoint = null;
            this.lastClickedPoint = null;
            this.lastClickedShape = null;
        }

        /// <summary>
        /// Resets the mode when a rubber band starts from a tap and either no layer is given or a
        /// tap's wire is in that layer, or when the Text layer is named while a reconnected wire
        /// has cross-floor text parts.
        /// </summary>
        public void CancelCurrentOperation(LayerType? layerType = null, DrawingCanvas canvas = null)
        {
            var layerShapes = this.activeDrawingShapes.Select(shape => shape.ConnectionSource).OfType<TTapShape>();
            if (layerShapes.Any() && (!layerType.HasValue || layerShapes.Any(shape => shape.ParentConnectionShape.LayerType == layerType.Value)) || layerType == LayerType.Text && this.IsReconnectShapeHavingCrossFloorConnecitons())
            {
                this.Reset(canvas);
            }
        }

        public override void Reset(DrawingCanvas canvas)
        {
            ////This fix is done to resolve Reset wont work properlly issue when shape is deleted
            if (canvas == null)
            {
                // A null canvas falls back to the canvas of the selected floor.
                canvas = FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(Singleton<DrawingCommonData>.Instance.SelectedFloor) as DrawingCanvas;
            }

            // Reset is a full Exit followed by Enter, so all rubber bands, popups and reconnect
            // state are dropped.
            this.Exit(canvas);
            this.Enter(canvas, true);
        }

        /// <summary>
        /// Outside reconnect mode this is always false.
        /// </summary>
        private bool IsReconnectShapeHavingCrossFloorConnecitons()
        {
            if (this.connectionHandlerMode == ConnectionHandlerMode.ReConnect)
            {
                return Singleton<ConnectionData>.Instance.ShapeToDependentShapeMapForReconnectMode.Any(kvp => kvp.Key.LayerType == LayerType.Text || kvp.Value.Any(dest => dest.LayerType == LayerType.Text));
            }

            return false;
        }

        /// <summary>
        /// Purges disposed rubber bands; activeShapesCleared stays true only if this call removed
        /// at least one.
        /// </summary>
        private void DeleteInvalidConnectionShape()
        {
            this.activeShapesCleared = false;

            foreach (ConnectionShape connectionShape in this.activeDrawingShapes.Where(shape => shape.IsDisposed).ToList())
            {
                connectionShape.DeleteShape();
                this.activeDrawingShapes.Remove(connectionShape);
                this.activeShapesCleared = true;
            }
        }

        public void UpdatePositionForConnectionShapes(Point referencePoint)
        {
            foreach (ConnectionShape connectionShape in this.activeDrawingShapes)
            {
                connectionShape.UpdatePosition(referencePoint);
            }
        }

        /// <summary>
        /// Starts a zero-size rectangle at the press point and captures the mouse; it is resized in
        /// HandleMouseMove and finished in ReleaseSelectionRectangle.
        /// </summary>
        public void CreateSelectionRectangle(Point referencePoint, DrawingCanvas canvas)
        {
            double x = referencePoint.X;
            double y = referencePoint.Y;

            this.selectionRectangle = new SelectionRectangle(x, y, x, y) { CanExistWithoutDomainObject = true, IsTransparencyAllowed = false };
            this.selectionRectangle.LayerType = LayerType.ToolTip;
            canvas.AddShape(this.selectionRectangle);
            this.selectionRectangle.RefreshDrawing();
            canvas.CaptureMouse();
        }

        /// <summary>
        /// Collects connectable shapes fully inside the rectangle, ignoring selectable children. On
        /// the same floor with multi-select or no rubber bands, each enclosed shape toggles: a new
        /// rubber band starts from it, or its existing one is removed. Otherwise a single rubber
        /// band is fanned out as a bulk commit from its source to every enclosed shape.
        /// </summary>
        private void ReleaseSelectionRectangle(DrawingCanvas canvas)
        {
            // The release position is read before the rectangle is removed, because rubber bands
            // are moved to it and new ones start there.
            Point referencePoint = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas);
            if (this.selectionRectangle != null)
            {
                canvas.DeleteShape(this.selectionRectangle);
                IEnumerable<IDrawableShape> shapeElements = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(canvas, this.selectionRectangle.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry), SupportedFeatureType.Connection, GeometryIntersectionType.FullContains).OfType<IDrawableShape>().Distinct();
                this.selectionRectangle = null;
                if (!this.IsAcrossFloor)
                {
                    foreach (ConnectionShape connectionShape in this.activeDrawingShapes)
                    {
                        connectionShape.UpdatePosition(referencePoint);
                    }
                }

                if (this.IsAcrossFloor == false && (HandlerCommonFuncitons.CanMultipleSelect() || this.activeDrawingShapes.Count == 0))
                {
                    foreach (IDrawableShape shape in shapeElements.Where(shape => !((shape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild)))
                    {
                        ConnectionShape connection = this.activeDrawingShapes.FirstOrDefault(conn => conn.ConnectionSource == shape);
                        if (!this.activeDrawingShapes.Any(s => s.ConnectionSource == shape))
                        {
                            IDrawableShape tempShapeOnWhichConnectionIsInitiated = this.connectionCandidateShape;
                            this.connectionCandidateShape = shape;
                            this.InitializeRubberBandOn(shape, canvas, referencePoint);
                            this.connectionCandidateShape = tempShapeOnWhichConnectionIsInitiated;
                        }
                        else
                        {
                            this.activeDrawingShapes.Remove(connection);
                            connection.DeleteShape();
                        }
                    }
                }
                else
                {
                    ////This is needed to draw connection from probe ballast to another to create cross floor conection.
                    if (this.activeDrawingShapes.Count == 1 && shapeElements.Any())
                    {
                        ConnectionShape startOfConnection = this.activeDrawingShapes.First();
                        TTapShape startShape = startOfConnection.ConnectionSource as TTapShape;
                        startOfConnection.DeleteShape();
                        this.activeDrawingShapes.Clear();
                        List<ConnectionShape> connectionToCommit = new List<ConnectionShape>();
                        int sortOrder = startShape != null ? startShape.SortOrder : 0;
                        // A selectable child source is recreated as a new shape for these
                        // connections, falling back to the original source when nothing is
                        // returned.
                        IDrawableShape childShape = (startOfConnection.ConnectionSource.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild ? startOfConnection.GetNewShapeOnRecreate(startOfConnection.GetSourceItemShape(), startOfConnection.ConnectionSource) : startOfConnection.ConnectionSource;
                        childShape = childShape ?? startOfConnection.ConnectionSource;
                        foreach (IDrawableShape shape in shapeElements.Where(shape => !((shape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild)))
                        {
                            ConnectionShape connection = DrawingShapeCreator.GetConnectionShape(null, null);
                            // These connections use the across-floor layer even on the same floor;
                            // they are added to the canvas only on the same floor.
                            connection.LayerType = LayerType.CrossFloorConnection;
                            if (startShape != null)
                            {
                                connection.ConnectionSource = startShape.ParentConnectionShape.AddNewChildTTapShape(connection, sortOrder);
                                ++sortOrder;
                            }
                            else
                            {
                                connection.ConnectionSource = childShape;
                            }

                            connection.ConnectionDestination = shape;
                            connection.ConnectionEndPointUpdated(EndPointType.Destination);
                            connectionToCommit.Add(connection);
                            if (!this.IsAcrossFloor)
                            {
                                canvas.AddShapeToLast(connection);
                            }
                        }

                        // A successful bulk commit ends across-floor mode.
                        if (this.ProcessConnectionCommit(canvas, connectionToCommit, true))
                        {
                            if (this.IsAcrossFloor)
                            {
                                this.ResetForSameFloorConnection();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one rubber band from the first failed shape's source after a bulk attempt, so the
        /// user continues from the same point; an empty list or null source adds nothing.
        /// </summary>
        private void AddRubberBandOnAllBulkFailed(DrawingCanvas canvas, List<ConnectionShape> failedConnectionShapes)
        {
            if (failedConnectionShapes.Count > 0)
            {
                IDrawableShape source = failedConnectionShapes.First().ConnectionSource;
                if (source != null)
                {
                    ////This is continue rubberband
                    ConnectionShape connection = DrawingShapeCreator.GetConnectionShape(null, source);
                    connection.LayerType = LayerType.CrossFloorConnection;
                    connection.IsTransparencyAllowed = false;
                    connection.ConnectionSource = source;
                    connection.ConnectionDestination = new PointShape(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas));
                    connection.ConnectionEndPointUpdated(EndPointType.Destination);
                    TTapShape ttap = source as TTapShape;
                    if (ttap != null)
                    {
                        // A tap source is linked back to the new rubber band as its connected
                        // shape.
                        ttap.ConnectedShape = connection;
                    }

                    this.activeDrawingShapes.Add(connection);
                    if (!this.IsAcrossFloor)
                    {
                        canvas.AddShapeToLast(connection);
                    }
                }
            }
        }

        private bool IsInUserInputMode()
        {
            // Waiting for user input covers plain input, confirmation and circuit-order
            // confirmation; reordering confirmation is checked separately.
            return Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.InUserInput) > 0 || this.IsInConfirmationMode() || this.IsInCircuitOrderConfirmationMode();
        }

        private bool IsInConfirmationMode()
        {
            return Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.RequiresConfirmation) > 0;
        }

        private bool IsInCircuitOrderConfirmationMode()
        {
            return Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.RequiresCircuitOrderConfirmation) > 0;
        }

        internal bool IsInConfirmationReorderingMode()
        {
            return Singleton<ConnectionData>.Instance.GetConnectionShapeCount(ConnectionDataState.RequiresReordering) > 0;
        }

        private static void DeleteNonCommitedShapes(List<ConnectionShape> shapes)
        {
            shapes.ForEach(item => item.DeleteShape());
        }

        /// <summary>
        /// When the pointer is over another element, the rubber bands still follow it, measured
        /// relative to the canvas that holds the first attached rubber band; nothing moves when
        /// none is on a DrawingCanvas.
        /// </summary>
        public override void HandleMouseMoveOnOtherSource(MouseEventArgs args)
        {
            base.HandleMouseMoveOnOtherSource(args);
            IInputElement parentOfDrawingVisual = null;

            ConnectionShape firstConnectionShape = this.activeDrawingShapes.FirstOrDefault(item => item.Parent != null);
            if (firstConnectionShape != null && firstConnectionShape.Parent is DrawingCanvas)
            {
                parentOfDrawingVisual = firstConnectionShape.Parent as IInputElement;
            }

            if (args != null && parentOfDrawingVisual != null)
            {
                this.UpdatePositionForConnectionShapes(args.GetPosition(parentOfDrawingVisual));
            }
        }
        
        public override void CleanUp(DrawingCanvas canvas, bool disposing)
        {
            base.CleanUp(canvas, disposing);
            // The popup-close subscription from the constructor is removed only when disposing.
            if (disposing)
            {
                Singleton<ConnectionData>.Instance.CloseConnectionPopup -= new Action(this.OnCloseConnectionPopup);
            }
        }

        /// <summary>
        /// Builds the rubber-band cursor from the cached image. Across floors a reference label is
        /// added below it and the image is centered over the label: a label 100 wide gives a box of
        /// 108, and a 20-wide image gets Left 44. The cursor size is image plus label box, with 4
        /// extra in height, and the image's left offset is passed along.
        /// </summary>
        private Cursor GetLeftViewCursor()
        {
            double toolTipRectWidth = 0;
            double toolTipRectHeight = 0;

            if (this.imageShape == null)
            {
                XAMLIconProvider iconProvider = new XAMLIconProvider();
                CanvasImage imageData = iconProvider.GetCanvasImage(new ControlStaticImageParam("ConnectionCursor"));
                Brush imageBrush = imageData.Image.Clone() as Brush;
                RectangleData imageData1 = new RectangleData(0, 0, imageData.Width, imageData.Height);
                this.imageShape = new Rectangle(imageData1) { FillBrush = imageBrush, BorderColor = Colors.Transparent };
            }

            double imageWidth = this.imageShape.Right - this.imageShape.Left;
            CompositeShape compositeShape = new CompositeShape(new Rectangle() { BorderColor = Colors.Transparent }, new SinglePointData());
            compositeShape.SetDrawingStrategy(new DefaultDrawingStrategy());
            compositeShape.Shape = this.imageShape;

            if (this.IsAcrossFloor)
            {
                TextShape shape = new TextShape(this.referenceText, 0, this.imageShape.DrawingRectangle.Height + 4, Colors.White, new Thickness(4, 2, 4, 2), 11);
                Singleton<ShapeToolTipGenerator>.Instance.SetTooltipProperties(shape, true);
                toolTipRectWidth = shape.FormattedText.Width + 8;
                toolTipRectHeight = shape.FormattedText.Height + 4;
                this.imageShape.Left = (toolTipRectWidth / 2) - (this.imageShape.DrawingRectangle.Width / 2);
                this.imageShape.Right = this.imageShape.Left + imageWidth;
                compositeShape.AddShape(shape, ChildRelationType.DirectChild);
            }
            else
            {
                this.imageShape.Left = 0;
                this.imageShape.Right = imageWidth;
            }

            compositeShape.RefreshDrawing();
            return CustomCursor.GetCursor(compositeShape, this.imageShape.DrawingRectangle.Width + toolTipRectWidth, this.imageShape.DrawingRectangle.Height + toolTipRectHeight + 4, 1.0, (int)this.imageShape.Left, 0);
        }

        /// <summary>
        /// Restores the hovered shape: a wire gets HandleConnectionCommit, any other non-tooltip
        /// shape returns to its normal layer with its opacity read before the move and reapplied
        /// after it.
        /// </summary>
        private void UpdateConnectionCandidateShape(DrawingCanvas canvas)
        {
            if (this.connectionCandidateShape != null && !this.connectionCandidateShape.IsDisposed)
            {
                if ((this.connectionCandidateShape.SupportedFeatureType & SupportedFeatureType.SupportTTap) == SupportedFeatureType.SupportTTap)
                {
                    (this.connectionCandidateShape as ConnectionShape).HandleConnectionCommit();
                }
                else if ((this.connectionCandidateShape.SupportedFeatureType & SupportedFeatureType.ToolTip) != SupportedFeatureType.ToolTip)
                {
                    double opacity = (this.connectionCandidateShape as DrawingVisual).Opacity;
                    this.MoveToLayer(this.connectionCandidateShape, canvas);
                    this.connectionCandidateShape.UpdateOpactity(OpacityOptions.Full, opacity);
                }
            }
        }
    }
}
