/*
 * Handles floor-plan canvas edits: deleting shapes, refreshing link wiring shapes, toggling
 * coverage layers, and ganging or unganging control stations. For deletion, GetDeleteOrderForShape
 * ranks each shape, GetActualShapeToDelete swaps a disposed shade switch-leg connection for a live
 * one, and GetDeleteShapeCommandParameter builds the argument for the handler that
 * GetDeleteShapeHandler returns. An area whose deletion raised a PreValidationException goes
 * through HandleDeleteForAreaHavingDimmerLocalZone, which first moves cross-connected zones and
 * only then deletes. Gang and ungang read the current canvas selection from FloorPlanRenderer,
 * treat its first item as the target station, and then ask the renderer to redraw the affected
 * items.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using System;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using FloorPlan = Belridor.Gulliver.DomainObjects.FloorPlan;

    public partial class FloorPlanViewModel : ViewModelBase
    {
        /// <summary>
        /// Asks the user to confirm, then calls MoveZoneToItsControllerArea on the area's
        /// cross-connected devices before deleting the area. If the shape's parent is not a
        /// GraphicalArea, nothing happens. If the user chooses No, nothing changes.
        /// </summary>
        private void HandleDeleteForAreaHavingDimmerLocalZone(IDrawableShape shapeToDelete, Dictionary<IDrawableShape, List<IDrawableShape>> childParentMap, PreValidationException ex)
        {
            GraphicalArea shapeToDeleteParentArea = shapeToDelete?.ParentGraphicalItem as GraphicalArea;
            if (shapeToDeleteParentArea != null)
            {
                Area associatedArea = shapeToDeleteParentArea.AssociatedDomainObject;
                // Collected before the dialog so the same device set is passed to the move once
                // the user agrees.
                IEnumerable<ControlStationDevice> cryCandidateDevices = LocalZoneCrossConnectionHelper.GetCrossConnectedDevices(associatedArea);

                if (MessageDialogService.ShowDualStateMessageBox(ex.Message, languageManager.GetString(I18NStringKey.BusinessRuleViolation),
                    languageManager.GetString(I18NStringKey.Yes), languageManager.GetString(I18NStringKey.No),
                    CustomDialogIcons.Warning) == DualStateDialogResult.Button1)
                {
                    var modifiedDevices = associatedArea.MoveZoneToItsControllerArea(cryCandidateDevices);

                    // A non-empty result counts as a failure: the full path of each returned
                    // device is listed, one per line, and the area is not deleted.
                    if (modifiedDevices.Any())
                    {
                        MessageDialogService.ShowWarning(languageManager.GetString(I18NStringKey.LCNOverConsumeCableUsageFailureDetails, string.Join(Environment.NewLine, modifiedDevices.Select(device => device.Path.FullPathWithoutProcessorSystemName))));
                    }
                    else
                    {
                        try
                        {
                            // The handler is chosen by the parent's item type, so the whole area
                            // is deleted, not just the clicked shape. If no handler is registered
                            // for that type, deletion is silently skipped.
                            var deleteShapeHandler = GetDeleteShapeHandler(shapeToDelete.ParentGraphicalItem.GraphicalItemType);

                            if (deleteShapeHandler != null)
                            {
                                DeleteShapeCommandParameter shapeParameter = GetDeleteShapeCommandParameter(shapeToDelete, childParentMap);

                                deleteShapeHandler(shapeParameter);
                            }
                        }
                        catch (PreValidationException ex1)
                        {
                            // A second validation failure during the delete is shown as an error
                            // and not rethrown, so the zone move already made stays in place.
                            MessageDialogService.ShowError(ex1.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// GetDeleteOrder for Shape.
        /// </summary>
        /// <param name="shape">The shape.</param>
        private uint GetDeleteOrderForShape(IDrawableShape shape)
        {
            // Gives 2 to connections, 0 to shapes under a station holding a touch screen keypad,
            // and 1 to everything else. The connection test runs first, so a connection never gets
            // 0.
            uint deleteOrder = 1;

            if ((shape.SupportedFeatureType & SupportedFeatureType.Connection) == SupportedFeatureType.Connection)
            {
                deleteOrder = 2;
            }
            else
            {
                // Resolves the shape first so a disposed switch-leg connection is swapped for its
                // live counterpart before the cast. Any shape that is not a CompositeShape keeps
                // the default of 1.
                var shapeToDelete = GetActualShapeToDelete(shape) as CompositeShape;
                if (shapeToDelete?.ParentGraphicalItem is GraphicalControlStation parentGCS && parentGCS.AssociatedDomainObject.GetControlStationDevices().Any(csd => csd.ModelInfo.IsScarletMacawTouchScreenKeypad()))
                {
                    deleteOrder = 0;
                }
            }

            return deleteOrder;
        }

        /// <summary>
        /// GetActualShapeToDelete.
        /// </summary>
        /// <param name="shape">Shape</param>
        /// <returns></returns>
        private IDrawableShape GetActualShapeToDelete(IDrawableShape shape)
        {
            // All four conditions must hold: advanced canvas features on, the shape already
            // disposed, the shape a ConnectionShape, and one of its ends belonging to a
            // GraphicalShadeSwitchLeg. In every other case the input shape is returned unchanged.
            if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures()
                && shape.IsDisposed && shape is ConnectionShape connShape && 
                (connShape.ConnectionSource.ParentGraphicalItem is GraphicalShadeSwitchLeg || connShape.ConnectionDestination.ParentGraphicalItem is GraphicalShadeSwitchLeg))
            {
                // The canvas is reached through the connection's source end, which stays reachable
                // even though the shape itself is disposed.
                DrawingCanvas parentCanvas = ((ConnectionShape)shape).ConnectionSource.GetParentDrawingCanvas();

                if (parentCanvas != null)
                {
                    //Resetting the connection shape
                    ConnectionShape sConnShape = parentCanvas.GetConnectionShapesForShape(connShape.ConnectionSource)
                                                 .FirstOrDefault(conn => (conn.ConnectionSource == connShape.ConnectionDestination && conn.ConnectionDestination == connShape.ConnectionSource) || conn.ConnectionDestination == connShape.ConnectionDestination);
                    // If no live connection matches, or the canvas is null, the disposed shape is
                    // returned as it came in.
                    if (sConnShape != null)
                    {
                        shape = sConnShape;
                    }
                }
            }

            return shape;
        }

        /// <summary>
        /// GetDeleteShapeCommandParameter.
        /// </summary>
        /// <param name="shape">Shape</param>
        /// <param name="childParentMap">ChildParentMap</param>
        private DeleteShapeCommandParameter GetDeleteShapeCommandParameter(IDrawableShape shape, Dictionary<IDrawableShape, List<IDrawableShape>> childParentMap, bool deleteDomainObjectAsWell = true)
        {
            // Stays null when a fixture-assignment or switch-leg-group shape has no matching
            // entries in the map.
            DeleteShapeCommandParameter deleteShapeParameter = null;

            // Deleting one fixture assignment gathers every fixture assignment in the map that
            // shares its BelridorParent, so they all go into one multi-shape parameter. For
            // example, with two assignments under the same parent and one under another, the first
            // two are grouped and the third is left out.
            if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
            {
                GraphicalFixtureAssignment graphicalFA = shape.ParentGraphicalItem as GraphicalFixtureAssignment;
                Dictionary<IDrawableShape, List<IDrawableShape>> shapesMapForFA =
                    childParentMap.Where(item =>
                     item.Key.ParentGraphicalItem is GraphicalFixtureAssignment &&
                     (item.Key.ParentGraphicalItem as GraphicalFixtureAssignment).AssociatedDomainObject.BelridorParent == graphicalFA.AssociatedDomainObject.BelridorParent)
                    .ToDictionary(item => item.Key, item => item.Value);

                if (shapesMapForFA != null && shapesMapForFA.Count > 0)
                {
                    deleteShapeParameter = new DeleteShapeCommandParameter(shapesMapForFA);
                }
            }
            else if (shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
            {
                GraphicalSwitchLegGroup graphicalSwitchLeggroup = shape.ParentGraphicalItem as GraphicalSwitchLegGroup;
                // Groups every switch-leg-group entry whose domain object is in the clicked
                // group's GetAssociatedSwitchLegGroups list. A group missing from that list is
                // left out, even the clicked one.
                Dictionary<IDrawableShape, List<IDrawableShape>> shapesMapForSlg = childParentMap.Where(item =>
                                                  item.Key.ParentGraphicalItem is GraphicalSwitchLegGroup
                                                  && graphicalSwitchLeggroup.AssociatedDomainObject.GetAssociatedSwitchLegGroups().ToList().Contains((item.Key.ParentGraphicalItem as GraphicalSwitchLegGroup).AssociatedDomainObject))
                                                  .ToDictionary(item => item.Key, item => item.Value);

                if (shapesMapForSlg != null && shapesMapForSlg.Count > 0)
                {
                    deleteShapeParameter = new DeleteShapeCommandParameter(shapesMapForSlg);
                }
            }
            else
            {
                // Only this branch uses deleteDomainObjectAsWell. The shape must be a key in
                // childParentMap, or the indexer throws KeyNotFoundException.
                deleteShapeParameter = new DeleteShapeCommandParameter(shape, childParentMap[shape], deleteDomainObjectAsWell);
            }
            return deleteShapeParameter;
        }

        /// <summary>
        /// Collects the link shapes to redraw from two sources. The first is links assigned to
        /// domain-backed items of the affected shapes; the second is the owner connections of
        /// affected connection shapes with a wired link type supported on the canvas. An empty
        /// input gives an empty list.
        /// </summary>
        private IEnumerable<LinkConnectionShapeBase> GetAllShapesWhoseRefreshRequired(IEnumerable<IDrawableShape> shapesGetAffected)
        {
            List<LinkConnectionShapeBase> allGraphicalShapes = new List<LinkConnectionShapeBase>();

            // Shapes that can exist without a domain object are skipped, as are parents that are
            // not GraphicalDomainObjectBase.
            List<IConnection> allrequiredConnections = shapesGetAffected.Where(shape => !shape.CanExistWithoutDomainObject)
                                                      .Select(shape => shape.ParentGraphicalItem)
                                                      .OfType<GraphicalDomainObjectBase>()
                                                      .SelectMany(gdo => gdo.GetAssignedLinksThatSupportCanvasConnections()).ToList();

            var wiredConnectionShapes = shapesGetAffected.OfType<ConnectionShape>().Where(connectionShape =>
                                                         connectionShape.GetOwnerConnection() != null &&
                                                         connectionShape.GetOwnerConnection().ConnectionTypes.Any(ConnType => ConnType.IsSupportedWiredLinkConnectionOnCanvas()));
            allrequiredConnections.AddRange(wiredConnectionShapes.Select(connectionShape => connectionShape.GetOwnerConnection()));
            // Distinct stops the renderer being queried twice when a connection is found by both
            // sources.
            foreach (IConnection connection in allrequiredConnections.Distinct())
            {
                allGraphicalShapes.AddRange(FloorPlanRenderer.Instance.GetAllLinkSupportedShapeFor(connection));
            }

            return allGraphicalShapes;
        }

        /// <summary>
        /// ShowCoverageLayersOverlay
        /// </summary>
        private void ShowHideCoverageLayer(FloorPlan.LayerType layerType)
        {
            // Flips the CCA layer's state: Visible becomes Invisible, and any other state becomes
            // Visible.
            LayerInfo layerInfo = Singleton<LayerInfoManager>.Instance.GetLayerInfo(LayerControlerType.CCA, layerType);
            layerInfo.LayerState = layerInfo.LayerState == FloorPlan.LayerState.On ? FloorPlan.LayerState.Off : FloorPlan.LayerState.On;
            // Runs after the state change so the active handler redraws against the new layer
            // visibility.
            UpdateCanvasCusor();

            // The coverage range is only recomputed when the layer has just become visible and a
            // canvas exists; hiding skips it.
            if (layerInfo.LayerState == FloorPlan.LayerState.On && FloorPlanCanvas != null)
            {
                (FloorPlanCanvas as DrawingCanvas).UpdateCoverageRange(layerType);
            }
        }

        private void UpdateCanvasCusor()
        {
            FloorPlanViewCommonData floorPlanViewCommonData = FloorPlanViewCommonData.GetInstance();
            // Rebuilds a handler for the currently selected handler type. If none is produced,
            // nothing is refreshed.
            IHandler iHandler = floorPlanViewCommonData.GenerateHandler(floorPlanViewCommonData.SelectedHandlerType);
            if (iHandler != null)
            {
                // Zoom is stored as a percentage and passed as a factor, so a ZoomLevel of 150
                // becomes 1.5.
                iHandler.HandleCanvasStateChange(floorPlanViewCommonData.ZoomLevel / 100.0, floorPlanViewCommonData.CanvasIconOpacity, null);
            }
        }

        private bool CanGangDevices(object parameter)
        {
            IList<GraphicalObjectBase> listSelectedShapes = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas);
            // Ganging needs at least two selected items, and every one must be a
            // GraphicalControlStation.
            bool result = listSelectedShapes.Count > 1 && listSelectedShapes.All(item => item is GraphicalControlStation);

            if (result)
            {
                IEnumerable<GraphicalControlStation> lsSelectedControlStations = listSelectedShapes.Cast<GraphicalControlStation>();
                // The first selected station is the target that the others are ganged onto.
                GraphicalControlStation targetControlStation = lsSelectedControlStations.First();

                IEnumerable<GraphicalControlStation> controlStationsToGang = listSelectedShapes.Cast<GraphicalControlStation>().Skip(1);
                result = controlStationsToGang.All(gcs =>
                {
                    bool canMoveControlStationInArea = true;
                    // A station already under the target's parent passes this check. One under a
                    // different parent must be movable into the target's parent, which is cast to
                    // Area and throws if it is something else. For example, with A, B and C
                    // selected and only B in another area, only B is checked against A's area.
                    if (!gcs.AssociatedDomainObject.BelridorParent.Equals(targetControlStation.AssociatedDomainObject.BelridorParent))
                    {
                        canMoveControlStationInArea = gcs.CanMoveControlStationInArea((Area)targetControlStation.AssociatedDomainObject.BelridorParent, false);
                    }

                    return canMoveControlStationInArea;
                });

                if (result)
                {
                    // Runs only after every station has passed the area check.
                    result = targetControlStation.CanGangGraphicalControlStations(controlStationsToGang);
                }
            }

            return result;
        }

        private void GangDevices(object parameter)
        {
            IList<GraphicalObjectBase> listSelectedGraphicalItems = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas);
            try
            {
                // The cast assumes the selection contains only control stations, as CanGangDevices
                // requires, with the first one as the target.
                GraphicalControlStation gControlStation = (GraphicalControlStation)listSelectedGraphicalItems.First();

                CommonActionHandler.GangGraphicalControlStation(gControlStation, listSelectedGraphicalItems.Cast<GraphicalControlStation>().Skip(1));

                // Null as the last argument means no stations were split off, unlike
                // UngangDevices, which passes them.
                FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation((DrawingCanvas)FloorPlanCanvas, gControlStation, null);
            }
            catch (PreValidationException ex)
            {
                // If ganging throws a PreValidationException, the message is shown and the
                // renderer update is skipped.
                MessageDialogService.ShowError(ex.Message);
            }
        }

        private void UngangDevices(object parameter)
        {
            IList<GraphicalObjectBase> selectedGraphicalItems = FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas);
            // An empty selection does nothing. Otherwise only the first selected item is unganged,
            // and it must be a GraphicalControlStation or the cast throws.
            if (selectedGraphicalItems.Any())
            {
                GraphicalControlStation parentGCSToUnGang = (GraphicalControlStation)selectedGraphicalItems.First();
                IEnumerable<GraphicalDomainObjectBase> ungangedGCS = parentGCSToUnGang.UngangGraphicalControlStation();

                // Both the former parent and the stations split from it are handed to the renderer
                // so all of them are redrawn.
                FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation((DrawingCanvas)FloorPlanCanvas, parentGCSToUnGang, ungangedGCS.Cast<GraphicalObjectBase>());
            }
        }
    }
}
