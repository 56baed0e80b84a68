/*
 * Lets the user assign the selected RFI to a drawn area by pressing and releasing the left button
 * over the same container shape, and highlights the areas already linked to that RFI. Enter
 * records the working canvas, applies this handler's layer opacity and asks the shared
 * AreaShapePopupHandler to mark matching areas, using CanSelectArea as the test. It then saves the
 * current RFI and area-name layer states and locks both layers. Exit undoes these steps on the
 * same canvas and restores the saved layer states. OnFloorChanged moves the highlighting and
 * opacity from the old canvas to the new one, and changing SelectedRFI re-runs the highlighting on
 * whichever canvas is current.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Linq;
    using System.Windows.Input;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing.Layers;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using Belridor.Gulliver.Infrastructure;

    /// <summary>
    /// Defines Standard RFI Handler Implementation.
    /// Implements <see cref="ShapeHandlerBase" />.
    /// </summary>
    /// <seealso cref="ShapeHandlerBase" />
    internal class RFIHandler : ShapeHandlerBase
    {
        /// <summary>
        /// Cursor to be shown when RFIHandler is activated.
        /// </summary>
        private static Cursor cursor;

        /// <summary>
        /// Shape on which mouse is clicked.
        /// </summary>
        private IDrawableShape clickedShape;

        /// <summary>
        /// RFI against which area should be highlighted.
        /// </summary>
        private RFI selectedRFI;

        /// <summary>
        /// RFI Layer old state.
        /// </summary>
        private LayerState oldRFILayerState;

        /// <summary>
        /// Area Name old state.
        /// </summary>
        private LayerState oldAreaNameLayerState;

        /// <summary>
        /// Current working drawing canvas instance.
        /// This is this variable of the handler so that it can be used to keep track
        /// of current work space and update selection of areas when SelectedRFI changes
        /// </summary>
        private DrawingCanvas currentWorkingCanvas;

        /// <summary>
        /// Handler that updates and resets the area selection.
        /// </summary>
        private AreaShapePopupHandler handler = new AreaShapePopupHandler();

        /// <summary>
        /// Gets or sets the selected RFI.
        /// </summary>
        /// <value>
        /// The rfi to be highlighted.
        /// </value>
        public RFI SelectedRFI
        {
            get
            {
                return this.selectedRFI;
            }

            set
            {
                // Only a real change re-runs the highlighting; assigning the same RFI again leaves
                // the areas untouched.
                if (this.selectedRFI != value)
                {
                    this.selectedRFI = value;

                    this.OnSelectedRFIChanged();
                }
            }
        }

        /// <summary>
        /// Gets the cursor to be shown.
        /// </summary>
        /// <value>
        /// The cursor.
        /// </value>
        public override Cursor Cursor
        {
            get
            {
                return RFIHandler.cursor;
            }
        }

        /// <summary>
        /// Handles the mouse click event of drawing canvas.
        /// Sets the clicked shape.
        /// </summary>
        /// <param name="canvas">The drawing canvas on which event has occured.</param>
        /// <param name="e">Mouse event arguments of the event.</param>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // Remembers the topmost container shape under the press. HandleMouseUp compares it
            // with the shape under the release, so pressing on one area and releasing on another
            // assigns nothing.
            this.clickedShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, e.GetPosition(canvas), SupportedFeatureType.Container) as IDrawableShape;
            // Existing selection is dropped, so a press in this mode never leaves shapes selected.
            canvas.ClearSelection();
        }

        /// <summary>
        /// Handles the mouse up event of drawing canvas.
        /// If on left mouse up, the shape is clicked then assigns the RFI to the shape.
        /// If on right mouse up, then marks the event as handled.
        /// </summary>
        /// <param name="canvas">The drawing canvas on which event has occured.</param>
        /// <param name="e">Mouse event arguments of the event.</param>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // The assignment command is raised only for a left release over the same shape that
            // was pressed, compared by reference. A press on empty space leaves clickedShape null,
            // so it never assigns, even if the release lands on an area.
            if (e.ChangedButton == MouseButton.Left
                && this.clickedShape != null
                && this.clickedShape == DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, e.GetPosition(canvas), SupportedFeatureType.Container) as IDrawableShape)
            {
                canvas.RaiseRFIAssigmentCommand(this.clickedShape);
            }

            // Right releases are marked handled, which stops further routing of that event; left
            // releases are left unhandled.
            e.Handled = e.ChangedButton == MouseButton.Right;
        }

        /// <summary>
        /// Called when a new instance of the handler is made active.
        /// Gives up to the derived class the ability to initialize itself.
        /// </summary>
        /// <param name="canvas">The newly activated drawing canvas.</param>
        /// <param name="isSelectionClearRequired">Whether selection needs to be cleared or not.</param>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            if (canvas != null)
            {
                // Any open callout popups are closed before the handler sets up the canvas.
                canvas.RemoveAllCallOutPopup();
                base.Enter(canvas, isSelectionClearRequired);

                // The drawing-area layer stays on top while this handler is active; Exit and
                // OnFloorChanged send it back again.
                canvas.BringLayerToTop(LayerType.DrawingArea);

                // Stored so that a later SelectedRFI change knows which canvas to re-highlight.
                this.currentWorkingCanvas = canvas;

                this.SetOpacityForCanvas(canvas);
                this.handler.UpdateAreaSelection(canvas, this.SelectedRFI, this.CanSelectArea);

                // The states are captured before SwitchOnRFIAndAreaNameLayers overwrites them, so
                // Exit can put back what the user had. Reversing these two steps would save the
                // switched-on state instead.
                this.oldRFILayerState = LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.RFI, null).LayerState;
                this.oldAreaNameLayerState = LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.AreaName, null).LayerState;
                this.SwitchOnRFIAndAreaNameLayers();
            }
        }

        /// <summary>
        /// Called when the active handler is going to be changed.
        /// Gives up to the derived class the ability to perform custom actions.
        /// </summary>
        /// <param name="canvas">The drawing canvas the handler was active on.</param>
        public override void Exit(DrawingCanvas canvas)
        {
            base.Exit(canvas);

            if (canvas != null)
            {
                canvas.SendLayerToBack(LayerType.DrawingArea);
                this.ResetOpacityForCanvas(canvas);

                // Reset the area selection
                this.handler.ResetAreaSelection(canvas, this.SelectedRFI);

                // Puts back the layer states saved in Enter, undoing the lock applied there.
                LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.RFI, null).LayerState = this.oldRFILayerState;
                LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.AreaName, null).LayerState = this.oldAreaNameLayerState;
            }

            // With the canvas cleared, a SelectedRFI change made while the handler is inactive is
            // applied with no canvas. Clearing the clicked shape stops a stale press from matching
            // a later release.
            this.currentWorkingCanvas = null;
            this.clickedShape = null;
        }

        /// <summary>
        /// Occurs on floor change.
        /// </summary>
        /// <param name="oldCanvas">Old canvas.</param>
        /// <param name="newCanvas">New canvas.</param>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            // Runs only when the canvas actually changes. Both canvases are used directly, so
            // neither may be null here.
            if (oldCanvas != newCanvas)
            {
                // Undoes on the old canvas what Enter set up: layer order, opacity and area
                // highlighting.
                oldCanvas.SendLayerToBack(LayerType.DrawingArea);

                // Reset the old canvas opacity
                this.ResetOpacityForCanvas(oldCanvas);

                // Reset the area selection
                this.handler.ResetAreaSelection(oldCanvas, this.SelectedRFI);

                // The new canvas gets the same setup and becomes the target for later SelectedRFI
                // changes.
                this.currentWorkingCanvas = newCanvas;
                this.SetOpacityForCanvas(newCanvas);
                this.handler.UpdateAreaSelection(newCanvas, this.SelectedRFI, this.CanSelectArea);

                newCanvas.BringLayerToTop(LayerType.DrawingArea);
            }
        }

        /// <summary>
        /// Resets the opacity for canvas.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        private void ResetOpacityForCanvas(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                canvas.ResetLayersOpacity();
            }
        }

        /// <summary>
        /// Sets the opacity for canvas.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        private void SetOpacityForCanvas(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                // Opacity values come from LayerOpacityManager keyed by this handler's Type.
                LayerOpacityManager.Instance.ApplyLayerOpactiyFor(this.Type, canvas);
            }
        }

        /// <summary>
        /// Switch on the RFI and Area Name Layers.
        /// </summary>
        private void SwitchOnRFIAndAreaNameLayers()
        {
            // Sets both layers to On for the floor-plan controller. Enter calls this only
            // after it has saved their previous states.
            LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.AreaName, null).LayerState = LayerState.On;
            LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.RFI, null).LayerState = LayerState.On;
        }

        /// <summary>
        /// Called on selected rfi change.
        /// </summary>
        private void OnSelectedRFIChanged()
        {
            // Re-evaluates CanSelectArea for the areas on the current canvas against the new RFI.
            this.handler.UpdateAreaSelection(this.currentWorkingCanvas, this.SelectedRFI, this.CanSelectArea);
        }

        /// <summary>
        /// Decides if area shape can be selected or not.
        /// </summary>
        /// <param name="areaShape">The area shape.</param>
        /// <returns>True if shape can be selected, False otherwise.</returns>
        private bool CanSelectArea(AreaShape areaShape)
        {
            // An area qualifies when an RFI is selected and its domain object's associated RFIs
            // contain that RFI, so with no RFI selected nothing is highlighted. The cast requires
            // every area shape's parent to be a GraphicalArea, otherwise it throws.
            return this.SelectedRFI != null && ((GraphicalArea)areaShape.ParentGraphicalItem).AssociatedDomainObject.GetAssociatedRFIs().Contains(this.SelectedRFI);
        }

        #region Internal Methods
        /// <summary>
        /// Updates the area selection.
        /// </summary>
        /// <param name="areaShape">The area shape.</param>
        internal void UpdateAreaSelection(AreaShape areaShape)
        {
            // Applies the same CanSelectArea test to a single area shape, refreshing one area
            // without walking the whole canvas.
            this.handler.UpdateAreaSelection(areaShape, this.CanSelectArea);
        }
        #endregion Internal Methods
    }
}
