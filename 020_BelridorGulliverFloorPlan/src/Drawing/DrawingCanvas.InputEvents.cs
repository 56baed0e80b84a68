/*
 * Passes pointer, keyboard and focus events to the active handler (SelectedHandler, used as
 * IShapeHandler or ShadeHandlerBase), picks the shape for a context menu, tracks hover, and lists
 * the layered visuals and highlighting of area shapes. Most pointer events reach the handler only
 * when the pointer is outside the restricted area, the event is unhandled and
 * IfClickedOnCalloutShape is false. A right-button release whose MouseUp the handler leaves
 * unhandled, or Shift+F10, Ctrl+Shift+F10 or the Apps key, chooses one shape, updates the
 * selection and raises the context menu command. lastClickedPoint is written on right mouse down
 * and on soft single click, and read by single click. lastMouseOverReferenceShape holds the one
 * shape flagged as hovered.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public sealed partial class DrawingCanvas : Canvas, IShape, IDisposable, ICanvas, IContainerShape, IRestrictable
    {
        #region Event Handlers

        /// <summary>
        /// Runs from DrawingCanvas_MouseUp only after the handler's HandleMouseUp left the event
        /// unhandled. How the shape under the pointer is chosen depends on the handler type; every
        /// branch ends in SelectShapeAndRaiseOpenContextMenu, so a null shape clears the selection
        /// but still raises the menu command.
        /// </summary>
        private void UpdateSelectedShapesOnRightClick(MouseButtonEventArgs e)
        {
            if (e.Handled != true && e.ChangedButton == MouseButton.Right)
            {
                IDrawableShape firstShape = null;
                // Area, area template and riser handlers prefer a container shape under the
                // pointer and fall back to any shape that supports ContextMenu.
                if (SelectedHandler != null &&
                    (SelectedHandler.Type.IsAreaHandler() ||
                    SelectedHandler.Type == HandlerType.AreaTemplate ||
                    SelectedHandler.Type == HandlerType.Riser))
                {
                    firstShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstContainerOrAnyShapeOnPoint(this, e.GetPosition(this), SupportedFeatureType.ContextMenu) as IDrawableShape;
                }
                else if (SelectedHandler != null && SelectedHandler.Type == HandlerType.PowerAssignment)
                {
                    // Power assignment lets the handler decide which shapes count as selected and
                    // takes the first.
                    firstShape = SelectedHandler.GetSelectedShapes(e, this).FirstOrDefault();
                }
                else if (SelectedHandler != null && (SelectedHandler.Type == HandlerType.Zoning || SelectedHandler.Type == HandlerType.Daylighting))
                {
                    var supportedFeatureType = SelectedHandler.Type == HandlerType.Zoning ? SupportedFeatureType.ZoneAssignment : SupportedFeatureType.DaylightAssignment;
                    // With an empty selection, or if any selected shape lacks ContextMenu support,
                    // firstShape stays null and the selection is cleared.
                    if (SelectedShapes.Any() && SelectedShapes.All(shape => (shape.SupportedFeatureType & SupportedFeatureType.ContextMenu) == SupportedFeatureType.ContextMenu))
                    {
                        firstShape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(this, e.GetPosition(this), supportedFeatureType | SupportedFeatureType.Container) as IDrawableShape;
                    }
                }
                else
                {
                    // With no handler or any other handler type, every context-menu shape under
                    // the point is ranked by GetShapePriorityForOpeningContextMenu.
                    var allShapesOrdered = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesOnPointOrderBy(this, e.GetPosition(this), SupportedFeatureType.ContextMenu, GetShapePriorityForOpeningContextMenu).OfType<IDrawableShape>();
                    firstShape = allShapesOrdered.FirstOrDefault();
                    // A device coverage shape gives way to the first ranked shape on a
                    // non-coverage layer; if there is none, the coverage shape is kept.
                    if (firstShape != null && firstShape.LayerType.IsLayerForDeviceCoverage())
                    {
                        var nextShape = allShapesOrdered.FirstOrDefault(shape => shape != firstShape && !shape.LayerType.IsLayerForDeviceCoverage());
                        firstShape = nextShape == null ? firstShape : nextShape;
                    }
                }

                // Only a shape that is already selected and valid for snapping becomes the
                // snapping source.
                if (firstShape != null && firstShape.IsSelected && Singleton<SnappingUtility>.Instance.IsValidForSnap(firstShape))
                {
                    Singleton<SnappingUtility>.Instance.SnappingSource = firstShape;
                }
                // A link direction arrow stands for its parent connection. If that connection is
                // on the ParamOverlay layer, the selection is cleared and the menu is raised with
                // no shape.
                if (firstShape is LinkDirectionShape)
                {
                    firstShape = (firstShape as LinkDirectionShape).ParentConnectionShape;
                    if (firstShape.LayerType != LayerType.ParamOverlay)
                    {
                        SelectShapeAndRaiseOpenContextMenu(firstShape);
                        return;
                    }
                    else
                    {
                        ClearSelection();
                        RaiseShowContextMenuCommand(null);
                        return;
                    }
                }
                SelectShapeAndRaiseOpenContextMenu(firstShape);
            }
        }

        /// <summary>
        /// Ranks containers as 1 and all other shapes as 0. Flags Container|ContextMenu give 1;
        /// ContextMenu alone gives 0.
        /// </summary>
        private uint GetShapePriorityForOpeningContextMenu(SupportedFeatureType featureType)
        {
            uint priority = 0;
            if ((featureType & SupportedFeatureType.Container) == SupportedFeatureType.Container)
            {
                priority = 1;
            }

            return priority;
        }

        private void UpdateSelectedShapesOnKeyDown(KeyEventArgs e)
        {
            // WPF reports F10 pressed with a modifier as Key.System, so SystemKey is checked. The
            // Apps key needs no modifier. No hit test runs here; the first selected shape, or
            // none, is used.
            if (e.Handled == false && ((e.SystemKey == Key.F10 && (Keyboard.Modifiers == ModifierKeys.Shift || Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Shift))) || e.Key == Key.Apps))
            {
                IDrawableShape firstShape = null;
                firstShape = SelectedShapes.FirstOrDefault();
                SelectShapeAndRaiseOpenContextMenu(firstShape);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (SelectedHandler != null)
            {
                (SelectedHandler as IShapeHandler).HandleKeyUp(this, e);
            }

            base.OnKeyUp(e);
        }

        /// <summary>
        /// A shape already in the selection keeps the whole selection, so a multi-selection
        /// survives. Any other shape replaces the selection, but it is added only if the handler
        /// allows selection and the shape supports Selection. The menu command is raised with the
        /// shape even when it was not added.
        /// </summary>
        private void SelectShapeAndRaiseOpenContextMenu(IDrawableShape firstShape)
        {
            firstShape = UpdateFirstShape(firstShape);
            if (firstShape == null)
            {
                ClearSelection();
            }
            else if (!SelectedShapes.Contains(firstShape))
            {
                ClearSelection();
                if (SelectedHandler == null || SelectedHandler.Type.DoesSupportsShapeSelection())
                {
                    if ((firstShape.SupportedFeatureType & SupportedFeatureType.Selection) == SupportedFeatureType.Selection)
                    {
                        ObservableSelectedShapes.Add(firstShape);
                    }
                }
            }
            RaiseShowContextMenuCommand(firstShape);
        }

        /// <summary>
        /// For a SelectableChild shape, a selected shape with the same ParentGraphicalItem is used
        /// instead. This makes right-clicking a sibling part keep the existing selection.
        /// </summary>
        private IDrawableShape UpdateFirstShape(IDrawableShape firstShape)
        {
            if (firstShape != null && (firstShape.SupportedFeatureType & SupportedFeatureType.SelectableChild) == SupportedFeatureType.SelectableChild &&
                SelectedShapes.Any(shape => shape.ParentGraphicalItem == firstShape.ParentGraphicalItem))
            {
                firstShape = SelectedShapes.First(shape => shape.ParentGraphicalItem == firstShape.ParentGraphicalItem);
            }
            return firstShape;
        }

        /// <summary>
        /// Starts a revertable operation on each given shape in turn; the overload without
        /// arguments applies it to the current selection.
        /// </summary>
        internal void StartRevertableOperationOnSelectedShape(IEnumerable<IDrawableShape> selectedShapes)
        {
            foreach (var shape in selectedShapes)
            {
                shape.StartRevertableOperation();
            }
        }
        internal void StartRevertableOperationOnSelectedShape()
        {
            StartRevertableOperationOnSelectedShape(SelectedShapes);
        }

        /// <summary>
        /// Makes the canvas focusable and focuses it once loaded so key events reach it, then shows
        /// the active handler's cursor.
        /// </summary>
        private void DrawingCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            Style = FindResource("DrawingCanvasStyle") as System.Windows.Style;
            Focusable = true;
            Focus();
            if (SelectedHandler != null)
            {
                SetCursor(SelectedHandler.Cursor);
            }
        }

        private bool IfClickedOnCalloutShape()
        {
            return IfClickedOnCalloutShape(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this));
        }

        /// <summary>
        /// Returning true makes callers skip the handler. It is true whenever there is no handler,
        /// and for stamp or draw handlers when a selectable shape on an EDU callout layer is under
        /// the point.
        /// </summary>
        private bool IfClickedOnCalloutShape(Point clickPosition)
        {
            var selectedCalloutShape = DrawingUtilityFactory.GetDrawingUtility.GetAllShapesOnPoint(this, clickPosition, SupportedFeatureType.Selection).OfType<IDrawableShape>().FirstOrDefault(shape => shape.LayerType.IsLayerForEDUCallout());
            return SelectedHandler == null || (SelectedHandler.Type.IsStampOrDrawHandler() && selectedCalloutShape != null);
        }

        /// <summary>
        /// Left button goes to HandleMouseClick, and middle button goes to HandleMouseWheel, whose
        /// result marks the event handled. Right button only stores lastClickedPoint, because
        /// right-button work happens on mouse up and single click.
        /// </summary>
        private void DrawingCanvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsPointInRistrictedArea(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this)) &&
                !IfClickedOnCalloutShape() && e.Handled != true && SelectedHandler != null)
            {
                // Shade handlers and the middle button keep callout popups open and leave focus
                // unchanged.
                if (!(SelectedHandler is ShadeHandlerBase) && e.ChangedButton != MouseButton.Middle)
                {
                    RemoveAllCallOutPopup();
                    Focus();
                }
                IShapeHandler handler = SelectedHandler as IShapeHandler;
                if (e.ChangedButton == MouseButton.Left)
                {
                    handler.HandleMouseClick(this, e);
                }
                else if (e.ChangedButton == MouseButton.Middle)
                {
                    e.Handled = handler.HandleMouseWheel();
                }
                else if (e.ChangedButton == MouseButton.Right)
                {
                    lastClickedPoint = Mouse.GetPosition(this);
                }
            }
        }

        /// <summary>
        /// Only ShadeHandlerBase handlers receive double clicks.
        /// </summary>
        private void DrawingCanvas_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!IsPointInRistrictedArea(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this)) && e.Handled != true)
            {
                ShadeHandlerBase handler = SelectedHandler as ShadeHandlerBase;
                if (!IfClickedOnCalloutShape() && handler != null)
                {
                    handler.HandleMouseDoubleClick(this, e);
                }
            }
        }

        private void DrawingCanvas_MouseSingleClick(object sender, MouseButtonEventArgs e)
        {
            if (!IsPointInRistrictedArea(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this)) && e.Handled != true)
            {
                ShadeHandlerBase handler = SelectedHandler as ShadeHandlerBase;
                // Tests for a callout at lastClickedPoint, the stored press position, rather than
                // at the current pointer position.
                if (!IfClickedOnCalloutShape(lastClickedPoint) && handler != null)
                {
                    handler.HandleMouseSingleClick(this, e);
                }
            }
        }

        private void DrawingCanvas_MouseSoftSingleClick(object sender, MouseButtonEventArgs e)
        {
            if (!IsPointInRistrictedArea(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this)) && e.Handled != true)
            {
                // Stores the position so a later single click tests the callout at the same point.
                lastClickedPoint = Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this);
                ShadeHandlerBase handler = SelectedHandler as ShadeHandlerBase;
                if (!IfClickedOnCalloutShape() && handler != null)
                {
                    RemoveAllCallOutPopup();
                    Focus();
                    handler.HandleMouseSoftSingleClick(this, e);
                }
            }
        }

        private void DrawingCanvas_MouseMove(object sender, MouseEventArgs e)
        {
            if (!IsPointInRistrictedArea(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this)) && e.Handled != true && SelectedHandler != null)
            {
                (SelectedHandler as IShapeHandler).HandleMouseMove(this, e);
                // Hover is updated after the handler has seen the move.
                EnableReferenceOnMouseMove(e.GetPosition(this));
            }
        }

        /// <summary>
        /// Keeps at most one shape flagged IsMouseDirectlyOver. The previous flag is cleared before
        /// the new hit test, so moving onto empty space leaves nothing flagged.
        /// </summary>
        private void EnableReferenceOnMouseMove(Point pointOnCanvas)
        {
            if (lastMouseOverReferenceShape != null)
            {
                lastMouseOverReferenceShape.IsMouseDirectlyOver = false;
            }
            var updatedshape = DrawingUtilityFactory.GetDrawingUtility.GetFirstShapeOnPoint(this,
                pointOnCanvas, SupportedFeatureType.Selection | SupportedFeatureType.Connection) as IDrawableShape;
            // Area shapes never get the hover flag.
            lastMouseOverReferenceShape = updatedshape is AreaShape ? null : updatedshape;
            if (lastMouseOverReferenceShape != null)
            {
                lastMouseOverReferenceShape.IsMouseDirectlyOver = true;
            }
        }

        /// <summary>
        /// Unlike the other pointer handlers, this does not check the restricted area.
        /// </summary>
        private void DrawingCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled != true && SelectedHandler != null)
            {
                (SelectedHandler as IShapeHandler).HandleMouseUp(this, e);
                if (e.Handled != true)
                {
                    // Skips context-menu selection when the release comes from a view inside an
                    // open callout popup.
                    if (!(IsCallOutPopUpOpen() && e.Source is ICallOutView))
                    {
                        UpdateSelectedShapesOnRightClick(e);
                    }
                }
            }
        }
        private void DrawingCanvas_KeyDown(object sender, KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        /// <summary>
        /// Tells the handler about lost capture whatever the pointer position is.
        /// </summary>
        private void DrawingCanvas_LostMouseCapture(object sender, MouseEventArgs e)
        {
            if (SelectedHandler != null)
            {
                (SelectedHandler as IShapeHandler).HandleLostMouseCapture(this);
            }
        }

        /// <summary>
        /// Only the AerialSelect handler takes wheel input. For any other handler the event stays
        /// unhandled and continues routing.
        /// </summary>
        private void DrawingCanvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!IsPointInRistrictedArea(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this)) &&
                SelectedHandler != null && SelectedHandler.Type == HandlerType.AerialSelect)
            {
                IShapeHandler handler = SelectedHandler as IShapeHandler;
                e.Handled = handler.HandleMouseWheel();
            }
        }

        private void DrawingCanvas_MouseLeave(object sender, MouseEventArgs e)
        {
            IShapeHandler handler = SelectedHandler as IShapeHandler;
            if (handler != null)
            {
                handler.HandleMouseLeave(this, e);
            }
        }

        private void DrawingCanvas_MouseEnter(object sender, MouseEventArgs e)
        {
            IShapeHandler handler = SelectedHandler as IShapeHandler;
            if (handler != null)
            {
                handler.HandleMouseEnter(this, e);
            }
        }

        private void DrawingCanvas_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Losing keyboard focus inside the canvas closes all callout popups before the handler
            // is told.
            if ((bool)e.NewValue == false)
            {
                ExitAllCallOutPopup();
            }
            IShapeHandler handler = SelectedHandler as IShapeHandler;
            if (handler != null)
            {
                handler.HandleKeyboardFocusWithinChanged(this, e);
            }
        }

        /// <summary>
        /// Handler refresh and cursor update are skipped while the pan shortcut is active or the
        /// pointer is in the restricted area. Selected shapes are redrawn in every case, iterating
        /// over a copied list.
        /// </summary>
        public void HandleCanvasStateChange(double scaleLevel, double opacity)
        {
            IShapeHandler handler = SelectedHandler as IShapeHandler;
            if (IsPanShortcutActive == false && handler != null && !IsPointInRistrictedArea(Singleton<ServiceLocator>.Instance.GetMouseOperationService().GetPosition(this)))
            {
                handler.HandleCanvasStateChange(scaleLevel, opacity, this);
                SetCursor(handler.Cursor);
            }
            SelectedShapes.ToList().ForEach(shape => shape.RefreshDrawing());
        }

        #endregion Event Handlers

        #region Layer Integration

        /// <summary>
        /// Must match the indexing in GetVisualChild, which covers layered visuals and then
        /// NonLayerChildren.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index < 0)
                throw new ArgumentOutOfRangeException("index");

            Visual result;
            // Layered visuals come first. When the controller returns false, the index it leaves
            // in place is used as a position in NonLayerChildren.
            if (drawingLayerController.TryGetElementAtOrBeyond(ref index, out result))
            {
                return result;
            }
            if (index >= NonLayerChildren.Count)
                throw new ArgumentOutOfRangeException("index");

            return NonLayerChildren[index];
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            // Adding or removing a UIElement drops the cached nonLayerChildren so stale elements
            // are not returned.
            if (visualAdded is UIElement || visualRemoved is UIElement)
                nonLayerChildren = null;
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
        }

        public List<LayerInfo> GetLayerInfosInOrder()
        {
            return drawingLayerController.GetLayerInfosInOrder();
        }

        private void CreateLayersInOrder(List<LayerInfo> layerInfos)
        {
            drawingLayerController.CreateLayersInOrder(layerInfos);
        }

        public bool IsPointWithinCanvas(Point referencePoint)
        {
            // Bounds are inclusive and in canvas coordinates: a point at (ActualWidth, 0) counts
            // as inside.
            return 0 <= referencePoint.X && referencePoint.X <= ActualWidth && 0 <= referencePoint.Y && referencePoint.Y <= ActualHeight;
        }

        public void MoveToLayer(IDrawableShape shape, LayerType? layerType = null, bool isPermanentMovement = false)
        {
            // With no layer type given, the shape is moved within its current layer type.
            var layerTypeToMove = layerType != null ? layerType.Value : shape.LayerType;

            drawingLayerController.MoveToLayer(shape, layerTypeToMove, isPermanentMovement);
        }

        #endregion Layer Integration

        #region Shape Hightlighting
        private void ClearAdditionalShapeHighlighting()
        {
            // Clears the highlight on every visual of every Area layer, in all item states.
            foreach (IDrawableShape shape in drawingLayerController.Layers.Where(layer => layer.Key.Type == LayerType.Area).SelectMany(layer => layer.Value.GetVisuals(LayerItemState.All)))
            {
                shape.IsHighlighted = false;
            }
        }

        /// <summary>
        /// Finds the distinct, not-deleted areas that own the changed shapes, then sets
        /// isHighlighted on every Area-layer shape assigned to those areas.
        /// </summary>
        private void SetAdditionalShapeHighlighting(IEnumerable<IDrawableShape> updatedShapes, bool isHighlighted)
        {
            IEnumerable<Area> newlySelectedAreas = updatedShapes
                .Where(shape => shape.ParentGraphicalItem != null &&
                               !shape.ParentGraphicalItem.IsDeleted && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
                .Select(shape => (shape.ParentGraphicalItem as GraphicalArea).AssociatedDomainObject).Distinct();

            // When no changed shape belongs to an area, all area highlighting is cleared, even
            // when isHighlighted is true.
            if (newlySelectedAreas.Count() == 0)
            {
                ClearAdditionalShapeHighlighting();
                return;
            }

            IEnumerable<IDrawableShape> areaShapeList = drawingLayerController.Layers.Where(layer => layer.Key.Type == LayerType.Area).
                SelectMany(layer => layer.Value.GetVisuals(LayerItemState.All));

            foreach (Area newlySelectedArea in newlySelectedAreas)
            {
                IEnumerable<IDrawableShape> areaShapeListInArea = areaShapeList.Where(shape => newlySelectedArea.AssignedGraphicalObjectReadOnlyCollection.Contains(shape.ParentGraphicalItem));

                // Removing highlight skips an area while any of its shapes is still selected. For
                // example, deselecting one of two selected shapes in the same area leaves that
                // area highlighted.
                if (!isHighlighted && areaShapeListInArea.Any(shape => SelectedShapes.Contains(shape)))
                {
                    continue;
                }

                foreach (IDrawableShape shape in areaShapeListInArea)
                {
                    shape.IsHighlighted = isHighlighted;
                }
            }
        }
        #endregion

    }
}
