/*
 * Keeps the aggregated counts on an area tree current after a child collection changes, and
 * restores the order of pasted devices. UpdateDescendantCountOnCollectionChange climbs from the
 * changed area toward the top. At each area it rebuilds the totals from its direct children's
 * stored totals, so children must be current before their parent. It then runs three recounts, for
 * leaf areas with presets, occupancy groups and daylighting, and each of these climbs the
 * ancestors in its own way. The sort-order helper maps source devices to their pasted copies
 * through the clipboard cache and moves the copies after the destination's other items, in their
 * source order.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public abstract partial class AreaModelView : AssignableObjectModelViewBase, IDisposable, 
        IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>, IParentModelViewType<DomainModelView, Domain>, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>, ISharedSceneParentModelView
    {
        /// <summary>
        /// Updates the hierarchy of Area when a collection changes by traversing to the top most Area and calculating the descendant counts.
        /// </summary>
        protected void UpdateDescendantCountOnCollectionChange()
        {
            // The climb starts at this area itself, so its own totals are rebuilt first and each
            // later step up reads children that have just been updated.
            DomainObjectModelViewBase areaModelView = this;
            // The climb ends at the first ancestor that is not an AreaModelView, such as a domain
            // or processor system parent, or at an area whose IsRegion is true; this loop does not
            // rebuild a region's own totals.
            while (areaModelView is AreaModelView && !((AreaModelView)areaModelView).IsRegion)
            {
                AreaModelView parentAreaModelView = areaModelView as AreaModelView;
                AreaModelViewCollection collectionToIterate = parentAreaModelView.AreaModelViewCollection;
                // Each total is the sum of the direct children's stored totals, not a recount of
                // the subtree. Sums filtered on IsInstanceArea leave instance areas out, while
                // unfiltered sums include them; for example, children holding 2 and 3 plus an
                // instance area holding 4 give 5 with the filter and 9 without. An area with no
                // children gets zero for every total.
                parentAreaModelView.DescendantLinkAssignableQSObjectCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantLinkAssignableQSObjectCount);
                parentAreaModelView.DescendantLinkAssignablePowerPanelObjectCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantLinkAssignablePowerPanelObjectCount);
                parentAreaModelView.DescendantLinkAssignableStandaloneDeviceCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantLinkAssignableStandaloneDeviceCount);
                parentAreaModelView.DescendantLinkAssignedQSObjectCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantLinkAssignedQSObjectCount);
                parentAreaModelView.DescendantLinkAssignedPowerPanelObjectCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantLinkAssignedPowerPanelObjectCount);
                parentAreaModelView.DescendantLinkAssignedStandaloneDeviceCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantLinkAssignedStandaloneDeviceCount);
                // Zone totals are summed over every child, instance areas included, unlike the
                // assignable and assigned device totals above.
                parentAreaModelView.DescendantActiveZoneObjectCount = collectionToIterate.Sum(p => p.DescendantActiveZoneObjectCount);
                parentAreaModelView.DescendantActiveHvacZoneObjectCount = collectionToIterate.Sum(p => p.DescendantActiveHvacZoneObjectCount);
                parentAreaModelView.DescendantActiveContactClosuresZoneObjectCount = collectionToIterate.Sum(p => p.DescendantActiveContactClosuresZoneObjectCount);
                parentAreaModelView.DescendantActiveFanLoadZoneObjectCount = collectionToIterate.Sum(p => p.DescendantActiveFanLoadZoneObjectCount);
                parentAreaModelView.DescendantHvacComponentCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantHvacComponentCount);
                parentAreaModelView.DescendantThermostatModeComponentCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantThermostatModeComponentCount);
                parentAreaModelView.DescendantProcessorCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantProcessorCount);
                parentAreaModelView.DescendantActiveShadeGroupCount = collectionToIterate.Sum(p => p.DescendantActiveShadeGroupCount);
                parentAreaModelView.DescendantActiveReceptacleZoneObjectCount = collectionToIterate.Sum(p => p.DescendantActiveReceptacleZoneObjectCount);
                parentAreaModelView.NumberOfAssignedDevices = collectionToIterate.Sum(p => p.NumberOfAssignedDevices);
                parentAreaModelView.NumberOfActivatedDevices = collectionToIterate.Sum(p => p.NumberOfActivatedDevices);
                parentAreaModelView.NumberOfAssignedBallasts = collectionToIterate.Sum(p => p.NumberOfAssignedBallasts);
                parentAreaModelView.NumberOfActivatedBallasts = collectionToIterate.Sum(p => p.NumberOfActivatedBallasts);
                parentAreaModelView.NumberOfSensorsAssignedOnQSM = collectionToIterate.Sum(p => p.NumberOfSensorsAssignedOnQSM);
                parentAreaModelView.NumberOfSensorsActivatedOnQSM = collectionToIterate.Sum(p => p.NumberOfSensorsActivatedOnQSM);
                parentAreaModelView.DescendantUnassignedPluginPowerSupplyCount = collectionToIterate.Sum(p => p.DescendantUnassignedPluginPowerSupplyCount);

                parentAreaModelView.DescendantTouchScreenZoneUICount = collectionToIterate.Sum(p => p.DescendantTouchScreenZoneUICount);
                parentAreaModelView.DescendantTouchScreenShadeGroupUICount = collectionToIterate.Sum(p => p.DescendantTouchScreenShadeGroupUICount);

                parentAreaModelView.DescendantIntegrationIDShadeGroupCount = collectionToIterate.Where(a => !a.IsInstanceArea).Sum(p => p.DescendantIntegrationIDShadeGroupCount);
                parentAreaModelView.DescendantIntegrationIDPartitionWallsCount = collectionToIterate.Sum(p => p.DescendantIntegrationIDPartitionWallsCount);
                parentAreaModelView.DescendantIntegrationIDDeviceCount = collectionToIterate.Sum(p => p.DescendantIntegrationIDDeviceCount);
                parentAreaModelView.DescendantIntegrationIDSequenceCount = collectionToIterate.Sum(p => p.DescendantIntegrationIDSequenceCount);
                parentAreaModelView.DescendantIntegrationIDThermostatModeComponentCount = collectionToIterate.Where(a => !a.IsInstanceArea).Sum(p => p.DescendantIntegrationIDThermostatModeComponentCount);
                parentAreaModelView.DescendantIntegrationIDHvacComponentCount = collectionToIterate.Where(a => !a.IsInstanceArea).Sum(p => p.DescendantIntegrationIDHvacComponentCount);
                parentAreaModelView.DescendantIntegrationIDAreaSceneCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantIntegrationIDAreaSceneCount);

                parentAreaModelView.DescendantSensorObjectCount = collectionToIterate.Sum(p => p.DescendantSensorObjectCount);
                parentAreaModelView.DescendantActivatedShadeCount = collectionToIterate.Sum(p => p.DescendantActivatedShadeCount);
                parentAreaModelView.DescendantActiveControlThirdPartyDeviceCount = collectionToIterate.Sum(p => p.DescendantActiveControlThirdPartyDeviceCount);
                parentAreaModelView.DescendantActiveSensorAssociationCount = collectionToIterate.Sum(p => p.DescendantActiveSensorAssociationCount);
                parentAreaModelView.DescendantAssignableControlThirdPartyDeviceCount = collectionToIterate.Sum(p => p.DescendantAssignableControlThirdPartyDeviceCount);
                parentAreaModelView.DescendantAthenaProcessorAssignedObjectCount = collectionToIterate.Sum(p => p.DescendantAthenaProcessorAssignedObjectCount);
                // The guard reads the starting area's own DescendantActiveControlDeviceCount, not
                // the current parent's. If the starting area holds int.MinValue, both
                // control-device totals are left unchanged at every level of the climb.
                if (this.DescendantActiveControlDeviceCount != int.MinValue)
                {
                    parentAreaModelView.DescendantActiveControlDeviceCount = collectionToIterate.Sum(p => p.DescendantActiveControlDeviceCount);
                    parentAreaModelView.DescendantControlDeviceCount = collectionToIterate.Sum(p => p.DescendantControlDeviceCount);
                }
                parentAreaModelView.DescendantActivePartitionWallCount = collectionToIterate.Sum(p => p.DescendantActivePartitionWallCount);
                // A partitioned area keeps whatever DescendantPartitionWallCount it already holds;
                // only unpartitioned areas take the children's sum.
                if (!parentAreaModelView.IsPartitioned)
                {
                    parentAreaModelView.DescendantPartitionWallCount = collectionToIterate.Sum(p => p.DescendantPartitionWallCount);
                }
                parentAreaModelView.DescendantActiveDMXIntegrationZoneObjectCount = collectionToIterate.Sum(p => p.DescendantActiveDMXIntegrationZoneObjectCount);
                parentAreaModelView.DescendantTemplateActiveZoneObjectCount = collectionToIterate.Sum(p => p.DescendantTemplateActiveZoneObjectCount);
                parentAreaModelView.DescendantTemplateActiveLeafAreaCount = collectionToIterate.Sum(p => p.DescendantTemplateActiveLeafAreaCount);
                parentAreaModelView.DescendantTemplateActiveShadeGroupCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantTemplateActiveShadeGroupCount);
                parentAreaModelView.DescendantEngravableDeviceCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantEngravableDeviceCount);
                parentAreaModelView.DescendantEngravedDeviceCount = collectionToIterate.Where(area => !area.IsInstanceArea).Sum(p => p.DescendantEngravedDeviceCount);
                parentAreaModelView.DescendantOrderedEngravableDeviceCount = collectionToIterate.Sum(p => p.DescendantOrderedEngravableDeviceCount);
                parentAreaModelView.DescendantOrderedEngravedDeviceCount = collectionToIterate.Sum(p => p.DescendantOrderedEngravedDeviceCount);
                parentAreaModelView.DescendantSensorAssignedSwitchLegCount = collectionToIterate.Sum(p => p.DescendantSensorAssignedSwitchLegCount);
                parentAreaModelView.DescendantInFixtureDaylightingZonableCount = collectionToIterate.Sum(p => p.DescendantInFixtureDaylightingZonableCount);
                parentAreaModelView.DescendantInFixtureDaylightingProgrammedZonableCount = collectionToIterate.Sum(p => p.DescendantInFixtureDaylightingProgrammedZonableCount);
                parentAreaModelView.DescendantDaliGroupAssignedZonableCount = collectionToIterate.Sum(p => p.DescendantDaliGroupAssignedZonableCount);
                parentAreaModelView.DescendantReceptacleZoneCount = collectionToIterate.Sum(p => p.DescendantReceptacleZoneCount);
                parentAreaModelView.DescendantProcessorsCountForInstanceAndNormalAreas = collectionToIterate.Sum(p => p.DescendantProcessorsCountForInstanceAndNormalAreas);
                parentAreaModelView.DescendantAthenaProcessorsCountForInstanceAndNormalAreas = collectionToIterate.Sum(p => p.DescendantAthenaProcessorsCountForInstanceAndNormalAreas);
                // These two properties are not assigned in this method, so change notifications
                // are raised for them and bindings read their values again after the child totals
                // change.
                parentAreaModelView.OnPropertyChanged("DescendantAssignableSensorAssociationCount");
                parentAreaModelView.OnPropertyChanged("InstanceAndNonTemplatedAreaLeafAreaCount");
                parentAreaModelView.DescendantActiveSpectrumZoneCount = collectionToIterate.Sum(p => p.DescendantActiveSpectrumZoneCount);
                parentAreaModelView.DescendantActiveNLOAreasCount = collectionToIterate.Sum(p => p.DescendantActiveNLOAreasCount);

                // Moving to the parent only after the rebuild keeps the bottom-up order that
                // summing children's stored totals depends on.
                areaModelView = parentAreaModelView.ParentModelView;
            }
            // These three recounts run once, after the climb, and each walks the ancestors with
            // its own stopping rule, independent of the region check above.
            UpdateDescendantActiveAreaObjectCountOnAreaCollectionChanged();
            RecalculateDescendantActiveOccGroupCount();
            RecalculateDescendantDimmingDaylightingAreaCount();
        }

        /// <summary>
        /// Recalculate the DescendantDimmingDaylightingAreaCount
        /// </summary>
        protected void RecalculateDescendantDimmingDaylightingAreaCount()
        {
            // The starting area is counted by full recursion through its own subtree, not from
            // stored child totals.
            DescendantDimmingDaylightingAreasCount = CountDescendantDimmingDaylightingAreasCount(this);
            DescendantActiveDimmingDaylightingAreasCount = CountNumberOfDescendantAssociatedDaylightingGroupPresets(this);
            // Every AreaModelView ancestor is recounted, with no region or root check, and each
            // recount recurses through that ancestor's whole subtree again, so the work grows with
            // tree depth times subtree size.
            for (AreaModelView rootAreaForDaylighting = ParentModelView as AreaModelView; rootAreaForDaylighting != null;
                rootAreaForDaylighting = rootAreaForDaylighting.ParentModelView as AreaModelView)
            {
                rootAreaForDaylighting.DescendantDimmingDaylightingAreasCount = CountDescendantDimmingDaylightingAreasCount(rootAreaForDaylighting);
                rootAreaForDaylighting.DescendantActiveDimmingDaylightingAreasCount = CountNumberOfDescendantAssociatedDaylightingGroupPresets(rootAreaForDaylighting);
            }
        }

        /// <summary>
        /// Recalculate the DescendantActiveOccGroupCount
        /// </summary>
        protected void RecalculateDescendantActiveOccGroupCount()
        {
            // The starting area's count comes from a full recursive traversal of its subtree.
            DescendantActiveOccGroupCount = CountNumberOfDescendentAssociatedOccGroupPresets(this);
            // Unlike the daylighting recount, this climb stops before an area whose IsRoot is
            // true. The root's DescendantActiveOccGroupCount is therefore set only when the
            // starting area is itself the root.
            for (AreaModelView rootAreaForOccGroup = ParentModelView as AreaModelView; rootAreaForOccGroup != null && !rootAreaForOccGroup.IsRoot;
                rootAreaForOccGroup = rootAreaForOccGroup.ParentModelView as AreaModelView)
            {
                rootAreaForOccGroup.DescendantActiveOccGroupCount = CountNumberOfDescendentAssociatedOccGroupPresets(rootAreaForOccGroup);
            }
        }

        /// <summary>
        /// Updates the Area hierarchy when area collection is modified at upper levels in the hierarchy.
        /// </summary>
        protected void UpdateDescendantActiveAreaObjectCountOnAreaCollectionChanged()
        {
            // Looks up the cached model view for this area's domain object; its child collection
            // is what gets counted, and its parent is where the climb begins.
            AreaModelView rootArea = ModelViewCache.GetModelView<AreaModelView>(Area);
            // The result is stored on this instance, even though the children counted are those of
            // the cached model view.
            DescendantActiveLeafAreaCount = CountNumberOfDescendentAssociatedAreaPresets(rootArea);
            DomainObjectModelViewBase parentRootAreaModelView = rootArea.ParentModelView;
            // Each ancestor is counted after the one below it. The count helper needs this order,
            // since it reads each non-leaf child's stored DescendantActiveLeafAreaCount instead of
            // recursing.
            while (parentRootAreaModelView is AreaModelView)
            {
                (parentRootAreaModelView as AreaModelView).DescendantActiveLeafAreaCount = CountNumberOfDescendentAssociatedAreaPresets(parentRootAreaModelView as AreaModelView);
                // The climb ends at the first parent that is not an AreaModelView; there is no
                // region or root check here.
                parentRootAreaModelView = (parentRootAreaModelView as AreaModelView).ParentModelView;
            }
        }

        /// <summary>
        /// Gets number of leafs with an AssociatedPresetAssignment under a given Area node.
        /// </summary>
        /// <param name="areaModelView ">Area to traverse</param>
        /// <returns>Number of leafs with an AssociatedPresetAssignment under a given Area node.</returns>
        protected static int CountNumberOfDescendentAssociatedAreaPresets(AreaModelView areaModelView)
        {
            int associatedPresetAssignmentCount = 0;
            // Only one level is visited: a leaf child adds one if it has an associated preset
            // assignment, and a non-leaf child adds its stored DescendantActiveLeafAreaCount, so
            // that stored value must already be current. For example, a leaf with a preset, a leaf
            // without one and a non-leaf storing 3 give 1 + 0 + 3 = 4.
            foreach (AreaModelView tempArea in areaModelView.AreaModelViewCollection)
            {
                if (tempArea.IsLeaf)
                {
                    if (tempArea.AssociatedPresetAssignmentModelView != null)
                    {
                        associatedPresetAssignmentCount++;
                    }
                }
                else
                {
                    associatedPresetAssignmentCount += tempArea.DescendantActiveLeafAreaCount;
                }
            }
            // An area with no children returns zero.
            return associatedPresetAssignmentCount;
        }

        /// <summary>
        /// Gets number of Leaf with an AssociatedPresetAssignment under a given Area node.
        /// </summary>
        /// <param name="areaModelView ">Area to traverse</param>
        /// <returns>Number of leafs with an AssociatedPresetAssignment under a given Area node.</returns>
        protected int CountNumberOfDescendentAssociatedOccGroupPresets(AreaModelView areaModelView)
        {
            int associatedPresetAssignmentCount = 0;
            OccupancyGroupModelView tempOccupancyGroupModelView = null;
            // Non-leaf children are recursed into instead of read from stored totals, so the
            // result does not depend on what descendants currently hold.
            foreach (AreaModelView tempArea in areaModelView.AreaModelViewCollection)
            {
                if (tempArea.IsLeaf)
                {
                    tempOccupancyGroupModelView = tempArea.OccupancyGroupModelView;
                    // A leaf counts only if it has an occupancy group and that group has an
                    // associated preset assignment; a leaf missing either adds nothing.
                    if (tempOccupancyGroupModelView != null && tempOccupancyGroupModelView.AssociatedPresetAssignmentModelView != null)
                    {
                        associatedPresetAssignmentCount++;
                    }
                }
                else
                {
                    // A non-leaf child adds the count from its whole subtree, so nested leaves at
                    // any depth are reached.
                    associatedPresetAssignmentCount += CountNumberOfDescendentAssociatedOccGroupPresets(tempArea);
                }
            }
            return associatedPresetAssignmentCount;
        }

        /// <summary>
        /// Gets number of descendent DImming and Daylighting Areas under a given Area node.
        /// </summary>
        /// <param name="areaModelView ">Area to traverse</param>
        /// <returns>Number of descendent DImming and Daylighting Areas under a given Area node.</returns>
        protected int CountDescendantDimmingDaylightingAreasCount(AreaModelView areaModelView)
        {
            int count = 0;
            foreach (AreaModelView tempArea in areaModelView.AreaModelViewCollection)
            {
                // A leaf counts only when its DaylightingType is InFixtureCeilingLightSensor;
                // leaves of any other type add nothing. For example, a non-leaf child holding two
                // such leaves and one leaf of another type adds 2.
                if (tempArea.IsLeaf && tempArea.DaylightingType == DaylightingType.InFixtureCeilingLightSensor)
                {
                    count++;
                }
                else if (!tempArea.IsLeaf)
                {
                    // Non-leaf children are always recursed into, whatever their own
                    // DaylightingType.
                    count += CountDescendantDimmingDaylightingAreasCount(tempArea);
                }
            }
            return count;
        }

        /// <summary>
        /// Gets number of leafs with an DaylightingGroupModelView and an AssociatedPresetAssignment under a given Area node.
        /// </summary>
        /// <param name="areaModelView ">Area to traverse</param>
        /// <returns>Number of leafs with an DaylightingGroupModelView and an AssociatedPresetAssignment under a given Area node.</returns>
        protected int CountNumberOfDescendantAssociatedDaylightingGroupPresets(AreaModelView areaModelView)
        {
            int associatedPresetAssignmentCount = 0;
            DaylightingGroupModelView tempDaylightingGroup = null;
            foreach (AreaModelView tempArea in areaModelView.AreaModelViewCollection)
            {
                if (tempArea.IsLeaf)
                {
                    tempDaylightingGroup = tempArea.DaylightingGroupModelView;
                    // A leaf counts only if it has a daylighting group and that group has an
                    // associated preset assignment; a leaf missing either adds nothing.
                    if (tempDaylightingGroup != null && tempDaylightingGroup.AssociatedPresetAssignmentModelView != null)
                    {
                        associatedPresetAssignmentCount++;
                    }
                }
                else if (!tempArea.IsLeaf)
                {
                    // This test is the negation of the leaf test, so every non-leaf child is
                    // recursed into.
                    associatedPresetAssignmentCount += CountNumberOfDescendantAssociatedDaylightingGroupPresets(tempArea);
                }
            }
            return associatedPresetAssignmentCount;
        }

        /// <summary>
        /// Helper method to preserve sorting order of devices and sensors in Dual pane list
        /// and update newArea.ControlStationSensorModelViewCollection based on souceArea's collection.
        /// </summary>
        /// <param name="newArea">New area where the devices will be pasted.</param>
        /// <param name="sourceArea">Source Area from where devices are copied</param>
        private static void UpdateControlStationSensorModelViewCollectionIndexes(AreaModelView newArea, AreaModelView sourceArea)
        {
            // Keys are the destination model views of pasted copies; values are the
            // CustomSortOrder of the matching source item.
            Dictionary<DomainObjectModelViewBase, int> deviceToSortOrderMapping = new Dictionary<DomainObjectModelViewBase, int>();

            // Get the count of the source area
            int srcAreaCount = sourceArea.ControlStationSensorModelViewCollection.Count;

            // Iterate over the source area's device collection
            for (int i = 0; i < srcAreaCount; i++)
            {
                // Items that are not control stations, sensors or sensor groups pass all three
                // type checks without a match and get no mapping, so they are not repositioned.
                DomainObjectModelViewBase srcDevice = sourceArea.ControlStationSensorModelViewCollection[i];

                // Local variable to store the domain object
                object deviceDomainObject = null;
                // Check if the device we are iterating on is a control station
                if (srcDevice is ControlStationModelView)
                {
                    // The clipboard cache is keyed by the source domain object and yields its
                    // pasted copy; source items with no entry were not part of this paste and get
                    // no mapping. Dictionary.Add throws if two source items lead to the same
                    // destination model view.
                    ControlStationModelView srcControlStationModelView = (ControlStationModelView)srcDevice;

                    // check if the device we are iterating on was cut or copied
                    if (ClipboardContext.Instance.Cache.TryGetValue(srcControlStationModelView.ControlStation, out deviceDomainObject))
                    {
                        // get the destination area's control station modelview from the global cache
                        DomainObjectModelViewBase newControlStationModelView = ModelViewCache.GetModelView<ControlStationModelView>(
                            (DomainObjectBase)deviceDomainObject);

                        // set the sort order to that of the source device in the destination control station model view
                        deviceToSortOrderMapping.Add(newControlStationModelView, srcControlStationModelView.CustomSortOrder);
                    }
                }
                else if (srcDevice is SensorModelView)
                {
                    // Sensors are resolved through SensorModelView.GetSensorModelViewFromCache
                    // rather than the generic ModelViewCache lookup used for control stations and
                    // sensor groups.
                    SensorModelView srcSensorModelView = (SensorModelView)srcDevice;

                    // check if the device we are iterating on was cut or copied
                    if (ClipboardContext.Instance.Cache.TryGetValue(srcSensorModelView.Sensor, out deviceDomainObject))
                    {
                        // get the destination area's sensor modelview from the global cache
                        SensorModelView newSensorModelView = SensorModelView.GetSensorModelViewFromCache((Sensor)deviceDomainObject);

                        // set the sort order to that of the source device in the destination sensor model view
                        deviceToSortOrderMapping.Add(newSensorModelView, srcSensorModelView.CustomSortOrder);
                    }

                }
                else if (srcDevice is SensorGroupModelView)
                {
                    // Sensor groups follow the same rule: only groups with an entry in the
                    // clipboard cache get a mapping.
                    SensorGroupModelView srcSensorGroupModelView = (SensorGroupModelView)srcDevice;

                    // check if the device we are iterating on was cut or copied
                    if (ClipboardContext.Instance.Cache.TryGetValue(srcSensorGroupModelView.SensorGroup, out deviceDomainObject))
                    {
                        // get the destination area's sensor group modelview from the global cache
                        DomainObjectModelViewBase newSensorGroupModelView = ModelViewCache.GetModelView<SensorGroupModelView>((SensorGroup)deviceDomainObject);

                        // set the sort order to that of the source device in the destination sensor group model view
                        deviceToSortOrderMapping.Add(newSensorGroupModelView, srcSensorGroupModelView.CustomSortOrder);
                    }

                }
            }

            // OrderBy is stable, so copies whose sources share a CustomSortOrder keep their
            // source-list order; the rebuilt dictionary is then read back in this ascending order.
            deviceToSortOrderMapping = deviceToSortOrderMapping.OrderBy(kv => kv.Value).ToDictionary(kv => kv.Key, kv => kv.Value);

            // Items already in the destination that are not pasted copies are counted, so the
            // copies are placed after them. For example, with five destination items of which two
            // are copies with source orders 7 and 2, startIndex is 3. The copy from order 2 goes
            // to index 3 and the one from order 7 to index 4.
            int startIndex = newArea.ControlStationSensorModelViewCollection.Count(device => !deviceToSortOrderMapping.Keys.Contains(device));
            foreach (DomainObjectModelViewBase device in deviceToSortOrderMapping.Keys)
            {
                // Indexes are assigned one copy at a time in ascending source order, each copy
                // taking the next position after the previous one.
                newArea.ControlStationSensorModelViewCollection.UpdateIndexTo(device, startIndex);
                startIndex++;
            }
        }
    }
}
