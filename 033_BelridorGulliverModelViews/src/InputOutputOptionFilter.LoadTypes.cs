/*
 * Decides what can be assigned to a selected controller, keypad or remote dimmer, and fills the
 * pick list for the user. Load-type sets are built by taking the union of a switch-leg
 * controller's own controllable types with those of its compatible load interfaces. Zone checks on
 * remote dimmers depend on the remote's device type and a cap on how many control UIs already hold
 * the zone. FilterSwitchLegs branches on the display mode and the enclosure type. It returns the
 * eligible items and, for leaf areas, writes the unassigned subset to the area's
 * FilteredAssignableObjectCollection. FilterZonesWithEmitters later appends chroma zones to that
 * same collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Options which specify how to determine inputs and outputs from a selected point
    /// </summary>
    public partial class InputOutputOptionFilter : TypeSafeEnum
    {
        #region Auto compatibility related methods

        #region Auto Assignment compatibility methods
        /// <summary>
        /// To get the list of Compatible load types for Atuo dimmer sensors
        /// </summary>
        /// <param name="csd">remote for which we are evaluating.</param>
        /// <returns>List of LoadTypes for an Auto Dimmer sensor.</returns>
        static List<LoadType> GetAllCompatibleLoadTypeForAutoDimmer(ControlStationDeviceModelView csd)
        {
            // Starts empty and is returned empty when no compatible model infos are found.
            var lst = new List<LoadType>();
            // Stays null when both the compatible list and the family category list are empty,
            // which skips the loop.
            IList<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> commonCompatiblemodelInfos = null;
            // to check wether a device type has Compatible model infos.
            if (csd.CompatibleModelInfos.Count != 0)
            {
                // The device's own compatible model infos take precedence over the family-category
                // lookup below.
                commonCompatiblemodelInfos = csd.CompatibleModelInfos;
            }
            else if (csd.FamilyCategoryModelInfoList.Count != 0)
            {
                // Used only when the device has no direct compatible model infos but does have
                // family-category ones; the project resolves them from the model info's location
                // and product.
                commonCompatiblemodelInfos = ProjectModelView.GetInstance.GetCompatibleModelInfosBasedOnLocationAndProduct(csd.ModelInfo);
            }

            // Requires at least one entry; a null or empty list yields an empty list.
            if (commonCompatiblemodelInfos != null && commonCompatiblemodelInfos.Count > 0)
            {
                LocationCountryInfo.Fetch(Project.Fetch().SelectedState.LocationCountry.Id);
                foreach (var currentCompatibleModelInfo in commonCompatiblemodelInfos)
                {
                    foreach (var slc in currentCompatibleModelInfo.SwitchLegControllerInfoList)
                    {
                        // Union drops duplicates and keeps first-seen order, e.g. interface types
                        // {Incandescent, LED} then own types {LED, ELV} give {Incandescent, LED,
                        // ELV}; the list is rebuilt for every controller info of every model info.
                        lst = lst.Union(GetCompatibleLoadTypeFromLoadInterfaceForSwitchLegControllerInfo(slc)).Union(
                            GetCompatibleLoadTypeForSwitchLegControllerInfo(slc)
                            ).ToList();
                    }
                }
            }

            return lst;
        }

        private static List<LoadType> GetCompatibleLoadTypeForSwitchLegControllerInfo(SwitchLegControllerInfo switchLegControllerInfo)
        {
            // ToList returns a separate List, so later Union calls by callers do not grow the
            // info's own collection.
            return switchLegControllerInfo.ControllableLoadTypeList.ToList();
        }

        private static List<LoadType> GetCompatibleLoadTypeFromLoadInterfaceForSwitchLegControllerInfo(SwitchLegControllerInfo switchLegControllerInfo)
        {
            List<LoadType> lst = new List<LoadType>();
            // The count is read once before the loop starts.
            for (int i = 0, n = switchLegControllerInfo.CompatibleLoadInterfaceList.Count; i < n; ++i)
            {
                // Entries that are null, or whose LoadInterfaceInfo is null, add nothing instead
                // of throwing.
                if (switchLegControllerInfo.CompatibleLoadInterfaceList[i] != null && switchLegControllerInfo.CompatibleLoadInterfaceList[i].LoadInterfaceInfo != null)
                {
                    lst = lst.Union(switchLegControllerInfo.CompatibleLoadInterfaceList[i].LoadInterfaceInfo.ControllableLoadTypeList).ToList();
                }
            }

            return lst;
        }
        #endregion
        #endregion

        /// <summary>
        /// Checks whether a zone can be assigned to the maestro/darter dimmer and switch.
        /// </summary>
        /// <param name="zone">The zone that needs to be checked.</param>
        /// <param name="remoteControlStationDeviceType">The device type of the remote dimmer or switch where the zone has to be assigned.</param>
        /// <returns>True or false, depending on whether the zone can be assigned to the dimmer / switch or not.</returns>
        public static bool CanZoneBeAssignedOnRemoteDimmerAndSwitch(ZoneModelView zone, ControlStationDeviceType remoteControlStationDeviceType)
        {
            // Any device type that is neither Maestro, Darter nor T8OGK leaves this false.
            bool canZoneBeAssigned = false;
            if (remoteControlStationDeviceType.IsRemoteMaestro())
            {
                canZoneBeAssigned = CanZoneBeAssignedOnRemoteMaestroDimmerAndSwitch(zone);
            }
            else if (remoteControlStationDeviceType.IsRemoteDarter())
            {
                canZoneBeAssigned = CanZoneBeAssignedOnRemoteDarterDimmerAndSwitch(zone);
            }

            // A separate if rather than else-if, so for T8OGK the GRAFIK T check runs last and its
            // result replaces any earlier one.
            if (remoteControlStationDeviceType ==
                ControlStationDeviceType.T8OGK)
            {
                canZoneBeAssigned = CanZoneBeAssignedOnRemoteGrafikTDimmerAndSwitch(zone);
            }

            return canZoneBeAssigned;
        }

        private static bool CanZoneBeAssignedOnRemoteMaestroDimmerAndSwitch(ZoneModelView zone)
        {
            // The zone must already sit on at least one control UI whose parent device type allows
            // remote Maestro assignment; otherwise the result is false whatever the count.
            if (zone.AssociatedZoneControlUIModelViewCollection.Any(
                    zoneCtrlUI => zoneCtrlUI.ParentControlStationDeviceType.CanAssignZoneOfDeviceOnRemoteMaestro()))
            {
                // Control UIs on T8VRMKDFQXX devices are not counted toward the cap, e.g. 9 other
                // control UIs gives true and 10 gives false.
                return zone.AssociatedZoneControlUIModelViewCollection.Count(
                    zoneCtrlUI =>
                    zoneCtrlUI.ParentControlStationDeviceType !=
                    ControlStationDeviceType.T8VRMKDFQXX) < 10;
            }

            return false;
        }

        private static bool CanZoneBeAssignedOnRemoteDarterDimmerAndSwitch(ZoneModelView zone)
        {
            // Unlike the Maestro and GRAFIK T checks, there is no cap on how many control UIs
            // already hold the zone; one permitting parent device type is enough.
            return
                zone.AssociatedZoneControlUIModelViewCollection.Any(
                    zoneCtrlUI => zoneCtrlUI.ParentControlStationDeviceType.CanAssignZoneOfDeviceOnRemoteDarter());
        }

        private static bool CanZoneBeAssignedOnRemoteGrafikTDimmerAndSwitch(ZoneModelView zone)
        {
            // The zone must already be on a T8OGKD, T8OGKD2 or T8OGKDFGQ control UI before the cap
            // below is checked.
            if (zone.AssociatedZoneControlUIModelViewCollection.Any(
                    zoneCtrlUI =>
                    zoneCtrlUI.ParentControlStationDeviceType ==
                    ControlStationDeviceType.T8OGKD ||
                    zoneCtrlUI.ParentControlStationDeviceType ==
                    ControlStationDeviceType.T8OGKD2 ||
                    zoneCtrlUI.ParentControlStationDeviceType ==
                    ControlStationDeviceType.T8OGKDFGQ))
            {
                // Same counting rule as the Maestro check but with a cap of 5, e.g. 4
                // non-T8VRMKDFQXX control UIs gives true and 5 gives false.
                return zone.AssociatedZoneControlUIModelViewCollection.Count(
                    zoneCtrlUI =>
                    zoneCtrlUI.ParentControlStationDeviceType !=
                    ControlStationDeviceType.T8VRMKDFQXX) < 5;
            }

            return false;
        }

        private static List<LoadType> GetCompatibleLoadsForSwitchLegController(SwitchLegControllerModelView switchLegController)
        {
            // The controller's own controllable types form the base set, which is all that is
            // returned when it has no info or no load interfaces.
            var compatibleLoadTypes = switchLegController.ControllableLoadTypeList.ToList();

            if (switchLegController.SwitchLegControllerInfo != null && switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList.Count > 0)
            {
                for (int i = 0, n = switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList.Count; i < n; ++i)
                {
                    if (switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList[i] != null && switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList[i].LoadInterfaceInfo != null)
                    {
                        // Union keeps each load type once, so an interface that repeats a type
                        // already in the base set adds nothing.
                        compatibleLoadTypes = compatibleLoadTypes.Union(switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList[i].LoadInterfaceInfo.ControllableLoadTypeList).ToList();
                    }
                }
            }

            return compatibleLoadTypes;
        }

        /// <summary>
        /// During the Switch Leg(s) assignment, this function plays
        /// the role to filter the eligible switchlegs for a given ControlPoint from the recently given area and selected object.
        /// </summary>
        /// <param name="args">Arguments to be evaluated for filtering the switch legs.</param>
        /// <returns>Returns the collection of eligible switch legs.</returns>
        private static IEnumerable FilterSwitchLegs(FilterArgs args)
        {
            var targetArea = args.Area;
            // At most one of these casts succeeds; if the selection is neither type, every derived
            // value below stays empty or null.
            var selectedSlc = args.SelectedObject as SwitchLegControllerModelView;
            var selectedHvac = args.SelectedObject as HVACZoneControlUIModelView;
            var filteredAssignableSwitchLegDisplayList = new List<DomainObjectModelViewBase>();
            var assignableSwitchLegsList = new List<DomainObjectModelViewBase>();
            var compatibleLoadtypes = new List<LoadType>();
            EnclosureModelView enclosure = null;
            ControlStationModelView controlStation = null;

            // Only a switch-leg controller produces load types and a possible enclosure. An HVAC
            // selection leaves compatibleLoadtypes empty, so any branch that uses the
            // load-type-filtered legs yields nothing for it.
            if (selectedSlc != null)
            {
                compatibleLoadtypes = GetCompatibleLoadsForSwitchLegController(selectedSlc);
                // The parent is either an enclosure or a control station, so only one of these two
                // casts is non-null.
                enclosure = selectedSlc.DeviceModelView.ParentModelView as EnclosureModelView;
                controlStation = selectedSlc.DeviceModelView.ParentModelView as ControlStationModelView;
            }
            else if (selectedHvac != null)
            {
                controlStation = selectedHvac.DeviceModelView.ParentModelView as ControlStationModelView;
            }

            var assignableSwitchLeg = targetArea.AssignableSwitchLegCollection
                .Where(p => !(p is ShadeSwitchLegModelView)) // Filtered out Shade Switch Legs from the current collection because these don't contain any LoadType and filtering won't work.
                .ToList();
            // Only these four modes fill the lists; any other mode returns an empty list and
            // leaves a leaf area's display list empty.
            switch (args.DisplayMode)
            {
                case AssignmentDisplayMode.UnassignedCompatible:
                    {
                        // filter anything unassigned that matches offer and SwitchLegController has no switchlegs.
                        assignableSwitchLeg = assignableSwitchLeg.Where(p => compatibleLoadtypes.Contains(p.LoadType)).ToList();

                        // Emergency devices, power packs and thermostat stations draw their
                        // candidates from the thermostat keypad filter instead of from switch
                        // legs. The thermostat test reads the station's first device, so the
                        // station must hold at least one device.
                        if (enclosure?.EnclosureType == EnclosureType.EMERGENCY_CONTROL_DEVICE
                            || enclosure?.EnclosureType == EnclosureType.PowerPack
                            || (controlStation != null && ((ControlStationDeviceType)controlStation.DeviceModelViewCollection[0].DeviceType).IsThermostat()))
                        {
                            // Only keypad control UIs with no zone assigned are kept, so in this
                            // mode the returned and displayed lists both hold unassigned items
                            // only.
                            assignableSwitchLegsList = FilterseeTempAndPalladiomThermostatKeypads(targetArea, selectedSlc)
                                .Where(zcui => zcui.AssignedZone == null).OfType<DomainObjectModelViewBase>().ToList();
                        }
                        else
                        {
                            // Legs already owned by any controller are removed before the
                            // per-controller filter runs.
                            assignableSwitchLeg =
                                assignableSwitchLeg.Where(p => p.SwitchLegControllerAssignedTo == null).OfType<SwitchLegModelView>().ToList();
                            assignableSwitchLegsList =
                            FilterSwitchLegBasedOnSwitchLegController(new List<SwitchLegControllerModelView>()
                            {
                                selectedSlc
                            }, assignableSwitchLeg).OfType<DomainObjectModelViewBase>().ToList();
                        }

                        filteredAssignableSwitchLegDisplayList = assignableSwitchLegsList;
                        break;
                    }

                // In this mode the returned list includes already-assigned items, while the area's
                // display list is reduced to the unassigned ones.
                case AssignmentDisplayMode.UnassignedAndAssignedCompatible:
                    {
                        // filter matching compatibilities
                        assignableSwitchLeg = assignableSwitchLeg
                            .Where(p => compatibleLoadtypes.Contains(p.LoadType)).ToList();

                        if (enclosure?.EnclosureType == EnclosureType.EMERGENCY_CONTROL_DEVICE
                            || enclosure?.EnclosureType == EnclosureType.PowerPack
                            || (controlStation != null && ((ControlStationDeviceType)controlStation.DeviceModelViewCollection[0].DeviceType).IsThermostat()))
                        {
                            assignableSwitchLegsList = FilterseeTempAndPalladiomThermostatKeypads(targetArea, selectedSlc).OfType<DomainObjectModelViewBase>().ToList();
                            // Each item is read as a ZoneControlUIModelView so that its
                            // AssignedZone can be tested.
                            filteredAssignableSwitchLegDisplayList = assignableSwitchLegsList
                                .Where(p => (p as ZoneControlUIModelView).AssignedZone == null).OfType<DomainObjectModelViewBase>().ToList();
                        }
                        else
                        {
                            assignableSwitchLegsList = FilterSwitchLegBasedOnSwitchLegController(
                                new List<SwitchLegControllerModelView> { selectedSlc }, assignableSwitchLeg).OfType<DomainObjectModelViewBase>().ToList();
                            // The display list keeps only switch legs that no controller owns; the
                            // full compatible set still goes back to the caller.
                            filteredAssignableSwitchLegDisplayList = assignableSwitchLegsList.OfType<SwitchLegModelView>()
                                .Where(p => p.SwitchLegControllerAssignedTo == null).OfType<DomainObjectModelViewBase>().ToList();
                        }

                        break;
                    }

                // This mode and All skip the load-type filter and act only when the selection sits
                // in an enclosure. For a control station or an HVAC selection both lists stay
                // empty.
                case AssignmentDisplayMode.UnassignedCompatibleAndIncompatible:
                    {
                        if (enclosure != null)
                        {
                            if (enclosure.EnclosureType == EnclosureType.EMERGENCY_CONTROL_DEVICE
                                || enclosure.EnclosureType == EnclosureType.PowerPack)
                            {
                                assignableSwitchLegsList = FilterseeTempAndPalladiomThermostatKeypads(targetArea, selectedSlc)
                                    .Where(zcui => zcui.AssignedZone == null).OfType<DomainObjectModelViewBase>().ToList();
                            }
                            else
                            {
                                // Collects the first controller of every device in the enclosure,
                                // so candidates are filtered against the whole enclosure rather
                                // than only the selected controller; devices without controllers
                                // are skipped.
                                var slcList = new List<SwitchLegControllerModelView>();
                                foreach (var dmv in enclosure.DeviceModelViewCollection)
                                {
                                    if (dmv.SwitchLegControllerModelViewCollection != null &&
                                        dmv.SwitchLegControllerModelViewCollection.Count > 0)
                                    {
                                        slcList.Add(dmv.SwitchLegControllerModelViewCollection[0]);
                                    }
                                }

                                // Only unassigned legs are passed in, so the returned and
                                // displayed lists are the same here.
                                assignableSwitchLegsList =
                                    FilterSwitchLegBasedOnSwitchLegController(slcList,
                                        assignableSwitchLeg.Where(p => p.SwitchLegControllerAssignedTo == null).ToList()).OfType<DomainObjectModelViewBase>().ToList();
                            }

                            filteredAssignableSwitchLegDisplayList = assignableSwitchLegsList;
                        }

                        break;
                    }

                // Like the previous mode, but assigned legs stay in the returned list and only the
                // display list is narrowed to unassigned ones.
                case AssignmentDisplayMode.All:
                    {
                        // filter matching compatibilities
                        if (enclosure != null)
                        {
                            if (enclosure.EnclosureType == EnclosureType.EMERGENCY_CONTROL_DEVICE
                                || enclosure.EnclosureType == EnclosureType.PowerPack)
                            {
                                // For emergency devices and power packs every keypad control UI is
                                // returned, assigned or not.
                                assignableSwitchLegsList = FilterseeTempAndPalladiomThermostatKeypads(targetArea, selectedSlc).OfType<DomainObjectModelViewBase>().ToList();
                                filteredAssignableSwitchLegDisplayList = assignableSwitchLegsList.Where(p => (p as ZoneControlUIModelView).AssignedZone == null)
                                    .OfType<DomainObjectModelViewBase>().ToList();
                            }
                            else
                            {
                                var slcList = new List<SwitchLegControllerModelView>();
                                foreach (var dmv in enclosure.DeviceModelViewCollection)
                                {
                                    if (dmv.SwitchLegControllerModelViewCollection != null &&
                                        dmv.SwitchLegControllerModelViewCollection.Count > 0)
                                    {
                                        slcList.Add(dmv.SwitchLegControllerModelViewCollection[0]);
                                    }
                                }

                                // Unlike the previous mode, legs that already have a controller
                                // are passed in too.
                                assignableSwitchLegsList = FilterSwitchLegBasedOnSwitchLegController(slcList, assignableSwitchLeg).OfType<DomainObjectModelViewBase>().ToList();
                                filteredAssignableSwitchLegDisplayList =
                                    assignableSwitchLegsList.OfType<SwitchLegModelView>()
                                        .Where(p => p.SwitchLegControllerAssignedTo == null)
                                        .OfType<DomainObjectModelViewBase>()
                                        .ToList();
                            }
                        }
                        break;
                    }
            }

            // Only leaf areas have their display collection replaced. For other areas it is left
            // as it was, while the return value is still the full list.
            if (targetArea.IsLeaf)
            {
                targetArea.FilteredAssignableObjectCollection = filteredAssignableSwitchLegDisplayList;
            }

            return assignableSwitchLegsList;
        }

        /// <summary>
        /// FIlters switchlegs for chroma areas
        /// This is intended to filter out areas based on amount of chroma emitters it contains. if none, it is filtered out.
        /// </summary>
        /// <param name="args">Arguments to be evaluated for filtering the switch legs.</param>
        /// <returns>emitters collection.</returns>
        private static IEnumerable FilterZonesWithEmitters(FilterArgs args)
        {
            // append chroma to zone list
            var assignableZonesDisplayList = new List<DomainObjectModelViewBase>();
            // Only ChromaZoneModelView items in the area's zone collection are considered; other
            // zones are ignored here.
            foreach (var chromaZone in args.Area.AssignableZonesCollection.OfType<ChromaZoneModelView>())
            {
                // A FilterArgs is built with the chroma zone in the area slot and the original
                // mode, selection and target type, and it is run before the zone's emitter
                // collection is read.
                UpdateEmittersForZone(new FilterArgs(chromaZone, args.DisplayMode, args.SelectedObject, args.TargetAssignmentType));
                // Zones whose emitter collection is null or empty are left out of the result.
                if (chromaZone.AssignableEmitterModelViewCollection != null && chromaZone.AssignableEmitterModelViewCollection.Any())
                {
                    assignableZonesDisplayList.Add(chromaZone);
                    // A zone is listed for display only if at least one of its emitters has no
                    // controller. Add appends to the area's existing collection rather than
                    // replacing it.
                    if (chromaZone.AssignableEmitterModelViewCollection.Any(e => e.EmitterControllerModelView == null))
                    {
                        args.Area.FilteredAssignableObjectCollection.Add(chromaZone);
                    }
                }
            }

            return assignableZonesDisplayList.AsEnumerable();
        }

        private static IEnumerable FilterZonables(FilterArgs args)
        {
            // The zone and switch-leg results come first, and chroma zones with emitters are
            // appended after them. Because FilterZonesWithEmitters appends to the area's display
            // collection, it must run second so that its additions are not overwritten.
            var assignedAndUnassignedZonesAndLegsForSlcUiModelViewBase =
                FilterZonesAndSwitchlegsForSelectedObject(args).OfType<DomainObjectModelViewBase>().ToList();
            assignedAndUnassignedZonesAndLegsForSlcUiModelViewBase.AddRange(
                FilterZonesWithEmitters(args).OfType<DomainObjectModelViewBase>().ToList()
                );
            return assignedAndUnassignedZonesAndLegsForSlcUiModelViewBase.AsEnumerable();
        }

        /// <summary>
        /// Filters the zones for a legcontroller
        /// </summary>
        /// <param name="args">The parameters that need to be evaluated</param>
        /// <returns>
        /// returns the zones compatible with the leg controller gotten from the parameters
        /// </returns>
        private static IEnumerable FilterZonesWithSwitchLegs(FilterArgs args)
        {
            // Null when the selection is not a switch-leg controller; in that case the arguments
            // go through unchanged.
            var firstssSelectedObj = args.SelectedObject as SwitchLegControllerModelView;
            if (args.TargetAssignmentType == AssignmentTypeEnum.Ballast)
            {
                // The selected controller's device must have at least one link node, and the first
                // link node must be assigned to something.
                if (firstssSelectedObj != null &&
                    firstssSelectedObj.DeviceModelView.LinkNodeModelViewCollection.Count > 0 &&
                    firstssSelectedObj.DeviceModelView.LinkNodeModelViewCollection[0].LinkAssignedTo != null)
                {
                    // For ballast assignment, the object that the device's first link is assigned
                    // to replaces the selection, so zones and legs are filtered for that object
                    // rather than for the controller itself.
                    args = new FilterArgs(args.Area, args.DisplayMode,
                        firstssSelectedObj.DeviceModelView.LinkNodeModelViewCollection[0].LinkAssignedTo,
                        args.TargetAssignmentType);
                }
            }

            return FilterZonesAndSwitchlegsForSelectedObject(args);
        }
    }
}
