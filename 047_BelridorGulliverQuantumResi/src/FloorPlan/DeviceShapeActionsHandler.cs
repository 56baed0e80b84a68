/*
 * Turns floor-plan shape events into project changes: OnAdded creates or gangs the object behind a
 * newly placed device shape, OnUpdate moves, regangs or drops moved shapes into panels, and
 * OnDelete, OnMerge and OnSplit remove objects or join and split receptacle circuits. Each public
 * entry point catches PreValidationException and either shows its message in an error dialog or
 * calls Undo on the shape, so the drawing matches the project again. Receptacle placement shares
 * state with the SameCircuitLoadsStampingHandler singleton: OnAdded and AddReceptacle set its
 * append flags and anchor shape, and OnMerge later reads both fixture shapes back from it. Panel
 * drops record per-object failures in ClipboardContext.GraphicalObjectExceptions and then undo the
 * shapes found there.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// All members are static and keep no state of their own; shared state lives in the
    /// FloorPlanViewCommonData, SameCircuitLoadsStampingHandler and ClipboardContext singletons.
    /// </summary>
    public class DeviceShapeActionsHandler
    {
        /// <summary>
        /// The template comes from the selection in FloorPlanViewCommonData, not from the
        /// parameter. Control-station templates are ganged into the station under the drop point
        /// when possible, or else get a new station. Other templates create a device and its domain
        /// object. Afterwards the method shows add warnings, pulls the parent shape back inside the
        /// floor image, and opens either the custom model popup or inline editing of the
        /// model-number label.
        /// </summary>
        public static void OnAdded(AddNewShapeCommandParameter addCommandParameter, GraphicalSheet selectedGraphicalFloorPlan)
        {
            // The parameter must really be an AddNewDeviceShapeCommandParameter, because later
            // lines dereference this cast result with the null-forgiving operator.
            AddNewDeviceShapeCommandParameter newDeviceAddParameter = addCommandParameter as AddNewDeviceShapeCommandParameter;

            DeviceTemplateReadOnly selectedDeviceTemplate = FloorPlanViewCommonData.GetInstance().SelectedTemplate;

            // The sheet needs at least one floor-plan image here. Its owner's size is the bound
            // used by MoveShapeInBoundsOfTheFloor near the end.
            System.Windows.Size floorPlanBitmapSize = ((selectedGraphicalFloorPlan.GetFloorPlanImages()[0].OwnerGraphicalObject as GraphicalSheet)!).Size;

            if (selectedGraphicalFloorPlan != null && selectedDeviceTemplate != null)
            {
                IDrawableShape newDeviceShape = newDeviceAddParameter!.CurrentShape;
                IDrawableShape parentShape = newDeviceAddParameter.ParentShape;
                // The area that will own the new object. Only the non-control-station branch below
                // asserts that it is non-null.
                Area? parentArea = CommonActionHandler.GetParentArea(parentShape!, selectedGraphicalFloorPlan);
                try
                {
                    if (selectedDeviceTemplate.ModelInfo.GetGraphicalItemType() == GraphicalItemType.ControlStation)
                    {
                        GraphicalControlStation? parentGraphicalControlStation = parentShape?.ParentGraphicalItem as GraphicalControlStation;

                        // Receptacles take their own path because they may continue the circuit of
                        // an earlier receptacle and must update the stamping handler's append
                        // state.
                        if (selectedDeviceTemplate.ModelInfo.IsReceptacleLoadDevice)
                        {
                            AddReceptacle(selectedGraphicalFloorPlan, newDeviceAddParameter, selectedDeviceTemplate, newDeviceShape, parentShape, parentArea, parentGraphicalControlStation);
                        }
                        else if (parentGraphicalControlStation == null || !AddDeviceInGraphicalControlStation(parentGraphicalControlStation, selectedDeviceTemplate))
                        {
                            try
                            {
                                newDeviceShape.ParentGraphicalItem = selectedGraphicalFloorPlan.AddNewGraphicalControlStation(selectedDeviceTemplate, newDeviceShape.GetShapeData(), parentArea);
                            }
                            catch (PreValidationException ex)
                            {
                                // Only these two single-room-solution dependency errors are
                                // retried, by passing the same creation method as a delegate to
                                // AddDeviceToNextProcessor. Any other rule failure is rethrown and
                                // reaches the outer catch, which shows it in a dialog.
                                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotEditDependencyWhenInSingleRoomSolution
                                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MovingOutDependentObjectNotAllowed)
                                {
                                    newDeviceShape.ParentGraphicalItem = QuantumResiUtilities.AddDeviceToNextProcessor<GraphicalDomainObjectBase>(new Func<DeviceTemplateReadOnly, IShapeData, ProjectDomainObjectBase, GraphicalDomainObjectBase>(selectedGraphicalFloorPlan.AddNewGraphicalControlStation), selectedDeviceTemplate, newDeviceShape.GetShapeData(), parentArea);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }

                        // Uses the station just assigned to the shape whenever there is one, and
                        // otherwise the station under the drop point. Every device on that
                        // station, old and new, then has its default loads reassigned.
                        var graphicalControlStation = newDeviceShape.ParentGraphicalItem as GraphicalControlStation ?? parentGraphicalControlStation;
                        if (graphicalControlStation != null)
                        {
                            foreach (ControlStationDevice csd in (graphicalControlStation.AssociatedDomainObject as ControlStation)!.ObservableControlStationDevices)
                            {
                                csd.AssignDefaultLoads();
                            }
                        }
                    }
                    else
                    {
                        GraphicalDomainObjectBase? graphicalDomainObject = null;
                        try
                        {
                            // A non-control-station template creates the graphical device and its
                            // domain object in one call. The same two dependency errors fall back
                            // to AddDeviceToNextProcessor.
                            graphicalDomainObject = selectedGraphicalFloorPlan.AddNewGraphicalDeviceAndAssociatedDomainObject(newDeviceShape.GetShapeData(), parentArea!, selectedDeviceTemplate);
                        }
                        catch (PreValidationException ex)
                        {
                            if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotEditDependencyWhenInSingleRoomSolution
                                    || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.MovingOutDependentObjectNotAllowed)
                            {
                                graphicalDomainObject = QuantumResiUtilities.AddDeviceToNextProcessor<GraphicalDomainObjectBase>(new Func<IShapeData, ProjectDomainObjectBase, DeviceTemplateReadOnly, GraphicalDomainObjectBase>(selectedGraphicalFloorPlan.AddNewGraphicalDeviceAndAssociatedDomainObject), newDeviceShape.GetShapeData(), parentArea, selectedDeviceTemplate);
                            }
                            else
                            {
                                throw;
                            }
                        }

                        var graphicalEnclosure = graphicalDomainObject as GraphicalEnclosure;
                        // DIN-rail panels choose their drawing layer from the models of the
                        // devices they contain. When that layer differs from the one the shape was
                        // placed on, the shape is moved onto the canvas layer for the computed
                        // type.
                        if (graphicalEnclosure != null && graphicalEnclosure.IsLVOrQSDinRailPanel())
                        {
                            Enclosure railPanel = ((GraphicalEnclosure)graphicalDomainObject!).AssociatedDomainObject;
                            List<ModelInfo> railPanelDevicesModelInfoList = new List<ModelInfo>();
                            railPanelDevicesModelInfoList.AddRange(railPanel.ObservableEnclosureDevices.Select(ed => ed.ModelInfo));

                            LayerType newLayerType = DrawingShapeCreator.GetLayerType(railPanelDevicesModelInfoList);
                            if (newLayerType != newDeviceShape.LayerType)
                            {
                                newDeviceShape.LayerType = newLayerType;
                                newDeviceAddParameter.FloorPlanCanvas!.MoveToLayer(newDeviceShape, layerType: null);
                            }
                        }

                        // The shape is linked to its object only after the layer check, so the
                        // link is set even when creation fell back to another processor.
                        newDeviceShape.ParentGraphicalItem = graphicalDomainObject;

                        if (graphicalEnclosure != null && graphicalEnclosure.IsThirdPartyHVACDevice())
                        {
                            var hvacDevice = (((GraphicalDomainObject<Enclosure, IShapeData>)graphicalEnclosure).AssociatedDomainObject.ObservableEnclosureDevices[0] as ThirdPartyDevice)!;
                            hvacDevice.Version = new Version("1.0.0.0");
                            AddPhantomHVACZoneAndCorrespondingSwitchLegToSwitchLegController(hvacDevice, parentArea!, new SinglePointData(newDeviceShape.GetShapeData().GetAnchorPoint(), pointPosition: ContentAlignment.MiddleCenter), createController: !((DomainDeviceBase)hvacDevice).ModelInfo.IsFCUOrHVACController());
                        }
                        // BACnet HVAC controllers always get a new switch-leg controller before
                        // their phantom zone is added.
                        if (graphicalEnclosure != null && graphicalEnclosure.IsBacNetHVACController())
                        {
                            AddPhantomHVACZoneAndCorrespondingSwitchLegToSwitchLegController(((GraphicalDomainObject<Enclosure, IShapeData>)graphicalEnclosure).AssociatedDomainObject.ObservableEnclosureDevices[0], parentArea!, new SinglePointData(newDeviceShape.GetShapeData().GetAnchorPoint(), pointPosition: ContentAlignment.MiddleCenter), true);
                        }
                    }

                    CommonActionHandler.ShowWarningOnAdd(newDeviceShape, selectedDeviceTemplate.ModelInfo);
                    // The parent shape, not the new shape, is pulled back inside the floor image.
                    // This matters when the drop grew a station or panel past an edge.
                    MoveShapeInBoundsOfTheFloor(floorPlanBitmapSize, parentShape);

                    // User-defined templates on objects that support custom model numbers ask the
                    // caller to open the custom popup. Otherwise the new shape must be a
                    // CompositeShape, and its model-number text child, if any, is opened for
                    // inline editing.
                    if (newDeviceShape.ParentGraphicalItem.IsCustomModelNumberSupported() && selectedDeviceTemplate.IsUserDefined)
                    {
                        newDeviceAddParameter.IsCustomPopupRequested = true;
                    }
                    else
                    {
                        var textShape = ((CompositeShape)newDeviceShape).ChildShapes.FirstOrDefault(shape => shape is TextShape && shape.LayerType == LayerType.ModelNumber);

                        if (textShape != null)
                        {
                            HandlerFactory.GenerateHandler(HandlerType.Note).StartEditing(textShape);
                        }
                    }

                    // Marks the receptacle stamp as successful. When the new shape has no
                    // graphical item of its own, which is the ganging outcome of AddReceptacle,
                    // the station's shape becomes the fixture on which the next stamp appends.
                    if (selectedDeviceTemplate.ModelInfo.IsReceptacleLoadDevice)
                    {
                        Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = true;
                        if (newDeviceShape.ParentGraphicalItem == null)
                        {
                            Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend = parentShape!;
                        }
                    }

                    if (selectedDeviceTemplate.ModelInfo.IsJanusProcessorCommercial)
                    {
                        DaldeVoUtilities.LogAppCenterEvent("Athena Janus Processor Added");
                    }

                    // On product types with auto-assignment, the new object's connection lines are
                    // rebuilt right away.
                    if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported() && (newDeviceShape.ParentGraphicalItem != null))
                    {
                        newDeviceShape.ParentGraphicalItem.RecreateAllConnections();
                    }
                }
                catch (PreValidationException e)
                {
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(e.Message, false, null);
                }
            }
        }

        /// <summary>
        /// IsAppendModeRequired starts true. It is cleared whenever the receptacle lands in a
        /// station that does not simply continue the current circuit. With a continuation shape,
        /// the receptacle joins the first switch leg of that shape, either by ganging into the
        /// station under the drop point or through a new receptacle station bound to the
        /// continuation station's ControlStation. Without a continuation shape, it behaves like any
        /// other control-station device.
        /// </summary>
        private static void AddReceptacle(GraphicalSheet selectedGraphicalFloorPlan, AddNewDeviceShapeCommandParameter? newDeviceAddParameter, DeviceTemplateReadOnly template, IDrawableShape? addedShape, IDrawableShape? parentShape, Area? parentArea, GraphicalControlStation? parentGraphicalControlStation)
        {
            Singleton<SameCircuitLoadsStampingHandler>.Instance.IsAppendModeRequired = true;

            if (newDeviceAddParameter!.ParentShapeForLoadContinuation != null)
            {
                // First throws when the continuation object has no switch leg, so a continuation
                // shape must always carry one.
                SwitchLeg continuedSwitchLeg = ((IGraphicalDomainObject)newDeviceAddParameter.ParentShapeForLoadContinuation.ParentGraphicalItem!).GetAllAssociatedSwitchLegs().First();
                bool switchLegInsertSuccessful = false;

                if (parentGraphicalControlStation != null)
                {
                    // These are the station's switch legs as collected before the gang. They are
                    // compared with the continued leg to decide whether appending can go on.
                    IEnumerable<SwitchLeg> oldSwitchLegs = ((IGraphicalDomainObject)parentShape!.ParentGraphicalItem!).GetAllAssociatedSwitchLegs();
                    switchLegInsertSuccessful = GangAndMergeReceptacleControlStationDevice(parentGraphicalControlStation, template, continuedSwitchLeg);

                    if (switchLegInsertSuccessful)
                    {
                        // If the station already carried exactly the continued switch leg, the
                        // stamp stays in the same circuit and the handler's hover target becomes
                        // the station's shape. Otherwise append mode is switched off, since the
                        // station now mixes circuits.
                        if (oldSwitchLegs.Count() == 1 && oldSwitchLegs.All(swl => swl.Equals(continuedSwitchLeg)))
                        {
                            Singleton<SameCircuitLoadsStampingHandler>.Instance.UpdateAssociatedShapeOnMouseOver(parentShape, null);
                        }
                        else
                        {
                            Singleton<SameCircuitLoadsStampingHandler>.Instance.IsAppendModeRequired = false;
                        }
                    }
                }

                if (!switchLegInsertSuccessful)
                {
                    // Runs when there was no station under the drop point or ganging was refused.
                    // The new station is tied to the continuation station's ControlStation, so
                    // that cast must succeed.
                    addedShape!.ParentGraphicalItem = selectedGraphicalFloorPlan.AddNewGraphicalReceptacleControlStation(template, addedShape.GetShapeData(), parentArea, ((GraphicalDomainObject<ControlStation, IShapeData>)(newDeviceAddParameter.ParentShapeForLoadContinuation.ParentGraphicalItem as GraphicalControlStation)!).AssociatedDomainObject);
                }
            }
            else
            {
                // A plain receptacle ganged into an existing station ends append mode. Otherwise
                // it gets a new station of its own.
                if (parentGraphicalControlStation != null && AddDeviceInGraphicalControlStation(parentGraphicalControlStation, template))
                {
                    Singleton<SameCircuitLoadsStampingHandler>.Instance.IsAppendModeRequired = false;
                }
                else
                {
                    addedShape!.ParentGraphicalItem = selectedGraphicalFloorPlan.AddNewGraphicalControlStation(template, addedShape.GetShapeData(), parentArea);
                }
            }
        }

        /// <summary>
        /// Each edge check reads the bounds again, so it sees the moves already made. For example,
        /// with a floor width of 1000 and a right edge of 1030, the shape moves by -30. With a left
        /// edge of -20, it moves by +20. A shape wider than the floor ends with its left edge at 0,
        /// because the left check runs after the right one, and the same holds for its top edge.
        /// </summary>
        private static void MoveShapeInBoundsOfTheFloor(System.Windows.Size size, Belridor.Gulliver.FloorPlan.Drawing.Shapes.IDrawableShape? parentShape)
        {
            if (parentShape != null)
            {
                if (parentShape.GetBounds().Right > size.Width)
                {
                    double diffSize = size.Width - parentShape.GetBounds().Right;
                    parentShape.Move(diffSize, 0, true);
                }
                if (parentShape.GetBounds().Left < 0)
                {
                    double diffSize = Math.Abs(parentShape.GetBounds().Left);
                    parentShape.Move(diffSize, 0, true);
                }
                if (parentShape.GetBounds().Bottom > size.Height)
                {
                    double diffSize = size.Height - parentShape.GetBounds().Bottom;
                    parentShape.Move(0, diffSize, true);
                }
                if (parentShape.GetBounds().Top < 0)
                {
                    double diffSize = Math.Abs(parentShape.GetBounds().Top);
                    parentShape.Move(0, diffSize, true);
                }
            }
        }

        /// <summary>
        /// A ParentToChildShapesMap means several shapes were dropped into panels at once.
        /// Otherwise a single shape was moved, possibly onto another shape it may gang with.
        /// </summary>
        public static void OnUpdate(ShapeUpdateActionCommandParameter updateCommandParameter)
        {
            if (updateCommandParameter.ParentToChildShapesMap != null)
            {
                DropShapesInDeviceContainer(updateCommandParameter.ParentToChildShapesMap);
            }
            else
            {
                IDrawableShape? parentShape = updateCommandParameter.ParentShape;
                // The sheet is taken from the moved shape's own graphical item, whose
                // BelridorParent must be a GraphicalSheet.
                GraphicalSheet graphicalFloorPlan = updateCommandParameter.CurrentShape.ParentGraphicalItem!.BelridorParent as GraphicalSheet;

                GraphicalControlStation? parentGraphicalControlStation = parentShape?.ParentGraphicalItem as GraphicalControlStation;
                GraphicalEnclosure? parentGraphicalEnclosure = parentShape?.ParentGraphicalItem as GraphicalEnclosure;

                IDrawableShape updatedShape = updateCommandParameter.CurrentShape;

                try
                {
                    Area? parentArea = CommonActionHandler.GetParentArea(parentShape!, graphicalFloorPlan!);

                    // Ganging into an enclosure needs all of the following: the drop target is an
                    // enclosure, the gesture allows ganging, and the target shape is a
                    // device container.
                    if (parentGraphicalEnclosure != null && updateCommandParameter.CanGang && parentShape!.SupportedFeatureType.HasFlag(SupportedFeatureType.DeviceContainer))
                    {
                        CommonActionHandler.AddDeviceInGraphicalEnclosure(parentGraphicalEnclosure, new List<GraphicalObjectBase> { updatedShape.ParentGraphicalItem! });
                    }
                    else if (updatedShape.ParentGraphicalItem is GraphicalControlStation graphicalControlStation)
                    {
                        // A station with sliders that leaves its area must first have the zones
                        // assigned to its sliders unassigned, with the user shown the
                        // delete-slider-zone message. If that does not succeed, the shape is
                        // undone and the move stops.
                        IEnumerable<ControlStationDevice> sliders = (graphicalControlStation.AssociatedDomainObject as ControlStation)!.ObservableControlStationDevices.Where(csd => csd is SliderControlStationDevice);

                        if (sliders.Any() && ((DomainObjectBase)(graphicalControlStation.AssociatedDomainObject)).BelridorParent != parentArea)
                        {
                            bool isUnassignSuccess = CommonActionHandler.UnassignZoneFromQSSlider(
                                sliders.SelectMany(csd => csd.GetZoneControlUIs())
                                        .Where(zCUI => zCUI.AssignedZone != null),
                                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeys.DELETE_SLIDER_ZONE_ID, null));

                            if (!isUnassignSuccess)
                            {
                                updatedShape.Undo();
                                // Oblania-node switch legs are revalidated even on this early
                                // return, just as on a completed move.
                                ValidateGraphicalDataForAssociatedSwitchlegs(updatedShape);
                                return;
                            }
                        }

                        CommonActionHandler.MoveControlStation(parentArea!, graphicalControlStation, updatedShape);

                        bool canGang = updateCommandParameter.CanGang;

                        // Gang operation has to be performed at the end after move operation
                        if (parentGraphicalControlStation != null && canGang)
                        {
                            FloorPlanViewCommonData floorPlanViewCommonData = FloorPlanViewCommonData.GetInstance();
                            CommonActionHandler.GangGraphicalControlStation(parentGraphicalControlStation, new GraphicalControlStation[] { graphicalControlStation });
                            // Redraws the surviving station on the shared canvas once the moved
                            // station has been merged into it.
                            FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation((DrawingCanvas)floorPlanViewCommonData.FloorPlanCanvas, parentGraphicalControlStation, null);
                        }
                    }
                    else
                    {
                        // Any other object only changes its owning area.
                        CommonActionHandler.MoveShapeInArea(updatedShape, parentArea);
                    }

                    ValidateGraphicalDataForAssociatedSwitchlegs(updatedShape);
                }
                catch (PreValidationException e)
                {
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(e.Message, false, null);
                    // The undo happens after the dialog, so the shape snaps back to where the
                    // project still has it.
                    updatedShape.Undo();
                }
            }
        }

        /// <summary>
        /// Runs only for Oblania-node enclosures. Each locally assigned switch leg on each of its
        /// devices is validated twice, once without and once with the enclosure passed as the extra
        /// argument.
        /// </summary>
        private static void ValidateGraphicalDataForAssociatedSwitchlegs(IDrawableShape shape)
        {
            if (shape.ParentGraphicalItem != null && shape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.Enclosure && shape.ParentGraphicalItem.IsOblaniaNode())
            {
                ((shape.ParentGraphicalItem as GraphicalEnclosure)!).AssociatedDomainObject.GetEnclosureDevices().SelectMany(ed => ed.GetLocallyAssignedSwitchLegs()).ForEach(swl =>
                {
                    CommonActionHandler.ValidateGraphicalData(swl.GraphicalData, false);
                    CommonActionHandler.ValidateGraphicalData(swl.GraphicalData, false, shape.ParentGraphicalItem);
                });
            }
        }

        /// <summary>
        /// Keys are graphical enclosure IDs, and IDs that do not resolve to an enclosure are
        /// skipped. Shapes whose item is not a GraphicalDomainObjectBase are filtered out. Each
        /// child is added on its own, so one rejected child does not stop the others.
        /// </summary>
        private static void DropShapesInDeviceContainer(Dictionary<int, IEnumerable<IDrawableShape>> parentToChildShapesMap)
        {
            foreach (int parentId in parentToChildShapesMap.Keys)
            {
                GraphicalEnclosure? parentGraphicalPanelEnclosure = GraphicalEnclosure.Fetch((uint)parentId);
                if (parentGraphicalPanelEnclosure != null)
                {
                    // The query is lazy. The Intersect below enumerates it again from the same
                    // shapes.
                    IEnumerable<GraphicalDomainObjectBase?> childGraphicalObjects = parentToChildShapesMap[parentId].Select(s => s.ParentGraphicalItem).OfType<GraphicalDomainObjectBase>();

                    var processedObjects = new List<GraphicalDomainObjectBase>();

                    foreach (var childGraphicalObject in childGraphicalObjects)
                    {
                        // Skips children already moved as part of a dependent group handled
                        // earlier in this loop.
                        if (!processedObjects.Contains(childGraphicalObject))
                        {
                            try
                            {
                                CommonActionHandler.AddDeviceInGraphicalEnclosure(parentGraphicalPanelEnclosure, new List<GraphicalDomainObjectBase> { childGraphicalObject! });
                            }
                            catch (PreValidationException pe)
                            {
                                // A processor that cannot move alone in a single-room solution is
                                // handled through its dependent panels. Only those panels that
                                // were also dropped in this gesture are moved together in one call
                                // and marked processed.
                                if (pe.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotMoveChanginProcessorInSRS)
                                {
                                    List<GraphicalEnclosure> dependantPanel = childGraphicalObject.GetSingleRoomSolutionAssignedGraphicalObjects().OfType<GraphicalEnclosure>().ToList();

                                    var dependantObjects = childGraphicalObjects.Intersect(dependantPanel);
                                    processedObjects.AddRange(dependantObjects);

                                    MoveDependantObjectsInPanel(parentGraphicalPanelEnclosure, dependantObjects);
                                }
                                else
                                {
                                    // Other failures are stored against the object, and that
                                    // object's shape is undone after the loop.
                                    HandleMoveGraphicalObjectsException(pe, childGraphicalObject);
                                }
                            }
                        }
                    }

                    // The check reads the whole ClipboardContext dictionary, but only shapes under
                    // the current parent whose object has a stored exception are undone.
                    if (ClipboardContext.Instance.GraphicalObjectExceptions.Count > 0)
                    {
                        var graphicalObjects = ClipboardContext.Instance.GraphicalObjectExceptions.Keys.OfType<GraphicalDomainObjectBase>();
                        parentToChildShapesMap[parentId].Where(shape => graphicalObjects.Contains(shape.ParentGraphicalItem as GraphicalDomainObjectBase)).ToList().ForEach(shape => shape.Undo());
                    }
                }
            }
        }

        /// <summary>
        /// The group is added in a single call. When that call fails, every object in the group is
        /// recorded with the same exception.
        /// </summary>
        private static void MoveDependantObjectsInPanel(GraphicalEnclosure parentPanelEnclosure, IEnumerable<GraphicalDomainObjectBase> dependantObjectsToMove)
        {
            try
            {
                CommonActionHandler.AddDeviceInGraphicalEnclosure(parentPanelEnclosure, dependantObjectsToMove);
            }
            catch (PreValidationException pe)
            {
                dependantObjectsToMove.ToList().ForEach(movingObject => HandleMoveGraphicalObjectsException(pe, movingObject));
            }
        }

        /// <summary>
        /// Only the first exception per object is kept, so a later failure never replaces the one
        /// already recorded.
        /// </summary>
        private static void HandleMoveGraphicalObjectsException(PreValidationException ex, GraphicalDomainObjectBase graphicalObject)
        {
            if (!ClipboardContext.Instance.GraphicalObjectExceptions.ContainsKey(graphicalObject))
            {
                ClipboardContext.Instance.GraphicalObjectExceptions.Add(graphicalObject, ex);
            }
        }

        /// <summary>
        /// Links are split while the object still exists, and the shape is flagged IsDeleting
        /// before its graphical object is removed. Rule failures are not caught here and reach the
        /// caller.
        /// </summary>
        public static void OnDelete(DeleteShapeCommandParameter shapeActionsParameters)
        {
            GraphicalObjectBase parentGraphicalItem = shapeActionsParameters.CurrentShape.ParentGraphicalItem!;
            CommonActionHandler.SplitLinksFor((IGraphicalDomainObject)parentGraphicalItem, false);
            shapeActionsParameters.CurrentShape.IsDeleting = true;
            CommonActionHandler.DeleteGraphicalObject(parentGraphicalItem);
        }

        /// <summary>
        /// Works entirely from the two fixture shapes held by the stamping handler, which OnAdded
        /// and AddReceptacle set earlier. The merge happens only when both are control stations
        /// that each have a switch leg. The first leg of the appended shape is then merged into the
        /// first leg of the target. The operation counts as successful even when nothing was
        /// merged.
        /// </summary>
        public static void OnMerge(AddNewConnectionShapeCommandParameter commandParameters, GraphicalSheet parentGraphicalFloorPlan)
        {
            try
            {
                IDrawableShape appendedShape = Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend;
                IDrawableShape appendedOnShape = Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend;

                if (((appendedOnShape.ParentGraphicalItem != null) && (appendedShape.ParentGraphicalItem != null)) &&
                    (appendedOnShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation && appendedShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.ControlStation))
                {
                    var appendedFromSwitchLeg = Singleton<SameCircuitLoadsStampingHandler>.Instance.GetGraphicalObjectSwitchLegs(appendedShape.ParentGraphicalItem).FirstOrDefault();
                    var appendedOnSwitchLeg = Singleton<SameCircuitLoadsStampingHandler>.Instance.GetGraphicalObjectSwitchLegs(appendedOnShape.ParentGraphicalItem).FirstOrDefault();

                    if (appendedFromSwitchLeg != null && appendedOnSwitchLeg != null)
                    {
                        appendedOnSwitchLeg.MergeLoad(appendedFromSwitchLeg);
                    }
                }

                Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = true;
            }
            catch (PreValidationException ex)
            {
                Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = false;
                // The failure is shown against the target fixture shape, not in a general dialog.
                CommonActionHandler.ShowValidationMessageForShape(Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend, ex);
            }
        }

        /// <summary>
        /// Collects the receptacle devices from every selected control-station shape and splits
        /// them with a single call on the first device's switch leg. An empty result does nothing.
        /// </summary>
        public static void OnSplit(IList<IDrawableShape> selectedShapes)
        {
            try
            {
                // The query is lazy and is evaluated again by Any, the Caseta check, First and
                // SplitReceptacleCircuit.
                IEnumerable<ReceptacleControlStationDevice> receptacleControlStationDevices = selectedShapes
                                                                                                .Where(sh => sh.ParentGraphicalItem != null
                                                                                                        && sh.ParentGraphicalItem is GraphicalControlStation)
                                                                                                .SelectMany(shape => ((GraphicalDomainObject<ControlStation, IShapeData>)(shape.ParentGraphicalItem as GraphicalControlStation)!).AssociatedDomainObject.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>());

                if (receptacleControlStationDevices.Any())
                {
                    // The Caseta flag is true when any collected device's switch leg is assigned
                    // to a controller whose communications master is a receptacle device. A null
                    // controller counts as false.
                    bool isCaseta = receptacleControlStationDevices.Select(rcsd => rcsd.AssociatedSwitchLeg.ZonableControllerAssignedTo).Any(lc => lc?.CommunicationsMasterDevice is ReceptacleControlStationDevice);

                    receptacleControlStationDevices.First().AssociatedSwitchLeg.SplitReceptacleCircuit(receptacleControlStationDevices, isCaseta);
                }
            }
            catch (PreValidationException ex)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message, false, null);
            }
        }

        /// <summary>
        /// The phantom fixture assignment is created on the device's default floor. Its parent
        /// switch leg is then assigned to the device's first switch-leg controller, so the device
        /// needs at least one controller by then. Drawing and assignment happen only when the
        /// shared canvas is a DrawingCanvas. Rule failures are shown and not rethrown, so OnAdded
        /// keeps the device it just created.
        /// </summary>
        private static void AddPhantomHVACZoneAndCorrespondingSwitchLegToSwitchLegController(
            EnclosureDevice device, Area parentArea, IShapeData shapeData,
            bool createController)
        {
            try
            {
                if (createController)
                {
                    device.AddNewSwitchLegController();
                }
                var graphicalPhantomSwitchLegAssignment = device.DefaultParentFloor.AddNewGraphicalHVACFixtureAssignmentAndAssociatedDomainObject(shapeData, parentArea, LoadType.HVACPhantom) as GraphicalFixtureAssignment;
                if (graphicalPhantomSwitchLegAssignment != null)
                {
                    DrawingCanvas? canvas = FloorPlanViewCommonData.GetInstance().FloorPlanCanvas as DrawingCanvas;
                    if (canvas != null)
                    {
                        device.ObservableSwitchLegControllers[0].AssignSwitchLeg(((GraphicalDomainObject<FixtureAssignment, IShapeData>)graphicalPhantomSwitchLegAssignment).AssociatedDomainObject.BelridorParent as SwitchLeg);
                        canvas.AddGraphicalItem(graphicalPhantomSwitchLegAssignment);
                        FloorPlanRenderer.Instance.RecreateConnectionsForShape(canvas, graphicalPhantomSwitchLegAssignment);
                    }
                }
            }
            catch (PreValidationException ex)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message, false, null);
            }
        }

        /// <summary>
        /// Returns true only when the device was actually added to the station. The station's
        /// graphics are then redrawn on the shared canvas.
        /// </summary>
        private static bool AddDeviceInGraphicalControlStation(GraphicalControlStation parentGraphicalControlStation, DeviceTemplateReadOnly template, bool isAppendMode = false)
        {
            bool isGanged = false;
            if (CanGang(parentGraphicalControlStation, template))
            {
                FloorPlanViewCommonData floorPlanViewCommonData = FloorPlanViewCommonData.GetInstance();

                parentGraphicalControlStation.AddNewDevice(template, isAppendMode);
                FloorPlanRenderer.Instance.UpdateGraphicalItemsOnGangOperation((DrawingCanvas)floorPlanViewCommonData.FloorPlanCanvas, parentGraphicalControlStation, null);
                isGanged = true;
            }
            return isGanged;
        }

        /// <summary>
        /// The structural check comes first. A template without a colour, or with the station's
        /// colour, passes at once. Only a colour mismatch opens the warning dialog, and it passes
        /// when the user answers OK.
        /// </summary>
        private static bool CanGang(GraphicalControlStation parentGraphicalControlStation, DeviceTemplateReadOnly template)
        {
            if (parentGraphicalControlStation.CanAddDevice(template))
            {
                if (template.GetProperty<ColorInfo>(Parameter.ColorInfo) == null
                    || parentGraphicalControlStation.AssociatedDomainObject.ColorInfo.Equals(template.GetProperty<ColorInfo>(Parameter.ColorInfo))
                    || Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowOkCancel(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKeys.LOAD_COLOR_GANG_WARNING_KEY, null), CustomDialogIcons.Warning, null)
                    == CustomDialogResults.OK)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Ganging uses the handler's current append flag. After a successful gang, the last
        /// receptacle device on the station is taken as the one just added, and its switch leg is
        /// merged into the continued leg.
        /// </summary>
        private static bool GangAndMergeReceptacleControlStationDevice(GraphicalControlStation parentGraphicalControlStation, DeviceTemplateReadOnly template, SwitchLeg continuedSwitchLeg)
        {
            bool switchLegAppended = AddDeviceInGraphicalControlStation(parentGraphicalControlStation, template, Singleton<SameCircuitLoadsStampingHandler>.Instance.IsAppendModeRequired);

            if (switchLegAppended)
            {
                ReceptacleControlStationDevice? lastAddedDevice = (((GraphicalDomainObject<ControlStation, IShapeData>)parentGraphicalControlStation).AssociatedDomainObject.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>()).LastOrDefault();
                if (lastAddedDevice != null)
                {
                    continuedSwitchLeg.MergeLoad(lastAddedDevice.AssociatedSwitchLeg);
                }
            }

            return switchLegAppended;
        }
    }
}
