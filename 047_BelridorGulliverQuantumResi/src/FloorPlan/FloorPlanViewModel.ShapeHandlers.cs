/*
 * Turns floor plan events into canvas work: it splits a selected enclosure shape into its parts,
 * picks the per-type callbacks that run when shapes are added, updated, deleted or edited, and
 * frames chosen items by zooming the canvas onto their combined bounds. The four Get*ShapeHandler
 * methods share one pattern: look the type up in its dictionary field (addHandlers,
 * updateHandlers, deleteHandlers, editHandlers), otherwise choose a static callback by switch and
 * usually store it. ZommInOutAreaOnFloorChanged gathers the objects to show,
 * PerformZoomPanOperationOnSwitchFloor marks them selected, and PerformZoomPanOperation computes
 * the target rectangle. The template popup handler also reuses that zoom step before it places its
 * callout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// An FloorPlanViewModel class.
    /// </summary>
    public partial class FloorPlanViewModel : ViewModelBase
    {
        #region internal methods

        /// <summary>
        /// Extract components for a gang object.
        /// </summary>
        /// <param name="parameter">Extract command parameter object</param>
        private void ExtractComponents(object parameter)
        {
            // Reads the current canvas selection; with nothing selected the method does nothing.
            var shapes = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas);
            if (shapes.Any())
            {
                var dashboardCanvas = FloorPlanCanvas as ICanvas;
                // Only the first selected item is split, and it must be a GraphicalEnclosure or
                // the cast throws InvalidCastException. Extracted items that are not
                // GraphicalObjectBase are dropped by OfType, so the renderer and reselection below
                // see only those.
                var graphicalEnclosure = (GraphicalEnclosure)shapes.First();
                var extractedComponents =
                    graphicalEnclosure.ExtractComponents().OfType<GraphicalObjectBase>().ToList();
                // When the enclosure tool is the active handler, it is reset on the canvas before
                // the enclosure changes underneath it.
                if(SelectedHandlerType == HandlerType.Connect)
                {
                    HandlerFactory.GetGeneratedHandler(HandlerType.Connect).Reset(dashboardCanvas as DrawingCanvas);
                }
                // The enclosure's own graphical data is refreshed after extraction and before the
                // renderer redraws the enclosure together with the freed components.
                graphicalEnclosure.UpdateGraphicalData();
                FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation(dashboardCanvas, graphicalEnclosure, extractedComponents);
                // The old selection on the selected floor plan is cleared so the enclosure does
                // not stay selected; the freed components are selected in its place only when the
                // active handler keeps a persistent selection.
                FloorPlanRenderer.Instance.ClearSelection(selectedGraphicalFloorPlan);
                if (SelectedHandlerType.DoesSupportPersistentSelection())
                {
                    FloorPlanRenderer.Instance.SelectShapes(FloorPlanCanvas, extractedComponents);
                }
            }
        }

        /// <summary>
        /// Method to register or get a shape add handler
        /// </summary>
        /// <returns>Action add new shape</returns>
        private Action<AddNewShapeCommandParameter, GraphicalSheet> GetAddShapeHandler(HandlerType type)
        {
            // Stays null when the type has no add action, and callers receive that null.
            Action<AddNewShapeCommandParameter, GraphicalSheet> addHandler = null;

            // On a cache hit, a type resolved and stored earlier is returned without running the
            // switch.
            if (addHandlers.ContainsKey(type))
            {
                addHandler = addHandlers[type];
            }
            else
            {
                switch (type)
                {
                    // The three area tools (rectangle, polygon, ellipse) share the area add action, each
                    // cached under its own key.
                    case HandlerType.AreaRectangle:
                    case HandlerType.AreaPolygon:
                    case HandlerType.AreaEllipse:
                        {
                            addHandler = AreaShapeActionsHandler.OnAdded;
                            addHandlers.Add(type, addHandler);
                            break;
                        }
                    case HandlerType.Device:
                        {
                            addHandler = DeviceShapeActionsHandler.OnAdded;
                            addHandlers.Add(type, addHandler);
                            break;
                        }
                    case HandlerType.Fixture:
                        {
                            addHandler = FixtureShapeActionsHandler.OnAdded;
                            addHandlers.Add(type, addHandler);
                            break;
                        }
                    case HandlerType.SmartLight:
                    {
                        addHandler = SmartLightShapeActionsHandler.OnAdded;
                        addHandlers.Add(type, addHandler);
                        break;
                    }
                    case HandlerType.PolyLine:
                        {
                            addHandler = PolyLineShapeActionHandler.OnAdded;
                            addHandlers.Add(type, addHandler);
                            break;
                        }
                    case HandlerType.Note:
                        {
                            addHandler = NoteShapeActionHandler.OnAdded;
                            addHandlers.Add(type, addHandler);
                            break;
                        }
                    case HandlerType.Perimeter:
                        {
                            addHandler = PerimeterShapeActionHandler.OnAdded;
                            addHandlers.Add(type, addHandler);
                            break;
                        }
                    case HandlerType.Cloud:
                        {
                            addHandler = CloudShapeActionHandler.OnAdded;
                            addHandlers.Add(type, addHandler);
                            break;
                        }
                    // Shade and level shade resolve to the shade add action but are not stored in
                    // addHandlers, so each request for them runs the switch again.
                    case HandlerType.DrawShade:
                    case HandlerType.StampShade:
                        {
                            addHandler = ShadeShapeActionHandler.OnAdded;
                            break;
                        }
                    // Any other handler type returns null and nothing is cached.
                    default:
                        {
                            break;
                        }
                }
            }

            return addHandler;
        }

        /// <summary>
        /// Gets the update shape handler.
        /// </summary>
        /// <param name="itemType">Type of the shape.</param>
        /// <returns>Registered update handler.</returns>
        private Action<ShapeUpdateActionCommandParameter> GetUpdateShapeHandler(GraphicalItemType itemType)
        {
            // Update actions are keyed by item type rather than by handler type, in a dictionary
            // separate from the add actions.
            Action<ShapeUpdateActionCommandParameter> updateHandler =
                null;

            if (updateHandlers.ContainsKey(itemType))
            {
                updateHandler = updateHandlers[itemType];
            }
            else
            {
                switch (itemType)
                {
                    case GraphicalItemType.Area:
                        {
                            updateHandler = AreaShapeActionsHandler.OnUpdate;
                            updateHandlers.Add(itemType, updateHandler);
                            break;
                        }
                    // Plain and smart light fixtures and keypad buttons share the fixture update
                    // action; for example, a KeypadButton first resolves to
                    // FixtureShapeActionsHandler.OnUpdate, and later calls read it from
                    // updateHandlers.
                    case GraphicalItemType.FixtureAssignment:
                    case GraphicalItemType.SmartLightFixture:
                    case GraphicalItemType.KeypadButton:
                        {
                            updateHandler =
                                FixtureShapeActionsHandler.OnUpdate;
                            updateHandlers.Add(itemType, updateHandler);
                            break;
                        }
                    // Devices, link devices and dual string plugs share the device update action.
                    case GraphicalItemType.Device:
                    case GraphicalItemType.LinkDevice:
                    case GraphicalItemType.DualStringPlug:
                        {
                            updateHandler =
                                DeviceShapeActionsHandler.OnUpdate;
                            updateHandlers.Add(itemType, updateHandler);
                            break;
                        }
                    case GraphicalItemType.ShadeShape:
                        {
                            updateHandler = ShadeShapeActionHandler.OnUpdate;
                            updateHandlers.Add(itemType, updateHandler);
                            break;
                        }
                    // Types without an update action, such as polylines or notes, return null and
                    // go through the switch again on every call.
                    default:
                        {
                            break;
                        }
                }
            }

            return updateHandler;
        }

        /// <summary>
        /// Gets the delete shape handler.
        /// </summary>
        /// <param name="type">Type of the shape.</param>
        /// <returns>Registered delete handler.</returns>
        private Action<DeleteShapeCommandParameter> GetDeleteShapeHandler(GraphicalItemType type)
        {
            // Unlike the add and update lookups, the switch here only chooses the action, and a
            // single store after it does the caching.
            Action<DeleteShapeCommandParameter> deleteHandler =
                    null;
            if (deleteHandlers.ContainsKey(type))
            {
                deleteHandler = deleteHandlers[type];
            }
            else
            {
                switch (type)
                {
                    case GraphicalItemType.Area:
                        {
                            deleteHandler =
                                AreaShapeActionsHandler.OnDelete;
                            break;
                        }
                    case GraphicalItemType.FixtureAssignment:
                    case GraphicalItemType.SmartLightFixture:
                    case GraphicalItemType.KeypadButton:
                        {
                            deleteHandler = FixtureShapeActionsHandler.OnDelete;
                            break;
                        }
                    case GraphicalItemType.Device:
                    case GraphicalItemType.LinkDevice:
                    case GraphicalItemType.DualStringPlug:
                        {
                            deleteHandler =
                                DeviceShapeActionsHandler.OnDelete;
                            break;
                        }
                    case GraphicalItemType.PolyLineShape:
                        {
                            deleteHandler =
                                PolyLineShapeActionHandler.OnDelete;
                            break;
                        }
                    case GraphicalItemType.Note:
                        {
                            deleteHandler =
                                NoteShapeActionHandler.OnDelete;
                            break;
                        }
                    case GraphicalItemType.Perimeter:
                        {
                            deleteHandler =
                                PerimeterShapeActionHandler.OnDelete;
                            break;
                        }
                    case GraphicalItemType.Cloud:
                        {
                            deleteHandler =
                                CloudShapeActionHandler.OnDelete;
                            break;
                        }
                    case GraphicalItemType.ShadeShape:
                        {
                            deleteHandler = ShadeShapeActionHandler.OnDelete;
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                // Only a found action is stored, so an unknown type yields null each time and
                // never places a null in deleteHandlers.
                if (deleteHandler is not null)
                {
                    deleteHandlers.Add(type, deleteHandler);
                }
            }

            return deleteHandler;
        }

        /// <summary>
        /// Gets the edit shape handler.
        /// </summary>
        /// <param name="type">Currently active manipulator</param>
        /// <returns>Registered edit action</returns>
        private Action<ShapeEditCommandParameter> GetEditShapeHandler(GraphicalItemType type)
        {
            // ShadeShape is the only type with an edit action; every other type returns null and
            // leaves editHandlers unchanged.
            Action<ShapeEditCommandParameter> editHandler = null;
            if (editHandlers.ContainsKey(type))
            {
                editHandler = editHandlers[type];
            }
            else
            {
                if (type == GraphicalItemType.ShadeShape)
                {
                    editHandler = ShadeShapeActionHandler.OnEdited;
                }

                if (editHandler != null)
                {
                    editHandlers.Add(type, editHandler);
                }
            }

            return editHandler;
        }

        /// <summary>
        /// Occurs when selected floor plan image changes.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        private void OnFloorPlanImageChanged(UIEventArgs args)
        {
            // The event payload must be a UIEventArgs<object> or the cast throws; a payload that
            // is not a GraphicalSheet is ignored.
            if (((UIEventArgs<object>)args).Data is GraphicalSheet sheet)
            {
                // The cached image for this sheet is removed under the key built from the sheet id
                // before OnSelectedFloorPlanChanged reruns with the same arguments, so that call
                // finds no cached entry for the sheet.
                FloorPlanInMemoryImageCache.Instance.Remove(
                    FloorPlanRendererBase.GetUniqueKeyForCaching(sheet.Id));
                OnSelectedFloorPlanChanged(args);
            }
        }

        /// <summary>
        /// Zommins the in out area on floor changed.
        /// </summary>
        /// <param name="graphicalObject">The graphical object.</param>
        /// <param name="objectsToSelect">The objects to select.</param>
        private void ZommInOutAreaOnFloorChanged(GraphicalDomainObjectBase graphicalObject,
                                                 List<ProjectDomainObjectBase> objectsToSelect)
        {
            // Collects the objects to select and frame on the floor now shown.
            var selectedFloorConnections = new List<GraphicalObjectBase>();

            // When specific items are given, only their assigned graphical objects are taken;
            // items with no assigned object come back null and OfType removes them.
            if (objectsToSelect != null && objectsToSelect.Any())
            {
                selectedFloorConnections.AddRange(
                      objectsToSelect.Select(item => GetAssignedGraphicalObject(item)).OfType<GraphicalObjectBase>());

                // Adds the link nodes connected across sheets that sit on the selected floor and
                // whose previous or next device node leads to a device whose default graphical
                // object is already in the list, so a link is framed only when one of its ends was
                // chosen.
                var connections =
                    graphicalObject.GetCrossSheetConnectedGraphicalObjects().OfType<GraphicalTLinkNode>().Distinct().Where(
                    graphicalTlinkNode =>
                    graphicalTlinkNode.AssociatedDomainObject.BelridorParent == selectedGraphicalFloorPlan &&
                    (selectedFloorConnections.Contains(
                    graphicalTlinkNode.AssociatedDomainObject.GetPreviousDeviceNode().GetAssociatedDevice().
                    DefaultAssignedGraphicalObject)
                     || selectedFloorConnections.Contains(
                     graphicalTlinkNode.AssociatedDomainObject.GetNextDeviceNode().GetAssociatedDevice().
                     DefaultAssignedGraphicalObject)));
                selectedFloorConnections.AddRange(connections);
            }
            else
            {
                // Select all connections from and to the stored area
                selectedFloorConnections.AddRange(graphicalObject.GetCrossSheetConnectedGraphicalObjects().Distinct().Where(
                    connectedObject => connectedObject.BelridorParent == selectedGraphicalFloorPlan));
            }

            // Both branches can produce repeats, for example a node reached twice, so duplicates
            // are removed before the notes are appended.
            selectedFloorConnections = selectedFloorConnections.Distinct().ToList();

            // Looping over a copy of list as the list is being updated in the loop
            foreach (GraphicalDomainObjectBase connection in selectedFloorConnections.ToList())
            {
                // Only the dimension-type notes attached to each connection are added, so the zoom
                // below also takes those notes into its bounds.
                selectedFloorConnections.AddRange(connection.ObservableGraphicalNotes.Where(
                    graphicalNote => graphicalNote.GraphicalNoteType == GraphicalNoteType.DimNote));
            }

            PerformZoomPanOperationOnSwitchFloor(selectedFloorConnections);
        }

        /// <summary>
        /// Gets the assigned graphical object.
        /// </summary>
        /// <param name="device">The device.</param>
        private GraphicalDomainObjectBase GetAssignedGraphicalObject(ProjectDomainObjectBase device)
        {
            // IConnectable is checked first, so an object implementing both interfaces uses its
            // IConnectable assignment.
            if (device is IConnectable)
            {
                return ((IConnectable)device).GetAssignedGraphicalObject();
            }
            else if (device is IConnectionOwner)
            {
                return ((IConnectionOwner)device).GetAssignedGraphicalObject();
            }
            // Any other object has no assigned graphical object; the caller's OfType filters out
            // this null.
            return null;
        }

        /// <summary>
        /// Performs the zoom pan operation on switch floor.
        /// </summary>
        /// <param name="selectedFloorConnections">The selected floor connections.</param>
        private void PerformZoomPanOperationOnSwitchFloor(List<GraphicalObjectBase> selectedFloorConnections)
        {
            // Code to select the connections
            foreach (var selectedConnection in selectedFloorConnections)
            {
                // Objects with no CompositeShape on the canvas are skipped here. Found shapes are
                // both flagged as selected and added to the canvas's SelectedShapes, and the same
                // list is then zoomed to as CompositeShape.
                var shape = (FloorPlanCanvas as DrawingCanvas).GetShape<CompositeShape>(selectedConnection) as IDrawableShape;
                if (shape != null)
                {
                    shape.IsSelected = true;
                    (FloorPlanCanvas as DrawingCanvas).SelectedShapes.Add(shape);
                }
            }

            PerformZoomPanOperation<CompositeShape>(selectedFloorConnections);
        }

        /// <summary>
        /// Method to perform zoom pan in out operation for specific shape
        /// </summary>
        private void PerformZoomPanOperation<T>(List<GraphicalObjectBase> selectedGraphicalObjects, bool includeDependantShapes = false, bool bringShapesToFront = false, IEnumerable<IDrawableShape> dependentShapes = null, bool includeOnlyDependentshapes = false) where T : IDrawableShape
        {
            // A null or empty list leaves the zoom area and the zoom limit unchanged.
            if (selectedGraphicalObjects != null && selectedGraphicalObjects.Any())
            {
                // Bounds start inverted, with top and left at the largest double and bottom and
                // right at the smallest, so the first real shape replaces every edge and later
                // shapes only widen the union.
                var finalBounds = new RectangleData();
                finalBounds.Top = double.MaxValue;
                finalBounds.Bottom = double.MinValue;
                finalBounds.Left = double.MaxValue;
                finalBounds.Right = double.MinValue;
                List<IDrawableShape> shapes = new List<IDrawableShape>();
                foreach (var graphicalObject in selectedGraphicalObjects)
                {
                    var shape = (IDrawableShape)((FloorPlanCanvas as DrawingCanvas).GetShape<T>(graphicalObject));

                    // The list is reused for each object and cleared each time, while finalBounds
                    // keeps accumulating across all objects.
                    shapes.Clear();

                    // With includeOnlyDependentshapes set, the object's own shape is left out and
                    // only dependent shapes count toward the bounds.
                    if (!includeOnlyDependentshapes)
                    {
                        shapes.Add(shape);
                    }

                    if (includeDependantShapes)
                    {

                        // A caller-supplied dependentShapes set replaces the shape's own
                        // DependentShapes and is added again for every object in the list.
                        if (dependentShapes == null)
                        {
                            shapes.AddRange(shape.DependentShapes);
                        }
                        else
                        {
                            shapes.AddRange(dependentShapes);
                        }
                    }
                    // Each gathered shape is moved to a layer on its own parent canvas before its
                    // bounds are measured.
                    if (bringShapesToFront)
                    {
                        shapes.ForEach(shape => shape.GetParentDrawingCanvas().MoveToLayer(shape));
                    }

                    foreach (var eachShape in shapes)
                    {
                        // Null entries, such as an object without a shape of type T, are skipped.
                        if (eachShape is not null)
                        {
                            // For example, bounds of left 10, top 20, right 30, bottom 40 and left
                            // 25, top 5, right 60, bottom 35 merge to left 10, top 5, right 60,
                            // bottom 40.
                            var shapeBounds = DrawingUtilityFactory.GetDrawingUtility.GetTransformedBounds(eachShape);
                            if (shapeBounds.Bottom > finalBounds.Bottom)
                            {
                                finalBounds.Bottom = shapeBounds.Bottom;
                            }
                            if (shapeBounds.Top < finalBounds.Top)
                            {
                                finalBounds.Top = shapeBounds.Top;
                            }
                            if (shapeBounds.Left < finalBounds.Left)
                            {
                                finalBounds.Left = shapeBounds.Left;
                            }
                            if (shapeBounds.Right > finalBounds.Right)
                            {
                                finalBounds.Right = shapeBounds.Right;
                            }
                        }
                    }

                }

                // No shape of type T was found, so the bounds are still inverted.
                if (finalBounds.Left > finalBounds.Right)
                {
                    return;
                }

                // Continuing the example, the width is 60 minus 10, which is 50, and the height is
                // 40 minus 5, which is 35, giving a Rect at (10, 5) of size 50 by 35. Inflate then
                // pushes every side out by the padding, so the width and height each grow by twice
                // that value.
                var width = Math.Abs(finalBounds.Right - finalBounds.Left);
                var height = Math.Abs(finalBounds.Bottom - finalBounds.Top);
                var rect = new Rect(finalBounds.Left, finalBounds.Top, width, height);
                // Increase the inflation value to create space around it
                rect.Inflate(FloorPlanUtilities.ConnectionSelectionPadding, FloorPlanUtilities.ConnectionSelectionPadding);

                // The zoom limit is set to the connection limit while the target area is applied,
                // then set back to the general maximum.
                MaxZoomLevel = FloorPlanUtilities.MaximumZoomLevelForConnection;
                QuickZoomInArea = rect;

                //Set QuickZoomInArea before MaxZoomLevel, otherwise zoom percent will not be updated
                MaxZoomLevel = (uint)FloorPlanUtilities.GetMaximumZoomLevel();
            }
        }

        /// <summary>
        /// To Open Callout Popup
        /// </summary>
        private void OnAreaSelectedFromTemplatePalette(UIEventArgs args)
        {
            // The payload must be a UIEventArgs<object>; anything other than a non-empty list of
            // GraphicalObjectBase whose first item is a GraphicalArea is ignored.
            var item = ((UIEventArgs<object>)args).Data;
            List<GraphicalObjectBase> graphicalObjects = item as List<GraphicalObjectBase>;
            if (graphicalObjects is not null && (graphicalObjects.Count > 0 && (graphicalObjects[0] as GraphicalArea is not null)))
            {
                // Only the first area supplies the warnings view and the popup position.
                GraphicalArea graphicalArea = (GraphicalArea)graphicalObjects[0];

                // The warnings view comes from the ICanvasChildViewProvider registered with the
                // service locator, built for the area's domain object.
                ICallOutView calloutView = Singleton<ServiceLocator>.Instance.Get<ICanvasChildViewProvider>().GetAreaTemplateWarningsView(graphicalArea.AssociatedDomainObject);

                // The popup is attached to the canvas of the floor currently selected in the
                // shared view data, and the area shape is looked up on that same canvas.
                DrawingCanvas dashboardCanvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(
                                                    FloorPlanViewCommonData.GetInstance().SelectedFloor);

                // Defaults to the origin (0, 0) when neither the shape nor the drawing data gives
                // a position.
                Point mousePosition = new Point();
                var shape = dashboardCanvas.GetShape<AreaShape>(graphicalArea);
                if (shape != null)
                {
                    // When the area is drawn on that canvas, the view zooms to all the given
                    // objects and the popup is anchored at the centre of the area's bounds, moved
                    // 5 down in Y; for example, bounds from (100, 100) to (200, 160) give (150,
                    // 135).
                    QuickZoomInArea = Rect.Empty;
                    PerformZoomPanOperation<AreaShape>(graphicalObjects);
                    mousePosition = shape.GetBounds().CenterPoint;
                    mousePosition.Y += 5;
                }
                else if(graphicalArea.DrawingData is not null)
                {
                    // Without a drawn shape, the area's stored drawing data supplies its left-top
                    // point when it has one, and no zoom happens.
                    if (graphicalArea.DrawingData.GetLeftTopPoint().HasValue)
                    {
                        mousePosition = graphicalArea.DrawingData.GetLeftTopPoint().Value;
                    }
                }

                // Built with null as its first argument and the warnings view as its second, and
                // positioned at the point chosen above.
                CallOutPopupParameters callOutPopupParameters = new CallOutPopupParameters(null, calloutView)
                {
                    MousePosition = mousePosition
                };
                dashboardCanvas.AddCallOutPopupFor(callOutPopupParameters);
            }
        }

        #endregion Private helper methods

    }
}
