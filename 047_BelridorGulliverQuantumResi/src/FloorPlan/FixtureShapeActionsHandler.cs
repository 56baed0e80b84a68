/*
 * Carries out the floor-plan edits for lighting loads: placing fixtures, moving them, splitting
 * and merging circuits, reordering circuits and deleting. It works on the domain objects behind
 * each shape and then redraws connections and reruns validation. Business-rule failures arrive as
 * PreValidationException. They are shown either as a popup beside the shape or as a dialog, and a
 * failed move is also undone. The shared SameCircuitLoadsStampingHandler singleton links the
 * operations. OnAdded and OnMerge read its append shapes and set its success flag. OnDelete clears
 * its FixtureShapeToAppend.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan;

/// <summary>
/// Class that implements shape action handlers
/// </summary>
public class FixtureShapeActionsHandler
{
    /// <summary>
    /// Method for fixture add
    /// </summary>
    /// <param name="addCommandParameter">parameters for add new command</param>
    /// <param name="selectedGraphicalFloorPlan">selectedGraphicalFloorPlan</param>
    public static void OnAdded(AddNewShapeCommandParameter addCommandParameter, GraphicalSheet selectedGraphicalFloorPlan)
    {
        // With no sheet or no stamp settings, nothing is created and no message is shown.
        if (selectedGraphicalFloorPlan != null)
        {
            FixtureStampParameters stampingValues = FloorPlanViewCommonData.GetInstance().SelectedFixtureParameters;

            if (stampingValues != null)
            {
                IDrawableShape newShape = addCommandParameter.CurrentShape;
                IDrawableShape parentShape = addCommandParameter.ParentShape;
                // A shape drawn inside a room takes that room's Area; the parent shape's item must
                // then be a GraphicalArea or the cast throws. A shape drawn outside any room goes
                // to the sheet's warehouse area.
                Area parentArea = parentShape != null
                                       ? ((GraphicalArea)parentShape.ParentGraphicalItem).AssociatedDomainObject
                                       : selectedGraphicalFloorPlan.GetWarehouseArea();
                try
                {
                    // The HVAC path is used only when no fixture is selected. An HVAC load type
                    // with a selected fixture goes down the fixture branches below.
                    if (stampingValues.SelectedLoadType.IsHvac() && stampingValues.SelectedFixture == null)
                    {
                        newShape.ParentGraphicalItem = selectedGraphicalFloorPlan.AddNewGraphicalHVACFixtureAssignmentAndAssociatedDomainObject(newShape.GetShapeData(), parentArea, stampingValues.SelectedLoadType);
                    }
                    else if (stampingValues.SelectedFixture is Fixture fixture)
                    {
                        // Looks up a zone in the target area that already holds this fixture, so
                        // the new load can join it rather than always starting its own zone.
                        Zone zone = parentArea.GetZoneWithSameFixture(fixture);

                        // The phase-control and load-type check applies only to stand-alone
                        // products. Other product types skip it.
                        if (!GulliverConfiguration.Instance.ProductType.IsStandAloneProduct() ||
                            PhaseControlHelper.CheckCompatiblityOfPhaseControlToLoadType(fixture.PhaseControl, fixture.LoadType))
                        {
                            if (fixture.LoadType.SupportsSmartLamp())
                            {
                                // Smart lamps need the zone cast to ChromaZone. A null zone casts
                                // without error, but any other zone type throws
                                // InvalidCastException.
                                newShape.ParentGraphicalItem = selectedGraphicalFloorPlan.AddNewGraphicalSmartLampAndAssociatedDomainObject(newShape.GetShapeData(), parentArea, fixture, (ChromaZone)zone);
                            }
                            else
                            {
                                // During same-circuit stamping, the shape being appended to
                                // supplies a fixture assignment to copy. If that shape is not a
                                // fixture assignment, the `as` gives null and nothing is copied.
                                GraphicalFixtureAssignment graphicalFixtureAssignmentToCopy = Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend != null ? Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem as GraphicalFixtureAssignment : null;
                                newShape.ParentGraphicalItem = selectedGraphicalFloorPlan.AddNewGraphicalFixtureAssignmentAndAssociatedDomainObject(newShape.GetShapeData(), parentArea, fixture, zone, graphicalFixtureAssignmentToCopy);
                                if (newShape.ParentGraphicalItem is GraphicalFixtureAssignment graphicalFixtureAssignment)
                                {
                                    // Connections are registered again and validation is rerun
                                    // only on the plain fixture-assignment path. The smart lamp
                                    // and HVAC paths do neither here.
                                    CommonActionHandler.RegisterAndRecreateConnections(graphicalFixtureAssignment);
                                    CommonActionHandler.ValidateGraphicalData(GraphicalDataFactory.GetGraphicalData(graphicalFixtureAssignment.AssociatedDomainObject), false, graphicalFixtureAssignment);
                                }
                            }
                        }
                        else
                        {
                            // Reached only in stand-alone products when the fixture's phase
                            // control does not fit its load type. The catch below shows the
                            // message beside the new shape.
                            throw new Infrastructure.BusinessRuleFramework.PreValidationException(Infrastructure.I18N.I18NStringKey.InvalidControllerErrorMesssage);
                        }
                    }
                    else if (stampingValues.SelectedFixture is FixtureGroup fixtureGroup)
                    {
                        // Same template lookup as for single fixtures, but for switch-leg groups.
                        // The group's domain object is passed on so the new group can be added to
                        // the same circuit.
                        GraphicalSwitchLegGroup graphicalSwitchLegGroupToCopy = Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend != null ? Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend.ParentGraphicalItem as GraphicalSwitchLegGroup : null;
                        SwitchLegGroup switchLegGroupToCopy = graphicalSwitchLegGroupToCopy?.AssociatedDomainObject;
                        newShape.ParentGraphicalItem = selectedGraphicalFloorPlan.AddNewGraphicalSwitchLegGroupAndAssociatedDomainObject(newShape.GetShapeData(), parentArea, fixtureGroup, switchLegGroupToCopy);
                        // The emergency flag is copied from the template group only when there was
                        // a template and the add returned an item.
                        if (graphicalSwitchLegGroupToCopy != null && newShape.ParentGraphicalItem != null)
                        {
                            (newShape.ParentGraphicalItem as GraphicalSwitchLegGroup).IsSetAsEmergency = graphicalSwitchLegGroupToCopy.IsSetAsEmergency;
                        }
                    }

                    // Runs after every branch, even when the selected fixture is neither a Fixture
                    // nor a FixtureGroup and nothing was created.
                    CommonActionHandler.ShowCoverageWarningMessageForDeviceShape(addCommandParameter.CurrentShape);
                    // Only success is recorded here. On failure the flag keeps its previous value,
                    // unlike OnMerge, which sets it to false.
                    Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = true;
                }
                catch (Infrastructure.BusinessRuleFramework.PreValidationException preValidationException)
                {
                    // The error popup is placed at the new shape's bounds.
                    ShowErrorMessage(newShape, addCommandParameter.FloorPlanCanvas, preValidationException.Message);
                }
            }
        }
    }

    /// <summary>
    /// update fixtures
    /// </summary>
    /// <param name="updateCommandParameter">updateCommandParameter</param>
    public static void OnUpdate(ShapeUpdateActionCommandParameter updateCommandParameter)
    {
        // Circuit re-ordering
        if (updateCommandParameter.ShapeUpdateType == ShapeUpdateType.FixtureCircuitReorder)
        {
            FixtureShapeActionsHandler.HandleCircuitReorder(updateCommandParameter);
            return;
        }

        IDrawableShape parentShape = updateCommandParameter.ParentShape;
        List<DaylightRetainInfo> daylightRetainInfo = new List<DaylightRetainInfo>();
        IDrawableShape oldShape = updateCommandParameter.CurrentShape;
        try
        {
            // All four conditions must hold for ganging: an enclosure as parent, CanGang set, and
            // the enclosure shape's DeviceContainer flag. Otherwise the enclosure is treated only as an
            // area container through GetParentArea.
            if (parentShape != null
                && parentShape.ParentGraphicalItem is GraphicalEnclosure
                && updateCommandParameter.CanGang
                && (parentShape.SupportedFeatureType & SupportedFeatureType.DeviceContainer) == SupportedFeatureType.DeviceContainer)
            {
                CommonActionHandler.AddDeviceInGraphicalEnclosure(parentShape.ParentGraphicalItem as GraphicalEnclosure, new List<GraphicalObjectBase>() { oldShape.ParentGraphicalItem });
            }
            else
            {
                // Can be null when the parent shape is neither an area nor an enclosure. The sheet
                // is taken from the moved item's BelridorParent, which must be a GraphicalSheet.
                Area parentArea = GetParentArea(parentShape, (GraphicalSheet)updateCommandParameter.CurrentShape.ParentGraphicalItem.BelridorParent);
                Area currentParentArea = null;

                // If the selected shapes move into another area,
                // then handle the case when the shapes to be moved belong to assigned zone
                // All the other shapes, which are the part of same shape will move along with it if the assigned zone movement is complete
                // but if some shape is not the part of that zone and moves along with the shape, only that particular shape will be moved
                Dictionary<Zone, bool> zonesCollection = new Dictionary<Zone, bool>();
                Zone zone = null;
                bool isZoneMovement = false;
                if (oldShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    GraphicalFixtureAssignment graphicalFixtureAssignment = (GraphicalFixtureAssignment)oldShape.ParentGraphicalItem;
                    // A fixture assignment sits two levels below its area, with a switch leg in
                    // between. That is why BelridorParent is read twice here.
                    currentParentArea = (Area)graphicalFixtureAssignment.AssociatedDomainObject.BelridorParent.BelridorParent;

                    // Daylight settings are captured from the state before the move, so they can
                    // be reapplied after MoveShapeInArea if the area changes.
                    DaylightRetainInfo retainInfo = Singleton<DaylightingUtility>.Instance.GetDaylightRetainInfo((IDaylightable)graphicalFixtureAssignment.AssociatedDomainObject.BelridorParent, oldShape);

                    if (retainInfo != null)
                    {
                        daylightRetainInfo.Add(retainInfo);
                    }

                    if (graphicalFixtureAssignment.AssociatedDomainObject.AssignedFixture.LoadType.DoesLoadTypeSupportZoning())
                    {
                        zone = ((IZonable)graphicalFixtureAssignment.AssociatedDomainObject.BelridorParent).AssociatedZone;
                        if (zone != null)
                        {
                            // A single fixture counts as a whole-zone move only if it is the
                            // zone's only zonable. For example, in a zone with three zonables,
                            // moving one gives false and only that shape moves.
                            isZoneMovement = zone.GetAssignedZonables().Count == 1;
                            zonesCollection.Add(zone, isZoneMovement);
                        }
                    }

                    CommonActionHandler.ShowCoverageWarningMessageForDeviceShape(updateCommandParameter.CurrentShape);
                }
                else if (oldShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                {
                    GraphicalSwitchLegGroup graphicalSwitchLegGroup = (GraphicalSwitchLegGroup)oldShape.ParentGraphicalItem;
                    currentParentArea = (Area)graphicalSwitchLegGroup.AssociatedDomainObject.BelridorParent;
                    foreach (var retainInfo in Singleton<DaylightingUtility>.Instance.GetDaylightRetainInfo(graphicalSwitchLegGroup.AssociatedDomainObject.GetAssociatedSwitchLegs(), oldShape))
                    {
                        daylightRetainInfo.Add(retainInfo);
                    }

                    // Every switch leg of the group is checked. Its zone moves whole when the
                    // group holds every zonable of that zone. For example, a zone with 4 zonables
                    // and 4 of the group's legs in it gives true; with 2 of them it gives false.
                    graphicalSwitchLegGroup.AssociatedDomainObject.GetAssociatedSwitchLegs().ForEach(swl =>
                    {
                        zone = swl.AssociatedZone;
                        if (zone == null)
                        {
                            return;
                        }

                        isZoneMovement = zone.GetAssignedZonables().Count == graphicalSwitchLegGroup.AssociatedDomainObject.GetAssociatedSwitchLegs().Where(Swl => Swl.AssociatedZone == zone).Count();
                        // Several legs can share a zone. The first entry is kept, and all entries
                        // for the same zone compute the same value anyway.
                        if (!zonesCollection.ContainsKey(zone))
                        {
                            zonesCollection.Add(zone, isZoneMovement);
                        }
                    });
                }
                else if (oldShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SmartLamp)
                {
                    GraphicalSmartLamp graphicalSmartLamp = (GraphicalSmartLamp)oldShape.ParentGraphicalItem;
                    // Smart lamps take part only in daylight retention; they add no zone entries,
                    // so no slider check runs for them.
                    currentParentArea = (Area)graphicalSmartLamp.AssociatedDomainObject.BelridorParent.BelridorParent;

                    DaylightRetainInfo retainInfo = Singleton<DaylightingUtility>.Instance.GetDaylightRetainInfo(graphicalSmartLamp.AssociatedDomainObject.Emitter, oldShape);

                    if (retainInfo != null)
                    {
                        daylightRetainInfo.Add(retainInfo);
                    }
                }

                // The move is undone if slider zone controls could not be unassigned from whole zones moved to another area
                if (zonesCollection.Any(zoneKeyValue =>
                    {
                        if (zoneKeyValue.Value && zoneKeyValue.Key.BelridorParent != parentArea)
                        {
                            // Unassign the zone from slider zone controls (e.g. on a keypad) when the entire zone moves to another area,
                            // as such an assignment is not applicable there (also for cases like ungroup)
                            return !CommonActionHandler.UnassignZoneFromQSSlider(zoneKeyValue.Key.ObservableAssignedZoneControlUIs.Where(
                                zCUI => zCUI is SliderZoneControlUI),
                                Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(Infrastructure.I18N.I18NStringKey.ErrorMessageQsSliderUnAssignmentOnMoveMergeUngroupScenarios));
                        }

                        return false;
                    }))
                {
                    // Undo restores the shape's earlier state; no area move or daylight restore is
                    // done in this case.
                    oldShape.Undo();
                }
                else
                {
                    CommonActionHandler.MoveShapeInArea(oldShape, parentArea);
                    // Daylight data is reapplied only on a change of area. A move within the same
                    // room keeps the existing settings.
                    if (currentParentArea != parentArea)
                    {
                        Singleton<DaylightingUtility>.Instance.SetDaylightInfo(daylightRetainInfo, oldShape.GetParentDrawingCanvas());
                    }
                }

                // Validation runs on both outcomes, the undone move and the completed one, so
                // error markers match the shape's final position.
                IGraphicalDomainObject graphicalDomainObject = updateCommandParameter.CurrentShape.ParentGraphicalItem as IGraphicalDomainObject;
                if (graphicalDomainObject != null)
                {
                    CommonActionHandler.ValidateGraphicalData(GraphicalDataFactory.GetGraphicalData(graphicalDomainObject.GetAssociatedDomainObject()), false, graphicalDomainObject);
                }
            }
        }
        catch (Infrastructure.BusinessRuleFramework.PreValidationException preValidationException)
        {
            // A rule failure anywhere in the move, including while ganging into an enclosure,
            // shows a dialog and reverts the shape.
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(preValidationException.Message);
            oldShape.Undo();
        }
    }

    /// <summary>
    /// Get parent area
    /// </summary>
    /// <param name="parentShape">parentShape</param>
    /// <param name="graphicalFloorPlan">graphicalFloorPlan</param>
    /// <returns>Returns area</returns>
    private static Area GetParentArea(IDrawableShape parentShape, GraphicalSheet graphicalFloorPlan)
    {
        Area parentArea = null;
        if (parentShape == null)
        {
            parentArea = graphicalFloorPlan.GetWarehouseArea();
        }
        else if (parentShape.ParentGraphicalItem is GraphicalArea)
        {
            parentArea = ((GraphicalArea)parentShape.ParentGraphicalItem).AssociatedDomainObject;
        }
        else if (parentShape.ParentGraphicalItem is GraphicalEnclosure)
        {
            parentArea = (Area)((GraphicalEnclosure)parentShape.ParentGraphicalItem).AssociatedDomainObject.BelridorParent;
        }

        return parentArea;
    }

    /// <summary>
    /// Method for loads split
    /// </summary>
    /// <param name="selectedShapes">Selected shapes</param>
    public static void OnSplit(IList<IDrawableShape> selectedShapes)
    {
        try
        {
            // ToList materialises the grouping first, so the split calls inside the loop do not
            // change the sequence being grouped.
            foreach (var v in selectedShapes.Where(shape => shape.ParentGraphicalItem != null).GroupBy(shape => shape.ParentGraphicalItem.GraphicalItemType).ToList())
            {
                IDrawableShape firstShape = v.ElementAt(0);
                if (v.Key == GraphicalItemType.FixtureAssignment)
                {
                    List<GraphicalFixtureAssignment> fixtureAssignments = new List<GraphicalFixtureAssignment>();
                    foreach (var shape in v)
                    {
                        GraphicalFixtureAssignment graphicalFixtureAssignment = shape.ParentGraphicalItem as GraphicalFixtureAssignment;
                        fixtureAssignments.Add(graphicalFixtureAssignment);
                    }

                    // Only the switch leg of the first selected fixture assignment is split. All
                    // fixture-assignment shapes in the selection are passed to it.
                    SplitFixtures((firstShape.ParentGraphicalItem as GraphicalFixtureAssignment).AssociatedDomainObject, fixtureAssignments);
                }
                else if (v.Key == GraphicalItemType.SwitchLegGroup)
                {
                    var area = (firstShape.ParentGraphicalItem as GraphicalSwitchLegGroup).AssociatedDomainObject.BelridorParent as Area;
                    // Pending connection shapes of the group's parts, those not yet committed and
                    // not disposed, are deleted before the split. The first shape must be a
                    // CompositeShape for this cast.
                    if (((CompositeShape)firstShape).DrawingStrategy is SwitchLegDrawingStrategy drawingStrategy)
                    {
                        DrawingCanvas drawingCanvas = firstShape.GetParentDrawingCanvas();
                        foreach (IDrawableShape shape in drawingStrategy.GetIndividualInteractingShape())
                        {
                            foreach (ConnectionShape cs in drawingCanvas.GetConnectionShapesForShape(shape).Where(cs => !cs.IsCommited && !cs.IsDisposed))
                            {
                                cs.DeleteShape();
                            }
                        }
                    }

                    // The area is taken from the first group shape and receives every selected
                    // group for splitting.
                    SplitSwitchLegGroup(area, v.Select(shape => shape.ParentGraphicalItem as GraphicalSwitchLegGroup));
                }
            }
        }
        catch (Infrastructure.BusinessRuleFramework.PreValidationException preValidationException)
        {
            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(preValidationException.Message);
        }
    }

    /// <summary>
    /// Method for switch leg groups split
    /// </summary>
    /// <param name="area">area</param>
    /// <param name="graphicalSWLGToSplit">graphical switch leg groups to split</param>
    private static void SplitSwitchLegGroup(Area area, IEnumerable<GraphicalSwitchLegGroup> graphicalSWLGToSplit)
    {
        // Passes false as the second argument, the same value SplitFixtures passes to
        // SplitFixtureCircuit.
        area.SplitFixtureGroupCircuit(graphicalSWLGToSplit, false);
    }

    /// <summary>
    /// Method for fixture    split
    /// </summary>
    /// <param name="associatedDomainObject">associatedDomainObject</param>
    /// <param name="fixtureAssignments">Selected fixture assignments</param>
    private static void SplitFixtures(FixtureAssignment associatedDomainObject, IEnumerable<GraphicalFixtureAssignment> fixtureAssignments)
    {
        ZonableControllerBase commonZonableController = ((SwitchLeg)associatedDomainObject.BelridorParent).ZonableControllerAssignedTo;
        DomainDeviceBase domainDevice = commonZonableController != null ? ((DomainDeviceBase)commonZonableController.BelridorParent).CommunicationsMasterDevice : null;
        ((SwitchLeg)associatedDomainObject.BelridorParent).SplitFixtureCircuit(fixtureAssignments, false);
        fixtureAssignments.ForEach(gfa =>
        {
            // Each split fixture assignment has its connections registered and rebuilt, because
            // the split gives the fixtures new circuit membership.
            CommonActionHandler.RegisterAndRecreateConnections(gfa);
        });

        if (domainDevice != null)
        {
            // Redraws every connection of the controlling device, covering links from the
            // controller to circuits that changed in the split.
            FloorPlanRenderer.Instance.CreateAllConnections(domainDevice.DefaultAssignedGraphicalObject);
        }
    }

    /// <summary>
    /// Merges the circuit of the shape being appended into the circuit of the shape it is appended
    /// to, using the two shapes held by SameCircuitLoadsStampingHandler rather than the command
    /// parameters. A merge is attempted only when both shapes have the same item type. Any other
    /// pairing merges nothing and still counts as success.
    /// </summary>
    public static void OnMerge(AddNewConnectionShapeCommandParameter commandParameters, GraphicalSheet selectedGraphicalFloorPlan)
    {
        try
        {
            IDrawableShape sourceShape = Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend;
            IDrawableShape targetShape = Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend;
            if (targetShape.ParentGraphicalItem != null && sourceShape.ParentGraphicalItem != null)
            {
                if (targetShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment && sourceShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    GraphicalFixtureAssignment targetGraphicalFixtureAssignment = targetShape.ParentGraphicalItem as GraphicalFixtureAssignment;
                    SwitchLeg sourceSwitchLeg = (SwitchLeg)(sourceShape.ParentGraphicalItem as GraphicalFixtureAssignment).AssociatedDomainObject.BelridorParent;
                    SwitchLeg switchLegToAdd = (SwitchLeg)targetGraphicalFixtureAssignment.AssociatedDomainObject.BelridorParent;

                    // The source switch leg's loads go into the target's switch leg. Validation
                    // then runs on the target, which holds the result.
                    switchLegToAdd.MergeLoad(sourceSwitchLeg);
                    CommonActionHandler.ValidateGraphicalData(switchLegToAdd.GraphicalData, false, targetShape.ParentGraphicalItem);
                }
                else if (targetShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SwitchLegGroup && sourceShape.ParentGraphicalItem.GraphicalItemType == GraphicalItemType.SwitchLegGroup)
                {
                    GraphicalSwitchLegGroup targetGraphicalSwitchLegGroup = targetShape.ParentGraphicalItem as GraphicalSwitchLegGroup;
                    SwitchLegGroup sourceSwitchLegGroup = (sourceShape.ParentGraphicalItem as GraphicalSwitchLegGroup).AssociatedDomainObject;
                    // Groups merge in the same direction: the source group goes into the target
                    // group.
                    targetGraphicalSwitchLegGroup.AssociatedDomainObject.MergeSwitchLegGroup(sourceSwitchLegGroup);
                }
            }

            Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = true;
        }
        catch (Infrastructure.BusinessRuleFramework.PreValidationException preValidationException)
        {
            Singleton<SameCircuitLoadsStampingHandler>.Instance.IsLastOperationSuccessful = false;
            // Records the failure for the stamping handler and shows the popup beside the target
            // shape.
            ShowErrorMessage(Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeOnWhichToAppend, commandParameters.FloorPlanCanvas, preValidationException.Message);
        }
    }

    /// <summary>
    /// Method for loads delete
    /// </summary>
    /// <param name="shapeActionsParameters">shapeActionsParameters</param>
    public static void OnDelete(DeleteShapeCommandParameter shapeActionsParameters)
    {
        GraphicalObjectBase graphicalObject;
        if (shapeActionsParameters.CurrentShape == null)
        {
            // With no current shape, the first selected child shape of ChildParentMap stands for
            // the selection. Its domain type picks the branch below.
            var selectedParentShape = shapeActionsParameters.ChildParentMap.First();
            graphicalObject = selectedParentShape.Key.ParentGraphicalItem;
        }
        else
        {
            graphicalObject = shapeActionsParameters.CurrentShape.ParentGraphicalItem;
        }

        var domainObject = ((IGraphicalDomainObject)graphicalObject).GetAssociatedDomainObject();
        switch (domainObject)
        {
            case EmitterFixtureAssignment emitterFixtureAssignment:
                // The master device is read before the delete, while the assignment still links to
                // its controller, so the device's connections can be redrawn after the delete.
                DomainDeviceBase domainDeviceFA = emitterFixtureAssignment.ControllerDevice?.CommunicationsMasterDevice;

                emitterFixtureAssignment.BelridorParent.Delete();
                if (domainDeviceFA != null)
                {
                    FloorPlanRenderer.Instance.CreateAllConnections(domainDeviceFA.DefaultAssignedGraphicalObject);
                }

                break;
            case SwitchLegFixtureAssignment switchLegFixtureAssignment:
                DomainDeviceBase domainDeviceSLFA = switchLegFixtureAssignment.ControllerDevice?.CommunicationsMasterDevice;

                // 1. If it is the only shape in fixture assignment - Delete the domain object
                // 2. If it has more shapes associated, delete the shape
                if (switchLegFixtureAssignment.GetGraphicalObjectsOfParent().Count() == shapeActionsParameters.ChildParentMap.Count())
                {
                    switchLegFixtureAssignment.BelridorParent.Delete();
                }
                else
                {
                    foreach (var v in shapeActionsParameters.ChildParentMap.Keys)
                    {
                        var graphicalFixtureAssignment = (GraphicalFixtureAssignment)v.ParentGraphicalItem;
                        var fAssignment = graphicalFixtureAssignment.AssociatedDomainObject;
                        // A fixture assignment drawn by a single shape is deleted outright, and
                        // its switch leg's default assignment data is refreshed. Otherwise only
                        // the shape's fixture is removed from the shared assignment.
                        if (fAssignment.AssignedGraphicalObjectReadOnlyCollection.Count == 1)
                        {
                            fAssignment.Delete();

                            //Update the source controller ports data further, if single graphical object is present for the fixture assignment object.
                            ((SwitchLeg)switchLegFixtureAssignment.BelridorParent).UpdateDefaultFixtureAssignmentData();
                        }
                        else
                        {
                            graphicalFixtureAssignment.DeleteFixtureFromFixtureAssignment();
                        }
                    }
                }

                if (domainDeviceSLFA != null)
                {
                    FloorPlanRenderer.Instance.CreateAllConnections(domainDeviceSLFA.DefaultAssignedGraphicalObject);
                }

                break;

            case SwitchLegGroup switchLegGroup:
                // Both LINQ queries are enumerated here, before the deletion runs, and the results
                // are used for the redraw below.
                var zonableControllers = switchLegGroup.GetAssociatedSwitchLegs().Where(swl => swl.ZonableControllerAssignedTo != null).Select(swl => swl.ZonableControllerAssignedTo).ToList();
                IEnumerable<DomainDeviceBase> dependentDomainDevices = zonableControllers?.Select(zonableController => ((DomainDeviceBase)zonableController.BelridorParent).CommunicationsMasterDevice).ToList();

                // When every associated group shape is selected, all associated groups are deleted
                // together. Otherwise only this group and its switch legs go.
                if (((GraphicalSwitchLegGroup)graphicalObject).GetAssociatedGraphicalSwitchLegGroups().Count() == shapeActionsParameters.ChildParentMap.Count())
                {
                    switchLegGroup.DeleteSwitchLegGroupAndAllAssociatedSwitchLegGroups();
                }
                else
                {
                    switchLegGroup.DeleteSwitchLegGroupAndAssociatedSwitchLegs();
                }

                if (dependentDomainDevices != null)
                {
                    dependentDomainDevices.ForEach(d => FloorPlanRenderer.Instance.CreateAllConnections(d.DefaultAssignedGraphicalObject));
                }

                break;

            case SmartLamp smartLamp:
                // Smart lamps are removed through the graphical object; no connections are redrawn
                // for them.
                CommonActionHandler.DeleteGraphicalObject(graphicalObject);
                break;
        }

        // Clears the append source, so later OnAdded and OnMerge calls no longer take the deleted
        // shape as their template or merge source.
        Singleton<SameCircuitLoadsStampingHandler>.Instance.FixtureShapeToAppend = null;
    }

    /// <summary>
    /// Method for error display
    /// </summary>
    /// <param name="shapeOnWhichToShow">shape</param>
    /// <param name="drawingCanvas">drawingCanvas</param>
    /// <param name="errorMessage">errorMessage</param>
    private static void ShowErrorMessage(IDrawableShape shapeOnWhichToShow, DrawingCanvas drawingCanvas, string errorMessage)
    {
        var rectData = shapeOnWhichToShow.GetBounds();
        var point = new Point(0, 0);
        // In test mode no translation to the main window is done, and the popup point stays at (0,
        // 0).
        if (!UtilityFunctions.IsInTestMode)
        {
            point = ((DrawingCanvas)drawingCanvas).TranslatePoint(new Point(rectData.Left, rectData.Bottom), Application.Current.MainWindow);
        }

        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(CommonWpfControls.ErrorMessagePopupView), errorMessage, point);
    }

    /// <summary>
    /// Circuit re-ordering
    /// </summary>
    /// <param name="shapeUpdateActionCommandParameter">shapeUpdateActionCommandParameter</param>
    private static void HandleCircuitReorder(ShapeUpdateActionCommandParameter shapeUpdateActionCommandParameter)
    {
        dynamic dynamicResult = shapeUpdateActionCommandParameter.CommandData;

        // A null ShapesOrderMap makes the `is` test fail, so nothing is reordered.
        if (dynamicResult is not null && ((Dictionary<GraphicalFixtureAssignment, ushort>)dynamicResult.ShapesOrderMap) is Dictionary<GraphicalFixtureAssignment, ushort> shapesDataMap)
        {
            if (shapesDataMap != null && shapesDataMap.Any())
            {
                // The switch leg is taken from the first key only. Every shape in the map is
                // handed to that switch leg's UpdateCircuitOrder.
                SwitchLeg switchLeg = ((FixtureAssignment)shapesDataMap.Keys.First().AssociatedDomainObject).BelridorParent as SwitchLeg;
                if (switchLeg != null)
                {
                    try
                    {
                        switchLeg.UpdateCircuitOrder(shapesDataMap);
                        CommonActionHandler.ValidateGraphicalData(switchLeg.GraphicalData, false, shapesDataMap.Keys.First());
                    }
                    catch (Infrastructure.BusinessRuleFramework.PreValidationException preValidationException)
                    {
                        // Unlike a failed move, a failed reorder only shows the dialog; no shape
                        // is undone here.
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(preValidationException.Message);
                    }
                }
            }
        }
    }
}
