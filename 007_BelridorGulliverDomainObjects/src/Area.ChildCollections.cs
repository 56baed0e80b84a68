/*
 * Serves an area's child collections to callers, as read-only snapshots or as observable wrappers.
 * It filters zones and switch legs by control type or load type, and sorts zones by name, zone
 * number or sort order. It also gathers smart lamps, emitters and shade groups across nested child
 * areas by recursion. For new children it picks the next free name by sending each object type to
 * the child list that owns those names. Results are built fresh on each call, so changing a
 * returned list never changes the area.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;

#endregion

namespace Belridor.Gulliver.DomainObjects;

public partial class Area : AssignableObjectBase, ISelfRecursive, IAssociationObject<Area, OccupancyGroup>,
    IAssociationObject<Area, DaylightingGroup>, IAssociationObject<Area, Processor>,
    IAssociationObject<Area, NaturalLightOptimizer>, IAssociationObject<Area, AreaTemplate>, IComponent,
    IAssociationObject<Area, GraphicalSheet>, ILampSettingsContainerOwner,
    IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>, IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
    IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>,
    IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
    IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>,
    IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
    IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>,
    IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>, IAreaBasedAssignableObject, ISpaceType, IObjectActivationState,
    ISharedSceneParent, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IMyProjectSyncable,
    IInstanceDataProvider<AreaInstanceData>
{
    /// <summary>
    /// Lighting and Switching zones together, ordered by name ascending through GetZonesSorted.
    /// </summary>
    public ReadOnlyCollection<Zone> GetSortedLightingZones()
    {
        return GetSortedZonesOfControlType(new[] {ControlType.Lighting, ControlType.Switching}, true);
    }

    /// <summary>
    /// Unlike GetReceptacleZones, this keeps the order in which SortedZones yields the zones, not
    /// the child order or the name order.
    /// </summary>
    public ReadOnlyCollection<Zone> GetFilteredReceptacleZones()
    {
        return GetFilteredZonesOfControlTypeInternal(new[] {ControlType.Receptacle});
    }

    /// <summary>
    /// Receptacle zones in the child list's own order, with no sorting.
    /// </summary>
    public ReadOnlyCollection<Zone> GetReceptacleZones()
    {
        return GetZonesOfControlType(new[] {ControlType.Receptacle});
    }

    public ReadOnlyCollection<Zone> GetSortedReceptacleZones()
    {
        return GetSortedZonesOfControlType(new[] { ControlType.Receptacle }, true);
    }

    public ReadOnlyCollection<Zone> GetZones()
    {
        return ChildZones.GetContents();
    }

    /// <summary>
    /// A new list is built on every call, with every zone whose control type is a shade control
    /// type left out.
    /// </summary>
    public ReadOnlyCollection<Zone> GetNonShadeZones()
    {
        return ChildZones.Where(zone => !zone.ControlType.IsShadeControlType()).ToList().AsReadOnly();
    }

    /// <summary>
    /// Starts from the non-shade result and then drops HVAC zones, so this takes two passes and two
    /// list copies.
    /// </summary>
    public ReadOnlyCollection<Zone> GetNonShadeNonHVACZones()
    {
        return GetNonShadeZones().Where(zone => zone.ControlType != ControlType.HeatingVentilationAirConditioning).ToList().AsReadOnly();
    }


    /// <summary>
    /// The observable properties wrap the live child lists, while the Get methods return fixed
    /// snapshots of the same lists.
    /// </summary>
    public BelridorObservableReadOnlyCollection<Zone> ObservableZones
    {
        get { return ChildZones.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<Sequence> ObservableSequences
    {
        get { return ChildSequences.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<Area> ObservableAreas
    {
        get { return ChildAreas.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<DaylightingSetPointLevelAssignment>
        ObservableDaylightingSetPointLevelAssignments
    {
        get { return ChildDaylightingSetPointLevelAssignments.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<PartitionWall> ObservablePartitionWalls
    {
        get { return ChildPartitionWalls.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<SensorBase> ObservableSensors
    {
        get { return ChildSensors.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<SwitchLeg> ObservableSwitchLegs
    {
        get { return ChildSwitchLegs.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<SmartLampBase> ObservableSmartLamps
    {
        get { return ChildSmartLamps.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<Preset> ObservablePresets
    {
        get { return ChildPresets.GetObservableContents(); }
    }

    /// <summary>
    /// Wraps the single control type in a one-element array so the collection overload does the
    /// filtering.
    /// </summary>
    public ReadOnlyCollection<Zone> GetZonesOfControlType(ControlType controlType)
    {
        return GetZonesOfControlType(new[] {controlType});
    }

    /// <summary>
    /// Passes false for sorting, so zones keep the child list's order.
    /// </summary>
    public ReadOnlyCollection<Zone> GetZonesOfControlType(ICollection<ControlType> controlTypes)
    {
        return GetSortedZonesOfControlType(controlTypes, false);
    }

    public ReadOnlyCollection<Zone> GetFilteredZonesOfControlType(ICollection<ControlType> controlTypes)
    {
        return GetFilteredZonesOfControlTypeInternal(controlTypes);
    }

    /// <summary>
    /// With returnSortedList true, zones are ordered by name ascending. An empty controlTypes
    /// collection gives an empty result.
    /// </summary>
    private ReadOnlyCollection<Zone> GetSortedZonesOfControlType(ICollection<ControlType> controlTypes,
        bool returnSortedList)
    {
        var zones = new List<Zone>();
        // Picks the source order first and filters afterwards, so the result keeps whatever order
        // the source had.
        var childZones = returnSortedList ? GetZonesSorted("Name", true) : GetZones();

        foreach (var zone in childZones)
            if (controlTypes.Contains(zone.ControlType))
                zones.Add(zone);

        return zones.AsReadOnly();
    }

    /// <summary>
    /// Filters the SortedZones sequence and keeps its order.
    /// </summary>
    private ReadOnlyCollection<Zone> GetFilteredZonesOfControlTypeInternal(ICollection<ControlType> controlTypes)
    {
        var zones = new List<Zone>();

        foreach (var zone in SortedZones)
            if (controlTypes.Contains(zone.ControlType))
                zones.Add(zone);

        return zones.AsReadOnly();
    }

    /// <summary>
    /// Any sortProperty other than "Name" or "ZoneNumber" sorts by SortOrder. With "ZoneNumber",
    /// matching shade zones still come after all other matches.
    /// </summary>
    public ReadOnlyCollection<Zone> GetSortedZonesOfControlType(ICollection<ControlType> controlTypes, string sortProperty, bool ascending)
    {
        var zones = new List<Zone>();

        foreach (var zone in GetZonesSorted(sortProperty, ascending))
            if (controlTypes.Contains(zone.ControlType))
                zones.Add(zone);

        return zones.AsReadOnly();
    }

    /// <summary>
    /// Builds keys in a non-generic SortedList, which orders keys with the default comparer and
    /// throws on a duplicate key.
    /// </summary>
    public ReadOnlyCollection<Zone> GetZonesSorted(string sortProperty, bool ascending)
    {
        var sortedZones = new SortedList();
        var sortedShadeZones = new SortedList();
        string sortKey;
        foreach (var zone in GetZones())
            switch (sortProperty)
            {
                // The zone Id is added to the name so that two zones with the same name still get
                // distinct keys. Example: two zones named "Hall" with Ids 7 and 12 give "Hall_7"
                // and "Hall_12"; these compare as text, so Id 12 comes first.
                case ("Name"):
                    sortKey = zone.Name;
                    sortedZones.Add(sortKey + "_" + zone.Id, zone);
                    break;
                // ZoneNumber is used as the key on its own, so two non-shade zones with the same
                // number make Add throw. Shade zones go into a separate list keyed by Id.
                case ("ZoneNumber"):
                    //Sort shades towards the end of the list
                    if (zone.ControlType.IsShadeControlType())
                        sortedShadeZones.Add(zone.Id, zone);
                    else
                        sortedZones.Add(zone.ZoneNumber, zone);
                    break;
                default:
                    // SortOrder is compared as a number, and the zone Id keeps the keys distinct.
                    sortedZones.Add(Tuple.Create(zone.SortOrder, zone.Id), zone);
                    break;
            }

        var tmpZones = new List<Zone>();
        int i;

        // The ascending flag reverses only the non-shade list. It walks the SortedList by index
        // from either end.
        if (ascending)
            for (i = 0; i <= sortedZones.Count - 1; i++)
                tmpZones.Add((Zone) sortedZones.GetByIndex(i));
        else
            for (i = sortedZones.Count - 1; i >= 0; i--)
                tmpZones.Add((Zone) sortedZones.GetByIndex(i));

        // Shade zones are always added last, in ascending Id order, whatever the ascending flag
        // says. The shade list is filled only for "ZoneNumber", so for other sorts this loop adds
        // nothing.
        for (i = 0; i < sortedShadeZones.Count; i++)
            tmpZones.Add((Zone) sortedShadeZones.GetByIndex(i));

        return new ReadOnlyCollection<Zone>(tmpZones);
    }

    public ReadOnlyCollection<ControlStation> GetControlStations()
    {
        return ChildControlStations.GetContents();
    }

    public BelridorObservableReadOnlyCollection<ControlStation> ObservableControlStations
    {
        get { return ChildControlStations.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<Door> ObservableDoors
    {
        get { return ChildDoors.GetObservableContents(); }
    }

    public ReadOnlyCollection<Sensor> GetSensors()
    {
        return GetSensorsOnlyList().AsReadOnly();
    }

    /// <summary>
    /// A sensor counts only if it has ModelInfo and reports itself as a daylight sensor.
    /// </summary>
    public ReadOnlyCollection<Sensor> GetDaylightingSensors()
    {
        var daylightingSensors = new List<Sensor>();

        foreach (var sensorBase in GetSensorBase())
            if (sensorBase.ModelInfo != null && sensorBase.IsDaylightSensor)
            {
                var sensor = sensorBase as Sensor;
                // A sensor group stands in for its members. The first child sensor that is a
                // daylight sensor is added in place of the group.
                if (sensorBase is SensorGroup)
                    sensor = ((SensorGroup) sensorBase).GetChildSensors().FirstOrDefault(
                        childSensor => childSensor.IsDaylightSensor);

                daylightingSensors.Add(sensor);
            }

        return daylightingSensors.AsReadOnly();
    }

    /// <summary>
    /// Works on GetSensors, so only plain Sensor objects are checked, never groups. Sensors without
    /// ModelInfo are skipped.
    /// </summary>
    public ReadOnlyCollection<Sensor> GetShadowSensors()
    {
        var shadowSensors = new List<Sensor>();

        foreach (var sensor in GetSensors())
            if (sensor.ModelInfo != null && sensor.IsShadowSensor)
                shadowSensors.Add(sensor);

        return shadowSensors.AsReadOnly();
    }

    /// <summary>
    /// Selects only the SeeTouch4Button and SeeTouchMinimizer sensor types, and only sensors that
    /// have ModelInfo.
    /// </summary>
    public ReadOnlyCollection<SensorBase> GetShadowSensorBase()
    {
        var shadowSensors = new List<SensorBase>();

        foreach (var sensorBase in GetSensorBase())
            if (sensorBase.ModelInfo != null)
                if (sensorBase.SensorTypes == SensorTypes.SeeTouch4Button |
                    sensorBase.SensorTypes == SensorTypes.SeeTouchMinimizer)
                    shadowSensors.Add(sensorBase);
        
        return shadowSensors.AsReadOnly();
    }

    /// <summary>
    /// The type test is left to IsPhotoSensor on the sensor type. Entries without ModelInfo are
    /// left out.
    /// </summary>
    public ReadOnlyCollection<SensorBase> GetPhotoSensorBase()
    {
        var photoSensors = new List<SensorBase>();

        foreach (var sensorBase in GetSensorBase())
            if (sensorBase.ModelInfo != null && sensorBase.SensorTypes.IsPhotoSensor())
                photoSensors.Add(sensorBase);

        return photoSensors.AsReadOnly();
    }

    public ReadOnlyCollection<SensorBase> GetSensorBase()
    {
        return ChildSensors.GetContents();
    }

    /// <summary>
    /// Each daylighting region adds up to two sensors, Sensor1 and then Sensor2, skipping empty
    /// slots. A sensor used by more than one region appears once for each region.
    /// </summary>
    public ReadOnlyCollection<Sensor> GetDaylightingSensorsFromRegions()
    {
        var daylightingRegions = GetDaylightingRegions();

        var daylightingSensors = new List<Sensor>();
        Sensor daylightingSensor1 = null;
        Sensor daylightingSensor2 = null;

        foreach (var daylightingRegion in daylightingRegions)
        {
            daylightingSensor1 = daylightingRegion.Sensor1;
            daylightingSensor2 = daylightingRegion.Sensor2;
            if (daylightingSensor1 != null)
                daylightingSensors.Add(daylightingSensor1);
            if (daylightingSensor2 != null)
                daylightingSensors.Add(daylightingSensor2);
        }

        return daylightingSensors.AsReadOnly();
    }

    /// <summary>
    /// The type test also rules out a null connection. Only daylight sensors wired to a
    /// DaylightingSensorConnection are kept.
    /// </summary>
    public ReadOnlyCollection<Sensor> GetDaylightSensorsWithADaylightingSensorConnection()
    {
        var daylightSensorsWithDaylightingSensorConnections = new List<Sensor>();
        foreach (var sensor in GetSensors())
            if (sensor.ModelInfo != null && sensor.IsDaylightSensor &&
                sensor.SensorConnectionAssignedTo != null && sensor.SensorConnectionAssignedTo is DaylightingSensorConnection)
                daylightSensorsWithDaylightingSensorConnections.Add(sensor);

        return daylightSensorsWithDaylightingSensorConnections.AsReadOnly();
    }

    public ReadOnlyCollection<Enclosure> GetEnclosures()
    {
        return ChildEnclosures.GetContents();
    }

    public BelridorObservableReadOnlyCollection<Enclosure> ObservableEnclosures
    {
        get { return ChildEnclosures.GetObservableContents(); }
    }

    public ReadOnlyCollection<SwitchLeg> GetSwitchLegs()
    {
        return ChildSwitchLegs.GetContents();
    }

    /// <summary>
    /// Switch legs whose control type is Lighting or Switching, in child order.
    /// </summary>
    public ReadOnlyCollection<SwitchLeg> GetLightingSwitchLegs()
    {
        return GetSwitchLegsOfControlType(new[] { ControlType.Lighting, ControlType.Switching});
    }

    public ReadOnlyCollection<SwitchLeg> GetNonShadeNonHVACSwitchLegs()
    {
        // Shade legs are found by load type here, while the zone version tests control type. HVAC
        // is still tested by control type.
        return GetSwitchLegs().Where(switchleg => !switchleg.LoadType.IsShadeLoadType() && switchleg.ControlType != ControlType.HeatingVentilationAirConditioning).ToList().AsReadOnly();
    }

    private ReadOnlyCollection<SwitchLeg> GetSwitchLegsOfControlType(ICollection<ControlType> controlType)
    {
        var switchLegs = new List<SwitchLeg>();

        foreach (var switchLeg in GetSwitchLegs())
        {
            if (controlType.Contains(switchLeg.ControlType))
                switchLegs.Add(switchLeg);
        }

        return switchLegs.AsReadOnly();
    }

    /// <summary>
    /// Keeps DALI emergency legs that are assigned to a controller whose parent device's first link
    /// node is on a link. The parent must be a DomainDeviceBase with at least one link node, or the
    /// cast or the index throws.
    /// </summary>
    private ReadOnlyCollection<SwitchLeg> GetDaliEmergencySwitchLegsAssignedOnLink()
    {
        var switchLegs = new List<SwitchLeg>();

        foreach (var switchLeg in ChildSwitchLegs)
        {
            if (switchLeg.LoadType.IsDALIEmergency() && switchLeg.ZonableControllerAssignedTo != null)
            {
                var linkNode = ((DomainDeviceBase) switchLeg.ZonableControllerAssignedTo.BelridorParent).GetLinkNodes()[0];
                if (linkNode != null && linkNode.LinkAssignedTo != null)
                    switchLegs.Add(switchLeg);
            }
        }

        return new ReadOnlyCollection<SwitchLeg>(switchLegs);
    }

    public ReadOnlyCollection<SwitchLeg> GetSwitchLegsOfLoadType(LoadType loadType)
    {
        return GetSwitchLegsOfLoadType(new[] {loadType});
    }

    /// <summary>
    /// Keeps legs whose load type is in loadTypes, in child order. An empty collection returns
    /// nothing.
    /// </summary>
    public ReadOnlyCollection<SwitchLeg> GetSwitchLegsOfLoadType(ICollection<LoadType> loadTypes)
    {
        var switchLegs = new List<SwitchLeg>();

        foreach (var switchLeg in GetSwitchLegs())
        {
            if (loadTypes.Contains(switchLeg.LoadType))
                switchLegs.Add(switchLeg);
        }

        return switchLegs.AsReadOnly();
    }

    public ReadOnlyCollection<SmartLampBase> GetSmartLamps()
    {
        return ChildSmartLamps.GetContents();
    }

    /// <summary>
    /// Depth first: this area's own lamps come first, then each child area's full result in turn.
    /// Nothing is removed as a duplicate.
    /// </summary>
    public ReadOnlyCollection<SmartLampBase> GetAllSmartLamps()
    {
        var smartLamps = new List<SmartLampBase>();
        foreach (var smartLamp in GetSmartLamps())
            smartLamps.Add(smartLamp);
        foreach (var childArea in GetAreas())
            smartLamps.AddRange(childArea.GetAllSmartLamps());

        return new ReadOnlyCollection<SmartLampBase>(smartLamps);
    }

    /// <summary>
    /// Leaves out WarmDim emitters at every level of nesting. Otherwise it gathers them in the same
    /// depth-first order as smart lamps.
    /// </summary>
    public ReadOnlyCollection<Emitter> GetAllEmitterLoads()
    {
        var emitters = new List<Emitter>();
        foreach (var emitter in GetEmitters())
        {
            if(emitter.ControlType != ControlType.WarmDim)
                emitters.Add(emitter);
        }

        foreach (var childArea in GetAreas())
            emitters.AddRange(childArea.GetAllEmitterLoads());


        return new ReadOnlyCollection<Emitter>(emitters);
    }

    public ReadOnlyCollection<DaylightingRegion> GetDaylightingRegions()
    {
        return ChildDaylightingRegions.GetContents();
    }

    public ReadOnlyCollection<DaylightingSetPointLevelAssignment> GetChildDaylightingSetPointLevelAssignments()
    {
        return ChildDaylightingSetPointLevelAssignments.GetContents();
    }

    public ReadOnlyCollection<PartitionWall> GetPartitionWalls()
    {
        return ChildPartitionWalls.GetContents();
    }

    public ReadOnlyCollection<AreaMode> GetAreaModes()
    {
        return ChildAreaModes.GetContents();
    }

    public ReadOnlyCollection<ShadeGroup> GetShadeGroups()
    {
        return ChildShadeGroups.GetContents();
    }

    /// <summary>
    /// Fills one shared collection through the recursive helper, so only one list is built for the
    /// whole subtree.
    /// </summary>
    public ReadOnlyCollection<ShadeGroup> GetAllShadeGroups()
    {
        var shadeGroups = new Collection<ShadeGroup>();
        GetShadeGroups(this, shadeGroups);
        return new ReadOnlyCollection<ShadeGroup>(shadeGroups);
    }

    /// <summary>
    /// The order here is the reverse of GetAllSmartLamps: each child area's groups are added before
    /// this area's own groups.
    /// </summary>
    private void GetShadeGroups(Area area, Collection<ShadeGroup> shadeGroups)
    {
        foreach (var childArea in area.GetAreas())
            GetShadeGroups(childArea, shadeGroups);
        foreach (var shadeGroup in area.GetShadeGroups())
            shadeGroups.Add(shadeGroup);
    }

    /// <summary>
    /// Keeps only shade groups that have at least one zone assigned.
    /// </summary>
    public ReadOnlyCollection<ShadeGroup> GetShadeGroupsWithAssignedShades()
    {
        var shadeGroupsWithAssignedShades = new List<ShadeGroup>();
        foreach (var shadeGroup in GetShadeGroups())
        {
            if (shadeGroup.GetAssignedZones().Count > 0)
                shadeGroupsWithAssignedShades.Add(shadeGroup);
        }
        return shadeGroupsWithAssignedShades.AsReadOnly();
    }

    /// <summary>
    /// Returns the first child shade group with a matching shade type, in child order, or null if
    /// none matches.
    /// </summary>
    public ShadeGroup GetShadeGroup(ShadeType shadeType)
    {
        foreach (var shadeGroup in ChildShadeGroups)
        {
            if(shadeGroup.ShadeType == shadeType)
                return shadeGroup;
        }
        return null;
    }

    public BelridorObservableReadOnlyCollection<ShadeGroup> ObservableShadeGroups
    {
        get { return ChildShadeGroups.GetObservableContents(); }
    }

    public ReadOnlyCollection<LineItem> GetChildLineItems()
    {
        return ChildLineItems.GetContents();
    }

    public BelridorObservableReadOnlyCollection<LineItem> ObservableLineItems
    {
        get { return ChildLineItems.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<Emitter> ObservableEmitters
    {
        get { return ChildEmitters.GetObservableContents(); }
    }

    public ReadOnlyCollection<Sequence> GetChildSequences()
    {
        return ChildSequences.GetContents();
    }

    public BelridorObservableReadOnlyCollection<DaylightingRegion> ObservableDaylightingRegions
    {
        get { return ChildDaylightingRegions.GetObservableContents(); }
    }

    /// <summary>
    /// The command's Execute result is cast back to Area, so it must return this parent area. The
    /// new template is then read from ChildAreaTemplate.
    /// </summary>
    public AreaTemplate AddNewAreaTemplate()
    {
        return ((Area) ((ICommand) new AddNewChildCommand(this, ObjectType.AreaTemplate)).Execute()).ChildAreaTemplate;
    }

    /// <summary>
    /// Same as the overload above, but the command is given a name for the new template.
    /// </summary>
    public AreaTemplate AddNewAreaTemplate(string name)
    {
        return ((Area) ((ICommand) new AddNewChildCommand(this, ObjectType.AreaTemplate, name)).Execute()).ChildAreaTemplate;
    }

    /// <summary>
    /// Returns null when pasting does not produce a ShadeZone. In that case no shade group is
    /// created.
    /// </summary>
    public ShadeZone PasteShadeZone(ShadeZone sourceShadeZone)
    {
        ShadeZone pastedObject;
        if ((pastedObject = sourceShadeZone.PasteObjectIn(this) as ShadeZone) != null)
        {
            // If the source zone belonged to a shade group, a new group is made here with the
            // shade type and fabric of the source's first shade switch leg. First() throws if the
            // source has no shade switch legs.
            if (sourceShadeZone.ShadeGroupAssignedTo != null)
            {
                var shadeSwitchLeg = sourceShadeZone.GetAssignedShadeSwitchLegs().First();
                var shadeGroup = AddNewShadeGroupInternal(shadeSwitchLeg.ShadeType, shadeSwitchLeg.Fabric);
                shadeGroup.AssignItemInternal(pastedObject);
            }
        }

        return pastedObject;
    }

    /// <summary>
    /// Each object type gets its name from the child list that holds objects of that kind, so names
    /// are unique only within that list. Unlisted types get baseName back unchanged.
    /// </summary>
    public string GetNextAvailableNameInList(ObjectType objectType, string baseName)
    {
        switch (objectType)
        {
            case ObjectType.Zone:
            case ObjectType.FloorDimmingZone:
            case ObjectType.TridonicDaliBallast:
            case ObjectType.OnOffWithEnergyManagerWattageOutputDevice:
            case ObjectType.DimmableWithEnergyManagerWattageOutputDevice:
            case ObjectType.LampSettingsZone:
            case ObjectType.HotelRelayZone:
                return ChildZones.GenerateNextObjectNameInList(baseName);

            case ObjectType.ControlStation:
                return ChildControlStations.GenerateNextObjectNameInList(baseName);

            case ObjectType.HotelRelayAddressableLoad:
            case ObjectType.OnOffDaliBallast:
            case ObjectType.DimmableDaliBallast:
            case ObjectType.AddressableLoad:
                // Addressable loads and DALI ballasts are named through LoadNameHelper, not
                // through a child list.
                return LoadNameHelper.GetFirstAvailableLoadName(this, baseName);

            case ObjectType.HotelRelayAddressableSwitchLeg:
            case ObjectType.SwitchLeg:

                return ChildSwitchLegs.GenerateNextObjectNameInList(baseName);

            case ObjectType.Area:
                return ChildAreas.GenerateNextObjectNameInList(baseName);

            case ObjectType.Sensor:
            case ObjectType.SensorTimeClockModule:
            case ObjectType.TimeClockPhotoSensorModule:
                return ChildSensors.GenerateNextObjectNameInList(baseName);

            case ObjectType.LineItem:
                return ChildLineItems.GenerateNextObjectNameInList(baseName);

            case ObjectType.Enclosure:
                return ChildEnclosures.GenerateNextObjectNameInList(baseName);

            case ObjectType.ShadeGroup:
                return ChildShadeGroups.GenerateNextObjectNameInList(baseName);

            case ObjectType.ProcessorSystem:
                return GetNextAvailableProcessorSystemName(baseName);

            case ObjectType.Sequence:
                return ChildSequences.GenerateNextObjectNameInList(baseName);

            default:
                return baseName;
        }
    }

    /// <summary>
    /// Keypad buttons are named by their parent device. If that parent is not a DomainDeviceBase,
    /// baseName is returned unchanged.
    /// </summary>
    public string GetNextAvailableNameInList(DomainObjectBase domainObjectBase, string baseName)
    {
        var nextName = baseName;
        if (domainObjectBase is KeypadButton keypadButton)
        {
            if (keypadButton.BelridorParent is DomainDeviceBase deviceBase)
                nextName = deviceBase.GetNextAvailableNameInList(domainObjectBase.ObjectType, baseName);
        }
        else
        {
            nextName = GetNextAvailableNameInList(domainObjectBase.ObjectType, baseName);
        }

        return nextName;
    }

    /// <summary>
    /// This is separate in order to make sure there's no conflict between areas and processor system names
    /// processor system names always have to be different from any sibling area name.  We generate a name that works for both lists.
    /// </summary>
    private string GetNextAvailableProcessorSystemName(string baseName)
    {
        // Outside a region, baseName is returned unchanged. Inside one, a name is taken first from
        // the child area list using three digits.
        if (IsRegion)
        {
            var nextName = string.Empty;
            // An empty baseName uses the overload that takes only a digit count, with no base.
            if (baseName.Length > 0)
                nextName = ChildAreas.GetNextObjectName(baseName, 3);
            else
                nextName = ChildAreas.GetNextObjectName(3);

            // If the candidate name is already used by a processor system, a new name is generated
            // from the processor system list instead.
            if (ChildProcessorSystems.Select(ps => ps.Name).ToList().Contains(nextName))
            {
                if (baseName.Length > 0)
                    nextName = ChildProcessorSystems.GenerateNextObjectNameInList(baseName);
                else
                    nextName = ChildProcessorSystems.GetNextObjectName(3);
            }

            baseName = nextName;
        }

        return baseName;
    }

    /// <summary>
    /// Returns null for any object type not listed, so callers must handle null. The digit count is
    /// passed through to the list's name generator.
    /// </summary>
    public string GetNextDomainObjectListName(ObjectType objectType, string baseName, int digits)
    {
        switch (objectType)
        {
            case (ObjectType.Area):
                return childAreas.GetNextObjectName(baseName, digits);
            case (ObjectType.ControlStation):
                return childControlStations.GetNextObjectName(baseName, digits);
            case (ObjectType.Enclosure):
                return ChildEnclosures.GetNextObjectName(baseName, digits);
            case (ObjectType.Zone):
                return childZones.GetNextObjectName(baseName, digits);
            case (ObjectType.SwitchLeg):
                return childSwitchLegs.GetNextObjectName(baseName, digits);
            case (ObjectType.GroupingDHIDevice):
                return ChildSwitchLegGroups.GetNextObjectName(baseName, digits);
            default: //We don't need to check domainObjectTypes that we would never create a duplicate name for.
                return null;
        }
    }

    /// <summary>
    /// Marks every daylighting set-point assignment as not calibrated and clears the nighttime
    /// commissioning flag, so both need commissioning again.
    /// </summary>
    public void ResetSetPointCalibration()
    {
        foreach(var setPoint in GetChildDaylightingSetPointLevelAssignments())
        {
            setPoint.IsCalibrated = false;
        }

        nighttimeDaylightCommissioningDone = false;
    }

    /// <summary>
    /// Deleting the MyProjectItem map entry.
    /// </summary>
    public void DeleteMyProjectItemsToDomainObjectMap()
    {
        // The field is set to null after Delete, so a second call does nothing.
        if (myProjectItemsToDomainObjectMap != null)
        {
            myProjectItemsToDomainObjectMap.Delete();
            myProjectItemsToDomainObjectMap = null;
        }
    }
}
