/*
 * Serves as the floor-plan canvas: it maps domain objects to the drawn shapes on their layers, and
 * reads or sets which areas are selected. Snapping requests pass to the snapping engine when one
 * is present. Key presses go to the selected handler before the selected shapes are updated.
 * Unassigned device shapes are kept in a list that is rotated so repeated lookups spread across
 * them. Dispose and ExitRestrictedMode release subscriptions, handlers and overlay shapes in a
 * fixed order so that no events reach half-released state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Grouping;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using MouseButton = System.Windows.Input.MouseButton; // 'MouseActionType' is used

#nullable enable

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    /// Abstract drawing surface for Floor Plan
    /// </summary>
    public sealed partial class DrawingCanvas : Canvas, IShape, IDisposable, ICanvas, IContainerShape, IRestrictable
    {
        #region Public Methods

        public IEnumerable<Area> GetSelectedAreas()
        {
            // Keeps only live area shapes and maps each to its domain area. Distinct collapses
            // several selected shapes that belong to the same area, so two shapes of one area
            // yield a single entry. An empty selection gives an empty list.
            var selectedAreas = SelectedShapes.Where(shape => shape.ParentGraphicalItem != null && !shape.ParentGraphicalItem.IsDeleted && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
                                              .Select(shape => ((GraphicalArea)shape.ParentGraphicalItem)!.AssociatedDomainObject)
                                              .Distinct()
                                              .ToList();

            return selectedAreas;
        }

        public void SelectAreas(IEnumerable<Area> areas)
        {
            // Searches every layer item state, so the area's shape can be found even when it is
            // not currently visible.
            var areaShapes = drawingLayerController.GetVisualCollection(LayerItemState.All)
                                                   .Where(shape => shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area).ToList();

            var selectedShapes = new List<IDrawableShape>();

            foreach (Area area in areas)
            {
                // Takes the first shape whose parent item is one of the area's assigned graphical
                // objects. Deleted items are not filtered out here.
                var shape = areaShapes.FirstOrDefault(shape => area.AssignedGraphicalObjectReadOnlyCollection.Contains(shape.ParentGraphicalItem));
                // Areas with no drawn shape are skipped silently. An area passed twice adds its
                // shape twice.
                if (shape != null)
                {
                    selectedShapes.Add(shape);
                }
            }

            SelectShapes(selectedShapes, true);
        }

        /// <summary>
        /// Raise command to update the shapes properties.
        /// </summary>
        /// <param name="selectedShapes"> collection of selected shapes.</param>
        /// <param name="canGang">whether objects can be ganged based on the action performed.</param>
        public void RaiseShapeRotatedCommand(IEnumerable<IDrawableShape> selectedShapes, bool canGang)
        {
            // ToList takes a snapshot of the container shapes before updating them, so the loop
            // does not enumerate the caller's sequence while the updates run. The flag test
            // requires the Container bit to be set.
            foreach (var shape in selectedShapes.Where(shape => (shape.SupportedFeatureType & SupportedFeatureType.Container) == SupportedFeatureType.Container).ToList())
            {
                // Container shapes get an update with no points, the dummy point and
                // ShapeUpdateType.None before the rotation command runs.
                RaiseShapeUpdatedCommand(shape, [], DummyPoint, canGang, ShapeUpdateType.None);
            }

            if (ShapeRotatedCommand != null)
            {
                // The command receives every selected shape, not only the containers updated
                // above. If no command is set, nothing further happens.
                ShapeRotatedCommand.Execute(selectedShapes);
            }
        }

        public void RefreshSelectedShapesFor(SupportedFeatureType supportedFeatureType)
        {
            // The test requires every bit of the argument to be set. Passing Selection combined
            // with Edit refreshes only shapes that support both.
            foreach (IDrawableShape shape in SelectedShapes.Where(shape => (shape.SupportedFeatureType & supportedFeatureType) == supportedFeatureType))
            {
                shape.RefreshDrawing();
            }
        }

        /// <summary>
        /// Returns the associated drawable(visual) shape for the given <paramref name="graphicalDomainObject"/> .
        /// The search is limited to the layers which build the <paramref name="layerItemState"/> .
        /// </summary>
        /// <param name="graphicalDomainObject"></param>
        /// <returns>null if no shape found, drawable shape</returns>
        public IDrawableShape? GetAssociatedShapeFor(GraphicalDomainObjectBase graphicalDomainObject, LayerItemState layerItemState)
        {
            IDrawableShape? shape = null;
            // Item types not listed below keep LayerType.Other, so only that layer is searched for
            // them.
            LayerType layerType = LayerType.Other;
            switch (graphicalDomainObject.GraphicalItemType)
            {
                case GraphicalItemType.Area:
                    layerType = LayerType.Area;
                    break;
                case GraphicalItemType.FixtureAssignment:
                    var variableType = DrawingShapeCreator.GetLayerTypeForFixture(((GraphicalFixtureAssignment)graphicalDomainObject).AssociatedDomainObject.AssignedFixture);
                    // When the fixture gives no layer type, the shape is looked for on the general
                    // Fixture layer.
                    layerType = variableType.HasValue ? variableType.Value : LayerType.Fixture;
                    break;
                case GraphicalItemType.SmartLamp:
                    var variableType1 = DrawingShapeCreator.GetLayerTypeForFixture(((GraphicalSmartLamp)graphicalDomainObject).AssociatedFixture);
                    layerType = variableType1.HasValue ? variableType1.Value : LayerType.Fixture;
                    break;
                case GraphicalItemType.SwitchLegGroup:
                    var variableType2 = DrawingShapeCreator.GetLayerTypeForFixture(((GraphicalSwitchLegGroup)graphicalDomainObject).AssociatedDomainObject.AssociatedFixtureGroup);
                    layerType = variableType2.HasValue ? variableType2.Value : LayerType.Fixture;
                    break;
                case GraphicalItemType.Enclosure:
                    GraphicalEnclosure? parentGraphicalEnclosure = graphicalDomainObject as GraphicalEnclosure;
                    var modelInfos = new List<InfoObjects.ModelInfo.ModelInfo>();
                    InfoObjects.ModelInfo.ModelInfo enclosureModelInfo = parentGraphicalEnclosure!.AssociatedDomainObject.ModelInfo;
                    modelInfos.Add(enclosureModelInfo);
                    // DIN-rail panels and device containers add their devices' model infos to the
                    // enclosure's own, so the layer is chosen from all of them together.
                    if (parentGraphicalEnclosure!.IsLVOrQSDinRailPanel() || parentGraphicalEnclosure!.IsDeviceContainer())
                    {
                        modelInfos.AddRange(parentGraphicalEnclosure!.AssociatedDomainObject.ObservableEnclosureDevices.Select(ed => ed.ModelInfo));
                    }

                    layerType = DrawingShapeCreator.GetLayerType(modelInfos, DrawingType.DrawingOnCanvas);
                    break;
                case GraphicalItemType.ControlStation:
                    layerType = DrawingShapeCreator.GetLayerType((graphicalDomainObject as GraphicalControlStation)!.AssociatedDomainObject.ObservableControlStationDevices.Select(csd => csd.ModelInfo), DrawingType.DrawingOnCanvas);
                    break;
                case GraphicalItemType.Sensor:
                    GraphicalSensor? parentGraphicalSensor = graphicalDomainObject as GraphicalSensor;
                    layerType = DrawingShapeCreator.GetLayerType([parentGraphicalSensor!.AssociatedDomainObject.ModelInfo], DrawingType.DrawingOnCanvas);
                    break;
                case GraphicalItemType.Room:
                    layerType = LayerType.Room;
                    break;
                case GraphicalItemType.SheetConnection:
                    layerType = LayerType.SheetConnection;
                    break;
                case GraphicalItemType.Link:
                    layerType = LayerType.CableConnection;
                    break;
                case GraphicalItemType.Annotation:
                    layerType = LayerType.Annotation;
                    break;
            }

            // The layer info depends on both the controller type and the layer type, so the same
            // layer type can resolve to different layers under different controllers.
            LayerInfo sheetLayerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(drawingLayerController.ControllerType, layerType);

            // If this controller has no such layer, the method returns null without searching the
            // other layers.
            if (drawingLayerController.Layers.ContainsKey(sheetLayerInfo))
            {
                foreach (IDrawableShape drawingShape in drawingLayerController.Layers[sheetLayerInfo].GetVisuals(layerItemState))
                {
                    // The shape is matched by comparing its parent item with the given object, and
                    // the first match ends the search.
                    if (drawingShape.ParentGraphicalItem == graphicalDomainObject)
                    {
                        shape = drawingShape;
                        break;
                    }
                }
            }

            return shape;
        }

        /// <summary>
        /// Returns the visual for the provided <paramref name="connection"/>.
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public LinkConnectionShapeBase? GetLinkConnectionShapeFor(IConnection? connection)
        {
            LinkConnectionShapeBase? linkConnectionShape = null;

            // A null connection returns null and skips the layer lookup entirely.
            if (connection != null)
            {
                // Only the first ConnectionToLink layer found is searched.
                Layer? linkConnectionLayer = drawingLayerController.Layers.Where(layer => layer.Key.Type == LayerType.ConnectionToLink).Select(layer => layer.Value).FirstOrDefault();
                if (linkConnectionLayer != null)
                {
                    linkConnectionShape = linkConnectionLayer.GetVisuals(LayerItemState.All)
                                                             .OfType<LinkConnectionShapeBase>()
                                                             .FirstOrDefault(visual => visual.Connection == connection);
                }
            }

            return linkConnectionShape;
        }

        /// <summary>
        /// Returns TTapShape for the provided <paramref name="graphicalItem"/>.
        /// </summary>
        /// <param name="graphicalItem"></param>
        /// <returns></returns>
        public TTapShape? GetTTapShape(GraphicalObjectBase graphicalItem)
        {
            TTapShape? tTapShape = null;

            var tTapLayer = drawingLayerController.Layers.Where(layer => layer.Key.Type == LayerType.TTap).Select(layer => layer.Value).FirstOrDefault();
            if (tTapLayer != null)
            {
                tTapShape = tTapLayer.GetVisuals(LayerItemState.All)
                                     .OfType<TTapShape>()
                                     .FirstOrDefault(shape => shape.CanExistWithoutDomainObject == false && shape.ParentGraphicalItem == graphicalItem);
            }

            return tTapShape;
        }

        /// <summary>
        /// Snaps the object on move based on the parameters
        /// </summary>
        /// <param name="shape">shape to be snapped</param>
        /// <param name="destinationPoint">Current Mouse point</param>
        /// <param name="mouseOffset">Initial point on the shape where the mouse was clicked.</param>
        /// <returns></returns>
        public Point SnapObjectOnMove(IDrawableShape shape, Point destinationPoint, Point mouseOffset = default, IDrawableShape? shapeToBeremoved = null)
        {
            // Snapping happens only when a handler is selected as well as when an engine exists.
            // Otherwise the mouse point is returned unchanged.
            if (snappingEngine != null && SelectedHandler != null)
            {
                destinationPoint = snappingEngine.SnapObjectOnMove(this, shape, destinationPoint, mouseOffset, shapeToBeremoved);
            }

            return destinationPoint;
        }

        public Point SnapObjectOnMove(MouseEventArgs e, AngularSnappingData angularSnappingData, IDrawableShape ghostImage, int rotationStep = 15, IEnumerable<AngularSnapZone>? angularSnapZones = null)
        {
            // The fallback result is the mouse position relative to this canvas. Unlike the
            // overload above, this one does not require a selected handler.
            Point destinationPoint = e.GetPosition(this);
            if (snappingEngine != null)
            {
                destinationPoint = snappingEngine.SnapObjectOnMove(this, e, angularSnappingData, ghostImage, rotationStep, angularSnapZones);
            }

            return destinationPoint;
        }

        public Point SnapObjectOnMove(Point pointToSnap, Point referencePoint, out bool isSnapped)
        {
            // With no engine, the input point is returned and isSnapped stays false.
            Point snappedPoint = pointToSnap;
            isSnapped = false;

            if (snappingEngine != null)
            {
                // The engine receives the current floor plan scale factor along with the two
                // points.
                snappedPoint = snappingEngine.SnapObjectOnMove(FloorPlanScaleFactorProvider.FloorPlanScaleFactor, pointToSnap, referencePoint, out isSnapped);
            }

            return snappedPoint;
        }

        /// <summary>
        /// Clear the snapping.
        /// </summary>
        public void ClearSnapping()
        {
            if (snappingEngine != null)
            {
                snappingEngine.ClearSnapping();
            }
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            // The active tool handles the key before the selection is updated from it.
            if (SelectedHandler != null)
            {
                (SelectedHandler as IShapeHandler)!.HandleKeyDown(this, e);
            }

            UpdateSelectedShapesOnKeyDown(e);
        }
        private void AddUnassignedDeviceShape(IDrawableShape? shape)
        {
            // Shapes with no parent item, or shapes already listed, are not added. Because of this
            // check, the lookup below can read ParentGraphicalItem for entries added through this
            // method.
            if (shape != null && shape.ParentGraphicalItem != null && !UnassignedDevicesShapes.Contains(shape))
            {
                UnassignedDevicesShapes.Add(shape);
            }
        }

        private void RemoveUnassignedDeviceShape(IDrawableShape shape)
        {
            // Shapes not in the list are ignored.
            if (UnassignedDevicesShapes.Contains(shape))
            {
                UnassignedDevicesShapes.Remove(shape);
            }
        }
        public IDrawableShape? GetUnassignedDeviceShape(GraphicalSheet parentFloor)
        {
            var shapeFound = UnassignedDevicesShapes.FirstOrDefault(shape => shape.ParentGraphicalItem!.DefaultParentFloor == parentFloor);

            // Moving the found shape to the end rotates the list. For example, given [A(floor1),
            // B(floor1), C(floor2)], a request for floor1 returns A and leaves [B, C, A], so the
            // next request for floor1 returns B.
            if (shapeFound != null) // Shuffle the list so that we use all the grading available.
            {
                UnassignedDevicesShapes.Remove(shapeFound);
                UnassignedDevicesShapes.Add(shapeFound);
            }
            return shapeFound;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // The isDisposed flag makes repeated calls do nothing. It is set only after every step
            // has run.
            if (!isDisposed)
            {
                // The mouse click subscriptions are released first, so no click handling runs
                // while the rest is torn down.
                mouseSingleClickSubscription?.Dispose();
                mouseDoubleClickSubscription?.Dispose();
                mouseSoftSingleClickSubscription?.Dispose();

                SelectedShapes.Clear();
                ObservableSelectedShapes.CollectionChanged -= SelectedShapes_CollectionChanged;
                groupingEngineFactory.CleanUp();
                groupingEngineFactory = null!;
                // This sets the backing field directly, so later reads of the list go through that
                // null field.
                unassignedDevicesShapes = null;

                // The merged resource dictionaries are left in place in test mode.
                if (!UtilityFunctions.IsInTestMode)
                {
                    Resources.MergedDictionaries.Clear();
                }

                // Layer collection change hooks are removed before the layer controller is
                // disposed.
                HookLayerItemCollectionChanged(false);
                drawingLayerController.Dispose();
                this.Children.Clear();

                DrawingUtilityFactory.CleanUp();
                GC.SuppressFinalize(this);
                isDisposed = true;
            }
        }

        #endregion

        #region IContainerShape Members

        void IContainerShape.AddShape(IDrawableShape shape, ChildRelationType addBehaviorType)
        {
            // The shape is placed through the layer controller of its parent item. When there is
            // no parent item, null is passed to choose the layer.
            ILayerOwner? parent = shape.ParentGraphicalItem != null ? shape.ParentGraphicalItem.GetLayerController() : null;
            AddShape(shape, GetLayerInfo(shape.LayerType, parent));
        }

        ChildRelationType IContainerShape.RemoveShape(IDrawableShape shape)
        {
            // The shape removes itself. The canvas always reports it as a direct child.
            shape.RemoveFromCanvas();
            return ChildRelationType.DirectChild;
        }

        IDrawableShape IContainerShape.CreateChildShape(GraphicalObjectBase graphicalItem, IDrawingData drawingData, DrawingType drawingType)
        {
            // The shape is built by DrawingShapeCreator for the given drawing type. It is not
            // added to the canvas here.
            return DrawingShapeCreator.CreateShapeFromGraphicalObject(graphicalItem, drawingData, drawingType);
        }
        #endregion

        /// <summary>
        /// This requires restricted mode to be active, because it reads the overlay path shape to
        /// detach its handlers.
        /// </summary>
        public void ExitRestrictedMode()
        {
            // The overlay shape that blocked the canvas is removed from its layer before its event
            // handlers are detached.
            drawingLayerController.Remove(disableCanvasShape);
            // Four handlers are removed from the overlay path: the canvas leave and enter
            // handlers, and the restricted cursor set and revert handlers.
            disabledCanvasPathShape.MouseEnter -= DrawingCanvas_MouseLeave;
            disabledCanvasPathShape.MouseEnter -= SetRestrictedCursor;
            disabledCanvasPathShape.MouseLeave -= RevertRestrictedCursor;
            disabledCanvasPathShape.MouseLeave -= DrawingCanvas_MouseEnter;
            disabledCanvasPathShape = null;
            disableCanvasShape = null;
            restrictedCursor = null;
            drawingLayerController.GetVisualCollection(LayerItemState.All).ForEach(shape =>
            {
                if (shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Area)
                {
                    // The bitwise OR restores Selection, ContextMenu and Edit on every area shape
                    // and keeps any other flags those shapes already have.
                    shape.SupportedFeatureType |= SupportedFeatureType.Selection | SupportedFeatureType.ContextMenu | SupportedFeatureType.Edit;
                }
            });
        }
    }
}
