/*
 * Keeps an area's descendant counters consistent with the area tree and classifies devices for
 * testing and link assignment. The counting methods either recompute a value from this area's own
 * collections or add a delta, then push sums or deltas up the ParentAreaModelView chain, so each
 * ancestor's total follows from its children. When a zone is added or removed, its control type
 * picks the per-type count updater, and then a property-change notice goes out for the matching
 * Has* flags. Static predicates decide whether a device is an occupancy sensor holder, a
 * quick-test device, a wired dimmer, a QED shade, or responsible for link assignment. HVAC,
 * thermostat-mode and shade-group integration counts are zeroed for instance areas and rebuilt
 * from one level of child areas otherwise.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews;

public abstract partial class AreaModelView : AssignableObjectModelViewBase, System.IDisposable, Belridor.Gulliver.ModelViews.IFirmwareUpgradeSupport, Belridor.Gulliver.ModelViews.IParentModelViewType<Belridor.Gulliver.ModelViews.AreaModelView, Belridor.Gulliver.DomainObjects.Area>, Belridor.Gulliver.ModelViews.IParentModelViewType<Belridor.Gulliver.ModelViews.DomainModelView, Belridor.Gulliver.DomainObjects.Domain>, Belridor.Gulliver.ModelViews.IParentModelViewType<Belridor.Gulliver.ModelViews.ProcessorSystemModelView, Belridor.Gulliver.DomainObjects.ProcessorSystem>, Belridor.Gulliver.ModelViews.ISharedSceneParentModelView
{
    /// <summary>
    /// Counts this area's shade groups that have NLO programming and stores the count, then walks
    /// up through the ancestors. Each ancestor's value is replaced by the sum of its child areas'
    /// values. This area's value must be stored before the walk, because the nearest parent reads
    /// it first. Each higher ancestor then sums children that were already updated. Example:
    /// children A=2 and B=1 give their parent 3.
    /// </summary>
    protected void UpdateNLOProgrammedShadeGroupsCollectionForVenetianandSawDust()
    {
        var count = 0;

        foreach (var shadeGrpMV in this.ShadeGroupModelViewCollection)
        {
            if (shadeGrpMV.HasNLOProgramming)
            {
                count++;
            }
        }

        this.DescendantActiveNLOProgrammedShadeGroupCount = count;
        if (!IsRoot)
        {
            // The walk stops when ParentModelView is not an AreaModelView, because the `as` cast
            // then yields null. A root area skips the walk entirely.
            for (var parentAreaMV = ParentAreaModelView; parentAreaMV != null; parentAreaMV = parentAreaMV.ParentModelView as AreaModelView)
            {
                var areaMVCollection = parentAreaMV.AreaModelViewCollection;
                parentAreaMV.DescendantActiveNLOProgrammedShadeGroupCount = areaMVCollection.Sum(p => p.DescendantActiveNLOProgrammedShadeGroupCount);
            }
        }
    }

    /// <summary>
    /// For each integrable category that appears in the given area's IntegrableObjectIDs, passes
    /// every ID in it to that category's updater, along with the same unchanged count. The key is
    /// checked first, so only categories that are present are indexed and absent ones are skipped.
    /// Categories are handled in a fixed order: zones, shades, devices, HVAC, thermostat modes,
    /// partition walls, sequences, area scenes.
    /// </summary>
    protected void UpdateIntegrationIdCountForChildObjects(Belridor.Gulliver.ModelViews.AreaModelView areaModelView, int count)
    {
        if (areaModelView.IntegrableObjectIDs.Keys.Contains(IntegrableObjectType.Zones))
        {
            foreach (var zoneId in areaModelView.IntegrableObjectIDs[IntegrableObjectType.Zones])
            {
                UpdateIntegrationIDZoneCount(count, zoneId);
            }
        }

        if (areaModelView.IntegrableObjectIDs.Keys.Contains(IntegrableObjectType.Shades))
        {
            foreach (var shadeId in areaModelView.IntegrableObjectIDs[IntegrableObjectType.Shades])
            {
                UpdateIntegrationIDShadeGroupCount(count, shadeId);
            }
        }

        if (areaModelView.IntegrableObjectIDs.Keys.Contains(IntegrableObjectType.Devices))
        {
            foreach (var deviceId in areaModelView.IntegrableObjectIDs[IntegrableObjectType.Devices])
            {
                UpdateIntegrationIDDeviceCount(count, deviceId);
            }
        }

        if (areaModelView.IntegrableObjectIDs.Keys.Contains(IntegrableObjectType.HVACComponent))
        {
            foreach (var hvacComponentId in areaModelView.IntegrableObjectIDs[IntegrableObjectType.HVACComponent])
            {
                UpdateIntegrationIDHVACComponentCount(count, hvacComponentId);
            }
        }

        if (areaModelView.IntegrableObjectIDs.Keys.Contains(IntegrableObjectType.ThermostatMode))
        {
            foreach (var thermostatModeId in areaModelView.IntegrableObjectIDs[IntegrableObjectType.ThermostatMode])
            {
                UpdateIntegrationIDThermostatModeCount(count, thermostatModeId);
            }
        }

        if (areaModelView.IntegrableObjectIDs.Keys.Contains(IntegrableObjectType.PartitionWalls))
        {
            foreach (var partitionWallId in areaModelView.IntegrableObjectIDs[IntegrableObjectType.PartitionWalls])
            {
                UpdateIntegrationIDPartitionWallsCount(count, partitionWallId);
            }
        }


        if (areaModelView.IntegrableObjectIDs.Keys.Contains(IntegrableObjectType.Sequences))
        {
            foreach (var sequenceId in areaModelView.IntegrableObjectIDs[IntegrableObjectType.Sequences])
            {
                UpdateIntegrationIDSequenceCount(count, sequenceId);
            }
        }

        if (areaModelView.IntegrableObjectIDs.Keys.Contains(IntegrableObjectType.AreaScenes))
        {
            foreach (var areasceneId in areaModelView.IntegrableObjectIDs[IntegrableObjectType.AreaScenes])
            {
                UpdateIntegrationIDAreaScenesCount(count, areasceneId);
            }
        }
    }

    /// <summary>
    /// Builds a new list on every read, with all enclosures first and then all control stations. It
    /// wraps the list in a read-only collection tied to Area under the name "DeviceGroups".
    /// </summary>
    protected Belridor.Gulliver.DomainObjects.BelridorObservableReadOnlyCollection<Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase> DeviceGroupCollection
    {
        get
        {
            var deviceGroups = new System.Collections.Generic.List<Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase>();

            foreach (Belridor.Gulliver.DomainObjects.Enclosure enclosure in Area.GetEnclosures())
            {
                deviceGroups.Add(enclosure);
            }

            foreach (Belridor.Gulliver.DomainObjects.ControlStation controlStation in Area.GetControlStations())
            {
                deviceGroups.Add(controlStation);
            }

            return new(deviceGroups, Area, "DeviceGroups");
        }
    }

    /// <summary>
    /// Routes a zone added (isAdd true) or removed (isAdd false) to the updaters for its control
    /// type. Control types with no case here, such as TWTLoad, change no counts but still reach the
    /// notification step below.
    /// </summary>
    protected void UpdateLoadTypeCount(Belridor.Gulliver.ModelViews.ZoneModelView zoneModelView, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType controlType, bool isAdd)
    {
        switch (controlType)
        {
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.ContactClosure:
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.NLContactClosure:
                this.UpdateContactClosuresTotalAndActiveCountProperties(zoneModelView, isAdd);
                break;

            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Exhaust:
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Ventilation:
                this.UpdateFanLoadTotalAndActiveCountProperties(zoneModelView, isAdd);
                break;

            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Receptacle:
                this.UpdateReceptacleZoneTotalAndActiveCountProperties(zoneModelView, isAdd);
                break;

            // The lighting-style types update both the zone totals and the touch-zone count. Every
            // other branch updates exactly one set of counts.
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Dimmed:
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.RELAY:
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.ThreeChTuning:
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.NLChroma:
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.NWKDayNight:
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.ExitSelfLuminous:
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.ExitSelfAnimated:
                this.UpdateZoneTotalAndActiveCountProperties(zoneModelView, isAdd);
                this.UpdateTouchZoneCountProperty(zoneModelView, isAdd);
                break;

            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Motor:
                this.UpdateMotorLoadTotalAndActiveCountProperties(zoneModelView, isAdd);
                break;

            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.HeatingVentilationAirConditioning:
                this.UpdateHvacZoneTotalAndActiveCountProperties(zoneModelView, isAdd);
                // HVAC zones also move the descendant HVAC component count by one. The sign
                // follows isAdd, so a removal passes -1.
                UpdateDescendantHvacComponentCount(isAdd ? 1 : -1);
                break;

            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.dmxIntegration:
                this.UpdateDMXIntegrationZoneTotalAndActiveCountProperties(zoneModelView, isAdd);
                break;
        }

        // Runs after the count branch for every control type, including types with no count
        // branch.
        this.RaisePropertyChangedForZoneControlType(controlType);
    }

    /// <summary>
    /// Maps a control type to the Has* property names to announce. Dimmed raises both dimmed and
    /// dimmable, and the chroma-like types also raise dimmable. ThreeChTuning raises only the
    /// 3-channel flag even though it is counted as a lighting zone. ContactClosure, fans,
    /// receptacles, motors, HVAC and DMX integration raise nothing here.
    /// </summary>
    private void RaisePropertyChangedForZoneControlType(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType controlType)
    {
        switch (controlType)
        {
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Dimmed:
                this.OnPropertyChanged("HasDimmedLoad");
                this.OnPropertyChanged("HasDimmableLoad");
                break;

            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.RELAY:
                this.OnPropertyChanged("HasSwitchedLoad");
                break;

            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.NLChroma:
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.NWKDayNight:
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.ExitSelfLuminous:
            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.ExitSelfAnimated:
                this.OnPropertyChanged("HasChromaZone");
                this.OnPropertyChanged("HasDimmableLoad");
                break;

            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.TWTLoad:
                this.OnPropertyChanged("HasWhiteTuneLoad");
                break;

            case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.ThreeChTuning:
                this.OnPropertyChanged("HasDMX3ChannelLoad");
                break;
        }
    }

    /// <summary>
    /// A sensor model view is judged by its own sensor types, and a device is judged true if any of
    /// its sensors is an occupancy/vacancy type. Any other model view gives false.
    /// </summary>
    protected static bool CheckIfOccupancySensor(Belridor.Gulliver.ModelViews.DomainObjectModelViewBase domainObjectModelView)
    {
        if (domainObjectModelView is Belridor.Gulliver.ModelViews.SensorModelView)
        {
            // The `is` check just above guarantees this cast is non-null.
            var sensorModelView = domainObjectModelView as Belridor.Gulliver.ModelViews.SensorModelView;
            return Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypesExtensionMethods.IsOccVacSensor(sensorModelView.SensorInfo.SensorTypes);
        }
        else if (domainObjectModelView is Belridor.Gulliver.ModelViews.DeviceModelViewBase deviceModelViewBase)
        {
            return deviceModelViewBase.SensorModelViewCollection.Any(s => s.SensorTypes.IsOccVacSensor());
        }

        return false;
    }

    /// <summary>
    /// Returns true only for devices whose model has a physical button and that are neither of the
    /// PlaceAssistBase class nor control station devices in the PresentationKey family. Devices
    /// without a physical button always give false.
    /// </summary>
    protected static bool CheckIfQuickTestDevice(Belridor.Gulliver.ModelViews.DeviceModelViewBase device)
    {
        var isQuickTestDevice = false;

        if (device.ModelInfo.HasPhysicalButton)
        {
            if (device.DeviceClassType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass.PlaceAssistBase)
            {
                return isQuickTestDevice;
            }

            if (device is Belridor.Gulliver.ModelViews.ControlStationDeviceModelView controlStationDevice && controlStationDevice.ControlStationDeviceInfo.DeviceFamilyType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceFamily.PresentationKey)
            {
                return isQuickTestDevice;
            }
            else
            {
                isQuickTestDevice = true;
            }
        }

        return isQuickTestDevice;
    }

    /// <summary>
    /// True when GetOccupancySensor finds a sensor. The physical-button rules of
    /// CheckIfQuickTestDevice are not applied here.
    /// </summary>
    protected static bool CheckIfQuickTestDeviceWithOccupancySensor(Belridor.Gulliver.ModelViews.DeviceModelViewBase device)
    {
        return GetOccupancySensor(device) != null;
    }

    /// <summary>
    /// Only ControlStationDeviceModelView instances are searched, so any other device yields null.
    /// The result is the first sensor, in collection order, that passes the sensor branch of
    /// CheckIfOccupancySensor.
    /// </summary>
    protected static Belridor.Gulliver.ModelViews.SensorModelView GetOccupancySensor(Belridor.Gulliver.ModelViews.DeviceModelViewBase device)
    {
        var genericControlStation = device as Belridor.Gulliver.ModelViews.ControlStationDeviceModelView;
        Belridor.Gulliver.ModelViews.SensorModelView occupancySensor = null;

        if (genericControlStation != null)
        {
            occupancySensor = genericControlStation.SensorModelViewCollection.FirstOrDefault(sensorMV => CheckIfOccupancySensor(sensorMV));
        }

        return occupancySensor;
    }

    /// <summary>
    /// Returns false when the device has no control station info.
    /// </summary>
    protected static bool IsWiredDimmer(Belridor.Gulliver.ModelViews.DeviceModelViewBase device)
    {
        if (device.ControlStationDeviceInfo != null && device.ControlStationDeviceInfo.DeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.DeviceType.Dimmer)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false when the device has no enclosure info.
    /// </summary>
    protected static bool IsQedShade(Belridor.Gulliver.ModelViews.DeviceModelViewBase device)
    {
        if (device.EnclosureDeviceInfo != null && device.EnclosureDeviceInfo.EnclosureDeviceType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QEDShade)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A device qualifies only if it passes the entry condition and then survives every exclusion
    /// in order. The exclusions are wired dimmers, devices whose responsible link node is an eBUS
    /// link, QED shades, QP4 devices, devices assigned on a thermostat by
    /// ThirdPartyDeviceModelView's check, and the one excluded ObjectType value.
    /// </summary>
    protected static bool IsDeviceResponsibleForLinkAssignment(DeviceModelViewBase device)
    {
        // Because && binds tighter than ||, the entry condition has two alternatives. One is a
        // device that can be assigned to a link and is assigned. The other requires the
        // product-type check to pass and at least one power-supply link association, with the
        // device being neither a processor nor a device-specific plugin power supply.
        if (device.CanBeAssignedToLink && device.IsAssignedToLink || (Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && device.PowerSupplyLinkAssociationModelViewCollection.Count > 0 && !device.IsProcessor && !device.IsDeviceSpecificPluginPowerSupply))
        {
            if (!IsWiredDimmer(device))
            {
                // A device with no responsible link node passes this test. Only a node whose link
                // type is eBUS excludes the device.
                if (device.LinkNodeResponsibleForLinkAssignment == null || device.LinkNodeResponsibleForLinkAssignment.LinkType != Belridor.Gulliver.InfoObjects.ModelInfo.LinkType.eBUS)
                {
                    if (!IsQedShade(device))
                    {
                        if (device.IsQP4Device)
                        {
                            return false;
                        }
                        else
                        {
                            if (Belridor.Gulliver.ModelViews.ThirdPartyDeviceModelView.IsDeviceAssignedOnPalladiomThermostat(device))
                            {
                                return false;
                            }

                            return device.ObjectType != Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.AqaraCube;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Recurses to the root first and then adds the delta to this area, so every area from here up
    /// to the root receives the same updateCount. Ancestors are changed before descendants.
    /// Example: +2 on a grandchild adds 2 to the grandchild, its parent and the root. A negative
    /// value decrements them all.
    /// </summary>
    public void UpdateProcessorAssignedObjectCount(int updateCount)
    {
        if (!IsRoot)
        {
            ParentAreaModelView.UpdateProcessorAssignedObjectCount(updateCount);
        }

        DescendantAthenaProcessorAssignedObjectCount += updateCount;
    }

    protected void UpdateDescendantCountForHVACAndThermostat()
    {
        // The model view is looked up in ModelViewCache by this.Area. The branches below update
        // that instance, except that the instance-area branch zeroes this object's counters.
        Belridor.Gulliver.ModelViews.AreaModelView areaModelView = Belridor.Gulliver.ModelViews.ModelViewCache.GetModelView<AreaModelView>(this.Area);
        if (areaModelView.IsInstanceArea)
        {
            // The integration IDs are reset, with false passed to each reset, before the counters
            // are zeroed. An instance area therefore ends with all five HVAC, thermostat and shade
            // integration counts at zero.
            ResetIntegrationIdForHVACComponent(areaModelView, false);
            ResetIntegrationIdForThermostatModeComponent(areaModelView, false);
            ResetIntegrationIdForShadeGroup(areaModelView, false);
            this.DescendantThermostatModeComponentCount = 0;
            this.DescendantHvacComponentCount = 0;
            this.DescendantIntegrationIDThermostatModeComponentCount = 0;
            this.DescendantIntegrationIDHvacComponentCount = 0;
            this.DescendantIntegrationIDShadeGroupCount = 0;
            return;
        }

        // When the area has child areas, each child is recomputed from its own collections, one
        // level only, without reading grandchildren. This area's totals then become the sums of
        // those children.
        if (areaModelView.AreaModelViewCollection.Count > 0)
        {
            foreach (Belridor.Gulliver.ModelViews.AreaModelView child in areaModelView.AreaModelViewCollection)
            {
                Belridor.Gulliver.ModelViews.AreaModelView.UpdateHVACAndThermostatModeProperties(child);
            }

            areaModelView.DescendantHvacComponentCount = areaModelView.AreaModelViewCollection.Sum(p => p.DescendantHvacComponentCount);
            areaModelView.DescendantThermostatModeComponentCount = areaModelView.AreaModelViewCollection.Sum(p => p.DescendantThermostatModeComponentCount);
            // These three sums read this object's AreaModelViewCollection, while the two lines
            // above read the cached model view's collection.
            areaModelView.DescendantIntegrationIDThermostatModeComponentCount = AreaModelViewCollection.Sum(p => p.DescendantIntegrationIDThermostatModeComponentCount);
            areaModelView.DescendantIntegrationIDHvacComponentCount = AreaModelViewCollection.Sum(p => p.DescendantIntegrationIDHvacComponentCount);
            areaModelView.DescendantIntegrationIDShadeGroupCount = AreaModelViewCollection.Sum(p => p.DescendantIntegrationIDShadeGroupCount);
        }
        else
        {
            // A leaf area computes its totals directly from its own collections.
            Belridor.Gulliver.ModelViews.AreaModelView.UpdateHVACAndThermostatModeProperties(areaModelView);
        }
    }

    /// <summary>
    /// Sets the thermostat-mode counts from SensorModeManagerCollection and the HVAC counts from
    /// HVACZonesCollection. It sets the shade-group integration count from
    /// DescendantShadeGroupsCollection. Each integration count includes only items with
    /// HasIntegrationId. Example: 3 mode managers, 2 of them with IDs, give a thermostat count of 3
    /// and an integration count of 2.
    /// </summary>
    private static void UpdateHVACAndThermostatModeProperties(Belridor.Gulliver.ModelViews.AreaModelView areaModelView)
    {
        areaModelView.DescendantThermostatModeComponentCount = areaModelView.SensorModeManagerCollection.Count;
        areaModelView.DescendantIntegrationIDThermostatModeComponentCount = areaModelView.SensorModeManagerCollection.Count(s => s.HasIntegrationId);
        areaModelView.DescendantHvacComponentCount = areaModelView.HVACZonesCollection.Count;
        areaModelView.DescendantIntegrationIDHvacComponentCount = areaModelView.HVACZonesCollection.Count(hvac => hvac.HasIntegrationId);
        areaModelView.DescendantIntegrationIDShadeGroupCount = areaModelView.DescendantShadeGroupsCollection.Count(shade => shade.HasIntegrationId);
    }
}
