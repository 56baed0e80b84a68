/*
 * Filters a caller-supplied list of assignable object kinds down to those the selected root area
 * parent can actually use, and collects the lock-capable zones for a selected tree node.
 * GetAssignableObjectTypeList first keeps only kinds valid for the current product type. It then
 * runs a separate presence check for each kind against the root area's leaf areas, its non-leaf
 * areas, the parent's own collections, or project-wide data reached through
 * ProjectModelView.GetInstance and Project.Fetch. Zone-like kinds share ZonePresentInApplication,
 * which maps each kind to its control types through a shared dictionary. No state is kept between
 * calls, and every result list is built fresh.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Contains the help function
    /// </summary>
    public static class AssignableObjectHelper
    {
        /// <summary>
        /// Gets the product type of the current configuration.
        /// </summary>
        public static ProductType CurrentProductType
        {
            // Read from the configuration on every access, so a later change to its product type
            // is seen by later calls.
            get { return GulliverConfiguration.Instance.ProductType; }
        }

        /// <summary>
        /// This function get the list of assignable objects and removes the object type which has no reference with project
        /// </summary>
        public static ICollection<AssignObjectType> GetAssignableObjectTypeList(IRootAreaParentModelView selectedRootAreaParent, ICollection<AssignObjectType> allAssignableObjectTypeList)
        {
            // Leaf areas are gathered once and reused by most of the cases below; non-leaf areas
            // are used only by the room frame check.
            var allLeafAreas = selectedRootAreaParent.RootAreaModelView.GetAllLeafAreas(false);
            var allNonLeafAreas = selectedRootAreaParent.RootAreaModelView.AllNonLeafAreas;

            // Kinds are added while walking the filtered input, so the output keeps the input
            // order, and a kind listed twice in the input is added twice when it passes its check.
            ICollection<AssignObjectType> retAssignableObjectTypes = new Collection<AssignObjectType>();

            // Kinds not valid for the current product type are dropped before any check. Kinds
            // with no case in the switch are also dropped, because nothing adds them.
            foreach (AssignObjectType assignObjectType in allAssignableObjectTypeList.Where(assignObjectType => assignObjectType.IsValidForCurrentProductType()))
            {
                switch (assignObjectType)
                {
                    case AssignObjectType.SequenceVariable:
                        // Only variables outside vacation mode count, so a parent holding nothing
                        // but vacation mode variables gets no sequence variable entry.
                        if (selectedRootAreaParent.VariableModelViewCollectionWithoutVacationMode.Values.Count > 0)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.TimeClock:
                        // Time clocks are checked across the whole project, not per parent, so any
                        // non-vacation time clock in the project enables this kind.
                        if (ProjectModelView.GetInstance.DomainModelView.TimeClockModelViewCollectionWithoutVacationMode.Values.Count > 0)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.Sequence:
                        // Sequences count whether the parent owns them or a leaf area does, but
                        // sequences in instance areas are ignored.
                        if (selectedRootAreaParent.SequenceModelViewCollection.Count > 0 ||
                            allLeafAreas.Any(area => !area.IsInstanceArea && area.SequenceModelViewCollection.Count > 0))
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.LightSensorCurve:
                        // Needs at least one project time clock of type OlaOla; time clocks of
                        // other types do not enable light sensor curves.
                        if (ProjectModelView.GetInstance.DomainModelView.TimeClockModelViewCollection
                             .FirstOrDefault(timeClock => timeClock.TimeClockType == TimeClockType.OlaOla) != null)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.RecallTimeProfiles:
                        // Offered only when the project has at least one LightFadeInSequence.
                        if (ProjectModelView.GetInstance.DomainModelView
                                .GetSequenceOfTypeAsModelViewCollection(ObjectType.LightFadeInSequence).Count > 0)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.SharedPreset:
                        // Enabled either by the parent's shared presets or by any single preset in
                        // any leaf area.
                        if ((selectedRootAreaParent as ProcessorSystemModelView).SharedPresetModelViewCollection.Count > 0 ||
                            allLeafAreas.SelectMany(area => area.PresetModelViewCollection)
                                .FirstOrDefault() != null)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    // Preset, WirelessPico and DimmedOccupancySensors are always offered once they
                    // pass the product type filter.
                    case AssignObjectType.Preset:
                        retAssignableObjectTypes.Add(assignObjectType);
                        break;

                    // These five kinds share one check: some leaf area zone must have a control
                    // type that is mapped to the kind.
                    case AssignObjectType.Zone:
                    case AssignObjectType.SpectrumTuningPowerRating:
                    case AssignObjectType.Keypad:
                    case AssignObjectType.ColorTuningPowerRating:
                    case AssignObjectType.WirelessDimmingDevice:
                        if (ZonePresentInApplication(allLeafAreas, assignObjectType))
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.WirelessPico:
                        retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.ShadeGroup:
                        if (allLeafAreas.SelectMany(area => area.ShadeGroupModelViewCollection)
                                .FirstOrDefault() != null)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.ShadeGroupZone:
                        // Only zones whose control type is ShadeGroupZone count here.
                        if (allLeafAreas.SelectMany(area => area.ZoneModelViewCollection)
                                .Where(zoneModelView => zoneModelView.ControlType == ControlType.ShadeGroupZone)
                                .FirstOrDefault() != null)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.ThirdPartyControl:
                        // Uses a precomputed descendant count on the root area rather than walking
                        // the leaf areas.
                        if (selectedRootAreaParent.RootAreaModelView.DescendantAssignableControlThirdPartyDeviceCount != 0)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.ThirdPartyDevice:
                        // A device counts only if its control type passes
                        // IsControlTypeCanBeAssignable.
                        if (allLeafAreas.SelectMany(area => area.DeviceModelViewCollection)
                                        .Where(device => device.ControlType.IsControlTypeCanBeAssignable()).FirstOrDefault() != null)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.RoomFrame:
                        // Partition walls are looked up on non-leaf areas only, so walls held by
                        // leaf areas do not enable room frames.
                        if (allNonLeafAreas.SelectMany(area => area.PartitionWallModelViewCollection)
                                .FirstOrDefault() != null)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.DimmedOccupancySensors:
                        retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.Clerestory:
                        if (allLeafAreas.FirstOrDefault(area => area.DaylightingType == DaylightingType.Clerestory) != null)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.SensorAssociation:
                        if (selectedRootAreaParent.RootAreaModelView.DescendantAssignableSensorAssociationCount != 0)
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.AreaEventMonitoring:
                        // Depends only on the feature flag, not on anything in the project.
                        if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.QRA943AreaEventMonitoringCchanges))
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                    case AssignObjectType.RentableSpace:
                        // Checks every processor system in the project, not just the selected
                        // parent, so one system with a child rentable space enables this kind for
                        // all of them.
                        if (Project.Fetch().AllProcessorSystems.Any(system => system.GetChildRentableSpaces().Any()))
                            retAssignableObjectTypes.Add(assignObjectType);
                        break;
                }
            }

            return retAssignableObjectTypes;
        }

        /// <summary>
        /// Retrieves all Lock Supported Zones For The Selected Node.
        /// </summary>
        /// <param name="assignableObjectModelView">The Assignable Object Model View.</param>
        /// <returns>The Lock Supported ZonesFor the selected node.</returns>
        public static IList<ZoneModelView> GetAllLockSupportedZonesForTheSelectedNode(AssignableObjectModelViewBase assignableObjectModelView)
        {
            // Starts as an empty list, so input that is neither an area nor a zone returns an
            // empty list rather than null.
            IList<ZoneModelView> zones = new List<ZoneModelView>();
            var areaModelView = assignableObjectModelView as AreaModelView;
            if (areaModelView != null)
            {
                var allDescendantZones = new List<ZoneModelView>();
                // For an area, every descendant zone whose lock/unlock programming is valid is
                // collected, and the other zones are left out.
                allDescendantZones.AddRange(areaModelView.DescendantAllZones.Where(zone => zone.IsLockUnlockProgrammingValid));
                zones = allDescendantZones;
            }
            else
            {
                var zoneModelView = assignableObjectModelView as ZoneModelView;
                if (zoneModelView != null)
                {
                    // A zone node is returned on its own, and IsLockUnlockProgrammingValid is not
                    // tested for it as it is for zones found under an area.
                    zones.Add(zoneModelView);
                }
            }
            return zones;
        }

        /// <summary>
        /// This function check for zone present in the application
        /// </summary>
        static bool ZonePresentInApplication(List<AreaModelView> leafAreas, AssignObjectType assignObjectType)
        {
            // Stops at the first leaf area zone whose control type is in the kind's mapped set.
            // For example, with Keypad it returns true as soon as one zone's control type is among
            // those mapped to Keypad. With no leaf areas or no zones, the result is false.
            return leafAreas.SelectMany(area => area.ZonesCollection)
                .Where(zoneModelView => AssignObjectTypeToControlType.Instance.AssignObjectTypeToControlTypesDictionary[assignObjectType].Contains(zoneModelView.ControlType))
                .FirstOrDefault() != null;
        }
    }
}
