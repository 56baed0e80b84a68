/*
 * Moves domain objects into this area and updates the project state that depends on where they
 * live. MoveChildInternal is the entry point: it switches on the child's object type, adds the
 * child to the matching child collection, pulls along associated devices, zones, enclosures or
 * doors, rebuilds floor-plan shapes unless retainShape is set, and updates per-sheet counts using
 * the sheet read before and after the add. Other helpers collect this area's graphical objects and
 * find those that must be deleted from a sheet. The remaining methods connect each sensor to
 * compatible load controllers, report whether the area holds content, and send square-footage
 * changes to the runtime server.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// Area domain object
/// </summary>
public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>, IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>, IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>, IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner, IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>, IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>, IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, ISpaceType, IObjectActivationState, ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable, IInstanceDataProvider<AreaInstanceData>
{
    /// <summary>
    /// Add new shade group internal.
    /// </summary>
    /// <param name="shadeType"><see cref="ShadeType"/></param>
    /// <param name="fabric"><see cref="FabricType"/></param>
    /// <param name="name">shade group name</param>
    /// <param name="shadeGroupNumber">shade group number which needs to be assigned after add new shade group on logistics type.</param>
    /// <returns>Added ShadeGroup object.</returns>
    internal ShadeGroup AddNewShadeGroupInternal(ShadeType shadeType, FabricType fabric, string name, uint? shadeGroupNumber)
    {
        // A supplied number goes to the AddNew overload that takes it; with null, the overload
        // without a number is used.
        return shadeGroupNumber.HasValue ? this.ChildShadeGroups.AddNew(shadeType, fabric, name, shadeGroupNumber.Value) : this.ChildShadeGroups.AddNew(shadeType, fabric, name);
    }

    /// <summary>
    /// Add new shade group internal.
    /// </summary>
    /// <param name="shadeType"><see cref="ShadeType"/></param>
    /// <param name="fabric"><see cref="FabricType"/></param>
    /// <param name="index">index of shadeGroup</param>
    /// <param name="shadeGroupNumber">shade group number to assign, if any</param>
    /// <returns>Added ShadeGroup object.</returns>
    internal ShadeGroup AddNewShadeGroupInternal(ShadeType shadeType, FabricType fabric, int index, uint? shadeGroupNumber)
    {
        // Same choice as the name-based overload, but the group is inserted at the given index
        // with InsertNew instead of being appended.
        return shadeGroupNumber.HasValue ? this.ChildShadeGroups.InsertNew(shadeType, fabric, index, shadeGroupNumber.Value) : this.ChildShadeGroups.InsertNew(shadeType, fabric, index);
    }
    /// <summary>
    /// Inserts at the given index with an explicit name, choosing the overload that takes a number
    /// only when shadeGroupNumber has a value.
    /// </summary>
    internal ShadeGroup AddNewShadeGroupInternal(ShadeType shadeType, FabricType fabric, int index, string name, uint? shadeGroupNumber)
    {
        return shadeGroupNumber.HasValue ? this.ChildShadeGroups.InsertNew(shadeType, fabric, index, name, shadeGroupNumber.Value) : this.ChildShadeGroups.InsertNew(shadeType, fabric, index, name);
    }

    /// <summary>
    /// Update graphical object
    /// </summary>
    internal override void UpdateGraphicalObject()
    {
        // For an area, updating the graphical object means removing its complete graphical
        // objects; nothing is redrawn here.
        this.DeleteCompleteGraphicalObjects();
    }

    /// <summary>
    /// This function will set null to AssignedObject property to delete GraphicalObject and associated DomainObjects with non child GraphicalObject.
    /// </summary>
    private void DeleteNonChildGraphicalObjectsWithAssociatedDomainObjects()
    {
        // The sequence is copied to a list first so the loop works on a fixed snapshot, even if
        // deleting a shape changes the sheet's collections or the lazy query behind them.
        foreach (GraphicalDomainObjectBase item in this.GetNonChildGraphicalObjects().ToList())
        {
            // An earlier deletion in this loop may already have removed an item through its
            // associated domain object, so deleted items are skipped.
            if (!item.IsDeleted)
            {
                item.DeleteGraphicalObjectAndAssociatedDomainObject();
            }
        }
    }

    /// <summary>
    /// Getting all the Non-Child Graphical objects, those who should be deleted from the LoadingSheet 
    /// </summary>
    /// <returns></returns>
    internal IEnumerable<GraphicalDomainObjectBase> GetNonChildGraphicalObjects()
    {
        // A non-sheet area returns this empty list, so callers always get a sequence, never null.
        IEnumerable<GraphicalDomainObjectBase> unusedGraphicalObjects = new List<GraphicalDomainObjectBase>();
        if (this.IsSheet())
        {
            GraphicalSheet sheet = (GraphicalSheet)this.DefaultAssignedGraphicalObject;
            // For every area shape on this sheet whose area belongs to a different parent floor,
            // this collects that area's graphics that lie wholly on this sheet. The query is
            // deferred and runs only when the caller enumerates it.
            unusedGraphicalObjects = sheet.ObservableGraphicalObjects.Where(GDO => GDO.GraphicalItemType == GraphicalItemType.Area && !ReferenceEquals(((GraphicalArea)GDO).AssociatedDomainObject.DefaultParentFloor, sheet)).Select(GDO => ((GraphicalArea)GDO).AssociatedDomainObject).SelectMany(area => area.GetAllGraphicalObjectOnSheet(sheet));
        }

        return unusedGraphicalObjects;
    }

    /// <summary>
    /// This function will return all the graphical object which are associated with domain objects
    /// owned by current area and only child graphical object of sheet.
    /// Corner case is in VPE there is It is possible that a container owned by the current area contains another container owned by another area.
    /// Container are strange in general to the new framework.
    /// </summary>
    /// <returns>IEnumerable<GraphicalDomainObjectBase></returns>
    private IEnumerable<GraphicalDomainObjectBase> GetAllGraphicalObjectOnSheet(GraphicalSheet sheet)
    {
        List<GraphicalDomainObjectBase> areaAssociatedUsedGraphicalObject = new List<GraphicalDomainObjectBase>();
        // Graphics are grouped by their domain object, so a fixture with several shapes is judged
        // once as a whole.
        foreach (var areaAssociatedGDOGroup in this.GetAllGraphicalObjectsInArea().OfType<IGraphicalDomainObject>().GroupBy(gdo => gdo.GetAssociatedDomainObject()))
        {
            // A domain object counts only if every one of its assigned shapes has this sheet as
            // parent. Example: a fixture with one shape here and one on another sheet is left out
            // completely.
            if (areaAssociatedGDOGroup.Key.AssignedGraphicalObjectReadOnlyCollection.All(graphicalObject => graphicalObject.BelridorParent.Equals(sheet)))
            {
                areaAssociatedUsedGraphicalObject.AddRange(areaAssociatedGDOGroup.OfType<GraphicalDomainObjectBase>());
            }
        }

        return areaAssociatedUsedGraphicalObject;
    }

    /// <summary>
    /// Function to get the all the graphical objects
    /// </summary>
    /// <returns>IEnumerable<GraphicalDomainObjectBase></returns>
    public IEnumerable<GraphicalDomainObjectBase> GetAllGraphicalObjectsInArea()
    {
        // Gathers the shapes of switch legs, switch leg groups, smart lamps, control stations,
        // enclosures and sensors. Other child kinds, such as shade groups or child areas, are not
        // included.
        List<GraphicalDomainObjectBase> areaAssociatedUsedGraphicalObject = new List<GraphicalDomainObjectBase>();

        // get all SL related GDOs
        areaAssociatedUsedGraphicalObject.AddRange(ObservableSwitchLegs.SelectMany(swl => swl.GetAssignedGraphicalObjects()));

        // get all SLG related GDOs
        areaAssociatedUsedGraphicalObject.AddRange(ObservableSwitchLegGroups.Select(switchLegGroup => switchLegGroup.GetAssignedGraphicalObject()));

        // get all Smart Lamp related GDO
        areaAssociatedUsedGraphicalObject.AddRange(ObservableSmartLamps.Select(sl => sl.DefaultAssignedGraphicalObject));

        // get all CS related GDOs
        areaAssociatedUsedGraphicalObject.AddRange(ObservableControlStations.Select(controlStation => controlStation.DefaultAssignedGraphicalObject));

        // get all enclosure related GDOs
        areaAssociatedUsedGraphicalObject.AddRange(ObservableEnclosures.Select(enclosure => enclosure.DefaultAssignedGraphicalObject));

        // get all sensor related GDOs
        areaAssociatedUsedGraphicalObject.AddRange(ObservableSensors.Select(sensor => sensor.DefaultAssignedGraphicalObject));

        // Distinct removes a shape that more than one source returned, and the filter drops null
        // entries from objects that have no assigned shape.
        return areaAssociatedUsedGraphicalObject.Distinct().Where(GDO => GDO != null);
    }

    /// <summary>
    /// After area swap, create device to device connections for relevant sensors and device pairs in the area.
    /// </summary>
    public void CreateDeviceToDeviceConnections()
    {
        // Each sensor is matched against the area's devices by kind. The first branch that fits
        // wins, so a sensor that is both a daylight sensor and an occupancy or vacancy sensor is
        // only linked to dimming load controllers.
        foreach (Sensor sensor in GetAllSensors())
        {
            IEnumerable<DomainDeviceBase> validConnectionTypeDevices = null;
            // Daylight sensors and Picos with raise/lower link only to dimming load controllers.
            if (sensor.IsDaylightSensor || sensor.ModelInfo.IsPicoWithRaiseLower())
            {
                validConnectionTypeDevices = GetAllDevices().Where(targetDevice => targetDevice.ModelInfo.IsDimmingLoadController());
            }
            else if (sensor.IsOccVacSensor)
            {
                // Occupancy or vacancy sensors link to any load controller.
                validConnectionTypeDevices = GetAllDevices().Where(targetDevice => targetDevice.ModelInfo.IsLoadController());
            }
            else if (sensor.ModelInfo.Is2ButtonPico())
            {
                // Two-button Picos link only to switched load controllers.
                validConnectionTypeDevices = GetAllDevices().Where(targetDevice => targetDevice.ModelInfo.IsSwitchedLoadController());
            }
            else if (sensor.ModelInfo.Is4ButtonPico)
            {
                // Four-button Picos link to lighting load controllers.
                validConnectionTypeDevices = GetAllDevices().Where(targetDevice => targetDevice.ModelInfo.IsLightingLoadController());
            }

            // A sensor that fits none of the kinds above leaves this null and gets no connections.
            if (validConnectionTypeDevices != null)
            {
                // The device query is deferred, so GetAllDevices is run again for each sensor.
                // Every matching device is connected, so 2 sensors and 3 matching devices give 6
                // Connect calls.
                foreach (var targetDevice in validConnectionTypeDevices)
                {
                    IConnectable sourceConnectable = sensor;
                    // Target devices that do not implement IConnectionOwner give null here and are
                    // skipped without error.
                    IConnectionOwner connectionOwner = targetDevice as IConnectionOwner;

                    if (sourceConnectable != null && connectionOwner != null)
                    {
                        // The sensor is the source and the device is the connection owner; the
                        // first and fourth arguments are passed as null and the last flag as true.
                        Singleton<Belridor.Gulliver.DomainObjects.FloorPlan.ConnectionStrategyUtility>.Instance.Connect(null, connectionOwner, sourceConnectable, null, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Check if the area is non-empty or not
    /// </summary>
    /// <returns>true if non-empty else false</returns>
    public bool IsNonEmptyArea()
    {
        // Short-circuits on the first collection that has an item. Smart lamps, emitters, doors
        // and child areas are not checked here, so an area holding only those returns false unless
        // IsAssignedOnPrimeLink is set.
        return this.ObservableSwitchLegs.Any()
            || this.ObservableSwitchLegGroups.Any()
            || this.ObservableControlStations.Any()
            || this.ObservableEnclosures.Any()
            || this.ObservableSensors.Any()
            || this.ObservableShadeGroups.Any()
            || this.ObservablePresets.Any()
            || this.ObservableSequences.Any()
            || this.IsAssignedOnPrimeLink;
    }

    /// <summary>
    /// Updates appropriate monitor in runtime server.
    /// </summary>
    internal override void UpdateRuntimeTwin(string propertyName)
    {
        // Only the square-feet property has its own monitor; every other property goes to the base
        // update.
        if (propertyName == SquareFeetDataBasePropertyName)
        {
            // The monitor key combines this area's Id and object type with the square-feet monitor
            // command cast to ushort and the area monitor provider.
            var monitorIdentifier = new LeafMonitorIdentifier(this.Id, this.ObjectType, (ushort)RuntimePropertyNumberEnum.SquareFeet, true, PropertyValueProviderType.Database);
            // The command carries the current SquareFeet value, so the runtime twin receives the
            // value at the time of the call.
            var command = new DeviceCommandBase(DeviceCommandType.SetRuntimeProperty, monitorIdentifier, SquareFeet);
            // The command is executed right away through the runtime server proxy, with the
            // default value as the second argument.
            Belridor.Gulliver.RuntimeServerProxy.RuntimeServerProxy.GetInstance(MonitorClient.GetInstance).GetDeviceCommandServer().Execute(command, default);
        }
        else
        {
            base.UpdateRuntimeTwin(propertyName);
        }
    }

    internal override void MoveChildInternal(DomainObjectBase child)
    {
        // Delegates with retainShape false, so moved objects get their floor-plan shapes updated.
        this.MoveChildInternal(child, false);
    }

    /// <summary>
    /// Each case reads the child's old sheet or parent before adding it, because the add moves the
    /// child here and later steps compare old and new state. Unlisted object types end in
    /// NotSupportedException.
    /// </summary>
    internal override void MoveChildInternal(DomainObjectBase child, bool retainShape)
    {
        switch (child.ObjectType)
        {
            case ObjectType.Area:
                // An index of -1 makes MoveAreaInternal append the area; the returned source area
                // is not used.
                this.MoveAreaInternal(child, -1);
                break;

            case ObjectType.Zone:
            case ObjectType.NonPendantController:
            case ObjectType.PendantController:
            case ObjectType.OptionsStation:
            case ObjectType.NonPendantSunnata:
            case ObjectType.SunnataOptionsStation:
            case ObjectType.CCOController:
                // Zones and every controller or options-station type share the zone move path,
                // which gets retainShape and the flag true.
                MoveZoneInternal(child, retainShape, true);
                break;

            case ObjectType.Door:
                // Doors only join the collection; they get no shape update and no sheet count
                // change.
                this.ChildDoors.Add((Door)child);
                break;

            case ObjectType.ControlStation:
                {
                    ControlStation controlStationToAdd = child as ControlStation;
                    GraphicalSheet oldSheetOfControlStation = controlStationToAdd.DefaultParentFloor;
                    // The source area must be read before the add, since afterwards the station's
                    // parent is this area; it is used to refresh remote devices at the end.
                    var sourceAreaOfControlStation = controlStationToAdd.BelridorParent as Area;

                    ChildControlStations.Add(controlStationToAdd);

                    // Only the first device decides the stairwell case; the count check avoids
                    // indexing into an empty device list.
                    if (controlStationToAdd.GetControlStationDevices().Count > 0 && controlStationToAdd.GetControlStationDevices()[0].IsStairwellFixtureDevice)
                    {
                        this.MoveAssociatedDeviceAndZone(controlStationToAdd, retainShape);
                    }

                    this.MoveAssociatedHVACZoneAndDevices(controlStationToAdd);
                    // Receptacle devices on the station bring their associated receptacle loads
                    // along.
                    this.MoveAssociatedReceptacleLoad(controlStationToAdd.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>());

                    // With retainShape set, the station keeps its existing shape unchanged.
                    if (!retainShape)
                    {
                        this.UpdateGraphicalObject(controlStationToAdd, controlStationToAdd.DefaultAssignedGraphicalObject);
                    }

                    // The sheet read before the add is compared with the one read now, so
                    // per-sheet counts move from the old sheet to the new one.
                    this.UpdateControlStationCountForSheet(controlStationToAdd, oldSheetOfControlStation, controlStationToAdd.DefaultParentFloor);

                    // Update graphical data for the control stations when height of sheet or CS has changed
                    if (controlStationToAdd.GetControlStationDevices().Any(csd => csd.ModelInfo.HasCoverageInfoAndDependentOnHeight))
                    {
                        // Coverage shapes of devices that depend on height are redrawn, because
                        // the new sheet's height can differ.
                        UpdateGraphicalData(controlStationToAdd.GetAssignedGraphicalObject());
                    }

                    UpdateAssignedLinks(controlStationToAdd);
                    // The area the station left refreshes its remote devices after the station is
                    // gone.
                    RefreshRemoteDevices(sourceAreaOfControlStation);
                }

                break;

            case ObjectType.Sensor:
            case ObjectType.BaseballSensorDevice:
            case ObjectType.NonPendant_Sensor_SU:
                {
                    SensorBase sensorToAdd = child as SensorBase;
                    GraphicalSheet oldSheetOfSensor = sensorToAdd.DefaultParentFloor;
                    // Only a Sensor has an associated door; other sensor kinds give null. It is
                    // read before the move so the door can follow the sensor.
                    Door associatedDoorOfSensor = (sensorToAdd as Sensor)?.AssociatedDoor;

                    this.ChildSensors.Add((SensorBase)child);

                    if (!retainShape)
                    {
                        this.UpdateGraphicalObject(sensorToAdd, sensorToAdd.DefaultAssignedGraphicalObject);
                    }

                    // Per-sheet device counts are updated from the sheet read before the add and
                    // the sheet read after it.
                    this.UpdateMovingDeviceCountForSheet(sensorToAdd, oldSheetOfSensor, sensorToAdd.DefaultParentFloor);

                    // Update graphical data for the sensors when height of sheet or sensor link when height is changed
                    if (sensorToAdd?.ModelInfo != null && sensorToAdd.ModelInfo.HasCoverageInfoAndDependentOnHeight)
                    {
                        UpdateGraphicalData(sensorToAdd.GetAssignedGraphicalObject());
                    }

                    // Baseball sensor devices are excluded, so only the other two sensor types
                    // bring associated devices and the door along.
                    if (child.ObjectType == ObjectType.Sensor || child.ObjectType == ObjectType.NonPendant_Sensor_SU)
                    {
                        this.MoveAssociatedDeviceWithSensor(sensorToAdd as Sensor, associatedDoorOfSensor);
                    }
                }

                break;

            case ObjectType.Enclosure:
                {
                    Enclosure enclosure = child as Enclosure;
                    var sheetOfEnclosure = enclosure.DefaultParentFloor;
                    // The source area is captured before the add so it can refresh its remote
                    // devices after the enclosure leaves.
                    var sourceAreaOfEnclosure = child.BelridorParent as Area;

                    this.ChildEnclosures.Add(enclosure);

                    // The enclosure is added first, and then dependent items follow it here: the
                    // phantom HVAC zone, device-specific power supplies, network-interface
                    // enclosures, doors tied to Ethernet devices and DMX input devices.
                    this.MoveAssociatedPhantomHVACZone(enclosure);
                    this.MoveDeviceSpecificPowerSupplies(enclosure.ObservableEnclosureDevices.Cast<DomainDeviceBase>());
                    this.MoveAssociatedEnclosureAlongWithNetworkInterface(enclosure);
                    this.MoveAssociatedDoorWithEthernetDevice(enclosure);
                    this.HandleDMXInputDevices(enclosure);

                    if (!retainShape)
                    {
                        this.UpdateGraphicalObject(enclosure, enclosure.DefaultAssignedGraphicalObject);
                    }

                    // Update graphical data for the enclosures when height of sheet or device link when height is changed
                    if (enclosure.ObservableEnclosureDevices.Any(device => device.ModelInfo.HasCoverageInfoAndDependentOnHeight))
                    {
                        UpdateGraphicalData(enclosure.GetAssignedGraphicalObject());
                    }

                    // The sheet read before the add is compared with the enclosure's current
                    // parent floor to move the device count.
                    this.UpdateMovingDeviceCountForSheet(enclosure, sheetOfEnclosure, enclosure.DefaultParentFloor);

                    UpdateAssignedLinks(enclosure);
                    RefreshRemoteDevices(sourceAreaOfEnclosure);
                }

                break;

            case ObjectType.SwitchLeg:
            case ObjectType.ShadeSwitchLeg:
            case ObjectType.BallastSwitchLeg:
                {
                    // The parent is read before the add; comparing it with this area later tells
                    // whether the leg came from another area.
                    var parentAreaOfSwitchLeg = child.BelridorParent as Area;
                    SwitchLeg switchLegToAdd = (SwitchLeg)child;
                    // The sheet comes from the first fixture assignment, so this case needs the
                    // switch leg to have at least one assignment.
                    GraphicalSheet sheetOfSwitchLeg = switchLegToAdd.ObservableFixtureAssignments[ProjectDomainObjectConstants.FirstItemIndex].DefaultParentFloor;

                    this.ChildSwitchLegs.Add(switchLegToAdd);

                    // When every fixture has an integrated controller, the controlling device and
                    // its zone are moved along with the leg.
                    if (switchLegToAdd.GetFixtureAssignments().All(fa => fa.AssignedFixture.HasIntegratedController))
                    {
                        this.MoveAssociatedDeviceAndZone(child);
                    }

                    this.MoveAssociatedEnclosureAlongWithSwitchLeg(switchLegToAdd);

                    // Fixture shapes are redrawn only for a plain SwitchLeg, not a shade or
                    // ballast leg, that comes from another area, is not being kept in shape, and
                    // has at least one non-HVAC fixture.
                    if (!switchLegToAdd.GetFixtureAssignments().All(fa => fa.AssignedFixture.LoadType.IsHvac()) &&
                        !retainShape && !parentAreaOfSwitchLeg.Equals(this) && child.ObjectType == ObjectType.SwitchLeg)
                    {
                        // This function is to update graphical object of switch leg irrespective of the association
                        foreach (FixtureAssignment fixtureAssignment in switchLegToAdd.ObservableFixtureAssignments)
                        {
                            var graphicalObjects = fixtureAssignment.GetAssignedGraphicalObjects();
                            if (graphicalObjects.Any())
                            {
                                // Each existing shape of the assignment is updated; the list copy
                                // protects the loop if updating changes the assignment's shapes.
                                foreach (var graphicalObject in graphicalObjects.ToList())
                                {
                                    UpdateGraphicalObject(fixtureAssignment, graphicalObject);
                                }
                            }
                            else
                            {
                                // An assignment with no shape is still passed on, with null as the
                                // shape.
                                UpdateGraphicalObject(fixtureAssignment, null);
                            }
                        }
                    }

                    // Shade switch legs update their own default shape and the shade-leg count.
                    // Other legs update only the generic switch-leg count, both using the first
                    // assignment's sheet before and after.
                    if (switchLegToAdd is ShadeSwitchLeg shadeSwitchLeg)
                    {
                        if (!retainShape)
                        {
                            this.UpdateGraphicalObject(switchLegToAdd, switchLegToAdd.DefaultAssignedGraphicalObject);
                        }

                        this.UpdateShadeSwitchLegCountOnSheet(shadeSwitchLeg, sheetOfSwitchLeg, switchLegToAdd.ObservableFixtureAssignments[ProjectDomainObjectConstants.FirstItemIndex].DefaultParentFloor);
                    }
                    else
                    {
                        UpdateSwitchLegCountForSheet(switchLegToAdd, sheetOfSwitchLeg, switchLegToAdd.ObservableFixtureAssignments[ProjectDomainObjectConstants.FirstItemIndex].DefaultParentFloor);
                    }
                }

                break;

            case ObjectType.DaylightingRegion:
                {
                    this.ChildDaylightingRegions.Add((DaylightingRegion)child);
                    break;
                }

            case ObjectType.PartitionWall:
                {
                    this.childPartitionWalls.Add((PartitionWall)child);
                    break;
                }

            case ObjectType.ShadeGroup:
                {
                    // Shade groups get their number and carry their zones along inside
                    // MoveShadeGroupInternal.
                    this.MoveShadeGroupInternal((ShadeGroup)child, retainShape);
                    break;
                }

            case ObjectType.LineItem:
                {
                    this.ChildLineItems.Add((LineItem)child);
                    break;
                }

            case ObjectType.ProcessorSystem:
                {
                    this.ChildProcessorSystems.Add((ProcessorSystem)child);
                    break;
                }

            case ObjectType.ControlStationDevice:
            case ObjectType.ControlStationSunnataMask:
            case ObjectType.CustomNonPendantSwitchButton:
            case ObjectType.CustomPendantSwitchButton:
                {
                    ControlStationDevice switchToAdd = (ControlStationDevice)child;
                    // A single button or mask is not moved alone: a new control station is created
                    // in this area to hold it, and the source station is kept as
                    // lastChildControlStation.
                    ControlStation lastChildControlStation = (ControlStation)switchToAdd.BelridorParent;
                    GraphicalSheet controlStationSheetBeforeChange = lastChildControlStation.DefaultParentFloor;
                    // The name is worked out from the source station and this area's existing
                    // stations before the new station is added.
                    string controlStationName = this.GetNextAvailableNameOnMovingControlStationDevice(lastChildControlStation, this.ObservableControlStations);
                    ControlStation addedControlStation = this.AddNewControlStation(lastChildControlStation);
                    addedControlStation.Name = controlStationName;
                    // The device is moved into the new station only after the station exists and
                    // has its name.
                    addedControlStation.MoveControlStationDevice(switchToAdd);

                    if (switchToAdd.IsStairwellFixtureDevice)
                    {
                        this.MoveAssociatedDeviceAndZone(addedControlStation);
                    }

                    this.MoveAssociatedHVACZoneAndDevices(addedControlStation);
                    this.MoveAssociatedReceptacleLoad(addedControlStation.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>());

                    if (!retainShape)
                    {
                        this.UpdateGraphicalObject(addedControlStation, addedControlStation.DefaultAssignedGraphicalObject);
                    }

                    // Counts are updated for the source station, whose sheet is compared before
                    // and after losing the device.
                    this.UpdateControlStationCountForSheet(lastChildControlStation, controlStationSheetBeforeChange, lastChildControlStation.DefaultParentFloor);
                    // Links are updated for the moved device, not for the new station.
                    UpdateAssignedLinks(switchToAdd);
                }

                break;

            case ObjectType.SwitchLegGroup:
                {
                    var parentAreaOfSwitchLegGroup = child.BelridorParent as Area;
                    var sheetToAdd = ((SwitchLegGroup)child).DefaultParentFloor;
                    this.ChildSwitchLegGroups.Add((SwitchLegGroup)child);

                    this.MoveAssociatedSwitchLegs((SwitchLegGroup)child);

                    // The group's shape is redrawn only when it comes from another area and
                    // retainShape is false.
                    if (!retainShape && !parentAreaOfSwitchLegGroup.Equals(this))
                    {
                        this.UpdateGraphicalObject((SwitchLegGroup)child, ((SwitchLegGroup)child).GetAssignedGraphicalObject());
                    }

                    // Moves the group's count from the sheet read before the add to its current
                    // parent floor.
                    UpdateSwitchLegGroupCountForSheet((SwitchLegGroup)child, sheetToAdd, ((SwitchLegGroup)child).DefaultParentFloor);
                }

                break;

            case ObjectType.Preset:
                {
                    this.ChildPresets.Add((Preset)child);
                    break;
                }

            case ObjectType.Sequence:
                {
                    this.ChildSequences.Add((Sequence)child);
                    break;
                }

            case ObjectType.Table_SmartLamp_AK:
            case ObjectType.Vase_SmartLamp_SE:
                {
                    SmartLampBase smartLampToAdd = (SmartLampBase)child;
                    GraphicalSheet oldSheetOfSmartLamp = smartLampToAdd.DefaultParentFloor;

                    // A smart lamp joins the collection, has its shape redrawn unless retainShape
                    // is set, and moves its count between sheets.
                    this.ChildSmartLamps.Add(smartLampToAdd);

                    if (!retainShape)
                    {
                        this.UpdateGraphicalObject(smartLampToAdd, smartLampToAdd.DefaultAssignedGraphicalObject);
                    }

                    this.UpdateSmartLampBaseCountForSheet(smartLampToAdd, oldSheetOfSmartLamp, smartLampToAdd.DefaultParentFloor);
                    break;
                }

            case ObjectType.Emitter:
            {
                Emitter emitter = (Emitter)child;

                // if emitter has smart lamp as parent then call MoveChildInternal function with parent smart lamp
                SmartLampBase parentSmartLamp = emitter.BelridorParent as SmartLampBase;
                // An emitter inside a smart lamp is never moved alone; the whole lamp is moved.
                // The lamp case does not recurse further, so this recursion is one level deep.
                if (parentSmartLamp != null)
                {
                    this.MoveChildInternal(parentSmartLamp, retainShape);
                }
                else
                {
                    // A null index makes the emitter be appended to the collection.
                    this.MoveEmitterPrivate(emitter, retainShape, null);
                }
            }

            break;

            default:
                // Any type not listed above fails, and the message names both the child's type and
                // this area's type.
                throw new NotSupportedException(stringManager.GetExceptionString(StringKeys.ExceptionStringMessage, child.ObjectType.ToString(), this.ObjectType.ToString()));
        }
    }

    /// <summary>
    /// MoveEmitterPrivate function which handles emitter move functionality at fixture level.
    /// </summary>
    /// <param name="emitter">The child emitter</param>
    /// <param name="retainShape">parameter to determine whether to update graphical objects or not.</param>
    /// <param name="index">position at which the emitter is inserted; appended when null.</param>
    private void MoveEmitterPrivate(Emitter emitter, bool retainShape, int? index = null)
    {
        // The source area is read before the emitter is added, so it can be compared with this
        // area below.
        var parentAreaOfEmitter = emitter.BelridorParent as Area;
        // Needs at least one fixture assignment; its sheet before the move is used for the count
        // update.
        GraphicalSheet sheetOfEmitter = emitter.ObservableFixtureAssignments[0].DefaultParentFloor;

        if (index.HasValue)
        {
            // With an index the emitter is inserted at that position; otherwise it is appended.
            this.ChildEmitters.Insert(index.Value, emitter);
        }
        else
        {
            this.ChildEmitters.Add(emitter);
        }

        // The controlling device and its zone follow only when the emitter has an integrated
        // controller.
        if (emitter.HasIntegratedController)
        {
            this.MoveAssociatedDeviceAndZone(emitter);
        }

        this.MoveAssociatedBallastEnclosure(emitter);

        // Fixture shapes are redrawn only on a move from another area and only when retainShape is
        // false.
        if (!retainShape && !parentAreaOfEmitter.Equals(this))
        {
            // This function is to update graphical object of switch leg irrespective of the association
            foreach (FixtureAssignment fixtureAssignment in emitter.ObservableFixtureAssignments)
            {
                var graphicalObjects = fixtureAssignment.GetAssignedGraphicalObjects();
                if (graphicalObjects.Any())
                {
                    foreach (var graphicalObject in graphicalObjects.ToList())
                    {
                        UpdateGraphicalObject(fixtureAssignment, graphicalObject);
                    }
                }
                else
                {
                    UpdateGraphicalObject(fixtureAssignment, null);
                }
            }
        }

        // The first assignment's sheet read before the move is compared with its current sheet to
        // move the emitter count.
        this.UpdateEmitterCountForSheet(emitter, sheetOfEmitter, emitter.ObservableFixtureAssignments[0].DefaultParentFloor);
    }

    /// <summary>
    /// Moves all associated enclosures to this area once emitter is moved to this area.
    /// </summary>
    /// <param name="emitter">moved emitter</param>
    private void MoveAssociatedBallastEnclosure(Emitter emitter)
    {
        // Only an emitter assigned to a zonable controller has a ballast enclosure to bring along.
        if (emitter.ZonableControllerAssignedTo != null)
        {
            // Walks up from the assigned controller to its enclosure ancestor and moves that
            // enclosure into this area.
            Enclosure ballastEnclosure = (Enclosure)emitter.ZonableControllerAssignedTo.GetAncestorObject(ObjectType.Enclosure);
            MoveBallastEnclosure(ballastEnclosure);
        }
    }

    /// <summary>
    /// Moves area from current Area to passed Area.
    /// </summary>
    /// <param name="child">child</param>
    /// <param name="index">index</param>
    private Area MoveAreaInternal(DomainObjectBase child, int index)
    {
        Area childAreaToAdd = child as Area;
        Area sourceAreaOfArea = childAreaToAdd.BelridorParent as Area;
        GraphicalSheet oldSheetOfArea = childAreaToAdd.DefaultParentFloor;

        // Only a positive index inserts; 0 and -1 both append. Example: index 3 inserts at
        // position 3, while index 0 adds at the end.
        if (index > 0)
        {
            this.ChildAreas.Insert(index, childAreaToAdd);
        }
        else
        {
            this.ChildAreas.Add(childAreaToAdd);
        }

        // Area-group membership is updated using the source area read before the add.
        this.UpdateAreaGroupAreaAssociationOnChildAreaMove(sourceAreaOfArea, childAreaToAdd);

        // Once this area has child areas it is no longer a leaf, and its integration-port
        // associations are removed.
        if (!this.IsLeaf)
        {
            this.DeleteAllIntegrationPortAreaAssociations();
        }

        UpdateHVACZoneAreaAssociation(childAreaToAdd, sourceAreaOfArea);

        // Partition-wall associations are dropped only when the area changes parent; reordering
        // within the same parent keeps them.
        if (!ReferenceEquals(sourceAreaOfArea, this))
        {
            DeleteAllPartitionWallAssociations(childAreaToAdd);
        }

        // Passes the sheet read before the add and this area's parent floor so sheet-dependent
        // data can be updated.
        this.UpdateAreaOnMove(childAreaToAdd, oldSheetOfArea, this.DefaultParentFloor);
        this.SetTemplatePropertiesOfChildAreaBasedOnParent(childAreaToAdd);
        RaisePropertyChangedForRFIOnAreaPropertyChanged(childAreaToAdd);

        // When the moved area is a sheet, its graphical sheet is told that its parent floor's name
        // changed.
        if (childAreaToAdd.IsSheet())
        {
            ((GraphicalSheet)childAreaToAdd.DefaultAssignedGraphicalObject).OnParentFloorNameChanged();

            // A source area left with no child areas is deleted.
            if (!sourceAreaOfArea.GetAreas().Any())
            {
                sourceAreaOfArea.Delete();
            }
        }

        // Returns the area the child came from; MoveChildInternal ignores this value.
        return sourceAreaOfArea;
    }

    /// <summary>
    /// Moves Shade group to the area.
    /// </summary>
    /// <param name="child">shade group to move.</param>
    private void MoveShadeGroupInternal(ShadeGroup child, bool retainShape)
    {
        // The number is worked out before the group joins this area's collection and is assigned
        // right after the add.
        uint itemIndex = GetShadeGroupNumberToAssign(child);
        var oldAreaOfShadeGroup = child.BelridorParent as Area;

        // HandleNLOOnShadeGroupAreaChange should be called before change in the State and After change in the State and before ShadeGroup and shadesglg relationship, so it will handle both Old and new Areas. 
        Singleton<NaturalLightOptimizerManager>.Instance.HandleNLOOnShadeGroupAreaChange(child, oldAreaOfShadeGroup, this);

        this.ChildShadeGroups.Add(child);
        child.ShadeGroupNumber = itemIndex;

        // move associated zone to this area.
        foreach (Zone zone in child.GetAssignedZones())
        {
            this.MoveChildInternal(zone, retainShape);
        }
    }

    /// <summary>
    /// Move HVAC controller(s) and zone(s) to the area when Palladiom/FC/SinglePoint family thermostat is added to this area.
    /// </summary>
    /// <param name="childControlStationToAdd">Thermostat being added</param>
    private void MoveAssociatedHVACZoneAndDevices(ControlStation childControlStationToAdd)
    {
        // All three conditions must hold: the station has devices, the product type supports
        // automatic HVAC controller assignment, and its first device is a master Palladiom
        // thermostat. The count check comes first so the list is never indexed when empty.
        if (childControlStationToAdd.GetControlStationDevices().Count > 0 && GulliverConfiguration.Instance.ProductType.IsAutoAssignmentOfHVACControllerSupported() && childControlStationToAdd.GetControlStationDevices()[0].IsMasterPalladiomThermostat)
        {
            this.MoveHVACControllerAndHVACZone(childControlStationToAdd);
        }
    }
}
