/*
 * Moves child objects into this area and keeps everything tied to them consistent.
 * MoveChildInternal picks a branch by the child's ObjectType and inserts the child into the
 * matching child list. Most branches then bring along related items (zones, zonables, enclosures,
 * sensors, HVAC equipment, power supplies, doors), refresh floor-plan graphics, adjust per-sheet
 * equipment counts, reassign area-restricted links and refresh remote devices. Before each insert,
 * the code reads the item's previous floor, parent and numbers, because the count and refresh
 * calls need the state before and after the move. UpdateAreaOnMove applies the same sheet-count
 * and graphics logic recursively when a whole area moves between sheets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// The next higher complexity grouping of building and lamping equipment. Used to define
/// the basic space to be designed into the system, usually a room, hallway, or stairwell in
/// a house or office, but may also define a smaller grouping of switching or dimming
/// hardware within a larger space. Provides a parent structure for subordinate sub-area,
/// processors, keypads, Zones, Sequences, Presets, and occupancy/daylight groups.
/// </summary>
public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>,
    IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>,
    IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>,
    IComponent, IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner,
    IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>,
    IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
    IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>,
    IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
    IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>,
    IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
    IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>,
    IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
    IAreaBasedAssignableObject, ISpaceType, IObjectActivationState, ISharedSceneParent,
    IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable,IInstanceDataProvider<AreaInstanceData>
{
    /// <summary>
    /// Moves the third-party device, sensor and HVAC zone associated with the child control station to the area.
    /// </summary>
    /// <param name="childControlStationToAdd">The child control station.</param>
    private void MoveHVACControllerAndHVACZone(ControlStation childControlStationToAdd)
    {
        // Uses only the first control-station device, and takes the HVAC zone from the first
        // zone-control UI of that device; these lists must not be empty.
        var csd = childControlStationToAdd.GetControlStationDevices()[0];
        var hvacZone = csd.ChildZoneControlUIs[0].AssignedZone;
        // Finds the link node this device owns on a SpeedSyncLink, then takes the first
        // ThirdPartyDevice directly assigned to that link (the true argument is passed unchanged
        // to GetDirectAssignedDevices).
        var thirdPartyDevice = csd.ChildLinkNodes.FirstOrDefault(linkNode => linkNode.LinkNodeInfo.IsLinkOwner
                                                                             && linkNode.LinkType == LinkType.SpeedSyncLink).LinkAssignedTo.GetDirectAssignedDevices(true)
                                                                             .OfType<ThirdPartyDevice>().FirstOrDefault();

        // Without a third-party device, only the HVAC zone moves; the enclosure and sensor steps
        // are skipped.
        if (thirdPartyDevice != null)
        {
            // The third-party device's parent, cast to an Enclosure, is moved so the device
            // travels with its housing.
            MoveChildInternal(thirdPartyDevice.BelridorParent as Enclosure);
            // The remote air-temperature sensor moves only when the thermostat includes it; the
            // code takes the first sensor on the device's first sensor connection.
            if (csd.IsAirTemperatureSensorIncludedInPalladiomThermostat)
            {
                MoveChildInternal(thirdPartyDevice.ChildSensorConnections[0].GetAssignedSensors()[0]);
            }
        }

        // The zone is moved first, then every HVAC zone-area association is cleared and one
        // association to this area is created, so the zone ends up linked to exactly this area.
        MoveChildInternal(hvacZone);
        hvacZone.DeleteAllHvacZoneAreaAssociation();
        hvacZone.CreateAreaAssociation(this);

        // In a template area, the thermostat's air-temperature sensor has its integration ID
        // turned off.
        if (IsTemplateArea)
        {
            csd.ObservableSensors.FirstOrDefault(sensor => sensor.SensorTypes.HasFlag(SensorTypes.AIR_TEMPERATURE_SENSOR)).SensorEventHandler.SetIntegrationId(false);
        }
    }

    /// <summary>
    /// For a IsTwoThirtyVoltsThermostat enclosure, moves the PhantomHVACZone fed by its device into
    /// this area and points the zone's area association here.
    /// </summary>
    private void MoveAssociatedPhantomHVACZone(Enclosure childEnclosureToAdd)
    {
        // Only the enclosure's first device is checked; an enclosure with no devices is left as it
        // is.
        var enclosureDevice = childEnclosureToAdd.ObservableEnclosureDevices.FirstOrDefault();
        if (enclosureDevice != null && enclosureDevice.ModelInfo.IsTwoThirtyVoltsThermostat)
        {
            // Assumes the thermostat device has at least one assigned zone and that the first one
            // is a PhantomHVACZone; otherwise First or the cast throws.
            var hvacZone = (PhantomHVACZone)enclosureDevice.GetAssignedZones().First();
            MoveChildInternal(hvacZone);
            // Old associations are removed before the new one is created, so the zone is never
            // associated with two areas.
            hvacZone.DeleteAllHvacZoneAreaAssociation();
            hvacZone.CreateAreaAssociation(this);
        }
    }


    /// <summary>
    /// Gathers the links tied to a child that has just moved in and reassigns to this area each one
    /// that carries area restrictions and does not already belong here.
    /// </summary>
    private void UpdateAssignedLinks(ProjectDomainObjectBase movedInChild)
    {
        var links = new List<Link>();
        // Include all link relationships for scene parents as their parent is the area and not the device which has the relationship with link.  
        if (movedInChild is Enclosure enclosure)
        {
            // Each enclosure device adds its links: a processor adds the links reached through its
            // link nodes, and any other device adds the links it is assigned to.
            foreach (var enclosureDevice in enclosure.ObservableEnclosureDevices)
            {
                if (enclosureDevice.IsProcessor)
                {
                    links.AddRange(enclosureDevice.GetLinkNodes().Select(ln => ln.LinkAssignedTo));
                }
                else
                {
                    links.AddRange(enclosureDevice.GetLinksAssignedTo());
                }
            }
        }
        else if (movedInChild is ControlStation controlStation && controlStation.GetControlStationDevices().Any(csd => csd.IsPalladiomThermostat))
        {
            // Retain the link when it has no area or when its area and this area belong to the same template.
            var assignedLink = controlStation.GetLinksAssignedTo().FirstOrDefault();
            // Only the area of the first link is checked, but every link is added. Example: if the
            // link's area and this area are both template areas with the same templateID, nothing
            // is added. If the link has no area, nothing is added either. In all other cases the
            // station's links are added.
            if (assignedLink?.AssociatedArea is { } linkArea && !(linkArea.IsTemplateArea && IsTemplateArea && linkArea.templateID == templateID))
            {
                links.AddRange(controlStation.GetLinksAssignedTo());
            }
        }
        else
        {
            links.AddRange(movedInChild.GetLinksAssignedTo());
        }

        // Distinct stops a link reached through several devices from being assigned twice. Links
        // with AreaRestrictions of 0, and links already in this area, are left alone.
        foreach (var link in links.Distinct().Where(link => link.LinkInfo.AreaRestrictions > 0 && link.AssociatedArea != this))
        {
            AssignLink(link);
        }
    }

    /// <summary>
    /// Refreshes one graphic with the true flag; a null graphical object is ignored.
    /// </summary>
    private static void UpdateGraphicalData(GraphicalDomainObjectBase graphicalObject)
    {
        graphicalObject?.UpdateGraphicalData(true);
    }

    /// <summary>
    /// Runs only when the sheet really changes and the target is not a sheet itself. A leaf area is
    /// handled directly, and a non-leaf area passes the same sheets on to each child area, so every
    /// leaf below it is handled.
    /// </summary>
    private void UpdateAreaOnMove(Area targetArea, GraphicalSheet oldSheet, GraphicalSheet newSheet)
    {if (oldSheet != newSheet && !targetArea.IsSheet())
    {
        if (targetArea.IsLeaf)
        {
            // If the area has no graphic on the new sheet yet, counts are moved from the old sheet
            // to the new one and the graphic is updated.
            if(!targetArea.AssignedGraphicalObjectReadOnlyCollection.Any(GDO => GDO.DefaultParentFloor == newSheet))
            {
                UpdateCountOnAreaMove(targetArea, oldSheet, newSheet);
                targetArea.UpdateGraphicalObject();
                UpdateFixtureCountForSheet(targetArea, oldSheet, newSheet);
            }
            else
            {
                // If a graphic already exists on the new sheet, counts stay the same: all graphics
                // are marked non-default, iterating a copied list, and then the first graphic on
                // the new sheet becomes the default. Example: an area drawn on sheets A and B,
                // moved from A to B, switches its default to the B graphic.
                foreach(var graphical in new List<GraphicalDomainObjectBase>(targetArea.AssignedGraphicalObjectReadOnlyCollection)){
                    graphical.IsDefaultGraphicalObject = false;
                }
                targetArea.AssignedGraphicalObjectReadOnlyCollection.First(GDO => GDO.DefaultParentFloor == newSheet).IsDefaultGraphicalObject = true;

            }
            // Both branches refresh the daylight connections, then return so that leaf areas never
            // reach the child loop.
            targetArea.UpdateDaylightConnection();
            return;
        }
        foreach (var childArea in targetArea.ChildAreas)
        {
            UpdateAreaOnMove(childArea, oldSheet, newSheet);
        }

    }
}
    /// <summary>
    /// Moves the counts of switch legs, emitters and smart lamps from the old sheet to the new one,
    /// always using the given oldSheet as the source.
    /// </summary>
    private void UpdateFixtureCountForSheet(Area targetArea, GraphicalSheet oldSheet, GraphicalSheet newSheet)
{
    targetArea.ChildSwitchLegs.ToList().ForEach(movedSwitchLeg => UpdateSwitchLegCountForSheet(movedSwitchLeg, oldSheet, newSheet));
    targetArea.ChildEmitters.ToList().ForEach(movedEmitter => UpdateEmitterCountForSheet(movedEmitter, oldSheet, newSheet));
    targetArea.ChildSmartLamps.ToList().ForEach(movedSmartLamp => UpdateSmartLampBaseCountForSheet(movedSmartLamp, oldSheet, newSheet));
}

    /// <summary>
    /// Refreshes gain groups in the area's own daylighting regions and in the regions its daylight
    /// sensors are assigned to. Union removes a region reached both ways, so it is refreshed once.
    /// </summary>
    private void UpdateDaylightConnection()
    {
        foreach (var daylightingRegion in GetDaylightingRegions().Union(ObservableSensors.Where(sensor => sensor.IsDaylightSensor).
            SelectMany(sensor => sensor.DaylightingRegionsAssignedTo)))
        {
            foreach (var gainGroup in daylightingRegion.GetChildGainGroups())
            {
                // Connected connectables are updated before the reference text of each gain group.
                gainGroup.UpdateConnectedConnectables();
                gainGroup.UpdateReferenceText();
            }
        }
    }

    /// <summary>
    /// When we delete all regions, we should put them in the NoDaylight Design Type
    /// </summary>
    internal void UpdateDaylightingForUnusedRegions()
    {
        // Any returns false both when no region is in use and when the area has no regions at all,
        // so in either case the design type becomes NoDaylighting.
        if (!GetDaylightingRegions().Any(region => region.InUse))
        {
            UpdateDaylightingDesignType(DaylightingDesignType.NoDaylighting);
        }
    }

    /// <summary>
    /// Moves the per-sheet counts of every kind of child in a leaf area. Each child collection is
    /// copied with ToList first, so the sequence being looped over is fixed before any update runs.
    /// </summary>
    private void UpdateCountOnAreaMove(Area targetArea, GraphicalSheet oldSheet, GraphicalSheet newSheet)
    {
        targetArea.ChildSwitchLegs.ToList().ForEach(movedSwitchLeg =>
        {
            // Shade switch legs update only the shade count here; every other switch leg updates
            // the regular switch-leg count.
            if (movedSwitchLeg is ShadeSwitchLeg shadeSwitchLeg)
            {
                UpdateShadeSwitchLegCountOnSheet(shadeSwitchLeg, oldSheet, newSheet);
            }
            else
            {
                UpdateSwitchLegCountForSheet(movedSwitchLeg, oldSheet, newSheet);
            }
        });

        targetArea.ChildSwitchLegGroups.ToList().ForEach(movedSwitchLegGroup =>
        {
            // Switch-leg groups, control stations, enclosures and sensors use the floor of their
            // current graphic as the source sheet. They fall back to oldSheet only when they have
            // no graphic, so an item drawn on another floor is taken off the right sheet.
            var sheet = movedSwitchLegGroup.GetAssignedGraphicalObject() != null
                ? movedSwitchLegGroup.GetAssignedGraphicalObject().DefaultParentFloor
                : oldSheet;
            UpdateSwitchLegGroupCountForSheet(movedSwitchLegGroup, sheet, newSheet);
        });

        // Emitters and smart lamps always count from oldSheet, with no check of their own graphic.
        targetArea.ChildEmitters.ToList().ForEach(movedEmitter => UpdateEmitterCountForSheet(movedEmitter, oldSheet, newSheet));

        targetArea.ChildSmartLamps.ToList().ForEach(movedSmartLamp => UpdateSmartLampBaseCountForSheet(movedSmartLamp, oldSheet, newSheet));

        targetArea.ChildControlStations.ToList().ForEach(movedDevice =>
        {
            var sheet = movedDevice.DefaultAssignedGraphicalObject != null ? movedDevice.DefaultAssignedGraphicalObject.DefaultParentFloor : oldSheet;
            UpdateControlStationCountForSheet(movedDevice, sheet, newSheet);
        });

        targetArea.ChildEnclosures.ToList().ForEach(movedEnclosure =>
        {
            var sheet = movedEnclosure.DefaultAssignedGraphicalObject != null ? movedEnclosure.DefaultAssignedGraphicalObject.DefaultParentFloor : oldSheet;
            UpdateMovingDeviceCountForSheet(movedEnclosure, sheet, newSheet);
        });

        targetArea.ChildSensors.ToList().ForEach(movedSensor =>
        {
            var sheet = movedSensor.DefaultAssignedGraphicalObject != null ? movedSensor.DefaultAssignedGraphicalObject.DefaultParentFloor : oldSheet;
            UpdateMovingDeviceCountForSheet(movedSensor, sheet, newSheet);
        });
    }

    #region MoveChildInternal
    /// <summary>
    /// Moves a <see cref="Zone"/> from its current parent <see cref="Area"/> to its destination <see cref="Area"/>. This will maintain the original shape and size
    /// of all <see cref="Zonable"/> objects assigned to the specified <see cref="Zone"/>
    /// </summary>
    /// <param name="child">Zone that needs to be moved.</param>
    /// <param name="retainShape">Whether shape needs to be retain.</param>
    /// <param name="assignNewZoneNumber">assign new Zone Number.</param>
    internal void MoveZoneInternal(DomainObjectBase child, bool retainShape, bool assignNewZoneNumber)
    {
        // Callers must pass a Zone; the cast throws for any other object.
        var currentZone = (Zone)child;
        // Holds the drawing data taken before the move, keyed by fixture assignment or smart lamp,
        // so that the shapes can be written back afterwards.
        var childShapes = new Dictionary<ProjectDomainObjectBase, IDrawingData>();

        if (retainShape)
        {
            // Store information about Zonable so that shape can be preserved after moves.
            foreach (var zonable in currentZone.GetAssignedZonables())
            {
                // For switch legs, only fixture assignments that have a default graphic are
                // recorded.
                if (zonable is SwitchLeg )
                {
                    foreach (FixtureAssignment fixtureAssignment in ((SwitchLeg)zonable).ObservableFixtureAssignments)
                    {
                        if (fixtureAssignment.DefaultAssignedGraphicalObject != null)
                        {
                            childShapes.Add(fixtureAssignment, ((GraphicalFixtureAssignment)fixtureAssignment.DefaultAssignedGraphicalObject).GetDrawingData());
                        }
                    }
                }
                else if (zonable is Emitter)
                {
                    // An emitter inside a smart lamp is recorded under the lamp, with its graphic
                    // cast to GraphicalSmartLamp; that graphic must exist. Other emitters are
                    // recorded under their fixture assignments, like switch legs.
                    if(zonable.BelridorParent is SmartLamp smartLamp)
                    {
                        childShapes[smartLamp] = ((GraphicalSmartLamp)smartLamp.DefaultAssignedGraphicalObject).GetDrawingData();
                    }
                    else
                    {
                        foreach (FixtureAssignment fixtureAssignment in ((Emitter)zonable).ObservableFixtureAssignments)
                        {
                            if (fixtureAssignment.DefaultAssignedGraphicalObject != null)
                            {
                                childShapes.Add(fixtureAssignment, ((GraphicalFixtureAssignment)fixtureAssignment.DefaultAssignedGraphicalObject).GetDrawingData());
                            }
                        }
                    }
                }
            }
        }

        // Now that we have track zonable shapes, move zone to new area.
        ChildZones.Add(currentZone);
        Log.LogInformation("Added zone to another area on pasting the zone : {ZoneId} and parent's area id : {ParentAreaId}", currentZone.Id, currentZone.BelridorParent.Id);
        // Move related zonables to new zone.
        MoveZonables(currentZone, retainShape);

        // After the zonables have moved, each saved shape is written back through the
        // "DrawingData" property. Entries whose default graphic is now null are skipped.
        foreach (var keyValue in childShapes)
        {
            if (keyValue.Key.DefaultAssignedGraphicalObject != null)
            {
                keyValue.Key.DefaultAssignedGraphicalObject.SetProperty("DrawingData", keyValue.Value);
            }
        }

        // Linked devices and zones move only when the zone reports that they should, after the
        // zone and its zonables are already in place.
        if(currentZone.ShouldMoveAssociatedDevice())
        {
            MoveAssociatedDeviceAndZone(child);
        }
    }

    /// <summary>
    /// Moves the switch leg groups and zonables assigned to the zone into this area.
    /// </summary>
    /// <param name="zone"></param>
    /// <param name="retainShape"></param>
    private void MoveZonables(Zone zone, bool retainShape)
    {
        // We should only do this for "real" Areas, as in places we are cutting/placing zones - we are using a proxy area object that is not in the
        // area structure
        if (SceneController != null)
        {
            // Switch-leg groups move before zonables, passing retainShape through so shapes are
            // kept the same way at each level.
            Log.LogInformation("Checking scene controller while moving zonables : {SceneControllerId}", SceneController.Id);
            //Issue fix 61596 : zone group should be moved first as otherwise zone will move along with zonables if we delete zone.identifier is null for zonables if parent zone(being paste) has no scene controller. identifier is null means parent zone doesn't have zone group assigned
            foreach (var switchLegGroup in zone.GetAssignedSwitchLegGroups())
            {
                MoveChildInternal(switchLegGroup, retainShape);
            }

            // Zonables already parented by this area are skipped. The query runs once with ToList
            // before any move, so moving zonables does not change the list being looped over.
            foreach (var zonable in zone.GetAssignedZonables().Where(z => !z.BelridorParent.Equals(this)).ToList())
            {
                MoveChildInternal(zonable as DomainObjectBase, retainShape);
                if (zonable.BelridorParent is SmartLamp)
                {
                    // For a zonable inside a smart lamp, the area is the lamp's parent, so that
                    // grandparent's ID is logged.
                    Log.LogInformation("Move zonable id : {ZonableId} , smartlamp id : {SmartLampId} and parent's area id : {ParentAreaId}", zonable.Id, zonable.BelridorParent.Id, zonable.BelridorParent.BelridorParent.Id);
                }
                else
                {
                    Log.LogInformation("Move zonable id : {ZonableId} and parent's area id : {ParentAreaId}", zonable.Id, zonable.BelridorParent.Id);
                }
            }
        }
    }

    /// <summary>
    /// Moves a child domain object to a different index position. Override in concrete classes
    /// that contain specialized child lists to causes the object to be placed in the proper list.
    /// This base version handles only the common cases.
    /// </summary>
    /// <param name="child">The <see cref="DomainObjectBase"/> object to be moved.</param>
    /// <param name="index">The ultimate position where the moved child will be assigned.</param>
    internal override void MoveChildInternal(DomainObjectBase child, int index)
    {
        // The two-argument overload always moves without keeping shapes, so graphics are updated
        // for the new area.
        MoveChildInternal(child, index, false);
    }

    internal override void MoveChildInternal(DomainObjectBase child, int index, bool retainShape)
    {
        // Throws NotSupportedException for any type without a case. The message names both the
        // child's type and this object's type.
        switch (child.ObjectType)
        {
            case ObjectType.Area:
                MoveAreaInternal(child, index);
                break;
            case ObjectType.Zone:
            case ObjectType.SunriseSunsetZone:
            case ObjectType.OutsideLightingZone:
            case ObjectType.CircadianZone:
            case ObjectType.ShadeZone:
            case ObjectType.StairwellZone:
            case ObjectType.PhantomHVACZone:
                // The zone number is worked out before the insert. A null result keeps the zone's
                // existing number.
                var zoneNumber = GetZoneNumberToAssign((Zone)child);
                ChildZones.Insert(index, (Zone)child);
                if (zoneNumber != null)
                {
                    ((Zone)child).ZoneNumber = zoneNumber.Value;
                }
                MoveZonables((Zone)child, retainShape);
                // Stairwell load zones also bring along their associated device and zone.
                if(((Zone)child).IsStairwellLoadZone)
                {
                    MoveAssociatedDeviceAndZone(child);
                }

                break;
            case ObjectType.ControlStation:
                var controlStationToAdd = child as ControlStation;
                // The old sheet and old parent are captured before the insert; the count update
                // and RefreshRemoteDevices need the pre-move values.
                var oldControlStationSheet = controlStationToAdd.DefaultParentFloor;
                var oldParent = controlStationToAdd.BelridorParent as Area;
                ChildControlStations.Insert(index, controlStationToAdd);
                // Count is checked before index 0 is read, so a station with no devices skips the
                // stairwell step.
                if (controlStationToAdd.GetControlStationDevices().Count > 0 && controlStationToAdd.GetControlStationDevices()[0].IsStairwellFixtureDevice)
                {
                    MoveAssociatedDeviceAndZone(controlStationToAdd, retainShape);
                }

                // HVAC zones and receptacle loads linked to the station follow it, before its
                // graphic is updated and its counts are adjusted.
                MoveAssociatedHVACZoneAndDevices(controlStationToAdd);
                MoveAssociatedReceptacleLoad(controlStationToAdd.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>());
                // When retainShape is true, the existing graphic is left untouched.
                if (!retainShape)
                {
                    UpdateGraphicalObject(controlStationToAdd, controlStationToAdd.DefaultAssignedGraphicalObject);
                }
                UpdateControlStationCountForSheet(controlStationToAdd, oldControlStationSheet, controlStationToAdd.DefaultParentFloor);
                UpdateAssignedLinks(controlStationToAdd);
                // Remote devices are refreshed in both this area and the old parent.
                RefreshRemoteDevices(oldParent);

                break;
            case ObjectType.Sensor:
            case ObjectType.DaylightSensor:
            case ObjectType.PresenceSensor:
                var sensorToAdd = child as SensorBase;
                var oldSensorSheet = sensorToAdd.DefaultParentFloor;
                // The associated door is read before the insert, so the move uses the door the
                // sensor had in its old area.
                var doorToAdd = (sensorToAdd as Sensor)?.AssociatedDoor;
                ChildSensors.Insert(index, sensorToAdd);
                if (!retainShape)
                {
                    UpdateGraphicalObject(sensorToAdd, sensorToAdd.DefaultAssignedGraphicalObject);
                }
                UpdateMovingDeviceCountForSheet(sensorToAdd, oldSensorSheet, sensorToAdd.DefaultParentFloor);
                // DaylightSensor moves by itself; Sensor and PresenceSensor also bring their
                // associated device and door.
                if (child.ObjectType == ObjectType.Sensor || child.ObjectType == ObjectType.PresenceSensor)
                {
                    MoveAssociatedDeviceWithSensor(sensorToAdd as Sensor, doorToAdd);
                }
                break;
            case ObjectType.Enclosure:
                var enclosureToAdd = child as Enclosure;
                oldParent = enclosureToAdd.BelridorParent as Area;
                var oldEnclosureSheet = enclosureToAdd.DefaultParentFloor;
                ChildEnclosures.Insert(index, enclosureToAdd);
                // Only enclosures auto-added with a load bring their associated device and zone.
                // Doors, phantom HVAC zones, power supplies and DMX input devices are handled for
                // every enclosure.
                if (enclosureToAdd.IsAutoAddedWithLoad)
                {
                    MoveAssociatedDeviceAndZone(enclosureToAdd, retainShape);
                }
                MoveAssociatedDoorWithEthernetDevice(enclosureToAdd);
                MoveAssociatedPhantomHVACZone(enclosureToAdd);
                MoveDeviceSpecificPowerSupplies(enclosureToAdd.ObservableEnclosureDevices.Cast<DomainDeviceBase>());
                HandleDMXInputDevices(enclosureToAdd);
                if (!retainShape)
                {
                    UpdateGraphicalObject(enclosureToAdd, enclosureToAdd.DefaultAssignedGraphicalObject);
                }
                UpdateMovingDeviceCountForSheet(enclosureToAdd, oldEnclosureSheet, enclosureToAdd.DefaultParentFloor);
                UpdateAssignedLinks(enclosureToAdd);
                RefreshRemoteDevices(oldParent);
                break;
            case ObjectType.SwitchLeg:
            case ObjectType.ShadeSwitchLeg:
            case ObjectType.VariableVoltageSwitchLeg:
                // This is the switch leg's parent before the move; it is compared with this area
                // below.
                var movedIn = child.BelridorParent as Area;
                var switchLegToAdd = (SwitchLeg)child;
                // The old sheet comes from the first fixture assignment, so a switch leg needs at
                // least one fixture assignment.
                var switchLegOldSheet = switchLegToAdd.ObservableFixtureAssignments[0].DefaultParentFloor;
                ChildSwitchLegs.Insert(index, switchLegToAdd);
                // Associated devices and zones move only when every fixture is a stairwell
                // fixture.
                if (switchLegToAdd.GetFixtureAssignments().All(fa => fa.AssignedFixture.IsStairwellFixture))
                {
                    MoveAssociatedDeviceAndZone(child);
                }

                MoveAssociatedEnclosureAlongWithSwitchLeg(switchLegToAdd);

                // Issue 61627-Also the "Common" story on this one - should never, never change the Gulliver Graphicals in anyway (yet they do!)
                if (!switchLegToAdd.GetFixtureAssignments().All(fa => fa.AssignedFixture.LoadType.IsHvac())
                    && !retainShape && !movedIn.Equals(this) && child.ObjectType == ObjectType.SwitchLeg)
                {
                    // Graphics are updated per fixture assignment only for plain SwitchLeg objects
                    // that have at least one non-HVAC load, are not keeping their shape, and came
                    // from a different area. An assignment with no graphic is passed null.
                    foreach (var fixtureAssignment in switchLegToAdd.ObservableFixtureAssignments)
                    {
                        if (fixtureAssignment.GetAssignedGraphicalObjects().Any())
                        {
                            foreach (var graphicalObject in fixtureAssignment.GetAssignedGraphicalObjects().ToList())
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
                // Shade switch legs update their own graphic and the shade count, and then, like
                // every switch leg, the regular switch-leg count too.
                if (switchLegToAdd is ShadeSwitchLeg shadeSwitchLeg)
                {
                    if (!retainShape)
                    {
                        UpdateGraphicalObject(switchLegToAdd, switchLegToAdd.DefaultAssignedGraphicalObject);
                    }
                    UpdateShadeSwitchLegCountOnSheet(shadeSwitchLeg, switchLegOldSheet, switchLegToAdd.ObservableFixtureAssignments[0].DefaultParentFloor);
                }
                UpdateSwitchLegCountForSheet(switchLegToAdd, switchLegOldSheet, switchLegToAdd.ObservableFixtureAssignments[0].DefaultParentFloor);

                break;
            case ObjectType.DaylightingRegion:
                ChildDaylightingRegions.Insert(index, (DaylightingRegion)child);
                break;
            case ObjectType.PartitionWall:
                ChildPartitionWalls.Insert(index, (PartitionWall)child);
                break;
            case ObjectType.ShadeGroup:
                // The shade-group number is computed before the insert and always assigned
                // afterwards.
                var shadeGroupNumber = GetShadeGroupNumberToAssign((ShadeGroup)child);
                ChildShadeGroups.Insert(index, (ShadeGroup)child);
                ((ShadeGroup)child).ShadeGroupNumber = shadeGroupNumber;
                break;
            case ObjectType.LineItem:
                ChildLineItems.Insert(index, (LineItem)child);
                break;
            case ObjectType.ProcessorSystem:
                ChildProcessorSystems.Insert(index, (ProcessorSystem)child);
                break;
            case ObjectType.SwitchLegGroup:
                var oldIn = child.BelridorParent as Area;
                var switchLegGroupToAdd = (SwitchLegGroup)child;
                var switchLegGroupOldSheet = switchLegGroupToAdd.DefaultParentFloor;
                ChildSwitchLegGroups.Insert(index, switchLegGroupToAdd);
                // Switch legs in the group move with it. The group's graphic is updated only when
                // it came from another area and retainShape is false.
                MoveAssociatedSwitchLegs(switchLegGroupToAdd);
                if(!retainShape && !oldIn.Equals(this))
                {
                    UpdateGraphicalObject(switchLegGroupToAdd, switchLegGroupToAdd.GetAssignedGraphicalObject());
                }
                UpdateSwitchLegGroupCountForSheet(switchLegGroupToAdd, switchLegGroupOldSheet, switchLegGroupToAdd.DefaultParentFloor);
                break;
            case ObjectType.Sequence:
                ChildSequences.Insert(index, (Sequence)child);
                break;
            case ObjectType.Preset:
                ChildPresets.Insert(index, (Preset)child);
                break;
            case ObjectType.SmartLamp:
            case ObjectType.ButtonLinkSmartLamp:
                var smartLampToAdd = (SmartLampBase)child;
                var oldSmartLampSheet = smartLampToAdd.DefaultParentFloor;
                ChildSmartLamps.Insert(index, smartLampToAdd);
                if (!retainShape)
                {
                    UpdateGraphicalObject(smartLampToAdd, smartLampToAdd.DefaultAssignedGraphicalObject);
                }
                UpdateSmartLampBaseCountForSheet(smartLampToAdd, oldSmartLampSheet, smartLampToAdd.DefaultParentFloor);
                break;

            case ObjectType.Emitter:
                MoveEmitterPrivate((Emitter)child, retainShape, index);
                break;
            default:
                throw new NotSupportedException(stringManager.GetExceptionString(CLS_CPDF_AREA_MOVECHILDINTERNAL_INVALIDCHILD, child.ObjectType.ToString(), ObjectType.ToString()));
        }
    }
    #endregion

    /// <summary>
    /// Refreshes the graphics of remote-controllable devices in this area and, when given, the old
    /// parent area. Union removes devices found in both, so each device is refreshed once.
    /// </summary>
    internal void RefreshRemoteDevices(Area oldParentArea = null)
    {
        IEnumerable<IRemoteAreaControllable> remoteDevices = GetAllRemoteControllable();
        if (oldParentArea != null)
        {
            remoteDevices = remoteDevices.Union(oldParentArea.GetAllRemoteControllable());
        }
        foreach (IRemoteAreaControllable controllableDevice in remoteDevices)
        {
            // Only project objects that have a default graphic are refreshed; other controllables
            // are skipped.
            if (controllableDevice is ProjectDomainObjectBase device && device.DefaultAssignedGraphicalObject != null)
            {
                device.DefaultAssignedGraphicalObject.UpdateGraphicalData(true);
            }
        }
    }
}
