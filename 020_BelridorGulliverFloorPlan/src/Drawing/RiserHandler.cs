/*
 * Lets the user assign a chosen riser to area shapes, either by pressing and releasing on one area
 * or by dragging a selection rectangle over several. While active it sets area opacity by whether
 * an area's riser matches the one being assigned, and draws the hovered area's border in the
 * riser's colour. It also shows a ghost label of the riser that follows the cursor at a fixed
 * screen offset. Enter must run first: it records the working canvas, and it saves and locks the
 * riser layer state that Exit later restores. The ghost label is rebuilt when the scale or the
 * riser's label or colour changes, and Exit disposes it.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing.Layers;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Standard RiserHandler implementation.
    /// <para>It implements <see cref="ShapeHandlerBase" /> class.</para>
    /// </summary>
    internal class RiserHandler : ShapeHandlerBase
    {
        /// <summary>
        /// Describes the cursor to be shown when RiserHandler is activated
        /// </summary>
        protected Cursor cursor;

        /// <summary>
        /// Current scale.
        /// </summary>
        private double currentScale = 1;

        /// <summary>
        /// Flag to determine whether the ghost image is rendered on canvas or not.
        /// </summary>
        private bool isGhostImageRenederedOnCanvas = false;

        /// <summary>
        /// Riser to be assigned when mouse click is done.
        /// </summary>
        private Riser riserToBeAssigned;

        /// <summary>
        /// Describes the shape on which mouse has been clicked.
        /// </summary>
        private IDrawableShape clickedShape;

        /// <summary>
        /// Describes the Ghost image for the active handler.
        /// </summary>
        private CompositeShape ghostImage;

        /// <summary>
        /// Riser Layer old state.
        /// </summary>
        private LayerState riserLayerOldState;
        
        /// <summary>
        /// To track last working canvas that enables user to set focus
        /// on handlers Cursor attribute change
        /// </summary>
        private DrawingCanvas currentWorkingCanvas;
        
        /// <summary>
        /// Describes the last hovered shape.
        /// </summary>
        private AreaShape lastHoveredShape;

        /// <summary>
        /// Margin between mouse cursor and riser ghost image.
        /// </summary>
        private int marginFromCursor = 16;

        #region Public Properties
        /// <summary>
        /// Gets cursor to be shown when RiserHandler is activated.
        /// </summary>
        /// <value>
        /// Cursor to be shown when RiserHandler is activated.
        /// </value>
        public override Cursor Cursor
        {
            get
            {
                return cursor;
            }
        }

        /// <summary>
        /// Gets or sets the Riser to be assigned to Area
        /// </summary>
        public Riser RiserToBeAssigned
        {
            get
            {
                return riserToBeAssigned;
            }

            set
            {
                // The old riser is unsubscribed before the switch, so its later label or colour
                // changes no longer rebuild the ghost label. The new riser is subscribed
                // afterwards.
                if (value != riserToBeAssigned)
                {
                    if (riserToBeAssigned != null)
                    {
                        this.riserToBeAssigned.PropertyChanged -= this.RiserToBeAssigned_PropertyChanged;
                    }

                    riserToBeAssigned = value;
                    // Area opacity is refreshed between the two subscription steps; with a null
                    // riser or no canvas this returns without touching any area.
                    OnSelectedRiserChange();

                    if (riserToBeAssigned != null)
                    {
                        this.riserToBeAssigned.PropertyChanged += this.RiserToBeAssigned_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Selected Riser Change event.
        /// </summary>
        private void OnSelectedRiserChange()
        {
            // Needs both a riser and a canvas, so before Enter or after Exit this call changes
            // nothing.
            if (riserToBeAssigned == null || currentWorkingCanvas == null)
            {
                return;
            }

            // Only area shapes that belong to a graphical item are considered, because the riser
            // is read from that parent.
            foreach (AreaShape areaShape in currentWorkingCanvas.DrawingLayerController.GetVisualCollection(LayerType.DrawingArea).OfType<AreaShape>().Where((shape) => shape.ParentGraphicalItem != null))
            {
                Riser riser = ((GraphicalArea)areaShape.ParentGraphicalItem).AssociatedRiser;
                // Areas with the chosen riser or with the unspecified riser get the opacity
                // GetOpacity returns for true, and the rest get the value for false. For example,
                // choosing riser A treats riser-A and unspecified areas alike, while a riser-B
                // area gets the other value.
                bool shouldIncreaseOpacity = riser == riserToBeAssigned || (riser != null && riser.IsUnspecifiedRiser);
                areaShape.UpdateOpactity(OpacityOptions.Background, AreaShapeOpacityAndColorHandler.GetOpacity(shouldIncreaseOpacity));
                areaShape.RefreshDrawing();
            }
        }

        /// <summary>
        /// Handler to property changed on riser
        /// </summary>
        /// <param name="sender">Object that raise the change event</param>
        /// <param name="e">Property change arguments</param>
        private void RiserToBeAssigned_PropertyChanged(object sender, PropertyChangedEventArgs  e)
        {
            // Only Label and ColorInfo feed the ghost label's look, so only those rebuild it;
            // other property changes are ignored.
            switch (e.PropertyName)
            {
                case "Label":
                case "ColorInfo":
                    this.CreateGhostImage(currentWorkingCanvas);
                    break;
            }
        }
        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Handle mouse move when active drawing shape
        /// </summary>
        /// <param name="destinationPoint">Point where shape will be moved to on mouse move</param>
        /// <param name="canvas">The drawing canvas on which event has occurred.</param>
        private void HandleActiveAreaShapeOnMouseMove(Point destinationPoint, DrawingCanvas canvas)
        {
            // The cast yields null when the topmost container at the point is not an AreaShape,
            // which clears the hover just as empty space does.
            AreaShape shape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, destinationPoint, SupportedFeatureType.Container) as AreaShape;

            // Work is done only when the hovered area changes, so moving within one area does not
            // redraw it on every mouse move.
            if (this.lastHoveredShape != shape)
            {
                if (this.lastHoveredShape != null)
                {
                    // The area being left goes back to its riser-based opacity and colour before
                    // the new area takes the riser border colour.
                    this.UpdateAreaShapeBorder(this.lastHoveredShape);
                }

                if (shape != null)
                {
                    this.UpdateAreaShapeBorderOnMouseHover(shape);
                }

                this.lastHoveredShape = shape;
            }
        }

        /// <summary>
        /// Resets the last hovered shape.
        /// </summary>
        private void ResetLastHoveredShape()
        {
            if (this.lastHoveredShape != null)
            {
                // Unlike UpdateAreaShapeBorder, this restores the last hovered area with the
                // opacity for true, whatever its riser.
                this.lastHoveredShape.IsMouseDirectlyOver = false;
                this.lastHoveredShape.UpdateOpactity(OpacityOptions.Background, AreaShapeOpacityAndColorHandler.GetOpacity(true));
                this.lastHoveredShape.ResetAreaShapeColor(false, true);
                this.lastHoveredShape = null;
            }
        }

        /// <summary>
        /// Release selection
        /// 1. Selection  rectangle will be converted into multi shape selection.
        /// 2. Riser assignment will be raised for the unselected shapes available inside selection rectangle.
        /// </summary>
        /// <param name="canvas">Drawing canvas object</param>
        private void ReleaseSelectionRectangle(DrawingCanvas canvas)
        {
            if (this.activeDrawingShape != null)
            {
                // The transient rectangle is committed and taken off the canvas first; its
                // geometry is still read below to find the areas it covered.
                this.activeDrawingShape.Commit(false, false);
                canvas.DeleteShape(this.activeDrawingShape);

                // When multi-select is off, the old selection is cleared, so every container under
                // the rectangle counts as unselected below. When multi-select is on, shapes that
                // are already selected are skipped.
                if (!HandlerCommonFuncitons.CanMultipleSelect())
                {
                    // Release all existing selection
                    canvas.ClearSelection();

                    // Clearing Snapping source
                    SnappingUtility.Instance.SnappingSource = null;
                }

                // Logic to mimic multi select
                IEnumerable<IDrawableShape> multiSelectedShape = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesInGeometry(canvas, this.activeDrawingShape.GetShapeGeometry(ShapeGeometryTypes.CompleteShapeGeometry), SupportedFeatureType.Container, GeometryIntersectionType.Intersect).OfType<IDrawableShape>().Distinct();
                // Cleared here, so a second call, such as from a later lost-capture event, finds
                // no rectangle and does nothing.
                this.activeDrawingShape = null;

                // Hit shapes are de-duplicated and put in a list here. The test is Intersect, so
                // any container even partly inside the rectangle qualifies.
                List<IDrawableShape> assignableShape = multiSelectedShape.Where((shape) => !shape.IsSelected).ToList();

                canvas.RaiseRiserAssigmentCommand(assignableShape);

                DrawingUtilityFactory.GetDrawingUtility.UpdateForKeyMovement(canvas);
            }
        }

        /// <summary>
        /// Find out if ghost image is within canvas
        /// </summary>
        /// <param name="canvas">Corresponding canvas where ghost image resides</param>
        /// <returns>Flag to specify if ghost image is within canvas or not</returns>
        private bool IsGhostImageWithinCanvas(DrawingCanvas canvas)
        {
            // Only the ghost label's first child shape is tested against the canvas bounds.
            return DrawingUtilityFactory.GetDrawingUtility.IsWithInCanvas(canvas, ghostImage.ChildShapes.FirstOrDefault());
        }

        /// <summary>
        /// Handle mouse move when ghost image preset
        /// </summary>
        /// <param name="destinationPoint">Point where shape will be moved to on mouse move</param>
        /// <param name="canvas">The drawing canvas on which event has occurred.</param>
        private void HandleGhostImageOnMouseMove(Point destinationPoint, DrawingCanvas canvas)
        {
            if (ghostImage != null)
            {
                // With the pointer inside the canvas there are three cases. A rendered ghost that
                // has drifted outside the canvas is removed; a ghost not yet shown is rendered at
                // the pointer; otherwise the ghost is moved. A removed ghost is rendered again on
                // the next move, since the flag is then false.
                if (canvas.IsPointWithinCanvas(destinationPoint))
                {
                    if (this.isGhostImageRenederedOnCanvas && !this.IsGhostImageWithinCanvas(canvas))
                    {
                        this.DeleteGhostImage(canvas);
                    }
                    else if (!this.isGhostImageRenederedOnCanvas)
                    {
                        this.RenderGhostImage(canvas);
                    }
                    else
                    {
                        // The offset is divided by the scale, so the label stays the same screen
                        // distance from the cursor. At scale 2, the margin of 16 moves it 8 canvas
                        // units right and 8 down.
                        destinationPoint.X += this.marginFromCursor / this.currentScale;
                        destinationPoint.Y += this.marginFromCursor / this.currentScale;
                        // The first child's first tracker point is passed as the reference point
                        // the move is measured from.
                        HandlerCommonFuncitons.MoveSelectedShapes(new[] { ghostImage }, destinationPoint, ghostImage.ChildShapes.FirstOrDefault().TrackerRectangles[0].GetTrackerPoint());
                    }

                    ghostImage.RefreshDrawing();
                }
            }
        }

        /// <summary>
        /// Delete ghost image
        /// </summary>
        /// <param name="canvas">Corresponding canvas where ghost image resides</param>
        private void DeleteGhostImage(DrawingCanvas canvas)
        {
            // Only takes the ghost off the canvas and resets the canvas cursor; the object is
            // kept, and disposing is left to CreateGhostImage and Exit. ghostImage must be
            // non-null when this is called.
            ghostImage.RemoveFromCanvas();

            if (canvas != null)
            {
                canvas.SetCursor(null);
            }

            this.isGhostImageRenederedOnCanvas = false;
        }

        /// <summary>
        /// Create ghost image
        /// </summary>
        /// <param name="canvas">Corresponding canvas where ghost image will be rendered</param>
        private void CreateGhostImage(DrawingCanvas canvas)
        {
            // Any earlier ghost is removed and disposed before a new one is made, so only one
            // exists at a time.
            if (ghostImage != null)
            {
                ghostImage.RemoveFromCanvas();
                ghostImage.Dispose();
            }

            ghostImage = null;

            // Built from the riser's label and background colour at the current scale, so
            // RiserToBeAssigned must be set when this runs.
            CompositeShape composite = DrawingShapeCreator.CreateShapeForRiserLabelForCursor(RiserToBeAssigned.Label, RiserToBeAssigned.ColorInfo.BackgroundColor, currentScale, false) as CompositeShape;
            // Opacity is set to 1 here, independently of the layer opacities this handler applies.
            composite.Opacity = 1;
            composite.RefreshDrawing();

            ghostImage = composite;
            // The new ghost is shown at once if the pointer is on a loaded canvas.
            this.RenderGhostImage(canvas);
        }

        /// <summary>
        /// Render ghost image
        /// </summary>
        /// <param name="canvas">Corresponding canvas where ghost image will be rendered</param>
        private void RenderGhostImage(DrawingCanvas canvas)
        {
            // The pointer is read from the mouse service because this also runs from scale and
            // property changes, where there is no mouse event. Nothing is drawn if the canvas is
            // missing, not loaded, or the pointer is outside it; the flag then stays false, so the
            // next mouse move tries again.
            Point point = Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.UIFramework.WpfCore.Utils.ServiceLocator>.Instance.GetMouseOperationService().GetPosition(canvas);
            if (canvas != null && canvas.IsLoaded && canvas.IsPointWithinCanvas(point))
            {
                this.ghostImage.IsChildShapeRecreationRequired = true;
                this.ghostImage.RefreshDrawing();

                canvas.AddShape(this.ghostImage);
                // Once the ghost is on the canvas the arrow cursor is shown next to it, replacing
                // the hidden cursor set in Enter.
                this.cursor = Cursors.Arrow;

                // Same cursor offset as in HandleGhostImageOnMouseMove, so the label does not jump
                // when it moves for the first time.
                point.X += this.marginFromCursor / this.currentScale;
                point.Y += this.marginFromCursor / this.currentScale;
                HandlerCommonFuncitons.MoveSelectedShapes(new[] { ghostImage }, point, ghostImage.ChildShapes.FirstOrDefault().TrackerRectangles[0].GetTrackerPoint());
                canvas.SetCursor(this.Cursor);
                this.isGhostImageRenederedOnCanvas = true;
            }
        }

        /// <summary>
        /// Update active drawing shape during mouse move
        /// </summary>
        /// <param name="canvas">The drawing canvas on which event has occurred.</param>
        /// <param name="referencePoint">Point on which active shape will be updated</param>
        private void UpdateActiveDrawingShape(DrawingCanvas canvas, Point referencePoint)
        {
            if (this.activeDrawingShape != null)
            {
                this.activeDrawingShape.UpdatePosition(referencePoint);
            }
        }

        /// <summary>
        /// Add new active drawing shape.
        /// Implements <see cref="ShapeHandlerBase" /> class method.
        /// </summary>
        /// <param name="referencePoint">
        ///   <para>
        /// Handler customization takes place in two steps.
        ///   </para>
        ///   <para>
        /// First step is the active handler gets a chance to create any shapes on the drawing canvas.
        ///   </para>
        ///   <para>
        /// This step is optional. We create the shapes locally in this step.
        ///   </para>
        ///   <para>
        /// For example, if the active handler wants to show an ellipse shape to show its operation,
        ///   </para>
        ///   <para>
        /// it can create it in mouse enter.
        ///   </para>
        /// </param>
        /// <returns>
        /// New active drawing shape.
        /// </returns>
        protected override IDrawableShape AddDrawingObject(Point referencePoint)
        {
            double xCoordinate = referencePoint.X;
            double yCoordinate = referencePoint.Y;

            // The selection rectangle starts with zero size at the press point; HandleMouseMove
            // stretches it through UpdatePosition.
            this.activeDrawingShape = new SelectionRectangle(xCoordinate, yCoordinate, xCoordinate, yCoordinate)
            {
                CanExistWithoutDomainObject = true,
                IsTransparencyAllowed = false
            };

            // The rectangle goes on the transient layer and may exist without a domain object,
            // since it only marks the drag area and is deleted on release.
            this.activeDrawingShape.LayerType = LayerType.TransientShape;

            return this.activeDrawingShape;
        }
        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Occurs on floor change.
        /// </summary>
        /// <param name="oldCanvas">Old drawing canvas.</param>
        /// <param name="newCanvas">New drawing canvas.</param>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            // Moves the opacity setup from the old canvas to the new one. It then re-applies the
            // riser-based opacities to the new canvas's areas and forgets the hovered area, which
            // belonged to the old floor.
            if (oldCanvas != newCanvas)
            {
                // Must be set before OnSelectedRiserChange below, which reads it to find the areas
                // to update.
                this.currentWorkingCanvas = newCanvas;
                
                if (oldCanvas != null)
                {
                    oldCanvas.ResetLayersOpacity();
                }

                if (newCanvas != null)
                {
                    LayerOpacityManager.Instance.ApplyLayerOpactiyFor(this.Type, newCanvas);
                }

                this.OnSelectedRiserChange();
                this.ResetLastHoveredShape();
            }
        }

        /// <summary>
        /// Called when an instance of handler is made active.
        /// Gives opportunity to derived classes to do its custom processing if any.
        /// </summary>
        /// <param name="canvas">The newly activated drawing canvas.</param>
        /// <param name="isSelectionClearRequired">if set to <c>true</c> [is selection clear required].</param>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            if (canvas != null)
            {
                canvas.RemoveAllCallOutPopup();
                // Starts with no visible cursor; the arrow appears once the ghost label is
                // rendered or the mouse moves.
                this.cursor = Cursors.None;
                canvas.SetCursor(this.Cursor);
                canvas.ClearSelection();

                // Apply the layer opacity
                LayerOpacityManager.Instance.ApplyLayerOpactiyFor(this.Type, canvas);

                // The snapping type is taken from the type of the canvas's currently selected
                // handler.
                canvas.SnappingType = HandlerTypeExtensions.GetSnappingType(canvas.SelectedHandler.Type);

                LayerInfo riserLayerInfo = LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.Riser, null);

                // The riser layer state is saved before it is switched on, so Exit can restore the
                // user's setting.
                this.riserLayerOldState = riserLayerInfo.LayerState;
                riserLayerInfo.LayerState = LayerState.On;

                // The canvas is recorded before OnSelectedRiserChange, which needs it to update
                // area opacity.
                this.currentWorkingCanvas = canvas;
                this.OnSelectedRiserChange();
            }
        }

        /// <summary>
        /// Called when the active handler is going to be changed. Gives opportunity
        /// to derived classes to do its custom processing if any.
        /// </summary>
        /// <param name="canvas">The drawing canvas the handler was active on.</param>
        public override void Exit(DrawingCanvas canvas)
        {
            base.Exit(canvas);

            // The ghost is removed and disposed, so a later Enter or scale change starts without a
            // stale label.
            if (ghostImage != null)
            {
                this.DeleteGhostImage(canvas);
                ghostImage.Dispose();
                ghostImage = null;
            }

            if (canvas != null)
            {
                canvas.ResetLayersOpacity();
            }

            this.currentWorkingCanvas = null;
            this.clickedShape = null;
            // Going through the property unsubscribes from the riser's PropertyChanged. The canvas
            // is already null, so the opacity refresh that the setter triggers returns at once.
            this.RiserToBeAssigned = null;
            // Restores the riser layer state saved in Enter.
            LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.Riser, null).LayerState = this.riserLayerOldState;
            this.ResetLastHoveredShape();
        }

        /// <summary>
        /// Handles mouse move event.
        /// It moves the shape which is currently active in this handler according to mouse move.
        /// Implements <see cref="ShapeHandlerBase" /> class method.
        /// </summary>
        /// <param name="canvas">The drawing canvas on which event has occurred.</param>
        /// <param name="e">Mouse event arguments of the event.</param>
        public override void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e)
        {
            this.cursor = Cursors.None;

            // Get the mouse position
            Point rubberBandPoint = e.GetPosition(canvas);

            // A rectangle exists only during a drag that began on empty space; it is stretched to
            // the pointer before the ghost label and hover are updated.
            if (this.activeDrawingShape != null)
            {
                this.activeDrawingShape.UpdatePosition(rubberBandPoint);
            }

            this.HandleGhostImageOnMouseMove(rubberBandPoint, canvas);
            this.HandleActiveAreaShapeOnMouseMove(rubberBandPoint, canvas);
            this.cursor = Cursors.Arrow;

            // Whatever the ghost and hover steps did, the canvas ends each move with the arrow
            // cursor.
            canvas.SetCursor(this.cursor);
        }

        /// <summary>
        /// Handles lost mouse capture event.
        /// Implements <see cref="ShapeHandlerBase" /> class method.
        /// </summary>
        /// <param name="canvas">The drawing canvas on which event has occurred.</param>
        public override void HandleLostMouseCapture(DrawingCanvas canvas)
        {
            // Losing capture, for example after ReleaseMouseCapture in HandleMouseUp, finishes a
            // rectangle drag and assigns the riser to the covered areas. With no rectangle in
            // progress it does nothing.
            this.ReleaseSelectionRectangle(canvas);
        }

        /// <summary>
        /// Handles mouse leave event.
        /// Implements <see cref="ShapeHandlerBase" /> class method.
        /// </summary>
        /// <param name="canvas">The drawing canvas on which event has occurred.</param>
        /// <param name="e">Mouse event arguments of the event.</param>
        public override void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e)
        {
            if (ghostImage != null)
            {
                // The ghost is only taken off the canvas; the next mouse move inside the canvas
                // renders it again.
                this.DeleteGhostImage(canvas);
            }
        }

        /// <summary>
        /// Handles the canvas scale change event.
        /// Implements <see cref="ShapeHandlerBase" /> class method.
        /// </summary>
        /// <param name="scaleLevel">Current scale level.</param>
        /// <param name="opacity">Opacity on which object needs to be rendered</param>
        /// <param name="canvas">The drawing canvas on which event has occurred.</param>
        public override void HandleCanvasStateChange(double scaleLevel, double opacity, DrawingCanvas canvas)
        {
            // The flag is cleared first, so afterwards it shows only whether CreateGhostImage
            // managed to render at the new scale. The ghost is rebuilt because its size and cursor
            // offset depend on the scale.
            this.isGhostImageRenederedOnCanvas = false;
            this.currentScale = scaleLevel;
            this.CreateGhostImage(canvas);

            if (this.isGhostImageRenederedOnCanvas)
            {
                this.cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Handles mouse enter event.
        /// Implements <see cref="ShapeHandlerBase" /> class method.
        /// </summary>
        /// <param name="canvas">The drawing canvas on which event has occurred.</param>
        /// <param name="e">Mouse event arguments of the event.</param>
        public override void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e)
        {
            // Release all elements being selected
            canvas.ClearSelection();
        }

        /// <summary>
        /// Handles the key down event of drawing canvas.
        /// Implements <see cref="ShapeHandlerBase" /> class method.
        /// </summary>
        /// <param name="canvas">The drawing canvas on which event has occurred.</param>
        /// <param name="e">Key event arguments of the event.</param>
        public override void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e)
        {
            // Escape first closes callout popups. Only when none was closed does it fall through
            // to the base handling, and it is marked handled either way. Other keys are not passed
            // on.
            if (e.Key == Key.Escape)
            {
                e.Handled = canvas.RemoveAllCallOutPopup();

                if (!e.Handled)
                {
                    base.HandleKeyDown(canvas, e);
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Handles the mouse click event of drawing canvas.
        /// Sets the clicked shape.
        /// </summary>
        /// <param name="canvas">The drawing canvas on which event has occurred.</param>
        /// <param name="e">Mouse event arguments of the event.</param>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // A press on an area starts a single-area assignment and drops any selection; a press
            // on empty space is passed to the base handler.
            this.clickedShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, e.GetPosition(canvas), SupportedFeatureType.Container) as IDrawableShape;

            if (this.clickedShape == null)
            {
                base.HandleMouseClick(canvas, e);
            }
            else
            {
                canvas.ClearSelection();
            }
        }

        /// <summary>
        /// Handles the mouse up event of drawing canvas.
        /// If on left mouse up over the clicked shape, then riser assignment is raised for that shape.
        /// Otherwise on left mouse up, the mouse capture is released.
        /// </summary>
        /// <param name="canvas">The drawing canvas on which event has occurred.</param>
        /// <param name="e">Mouse event arguments of the event.</param>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // The riser is assigned only when the left release lands on the same area that was
                // pressed; the command takes a one-item list.
                if (this.clickedShape != null && this.clickedShape == DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, e.GetPosition(canvas), SupportedFeatureType.Container) as IDrawableShape)
                {
                    canvas.RaiseRiserAssigmentCommand(new List<IDrawableShape>() { this.clickedShape });
                }
                else
                {
                    // Otherwise capture is released, which raises lost capture and so ends any
                    // rectangle drag through ReleaseSelectionRectangle.
                    if (canvas.IsMouseCaptured)
                    {
                        canvas.ReleaseMouseCapture();
                    }
                }
            }
        }

        /// <summary>
        /// Updates the area shape border on mouse hover.
        /// </summary>
        /// <param name="clickedShape">The clicked shape.</param>
        private void UpdateAreaShapeBorderOnMouseHover(AreaShape clickedShape)
        {
            // Instance area shapes keep their border. Other shapes take the riser's background
            // colour, parsed from a string by ColorConverter, which throws on a string it cannot
            // parse. RiserToBeAssigned must be set here.
            if (!clickedShape.IsInstanceAreaShape)
            {
                // Apply riser color for the next drawing operation.
                clickedShape.BorderColor = (Color)ColorConverter.ConvertFromString(this.RiserToBeAssigned.ColorInfo.BackgroundColor);
                clickedShape.RefreshDrawing();
            }
        }

        /// <summary>
        /// Updates the area shape border.
        /// </summary>
        /// <param name="areaShape">The area shape whose border to be set.</param>
        private void UpdateAreaShapeBorder(AreaShape areaShape)
        {
            // Without a riser to assign, the area is left as it is.
            if (this.riserToBeAssigned != null)
            {
                Riser associatedRiser = areaShape.ParentGraphicalItem != null ? ((GraphicalArea)areaShape.ParentGraphicalItem).AssociatedRiser : null;
                // A null associated riser counts as not matching, so such an area gets the opacity
                // for false.
                bool increaseOpacity = associatedRiser == riserToBeAssigned || (associatedRiser != null && associatedRiser.IsUnspecifiedRiser);

                areaShape.UpdateOpactity(OpacityOptions.Background, AreaShapeOpacityAndColorHandler.GetOpacity(increaseOpacity));
                areaShape.ResetAreaShapeColor(false, true);
            }
        }

        #region Internal Methods

        /// <summary>
        /// Updates the state of the area compatibility.
        /// </summary>
        /// <param name="areaShape">The area shape.</param>
        internal void UpdateAreaCompatibilityState(AreaShape areaShape)
        {
            // An area still under the pointer keeps the hover border colour when it is refreshed
            // from outside; any other area gets its riser-based opacity back.
            if (areaShape.IsMouseDirectlyOver)
            {
                this.UpdateAreaShapeBorderOnMouseHover(areaShape);
            }
            else
            {
                this.UpdateAreaShapeBorder(areaShape);
            }
        }
        #endregion Internal Methods
        #endregion Public Methods
    }
}
