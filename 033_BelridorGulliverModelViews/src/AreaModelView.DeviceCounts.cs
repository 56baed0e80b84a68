/*
 * Keeps an area's running tallies (devices, ballasts, shades, sensors, programmed objects,
 * template and link counts) up to date by applying signed deltas and forwarding most of them up
 * the parent area chain, so each ancestor holds the total for its whole subtree. It also
 * recalculates the device response status when devices are missing from the database, walking from
 * the changed area toward the root so each parent sees its children's refreshed state. It sorts
 * zones into HVAC, shade and general lists by control type. It also counts assigned devices on
 * demand and proposes the next name for a new area, keypad or occupancy group. Callers pass a
 * positive delta on add or activate and a matching negative delta on remove or deactivate, or the
 * totals drift.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;


namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents a way to manage a specific Area
    /// </summary>
    public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>, IParentModelViewType<DomainModelView, Domain>, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>, ISharedSceneParentModelView
    {
        /// <summary>
        /// Update the Assigned Sensor Object Count for this AreaModelView
        /// </summary>
        public void UpdateAssignedSensorObjectCount()
        {
            // A null or empty combined sensor collection leaves AssignedSensorObjectCount at its
            // previous value rather than resetting it to zero.
            if (SensorsAndCSDSensorsModelViewCollection != null && SensorsAndCSDSensorsModelViewCollection.Count != 0)
            {
                // Design-tool products count a sensor if it has a connection assigned or at least
                // one device-sensor association; other products fall through to the next count.
                if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
                {
                    // This is a full recount that replaces the value, unlike the delta-based
                    // updates below, so calling it twice gives the same result.
                    AssignedSensorObjectCount =
                    SensorsAndCSDSensorsModelViewCollection.Count(sensorModelView => sensorModelView.IsSensorConnectionAssigned || sensorModelView.DeviceSensorAssociationModelView.Any());
                    return;
                }
                // Outside the design tool only SensorModelView entries of
                // SensorModelViewCollection count, and only those whose SensorConnectionAssignedTo
                // is set.
                AssignedSensorObjectCount = SensorModelViewCollection.OfType<SensorModelView>().Where(sensorModelView => sensorModelView.SensorConnectionAssignedTo != null).ToList().Count;
            }
        }

        /// <summary>
        /// Update the Assigned Shades Count for this AreaModelView
        /// </summary>
        public void UpdateAssignedShadesCountBy(int assignedCount)
        {
            // Adds the signed delta here, then repeats it in every ancestor, so a shade assigned
            // in a room raises the room, floor and building totals by one each.
            DescendantAssignedShadesCount += assignedCount;
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateAssignedShadesCountBy(assignedCount);
            }
        }

        /// <summary>
        /// Update the assigned temp sensor count for this model view.
        /// </summary>
        /// <param name="count">The new count.</param>
        public void UpdateAssignedTempSensorCount(int count)
        {
            // The argument is added to the current value, not stored as a new count, so callers
            // pass +1 or -1; this counter is not forwarded to parent areas.
            AssignedTempSensorCount += count;
        }

        /// <summary>
        /// Update the assigned wired dimmer count for this model view.
        /// </summary>
        /// <param name="count">The new count.</param>
        public void UpdateAssignedWiredDimmerCount(int count)
        {
            // Like the temp sensor counter, this adds a delta to this area only and does not
            // forward it to any parent.
            AssignedWiredDimmerCount += count;
        }

        /// <summary>
        /// Updates the descendant hvac component count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        protected void UpdateDescendantHvacComponentCount(int updateCount)
        {
            // int.MinValue marks the counter as not tracked, and instance areas are skipped; in
            // either case neither this area nor any ancestor changes.
            if (DescendantHvacComponentCountReadOnly != int.MinValue && !IsInstanceArea)
            {
                DescendantHvacComponentCount += updateCount;

                if (!IsRoot)
                {
                    // The parent runs the same checks, so forwarding stops at the first ancestor
                    // that is an instance area or has an untracked counter.
                    ParentAreaModelView.UpdateDescendantHvacComponentCount(updateCount);
                }
            }
        }

        /// <summary>
        /// Updates the descendant Hvac Component Device Count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        public void UpdateDescendantWithoutHvacComponentCount(int updateCount)
        {
            // No sentinel or area-kind check here: the delta is always applied and always
            // forwarded up to the root.
            DescendantDeviceWithoutHvacComponentCount += updateCount;

            if (!IsRoot)
            {
                ParentAreaModelView.UpdateDescendantWithoutHvacComponentCount(updateCount);
            }
        }

        /// <summary>
        /// Updates the descendant sequence count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        public void UpdateDescendantSequenceCount(int updateCount)
        {
            // Same unconditional pattern: with a delta of -2 from a child, this area and every
            // ancestor each lose 2.
            DescendantSequenceCount += updateCount;

            if (!IsRoot)
            {
                ParentAreaModelView.UpdateDescendantSequenceCount(updateCount);
            }
        }

        /// <summary>
        /// Updates the descendant Hvac thermostat mode component count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        public void UpdateDescendantThermostatModeCount(int updateCount)
        {
            // This guard excludes template areas, not instance areas as the HVAC component update
            // does; a counter at int.MinValue also blocks the update.
            if (DescendantThermostatModeComponentCountReadOnly != int.MinValue && !IsTemplateArea)
            {
                DescendantThermostatModeComponentCount += updateCount;

                if (!IsRoot)
                {
                    ParentAreaModelView.UpdateDescendantThermostatModeCount(updateCount);
                }
            }
        }

        /// <summary>
        /// Does nothing in this class; subclasses override it to keep their own occupancy sensor
        /// tally, so calling it on an area without an override has no effect.
        /// </summary>
        public virtual void UpdateOccupancySensorCount(int updateCount)
        {
            //Empty method to provide Occ sensor count update capabilities to specific classes which need to override the behavior and have access to its fields
        }

        /// <summary>
        /// Update HasUserAssignableObjects field in this and parent area(s)
        /// </summary>
        /// <remarks>
        /// This is a callback method which tells us that at least 1 assignable object was added/deleted from current area.
        /// This call may set HasUserAssignableObjects to true or false in this and parent area(s).
        /// </remarks>
        public void UpdateHasUserAssignableObjects()
        {
            // Raising the change notification before the project-wide recalculation lets bound
            // views re-read the property, and the project then recalculates the flag across areas.
            OnPropertyChanged("HasUserAssignableObjects");
            ProjectModelView.RecalculateHasUserAssignableObjects();
        }

        /// <summary>
        /// Updates the link assignable quick serve count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        public void UpdateLinkAssignableQSObjectCount(int updateCount)
        {
            // Link counters are forwarded only while this area is neither the root nor an instance
            // area, so an instance area keeps its own total without adding to its ancestors.
            DescendantLinkAssignableQSObjectCount += updateCount;

            if (!IsRoot && !IsInstanceArea)
            {
                ParentAreaModelView.UpdateLinkAssignableQSObjectCount(updateCount);
            }
        }

        /// <summary>
        /// Updates the link assignable power panel count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        public void UpdateLinkAssignablePowerPanelObjectCount(int updateCount)
        {
            // Same rule as the other link counters: applied here always, forwarded only from a
            // non-root, non-instance area.
            DescendantLinkAssignablePowerPanelObjectCount += updateCount;

            if (!IsRoot && !IsInstanceArea)
            {
                ParentAreaModelView.UpdateLinkAssignablePowerPanelObjectCount(updateCount);
            }
        }

        /// <summary>
        /// Updates the link assignable standalone device count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        public void UpdateLinkAssignableStandaloneDeviceCount(int updateCount)
        {
            // A standalone device counted here reaches the ancestors only if this area is not an
            // instance area.
            DescendantLinkAssignableStandaloneDeviceCount += updateCount;

            if (!IsRoot && !IsInstanceArea)
            {
                ParentAreaModelView.UpdateLinkAssignableStandaloneDeviceCount(updateCount);
            }
        }

        /// <summary>
        /// Updates the link assigned QS object count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        public void UpdateLinkAssignedQSObjectCount(int updateCount)
        {
            // Assigned and assignable link counts are kept separately; callers adjust each as
            // needed.
            DescendantLinkAssignedQSObjectCount += updateCount;

            if (!IsRoot && !IsInstanceArea)
            {
                ParentAreaModelView.UpdateLinkAssignedQSObjectCount(updateCount);
            }
        }

        /// <summary>
        /// Updates the link assigned power panel count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        public void UpdateLinkAssignedPowerPanelObjectCount(int updateCount)
        {
            // Forwarding stops at this area when it is an instance area, just like the assignable
            // power panel count.
            DescendantLinkAssignedPowerPanelObjectCount += updateCount;

            if (!IsRoot && !IsInstanceArea)
            {
                ParentAreaModelView.UpdateLinkAssignedPowerPanelObjectCount(updateCount);
            }
        }

        /// <summary>
        /// Updates the link assigned standalone device count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        public void UpdateLinkAssignedStandaloneDeviceCount(int updateCount)
        {
            // The delta is applied to this area before forwarding, so an instance area still
            // records its own change.
            DescendantLinkAssignedStandaloneDeviceCount += updateCount;

            if (!IsRoot && !IsInstanceArea)
            {
                ParentAreaModelView.UpdateLinkAssignedStandaloneDeviceCount(updateCount);
            }
        }

        /// <summary>
        /// Handles a zone's control type change: the zone's previous type is passed with false
        /// first, then the current type with true, both through UpdateLoadTypeCount.
        /// </summary>
        public void UpdateLoadTypeTotalAndActiveCountPropertiesForAllAreas(ZoneModelView zoneModelView)
        {
            // When the previous and current control types are the same, both calls target the same
            // type, one with false and one with true.
            UpdateLoadTypeCount(zoneModelView, zoneModelView.PreviousControlType, false);
            UpdateLoadTypeCount(zoneModelView, zoneModelView.ControlType, true);
        }

        /// <summary>
        /// Updates the status.
        /// </summary>
        protected override void UpdateStatus()
        {
            // The base status is computed first so the not-in-database check can overwrite
            // whatever state it chose.
            base.UpdateStatus();

            //setting the device response for not in database as the highest priority of all device statuses
            if (NotInDatabaseDevicesCount > 0)
            {
                // Any positive count wins over every other status the base chose; a count of zero
                // keeps the base result.
                DeviceResponseState = DeviceResponseStateEnum.NotInDatabase;
            }
        }

        /// <summary>
        /// Updates the status without ballasts.
        /// </summary>
        protected override void UpdateStatusWithoutBallasts()
        {
            // Order matters here: the not-in-database state is set first and the processor check
            // after, so ProcessorNotInDatabase overrides it when both apply.
            base.UpdateStatusWithoutBallasts();

            //setting the device response without ballasts for not in database as the highest priority of all device statuses
            //setting the highest device status for the eco versions of the NS to be detected as not in database
            if (NotInDatabaseDevicesCount > 0)
            {
                DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.NotInDatabaseWithoutBallasts;
            }

            // A leaf area looks at its own enclosures; a parent area instead looks at the already
            // computed state of its leaf areas.
            if (IsLeaf)
            {
                // Only enclosures that can hold processors are looked at, so a processor-less
                // enclosure in that state does not change the area.
                if (EnclosureModelViewCollection.Any(enclosureModelView => enclosureModelView.CanEnclosureHaveProcessors && enclosureModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.ProcessorNotInDatabase))
                {
                    DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.ProcessorNotInDatabase;
                }
            }
            else
            {
                // This reads each leaf's current state, so it depends on the leaves having been
                // refreshed before this parent, as the upward walks below do.
                if (GetAllLeafAreas(false).Any(areaModelView => areaModelView.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.ProcessorNotInDatabase))
                {
                    DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.ProcessorNotInDatabase;
                }
            }
        }

        /// <summary>
        /// Applies a signed change in missing-device count to this area and every ancestor,
        /// refreshing both statuses at each level on the way up.
        /// </summary>
        public void UpdateNotInDatabaseDevicesCount(int updatedCount)
        {
            // The count is updated before the status calls because UpdateStatus reads
            // NotInDatabaseDevicesCount; reversing them would show the old state.
            NotInDatabaseDevicesCount = NotInDatabaseDevicesCount + updatedCount;
            UpdateStatus();
            UpdateStatusWithoutBallasts();

            // The walk starts at the parent area but continues through ParentModelView, stopping
            // at the first node that is not an AreaModelView, such as a null or non-area parent.
            DomainObjectModelViewBase areaModelView = ParentAreaModelView;

            // Example: one device marked missing in a room under a floor under a building adds 1
            // to the room, then the floor, then the building, each refreshing its status after its
            // own count changes.
            while (areaModelView is AreaModelView)
            {
                (areaModelView as AreaModelView).NotInDatabaseDevicesCount = (areaModelView as AreaModelView).NotInDatabaseDevicesCount + updatedCount;

                AreaModelView area = areaModelView as AreaModelView;
                // Each level is refreshed before moving up, so a parent's leaf-area check sees its
                // children's new state.
                area.UpdateStatus();
                area.UpdateStatusWithoutBallasts();
                areaModelView = area.ParentModelView;
            }
        }


        /// <summary>
        /// Refreshes only the status without ballasts, here and then at each ancestor in turn,
        /// without changing any count, for when a device's firmware state changes.
        /// </summary>
        internal void UpdateStatusForDeviceFirmware()
        {
            // This area is refreshed first so ancestors that inspect leaf areas read its updated
            // state.
            UpdateStatusWithoutBallasts();

            DomainObjectModelViewBase areaModelView = ParentAreaModelView;

            // Same bottom-up walk as UpdateNotInDatabaseDevicesCount, ending at the first parent
            // that is not an area.
            while (areaModelView is AreaModelView)
            {
                var area = (AreaModelView)areaModelView;
                area.UpdateStatusWithoutBallasts();
                areaModelView = area.ParentModelView;
            }
        }

        /// <summary>
        /// Updates template active Assignable Object count in this and parent area(s).
        /// </summary>
        /// <param name="updateCount">amount of increment/decrement</param>
        /// <param name="objectType">object type of AssignableObject we want to update</param>
        public void UpdateTemplateActiveAssignableObjectCount(int updateCount, AssignObjectType objectType)
        {
            // Only zone, area and shade group types have template counters; any other type leaves
            // this area unchanged.
            switch (objectType)
            {
                case AssignObjectType.ZoneObject:
                    DescendantTemplateActiveZoneObjectCount += updateCount;
                    break;

                case AssignObjectType.AreaObject:
                    DescendantTemplateActiveLeafAreaCount += updateCount;
                    break;

                case AssignObjectType.ShadeGroupObject:
                    DescendantTemplateActiveShadeGroupCount += updateCount;
                    break;
            }

            // The parent call runs for every object type, including those without a counter here,
            // so it always climbs to the root.
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTemplateActiveAssignableObjectCount(updateCount, objectType);
            }
        }

        /// <summary>
        /// Calls UpdateTheActiveAssignableObjectCount if no other programming exists for the assignable object.
        /// </summary>
        /// <param name="presetModelView"></param>
        /// <param name="assignableObject"></param>
        /// <param name="commandGroup"></param>
        /// <param name="assignObjectType"></param>
        /// <param name="count"></param>
        public void CheckAndUpdateTheActiveAssignableObjectCount(PresetModelView presetModelView, AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup, 
            AssignObjectType assignObjectType, int count)
        {
            // The count changes only when the given preset has no assignment for the same object
            // in a different command group.
            if (!AnyOtherProgrammingExistsForAssignableObject(presetModelView, assignableObject, commandGroup))
            {
                UpdateTheActiveAssignableObjectCount(count, assignObjectType);
            }
        }

        /// <summary>
        /// Returns true if other programming exists for the assignable object. 
        /// For ex return false if only on Include is enabled for prestModelView.
        /// Return true if Include, Rgb, Hsl are enabled for a presetModelView, when you disable the Include.
        /// </summary>
        /// <param name="presetModelView"></param>
        /// <param name="assignableObject"></param>
        /// <param name="commandGroup"></param>
        /// <returns>True if any other preset assignment model view exists for the assignable object</returns>
        private static bool AnyOtherProgrammingExistsForAssignableObject(PresetModelView presetModelView, AssignableObjectModelViewBase assignableObject, AssignmentCommandGroup commandGroup)
        {
            bool anyOtherProgrammingExistsForAssignableObject = false;
            // With AssignmentCommandGroup.Unknown this always returns false, so the caller always
            // applies the count change; presetModelView is only read when the group is not Unknown.
            if (commandGroup != AssignmentCommandGroup.Unknown)
            {
                // Example: object X has Include and Rgb assignments in the preset; turning off
                // Include finds the Rgb entry, returns true, and the active count stays the same.
                anyOtherProgrammingExistsForAssignableObject =
                    presetModelView.PresetAssignmentModelViewCollection.Any(pa => pa.AssignableObjectModelView == assignableObject && !(pa.AssignmentCommandGroup == commandGroup));
            }

            return anyOtherProgrammingExistsForAssignableObject;
        }

        /// <summary>
        /// Updates active Assignable Object counts in this and parent area(s).
        /// </summary>
        /// <remarks>This is a callback method which tells us that (de)activation of at least one assignable object occurred from current area (or child areas).
        /// For any other assignable objects currently consult this method to manage the counts. To add support for any assignable object type, follow examples looking for an ObjectType of interest.</remarks>
        /// <param name="updateCount">amount of increment/decrement.</param>
        /// <param name="objectType">Object type of AssignableObject we want to update.</param>
        public void UpdateTheActiveAssignableObjectCount(int updateCount, AssignObjectType objectType)
        {
            // Several object types share one counter, so the totals below are not counted per
            // type.
            switch (objectType)
            {
                case AssignObjectType.ReceptacleZoneObject:
                    DescendantActiveReceptacleZoneObjectCount += updateCount;
                    break;
                // Plain zones and commercial shade zones go into the same active zone count.
                case AssignObjectType.ZoneObject:
                case AssignObjectType.CommercialShadeZone:
                    DescendantActiveZoneObjectCount += updateCount;
                    break;

                case AssignObjectType.HvacZoneObject:
                    DescendantActiveHvacZoneObjectCount += updateCount;
                    break;

                case AssignObjectType.DmxZoneObject:
                    DescendantActiveDMXIntegrationZoneObjectCount += updateCount;
                    break;

                // Relay, switch and key switch zones are all counted together as contact closure
                // zones.
                case AssignObjectType.RelayZoneObject:
                case AssignObjectType.SwitchZoneObject:
                case AssignObjectType.KeySwitchZoneObject:
                    DescendantActiveContactClosuresZoneObjectCount += updateCount;
                    break;

                case AssignObjectType.FanLoadZoneObject:
                    DescendantActiveFanLoadZoneObjectCount += updateCount;
                    break;

                case AssignObjectType.AreaObject:
                    DescendantActiveLeafAreaCount += updateCount;
                    break;

                case AssignObjectType.OccupancyGroupObject:
                    DescendantActiveOccGroupCount += updateCount;
                    break;

                case AssignObjectType.NLOAreaObject:
                    DescendantActiveNLOAreasCount += updateCount;
                    break;

                case AssignObjectType.ShadeGroupObject:
                    DescendantActiveShadeGroupCount += updateCount;
                    break;

                case AssignObjectType.MotorLoadZoneObject:
                    DescendantActiveMotorLoadZoneObjectCount += updateCount;
                    break;

                case AssignObjectType.ThirdPartyIPControlDeviceObject:
                    DescendantActiveControlThirdPartyDeviceCount += updateCount;
                    break;

                case AssignObjectType.ControlDeviceObject:
                    DescendantActiveControlDeviceCount += updateCount;
                    break;

                case AssignObjectType.PartitionWallObject:
                    DescendantActivePartitionWallCount += updateCount;
                    break;
                // Object types not listed here change nothing in this area but still walk up the
                // parent chain.
                case AssignObjectType.DimmingDaylightingAreaObject:
                    DescendantActiveDimmingDaylightingAreasCount += updateCount;
                    break;
                case AssignObjectType.DeviceSensorAssociationObject:
                    DescendantActiveSensorAssociationCount += updateCount;
                    break;
            }

            // Forwarding happens after the switch for every type, so each ancestor applies the
            // same case to its own counter.
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTheActiveAssignableObjectCount(updateCount, objectType);
            }
        }

        /// <summary>
        /// Updates active Assignable Object counts in this and parent area(s).
        /// </summary>
        /// <remarks>This is a callback method which tells us that (de)activation of at least one assignable object (shadegroup) was assigned with NLOProgramming to one parents.
        /// For any other assignable objects currently consult this method to manage the counts. To add support for any assignable object type, follow examples looking for an ObjectType of interest.</remarks>
        /// <param name="updateCount">amount of increment/decrement.</param>
        /// <param name="objectType">Object type of AssignableObject we want to update.</param>
        public void UpdateTheActiveAssignableObjectCountInNLO(int updateCount, AssignObjectType objectType)
        {
            // Only shade groups are counted for NLO programming; other types make a call at each
            // ancestor that changes nothing.
            if (objectType == AssignObjectType.ShadeGroupObject)
            {
                DescendantActiveNLOProgrammedShadeGroupCount += updateCount;
            }

            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTheActiveAssignableObjectCountInNLO(updateCount, objectType);
            }
        }
        /// <summary>
        /// Updates the number of activated ballasts in this and parent area(s).
        /// </summary>
        /// <param name="updateCount">amount of increment/decrement</param>
        public void UpdateTheNumberOfActivatedBallasts(int updateCount)
        {
            // Ballast activation is counted apart from device activation; a caller that activates
            // a ballast device adjusts whichever counters apply.
            NumberOfActivatedBallasts += updateCount;
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTheNumberOfActivatedBallasts(updateCount);
            }
        }

        /// <summary>
        /// Updates the number of activated devices in this and parent area(s).
        /// </summary>
        /// <param name="updateCount">amount of increment/decrement</param>
        public void UpdateTheNumberOfActivatedDevices(int updateCount)
        {
            // Applied here first and then at every ancestor, so the root holds the project total
            // of activated devices.
            NumberOfActivatedDevices += updateCount;
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTheNumberOfActivatedDevices(updateCount);
            }
        }


        /// <summary>
        /// Updates the number of assigned devices in this and parent area(s).
        /// </summary>
        /// <param name="updateCount">amount of increment/decrement</param>
        public void UpdateTheNumberOfAssignedDevices(int updateCount)
        {
            // Assigned and activated device counts are separate, so assigning a device and
            // activating it are two calls.
            NumberOfAssignedDevices += updateCount;
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTheNumberOfAssignedDevices(updateCount);
            }
        }

        /// <summary>
        /// Updates the number of assigned ballasts in this and parent area(s).
        /// </summary>
        /// <param name="updateCount">amount of increment/decrement</param>
        public void UpdateTheNumberOfAssignedBallasts(int updateCount)
        {
            // Same upward pattern: a delta of -3 lowers this area and every ancestor by 3.
            NumberOfAssignedBallasts += updateCount;
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTheNumberOfAssignedBallasts(updateCount);
            }
        }

        /// <summary>
        /// Updates the number of sensors assigned on QSM in this and parent area(s).
        /// </summary>
        /// <param name="updateCount">amount of increment/decrement</param>
        public void UpdateTheNumberOfSensorsAssignedOnQSM(int updateCount)
        {
            // Sensors on QSM have separate assigned and activated counters, each adjusted by its
            // own call.
            NumberOfSensorsAssignedOnQSM += updateCount;
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTheNumberOfSensorsAssignedOnQSM(updateCount);
            }
        }

        /// <summary>
        /// Updates the number of sensors activated on QSM in this and parent area(s).
        /// </summary>
        /// <param name="updateCount">amount of increment/decrement</param>
        public void UpdateTheNumberOfSensorsActivatedOnQSM(int updateCount)
        {
            // The activated counter changes independently of the assigned one, so an activated
            // count may lag behind the assigned count until a separate call adjusts it.
            NumberOfSensorsActivatedOnQSM += updateCount;
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTheNumberOfSensorsActivatedOnQSM(updateCount);
            }
        }

        /// <summary>
        /// Updates the number of activated shades in this and parent area(s).
        /// </summary>
        /// <param name="updateCount">amount of increment/decrement</param>
        public void UpdateTheNumberOfActivatedShades(int updateCount)
        {
            // Activated shades use the descendant counter, unlike the devices and ballasts
            // counters, but follow the same upward rule.
            DescendantActivatedShadeCount += updateCount;
            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTheNumberOfActivatedShades(updateCount);
            }
        }

        /// <summary>
        /// Changes the touch screen shade group ui count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        public void UpdateTouchScreenShadeGroupUICount(int updateCount)
        {
            // Touch screen shade group UI entries are tallied from this area up to the root.
            DescendantTouchScreenShadeGroupUICount += updateCount;

            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTouchScreenShadeGroupUICount(updateCount);
            }
        }

        /// <summary>
        /// Changes the touch screen zone ui count.
        /// </summary>
        /// <param name="updateCount">The update count.</param>
        public void UpdateTouchScreenZoneUICount(int updateCount)
        {
            // Zone UI entries on touch screens are counted separately from the shade group entries
            // above.
            DescendantTouchScreenZoneUICount += updateCount;

            if (!IsRoot)
            {
                ParentAreaModelView.UpdateTouchScreenZoneUICount(updateCount);
            }
        }

        /// <summary>
        /// Updates the count for plugin power supply assignments to Assignable Objects
        /// </summary>
        /// <param name="updateCount">The update count</param>
        public void UpdateUnassignedPluginPowerSupplyCount(int updateCount)
        {
            // An int.MinValue counter means untracked: the delta is dropped and ancestors are not
            // updated.
            if (DescendantUnassignedPluginPowerSupplyCount != int.MinValue)
            {
                DescendantUnassignedPluginPowerSupplyCount += updateCount;

                if (!IsRoot)
                {
                    ParentAreaModelView.UpdateUnassignedPluginPowerSupplyCount(updateCount);
                }
            }
        }

        /// <summary>
        /// Update and Propagate Unoccupied Level value in all parent areas
        /// </summary>
        /// <param name="unoccupiedLevel">Unoccupied value entered in Occupancy Group</param>
        public void UpdateUnoccupiedLevelValue(ParameterValueDisplayObject unoccupiedLevel)
        {
            //PROPAGATING THE OCCGROUP'S UNOCCUPIED LEVEL DISPLAY STRING TO PARENT AREAS
            //SCENARIOS:
            //1) Adding new Occ Group to an Area whose existing unoccupied level is "off". The view should display "custom level".

            if (this.UnoccupiedLevelValue == null)
            {
                // The first level given is adopted as-is and the area is marked not varying, even
                // when the argument is null.
                this.UnoccupiedLevelValue = unoccupiedLevel;
                this.IsVaryingUnoccupiedLevel = false;
            }
            else if (unoccupiedLevel != null && this.UnoccupiedLevelValue != null && !(UnoccupiedLevelValue.Equals(unoccupiedLevel)))
            {
                // Any later non-null level that differs sets the varying flag; nothing here ever
                // resets it to false, and a null or equal level changes nothing. Only this area's
                // own fields are touched.
                this.IsVaryingUnoccupiedLevel = true;
            }
        }

        /// <summary>
        /// Update the shades and zones collection of area
        /// </summary>
        /// <remarks>
        /// This method updates the shades and zones collection when  
        /// any zone model view in the hierarchy updates it self to ZoneType.Blind or ControlType.Motor or ControlHsType.Shade
        /// Also when new area is created, or if area is optionized or migrated. 
        /// </remarks>
        /// <param name="zoneModelView"></param>        
        public void UpdateZoneAndShadeCollection(ZoneModelView zoneModelView)
        {
            // The zone goes into at most one list, chosen by its current control type; calling
            // again with the same zone adds no duplicate.
            switch (zoneModelView.ControlType)
            {
                case ControlType.HeatingVentilationAirConditioning:
                    if (this.HVACZonesCollection.Contains(zoneModelView)) break;
                    this.HVACZonesCollection.Add(zoneModelView);
                    break;
                // Motor, virtual load, CSD drive and trim processor control types are all treated
                // as shades.
                case ControlType.Motor:
                case ControlType.VirtualLoad:
                case ControlType.CSD_Drive:
                case ControlType.CsTrimProcessor:
                    if (this.ShadesCollection.Contains(zoneModelView)) break;
                    this.ShadesCollection.Add(zoneModelView);
                    break;
                // Zones with an unknown control type are put in no list.
                case ControlType.Unknown:
                    break;
                default:
                    // All other control types go to the general zones list, which is null-checked;
                    // when it is null the zone is dropped.
                    if (this.ZonesCollection != null && !this.ZonesCollection.Contains(zoneModelView))
                    {
                        this.ZonesCollection.Add(zoneModelView);
                    }
                    break;
            }
        }

        #region LMS-10334 Custom Area Naming Rule

        /// <summary>
        /// Updates the count for areas based on whether a new instance of an areas is added or removed
        /// </summary>
        /// <param name="updateCount">The update count</param>
        /// <remarks>
        /// This method determines whether a new instance of an area is added which would increment the Descendant Leaf area Count
        /// by +1(which would add a unique ID and percent value)else if instance of an area is removed Descendant Leaf area Count would be  -1(get removed)
        /// </remarks>
        public void UpdateParentAreaCount(int updateCount)
        {
            // int.MinValue marks the leaf area count as untracked, which stops both the local
            // update and the walk to the parents.
            if (DescendantLeafAreaCount != int.MinValue)
            {
                DescendantLeafAreaCount += updateCount;

                if (!IsRoot)
                {
                    // Adding an area instance raises this count by 1 at every ancestor; removing
                    // one lowers it by 1 the same way.
                    ParentAreaModelView.UpdateParentAreaCount(updateCount);
                }
            }

        }
        #endregion

        /// <summary>
        /// HyperionMode assignments change the mode counter; every other command group, including Unknown,
        /// changes the state counter; neither is forwarded to parent areas.
        /// </summary>
        public void UpdateAssociatedPresetCountForAssociatedAreas(AssignmentCommandGroup assignmentCommandGroup, int updateCount)
        {
            if (assignmentCommandGroup == AssignmentCommandGroup.HyperionMode)
            {
                DescendantActiveHyperionModeCount += updateCount;
            }
            else
            {
                DescendantActiveHyperionStateCount += updateCount;
            }
        }

        /// <summary>
        /// Number of assigned auxiliary repeater devices into the project in this area.
        /// </summary>
        public int AssignedAuxiliaryRepeaterCount
        {
            get
            {
                // Recomputed on every read by scanning this area's devices; nothing is cached.
                int auxiliaryRepeaterCount = 0;
                foreach (var device in DeviceModelViewCollection)
                {
                    // Both the repeater family and the auxiliary repeater class must match, so
                    // other repeater classes are not counted.
                    if (device.DeviceFamilyType == DeviceFamily.Repeater && device.DeviceClassType == DeviceClass.AuxiliaryRepeater_0502_0101)
                    {
                        auxiliaryRepeaterCount = auxiliaryRepeaterCount + 1;
                    }
                }
                return auxiliaryRepeaterCount;
            }
        }

        /// <summary>
        /// Gets the assigned link load count of the devices in this area.
        /// </summary>
        /// <value>
        /// The assigned link load count.
        /// </value>
        public int AssignedLinkLoadCount
        {
            get
            {
                // Sums each device's own assigned link load count, so the result is a load total
                // rather than a device count.
                int count = 0;
                foreach (var device in DeviceModelViewCollection)
                {
                    count += device.AssignedLinkLoadCount;
                }
                return count;
            }
        }

        /// <summary>
        /// Gets the assigned temp sensor count in this area.
        /// </summary>
        /// <value>
        /// The assigned temp sensor count.
        /// </value>
        public int AssignedTempSensorCountInThisArea 
        {
            get
            {
                // This is a fresh scan of devices, separate from the delta-maintained
                // AssignedTempSensorCount, so the two can differ if callers skip an update.
                int count = 0;
                foreach (var device in DeviceModelViewCollection)
                {
                    // Devices without control station info are skipped before the type check.
                    if (device.ModelInfo.ControlStationDeviceInfo!=null && device.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.TemperatureSensor)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Gets a device ModelView that is a Motion Sensor.
        /// </summary>
        /// <value>The Device ModelView.</value>
        public DeviceModelViewBase FirstMotionSensor
        {
            get
            {
                // Searches device groups and their devices in collection order and returns the
                // first motion sensor found.
                foreach (var deviceGroupModelView in DeviceGroupModelViewCollection)
                {
                    foreach (var deviceModelView in deviceGroupModelView.DeviceModelViewCollection)
                    {
                        if (deviceModelView.IsMotionSensor)
                        {
                            return deviceModelView;
                        }
                    }
                }

                // Null when no group holds a motion sensor, including when there are no device
                // groups.
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the NEXT area/occgroup/keypadgroup instance being added into design.
        /// </summary>
        /// <remarks>
        /// Required for DdBug 310386, DdBug 311066, DdBug 311067 and DdBug 314200 fixes. But may not have been
        /// absolutely required here. There appears to be a similarly named function in each of Area, CsddDevice
        /// and OccGroup. These all seem to differ slightly, and it may be that tightening these up in the future
        /// would be beneficial. 
        /// </remarks>
        /// <param name="objectType">type of item being added to design. e.g., DomainObjectTypeEnum.Area </param>
        /// <returns>the next available name for a domain object list instance of the specified type. Considers
        /// names of existing items, and references existing count if names serve up the same name twice. </returns>
        public string GetNextObjectName(ObjectType objectType)
        {
            // When this model view has no Area, names are taken from the root area's Area instead.
            var findMatchArea = this.Area ?? ProjectModelView.GetInstance.DomainModelView.RootAreaModelView.Area;

            switch (objectType)
            {
                case ObjectType.Area:
                    {
                        // Each supported type pairs a localized base name with the same third
                        // argument, 3, passed to GetNextDomainObjectListName.
                        return findMatchArea.GetNextDomainObjectListName(
                            objectType, 
                            ProjectModelView.GetI18NString(I18NStringKey.I18NSK_7122_ScenesName),
                            3);
                    }
                case ObjectType.ControlStation:
                    {
                        return findMatchArea.GetNextDomainObjectListName(
                            objectType, 
                            ProjectModelView.GetI18NString(I18NStringKey.I18NSK_188_KeypadName), 
                            3);
                    }
                case ObjectType.OccupancyGroup:
                    {
                        return findMatchArea.GetNextDomainObjectListName(
                            objectType, 
                            ProjectModelView.GetI18NString(I18NStringKey.I18NSK_7123_OccupancySensorGroupName), 
                            3);
                    }
                // Object types other than area, control station and occupancy group get null, so
                // callers must handle a missing name.
                default:
                    return null;
            }
        }
    }
}
