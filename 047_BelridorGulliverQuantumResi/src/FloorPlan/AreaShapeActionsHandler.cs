/*
 * Re-parents device graphics whenever an area outline on a floor-plan sheet is drawn, reshaped or
 * deleted, or when device shapes are dragged between parents. OnAdded, OnUpdate,
 * OnChildShapesUpdate and OnDelete are the entry points. Each one collects the affected graphical
 * objects, reads daylighting data before the move and writes it back afterwards, then recomputes
 * shade drive sides and publishes template and riser validity events. When the overlap rule
 * rejects an outline, the user can accept a circuit split; the handler then splits the circuits
 * and calls itself again, and declining rolls the shape back. Per-object move failures go into the
 * shared ClipboardContext exception map, and MoveAllGraphicalObjectsInArea reads that map to undo
 * the failing shapes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Extensions.Logging;
using Autofac.Core;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Providers;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// The class has no fields of its own. Every method reaches shared state only through
    /// singletons: FloorPlanViewCommonData, ClipboardContext, DaylightingUtility, FloorPlanRenderer
    /// and the service locator. Results therefore depend on the floor, canvas and exception map
    /// those singletons hold at the time of the call.
    /// </summary>
    public static class AreaShapeActionsHandler
    {
        /// <summary>
        /// The messenger is fetched from the service locator on every access and never cached, so
        /// each publish uses whatever messenger the locator returns at that moment.
        /// </summary>
        private static IUIEventMessenger EventMessenger
        {
            get => Singleton<ServiceLocator>.Instance.GetEventMessenger();
        }

        /// <summary>
        /// Turns a freshly drawn outline into a graphical area. The outline is either a new area or
        /// an extra outline for an existing one. Child shapes already inside the outline are moved
        /// under the area, and the template, multiplier, selection and validity events are then
        /// updated. On the overlap rule it may split circuits and call itself again with the same
        /// parameters.
        /// </summary>
        public static void OnAdded(AddNewShapeCommandParameter addCommandParameter,
            GraphicalSheet selectedGraphicalFloorPlan)
        {
            // Only area-shape additions are handled. Any other parameter type, or a null sheet,
            // makes the call do nothing.
            if (addCommandParameter is AddNewAreaShapeCommandParameter areaShapeParameters &&
                selectedGraphicalFloorPlan != null)
            {
                var currentShape = addCommandParameter.CurrentShape;

                // Declared outside the try block so the PreValidationException handler can remove
                // whatever graphical area was created before the rule failed.
                GraphicalArea graphicalArea = null;
                try
                {
                    // Handler-mode changes are blocked while the area and its children are set up.
                    // The finally block always restores the flag, including after the recursive
                    // retry that follows a split.
                    FloorPlanViewCommonData.Instance.CanChangeHandlerMode = false;
                    // A non-null DomainObjectToExtend means an existing area gets another
                    // graphical outline. Otherwise a new area domain object is created together
                    // with its graphical object.
                    if (areaShapeParameters.DomainObjectToExtend != null)
                    {
                        graphicalArea =
                            selectedGraphicalFloorPlan.AddNewGraphicalObject(GraphicalItemType.Area,
                                    areaShapeParameters.DomainObjectToExtend, currentShape.GetShapeData()) as
                                GraphicalArea;
                        // Only when the area already has more than one graphical object does the
                        // new outline copy the HideShape flag from the area's default outline.
                        // This keeps the visibility of all outlines of one area in step.
                        if (areaShapeParameters.DomainObjectToExtend.AssignedGraphicalObjectReadOnlyCollection
                                .Count() > 1)
                        {
                            // Example: an area whose default outline is on floor A gains a second
                            // outline on floor B. The new outline's floor differs from the area's
                            // default floor, so IsUsingFloorSetting is switched off for the new
                            // outline only.
                            if (graphicalArea.DefaultParentFloor != graphicalArea.AssociatedDomainObject
                                    .DefaultParentFloor)
                            {
                                graphicalArea.IsUsingFloorSetting = false;
                            }

                            graphicalArea.DrawingData.HideShape =
                                ((GraphicalArea)graphicalArea.AssociatedDomainObject.DefaultAssignedGraphicalObject)
                                .DrawingData.HideShape;
                        }
                    }
                    else
                    {
                        // Creates both the area domain object and its graphical outline from the
                        // drawn shape data and the entered name. The area is parented to the
                        // sheet's associated project object, cast to ProjectDomainObjectBase.
                        graphicalArea = selectedGraphicalFloorPlan
                            .AddNewGraphicalObjectAndAssociatedDomainObject(GraphicalItemType.Area,
                                currentShape.GetShapeData(), areaShapeParameters.Name,
                                selectedGraphicalFloorPlan.AssociatedDomainObject as ProjectDomainObjectBase) as
                            GraphicalArea;
                    }

                    // Keeps only child shapes whose parent item is a graphical domain object,
                    // keyed by shape. ToDictionary throws if the same shape appears twice in
                    // ChildrenShapes.
                    var childrenShapes = areaShapeParameters.ChildrenShapes
                        .Where(shape => shape.ParentGraphicalItem is GraphicalDomainObjectBase)
                        .ToDictionary(shape => shape, shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem);
                    // Stays null when no visible child moves; the SetDaylightInfo step further
                    // down uses that to skip the restore.
                    IEnumerable<DaylightRetainInfo> daylightInfo = null;
                    // Children whose graphical object is already deleted are left out, so they are
                    // neither moved nor warned about.
                    var showShapes = childrenShapes.Where(keyValuePair => !keyValuePair.Value.IsDeleted).ToDictionary(
                        keyValuePair => keyValuePair.Key,
                        keyValuePair => keyValuePair.Value);
                    if (showShapes.Any())
                    {
                        // All visible children are moved under the new area in one command. Their
                        // daylight data is read before MoveGraphicalShapes runs, and the
                        // SetDaylightInfo call further down writes it back after the template and
                        // area graphics are in place.
                        var moveChildrenShapeCommandParameter = new MoveGraphicalShapesCommandParameter();
                        moveChildrenShapeCommandParameter.AddGraphicalObjectsToMove(
                            new GraphicalDomainObjectParameter(graphicalArea), showShapes.Values
                                .Select(graphicalItem => new GraphicalDomainObjectParameter(graphicalItem)).ToList());
                        daylightInfo = Singleton<DaylightingUtility>.Instance.GetDaylightPersistInfos(
                            moveChildrenShapeCommandParameter);
                        ((GraphicalSheet)graphicalArea.BelridorParent).MoveGraphicalShapes(
                            moveChildrenShapeCommandParameter);
                        // Device warnings are shown for a brand-new area or an additional outline.
                        // They are skipped when an existing area is being re-drawn as its primary
                        // outline, because CreateGraphicalObjectAndShapesForArea refreshes
                        // warnings for that case itself.
                        if (areaShapeParameters.IsAdditionalShape || areaShapeParameters.DomainObjectToExtend == null)
                        {
                            foreach (IDrawableShape shape in showShapes.Keys)
                            {
                                CommonActionHandler.ShowWarningMessageForDeviceIfRequired(shape, graphicalArea);
                            }
                        }

                        // Recomputes drive sides for any shades among the moved children without a
                        // reference outline, and shows the drive-side notice if at least one
                        // changed.
                        UpdateDriverSideAndShowMessage(showShapes.Keys, true);
                    }

                    // Links the drawn shape back to its graphical area. OnUpdate and OnDelete
                    // later find the area through ParentGraphicalItem.
                    currentShape.ParentGraphicalItem = graphicalArea;
                    // Ellipse outlines are not given spline conversion. Every other outline gains
                    // that flag in addition to the features it already supports.
                    if (!(currentShape.GetShapeData() is EllipseData))
                    {
                        currentShape.SupportedFeatureType = currentShape.SupportedFeatureType |
                                                            SupportedFeatureType.SplineConversion;
                    }

                    var associatedArea = graphicalArea.AssociatedDomainObject;
                    // A supplied template is assigned only when its ID differs from the area's
                    // current one. With no template, a primary outline clears any existing
                    // assignment, while an additional outline leaves the area's template
                    // untouched.
                    if (areaShapeParameters.TemplateToApply != null)
                    {
                        if (associatedArea.TemplateUsedID != areaShapeParameters.TemplateToApply.TemplateID)
                        {
                            associatedArea.AssignAreaToTemplate(areaShapeParameters.TemplateToApply);
                        }
                    }
                    else if (!areaShapeParameters.IsAdditionalShape)
                    {
                        if (associatedArea.TemplateUsedID != null)
                        {
                            associatedArea.UnassignAreaFromTemplate();
                        }
                    }

                    // The multiplier belongs to the area as a whole, so only the primary outline
                    // sets it; additional outlines never overwrite it.
                    if (!areaShapeParameters.IsAdditionalShape)
                    {
                        associatedArea.MultiplierCount = areaShapeParameters.MultiplierCount;
                    }

                    // When an existing area is re-drawn as its primary outline, its device
                    // graphics are created here and rendered on the area's default floor.
                    if (!areaShapeParameters.IsAdditionalShape && areaShapeParameters.DomainObjectToExtend != null)
                    {
                        CreateGraphicalObjectAndShapesForArea((Area)areaShapeParameters.DomainObjectToExtend);
                    }

                    // Writes back the daylight data read before the children moved. This is
                    // skipped when no children moved and daylightInfo is still null.
                    if (daylightInfo != null)
                    {
                        Singleton<DaylightingUtility>.Instance.SetDaylightInfo(daylightInfo,
                            currentShape.GetParentDrawingCanvas());
                    }

                    // The current shape may have no canvas yet; in that case the selection refresh
                    // is skipped.
                    var drawingCanvas = areaShapeParameters.CurrentShape.GetParentDrawingCanvas();
                    if (drawingCanvas != null)
                    {
                        drawingCanvas.UpdateSelection(false, areaShapeParameters.CurrentShape);
                    }

                    // Each validity event is published only if the area has a template or a riser
                    // to report. Subscribers re-check the reported object after the outline
                    // change.
                    if (associatedArea != null)
                    {
                        if (associatedArea.AssociatedAreaTemplate != null)
                        {
                            var areaTemplateValidityChangedEvent = new UICommunicationEventArgs(
                                QuantumResiUIContext.FloorPlan,
                                QuantumResiUICommunicationType.AreaTemplateValidityChanged,
                                associatedArea.AssociatedAreaTemplate);
                            EventMessenger.PublishUICommunicationEvent(areaTemplateValidityChangedEvent);
                        }

                        if (graphicalArea.AssociatedRiser != null)
                        {
                            var riserValidityChangedEventArgs = new UICommunicationEventArgs(
                                QuantumResiUIContext.FloorPlan,
                                QuantumResiUICommunicationType.RiserValidityChanged,
                                graphicalArea.AssociatedRiser);
                            EventMessenger.PublishUICommunicationEvent(riserValidityChangedEventArgs);
                        }
                    }

                    // Telemetry is recorded only after every step above has succeeded; any rule
                    // failure jumps to the handler below first.
                    DaldeVoUtilities.LogAppCenterEvent("Area drawn onto the canvas");
                }
                catch (PreValidationException ex)
                {
                    // Rolls back what was created before the rule failure, so the retry or the
                    // cancel starts from a sheet without the half-built area.
                    if (graphicalArea != null)
                    {
                        if (areaShapeParameters.DomainObjectToExtend != null)
                        {
                            // here, the graphicalArea is also AssociatedDomainObject, as the AssociatedDomainObject is already
                            // added and only DeleteGraphicalObjectAndAssociatedDomainObject will crash.
                            graphicalArea.Delete();
                        }
                        else
                        {
                            graphicalArea.DeleteGraphicalObjectAndAssociatedDomainObject();
                        }
                    }

                    // The sheet's canvas is fetched here because every path that abandons the
                    // addition removes the drawn shape from it.
                    var drawingCanvas = (DrawingCanvas)FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(
                        selectedGraphicalFloorPlan);

                    // Only the overlap rule offers a recovery path. Every other rule error is
                    // shown as-is, and the drawn shape is deleted.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.NEW_LEVEL_AREA_OVERLAPS_PARENT)
                    {
                        var popupService = Singleton<ServiceLocator>.Instance.GetMessageDialogService();
                        // Ok leads to an attempt to split the affected circuits and redo the
                        // addition; Cancel deletes the drawn shape.
                        var result = popupService.ShowOkCancel(VisualIdManager.GetManager()
                                .GetString(BelridorI18NKey.LevelMarkupOverlapsWithlevelMarkupOfOtherFloorMsg1),
                            CustomDialogIcons.Error,
                            VisualIdManager.GetManager().GetString(BelridorI18NKey.Continue));
                        if (result == CustomDialogResults.OK)
                        {
                            // All enclosed fixtures are passed as newly added and none as removed.
                            // The result is the fixtures that share a switch leg with an enclosed
                            // fixture but are not enclosed themselves. Those are the ones to split
                            // off.
                            var splitItems = addCommandParameter.ChildrenShapes
                                .Where(shape => shape.ParentGraphicalItem is GraphicalFixtureAssignment)
                                .Select(shape => shape.ParentGraphicalItem as GraphicalFixtureAssignment).ToList();
                            List<GraphicalFixtureAssignment> gFAsToSplit = GetGraphicalFixtureAssignmentsToSplit(splitItems, null);
                            // For each enclosed switch leg group,
                            // GroupByRelatedSwitchLegGroupsNotSelected returns its associated
                            // groups that are not enclosed. Their graphical objects become the
                            // groups to split.
                            var splitSwlGrItems = addCommandParameter.ChildrenShapes
                                .Where(shape => shape.ParentGraphicalItem is GraphicalSwitchLegGroup)
                                .Select(shape => shape.ParentGraphicalItem as GraphicalSwitchLegGroup).ToList();
                            var switchLegGroupsToSplit = new List<GraphicalSwitchLegGroup>();
                            if (splitSwlGrItems.Any())
                            {
                                foreach (var keyValuePair in GroupByRelatedSwitchLegGroupsNotSelected(
                                             splitSwlGrItems.OfType<GraphicalSwitchLegGroup>()))
                                {
                                    switchLegGroupsToSplit.AddRange(keyValuePair.Value.Select(swlg =>
                                        swlg.GetAssignedGraphicalObject() as GraphicalSwitchLegGroup));
                                }
                            }

                            // Collects the receptacle devices of every enclosed control station.
                            // GetReceptacleControlStationDecivesToSplit then returns the other
                            // receptacle devices on the same switch legs.
                            var splitPFCs = addCommandParameter.ChildrenShapes
                                .Where(shape => shape.ParentGraphicalItem is GraphicalControlStation)
                                .SelectMany(shape =>
                                    ((GraphicalControlStation)shape.ParentGraphicalItem).AssociatedDomainObject
                                    .ObservableControlStationDevices
                                    .OfType<ReceptacleControlStationDevice>());
                            var splitRCSDs =
                                GetReceptacleControlStationDecivesToSplit(splitPFCs, null);

                            // The split-and-retry path runs only when at least one split candidate
                            // of any kind exists.
                            if (gFAsToSplit.Any() || switchLegGroupsToSplit.Any() || splitRCSDs.Any())
                            {
                                // The && chain stops at the first split that fails, whose error
                                // has already been shown, and later kinds are not attempted. All
                                // three must succeed before OnAdded is called again with the same
                                // parameter, this time against the split circuits.
                                if (TrySplitFixtures(gFAsToSplit) && TrySplitSwitchLegGroups(switchLegGroupsToSplit) &&
                                    TrySplitReceptacleDevices(splitRCSDs))
                                {
                                    OnAdded(addCommandParameter, selectedGraphicalFloorPlan);
                                }
                                else
                                {
                                    // A failed split abandons the addition, and the drawn shape is
                                    // removed from the canvas.
                                    drawingCanvas.DeleteShape(currentShape);
                                }
                            }
                            else
                            {
                                drawingCanvas.DeleteShape(currentShape);
                            }
                        }
                        else
                        {
                            drawingCanvas.DeleteShape(currentShape);
                        }
                    }
                    else
                    {
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                        drawingCanvas.DeleteShape(currentShape);
                    }
                }
                finally
                {
                    // Runs on every exit path, including exceptions not caught above, so
                    // handler-mode changes are never left blocked.
                    FloorPlanViewCommonData.Instance.CanChangeHandlerMode = true;
                }
            }
        }

        /// <summary>
        /// Builds graphical objects for a non-instance area's devices, renders them on the area's
        /// default floor, and then updates drive sides, warnings, child layout and fixture
        /// connections for them. OnAdded calls this when an existing area is re-drawn.
        /// </summary>
        internal static void CreateGraphicalObjectAndShapesForArea(Area area)
        {
            // Instance areas are skipped entirely and get no device graphics here.
            if (!area.IsInstanceArea)
            {
                var graphicalObjects = GraphicalSheet.CreateGraphicalObjectofArea(area);
                if (graphicalObjects.Count > 0)
                {
                    // Only the rendered items that are drawable shapes get drive-side and warning
                    // updates. The drive side is computed without a reference outline.
                    foreach (var graphicalItem in FloorPlanRenderer.Instance
                                 .AddGraphicalItemsOnCanvas(area.DefaultParentFloor, graphicalObjects)
                                 .OfType<IDrawableShape>())
                    {
                        UpdateShadeOperatorSide(graphicalItem);
                        CommonActionHandler.UpdateDeviceWarning(graphicalItem);
                    }

                    // All new shade switch legs are reported in one ShadeAddedOnCanvas event. The
                    // payload is a lazy query, so subscribers evaluate it when they enumerate it.
                    var shadeSwitchLegs =
                        graphicalObjects.OfType<GraphicalShadeSwitchLeg>().Select(gdo => gdo.AssociatedDomainObject);
                    if (shadeSwitchLegs.Count() > 0)
                    {
                        var uiCommunicationEventArgs = new UICommunicationEventArgs(QuantumResiUIContext.FloorPlan,
                            QuantumResiUICommunicationType.ShadeAddedOnCanvas,
                            shadeSwitchLegs);
                        EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                    }

                    // Re-lays out the child shapes inside the area's default graphical outline
                    // once all graphics are on the canvas.
                    CommonActionHandler.RearrangeChildShapesInArea(area.DefaultAssignedGraphicalObject as
                            GraphicalArea,
                        null);
                    // Fixture assignments need their connections registered again after being
                    // placed, one call per fixture graphic.
                    graphicalObjects.OfType<GraphicalFixtureAssignment>().ForEach(gfa =>
                    {
                        CommonActionHandler.RegisterAndRecreateConnections(gfa);
                    });

                    // Only the first hub or LTE modem among the new objects gets a warning
                    // refresh.
                    var latestAddedHub = graphicalObjects.FirstOrDefault(gdo =>
                        gdo.IsLTEModem() || gdo.IsAthenaHub());
                    if (latestAddedHub != null)
                    {
                        CommonActionHandler.UpdateDeviceWarning(latestAddedHub);
                    }
                }
            }
        }

        /// <summary>
        /// The three Try methods share one pattern. A rule failure is shown to the user and
        /// returned as false instead of propagating, so OnAdded and OnUpdate can fall back to
        /// deleting or undoing the shape. Any other exception type still propagates.
        /// </summary>
        private static bool TrySplitReceptacleDevices(
            IEnumerable<ReceptacleControlStationDevice> graphicalReceptacleControlStationDevicesToSplit)
        {
            try
            {
                SplitReceptacleControlStationDevices(graphicalReceptacleControlStationDevicesToSplit);
                return true;
            }
            catch (PreValidationException ex)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
            }

            return false;
        }

        private static bool TrySplitFixtures(IEnumerable<GraphicalFixtureAssignment> graphicalFixtureAssignments)
        {
            try
            {
                SplitFixtures(graphicalFixtureAssignments);
                return true;
            }
            catch (PreValidationException ex)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
            }

            return false;
        }

        private static bool TrySplitSwitchLegGroups(IEnumerable<GraphicalSwitchLegGroup> graphicalSwitchLegGroups)
        {
            try
            {
                SplitSwitchLegGroups(graphicalSwitchLegGroups);
                return true;
            }
            catch (PreValidationException ex)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Handles a reshaped area outline when CurrentShape is set. Devices now outside the
        /// outline go to the sheet's warehouse area, and devices now inside come into this area, in
        /// one combined move command. With no current shape, it handles dragged child shapes
        /// through OnChildShapesUpdate instead.
        /// </summary>
        public static void OnUpdate(ShapeUpdateActionCommandParameter updateCommandParameter)
        {
            if (updateCommandParameter.CurrentShape != null)
            {
                // The current shape is cast to GraphicalArea. The domain area it carries defines
                // which devices counted as inside before the reshape.
                var graphicalArea = updateCommandParameter.CurrentShape.ParentGraphicalItem as GraphicalArea;
                var area = graphicalArea.AssociatedDomainObject;
                // Declared outside the try block so the overlap-recovery branch can reuse the
                // computed sets to pick what to split.
                IEnumerable<GraphicalDomainObjectBase> removedGraphicalObjectsFromArea = null;
                IEnumerable<GraphicalDomainObjectBase> newlyAddedGraphicalObjectsInArea = null;
                try
                {
                    // Both sets compare the area's existing devices with the shapes now inside the
                    // outline, limited to the area's default floor. See the two query methods
                    // further down for the per-kind rules.
                    removedGraphicalObjectsFromArea = GetRemovedGraphicalObjectsFromArea(area,
                        updateCommandParameter.ChildrenShapes, graphicalArea.DefaultParentFloor);
                    newlyAddedGraphicalObjectsInArea = GetNewlyAddedGraphicalObjectsInArea(area,
                        updateCommandParameter.ChildrenShapes, graphicalArea.DefaultParentFloor);

                    // With no membership change, only shade drive sides are recomputed against the
                    // new outline, and the notice is shown if one changed.
                    if (removedGraphicalObjectsFromArea.Any() || newlyAddedGraphicalObjectsInArea.Any())
                    {
                        var drawingCanvas = updateCommandParameter.CurrentShape.GetParentDrawingCanvas();
                        var moveChildrenShapeCommandParameter = new MoveGraphicalShapesCommandParameter();
                        // Devices that left the outline are parented to the sheet's warehouse
                        // area, and each gets a coverage warning check for its visible shape on the
                        // canvas.
                        if (removedGraphicalObjectsFromArea.Count() > 0)
                        {
                            moveChildrenShapeCommandParameter.AddGraphicalObjectsToMove(
                                new GraphicalDomainObjectParameter(GetWarehouseAreaForGraphicalObject(graphicalArea)),
                                removedGraphicalObjectsFromArea.Select(g => new GraphicalDomainObjectParameter(g))
                                    .ToList());

                            foreach (var graphicalItem in removedGraphicalObjectsFromArea)
                            {
                                CommonActionHandler.ShowCoverageWarningMessageForDeviceShape(
                                    drawingCanvas.GetAssociatedShapeFor(graphicalItem, LayerItemState.Visible));
                            }
                        }

                        // The area entry carries the new outline geometry as shape data. It is
                        // added even when no device came in, so the outline change itself goes
                        // through the same move command.
                        moveChildrenShapeCommandParameter.AddGraphicalObjectsToMove(
                            new GraphicalDomainObjectParameter(graphicalArea, updateCommandParameter
                                .CurrentShape
                                .GetShapeData()),
                            newlyAddedGraphicalObjectsInArea.Select(g => new GraphicalDomainObjectParameter(g))
                                .ToList());
                        // Daylight data is read from the combined command before the move and
                        // written back right after it.
                        var daylightInfo =
                            Singleton<DaylightingUtility>.Instance.GetDaylightPersistInfos(
                                moveChildrenShapeCommandParameter);
                        ((GraphicalSheet)graphicalArea.BelridorParent).MoveGraphicalShapes(
                            moveChildrenShapeCommandParameter);
                        Singleton<DaylightingUtility>.Instance.SetDaylightInfo(daylightInfo,
                            updateCommandParameter.CurrentShape.GetParentDrawingCanvas());

                        // The flag latches: it is assigned only while still false, so a later
                        // shade that did not change cannot reset it.
                        bool isDriveSideChangedForAnyShade = false;
                        foreach (var childShape in updateCommandParameter.ChildrenShapes)
                        {
                            // Coverage warnings for incoming devices are shown only when
                            // GetParentArea on the shape's container resolves to this same
                            // graphical area.
                            if (newlyAddedGraphicalObjectsInArea.Contains(childShape.ParentGraphicalItem) &&
                                graphicalArea == GetParentArea(childShape))
                            {
                                CommonActionHandler.ShowCoverageWarningMessageForDeviceShape(childShape);
                            }

                            // The drive side is recomputed for every child shape, not only the
                            // moved ones, against the reshaped outline passed as an AreaShape.
                            var isDriveSideUpdated = UpdateShadeOperatorSide(childShape,
                                updateCommandParameter.CurrentShape as AreaShape);
                            if (!isDriveSideChangedForAnyShade)
                            {
                                isDriveSideChangedForAnyShade = isDriveSideUpdated;
                            }
                        }

                        if (isDriveSideChangedForAnyShade)
                        {
                            // The notice is anchored near the last drawn shade in the list, and
                            // this anchor is used only when the mouse position cannot be read.
                            ShowMessageOnDriveSideChange(updateCommandParameter.ChildrenShapes.LastOrDefault(shape =>
                                shape.ParentGraphicalItem is GraphicalShadeSwitchLeg &&
                                ((GraphicalShadeSwitchLeg)shape.ParentGraphicalItem).IsShadeDrawn));
                        }

                        // Occupancy coverage ranges are refreshed once after all moves, because
                        // sensors may have changed area.
                        drawingCanvas.UpdateOccupancyCoverageRange();
                    }
                    else
                    {
                        UpdateDriverSideAndShowMessage(updateCommandParameter.ChildrenShapes, true,
                            updateCommandParameter.CurrentShape as AreaShape);
                    }
                }
                catch (PreValidationException ex)
                {
                    // Same recovery as in OnAdded, except that here the sets come from the
                    // reshape, and a decline or failure undoes the reshape instead of deleting the
                    // shape.
                    if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.NEW_LEVEL_AREA_OVERLAPS_PARENT)
                    {
                        var popupService = Singleton<ServiceLocator>.Instance.GetMessageDialogService();
                        var result = popupService.ShowOkCancel(VisualIdManager.GetManager()
                                .GetString(BelridorI18NKey.LevelMarkupOverlapsWithlevelMarkupOfOtherFloorMsg1),
                            CustomDialogIcons.Error,
                            VisualIdManager.GetManager().GetString(BelridorI18NKey.Continue));
                        if (result == CustomDialogResults.OK)
                        {
                            // The fixtures to split are those that left the area, plus, for each
                            // fixture that came in, the other fixtures on its switch leg that
                            // stayed outside.
                            var alreadyExistingGFAs = GetGraphicalFixtureAssignmentsToSplit(
                                newlyAddedGraphicalObjectsInArea
                                    .OfType<GraphicalFixtureAssignment>(),
                                removedGraphicalObjectsFromArea.OfType<GraphicalFixtureAssignment>());
                            // The switch leg groups to split are the departed groups, plus the
                            // non-moving relatives of each incoming group as returned by
                            // GroupByRelatedSwitchLegGroupsNotSelected.
                            var alreadyExistingSLGG = new List<GraphicalSwitchLegGroup>();
                            alreadyExistingSLGG.AddRange(
                                removedGraphicalObjectsFromArea.OfType<GraphicalSwitchLegGroup>());
                            if (newlyAddedGraphicalObjectsInArea.Any())
                            {
                                foreach (var keyValuePair in GroupByRelatedSwitchLegGroupsNotSelected(
                                             newlyAddedGraphicalObjectsInArea
                                                 .OfType<GraphicalSwitchLegGroup>()))
                                {
                                    alreadyExistingSLGG.AddRange(keyValuePair.Value.Select(swl =>
                                        swl.GetAssignedGraphicalObject() as GraphicalSwitchLegGroup));
                                }
                            }

                            // Receptacle devices: for incoming control stations, the other devices
                            // on their switch legs; for departed control stations, all of their
                            // receptacle devices.
                            var alreadyExistingPFCs = GetReceptacleControlStationDecivesToSplit(
                                newlyAddedGraphicalObjectsInArea
                                    .OfType<GraphicalControlStation>().SelectMany(gcs =>
                                        gcs.AssociatedDomainObject.GetReceptacleControlStationDevices()),
                                removedGraphicalObjectsFromArea.OfType<GraphicalControlStation>().SelectMany(gcs =>
                                    gcs.AssociatedDomainObject.ObservableControlStationDevices
                                        .OfType<ReceptacleControlStationDevice>()));

                            // When nothing needs splitting after the user chose Ok, the method
                            // ends without retrying or undoing.
                            if (alreadyExistingGFAs.Any() || alreadyExistingSLGG.Any() || alreadyExistingPFCs.Any())
                            {
                                if (TrySplitFixtures(alreadyExistingGFAs) &&
                                    TrySplitSwitchLegGroups(alreadyExistingSLGG) &&
                                    TrySplitReceptacleDevices(alreadyExistingPFCs))
                                {
                                    // After a successful split the whole update is retried
                                    // recursively. A further overlap failure prompts the user
                                    // again.
                                    OnUpdate(updateCommandParameter);
                                }
                                else
                                {
                                    // A failed split rolls the outline back through the shape's
                                    // Undo.
                                    updateCommandParameter.CurrentShape.Undo();
                                }
                            }
                        }
                        else
                        {
                            updateCommandParameter.CurrentShape.Undo();
                        }
                    }
                    else
                    {
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                        updateCommandParameter.CurrentShape.Undo();
                    }
                }
            }
            else if (updateCommandParameter.ParentToChildShapesMap != null)
            {
                // Reached when the parameter describes child shapes moved between parents rather
                // than an outline change.
                OnChildShapesUpdate(updateCommandParameter);
            }
        }

        /// <summary>
        /// Groups fixtures by their parent, cast to SwitchLeg, and splits a switch leg only when
        /// the list holds some but not all of its graphical objects. Example: a switch leg with 5
        /// fixture graphics, of which 2 are listed, gets SplitFixtureCircuit for those 2. If all 5
        /// are listed the counts match and nothing is split. Connections are then re-registered for
        /// the split fixtures.
        /// </summary>
        private static void SplitFixtures(IEnumerable<GraphicalFixtureAssignment> graphicalFixtureAssignments)
        {
            foreach (var keyValuePairs in graphicalFixtureAssignments
                         .GroupBy(gfa => ((DomainObjectBase)gfa.AssociatedDomainObject).BelridorParent)
                         .Select(group => new KeyValuePair<SwitchLeg,
                             IGrouping<DomainObjectBase, GraphicalFixtureAssignment>>(
                             group.Key as SwitchLeg, group)))
            {
                if (keyValuePairs.Key.GetAssignedGraphicalObjects().Count() != keyValuePairs.Value.Count())
                {
                    keyValuePairs.Key.SplitFixtureCircuit(keyValuePairs.Value, true);
                    keyValuePairs.Value.ForEach(gfa =>
                    {
                        CommonActionHandler.RegisterAndRecreateConnections(gfa);
                    });
                }
            }
        }

        /// <summary>
        /// Applies the same partial-selection rule as SplitFixtures, keyed by each device's
        /// associated switch leg. Example: a switch leg with 3 receptacle devices, 2 of them
        /// listed, gets SplitReceptacleCircuit for those 2. With all 3 listed, nothing happens.
        /// </summary>
        private static void SplitReceptacleControlStationDevices(
            IEnumerable<ReceptacleControlStationDevice> graphicalReceptacleControlStationDevicesToSplit)
        {
            foreach (var keyValuePair in graphicalReceptacleControlStationDevicesToSplit
                         .GroupBy(rCSD => rCSD.AssociatedSwitchLeg).Select(groups =>
                             new KeyValuePair<SwitchLeg, List<ReceptacleControlStationDevice>>(groups.Key,
                                 groups.ToList())))
            {
                if (keyValuePair.Key.GetAllAssociatedReceptacleDevices().Count() !=
                    keyValuePair.Value.Count())
                {
                    keyValuePair.Key.SplitReceptacleCircuit(keyValuePair.Value, true);
                }
            }
        }

        /// <summary>
        /// Groups the switch leg groups by their parent, which is cast to Area, and splits each
        /// area's set in one call. This method does not apply the partial-selection count check
        /// used by the other split methods.
        /// </summary>
        private static void SplitSwitchLegGroups(IEnumerable<GraphicalSwitchLegGroup> graphicalSwitchLegGroups)
        {
            if (graphicalSwitchLegGroups.Any())
            {
                foreach (var groupedSwitchLegGroups in graphicalSwitchLegGroups.GroupBy(gSWLG =>
                             ((DomainObjectBase)gSWLG.AssociatedDomainObject).BelridorParent))
                {
                    ((Area)(groupedSwitchLegGroups.Key)).SplitFixtureGroupCircuit(groupedSwitchLegGroups, true);
                }
            }
        }

        /// <summary>
        /// Moves device shapes dragged between parents. ParentToChildShapesMap is keyed by parent
        /// graphical object ID, and -1 stands for the sheet's warehouse area. IDs are processed in
        /// ascending order, so -1 is handled before any larger ID. Shade drive sides are then
        /// recomputed, with one notice for all shades.
        /// </summary>
        public static void OnChildShapesUpdate(ShapeUpdateActionCommandParameter updateCommandParameter)
        {
            try
            {
                // Always resolves parents against the currently selected floor, not against the
                // floor the shapes report.
                var graphicalSheet = FloorPlanViewCommonData.GetInstance().SelectedFloor;
                var movingShapesWithAreaMap =
                    new Dictionary<ProjectDomainObjectBase, List<IDrawableShape>>();
                foreach (var parentGraphicalObjectID in updateCommandParameter.ParentToChildShapesMap.Keys
                             .OrderBy(id => id))
                {
                    var shapeList =
                        updateCommandParameter.ParentToChildShapesMap[parentGraphicalObjectID].ToList();
                    ProjectDomainObjectBase parentItem = null;
                    var parentGraphicalItem =
                        graphicalSheet.ObservableGraphicalObjects.FirstOrDefault(graphical =>
                            graphical.Id == parentGraphicalObjectID);
                    // ID -1 resolves to the warehouse area. Any other ID is looked up among the
                    // sheet's graphical objects, and an ID that matches neither is dropped
                    // together with its shapes.
                    if (parentGraphicalObjectID == -1)
                    {
                        var warehouse = graphicalSheet.GetWarehouseArea();
                        parentItem = warehouse;
                    }

                    if (parentItem != null)
                    {
                        movingShapesWithAreaMap.Add(parentItem, shapeList);
                    }
                    else if (parentGraphicalItem != null)
                    {
                        movingShapesWithAreaMap.Add(parentGraphicalItem, shapeList);
                    }

                    // Validates the graphical data of each fixture assignment in the list, and
                    // stops checking the rest of this list at the first one for which
                    // ValidateGraphicalData returns true.
                    foreach (var fixtureAssignment in shapeList.Select(shape => shape.ParentGraphicalItem)
                                 .OfType<GraphicalFixtureAssignment>())
                    {
                        if (CommonActionHandler.ValidateGraphicalData(
                                GraphicalDataFactory.GetGraphicalData(fixtureAssignment.AssociatedDomainObject),
                                false, fixtureAssignment))
                        {
                            break;
                        }
                    }
                }

                // Moves every collected shape to its target area, and gangs control stations only
                // when the command allows it.
                MoveAllGraphicalObjectsInArea(movingShapesWithAreaMap, updateCommandParameter.CanGang);
                var isDriveSideChangedForAnyShade = false;
                // Drive sides are computed per parent list without a reference outline and with no
                // per-list notice. A single notice without an anchor shape follows if any shade
                // changed.
                movingShapesWithAreaMap.Values.ForEach(shapeList =>
                {
                    var isDriveSideUpdated = UpdateDriverSideAndShowMessage(shapeList, false);
                    if (!isDriveSideChangedForAnyShade)
                    {
                        isDriveSideChangedForAnyShade = isDriveSideUpdated;
                    }
                });

                if (isDriveSideChangedForAnyShade)
                {
                    ShowMessageOnDriveSideChange(null);
                }
            }
            catch (PreValidationException ex)
            {
                // Rule failures that escape the per-object handling are only reported; nothing is
                // undone at this level.
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Recomputes the drive side of each shape, passing areaShape (possibly null) to the
        /// drive-side provider, and returns true if any shade changed. The notice appears only when
        /// showMessage is also set. A null shape list returns false without showing anything.
        /// </summary>
        private static bool UpdateDriverSideAndShowMessage(IEnumerable<IDrawableShape> shapesToUpdate,
            bool showMessage, AreaShape areaShape = null)
        {
            // Latching flag: it is assigned only while still false, so once one shade has changed,
            // later unchanged shades cannot reset it.
            bool isDriveSideChangedForAnyShade = false;
            if (shapesToUpdate != null)
            {
                foreach (var shape in shapesToUpdate)
                {
                    var isDriveSideUpdated = UpdateShadeOperatorSide(shape, areaShape);
                    if (!isDriveSideChangedForAnyShade)
                    {
                        isDriveSideChangedForAnyShade = isDriveSideUpdated;
                    }
                }

                if (isDriveSideChangedForAnyShade && showMessage)
                {
                    ShowMessageOnDriveSideChange(shapesToUpdate.LastOrDefault(shape =>
                        shape.ParentGraphicalItem is GraphicalShadeSwitchLeg &&
                        ((GraphicalShadeSwitchLeg)shape.ParentGraphicalItem).IsShadeDrawn));
                }
            }

            return isDriveSideChangedForAnyShade;
        }

        /// <summary>
        /// Places the drive-side notice at the mouse position relative to the main window. If that
        /// position equals the default (0,0) and a shape is given, the notice goes to the shape's
        /// bottom-left corner translated into window coordinates instead. Without a running
        /// application or main window, the location stays (0,0).
        /// </summary>
        private static void ShowMessageOnDriveSideChange(IDrawableShape shape)
        {
            var messageLocation = new Point();
            if (Application.Current != null && Application.Current.MainWindow != null)
            {
                messageLocation = Singleton<ServiceLocator>.Instance.GetMouseOperationService()
                    .GetPosition(Application.Current.MainWindow);
            }

            // A default Point covers both cases: the mouse position was never read, or the pointer
            // sits exactly at the window origin. Both use the shape fallback.
            if (messageLocation == new Point() && Application.Current != null &&
                Application.Current.MainWindow != null && shape != null)
            {
                var bounds = shape.GetBounds();
                messageLocation = shape.GetParentDrawingCanvas()
                    .TranslatePoint(new Point(bounds.Left, bounds.Bottom), Application.Current.MainWindow);
            }

            // The notice uses the error-popup view type with a localised message.
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(
                typeof(ErrorMessagePopupView),
                BelridorI18NReader.GetReader().GetInstance()
                    .GetString(BelridorI18NKey.ShadeDriverSideChangedMessage),
                messageLocation);
        }

        /// <summary>
        /// Applies only to shapes whose parent is a shade switch leg with an editable operator
        /// side. The side returned by ShadeDriveSideProvider is written only when it differs from
        /// the current one, so the result is true exactly when the domain object was changed. Every
        /// other shape returns false.
        /// </summary>
        private static bool UpdateShadeOperatorSide(IDrawableShape shape, AreaShape areaShape = null)
        {
            var graphicalShape = shape.ParentGraphicalItem as GraphicalShadeSwitchLeg;
            bool isOperatorSideUpdated = false;
            if (graphicalShape != null && graphicalShape.IsOperatorSideEditable)
            {
                // The shape is passed through an as-cast to CompositeShape, so a shape of any
                // other type reaches the provider as null.
                var operatorSide = Singleton<ShadeDriveSideProvider>.Instance.GetOperatorSideType(
                    (shape as CompositeShape), areaShape);
                if (graphicalShape.AssociatedDomainObject.OperatorSideType != operatorSide)
                {
                    graphicalShape.AssociatedDomainObject.OperatorSideType = operatorSide;
                    isOperatorSideUpdated = true;
                }
            }

            return isOperatorSideUpdated;
        }

        /// <summary>
        /// Resolves a move target to an Area. An Area is returned as it is, and a graphical area
        /// yields its domain area. Any other graphical object yields the parent of its domain
        /// object, cast to Area. A parent that is neither an Area nor a graphical object throws
        /// InvalidCastException at the cast.
        /// </summary>
        private static Area GetParentArea(ProjectDomainObjectBase parent)
        {
            var area = parent as Area;
            if (area == null)
            {
                var graphicalObject = (GraphicalDomainObjectBase)parent;
                if (graphicalObject.GraphicalItemType == GraphicalItemType.Area)
                {
                    area = ((GraphicalArea)graphicalObject).AssociatedDomainObject;
                }
                else
                {
                    area = ((Area)((IGraphicalDomainObject)graphicalObject).GetAssociatedDomainObject()
                        .BelridorParent);
                }
            }

            return area;
        }

        /// <summary>
        /// Deletes an area outline and re-homes its children. The daylight data, template and riser
        /// are read first, while they can still be reached through the graphical area. The children
        /// are then passed to DeleteAreaGraphicalObject, and the warnings, drive sides and validity
        /// events follow.
        /// </summary>
        public static void OnDelete(DeleteShapeCommandParameter shapeActionsParameters)
        {
            var graphicalArea = shapeActionsParameters.CurrentShape.ParentGraphicalItem as GraphicalArea;

            var drawingCanvas = shapeActionsParameters.CurrentShape.GetParentDrawingCanvas();
            var graphicalSheet = graphicalArea.DefaultParentFloor;
            var daylightInfo =
                Singleton<DaylightingUtility>.Instance.GetDaylightPersistInfos(graphicalArea);
            // Children are keyed by shape; only shapes backed by a graphical domain object are
            // passed to the delete. The delete is also asked to remove the domain area when
            // DeleteDomainObjectAsWell is set.
            var graphicalItemsWithinArea = shapeActionsParameters.ChildrenShapes
                .Where(shape => shape.ParentGraphicalItem is GraphicalDomainObjectBase)
                .ToDictionary(shape => shape, shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem);
            // The template and riser are read before DeleteAreaGraphicalObject runs, so the events
            // below can still name them.
            var areaTemplateToUpdateIfGraphicalAreaDeleted = graphicalArea.AssociatedDomainObject
                .AssociatedAreaTemplate;
            var riserToUpdateIfGraphicalAreaDeleted = graphicalArea.AssociatedRiser;

            // Deleting GraphicalArea explicitly
            graphicalArea.DeleteAreaGraphicalObject(graphicalItemsWithinArea.Values,
                shapeActionsParameters.DeleteDomainObjectAsWell);
            // Writes back the daylight data on the same canvas after the area graphics are gone.
            Singleton<DaylightingUtility>.Instance.SetDaylightInfo(daylightInfo, drawingCanvas);
            var isDriveSideChangedForAnyShade = false;
            // Former children get coverage warnings and a drive-side recalculation without a
            // reference outline, since the outline they were inside no longer exists.
            foreach (var shape in graphicalItemsWithinArea.Keys)
            {
                CommonActionHandler.ShowCoverageWarningMessageForDeviceShape(shape);
                var isDriveSideUpdated = UpdateShadeOperatorSide(shape);
                if (!isDriveSideChangedForAnyShade)
                {
                    isDriveSideChangedForAnyShade = isDriveSideUpdated;
                }
            }

            if (isDriveSideChangedForAnyShade)
            {
                ShowMessageOnDriveSideChange(graphicalItemsWithinArea.Keys.LastOrDefault(shape =>
                    shape.ParentGraphicalItem is GraphicalShadeSwitchLeg &&
                    ((GraphicalShadeSwitchLeg)shape.ParentGraphicalItem).IsShadeDrawn));
            }

            // The template validity event depends only on product support for advanced canvas
            // features, and is published even when the captured template is null.
            if (GulliverConfiguration.Instance.ProductType
                .DoesSupportCanvasAdvanceFeatures())
            {
                var areaTemplateValidityChangedEvent = new UICommunicationEventArgs(
                    QuantumResiUIContext.FloorPlan,
                    QuantumResiUICommunicationType.AreaTemplateValidityChanged,
                    areaTemplateToUpdateIfGraphicalAreaDeleted);
                EventMessenger.PublishUICommunicationEvent(areaTemplateValidityChangedEvent);
            }

            // The riser event, unlike the template event, is published only when the deleted
            // outline had a riser.
            if (riserToUpdateIfGraphicalAreaDeleted != null)
            {
                var riserValidityChangedEventArgs = new UICommunicationEventArgs(
                    QuantumResiUIContext.FloorPlan,
                    QuantumResiUICommunicationType.RiserValidityChanged,
                    riserToUpdateIfGraphicalAreaDeleted);
                EventMessenger.PublishUICommunicationEvent(riserValidityChangedEventArgs);
            }
        }

        /// <summary>
        /// Maps each selected switch leg group to its associated groups that are not themselves
        /// selected. Example: selected groups A and B, where A's associated groups are B, C and D,
        /// gives A mapped to {C, D}, because B is excluded as selected. B is then mapped to its own
        /// unselected associates. Callers turn the values into graphical objects to split.
        /// </summary>
        private static Dictionary<SwitchLegGroup, IEnumerable<SwitchLegGroup>>
            GroupByRelatedSwitchLegGroupsNotSelected(
                IEnumerable<GraphicalSwitchLegGroup> graphicalSwitchLegGroupsToSplit)
        {
            // This is a lazy projection that is evaluated again by each Contains and Except below.
            // The dictionary values are also deferred Except queries, which are evaluated when
            // callers enumerate them.
            var switchLegGroups = graphicalSwitchLegGroupsToSplit
                .Select(gSWL => gSWL.AssociatedDomainObject);
            var unSelectedRelatedSwitchLegGroups =
                new Dictionary<SwitchLegGroup, IEnumerable<SwitchLegGroup>>();

            foreach (var switchLegGroup in switchLegGroups)
            {
                // A group already listed as an unselected relative of an earlier key is not added
                // as a key of its own.
                if (!unSelectedRelatedSwitchLegGroups.Values.SelectMany(swlgs => swlgs.ToList())
                        .Contains(switchLegGroup))
                {
                    unSelectedRelatedSwitchLegGroups.Add(switchLegGroup,
                        switchLegGroup.GetAssociatedSwitchLegGroups().Except(switchLegGroups));
                }
            }

            return unSelectedRelatedSwitchLegGroups;
        }

        /// <summary>
        /// Returns the graphical area of the shape's container shape on the canvas. It returns null
        /// when the shape has no container or when the container is not an area.
        /// </summary>
        private static GraphicalArea GetParentArea(IDrawableShape shape)
        {
            var parentContainerShape = shape.GetParentContainerShape();
            GraphicalArea graphicalArea = null;
            if (parentContainerShape != null)
            {
                graphicalArea = parentContainerShape.ParentGraphicalItem as GraphicalArea;
            }

            return graphicalArea;
        }

        /// <summary>
        /// For each target parent, moves every listed graphical object into the resolved area using
        /// a rule per device type. Zones, switch leg groups, shade groups and linked occupancy
        /// sensors are kept together when the whole set is moving. A rule failure for one object
        /// either pulls its dependants into a joint move, when they are moving in this operation
        /// too, or is recorded in the ClipboardContext exception map. Recorded objects have their
        /// shapes undone at the end of each parent's pass.
        /// </summary>
        private static void MoveAllGraphicalObjectsInArea(
            Dictionary<ProjectDomainObjectBase, List<IDrawableShape>> parentToChildShapesMap, bool canGang)
        {
            // This set is flattened across all parents, so a dependant that is moving to a
            // different area in the same operation still counts as part of this move.
            var allGraphicalObjectsToMoveInAllArea =
                parentToChildShapesMap.Values.SelectMany(v => v.Select(shape => shape.ParentGraphicalItem))
                    .OfType<GraphicalDomainObjectBase>();
            foreach (var parentItem in parentToChildShapesMap.Keys)
            {
                var targetArea = GetParentArea(parentItem);
                // Non-null only when the parent key is itself a graphical control station; that is
                // the only case in which ganging is allowed below.
                var controlStation = parentItem as GraphicalControlStation;
                var movingChildrenShape = parentToChildShapesMap[parentItem];
                // Keyed by shape; shapes whose parent is not a graphical domain object are
                // skipped.
                var allGraphicalObjectsToMoveInArea = movingChildrenShape.Where(shape =>
                        shape.ParentGraphicalItem is GraphicalDomainObjectBase)
                    .ToDictionary(shape => shape,
                        shape => shape.ParentGraphicalItem as GraphicalDomainObjectBase);

                if (allGraphicalObjectsToMoveInArea.Any())
                {
                    // Holds objects already moved as dependants of an earlier failure in this
                    // pass, so they are skipped when their own turn comes.
                    var graphicalObjectsMovedInArea = new List<GraphicalDomainObjectBase>();
                    GraphicalDomainObjectBase graphicalObject = null;
                    // Daylight data is read for the objects leaving their current area before any
                    // of them moves, and written back after the loop.
                    var daylightRetainInfos =
                        GetDaylightRetainInfos(allGraphicalObjectsToMoveInArea, targetArea);
                    foreach (var graphicalObjectData in allGraphicalObjectsToMoveInArea)
                    {
                        graphicalObject = graphicalObjectData.Value;
                        try
                        {
                            if (!graphicalObjectsMovedInArea.Contains(graphicalObject))
                            {
                                switch (graphicalObject.GraphicalItemType)
                                {
                                    // A fixture whose switch leg or emitter is already in the
                                    // target area just gets its warning refreshed. Otherwise the
                                    // whole zone moves if every emitter and switch leg graphic of
                                    // that zone is in this move. If not, only the single fixture
                                    // moves.
                                    case GraphicalItemType.FixtureAssignment:
                                        var gFA = (GraphicalFixtureAssignment)graphicalObject;
                                        var fixtureAssignmentZone =
                                            ((IZonable)gFA.AssociatedDomainObject.BelridorParent).AssociatedZone;
                                        if (gFA.AssociatedDomainObject.BelridorParent.BelridorParent != targetArea)
                                        {
                                            if (fixtureAssignmentZone != null &&
                                                CanMoveCompleteZone(fixtureAssignmentZone,
                                                    allGraphicalObjectsToMoveInArea.Values))
                                            {
                                                gFA.MoveZoneInArea(targetArea,
                                                    allGraphicalObjectsToMoveInArea.Values);
                                            }
                                            else
                                            {
                                                var fixtureAssignment = gFA.AssociatedDomainObject;
                                                // Example: a switch leg has 4 fixture graphics and
                                                // all 4 are moving into this area, so true is
                                                // passed. With 3 of 4 moving, false is passed.
                                                var allFixtureAssignmentsMovingArea =
                                                    allGraphicalObjectsToMoveInArea
                                                        .Values
                                                        .OfType<GraphicalFixtureAssignment>()
                                                        .Count(gFa =>
                                                            gFa.AssociatedDomainObject.BelridorParent ==
                                                            fixtureAssignment.BelridorParent);
                                                var allFixtureAssignmentInParent =
                                                    (fixtureAssignment.GetGraphicalObjectsOfParent()).Count();
                                                gFA.MoveFixtureAssignmentInArea(targetArea,
                                                    allFixtureAssignmentsMovingArea ==
                                                    allFixtureAssignmentInParent);
                                            }
                                        }
                                        else
                                        {
                                            CommonActionHandler.UpdateDeviceWarning(graphicalObjectData.Key);
                                        }

                                        break;
                                    // Switch leg groups are handled in three tiers. If every
                                    // fixture and group graphic reachable through the zones is in
                                    // this move, the reachable ones that are moving go together.
                                    // Otherwise, if all directly associated groups are moving,
                                    // those go together. Otherwise only this group's switch leg
                                    // moves.
                                    case GraphicalItemType.SwitchLegGroup:
                                        var gSWLG = (GraphicalSwitchLegGroup)graphicalObject;
                                        if (gSWLG.AssociatedDomainObject.BelridorParent != targetArea)
                                        {
                                            var associatedGSwlGs =
                                                GetAssociatedGraphicalFAandSwlGrps(
                                                    gSWLG);
                                            // Except(...).Count() == 0 means that every reachable
                                            // graphic is among the objects moving into this area.
                                            if (associatedGSwlGs.Except(allGraphicalObjectsToMoveInArea.Values)
                                                    .Count() == 0)
                                            {
                                                gSWLG.MoveAssociatedSwitchLegGroups(targetArea,
                                                    associatedGSwlGs.Intersect(
                                                        allGraphicalObjectsToMoveInArea.Values));
                                            }
                                            else if (gSWLG
                                                         .GetAssociatedGraphicalSwitchLegGroups()
                                                         .All(gSWLG => allGraphicalObjectsToMoveInArea
                                                             .Values.Contains(gSWLG)))
                                            {
                                                gSWLG.MoveAssociatedSwitchLegGroups(targetArea,
                                                    gSWLG.GetAssociatedGraphicalSwitchLegGroups());
                                            }
                                            else
                                            {
                                                gSWLG.MoveSwitchLegInArea(targetArea);
                                            }
                                        }

                                        break;
                                    // Moves the whole shade group when every graphic of every
                                    // switch leg in every zone of the group is moving; otherwise
                                    // it moves only this shade's zone. The shade's zone is cast to
                                    // ShadeZone.
                                    case GraphicalItemType.ShadeSwitchLeg:
                                        var gSLg = (GraphicalShadeSwitchLeg)graphicalObject;
                                        var gSwitch = (ShadeZone)(gSLg.AssociatedDomainObject.AssociatedZone);
                                        var gShadeGrp = gSwitch.ShadeGroupAssignedTo;
                                        if (gSwitch.BelridorParent != targetArea)
                                        {
                                            if (gShadeGrp.GetAssignedZones().SelectMany(z => z.GetAssignedSwitchLegs())
                                                .SelectMany(swl => swl.AssignedGraphicalObjectReadOnlyCollection)
                                                .All(gDO => allGraphicalObjectsToMoveInArea.Values.Contains(gDO)))
                                            {
                                                gSLg.MoveShadeGroupInArea(targetArea, gShadeGrp);
                                            }
                                            else
                                            {
                                                gSLg.MoveShadeZoneInArea(targetArea, gSwitch);
                                            }
                                        }

                                        break;
                                    // Smart lamps follow the fixture rule, using the zone of the
                                    // lamp's emitter. A lamp already in the target area just gets
                                    // its warning refreshed.
                                    case GraphicalItemType.SmartLamp:
                                        var gLamp = (GraphicalSmartLamp)graphicalObject;
                                        var smartLamp = gLamp.AssociatedDomainObject;
                                        var lampEmitterZone = smartLamp.Emitter.AssociatedZone;
                                        if (smartLamp.BelridorParent != targetArea)
                                        {
                                            if (lampEmitterZone != null &&
                                                CanMoveCompleteZone(lampEmitterZone,
                                                    allGraphicalObjectsToMoveInArea.Values))
                                            {
                                                gLamp.MoveZoneInArea(targetArea,
                                                    allGraphicalObjectsToMoveInArea.Values);
                                            }
                                            else
                                            {
                                                gLamp.MoveSmartLampInArea(targetArea);
                                            }
                                        }
                                        else
                                        {
                                            CommonActionHandler.UpdateDeviceWarning(graphicalObjectData.Key);
                                        }

                                        break;
                                    // An occupancy sensor leaving its area moves together with the
                                    // other moving sensors whose connection's parent is a PFR
                                    // control station device, but only when more than one such
                                    // sensor is moving. Every other sensor takes the generic
                                    // single-object move below.
                                    case GraphicalItemType.Sensor:
                                        var gSensor = graphicalObjectData.Value as GraphicalSensor;
                                        if (gSensor != null &&
                                            gSensor.AssociatedDomainObject is OccupancySensor occupancySensor &&
                                            occupancySensor.GetAncestorObject(ObjectType.Area) != targetArea)
                                        {
                                            var sensorAssociationStatus =
                                                AreMultipleSensorsOfOccupancyTransmitterMoving(
                                                    allGraphicalObjectsToMoveInArea.Values);
                                            if (sensorAssociationStatus.Item1)
                                            {
                                                var graphicalObjects = sensorAssociationStatus.Item2;
                                                if (graphicalObjects != null)
                                                {
                                                    gSensor.MoveSensorsInArea(targetArea, graphicalObjects);
                                                    // This break leaves the switch statement, so the
                                                    // generic move below is skipped for grouped sensors.
                                                    break;
                                                }
                                            }
                                        }

                                        CommonActionHandler.MoveGraphicalObjectInArea(graphicalObject, targetArea,
                                            graphicalObjectData.Key);
                                        break;
                                    default:
                                        CommonActionHandler.MoveGraphicalObjectInArea(graphicalObject, targetArea,
                                            graphicalObjectData.Key);
                                        break;
                                }

                                // Ganging happens only when the moved object is a control station,
                                // the target parent is itself a control station, and the command
                                // allows ganging.
                                if (graphicalObject is GraphicalControlStation && controlStation != null &&
                                    canGang)
                                {
                                    CommonActionHandler.GangGraphicalControlStation(controlStation,
                                        new[] { graphicalObject as GraphicalControlStation });
                                }

                                // A successful move removes any exception recorded for this object
                                // by an earlier attempt.
                                HandleSuccessfulMovedGraphicalObject(graphicalObject);
                            }
                        }
                        catch (PreValidationException ex)
                        {
                            // Maps the rule code to the objects that must move together with the
                            // failed one. Codes not listed here leave the list null, and the
                            // failure is recorded.
                            List<GraphicalDomainObjectBase> dependantObjects = null;
                            // This check stands apart from the else-if chain below, so its list is
                            // kept unless one of the later branches overwrites it.
                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum
                                    .ROOM_DOES_NOT_MATCH_SINGLEROOM_SOLUTION)
                            {
                                dependantObjects =
                                    graphicalObject.GetSingleRoomSolutionAssignedGraphicalObjects().ToList();
                            }

                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum
                                    .ROOM_CONTAINS_MULTIPLE_SINGLEROOM_SOLUTIONS ||
                                ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum
                                    .ROOM_DOES_NOT_MATCH_MULTIROOM_SOLUTION)
                            {
                                dependantObjects = GetAllDependantObjects(graphicalObject).ToList();
                            }
                            else if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum
                                         .ROOM_DOES_NOT_MATCH_PFC_ALLOCATION)
                            {
                                dependantObjects = GetAllPFCDependantObjects(graphicalObject).ToList();
                            }
                            else if ((int)(ex.BusinessRulesErrorCodeEnum) ==
                                     (int)BusinessRulesErrorCodeEnum.RECEPTACLE_CIRCUIT_MUST_BE_SPLIT)
                            {
                                dependantObjects = GetAllReceptacleDependantObjects(
                                    graphicalObject).ToList();
                            }
                            else if ((int)(ex.BusinessRulesErrorCodeEnum) ==
                                     (int)BusinessRulesErrorCodeEnum.ZONE_WITH_TWO_OR_MORE_SWITCHLEGS_MUST_BESPLIT)
                            {
                                dependantObjects = GetAllFixturesDependantObjects(
                                    graphicalObject, allGraphicalObjectsToMoveInArea.Values).ToList();
                            }

                            // If any dependant is also moving somewhere in this operation, those
                            // dependants are moved together by one multi-area command and marked
                            // as handled for this area. If none is moving, the original failure is
                            // recorded against the object instead.
                            if (dependantObjects != null && dependantObjects.Any())
                            {
                                var intersectingDependantObjects =
                                    new List<GraphicalDomainObjectBase>(
                                        allGraphicalObjectsToMoveInAllArea.Intersect(dependantObjects));
                                if (intersectingDependantObjects.Count > 0)
                                {
                                    graphicalObjectsMovedInArea.AddRange(
                                        allGraphicalObjectsToMoveInArea.Values.Intersect(dependantObjects));
                                    MoveAllDependantObjects(intersectingDependantObjects, parentToChildShapesMap);
                                }
                                else
                                {
                                    HandleMoveGraphicalObjectsException(ex, graphicalObject);
                                }
                            }
                            else
                            {
                                HandleMoveGraphicalObjectsException(ex, graphicalObject);
                            }
                        }
                    }

                    // Reverts the shapes of this parent's moving objects that have an entry in the
                    // shared exception map.
                    if (ClipboardContext.Instance.GraphicalObjectExceptions.Count > 0)
                    {
                        var graphicalObjects = ClipboardContext.Instance.GraphicalObjectExceptions.Keys
                            .OfType<GraphicalDomainObjectBase>();
                        movingChildrenShape
                            .Where(shape => graphicalObjects.Contains(shape.ParentGraphicalItem as
                                GraphicalDomainObjectBase)).ToList()
                            .ForEach(shape => shape.Undo());
                    }

                    // The daylight data read before the loop is written back on the canvas of the
                    // first moved shape. First is safe here because the dictionary passed the Any
                    // check above.
                    Singleton<DaylightingUtility>.Instance.SetDaylightInfo(daylightRetainInfos,
                        allGraphicalObjectsToMoveInArea.First().Key.GetParentDrawingCanvas());
                }
            }
        }

        /// <summary>
        /// Walks breadth-first over zones linked through switch leg groups. Each zone contributes
        /// the graphics of its switch legs, and the groups assigned to it queue their zones that
        /// have not been processed yet. Example: group G spans zones Z1 and Z2, and Z2 also holds
        /// group H spanning Z3. The walk visits Z1, Z2 and Z3 and returns the switch leg graphics
        /// of all three.
        /// </summary>
        private static List<GraphicalDomainObjectBase> GetAssociatedGraphicalFAandSwlGrps(
            GraphicalSwitchLegGroup graphicalSwlg)
        {
            var zonesWithSwlg = graphicalSwlg.AssociatedDomainObject.GetAssociatedZones();
            var processedzones = new List<Zone>();
            var associatedGraphicalObjects = new List<GraphicalDomainObjectBase>();

            // Recursive search to identify all the interconnected Fixture Assignment Zones and Switch Leg Groups.
            // A unified solution for zone-connected devices is currently unavailable; therefore, Fixture Assignment Zones and its interconnections will be managed manually
            while (zonesWithSwlg.Count > 0)
            {
                var zone = zonesWithSwlg[0];
                // A zone queued twice before being processed is visited twice; the final Distinct
                // removes the repeated graphics.
                processedzones.Add(zone);
                zonesWithSwlg.Remove(zone);
                associatedGraphicalObjects.AddRange(
                    zone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetAssignedGraphicalObjects()).Distinct());
                zonesWithSwlg.AddRange(
                    zone.GetAssignedSwitchLegGroups().SelectMany(swlg => swlg.GetAssociatedZones()).Distinct()
                        .Except(processedzones));
            }

            return associatedGraphicalObjects.Distinct().ToList();
        }

        private static void HandleSuccessfulMovedGraphicalObject(GraphicalDomainObjectBase graphicalObject)
        {
            // Removes the object's recorded failure, if present, so a later undo pass does not
            // revert its shape.
            if (ClipboardContext.Instance.GraphicalObjectExceptions.ContainsKey(graphicalObject))
            {
                ClipboardContext.Instance.GraphicalObjectExceptions.Remove(graphicalObject);
            }
        }

        /// <summary>
        /// Collects daylight data only for objects whose parent area differs from the target.
        /// Fixtures contribute through their daylightable parent, switch leg groups through their
        /// switch legs, and smart lamps through their emitter. Objects already in the target area,
        /// and all other device types, contribute nothing.
        /// </summary>
        private static List<DaylightRetainInfo> GetDaylightRetainInfos(
            IDictionary<IDrawableShape, GraphicalDomainObjectBase> allGraphicalObjectsToMove, Area parentArea)
        {
            var daylightRetainInfos = new List<DaylightRetainInfo>();
            foreach (var gDO in allGraphicalObjectsToMove)
            {
                var graphicalObject = gDO.Value;
                if (graphicalObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    // The fixture's parent is cast to IDaylightable to compare its area and read
                    // its daylight data.
                    var daylightableParent = (IDaylightable)((GraphicalFixtureAssignment)graphicalObject)
                        .AssociatedDomainObject.BelridorParent;
                    if (daylightableParent.ParentArea != parentArea)
                    {
                        var daylightRetainedInfo =
                            Singleton<DaylightingUtility>.Instance.GetDaylightRetainInfo(daylightableParent,
                                gDO.Key);
                        // A null result means there is nothing to keep for that object, and it is
                        // not added to the list.
                        if (daylightRetainedInfo != null)
                        {
                            daylightRetainInfos.Add(daylightRetainedInfo);
                        }
                    }
                }
                else if (graphicalObject.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                {
                    var switchLegGroup = ((GraphicalSwitchLegGroup)graphicalObject).AssociatedDomainObject;
                    if (switchLegGroup.BelridorParent != parentArea)
                    {
                        daylightRetainInfos.AddRange(
                            Singleton<DaylightingUtility>.Instance.GetDaylightRetainInfo(
                                switchLegGroup.GetAssociatedSwitchLegs(), gDO.Key));
                    }
                }
                else if (graphicalObject.GraphicalItemType == GraphicalItemType.SmartLamp)
                {
                    var smartLamp = ((GraphicalSmartLamp)graphicalObject).AssociatedDomainObject;
                    if (smartLamp.BelridorParent != parentArea)
                    {
                        var daylightRetainedInfo = Singleton<DaylightingUtility>.Instance.GetDaylightRetainInfo(
                            smartLamp.Emitter, gDO.Key);
                        if (daylightRetainedInfo != null)
                        {
                            daylightRetainInfos.Add(daylightRetainedInfo);
                        }
                    }
                }
            }

            return daylightRetainInfos;
        }

        /// <summary>
        /// Returns true when every graphical object of the zone's emitters and switch legs is among
        /// the objects being moved; other zonable kinds are ignored. A zone with no such graphics
        /// returns true, because All over an empty set is true.
        /// </summary>
        private static bool CanMoveCompleteZone(Zone zone,
            IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectsToMove)
        {
            var assignedGraphicalObjectsToZone = new List<GraphicalDomainObjectBase>();
            foreach (var zonable in zone.GetAssignedZonables())
            {
                if (zonable is Emitter)
                {
                    assignedGraphicalObjectsToZone.AddRange(((Emitter)zonable).GetAssignedGraphicalObjects());
                }
                else if (zonable is SwitchLeg)
                {
                    assignedGraphicalObjectsToZone.AddRange(((SwitchLeg)zonable).GetAssignedGraphicalObjects());
                }
            }

            // All the associated graphical objects to Emitter/SwitchLeg should be moved except for the ControlStationDevice
            return assignedGraphicalObjectsToZone.Distinct()
                .All(go => allGraphicalObjectsToMove.Contains(go));
        }

        /// <summary>
        /// Returns true together with the sensor list when more than one moving occupancy sensor
        /// has a connection whose parent is a PFR control station device. The returned sequence is
        /// lazy and is re-evaluated each time it is enumerated.
        /// </summary>
        private static (bool, IEnumerable<GraphicalDomainObjectBase>) AreMultipleSensorsOfOccupancyTransmitterMoving(
            IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectsToMove)
        {
            var allGraphicalSensorsToMove = allGraphicalObjectsToMove
                .OfType<GraphicalSensor>()
                .Where(graphicalSensor => graphicalSensor.AssociatedDomainObject is OccupancySensor
                {
                    SensorConnectionAssignedTo.BelridorParent: ControlStationDevice { DeviceClassType: DeviceClass.PFR }
                });

            // Count() evaluates the filter once here. The caller's later use of the sequence
            // evaluates it again.
            var areMultipleSensorsOfOccupancyTransmitterMoving = allGraphicalSensorsToMove.Count() > 1;
            return (areMultipleSensorsOfOccupancyTransmitterMoving, allGraphicalSensorsToMove);
        }

        /// <summary>
        /// For each device kind, takes the graphics of the shapes now inside the outline and
        /// removes those the area already owns, leaving the ones that must move in. Fixtures and
        /// smart lamps are also limited to the given floor. Enclosures added automatically are left
        /// out.
        /// </summary>
        internal static IEnumerable<GraphicalDomainObjectBase> GetNewlyAddedGraphicalObjectsInArea(
            Area area, IEnumerable<IDrawableShape> allShapesWithinArea, GraphicalSheet floorPlan)
        {
            var graphicalObjectToMove = new List<GraphicalDomainObjectBase>();
            // A fixture graphic counts as owned when it belongs to any fixture assignment under
            // one of the area's switch legs or emitters.
            graphicalObjectToMove.AddRange(allShapesWithinArea
                .Where(shape =>
                    shape.ParentGraphicalItem is GraphicalFixtureAssignment &&
                    floorPlan == (GraphicalSheet)((GraphicalDomainObjectBase)shape.ParentGraphicalItem)
                        .DefaultParentFloor)
                .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)
                .Except(area.ObservableSwitchLegs.SelectMany(swl => swl.ObservableFixtureAssignments)
                    .SelectMany(fa => fa.GetAssignedGraphicalObjects()))
                .Except(area.ObservableEmitters.SelectMany(emitter => emitter.ObservableFixtureAssignments)
                    .SelectMany(fa => fa.GetAssignedGraphicalObjects())));
            graphicalObjectToMove.AddRange(allShapesWithinArea
                .Where(shape => shape.ParentGraphicalItem is GraphicalSwitchLegGroup)
                .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)
                .Except(area.ObservableSwitchLegGroups.Select(swlg => swlg.GetAssignedGraphicalObject())));
            // Shade graphics are owned through the area's shade groups, then their zones, then the
            // default graphic of each switch leg.
            graphicalObjectToMove.AddRange(allShapesWithinArea
                .Where(shape => shape.ParentGraphicalItem is GraphicalShadeSwitchLeg)
                .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)
                .Except(area.ObservableShadeGroups.SelectMany(shadeGroup => shadeGroup.GetAssignedZones()
                    .SelectMany(z => z.GetAssignedSwitchLegs())
                    .Select(swl => swl.DefaultAssignedGraphicalObject))));
            graphicalObjectToMove.AddRange(allShapesWithinArea
                .Where(shape => shape.ParentGraphicalItem is GraphicalControlStation)
                .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)
                .Except(area.ObservableControlStations.Select(cs => cs.DefaultAssignedGraphicalObject)));
            // Enclosures flagged IsAutoAdded are never treated as newly added.
            graphicalObjectToMove.AddRange(allShapesWithinArea
                .Where(shape => shape.ParentGraphicalItem is GraphicalEnclosure &&
                                !((GraphicalEnclosure)shape.ParentGraphicalItem).IsAutoAdded)
                .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)
                .Except(area.ObservableEnclosures.Select(enclosure => enclosure.DefaultAssignedGraphicalObject)));
            graphicalObjectToMove.AddRange(allShapesWithinArea
                .Where(shape => shape.ParentGraphicalItem is GraphicalSensor)
                .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)
                .Except(area.ObservableSensors.Select(sensor => sensor.DefaultAssignedGraphicalObject)));
            graphicalObjectToMove.AddRange(allShapesWithinArea
                .Where(shape =>
                    shape.ParentGraphicalItem is GraphicalSmartLamp &&
                    floorPlan == (GraphicalSheet)((GraphicalDomainObjectBase)shape.ParentGraphicalItem)
                        .DefaultParentFloor)
                .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)
                .Except(area.ObservableSmartLamps.Select(sensor => sensor.DefaultAssignedGraphicalObject)));
            return graphicalObjectToMove;
        }

        /// <summary>
        /// Mirror of the newly-added query. For each device kind, it returns graphics the area owns
        /// on the given floor whose shapes are no longer inside the outline.
        /// </summary>
        internal static IEnumerable<GraphicalDomainObjectBase> GetRemovedGraphicalObjectsFromArea(Area area,
            IEnumerable<IDrawableShape> allShapesWithinArea, GraphicalSheet parentFloorPlan)
        {
            var graphicalObjectToMoveFromArea = new List<GraphicalDomainObjectBase>();
            // Fixtures from both switch legs and emitters are unioned. Assignments without a
            // default graphic are skipped before their graphics are expanded.
            graphicalObjectToMoveFromArea.AddRange(area.ObservableSwitchLegs
                .SelectMany(swl => swl.ObservableFixtureAssignments)
                .Union(area.ObservableEmitters.SelectMany(emitter => emitter.ObservableFixtureAssignments))
                .Where(fa => fa.DefaultAssignedGraphicalObject != null)
                .SelectMany(fa => fa.GetAssignedGraphicalObjects())
                .Where(gFA => gFA.DefaultParentFloor == parentFloorPlan)
                .Except(allShapesWithinArea
                    .Where(shape => shape.ParentGraphicalItem is GraphicalFixtureAssignment)
                    .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)));
            graphicalObjectToMoveFromArea.AddRange(area.ObservableSwitchLegGroups
                .Where(swlg =>
                    swlg.GetAssignedGraphicalObject() != null && swlg.DefaultParentFloor == parentFloorPlan)
                .Select(swlg => swlg.GetAssignedGraphicalObject())
                .Except(allShapesWithinArea
                    .Where(shape => shape.ParentGraphicalItem is GraphicalSwitchLegGroup)
                    .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)));
            graphicalObjectToMoveFromArea.AddRange(area.ObservableShadeGroups
                .SelectMany(shadeGroup => shadeGroup
                    .GetAssignedZones().SelectMany(z => z.GetAssignedSwitchLegs())).Where(shadeGroup =>
                    shadeGroup.DefaultAssignedGraphicalObject != null &&
                    shadeGroup.DefaultParentFloor == parentFloorPlan)
                .Select(shadeGroup => shadeGroup.DefaultAssignedGraphicalObject)
                .Except(allShapesWithinArea
                    .Where(shape => shape.ParentGraphicalItem is GraphicalShadeSwitchLeg)
                    .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)));
            // Only control stations on this floor whose every device model can be rendered on the
            // canvas are considered; any others never count as removed.
            graphicalObjectToMoveFromArea.AddRange(area.ObservableControlStations
                .Where(cs =>
                {
                    if (cs.DefaultAssignedGraphicalObject != null &&
                        cs.ObservableControlStationDevices.All(csd => csd.ModelInfo.CanRenderOnCanvas()))
                    {
                        return cs.DefaultParentFloor == parentFloorPlan;
                    }

                    return false;
                })
                .Select(cs => cs.DefaultAssignedGraphicalObject)
                .Except(allShapesWithinArea
                    .Where(shape => shape.ParentGraphicalItem is GraphicalControlStation)
                    .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)));
            // Enclosures auto-added with a load, or with a model that cannot be rendered, are
            // never reported as removed.
            graphicalObjectToMoveFromArea.AddRange(area.ObservableEnclosures
                .Where(enclosure => enclosure.DefaultAssignedGraphicalObject != null &&
                                    !enclosure.IsAutoAddedWithLoad &&
                                    enclosure.ModelInfo.CanRenderOnCanvas() &&
                                    enclosure.DefaultParentFloor == parentFloorPlan)
                .Select(enclosure => enclosure.DefaultAssignedGraphicalObject)
                .Except(allShapesWithinArea
                    .Where(shape => shape.ParentGraphicalItem is GraphicalEnclosure)
                    .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)));
            // Sensors are filtered the same way: they need a graphic, a renderable model and this
            // floor.
            graphicalObjectToMoveFromArea.AddRange(area.ObservableSensors
                .Where(sensor =>
                    sensor.DefaultAssignedGraphicalObject != null &&
                    sensor.ModelInfo.CanRenderOnCanvas() && sensor.DefaultParentFloor == parentFloorPlan)
                .Select(sensor => sensor.DefaultAssignedGraphicalObject)
                .Except(allShapesWithinArea
                    .Where(shape => shape.ParentGraphicalItem is GraphicalSensor)
                    .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)));
            graphicalObjectToMoveFromArea.AddRange(area.ObservableSmartLamps.Where(smartLamp =>
                    smartLamp.DefaultAssignedGraphicalObject != null &&
                    smartLamp.DefaultParentFloor == parentFloorPlan)
                .Select(sensor => sensor.DefaultAssignedGraphicalObject)
                .Except(allShapesWithinArea
                    .Where(shape => shape.ParentGraphicalItem is GraphicalSmartLamp)
                    .Select(shape => (GraphicalDomainObjectBase)shape.ParentGraphicalItem)));
            return graphicalObjectToMoveFromArea;
        }

        /// <summary>
        /// Builds one move command that spans every parent in the map. Each parent contributes only
        /// the shapes whose graphics are in the dependant list, with their current shape data. The
        /// sheet is taken from the first dependant, so the list must be non-empty; the caller's
        /// Count check ensures that. If the joint move fails, every dependant is recorded with that
        /// error.
        /// </summary>
        private static void MoveAllDependantObjects(List<GraphicalDomainObjectBase> remoteObjectsToMove,
            Dictionary<ProjectDomainObjectBase, List<IDrawableShape>> movingShapesWithAreaMap)
        {
            var graphicalSheet = (GraphicalSheet)remoteObjectsToMove.First().BelridorParent;
            var multipleMoveCommandParameter = new MoveGraphicalShapesCommandParameter();
            foreach (var parentItem in movingShapesWithAreaMap.Keys)
            {
                List<GraphicalDomainObjectParameter> childObjectsToMoveParameter =
                    new List<GraphicalDomainObjectParameter>();
                movingShapesWithAreaMap[parentItem].ForEach(shape =>
                {
                    if (remoteObjectsToMove.Contains(shape.ParentGraphicalItem))
                    {
                        childObjectsToMoveParameter.Add(new GraphicalDomainObjectParameter(shape.ParentGraphicalItem,
                            shape.GetShapeData()));
                    }
                });
                // Parents with no matching shapes still add an entry, with an empty child list.
                multipleMoveCommandParameter.AddGraphicalObjectsToMove(
                    new GraphicalDomainObjectParameter(GetParentArea(parentItem)), childObjectsToMoveParameter);
            }

            try
            {
                graphicalSheet.MoveGraphicalShapes(multipleMoveCommandParameter);
            }
            catch (PreValidationException ex)
            {
                remoteObjectsToMove.ForEach(movingObject =>
                {
                    HandleMoveGraphicalObjectsException(ex, movingObject);
                });
            }
        }

        private static void HandleMoveGraphicalObjectsException(PreValidationException ex,
            GraphicalDomainObjectBase graphicalObject)
        {
            // The first error wins: an object already in the map keeps its earlier exception.
            if (!ClipboardContext.Instance.GraphicalObjectExceptions.ContainsKey(graphicalObject))
            {
                ClipboardContext.Instance.GraphicalObjectExceptions.Add(graphicalObject, ex);
            }
        }

        /// <summary>
        /// Recursive walk that collects enclosure devices linked through sensor associations, with
        /// processedDevices as the visited set that stops cycles. An enclosure device follows its
        /// sensor associations. A control station follows its devices' sensors. A sensor follows
        /// its associations to fixture-controller devices. Only enclosure devices are collected,
        /// and any other input, including null, adds nothing.
        /// </summary>
        private static void GetAllDevicesDependantOnPFC(DomainObjectBase domainObjectToMove,
            ref List<EnclosureDevice> processedDevices)
        {
            if (domainObjectToMove is EnclosureDevice)
            {
                var enclosureDevice = (EnclosureDevice)domainObjectToMove;
                if (!(processedDevices).Contains(enclosureDevice))
                {
                    processedDevices.Add(enclosureDevice);

                    // Check Sensor Association, if any ControlStationDevice is associated to it, add ControlStationDevice to the list
                    foreach (var deviceSensorAssociation in enclosureDevice.GetDeviceSensorAssociations())
                    {
                        if (deviceSensorAssociation.AssociatedSensor != null)
                        {
                            // Check whether the associated sensor is of a COntrolStationDevice
                            if (deviceSensorAssociation.AssociatedSensor.BelridorParent is ControlStationDevice)
                            {
                                // A sensor on a control station device continues the walk two
                                // levels up from the sensor, at the parent of that device.
                                GetAllDevicesDependantOnPFC(deviceSensorAssociation.AssociatedSensor.BelridorParent.
                                    BelridorParent, ref processedDevices);
                            }
                            else
                            {
                                GetAllDevicesDependantOnPFC(deviceSensorAssociation.AssociatedSensor,
                                    ref processedDevices);
                            }
                        }
                    }
                }
            }
            else if (domainObjectToMove is ControlStation)
            {
                var pfcDevices = ((ControlStation)domainObjectToMove).ObservableControlStationDevices;

                // Check sensor association. If any sensors are associated, move whoever that is associated.
                var sensors = pfcDevices.SelectMany(csd => csd.ObservableSensors);
                foreach (var sensor in sensors)
                {
                    GetAllDevicesDependantOnPFC(sensor, ref processedDevices);
                }
            }
            else if (domainObjectToMove is Sensor)
            {
                var sensor = (Sensor)domainObjectToMove;
                // Only associations whose parent is a fixture-controller device are followed, and
                // their parents are cast to EnclosureDevice.
                var associatedPowpaks = sensor.ObservableAssignedDeviceSensorAssociation
                    .Where(dsa => (dsa.BelridorParent as DomainDeviceBase)?.ModelInfo.IsPowPakFixtureControllerDevice() == true)
                    .Select(dsa => (EnclosureDevice)dsa.BelridorParent);
                foreach (var powpak in associatedPowpaks)
                {
                    if (!processedDevices.Contains(powpak))
                    {
                        GetAllDevicesDependantOnPFC(powpak, ref processedDevices);
                    }
                }
            }
        }

        /// <summary>
        /// For a control station, returns the graphics of every switch leg behind its receptacle
        /// devices. Any other object yields an empty list, which the caller treats as having no
        /// dependants and records the failure.
        /// </summary>
        private static IEnumerable<GraphicalDomainObjectBase> GetAllReceptacleDependantObjects(
            GraphicalDomainObjectBase graphicalObject)
        {
            var dependantListItemsOfCurrentObject = new List<GraphicalDomainObjectBase>();
            if (graphicalObject is GraphicalControlStation controlStation)
            {
                // If the graphical Object is a PFC get all its switchlegs
                var receptacleControlStationDevices = controlStation.AssociatedDomainObject
                    .ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>();
                // If the SL is a part of the Receptacle Circuit that is newly added to an area get the other SLs, else we don't have to worry
                dependantListItemsOfCurrentObject.AddRange(receptacleControlStationDevices
                    .Select(device => device.AssociatedSwitchLeg).SelectMany(swl => swl.GetAssignedGraphicalObjects
                        ()));
            }

            return dependantListItemsOfCurrentObject;
        }

        /// <summary>
        /// Finds the enclosure device or starting object behind the failed graphic and collects the
        /// devices linked to it through sensors. It then returns each device's sensor graphics,
        /// switch leg graphics and own graphic, without duplicates.
        /// </summary>
        private static IEnumerable<GraphicalDomainObjectBase> GetAllPFCDependantObjects(
            GraphicalDomainObjectBase graphicalObject)
        {
            var dependantListItemsOfCurrentObject = new List<GraphicalDomainObjectBase>();
            DomainObjectBase domainObjectToMove = null;
            var processedDevices = new List<EnclosureDevice>();

            // Item types not listed leave domainObjectToMove null; the walk ignores null, so the
            // result is empty.
            switch (graphicalObject.GraphicalItemType)
            {
                case GraphicalItemType.Enclosure:
                    // get the PowPak
                    domainObjectToMove = ((GraphicalEnclosure)graphicalObject).AssociatedDomainObject
                        .GetEnclosureDevices().First(ed => ed.IsFixtureControllerDevice);
                    break;
                case GraphicalItemType.FixtureAssignment:
                    // get the associated PowPak of the fixture Assignment which is a part of another area
                    domainObjectToMove = (EnclosureDevice)((GraphicalFixtureAssignment)graphicalObject).AssociatedDomainObject
                        .ControllerDevice.CommunicationsMasterDevice;

                    break;
                case GraphicalItemType.SwitchLegGroup:
                    // get the Zone Controller (PowPak/MSP) of the SWLG
                    domainObjectToMove = (EnclosureDevice)((GraphicalSwitchLegGroup)graphicalObject).AssociatedDomainObject
                        .GetAssociatedSwitchLegs().First().ZonableControllerAssignedTo.CommunicationsMasterDevice;
                    break;
                case GraphicalItemType.Sensor:
                    domainObjectToMove = ((GraphicalSensor)graphicalObject).AssociatedDomainObject;
                    break;
                case GraphicalItemType.ControlStation:
                    domainObjectToMove = ((GraphicalControlStation)graphicalObject).AssociatedDomainObject;
                    break;
            }

            GetAllDevicesDependantOnPFC(domainObjectToMove, ref processedDevices);

            foreach (var device in processedDevices)
            {
                // Get the Device Sensor Association of the Device, to get the SensorConnection
                var sensors = device.GetDeviceSensorAssociations()
                    .Where(dsa => dsa.AssociatedSensor != null &&
                                  dsa.AssociatedSensor.GetAssignedGraphicalObject() != null).Select(dsa =>
                        dsa.AssociatedSensor.GetAssignedGraphicalObject());

                var assignedSwitchLegs = device.GetAssignedSwitchLegs()
                    .SelectMany(swl => swl.GetAssignedGraphicalObjects());
                dependantListItemsOfCurrentObject.AddRange(sensors);
                dependantListItemsOfCurrentObject.AddRange(assignedSwitchLegs);
                if (device.DefaultAssignedGraphicalObject != null)
                {
                    dependantListItemsOfCurrentObject.Add(device.DefaultAssignedGraphicalObject);
                }
            }


            return dependantListItemsOfCurrentObject.Distinct();
        }

        /// <summary>
        /// For a fixture, returns the moving fixtures that share its parent, plus the moving
        /// control stations whose first device is assigned to the fixture's zone. For a control
        /// station, returns the moving fixtures whose switch leg's zone is among its first device's
        /// zones, plus the station itself. Other types give an empty list.
        /// </summary>
        private static IEnumerable<GraphicalDomainObjectBase> GetAllFixturesDependantObjects(
            GraphicalDomainObjectBase graphicalObject, IEnumerable<GraphicalDomainObjectBase> graphicalObjectsToMove)
        {
            var dependantListItemsOfCurrentObject = new List<GraphicalDomainObjectBase>();
            switch (graphicalObject.GraphicalItemType)
            {
                case GraphicalItemType.FixtureAssignment:
                    var fixtureParent = ((GraphicalFixtureAssignment)graphicalObject).AssociatedDomainObject
                        .BelridorParent;
                    var zone = ((IZonable)fixtureParent).AssociatedZone;
                    dependantListItemsOfCurrentObject = graphicalObjectsToMove
                        .OfType<GraphicalFixtureAssignment>()
                        .Where(gO => gO.AssociatedDomainObject.BelridorParent == fixtureParent)
                        .ToList<GraphicalDomainObjectBase>();

                    dependantListItemsOfCurrentObject.AddRange(graphicalObjectsToMove
                        .OfType<GraphicalControlStation>().Where(gCS =>
                            gCS.AssociatedDomainObject.GetControlStationDevices()[0].GetAssignedZones()
                                .Contains(zone)));
                    break;
                case GraphicalItemType.ControlStation:
                    var associatedZones = ((GraphicalControlStation)graphicalObject).AssociatedDomainObject
                        .GetControlStationDevices()[0].GetAssignedZones();
                    dependantListItemsOfCurrentObject = graphicalObjectsToMove
                        .OfType<GraphicalFixtureAssignment>()
                        .Where(gO => associatedZones.Contains(
                            ((SwitchLeg)gO.AssociatedDomainObject.BelridorParent).AssociatedZone))
                        .ToList<GraphicalDomainObjectBase>();

                    dependantListItemsOfCurrentObject.Add(graphicalObject);
                    break;
            }

            return dependantListItemsOfCurrentObject;
        }

        /// <summary>
        /// Returns the graphics that move with a failed object under the room-solution rules.
        /// Control stations with sliders give their remotely assigned graphics, and fixtures and
        /// switch leg groups use their zone's remote slider controls. A wall sensor that is part of
        /// a sensor connection gives all assigned sensors of that connection. Other types give an
        /// empty list.
        /// </summary>
        private static IEnumerable<GraphicalDomainObjectBase> GetAllDependantObjects(
            GraphicalDomainObjectBase graphicalObject)
        {
            IEnumerable<GraphicalDomainObjectBase> dependantListItemsOfSliderDevice =
                new List<GraphicalDomainObjectBase>();
            Zone parentZone = null;
            switch (graphicalObject.GraphicalItemType)
            {
                case GraphicalItemType.ControlStation:
                    var controlStation = (GraphicalControlStation)graphicalObject;

                    // If any sliders are present, we need to get the associated graphical objects of zoneControl UI.
                    if (controlStation.AssociatedDomainObject
                        .ObservableControlStationDevices.Any(csd =>
                            csd is SliderControlStationDevice))
                    {
                        dependantListItemsOfSliderDevice =
                            controlStation.GetRemotelyAssignedGraphicalObjectsOnSliderDevice();
                    }

                    break;
                case GraphicalItemType.FixtureAssignment:
                    parentZone = ((IZonable)((GraphicalFixtureAssignment)graphicalObject).AssociatedDomainObject
                        .BelridorParent).AssociatedZone;
                    break;
                case GraphicalItemType.SwitchLegGroup:
                    parentZone = ((GraphicalSwitchLegGroup)graphicalObject).AssociatedDomainObject
                        .GetAssociatedSwitchLegs().First().AssociatedZone;
                    break;
                case GraphicalItemType.Sensor:
                    // We need to move all the assigned sensors if a wall sensor is moved that is a part of a join sensor
                    var graphicalSensor = (GraphicalSensor)graphicalObject;
                    if (graphicalSensor.AssociatedDomainObject is Sensor)
                    {
                        var sensorDomainObject = (Sensor)graphicalSensor.AssociatedDomainObject;
                        // The bitwise test checks that the IS_WALL_SENSOR flag is set among the
                        // sensor's type flags. Sensors without a connection are excluded.
                        if (sensorDomainObject.SensorConnectionAssignedTo != null &&
                            (sensorDomainObject.SensorInfo.SensorTypes &
                             Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.IS_WALL_SENSOR) ==
                            Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.IS_WALL_SENSOR)
                        {
                            dependantListItemsOfSliderDevice = sensorDomainObject.SensorConnectionAssignedTo
                                .ObservableAssignedSensors
                                .Where(sensor => sensor.DefaultAssignedGraphicalObject != null)
                                .Select(sensor => sensor.DefaultAssignedGraphicalObject);
                        }
                    }

                    break;
            }

            // For fixtures and switch leg groups, finds every slider control station that controls
            // the zone remotely and has a graphic on the canvas, and returns their remotely
            // assigned graphics.
            if (parentZone != null)
            {
                dependantListItemsOfSliderDevice = parentZone.GetRemotelyAssignedZoneControlUIs()
                    .Where(zCUI =>
                        zCUI.BelridorParent is SliderControlStationDevice && ((ControlStation)zCUI.BelridorParent
                            .BelridorParent).DefaultAssignedGraphicalObject != null).Select(zCUI =>
                        (ControlStation)zCUI.BelridorParent.BelridorParent).SelectMany(cs =>
                        ((GraphicalControlStation)cs.DefaultAssignedGraphicalObject)
                        .GetRemotelyAssignedGraphicalObjectsOnSliderDevice());
            }

            return dependantListItemsOfSliderDevice;
        }

        /// <summary>
        /// Extension helper that returns the graphics of type T behind the given shapes,
        /// materialised into a list.
        /// </summary>
        private static IEnumerable<T> DrawingShapesOfType<T>(this IEnumerable<IDrawableShape> shapes)
            where T : GraphicalDomainObjectBase
        {
            return shapes.Where(shape => shape.ParentGraphicalItem is T)
                .Select(shape => (T)shape.ParentGraphicalItem).ToList();
        }

        /// <summary>
        /// The object's parent is cast to GraphicalSheet. Its warehouse area is where OnUpdate
        /// sends objects that leave an outline.
        /// </summary>
        private static Area GetWarehouseAreaForGraphicalObject(
            GraphicalDomainObjectBase graphicalObject)
        {
            return (graphicalObject.BelridorParent as GraphicalSheet).GetWarehouseArea();
        }

        /// <summary>
        /// Returns the fixtures to split: all removed ones, plus, for each switch leg of an
        /// incoming fixture, that leg's other graphics. Example: a switch leg has graphics F1 to
        /// F4, and F1 and F2 come in. F3 and F4 are added, so only the part left outside is split
        /// off. A null removed set contributes nothing.
        /// </summary>
        private static List<GraphicalFixtureAssignment> GetGraphicalFixtureAssignmentsToSplit(
            IEnumerable<GraphicalFixtureAssignment> newlyAddedGraphicalFixtureAssignments,
            IEnumerable<GraphicalFixtureAssignment> graphicalFixtureAssignmentsToBeRemoved)
        {
            var graphicalFixtureAssignmentsToSplit = new List<GraphicalFixtureAssignment>();
            if (graphicalFixtureAssignmentsToBeRemoved != null)
            {
                graphicalFixtureAssignmentsToSplit.AddRange(graphicalFixtureAssignmentsToBeRemoved);
            }

            if (newlyAddedGraphicalFixtureAssignments.Any())
            {
                foreach (var item in newlyAddedGraphicalFixtureAssignments.GroupBy(item =>
                             (SwitchLeg)((DomainObjectBase)item.AssociatedDomainObject)
                             .BelridorParent))
                {
                    graphicalFixtureAssignmentsToSplit.AddRange(item.Key.GetAssignedGraphicalObjects().Except(item)
                        .OfType<GraphicalFixtureAssignment>());
                }
            }

            return graphicalFixtureAssignmentsToSplit;
        }

        /// <summary>
        /// Applies the same rule to receptacle devices. All removed devices are included, plus, per
        /// switch leg of the incoming devices, that leg's other receptacle devices. Example: a
        /// switch leg with devices R1, R2 and R3, of which R1 comes in, adds R2 and R3.
        /// </summary>
        private static List<ReceptacleControlStationDevice> GetReceptacleControlStationDecivesToSplit(
            IEnumerable<ReceptacleControlStationDevice> newlyAddedRCSDs,
            IEnumerable<ReceptacleControlStationDevice> rCSDsToBeRemoved)
        {
            var rcsdsToSplit = new List<ReceptacleControlStationDevice>();
            if (rCSDsToBeRemoved != null)
            {
                rcsdsToSplit.AddRange(rCSDsToBeRemoved);
            }

            if (newlyAddedRCSDs.Any())
            {
                foreach (var item in newlyAddedRCSDs.GroupBy(rcsd => rcsd.AssociatedSwitchLeg))
                {
                    rcsdsToSplit.AddRange(item.Key.GetAllAssociatedReceptacleDevices().Except(item));
                }
            }

            return rcsdsToSplit;
        }
    }
}
