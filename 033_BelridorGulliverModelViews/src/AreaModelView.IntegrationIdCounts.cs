/*
 * Keeps per-area tallies that climb the area tree. Each Update...Count method records an object id
 * in a per-type set held by the area, moves the matching descendant counter only when that set
 * actually changes, and then repeats the call on the parent area until the root. Reset helpers
 * flip HasIntegrationId on the objects an area holds, and the daylighting and DALI walks call
 * virtual reset hooks on the area and on every ancestor. The runtime commands forward to
 * AreaRuntimeDomainObject and then block for the configured inter-command delay. The
 * Assigned...Type helpers fold one zone at a time into an area-wide summary value, so the result
 * depends on the starting value and on every zone seen so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Project view for an Area
/// </summary>
public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>, IParentModelViewType<DomainModelView, Domain>, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>, ISharedSceneParentModelView
{
    #region Public Method

    /// <summary>
    /// Resets the integration IDs for integrable object.
    /// </summary>
    /// <param name="areaModelView">The area model view.</param>
    /// <param name="objectType">Type of the object.</param>
    /// <param name="value">if set to <c>true</c> [value].</param>
    public static void ResetIntegrationIdsForIntegrableObject(AreaModelView areaModelView, ObjectType objectType, bool value)
    {
        // Dispatches on object type. Any ObjectType other than the eight listed falls through and
        // changes nothing, and no case here calls ResetIntegrationIdForHVACComponent.
        switch (objectType)
        {
            case ObjectType.Zone: ResetIntegrationIdForZones(areaModelView, value); break;
            case ObjectType.AreaScene: ResetIntegrationIdForAreaScene(areaModelView, value); break;
            case ObjectType.ShadeGroup: ResetIntegrationIdForShadeGroup(areaModelView, value); break;
            case ObjectType.Device: ResetIntegrationIdForDevices(areaModelView, value); break;
            case ObjectType.Area: ResetIntegrationIdForLeafAreas(areaModelView, value); break;
            case ObjectType.PartitionWall: ResetIntegrationIdForPartitionWalls(areaModelView, value); break;
            case ObjectType.SensorModeManager: ResetIntegrationIdForThermostatModeComponent(areaModelView, value); break;
            case ObjectType.Sequence: ResetIntegrationIdForSequence(areaModelView, value); break;
        }
    }


    /// <summary>
    /// Resets the integration ids for sequences.
    /// </summary>
    /// <param name="areaModelView">The area model view.</param>
    /// <param name="value">if set to <c>true</c> [value].</param>
    private static void ResetIntegrationIdForSequence(AreaModelView areaModelView, bool value)
    {
        // Only the sequences held directly in this area's SequenceModelViewCollection are touched.
        // The method does not walk child areas, and an empty collection leaves nothing changed.
        foreach (var sequenceModelView in areaModelView.SequenceModelViewCollection)
        {
            sequenceModelView.HasIntegrationId = value;
        }
    }

    /// <summary>
    /// Resets the integration ids for HVAC zones and temperature sensors.
    /// </summary>
    /// <param name="areaModelView">The area model view.</param>
    /// <param name="value">if set to <c>true</c> [value].</param>
    protected static void ResetIntegrationIdForHVACComponent(AreaModelView areaModelView, bool value)
    {
        // HVAC zones and temperature sensors both receive the same value. The two loops are
        // independent, so their order does not matter.
        foreach (var zone in areaModelView.HVACZonesCollection)
            zone.HasIntegrationId = value;

        foreach (var sensor in areaModelView.TempSensorsModelViewCollection)
            sensor.HasIntegrationId = value;
    }

    /// <summary>
    /// Resets the HVAC component integration identifier.
    /// </summary>
    /// <param name="value">if set to <c>true</c> [value].</param>
    public virtual void ResetIntegrationIdForHvacComponent(bool value)
    {
    }

    /// <summary>
    /// Resets the integration ids for all Shades in shadegroup for sunrise sunset integration.
    /// </summary>
    /// <param name="shadeGroupModelView">The shade group model view.</param>
    /// <param name="value">if set to <c>true</c> [value].</param>
    public static void ResetIntegrationIdForAllShadesInShadeGroup(ShadeGroupModelView shadeGroupModelView, bool value)
    {
        // The foreach casts each associated zone to ShadeZoneModelView, so the collection must
        // hold only shade zones. Otherwise the loop throws InvalidCastException at the first other
        // entry, and entries set before that point keep the new value.
        foreach (ShadeZoneModelView shadeZoneModelView in shadeGroupModelView.AssociatedZoneModelViewCollection)
        {
            shadeZoneModelView.HasIntegrationId = value;
        }
    }

    /// <summary>
    /// Set Integration ID values
    /// </summary>
    /// <param name="updateCount">The amount to add to the count</param>
    /// <param name="integrableObjectId">Id of the integrable object</param>
    public void UpdateIntegrationIDZoneCount(int updateCount, uint integrableObjectId)
    {
        // Instance areas keep no id sets. Because the parent call sits inside this block, an
        // instance area also stops the update from reaching its ancestors.
        if (!IsInstanceArea)
        {
            // The per-type id set is created on first use, so a fresh area needs no setup before
            // its first count update.
            if (!IntegrableObjectIDs.ContainsKey(IntegrableObjectType.Zones))
            {
                IntegrableObjectIDs.Add(IntegrableObjectType.Zones, []);
            }

            // Set membership guards the counter: adding an id already in the set, or removing one
            // that is absent, leaves DescendantIntegrationIDZoneCount unchanged. Example: +1 for
            // zone 7 twice gives a count of 1, and a later -1 for zone 7 takes it back to 0. The
            // counter moves by updateCount itself, while the set holds the id once.
            if (updateCount > 0 && !IntegrableObjectIDs[IntegrableObjectType.Zones].Contains(integrableObjectId))
            {
                DescendantIntegrationIDZoneCount += updateCount;
                IntegrableObjectIDs[IntegrableObjectType.Zones].Add(integrableObjectId);
            }
            else if (updateCount < 0 && IntegrableObjectIDs[IntegrableObjectType.Zones].Contains(integrableObjectId))
            {
                DescendantIntegrationIDZoneCount += updateCount;
                _ = IntegrableObjectIDs[IntegrableObjectType.Zones].Remove(integrableObjectId);
            }

            // The call is forwarded even when this level ignored it. Every ancestor checks its own
            // id set, so each area counts an id at most once however often it is reported, and an
            // updateCount of 0 changes nothing anywhere.
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateIntegrationIDZoneCount(updateCount, integrableObjectId);
            }
        }
    }

    /// <summary>
    /// Set Integration ID values
    /// </summary>
    /// <param name="updateCount">The amount to add to the count</param>
    /// <param name="integrableObjectId">Id of the integrable object</param>
    public void UpdateIntegrationIDAreaScenesCount(int updateCount, uint integrableObjectId)
    {
        // Same scheme as the zone count, keyed by IntegrableObjectType.AreaScenes and feeding
        // DescendantIntegrationIDAreaSceneCount.
        if (!IsInstanceArea)
        {
            if (!IntegrableObjectIDs.ContainsKey(IntegrableObjectType.AreaScenes))
            {
                IntegrableObjectIDs.Add(IntegrableObjectType.AreaScenes, []);
            }

            if (updateCount > 0 && !IntegrableObjectIDs[IntegrableObjectType.AreaScenes].Contains(integrableObjectId))
            {
                DescendantIntegrationIDAreaSceneCount += updateCount;
                IntegrableObjectIDs[IntegrableObjectType.AreaScenes].Add(integrableObjectId);
            }
            else if (updateCount < 0 && IntegrableObjectIDs[IntegrableObjectType.AreaScenes].Contains(integrableObjectId))
            {
                DescendantIntegrationIDAreaSceneCount += updateCount;
                _ = IntegrableObjectIDs[IntegrableObjectType.AreaScenes].Remove(integrableObjectId);
            }

            // Climbs one level per call, so the recursion depth equals the area's depth in the
            // tree.
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateIntegrationIDAreaScenesCount(updateCount, integrableObjectId);
            }
        }
    }

    /// <summary>
    /// Set Integration ID values
    /// </summary>
    /// <param name="updateCount">The amount to add to the count</param>
    /// <param name="integrableObjectId">Id of the integrable object</param>
    public void UpdateIntegrationIDPartitionWallsCount(int updateCount, uint integrableObjectId)
    {
        // Partition walls use their own id set, so a partition wall and a zone with the same
        // numeric id are counted independently.
        if (!IsInstanceArea)
        {
            if (!IntegrableObjectIDs.ContainsKey(IntegrableObjectType.PartitionWalls))
            {
                IntegrableObjectIDs.Add(IntegrableObjectType.PartitionWalls, []);
            }

            if (updateCount > 0 && !IntegrableObjectIDs[IntegrableObjectType.PartitionWalls].Contains(integrableObjectId))
            {
                DescendantIntegrationIDPartitionWallsCount += updateCount;
                IntegrableObjectIDs[IntegrableObjectType.PartitionWalls].Add(integrableObjectId);
            }
            else if (updateCount < 0 && IntegrableObjectIDs[IntegrableObjectType.PartitionWalls].Contains(integrableObjectId))
            {
                DescendantIntegrationIDPartitionWallsCount += updateCount;
                _ = IntegrableObjectIDs[IntegrableObjectType.PartitionWalls].Remove(integrableObjectId);
            }

            if (!IsRoot)
            {
                ParentAreaModelView.UpdateIntegrationIDPartitionWallsCount(updateCount, integrableObjectId);
            }
        }
    }

    /// <summary>
    /// Set Integration ID values
    /// </summary>
    /// <param name="updateCount">The amount to add to the count</param>
    /// <param name="integrableObjectId">Id of the integrable object</param>
    public void UpdateIntegrationIDHVACComponentCount(int updateCount, uint integrableObjectId)
    {
        // Temperature sensor devices reach this count through UpdateIntegrationIDDeviceCount, so
        // they share the HVACComponent id set and DescendantIntegrationIDHvacComponentCount.
        if (!IsInstanceArea)
        {
            if (!IntegrableObjectIDs.ContainsKey(IntegrableObjectType.HVACComponent))
            {
                IntegrableObjectIDs.Add(IntegrableObjectType.HVACComponent, []);
            }

            if (updateCount > 0 && !IntegrableObjectIDs[IntegrableObjectType.HVACComponent].Contains(integrableObjectId))
            {
                DescendantIntegrationIDHvacComponentCount += updateCount;
                IntegrableObjectIDs[IntegrableObjectType.HVACComponent].Add(integrableObjectId);
            }
            else if (updateCount < 0 && IntegrableObjectIDs[IntegrableObjectType.HVACComponent].Contains(integrableObjectId))
            {
                DescendantIntegrationIDHvacComponentCount += updateCount;
                _ = IntegrableObjectIDs[IntegrableObjectType.HVACComponent].Remove(integrableObjectId);
            }

            if (!IsRoot)
            {
                ParentAreaModelView.UpdateIntegrationIDHVACComponentCount(updateCount, integrableObjectId);
            }
        }
    }

    /// <summary>
    /// Set Integration ID values
    /// </summary>
    /// <param name="updateCount">The amount to add to the count</param>
    /// <param name="integrableObjectId">Id of the integrable object</param>
    public void UpdateIntegrationIDThermostatModeCount(int updateCount, uint integrableObjectId)
    {
        // Thermostat mode ids live in their own set, and their counter is
        // DescendantIntegrationIDThermostatModeComponentCount.
        if (!IsInstanceArea)
        {
            if (!IntegrableObjectIDs.ContainsKey(IntegrableObjectType.ThermostatMode))
            {
                IntegrableObjectIDs.Add(IntegrableObjectType.ThermostatMode, []);
            }

            if (updateCount > 0 && !IntegrableObjectIDs[IntegrableObjectType.ThermostatMode].Contains(integrableObjectId))
            {
                DescendantIntegrationIDThermostatModeComponentCount += updateCount;
                IntegrableObjectIDs[IntegrableObjectType.ThermostatMode].Add(integrableObjectId);
            }
            else if (updateCount < 0 && IntegrableObjectIDs[IntegrableObjectType.ThermostatMode].Contains(integrableObjectId))
            {
                DescendantIntegrationIDThermostatModeComponentCount += updateCount;
                _ = IntegrableObjectIDs[IntegrableObjectType.ThermostatMode].Remove(integrableObjectId);
            }

            if (!IsRoot)
            {
                ParentAreaModelView.UpdateIntegrationIDThermostatModeCount(updateCount, integrableObjectId);
            }
        }
    }

    /// <summary>
    /// Set Integration ID values
    /// </summary>
    /// <param name="updateCount">The amount to add to the count</param>
    /// <param name="integrableObjectId">Id of the integrable object</param>
    public void UpdateIntegrationIDShadeGroupCount(int updateCount, uint integrableObjectId)
    {
        // Shade-group ids are recorded in the set keyed IntegrableObjectType.Shades, and the
        // counter is DescendantIntegrationIDShadeGroupCount.
        if (!IsInstanceArea)
        {
            if (!IntegrableObjectIDs.ContainsKey(IntegrableObjectType.Shades))
            {
                IntegrableObjectIDs.Add(IntegrableObjectType.Shades, []);
            }

            if (updateCount > 0 && !IntegrableObjectIDs[IntegrableObjectType.Shades].Contains(integrableObjectId))
            {
                DescendantIntegrationIDShadeGroupCount += updateCount;
                IntegrableObjectIDs[IntegrableObjectType.Shades].Add(integrableObjectId);
            }
            else if (updateCount < 0 && IntegrableObjectIDs[IntegrableObjectType.Shades].Contains(integrableObjectId))
            {
                DescendantIntegrationIDShadeGroupCount += updateCount;
                _ = IntegrableObjectIDs[IntegrableObjectType.Shades].Remove(integrableObjectId);
            }

            if (!IsRoot)
            {
                ParentAreaModelView.UpdateIntegrationIDShadeGroupCount(updateCount, integrableObjectId);
            }
        }
    }

    /// <summary>
    /// Set Integration ID values
    /// </summary>
    /// <param name="updateCount">The amount to add to the count</param>
    /// <param name="device">Device whose count needs to be updated</param>
    public void UpdateIntegrationIDDeviceCount(int updateCount, DeviceModelViewBase device)
    {
        // Audio and audio-tabletop devices never count. Temperature sensors count as HVAC
        // components, temperature keypads and tabletops count nowhere here, and every other class
        // counts as a device. Both calls go through the AreaModelView member of this instance.
        if (device.DeviceClassType != DeviceClass.Audio && device.DeviceClassType != DeviceClass.AudioTabletop)
        {
            if (device.DeviceClassType == DeviceClass.TemperatureSensor)
            {
                this.AreaModelView.UpdateIntegrationIDHVACComponentCount(updateCount, device.Id);
            }
            else if (device.DeviceClassType != DeviceClass.TemperatureSeeTouchTabletop && device.DeviceClassType != DeviceClass.TemperatureSeeTouchKeypad)
            {
                this.AreaModelView.UpdateIntegrationIDDeviceCount(updateCount, device.Id);
            }
        }
    }

    /// <summary>
    /// Set Integration ID values
    /// </summary>
    /// <param name="updateCount">The amount to add to the count</param>
    /// <param name="integrableObjectId">int object Id of device</param>
    protected void UpdateIntegrationIDDeviceCount(int updateCount, uint integrableObjectId)
    {
        // Takes a raw id after the class filtering done in the public overload, and records it in
        // the set keyed Devices.
        if (!IsInstanceArea)
        {
            if (!IntegrableObjectIDs.ContainsKey(IntegrableObjectType.Devices))
            {
                IntegrableObjectIDs.Add(IntegrableObjectType.Devices, []);
            }

            if (updateCount > 0 && !IntegrableObjectIDs[IntegrableObjectType.Devices].Contains(integrableObjectId))
            {
                DescendantIntegrationIDDeviceCount += updateCount;
                IntegrableObjectIDs[IntegrableObjectType.Devices].Add(integrableObjectId);
            }
            else if (updateCount < 0 && IntegrableObjectIDs[IntegrableObjectType.Devices].Contains(integrableObjectId))
            {
                DescendantIntegrationIDDeviceCount += updateCount;
                _ = IntegrableObjectIDs[IntegrableObjectType.Devices].Remove(integrableObjectId);
            }

            // The recursion passes only the id, so ancestors do not repeat the device-class
            // filtering.
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateIntegrationIDDeviceCount(updateCount, integrableObjectId);
            }
        }
    }


    /// <summary>
    /// Tallies areas with a BACnet id. Unlike the integration-id counters, it has no instance-area
    /// check, so instance areas take part and pass the update upward. It uses
    /// IdCollectionOfAreasHavingBACnetID directly, which is not created on demand and so must
    /// already exist.
    /// </summary>
    public void UpdateCountOfAreaHavingBACnetId(int updateCount, uint bacnetAssignableObjectId)
    {
        // Same membership guard as the integration-id counters: a repeated add or an unmatched
        // remove leaves DescendantAreasHavingBACnetIDCount as it is, though the call still goes to
        // the parent.
        if (updateCount > 0 && !IdCollectionOfAreasHavingBACnetID.Contains(bacnetAssignableObjectId))
        {
            DescendantAreasHavingBACnetIDCount += updateCount;
            IdCollectionOfAreasHavingBACnetID.Add(bacnetAssignableObjectId);
        }
        else if (updateCount < 0 && IdCollectionOfAreasHavingBACnetID.Contains(bacnetAssignableObjectId))
        {
            DescendantAreasHavingBACnetIDCount += updateCount;
            IdCollectionOfAreasHavingBACnetID.Remove(bacnetAssignableObjectId);
        }

        if (!IsRoot)
        {
            ParentAreaModelView.UpdateCountOfAreaHavingBACnetId(updateCount, bacnetAssignableObjectId);
        }
    }

    /// <summary>
    /// Set Integration ID values
    /// </summary>
    /// <param name="updateCount">The amount to add to the count</param>
    /// <param name="integrableObjectId">Area Id</param>
    public void UpdateIntegrationIDAreaCount(int updateCount, uint integrableObjectId)
    {
        // Area ids follow the zone scheme, and each ancestor records the area id in its own Areas
        // set.
        if (!IsInstanceArea)
        {
            if (!IntegrableObjectIDs.ContainsKey(IntegrableObjectType.Areas))
            {
                IntegrableObjectIDs.Add(IntegrableObjectType.Areas, []);
            }

            if (updateCount > 0 && !IntegrableObjectIDs[IntegrableObjectType.Areas].Contains(integrableObjectId))
            {
                DescendantIntegrationIDAreaCount += updateCount;
                IntegrableObjectIDs[IntegrableObjectType.Areas].Add(integrableObjectId);
            }
            else if (updateCount < 0 && IntegrableObjectIDs[IntegrableObjectType.Areas].Contains(integrableObjectId))
            {
                DescendantIntegrationIDAreaCount += updateCount;
                _ = IntegrableObjectIDs[IntegrableObjectType.Areas].Remove(integrableObjectId);
            }
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateIntegrationIDAreaCount(updateCount, integrableObjectId);
            }
        }
    }

    /// <summary>
    /// Sequence counterpart of the other integration-id counters. It uses a lazily created
    /// Sequences set and a membership-guarded DescendantIntegrationIDSequenceCount, and it forwards
    /// to the parent unless this area is the root or an instance area.
    /// </summary>
    public void UpdateIntegrationIDSequenceCount(int updateCount, uint integrableObjectId)
    {
        if (!IsInstanceArea)
        {
            if (!IntegrableObjectIDs.ContainsKey(IntegrableObjectType.Sequences))
            {
                IntegrableObjectIDs.Add(IntegrableObjectType.Sequences, []);
            }

            if (updateCount > 0 && !IntegrableObjectIDs[IntegrableObjectType.Sequences].Contains(integrableObjectId))
            {
                DescendantIntegrationIDSequenceCount += updateCount;
                IntegrableObjectIDs[IntegrableObjectType.Sequences].Add(integrableObjectId);
            }
            else if (updateCount < 0 && IntegrableObjectIDs[IntegrableObjectType.Sequences].Contains(integrableObjectId))
            {
                DescendantIntegrationIDSequenceCount += updateCount;
                _ = IntegrableObjectIDs[IntegrableObjectType.Sequences].Remove(integrableObjectId);
            }

            if (!IsRoot)
            {
                ParentAreaModelView.UpdateIntegrationIDSequenceCount(updateCount, integrableObjectId);
            }
        }
    }

    /// <summary>
    /// Updates the target set point.
    /// </summary>
    /// <param name="value">The value.</param>
    public void UpdateTargetSetPoint(uint value)
    {
        // Writes the value to the setpoint selected by Area.ActiveTargetSetPoint through the
        // runtime object.
        AreaRuntimeDomainObject.SetTargetSetpointValue(Area.ActiveTargetSetPoint, value, 0);
        // Blocks the calling thread for DelayBetweenCommands after every command, so back-to-back
        // calls are spaced by at least that delay. A caller on the UI thread stalls for the same
        // time.
        Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
    }

    /// <summary>
    /// updates Descendant sensor assigned daylightable count upto root
    /// </summary>
    public void UpdateDescendantSensorAssignedDaylightableCountProperty(IDaylightableModelView daylightableModelView)
    {
        // The reset hook runs on this area first. In this class the hook does nothing, so the walk
        // only has effect where a derived area overrides it.
        this.ResetDescendantSensorAssignedSwitchLegCountProperty(daylightableModelView);

        if (!IsRoot)
        {
            AreaModelView? areaModelView = this.ParentModelView as AreaModelView;

            // The loop ends at the first parent that is not an AreaModelView, not at IsRoot. Each
            // ancestor's call also walks its own ancestors, so hooks higher up run more than once.
            // With C under B under root A (whose parent is not an area), calling on C resets C
            // once, B once and A twice, so overrides must give the same result when repeated.
            while (areaModelView != null)
            {
                areaModelView.UpdateDescendantSensorAssignedDaylightableCountProperty(daylightableModelView);
                areaModelView = areaModelView.ParentModelView as AreaModelView;
            }
        }
    }

    public void UpdateDescendantInFixtureDaylightingZonableCountProperty()
    {
        // Same self-then-ancestors walk as the daylightable count, calling
        // ResetDescendantInFixtureDaylightingZonableCountProperty at each level, with the same
        // repeated calls higher up.
        this.ResetDescendantInFixtureDaylightingZonableCountProperty();

        if (!IsRoot)
        {
            AreaModelView? areaModelView = this.ParentModelView as AreaModelView;

            while (areaModelView != null)
            {
                areaModelView.UpdateDescendantInFixtureDaylightingZonableCountProperty();
                areaModelView = areaModelView.ParentModelView as AreaModelView;
            }
        }
    }

    public void UpdateDescendantInFixtureDaylightingProgrammedZonableCountProperty()
    {
        // Same walk for the programmed in-fixture count. The hook it calls is empty in this class.
        this.ResetDescendantInFixtureDaylightingProgrammedZonableCountProperty();

        if (!IsRoot)
        {
            AreaModelView areaModelView = ParentModelView as AreaModelView;

            while (areaModelView != null)
            {
                areaModelView.UpdateDescendantInFixtureDaylightingProgrammedZonableCountProperty();
                areaModelView = areaModelView.ParentModelView as AreaModelView;
            }
        }
    }

    public void UpdateDescendantDaliGroupAssignedZonableCountProperty(IZonableModelView zonableModelView)
    {
        // Every level's reset hook receives the same zonable object that changed, through the same
        // self-then-ancestors walk.
        this.ResetDescendantDaliGroupAssignedZonableCountProperty(zonableModelView);
        if (!IsRoot)
        {
            var areaModelView = this.ParentModelView as AreaModelView;

            while (areaModelView != null)
            {
                areaModelView.UpdateDescendantDaliGroupAssignedZonableCountProperty(zonableModelView);
                areaModelView = areaModelView.ParentModelView as AreaModelView;
            }
        }
    }


    /// <summary>
    /// Resets Descendant sensor assigned daylightable count.
    /// </summary>
    public virtual void ResetDescendantSensorAssignedSwitchLegCountProperty(IDaylightableModelView daylightableModelView)
    {
    }

    /// <summary>
    /// Empty in this class. It is called on this area and its ancestors by
    /// UpdateDescendantInFixtureDaylightingZonableCountProperty.
    /// </summary>
    public virtual void ResetDescendantInFixtureDaylightingZonableCountProperty()
    {
    }

    /// <summary>
    /// Empty in this class. It is called on this area and its ancestors by
    /// UpdateDescendantInFixtureDaylightingProgrammedZonableCountProperty.
    /// </summary>
    public virtual void ResetDescendantInFixtureDaylightingProgrammedZonableCountProperty()
    {
    }

    /// <summary>
    /// Empty in this class. It is called on this area and its ancestors by
    /// UpdateDescendantDaliGroupAssignedZonableCountProperty.
    /// </summary>
    public virtual void ResetDescendantDaliGroupAssignedZonableCountProperty(IZonableModelView zonableModelView)
    {
    }

    /// <summary>
    /// To update DescendantSensorAssignedSwitchLegCount value from child area when
    /// Daylightable load is assigned/unassigned to Sensor. This should update
    /// all parent areas
    /// </summary>
    /// <param name="updateCount">The amount to add to the count</param>
    public void UpdateDescendantSensorAssignedSwitchLegCount(int updateCount)
    {
        // Adds updateCount at every level up to the root with no id tracking, so a repeated call
        // for the same load is counted again. There is no instance-area check, so instance areas
        // pass it on as well.
        DescendantSensorAssignedSwitchLegCount += updateCount;
        if (!IsRoot)
        {
            ParentAreaModelView.UpdateDescendantSensorAssignedSwitchLegCount(updateCount);
        }
    }

    public void UpdateDescendantDaliGroupAssignedZonableCount(int updateCount)
    {
        // DALI counterpart: plain addition at each level up to the root, with no id set and no
        // instance-area check.
        DescendantDaliGroupAssignedZonableCount += updateCount;
        if (!IsRoot)
        {
            ParentAreaModelView.UpdateDescendantDaliGroupAssignedZonableCount(updateCount);
        }
    }

    /// <summary>
    /// Gets the selected index value from child area and sets it in the parent area.
    /// </summary>
    /// <param name="selectedIndex">Index of the selected row.</param>
    public void UpdateSelectedRowIndex(int selectedIndex)
    {
        // int.MinValue marks that no child has reported yet. The first report is taken as is, and
        // a first report of -1 already means varying.
        if (SelectedRowIndex == int.MinValue)
        {
            SelectedRowIndex = selectedIndex;
            IsVaryingRowIndex = selectedIndex == -1 ? true : false;
        }
        else if (selectedIndex != int.MinValue && SelectedRowIndex != selectedIndex)
        {
            SelectedRowIndex = -1;
            IsVaryingRowIndex = true;
        }
    }

    /// <summary>
    /// Sends the Lights In The Area To Load State.
    /// </summary>
    /// <param name="level">The dimming level-null for to command lights to the status they each were in before the last room ON.</param>
    /// <param name="fadeTime"> The clockwork fade time.</param>
    /// <param name="delay">The clockwork delay time.</param>
    /// <param name="chromaticityX">Single Load Explicit - CIE x - value (Chroma).</param>
    /// <param name="chromaticityY">Single Load Explicit - CIE y - value (Chroma).</param>
    /// <param name="vibrancy">Single Load Explicit - Mixing (Chroma).</param>
    /// <param name="warmDimCurveId">Single Load Explicit - Warm Dim Curve - value (Chroma).</param>
    /// <param name="cct">Single Load Explicit - Correlated Color Temperature - value (Chroma).</param>
    public void SendLightsToState(ushort? level, ushort fadeTime, ushort delay,
        double? chromaticityX, double? chromaticityY, byte? vibrancy, int? warmDimCurveId, ushort? cct)
    {
        // All arguments pass straight to GoToLoadState, and the nullable chroma values are
        // forwarded as null when not given.
        AreaRuntimeDomainObject.GoToLoadState(level, fadeTime, delay, chromaticityX, chromaticityY,
                                                                        vibrancy, warmDimCurveId, cct);
        // Applies the same pacing delay as the setpoint command, after the command is sent.
        System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
    }

    /// <summary>
    /// Set Daylighting State like Enable/Disable/Countdown/ Override
    /// </summary>
    /// <param name="daylightingState">Daylighting State</param>
    public void SetDaylightingState(DaylightingStateEnum daylightingState)
    {
        // The state is sent by assigning the runtime object's property, followed by the same
        // blocking delay.
        AreaRuntimeDomainObject.DaylightingState = daylightingState;
        System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
    }

    /// <summary>
    /// Set Daylighting State like Enable/Disable
    /// </summary>
    /// <param name="daylightingHyperionEnableStateEnum">Daylighting State</param>
    public void SetDaylightingHyperionEnableState(Infrastructure.DomainObjectFramework.HyperionEnableStateEnum daylightingHyperionEnableStateEnum)
    {
        // Sets HyperionEnableState on the runtime object, then waits the configured delay like the
        // other commands.
        AreaRuntimeDomainObject.HyperionEnableState = daylightingHyperionEnableStateEnum;
        System.Threading.Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
    }

    /// <summary>
    /// Performance Improvisation - Load the Assignable Controller assigned devices count.
    /// Without initiating the CollectionConatiner in child node devices loaded at first time
    /// </summary>
    public void SetupAreaAssignableObjectsForLinkAssignment()
    {
        // A switch leg counts when it has a controller assigned and a load type that is not a
        // shade type. For example, three legs with controllers, one of which drives a shade, give
        // 2. A null collection is skipped and leaves the previous count.
        if (SwitchLegModelViewCollection != null)
        {
            //Loading Switch pack Filtered collection to the Switch assignable count variable.
            AssignedSwitchLegObjectCount = SwitchLegModelViewCollection.Where(switchModelView => switchModelView.SwitchLegControllerAssignedTo != null
                                            && !switchModelView.LoadType.IsShadeLoadType()).ToList().Count;
        }
        // A zone counts when it has at least one associated zone control UI. This count and the
        // switch-leg count are assigned outright, so repeating the setup gives the same values.
        if (ZoneModelViewCollection != null)
        {
            //Loading Zones Filtered collection to the Zone assignable count variable.
            AssignedZoneObjectCount = ZoneModelViewCollection.Where(zoneModelView => zoneModelView.AssociatedZoneControlUIModelViewCollection.Count > 0).ToList().Count;
        }

        // The smart lamp and emitter loaders are empty in this class, so they only do work in
        // derived areas that override them.
        LoadSmartLampCollection();
        LoadEmitterCollection();
        UpdateAssignedSensorObjectCount();

        // The keypad and sensor counts below are added to with increment true, not assigned.
        // Running the setup twice without clearing AssignedSeeTempKeypadCount and
        // AssignedTempSensorCount adds the same devices again.
        if (ControlStationModelViewCollection != null)
        {
            UpdateAssignedCountsForSeeTempKeypadsAndTempSensors(ControlStationModelViewCollection, true);
            UpdateAssignedWiredDimmersCount(ControlStationModelViewCollection);
        }
    }

    /// <summary>
    /// Empty hook called from SetupAreaAssignableObjectsForLinkAssignment; it does nothing in this
    /// class.
    /// </summary>
    internal virtual void LoadSmartLampCollection()
    {
    }

    /// <summary>
    /// Empty hook called from SetupAreaAssignableObjectsForLinkAssignment right after the smart
    /// lamp loader; it does nothing in this class.
    /// </summary>
    internal virtual void LoadEmitterCollection()
    {
    }

    public void SetupAreaForLinkAssignment()
    {
        // Hands each device group to the virtual overload, which does nothing in this class. An
        // empty DeviceGroupModelViewCollection makes the call a no-op.
        foreach (var deviceGroup in DeviceGroupModelViewCollection)
        {
            SetupAreaForLinkAssignment(deviceGroup);
        }
    }

    public virtual void SetupAreaForLinkAssignment(DeviceGroupModelViewBase deviceGroup)
    {
    }

    /// <summary>
    /// Performance Improvisation - On child devices selection changes or on the add BLink node to area
    /// this method will get loaded for Sensor and/or TempSensors count  for the area
    /// </summary>
    /// <param name="devices">The devices.</param>
    /// <param name="increment">if set to <c>true</c> [increment].</param>
    protected void UpdateAssignedCountsForSeeTempKeypadsAndTempSensors(IEnumerable<DeviceModelViewBase> devices, bool increment)
    {
        // Only temperature keypads, temperature tabletops and temperature sensors matter; all
        // other devices are passed over without effect.
        foreach (DeviceModelViewBase seeTouchKeypad in devices)
        {
            if (seeTouchKeypad.DeviceClassType == DeviceClass.TemperatureSeeTouchKeypad || seeTouchKeypad.DeviceClassType == DeviceClass.TemperatureSeeTouchTabletop)
            {
                // A temperature keypad or tabletop counts only when it has a zone control UI and
                // the first one has an assigned zone; later entries are not examined. The Count
                // check comes first, so the [0] index is never reached on an empty collection.
                if (seeTouchKeypad.ZoneControlUIModelViewCollection.Count > 0 && seeTouchKeypad.ZoneControlUIModelViewCollection[0].AssignedZone != null)
                {
                    // increment false subtracts 1 for the same test. Calling with false after true
                    // on the same devices therefore restores the count, provided their assignments
                    // have not changed in between.
                    AssignedSeeTempKeypadCount += increment == true ? 1 : -1;
                }
            }
            else if (seeTouchKeypad.DeviceClassType == DeviceClass.TemperatureSensor)
            {
                // Every TemperatureSensor device must be a ControlStationDeviceModelView.
                // Otherwise the as-cast yields null and the member access throws
                // NullReferenceException. The sensor counts when it has any device association.
                if ((seeTouchKeypad as ControlStationDeviceModelView).SensorModelView.DeviceSensorAssociationModelView.Any())
                {
                    AssignedTempSensorCount += increment == true ? 1 : -1;
                }
            }
        }
    }

    /// <summary>
    /// Performance Improvisation - On child devices selection changes or on the add BLink node to area
    /// this method will get loaded for Sensor and/or TempSensors count  for the area
    /// </summary>
    /// <param name="controlStations">The control stations.</param>
    /// <param name="increment">if set to <c>true</c> [increment].</param>
    protected void UpdateAssignedCountsForSeeTempKeypadsAndTempSensors(IEnumerable<ControlStationModelView> controlStations, bool increment)
    {
        foreach (ControlStationModelView controlStationModelView in controlStations)
        {
            // Flattens control stations into their devices and applies the same increment or
            // decrement to each.
            UpdateAssignedCountsForSeeTempKeypadsAndTempSensors(controlStationModelView.DeviceModelViewCollection, increment);
        }
    }

    /// <summary>
    /// Performance Improvisation - Controlstation selection change or add BlinkNode change to update
    /// Wired Dimmers count for the Area.
    /// </summary>
    /// <param name="controlStationModelViewCollection">list of controlStationModelView</param>
    protected void UpdateAssignedWiredDimmersCount(ControlStationModelViewCollection controlStationModelViewCollection)
    {
        foreach (ControlStationModelView controlStationModelView in controlStationModelViewCollection)
        {
            foreach (DeviceModelViewBase deviceModelViewBase in controlStationModelView.DeviceModelViewCollection)
            {
                // IsWiredDimmerWithLinkNode guarantees at least one link node, which makes the [0]
                // access below valid.
                if (IsWiredDimmerWithLinkNode(deviceModelViewBase))
                {
                    // Only the first link node decides. A wired dimmer whose first link node is
                    // assigned leads to one call with 1, and nothing is subtracted here.
                    if (deviceModelViewBase.LinkNodeModelViewCollection[0].LinkAssignedTo != null)
                    {
                        UpdateAssignedWiredDimmerCount(1);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Check whether the device is WiredDimmer and having LinkNode.
    /// </summary>
    /// <param name="device">device model view</param>
    /// <returns>true if wired dimmer with link node</returns>
    protected static bool IsWiredDimmerWithLinkNode(DeviceModelViewBase device)
    {
        // Short-circuits, so LinkNodeModelViewCollection is read only for devices that
        // IsWiredDimmer accepts.
        return IsWiredDimmer(device) && device.LinkNodeModelViewCollection.Count != 0;
    }

    /// <summary>
    /// Resets the touch screen zone UI and shade group UI count.
    /// This is called on the add/remove of the ControlStation/ Device to Area.
    /// </summary>
    /// <param name="objectType">Type of the object.</param>
    public void ResetTouchScreenZoneUIAndShadeGroupUICount(ObjectType objectType)
    {
        // Only zone and shade-group types clear a counter, and every other ObjectType leaves both
        // counters untouched. The counter is set to zero, not recomputed.
        switch (objectType)
        {
            case ObjectType.Zone: DescendantTouchScreenZoneUICount = 0; break;
            case ObjectType.ShadeGroup: DescendantTouchScreenShadeGroupUICount = 0; break;
        }
    }

    /// <summary>
    /// Updates the assigned contact closure type for zones based on ControlType.
    /// </summary>
    /// <param name="zoneModelViewCollection">The zone model view collection.</param>
    protected void UpdateAssignedContactClosureTypeForZones(IEnumerable<ZoneModelView> zoneModelViewCollection)
    {
        // Trace: no Velbus zone gives Round_RhinoUp whatever VelbusNoDetent zones exist, and an
        // empty collection lands here too. At least one Velbus zone and no VelbusNoDetent zone
        // gives Round_NoDetent, and at least one of each gives Round_NoDetent_RhinoUp. The
        // collection may be enumerated twice.
        if (zoneModelViewCollection.FirstOrDefault(zone => zone.ControlType == ControlType.Velbus) == null)
        {
            AssignedContactClosureType = AssignLoadType.Round_RhinoUp;
        }
        else if (zoneModelViewCollection.FirstOrDefault(zone => zone.ControlType == ControlType.VelbusNoDetent) == null)
        {
            AssignedContactClosureType = AssignLoadType.Round_NoDetent;
        }
        else
        {
            AssignedContactClosureType = AssignLoadType.Round_NoDetent_RhinoUp;
        }
    }

    /// <summary>
    /// Updates the assigned fan load type for zones based on ControlType.
    /// </summary>
    /// <param name="zoneModelView">The zone model view.</param>
    protected void UpdateAssignedFanLoadTypeForZones(ZoneModelView zoneModelView)
    {
        // Folds one zone into AssignedFanLoadType. Zones of other control types leave it
        // unchanged, so calling this for every zone in turn builds the area value.
        switch (zoneModelView.ControlType)
        {
            case ControlType.FourSpeedFan:
                // For a four-speed zone, FourSpeedFan and OnOff stay, NonDim becomes OnOff, and
                // anything else becomes FourSpeedFan. Example: starting from NonDim, a four-speed
                // zone gives OnOff, and a later three-speed zone then gives FourSpeedFan.
                if (AssignedFanLoadType != AssignLoadType.FourSpeedFan && AssignedFanLoadType != AssignLoadType.OnOff)
                {
                    if (AssignedFanLoadType == AssignLoadType.NonDim)
                    {
                        AssignedFanLoadType = AssignLoadType.OnOff;
                    }
                    else
                    {
                        AssignedFanLoadType = AssignLoadType.FourSpeedFan;
                    }
                }
                break;

            case ControlType.ThreeSpeedFan:
                // For a three-speed zone, FourSpeedFan and ThreeSpeedFan stay, NonDim becomes
                // ThreeSpeedFan, and anything else, OnOff included, becomes FourSpeedFan.
                if (AssignedFanLoadType != AssignLoadType.FourSpeedFan && AssignedFanLoadType != AssignLoadType.ThreeSpeedFan)
                {
                    if (AssignedFanLoadType == AssignLoadType.NonDim)
                    {
                        AssignedFanLoadType = AssignLoadType.ThreeSpeedFan;
                    }
                    else
                    {
                        AssignedFanLoadType = AssignLoadType.FourSpeedFan;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Updates the assigned load type for zones based on ControlType else In Case Of mixed It should be blend
    /// else in no zone type is mached then based on ramping type it should be ramped
    /// </summary>
    /// <param name="zoneModelView">The zone model view.</param>
    protected void UpdateAssignedLoadTypeForZones(ZoneModelView zoneModelView)
    {
        // Only the five phase-type loads and AutoELV affect AssignedLoadType. Other zone load
        // types fall through and leave it unchanged.
        switch (zoneModelView.AssignedLoadType)
        {
            case AssignLoadType.magneticLV_ELV:
            case AssignLoadType.forwardPhase:

            case AssignLoadType.Magnetic_low_voltage_EQ:
            case AssignLoadType.Magnetic_low_voltage_BK:
            case AssignLoadType.forwardPhase_BK:
                {
                    // mixed is final and a matching type changes nothing. From NonDim the zone's
                    // type is adopted, and any other current value becomes mixed. Example: NonDim,
                    // then a forwardPhase zone gives forwardPhase, then a magneticLV_ELV zone
                    // gives mixed, and later zones keep mixed.
                    if (AssignedLoadType != AssignLoadType.Mixed && AssignedLoadType != zoneModelView.AssignedLoadType)
                    {
                        if (AssignedLoadType == AssignLoadType.NonDim)
                        {
                            this.SetAssignedLoadType(zoneModelView.AssignedLoadType);
                        }
                        else
                        {
                            this.SetAssignedLoadType(AssignLoadType.Mixed);
                        }
                    }
                }
                break;

            case AssignLoadType.AutoELV:
                {
                    // An AutoELV zone only replaces NonDim and is ignored against any other
                    // current value, so the result depends on zone order. AutoELV then
                    // forwardPhase gives mixed, while forwardPhase then AutoELV stays
                    // forwardPhase.
                    if (AssignedLoadType == AssignLoadType.NonDim)
                    {
                        this.SetAssignedLoadType(AssignLoadType.AutoELV);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// This will update the Seetempkeypad count for the Area modelview
    /// </summary>
    /// <param name="count">counter value for Seetempkeypad</param>
    public void UpdateAssignedSeeTempKeypadsCount(int count)
    {
        // Adds count to this area only. Unlike the descendant counters, it is not passed to the
        // parent and no id is tracked, so the caller must not report the same keypad twice.
        AssignedSeeTempKeypadCount += count;
    }
    #endregion
}
