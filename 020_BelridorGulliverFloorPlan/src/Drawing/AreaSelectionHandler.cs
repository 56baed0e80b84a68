/*
 * Runs a mode in which a chosen project object is checked against every area on the floor plan.
 * Areas whose domain object lists it as a remote controllable get a full-opacity, wider border,
 * and the rest are dimmed. AreaSelectionHandler does the canvas-level work of layer order, opacity
 * and visibility, and saves and restores the area-name layer state across Enter and Exit.
 * AreaShapePopupHandler styles each area border and decides whether a click opens an RFI or
 * template-warning popup. Both classes remember what was under the pointer on the press and act
 * only if the release lands on the same shape, and a release on an area that no popup consumed
 * raises the device association command.
 */
namespace Belridor.Gulliver.FloorPlan.Drawing
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Configuration;
    using Belridor.Gulliver.FloorPlan.Drawing.Layers;
    using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
    using System;

    /// <summary>
    /// Represents the handler to show Area Selection in FloorPlan.
    /// </summary>
    internal class AreaSelectionHandler : ShapeHandlerBase
    {
        /// <summary>
        /// The mouse cursor for this handler.
        /// </summary>
        private static Cursor cursor = null;

        /// <summary>
        /// The selected project domain object.
        /// </summary>
        private ProjectDomainObjectBase selectedObject;

        /// <summary>
        /// Current Working Canvas
        /// </summary>
        private DrawingCanvas currentWorkingCanvas;

        /// <summary>
        /// shape clicked
        /// </summary>
        private IDrawableShape clickedShape;

        /// <summary>
        /// Holds the existing Layer state of the canvas.
        /// </summary>
        private Belridor.Gulliver.DomainObjects.FloorPlan.LayerState oldLayerState;

        /// <summary>
        /// handler for sub areas interaction
        /// </summary>
        private AreaShapePopupHandler handler = new AreaShapePopupHandler();

        /// <summary>
        /// Gets or sets the selection item.
        /// </summary>
        public ProjectDomainObjectBase SelectedObject
        {
            get
            {
                return selectedObject;
            }

            set
            {
                selectedObject = value;
                // Setting the selection restyles the areas at once; before Enter or after Exit the
                // working canvas is null, so the restyling does nothing.
                OnSelectedItemChanged();
            }
        }

        /// <summary>
        /// Called when [selected item changed].
        /// </summary>
        private void OnSelectedItemChanged()
        {
            handler.UpdateAreaSelection(currentWorkingCanvas, SelectedObject, CanSelectArea);
        }

        /// <summary>
        /// Gets the mouse cursor.
        /// </summary>
        public override Cursor Cursor
        {
            get
            {
                // The static cursor field is never assigned in this class, so this always returns
                // null.
                return cursor;
            }
        }

        /// <summary>
        /// Initializes a new instance of the AreaSelectionHandler class.
        /// </summary>
        public AreaSelectionHandler()
        {
        }

        /// <summary>
        /// Called when the handler enter the specified canvas.
        /// </summary>
        /// <param name="canvas">The canvas owns the handler.</param>
        /// <param name="isSelectionClearRequired">To check whether Selection clear is required or not</param>
        public override void Enter(DrawingCanvas canvas, bool isSelectionClearRequired)
        {
            if (canvas != null)
            {
                // Saved before anything else changes so Exit can put the area-name layer back.
                oldLayerState = LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.AreaName).LayerState;
                canvas.RemoveAllCallOutPopup();
                base.Enter(canvas, isSelectionClearRequired);

                canvas.BringLayerToTop(LayerType.Area); // For Area ShapeCategory Backgroundimage is placed below Area shape layer.
                // Stored before the opacity calls because SetOpacityForSelectedOject does nothing
                // without a working canvas.
                currentWorkingCanvas = canvas;

                // The canvas-wide opacity for this mode is applied first, and the selected
                // object's own shape is set to full opacity after it.
                SetOpacityForCanvas(canvas);
                SetOpacityForSelectedOject();
                this.handler.UpdateAreaSelection(canvas, SelectedObject, CanSelectArea);
                SwitchOnTemplateWarningAndAreaNameLayers();
            }
        }

        /// <summary>
        /// Called when the handler leave the specified canvas.
        /// </summary>
        /// <param name="canvas">The canvas owns the handler.</param>
        public override void Exit(DrawingCanvas canvas)
        {
            base.Exit(canvas);

            if (canvas != null)
            {
                canvas.SendLayerToBack(LayerType.Area); // For Area ShapeCategory Backgroundimage is placed below Area shape layer.
                this.handler.ResetAreaSelection(canvas, selectedObject);

                ResetOpacityForCanvas(canvas);
                LayerInfoManager.Instance.GetLayerInfo(canvas.DrawingLayerController.ControllerType, LayerType.AreaName).LayerState = oldLayerState;
            }

            // The fields are cleared directly rather than through SelectedObject, so no restyling
            // runs, and they are cleared even when canvas was null.
            selectedObject = null;
            currentWorkingCanvas = null;
            clickedShape = null;
        }

        /// <summary>
        /// Called when Canvas is changed via Project navigation
        /// </summary>
        /// <param name="oldCanvas">The old FloorPlan of the Project.</param>
        /// <param name="newCanvas">The new FloorPlan of the Project.</param>
        public override void OnFloorChanged(DrawingCanvas oldCanvas, DrawingCanvas newCanvas)
        {
            // Nothing happens when the same canvas comes back. Otherwise order, opacity and area
            // styling are undone on the old floor and applied to the new one, with the working
            // canvas switched before the selected object's opacity is set.
            if (oldCanvas != newCanvas)
            {
                oldCanvas.SendLayerToBack(LayerType.Area); // For Area ShapeCategory Backgroundimage is placed below Area shape layer.
                ResetOpacityForCanvas(oldCanvas);

                handler.ResetAreaSelection(oldCanvas, SelectedObject);

                currentWorkingCanvas = newCanvas;

                SetOpacityForCanvas(newCanvas);
                SetOpacityForSelectedOject();
                handler.UpdateAreaSelection(newCanvas, SelectedObject, CanSelectArea);

                newCanvas.BringLayerToTop(LayerType.Area);
            }
        }

        /// <summary>
        /// Handles mouse click event
        /// </summary>
        /// <param name="canvas">The active canvas</param>
        /// <param name="e">The event arguments</param>
        public override void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // The popup handler gets the click first. Only a click it did not consume records the
            // container shape under the pointer for HandleMouseUp, and selection is cleared in
            // every case.
            e.Handled = handler.HandleMouseClick(canvas, e);

            if (!e.Handled)
            {
                clickedShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, e.GetPosition(canvas), SupportedFeatureType.Container) as IDrawableShape;
            }

            canvas.ClearSelection();
        }

        /// <summary>
        /// Handles mouseup event
        /// </summary>
        /// <param name="canvas">The active canvas</param>
        /// <param name="e">The mouse event arguments</param>
        public override void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            e.Handled = handler.HandleMouseUp(canvas, e);

            // Association is raised only for a left-button release over the same container shape
            // recorded at the click, when that shape is an area and the selection can control
            // areas remotely.
            if (!e.Handled && e.ChangedButton == MouseButton.Left && clickedShape != null && clickedShape == (DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, e.GetPosition(canvas), SupportedFeatureType.Container) as IDrawableShape) && clickedShape is AreaShape && SelectedObject is IRemoteAreaControllable)
            {
                canvas.RaiseDeviceAssociationCommand(clickedShape);
            }

            // Handled is overwritten last: true for a right-button release and false otherwise,
            // whatever the popup handler returned above.
            e.Handled = (e.ChangedButton == MouseButton.Right) ? true : false;
        }

        /// <summary>
        /// Updates the area shape while Area editing happens
        /// </summary>
        /// <param name="areaShape">The active AreaShape</param>
        internal void UpdateAreaSelection(AreaShape areaShape)
        {
            // Used while an area is being edited, to restyle just that shape with the same
            // selectability rule.
            handler.UpdateAreaSelection(areaShape, CanSelectArea);
        }

        /// <summary>
        /// True only when the selection is remote-area-controllable and the area's domain object
        /// lists it among its remote controllables. The parent graphical item must be a
        /// GraphicalArea or the cast throws.
        /// </summary>
        private bool CanSelectArea(AreaShape areaShape)
        {
            IRemoteAreaControllable remoteControllableObject = SelectedObject as IRemoteAreaControllable;
            return remoteControllableObject != null && ((GraphicalArea)areaShape.ParentGraphicalItem).AssociatedDomainObject.GetAllRemoteControllable().Contains(remoteControllableObject);
        }

        /// <summary>
        /// Shows the shape of the selected object at full opacity.
        /// </summary>
        internal void SetOpacityForSelectedOject()
        {
            // Needs both a selection and a working canvas. Only the visible shape of the object's
            // default graphical object is changed, and nothing happens if no such shape is found.
            if (SelectedObject != null && currentWorkingCanvas!=null)
            {
                GraphicalDomainObjectBase selectedDomainObject = SelectedObject.DefaultAssignedGraphicalObject;
                IDrawableShape drawbleShape = currentWorkingCanvas.GetAssociatedShapeFor(selectedDomainObject, LayerItemState.Visible);
                if (drawbleShape != null)
                {
                    drawbleShape.UpdateOpactity(OpacityOptions.Full, 1);
                }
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
                // The opacity settings are chosen by this handler's Type.
                LayerOpacityManager.Instance.ApplyLayerOpactiyFor(this.Type, canvas);
            }
        }

        /// <summary>
        /// These three layers are switched on for the floor-plan controller whatever the canvas is;
        /// Exit restores only the area-name layer.
        /// </summary>
        private void SwitchOnTemplateWarningAndAreaNameLayers()
        {
            LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.Warning).LayerState = LayerState.On;
            LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.RFIconIndicator).LayerState = LayerState.On;
            LayerInfoManager.Instance.GetLayerInfo(LayerControlerType.FloorPlan, LayerType.AreaName).LayerState = LayerState.On;
        }

        /// <summary>
        /// Resets bothe the FloorPlan and Device Canvas layers opacity to 1.
        /// </summary>
        /// <param name="canvas">Active Canvas for the Project</param>
        private void ResetOpacityForCanvas(DrawingCanvas canvas)
        {
            if (canvas != null)
            {
                canvas.ResetLayersOpacity();
            }
        }
    }

    /// <summary>
    /// Holds the press state between HandleMouseClick and HandleMouseUp: the area shape under a
    /// press made without Ctrl, and whether that press hit the area's name while a template warning
    /// icon was present. An RFI icon press opens its popup at once, while a name press only sets
    /// the flag and the mouse-over popup opens on a matching release.
    /// </summary>
    public class AreaShapePopupHandler
    {
        private AreaShape clickedAreaShape;
        private bool isClickedOnAreaNameShape = false;
        public bool HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            // A release counts only for the left button over the same area shape that was pressed.
            if ((e.ChangedButton == MouseButton.Left && clickedAreaShape != null && clickedAreaShape == GetClickedAreaShape(canvas, e)))
            {
                var currentPoint = e.GetPosition(canvas);

                // Every press condition is checked again at the release point, and Ctrl must still
                // be up. The flag is cleared once the popup opens; on any other outcome it stays
                // until the next press resets it.
                if (isClickedOnAreaNameShape && clickedAreaShape != null && clickedAreaShape.IsTemplateWarningIconPresent && !clickedAreaShape.IsPointOnRfiIcon(currentPoint) && clickedAreaShape.IsPointOnAreaNameShape(currentPoint) && !canvas.IsControlKeyDown())
                {
                    canvas.ClearSelection();
                    canvas.RaiseOpenMouseOverPopupCommand(clickedAreaShape.ParentGraphicalItem);
                    isClickedOnAreaNameShape = false;
                    return true;
                }
            }
            return false;
        }

        public bool HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            bool isHandled = false;
            // The name flag is reset on every press, but clickedAreaShape is updated only when
            // Ctrl is up.
            isClickedOnAreaNameShape = false;
            if (!canvas.IsControlKeyDown())
            {
                clickedAreaShape = GetClickedAreaShape(canvas, e);
                if (clickedAreaShape != null)
                {
                    var currentPoint = e.GetPosition(canvas);

                    // RFI popups open on the press and only when the canvas's selected handler
                    // type supports them. An RFI icon hit without that support cannot match the
                    // name check below, which excludes RFI icon points.
                    bool openRfiPopupOnClick = canvas.SelectedHandler != null && HandlerTypeExtensions.IsRFIPopupSupported(canvas.SelectedHandler.Type);
                    if (openRfiPopupOnClick && clickedAreaShape.IsPointOnRfiIcon(currentPoint))
                    {
                        canvas.ClearSelection();
                        canvas.RaiseOpenPopupCommand(clickedAreaShape);
                        isHandled = true;
                    }
                    else if (clickedAreaShape.IsTemplateWarningIconPresent && !clickedAreaShape.IsPointOnRfiIcon(currentPoint) && clickedAreaShape.IsPointOnAreaNameShape(currentPoint))
                    {
                        // The popup waits for HandleMouseUp, but returning true already stops
                        // AreaSelectionHandler from recording the shape for device association.
                        isClickedOnAreaNameShape = true;
                        isHandled = true;
                    }
                }
            }
            return isHandled;
        }

        internal void ResetAreaSelection(DrawingCanvas canvas, ProjectDomainObjectBase selectedItem)
        {
            // Does nothing without a canvas or a selection.
            if (canvas == null || selectedItem == null)
            {
                return;
            }

            var areaShapes = canvas.DrawingLayerController.GetVisualCollection(LayerType.Area).OfType<AreaShape>();
            var linkedShapes = areaShapes.Where(item => item.ParentGraphicalItem != null);
            // Grouping by area only drops shapes whose area is null; every remaining shape is
            // treated alike.
            IEnumerable<IGrouping<Area, AreaShape>> groupedShapes = linkedShapes.GroupBy(item => ((GraphicalArea)item.ParentGraphicalItem).AssociatedDomainObject).Where(grp => grp.Key != null);
            foreach (IGrouping<Area, AreaShape> areaGroup in groupedShapes)
            {
                foreach (AreaShape areaShape in areaGroup)
                {
                    // Transparent borders are allowed again and the normal border width is
                    // restored, undoing the width and border change made by UpdateAreaSelection.
                    areaShape.CanShowTransparentBorder = true;
                    ShowNormalBorderOnArea(areaShape);
                }
            }
        }

        private AreaShape GetClickedAreaShape(DrawingCanvas canvas, MouseButtonEventArgs e)
        {
            AreaShape clickedAreaShape = null;
            // Hit-tests shapes that support popups and returns the AreaShape that owns the hit
            // visual. The result is null when nothing is hit or the owner is not an AreaShape.
            var clickedShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(canvas, e.GetPosition(canvas), SupportedFeatureType.Popup) as System.Windows.Media.DrawingVisual;
            if (clickedShape != null)
                clickedAreaShape = clickedShape?.Parent as AreaShape;
            return clickedAreaShape;
        }

        /// <summary>
        /// Forgets the press state, so a later release cannot open a popup.
        /// </summary>
        public void Reset()
        {
            clickedAreaShape = null;
            isClickedOnAreaNameShape = false;
        }

        internal void UpdateAreaSelection(DrawingCanvas canvas, ProjectDomainObjectBase selectedItem, Func<AreaShape, bool> canSelect)
        {
            if (canvas != null && selectedItem != null)
            {
                var shape = canvas.DrawingLayerController.GetVisualCollection(LayerType.Area).OfType<AreaShape>();
                var shapeItems = shape.Where(shape => shape.ParentGraphicalItem != null);
                // Uses the same filtering as ResetAreaSelection. Transparent borders are turned
                // off before canSelect decides each shape's style.
                IEnumerable<IGrouping<Area, AreaShape>> groupedShapes = shapeItems.GroupBy(areaShape => ((GraphicalArea)areaShape.ParentGraphicalItem).AssociatedDomainObject).Where(grp => grp.Key != null);
                foreach (IGrouping<Area, AreaShape> areaGroup in groupedShapes)
                {
                    foreach (AreaShape areaShape in areaGroup)
                    {
                        areaShape.CanShowTransparentBorder = false;
                        UpdateAreaSelection(areaShape, canSelect);
                    }
                }
            }
        }

        private void ShowSelectionBorderOnArea(AreaShape shape)
        {
            shape.LineWidth = FloorPlanShapeConfigurationManager.Instance.AreaShapeConfigration.areaName.Border.SelectionBorderWidth;
            // Refreshed so the new width is drawn at once.
            shape.RefreshDrawing();
        }

        private void ShowNormalBorderOnArea(AreaShape shape)
        {
            shape.LineWidth = FloorPlanShapeConfigurationManager.Instance.AreaShapeConfigration.areaName.Border.BorderWidth;
            shape.RefreshDrawing();
        }

        internal void UpdateAreaSelection(AreaShape areaShape, Func<AreaShape, bool> canSelect)
        {
            // Selectable areas get full border opacity and the selection border width. All others
            // get border opacity 0.2 and the normal width.
            if (canSelect.Invoke(areaShape))
            {
                areaShape.UpdateOpactity(OpacityOptions.Border, 1);
                ShowSelectionBorderOnArea(areaShape);
            }
            else
            {
                areaShape.UpdateOpactity(OpacityOptions.Border, 0.2);
                ShowNormalBorderOnArea(areaShape);
            }
        }
    }
}
