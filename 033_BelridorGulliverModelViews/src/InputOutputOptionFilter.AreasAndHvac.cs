/*
 * Decides which switch legs, areas, thermostats and HVAC zones can be offered for assignment,
 * using the selected object, the display mode and the current zone or area carried in FilterArgs.
 * The methods are static and keep no state between calls. Each one both returns its candidates and
 * writes a filtered subset into the zone's or area's assignable collections, so callers read
 * results from either place. Switch-leg filtering first picks compatible legs by link type or by
 * controller, then narrows them by display mode. The area and HVAC filters branch on whether the
 * area is a leaf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.ModelViews
{
    public partial class InputOutputOptionFilter : TypeSafeEnum
    {
        /// <summary>
        /// The target is read from the selected object as a link or a switch-leg controller.
        /// Neither the result nor any collection is touched unless a zone is supplied.
        /// </summary>
        private static void UpdateSwitchlegsForZone(FilterArgs args)
        {
            IEnumerable? assignableObjects = null;
            List<SwitchLegModelView>? switchlegs = new List<SwitchLegModelView>();
            IList<SwitchLegModelView>? switchlegsAssignedInZone = null;
            var link = args.SelectedObject as LinkModelView;
            var switchLegController = args.SelectedObject as SwitchLegControllerModelView;

            if (link == null && switchLegController == null)
            {
                // An EnclosureAssignment is checked only when the selected object is neither a
                // link nor a controller, and it can supply both at once.
                if (args.SelectedObject is EnclosureAssignment enclosureAssignment)
                {
                    link = enclosureAssignment.LinkModelView;
                    switchLegController = enclosureAssignment.Assignment;
                }
            }

            // With no zone there is nowhere to publish results, so the method stops before reading
            // the zone's assigned switch legs.
            if (args.ZoneModelView == null)
                return;

            switchlegsAssignedInZone = args.ZoneModelView.GetAssignedSwitchLegModelViews().ToList();

            // For QsslLink and QsDaliLink links, a leg is kept when its load type is
            // EcoSystem-for-enclosures or supports ballast interfaces, and the list is then always
            // passed through the link-based filter.
            if (link != null && ((link.LinkType == LinkType.QsslLink) || (link.LinkType == LinkType.QsDaliLink)))
            {
                switchlegs = switchlegsAssignedInZone.Where(p => p.LoadType.IsEcoSystemForEnclosures() || p.LoadType.SupportsBallastInterfaces()).ToList();
                switchlegs = FilterSwitchLegBasedOnLinkModelView(link, switchlegs);
            }
            else if (link != null && link.LinkType.IsDaliLink())
            {
                // For other DALI links, shade legs are excluded. A leg qualifies when its load
                // type lists this link type among its compatible ballast link types, or when its
                // fixture's link node info carries the link type.
                switchlegs = switchlegsAssignedInZone.Where(switchLeg => (switchLeg as ShadeSwitchLegModelView == null) && (switchLeg.LoadType.GetCompatibleBallastLinkTypes().Contains(link.LinkType) ||
                    IsSwitchlegCompatibleWithLink(switchLeg, link))).ToList();
                // The link-based filter is applied in every display mode except
                // UnassignedAndAssignedCompatible.
                if (args.DisplayMode != AssignmentDisplayMode.UnassignedAndAssignedCompatible)
                {
                    switchlegs = FilterSwitchLegBasedOnLinkModelView(link, switchlegs);
                }
            }
            else if (switchLegController != null)
            {
                // For a controller, only non-shade legs whose load type appears in the
                // controller's compatible loads are kept.
                var compatibleLoads = GetCompatibleLoadsForSwitchLegController(switchLegController);
                switchlegs = switchlegsAssignedInZone.Where(swl => (swl as ShadeSwitchLegModelView == null) && compatibleLoads.Contains(swl.LoadType)).ToList();

                // In the two unassigned modes, legs already owned by any controller are dropped
                // before the controller-specific filter runs.
                if ((args.DisplayMode == AssignmentDisplayMode.UnassignedCompatible) || (args.DisplayMode == AssignmentDisplayMode.UnassignedCompatibleAndIncompatible))
                {
                    switchlegs = switchlegs.Where(swl => swl.SwitchLegControllerAssignedTo == null).ToList();
                }

                switchlegs = FilterSwitchLegBasedOnSwitchLegController(new List<SwitchLegControllerModelView>() { switchLegController }, switchlegs);
            }

            // Both groups of modes drop legs that have auto-added devices. The zone's collection
            // is set to null rather than to an empty collection when nothing qualifies.
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.UnassignedAndAssignedCompatibleAndIncompatible:
                case AssignmentDisplayMode.UnassignedAndAssignedCompatible:
                    switchlegs = switchlegs.Where(swl => !DoesSwitchlegHasAutoAddedDevice(swl)).ToList();
                    // Even in the "assigned" modes, the zone configuration list publishes only
                    // legs with no controller. For example, three compatible legs with one already
                    // assigned publish two.
                    if (args.ZoneModelView != null)
                    {
                        //filter unassigned switchlegs to show in zone configuration
                        var filteredSwitchlegs = switchlegs.Where(p => p.SwitchLegControllerAssignedTo == null).ToList();
                        assignableObjects = filteredSwitchlegs;
                        args.ZoneModelView.AssignableSwitchLegModelViewCollection = filteredSwitchlegs.Count > 0 ? new ObservableCollection<SwitchLegModelView>(filteredSwitchlegs) : null;
                    }
                    break;
                // Legs here are already narrowed by the earlier branches, so the whole filtered
                // list is published unchanged.
                case AssignmentDisplayMode.UnassignedCompatibleAndIncompatible:
                case AssignmentDisplayMode.UnassignedCompatible:
                    switchlegs = switchlegs.Where(swl => !DoesSwitchlegHasAutoAddedDevice(swl)).ToList();
                    if (args.ZoneModelView != null)
                    {
                        var switchlegsFiltered = switchlegs.ToList();                      
                        assignableObjects = switchlegsFiltered;
                        args.ZoneModelView.AssignableSwitchLegModelViewCollection = switchlegsFiltered.Count > 0 ? new ObservableCollection<SwitchLegModelView>(switchlegsFiltered) : null;
                    }
                    break;
                default:
                    break;
            }

            // assignableObjects is set only when a zone exists and the mode is one of the four
            // handled above. The display-option collection again keeps only legs with no
            // controller, which matters on the link paths where assigned legs were not yet
            // removed.
            if (assignableObjects != null)
            {
                var filteredEnclosures = assignableObjects.OfType<SwitchLegModelView>().ToList().Where(p => p.SwitchLegControllerAssignedTo == null).ToList();
                args.ZoneModelView.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection = new ObservableCollection<SwitchLegModelView>(filteredEnclosures);
            }
        }

        /// <summary>
        /// Returns true when any link node of the leg's first fixture lists a LinkInfo with the
        /// link's type. It returns false when no link node list can be found, for example for a
        /// non-lighting fixture.
        /// </summary>
        private static bool IsSwitchlegCompatibleWithLink(SwitchLegModelView switchLegModelView, LinkModelView link)
        {
            var linkNodeInfoList = GetLinkNodeInfoList(switchLegModelView.SwitchLeg);
            if (linkNodeInfoList != null)
            {
                return linkNodeInfoList.Any(targetLinkNodeInfo => targetLinkNodeInfo.LinkInfoList.Any(linkInfo => linkInfo.LinkType == link.LinkType));
            }
            return false;
        }

        /// <summary>
        /// gets the LinkNodeInfo list associated with the switchLeg ballast / ballast interface / load interface.
        /// </summary>
        private static ReadOnlyCollection<LinkNodeInfo>? GetLinkNodeInfoList(SwitchLeg switchLeg)
        {
            // Only the first fixture assignment is examined. The leg must have at least one,
            // because indexing an empty collection throws ArgumentOutOfRangeException.
            var fixture = switchLeg.ObservableFixtureAssignments[0].AssignedFixture;

            ReadOnlyCollection<LinkNodeInfo>? linkNodeInfoList = null;
            // Sources are tried in priority order: the fixture's ballast interface, then its
            // ballast info, then the first ballast-interface calculation result. A non-lighting
            // fixture always yields null.
            if (fixture.CurrentLoadTypePropertiesType.IsLighting())
            {
                // With the null-conditional Count, a missing list compares as false against 0, so
                // a null or empty list falls through to the next source.
                if (fixture.BallastInterface != null && fixture.BallastInterface.LinkNodeInfoList?.Count > 0)
                {
                    linkNodeInfoList = fixture.BallastInterface.LinkNodeInfoList;
                }
                else if (fixture.BallastInfo != null && fixture.BallastInfo.LinkNodeInfoList?.Count > 0)
                {
                    linkNodeInfoList = fixture.BallastInfo.LinkNodeInfoList;
                }
                else
                {
                    var ballastInterfaceCalculationResults = switchLeg.GetBallastInterfaceResults().ToList();
                    linkNodeInfoList = ballastInterfaceCalculationResults.Count > 0 ? ballastInterfaceCalculationResults[0].LoadInterfaceModelInfo.LinkNodeInfoList : null;
                }
            }
            return linkNodeInfoList;
        }

        /// <summary>
        /// The integration port comes from the selected object. An area counts as taken when any of
        /// the port's area associations refers to that exact AreaModelView instance, compared by
        /// reference.
        /// </summary>
        private static IEnumerable FilterAreasForNWK(FilterArgs args)
        {
            var area = args.Area;
            // By default the candidates are the area's direct children, and this list is returned
            // unchanged for unrecognised display modes.
            var areaModelViewsCandidate = area.AreaModelViewCollection.ToList();

            var port = args.SelectedObject as IntegrationPortModelView;
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.UnassignedAndAssignedCompatibleAndIncompatible:
                case AssignmentDisplayMode.UnassignedAndAssignedCompatible:
                    // For a non-leaf area, child non-leaf areas are always kept so the tree can
                    // still be navigated, while leaf children are kept only if the port has no
                    // association to them.
                    if (!area.IsLeaf)
                    {
                        areaModelViewsCandidate = area.AreaModelViewCollection.Where(
                            p => !p.IsLeaf ||
                                 (p.IsLeaf &&
                                  port.IntegrationPortAreaAssociationModelViewCollection.Where(i => ReferenceEquals(i.AreaModelViewAssignedTo, p)).Count() == 0)
                        ).ToList();
                    }
                    else if (port.IntegrationPortAreaAssociationModelViewCollection.Where(i => ReferenceEquals(i.AreaModelViewAssignedTo, area)).Count() == 0)
                    {
                        // A leaf area that is not yet associated becomes the sole candidate, and
                        // its flag reports that something assignable exists beneath it.
                        areaModelViewsCandidate = new List<AreaModelView> { area };
                        area.IsDescendantAssignableObjectExist = true;
                    }
                    else
                    {
                        // A leaf area that is already associated is flagged as having nothing
                        // assignable, but its default children list is still returned.
                        area.IsDescendantAssignableObjectExist = false;
                    }
                    break;

                case AssignmentDisplayMode.UnassignedCompatibleAndIncompatible:
                case AssignmentDisplayMode.UnassignedCompatible:
                    if (!area.IsLeaf)
                    {
                        areaModelViewsCandidate = area.AreaModelViewCollection.ToList();
                    }
                    else
                    {
                        areaModelViewsCandidate = new List<AreaModelView> { area };
                    }
                    break;
                default:
                    break;
            }

            // Only non-leaf areas get a published collection, and it holds just the unassociated
            // leaf children. A leaf area's collection is left as it was.
            if (!area.IsLeaf)
            {
                area.FilteredAssignableObjectCollection = areaModelViewsCandidate.Where(p => p.IsLeaf &&
                    port.IntegrationPortAreaAssociationModelViewCollection.Where(i => ReferenceEquals(i.AreaModelViewAssignedTo, p)).Count() == 0).Cast<DomainObjectModelViewBase>().ToList();
            }
            return areaModelViewsCandidate;
        }

        /// <summary>
        /// Follows the same steps as the port version. The difference is that an area is taken when
        /// the button group's ControlAreasCollection contains the child's underlying Area, compared
        /// by reference, rather than the model view.
        /// </summary>
        private static IEnumerable FilterAreasForButtonGroup(FilterArgs args)
        {
            var area = args.Area;
            var areaModelViewsCandidate = area.AreaModelViewCollection.ToList();

            var buttonGroup = args.SelectedObject as ButtonGroupModelView;
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.UnassignedAndAssignedCompatibleAndIncompatible:
                case AssignmentDisplayMode.UnassignedAndAssignedCompatible:
                    if (!area.IsLeaf)
                    {
                        areaModelViewsCandidate = area.AreaModelViewCollection.Where(
                            p => !p.IsLeaf ||
                                    (p.IsLeaf &&
                                    buttonGroup.ControlAreasCollection.Where(i => ReferenceEquals(i, p.Area)).Count() == 0)
                        ).ToList();
                    }
                    else if (buttonGroup.ControlAreasCollection.Where(i => ReferenceEquals(i, area.Area)).Count() == 0)
                    {
                        areaModelViewsCandidate = new List<AreaModelView> { area };
                        area.IsDescendantAssignableObjectExist = true;
                    }
                    else
                    {
                        area.IsDescendantAssignableObjectExist = false;
                    }
                    break;

                case AssignmentDisplayMode.UnassignedCompatibleAndIncompatible:
                case AssignmentDisplayMode.UnassignedCompatible:
                    if (!area.IsLeaf)
                    {
                        areaModelViewsCandidate = area.AreaModelViewCollection.ToList();
                    }
                    else
                    {
                        areaModelViewsCandidate = new List<AreaModelView> { area };
                    }
                    break;
                default:
                    break;
            }

            if (!area.IsLeaf)
            {
                // The published list holds only leaf children whose Area is absent from the button
                // group's control areas; non-leaf children stay as navigable candidates only.
                area.FilteredAssignableObjectCollection = areaModelViewsCandidate.Where(p => p.IsLeaf &&
                    buttonGroup.ControlAreasCollection.Where(i => ReferenceEquals(i, p.Area)).Count() == 0).Cast<DomainObjectModelViewBase>().ToList();
            }
            return areaModelViewsCandidate;
        }

        /// <summary>
        /// Filter ThirdPartyHVAC for HVAC zone configuration draggable zones.
        /// </summary>
        private static IEnumerable FilterThirdPartyHVACZones(FilterArgs args)
        {
            var filteredZones = new List<HVACZoneModelView>();
            // Only ThirdPartyHVAC zones are considered. For a non-leaf area or any other mode, an
            // empty list is returned and the published collection is not changed.
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.UnassignedCompatible:
                    if (args.Area.IsLeaf)
                    {
                        filteredZones = args.Area.DescendantAllHvacZones.Values.OfType<HVACZoneModelView>().Where(hvacZone => hvacZone.ObjectType == ObjectType.ThirdPartyHVAC && hvacZone.AssignedController == null).ToList();
                        args.Area.FilteredAssignableObjectCollection = filteredZones.OfType<DomainObjectModelViewBase>().ToList();
                    }
                    break;
                case AssignmentDisplayMode.UnassignedAndAssignedCompatible:
                    if (args.Area.IsLeaf)
                    {
                        // Both assigned and unassigned zones are returned, but the published
                        // collection keeps only zones with no assigned controller.
                        filteredZones = args.Area.DescendantAllHvacZones.Values.OfType<HVACZoneModelView>().Where(hvacZone => hvacZone.ObjectType == ObjectType.ThirdPartyHVAC).ToList();
                        args.Area.FilteredAssignableObjectCollection = (filteredZones.Where(phantomHVACZone => phantomHVACZone.AssignedController == null).OfType<DomainObjectModelViewBase>().ToList());
                    }
                    break;
                default:
                    break;
            }
            return filteredZones;
        }

        private static IEnumerable FilterPalladiomThermostatControllers(FilterArgs args)
        {
            IEnumerable<DeviceModelViewBase> filteredThermostats = new List<DeviceModelViewBase>();
            // When the product type supports automatic HVAC controller assignment, nothing is
            // filtered and an empty list is returned.
            if (!(GulliverConfiguration.Instance.ProductType.IsAutoAssignmentOfHVACControllerSupported()))
            {
                var link = args.SelectedObject as LinkModelView;
                if (args.Area.IsLeaf)
                {
                    // When the link's owner device is an HWQS Palladiom thermostat, candidates are
                    // devices assignable on a residential thermostat, further narrowed by zone
                    // configuration. Otherwise candidates are devices assignable on a MyRoomXC
                    // thermostat.
                    if (link.OwnerLinkNode?.DeviceModelView is DeviceModelViewBase currentThermostat &&
                        currentThermostat.IsHWQSPalladiomThermostat)
                    {
                        filteredThermostats = args.Area.DeviceModelViewCollection.Where(device => ThirdPartyDeviceModelView.IsAssignableOnResiThermostat(device));
                        FilterControllersForZoneConfiguration(ref filteredThermostats, currentThermostat as ControlStationDeviceModelView);
                    }
                    else
                    {
                        filteredThermostats = args.Area.DeviceModelViewCollection.Where(device =>
                            ThirdPartyDeviceModelView.IsAssignableOnMyRoomXCThermostat(device));
                    }

                    // The returned sequence drops link-assigned devices only in
                    // UnassignedCompatible mode, whereas the published collection always drops
                    // them.
                    if (args.DisplayMode == AssignmentDisplayMode.UnassignedCompatible)
                    {
                        filteredThermostats = filteredThermostats.Where(obj => !obj.IsAssignedToLink);
                    }
                    // On the MyRoomXC path the returned sequence stays a deferred query over the
                    // area's devices and is re-evaluated when enumerated. The published collection
                    // is materialised here.
                    args.Area.FilteredAssignableObjectCollection = filteredThermostats.Where(obj => !obj.IsAssignedToLink).ToList().Cast<DomainObjectModelViewBase>().ToList();
                }
            }
            return filteredThermostats;
        }

        /// <summary>
        /// Replaces the by-ref sequence with a materialised list of the remaining devices. The
        /// sequence is left unchanged when the thermostat is not HWQS Palladiom. Only
        /// ThirdPartyDeviceModelView entries are ever removed.
        /// </summary>
        private static void FilterControllersForZoneConfiguration(ref IEnumerable<DeviceModelViewBase> assignableObjects, ControlStationDeviceModelView csd)
        {
            var filteredThermostats = assignableObjects.ToList();
            if (!csd.IsHWQSPalladiomThermostat)
            {
                return;
            }
            // For split-zone setups, the design-time selected link assignment of the parent
            // station's Palladiom Modbus accessor decides which rule set applies. IsSelected is
            // checked for the Design context before it is indexed.
            if (csd.IsConfiguredForSplitZone)
            {
                var modbusAddressSelected = ((csd.ParentModelView as ControlStationModelView).SelectedAccessor as PalladiomModbusAccessor).LinkAssignments.FirstOrDefault(la => la.IsSelected.ContainsContext(UIContext.Design) && la.IsSelected[UIContext.Design]);
                // SplitZoneOnly removes devices whose first zone lacks a cool operating mode, and
                // residential devices not configured SplitZoneOnly. Any other choice, including no
                // selected assignment, requires a heat mode and an InlineOnly configuration
                // instead.
                if (modbusAddressSelected != null && modbusAddressSelected.ZoneConfigurationType == ZoneConfigurationTypes.SplitZoneOnly)
                {
                    filteredThermostats.RemoveAll(d =>
                            d is ThirdPartyDeviceModelView deviceModelView && (!(deviceModelView.FirstAssignedZone.ValidOperatingModes.ContainsCoolOperatingMode()) || (deviceModelView.IsResidentialHVAC && deviceModelView.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType != ZoneConfigurationTypes.SplitZoneOnly)));
                }
                else
                {
                    filteredThermostats.RemoveAll(d =>
                            d is ThirdPartyDeviceModelView deviceModelView && (!deviceModelView.FirstAssignedZone.ValidOperatingModes.ContainsHeatOperatingMode() || (deviceModelView.IsResidentialHVAC && deviceModelView.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType != ZoneConfigurationTypes.InlineOnly)));
                }

            }
            else
            {
                // Without split zoning, residential third-party devices survive only when their
                // zone configuration type is Unknown. Non-residential devices are all kept.
                filteredThermostats.RemoveAll(d =>
                        d is ThirdPartyDeviceModelView deviceModelView && deviceModelView.IsResidentialHVAC && deviceModelView.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType != ZoneConfigurationTypes.Unknown);
            }
            assignableObjects = filteredThermostats;
        }

        /// <summary>
        /// Filter ACCESSOR for HVACAccessor Unassigned Assignable, Assigned compatible and unassigned compatible zones
        /// </summary>
        private static IEnumerable FilterAllHVACZones(FilterArgs args)
        {
            // A zone-control UI whose parent device does not support explicit assignment of all
            // HVAC zones is sent to the compatibility filter. In every other case, including other
            // selected objects or a missing parent device, all non-ThirdPartyHVAC zones of a leaf
            // area are listed regardless of display mode.
            var zoneControlUIModelView = (args.SelectedObject as HVACZoneControlUIModelView);
            //For device types that support explicit assignment of all HVAC zones, then we list all the HVAC zones.
            if (zoneControlUIModelView is not null && zoneControlUIModelView.ParentControlStationDevice is not null &&
                    !zoneControlUIModelView.ParentControlStationDevice.DoesSupportExplicitAssignmentOfAllHVACZones)
                return FilterCompatibleHVACZones(args, zoneControlUIModelView);

            List<DomainObjectModelViewBase> filteredZones = new();
            if (args.Area.IsLeaf)
            {
                filteredZones.AddRange(args.Area.DescendantAllHvacZones.Values.Where(zone => zone.ObjectType != ObjectType.ThirdPartyHVAC).OfType<DomainObjectModelViewBase>());
                // ToList gives the published collection its own copy, separate from the list that
                // is returned.
                args.Area.FilteredAssignableObjectCollection = filteredZones.ToList();
            }

            return filteredZones.AsEnumerable();
        }

        private static IEnumerable FilterCompatibleHVACZones(FilterArgs args, ZoneControlUIModelView zoneControlUIModelView)
        {
            // The compatibility filter works only for leaf areas when automatic HVAC controller
            // assignment is unsupported. Otherwise it returns an empty list and leaves the
            // published collection unchanged.
            var filteredZones = new List<HVACZoneModelView>();
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.UnassignedCompatible:
                    if (!GulliverConfiguration.Instance.ProductType.IsAutoAssignmentOfHVACControllerSupported())
                    {
                        if (args.Area.IsLeaf)
                        {
                            // In UnassignedCompatible mode, zones must be assignable on this UI
                            // and compatible with its zone configuration, and the same list is
                            // both returned and published.
                            filteredZones = args.Area.DescendantAllHvacZones.Values.OfType<HVACZoneModelView>().Where(phantomHVACZone => phantomHVACZone.CanBeAssignedOnDevice(zoneControlUIModelView) && phantomHVACZone.IsCompatibleWithZoneConfiguration(zoneControlUIModelView)).ToList();
                            args.Area.FilteredAssignableObjectCollection = filteredZones.OfType<DomainObjectModelViewBase>().ToList();
                        }
                    }
                    break;
                case AssignmentDisplayMode.UnassignedAndAssignedCompatible:
                    if (!GulliverConfiguration.Instance.ProductType.IsAutoAssignmentOfHVACControllerSupported())
                    {
                        if (args.Area.IsLeaf)
                        {
                            // In UnassignedAndAssignedCompatible mode, the returned zones need
                            // only be compatible with the parent device and the zone
                            // configuration. The published subset keeps only those that can also
                            // be assigned on this UI.
                            filteredZones = (args.Area.DescendantAllHvacZones.Values.OfType<HVACZoneModelView>().Where(phantomHVACZone => phantomHVACZone.IsCompatibleWithDevice(zoneControlUIModelView.ParentControlStationDevice)
                                && phantomHVACZone.IsCompatibleWithZoneConfiguration(zoneControlUIModelView))).ToList();
                            args.Area.FilteredAssignableObjectCollection = (filteredZones.Where(phantomHVACZone => phantomHVACZone.CanBeAssignedOnDevice(zoneControlUIModelView)).OfType<DomainObjectModelViewBase>().ToList());
                        }
                    }
                    break;
                default:
                    break;
            }

            return filteredZones;
        }
    }
}
