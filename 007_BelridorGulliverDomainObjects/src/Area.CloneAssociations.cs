/*
 * Changes how daylight sensing is configured for an area, and carries an area's contents through a
 * copy-and-paste that follows the paste-special choices in ClipboardContext.Instance.Options.
 * During a paste, ClipboardContext.Instance.Cache maps each copied source object to its pasted
 * counterpart. The paste helpers add copies to a new area, and CloneAssociations later reads that
 * map to rewire children, scenes, templates, RFIs and remote controls onto the copies. The clone
 * checks run with the pasted area as this and the source as target. They look up each source child
 * in the cache and require the copy to sit in this area and report IsCloneOf. Each option is an
 * optional key, and the code branches on whether it is present, selected and in append mode.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.TelsaTra.Services;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides a way of managing large scale designs. Groups together components in order to separate design and complexity.
    /// </summary>
    public partial class Area
        : AssignableObjectBase,
            ISelfRecursive,
            IAssociationObject<Area, OccupancyGroup>,
            IAssociationObject<Area, DaylightingGroup>,
            IAssociationObject<Area, Processor>,
            IAssociationObject<Area, NaturalLightOptimizer>,
            IAssociationObject<Area, AreaTemplate>,
            IComponent,
            IAssociationObject<Area, GraphicalSheet>,
            ILampSettingsContainerOwner,
            IHyperionOverrideSettingsCalculatedOwner<HyperionShadowSettings>,
            IHyperionOverrideSettingsOwner<HyperionShadowSettings>,
            IHyperionOverrideSettingsCalculatedOwner<HyperionIndirectBrightnessSettings>,
            IHyperionOverrideSettingsOwner<HyperionIndirectBrightnessSettings>,
            IHyperionOverrideSettingsCalculatedOwner<HyperionHoldVisorOverrideSettings>,
            IHyperionOverrideSettingsOwner<HyperionHoldVisorOverrideSettings>,
            IHyperionOverrideSettingsCalculatedOwner<HyperionBrightnessSettings>,
            IHyperionOverrideSettingsOwner<HyperionBrightnessSettings>,
            IAreaBasedAssignableObject,
            ISpaceType,
            IObjectActivationState,
            ISharedSceneParent,
            IGloballyUniquelyIdentifiable,
            IBelridorCloudSyncable,
            IMyProjectSyncable,
            IInstanceDataProvider<AreaInstanceData>
    {
        /// <summary>
        /// Switches the area between no daylighting, external-sensor and internal-sensor design. A
        /// call with the current value changes nothing and raises no notification.
        /// </summary>
        internal void UpdateDaylightingDesignType(DaylightingDesignType newDaylightingDesignType)
        {
            // Region areas carry no design type of their own, so the else branch throws
            // NotSupportedException for any call on a region.
            if (!IsRegion)
            {
                if (daylightingDesignType != newDaylightingDesignType)
                {
                    // Turning daylighting off resets both the design type and the daylighting
                    // type, so the DaylightingType notification is raised here as well as the
                    // DaylightingDesignType one further down.
                    if (newDaylightingDesignType == DaylightingDesignType.NoDaylighting)
                    {
                        daylightingDesignType = newDaylightingDesignType;
                        daylightingType = DaylightingType.NoDaylighting;
                        RaisePropertyChangeAndMarkDirty("DaylightingType");
                        // All child daylighting regions are removed. Only a leaf area also clears
                        // its daylighting group's programming through
                        // DeleteAllProgrammingIfNoDaylighting.
                        ChildDaylightingRegions.DeleteAll();
                        if (IsLeaf)
                        {
                            DaylightingGroupAssignedTo.DeleteAllProgrammingIfNoDaylighting();
                        }
                    }
                    else
                    {
                        if (newDaylightingDesignType == DaylightingDesignType.ExternalSensor)
                        {
                            // An external sensor needs daylighting switched on, so an area that
                            // had none is moved to Dimming. An area already set to another
                            // daylighting type keeps it.
                            if (daylightingType == DaylightingType.NoDaylighting)
                            {
                                daylightingType = DaylightingType.Dimming;
                                RaisePropertyChangeAndMarkDirty("DaylightingType");
                            }
                            // Tops the area up to at least two daylighting regions: zero existing
                            // regions gets two new ones, one gets one more, and two or more are
                            // left as they are.
                            ReadOnlyCollection<DaylightingRegion> daylightingRegions = GetDaylightingRegions();
                            if (daylightingRegions.Count == 0)
                            {
                                AddNewDaylightingRegion();
                                AddNewDaylightingRegion();
                            }
                            else if (daylightingRegions.Count == 1)
                            {
                                AddNewDaylightingRegion();
                            }
                        }
                        else if (newDaylightingDesignType == DaylightingDesignType.InternalSensor)
                        {
                            // An internal-sensor design keeps no child daylighting regions, so any
                            // left over are deleted, while the daylighting type itself is kept.
                            ChildDaylightingRegions.DeleteAll();
                        }
                        // For external and internal sensors the field is written only after the
                        // regions have been adjusted, unlike the no-daylighting branch, which
                        // writes it before deleting regions.
                        daylightingDesignType = newDaylightingDesignType;
                    }
                    RaisePropertyChangeAndMarkDirty("DaylightingDesignType");
                }
            }
            else
            {
                throw new NotSupportedException("DaylightingDesignType cannot be accessed for region areas");
            }
        }

        /// <summary>
        /// Pastes into newArea the integrated-controller loads, meaning zones, switch legs and
        /// emitters that are load control. It also pastes control stations whose first device is an
        /// integration device type, and pasteable integration-system enclosures.
        /// </summary>
        private void CloneIntegratedControllerAndLoad(Area newArea)
        {
            IDictionary<object, object> options = ClipboardContext.Instance.Options;
            // Runs when neither the LoadSchedule nor the DevicesAndEquipments option is present,
            // or when either one is selected.
            if (!options.ContainsKey(Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.LoadSchedule) && !options.ContainsKey(Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.DevicesAndEquipments) || (options.ContainsKey(Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.LoadSchedule) && ((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.LoadSchedule]).IsOptionSelected) || (options.ContainsKey(Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.DevicesAndEquipments) && ((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.DevicesAndEquipments]).IsOptionSelected))
            {
                // True when the LoadSchedule option is absent or selected. When it is false,
                // enclosures flagged IsAdvancedBelridorDevice are left out of the enclosure pass
                // below.
                bool isLoadScheduleOption = !options.ContainsKey(Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.LoadSchedule) || ((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.LoadSchedule]).IsOptionSelected;
                // Each filter is turned into a list with ToList before any PasteIn runs, so the
                // set of objects to paste is fixed before pasting starts.
                using (List<Zone>.Enumerator enumerator = ChildZones.Where((Zone zone) => zone.ControlType == ControlType.IntegratedController && zone.IsLoadControl).ToList().GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        enumerator.Current.PasteIn(newArea);
                    }
                }
                using (List<SwitchLeg>.Enumerator enumerator2 = ChildSwitchLegs.Where((SwitchLeg switchLeg) => switchLeg.ControlType == ControlType.IntegratedController && switchLeg.IsLoadControl).ToList().GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        enumerator2.Current.PasteIn(newArea);
                    }
                }
                using (List<Emitter>.Enumerator enumerator3 = ChildEmitters.Where((Emitter emitter) => emitter.ControlType == ControlType.IntegratedController && emitter.IsLoadControl).ToList().GetEnumerator())
                {
                    while (enumerator3.MoveNext())
                    {
                        enumerator3.Current.PasteIn(newArea);
                    }
                }
                // Only the first entry of ObservableControlStationDevices is inspected, so this
                // filter expects every control station to hold at least one device.
                using (List<ControlStation>.Enumerator enumerator4 = ChildControlStations.Where((ControlStation controlStation) => controlStation.ObservableControlStationDevices[0].DeviceType.IsIntegrationDeviceType).ToList().GetEnumerator())
                {
                    while (enumerator4.MoveNext())
                    {
                        enumerator4.Current.PasteIn(newArea);
                    }
                }
                using (List<Enclosure>.Enumerator enumerator5 = ChildEnclosures.Where((Enclosure enclosure) => enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.IntegrationSystem && enclosure.IsPasteable && (isLoadScheduleOption || !enclosure.IsAdvancedBelridorDevice)).ToList().GetEnumerator())
                {
                    while (enumerator5.MoveNext())
                    {
                        Enclosure current = enumerator5.Current;
                        // An enclosure that already has a copy recorded in the clipboard cache is
                        // not pasted again, so newArea never receives a second copy of it from
                        // this pass.
                        if (!ClipboardContext.Instance.Cache.ContainsKey(current))
                        {
                            current.PasteIn(newArea);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only for a BelridorModel line item whose first family-category entry passes
        /// its room-control check. Any other line item, including one with a null or empty family
        /// category list, may be copied.
        /// </summary>
        private bool CanCopyLineItem(LineItem lineItem)
        {
            bool result = true;
            if (lineItem.LineItemPropertiesType == LineItemPropertiesType.BelridorModel && lineItem.ModelInfo.FamilyCategoryInfoList != null && lineItem.ModelInfo.FamilyCategoryInfoList.Count > 0 && lineItem.ModelInfo.FamilyCategoryInfoList[0].IsVingCardRoomControl())
            {
                result = false;
            }
            return result;
        }

        private void CopyAssociatedAreaTemplateTo(Area newArea)
        {
            if (ChildAreaTemplate != null)
            {
                // Both branches below pass newArea.ChildAreaTemplate, so the new template has to
                // be added before either runs.
                newArea.AddNewAreaTemplate();
                if (ChildAreaTemplate.IsTemplateAutoGenerated)
                {
                    newArea.AddGeneratedAreaTemplate(newArea.ChildAreaTemplate);
                }
                else
                {
                    ChildAreaTemplate.CopyChildren(newArea.ChildAreaTemplate);
                }
            }
            else if (LazyLoadedAssociatedAreaTemplate != null)
            {
                LazyLoadedAssociatedAreaTemplate.AssignArea(newArea);
            }
        }

        /// <summary>
        /// Copies this area's HVAC zones and HVAC switch legs into newArea, first clearing
        /// newArea's own HVAC entries when the load schedule is pasted in replace mode.
        /// </summary>
        internal void CloneHvacZone(Area newArea)
        {
            IDictionary<object, object> options = ClipboardContext.Instance.Options;
            // Replace mode here means more than one option is set, LoadSchedule is among them, and
            // it is not in append mode. A single-option or append paste keeps newArea's existing
            // HVAC entries and adds the copies beside them.
            if (options.Count > 1 && options.ContainsKey(Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.LoadSchedule) && !((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.LoadSchedule]).IsPasteModeAppend)
            {
                List<Zone> list = newArea.ChildZones.Where((Zone zone) => zone.ControlType == ControlType.HeatingVentilationAirConditioning).ToList();
                // Deletion works on a list taken before any item is deleted, so removing zones
                // from newArea does not disturb the loop.
                for (int num = list.Count - 1; num >= 0; num--)
                {
                    list[num].Delete(false);
                }
                List<SwitchLeg> list2 = newArea.ChildSwitchLegs.Where((SwitchLeg switchLeg) => switchLeg.ControlType == ControlType.HeatingVentilationAirConditioning).ToList();
                for (int num2 = list2.Count - 1; num2 >= 0; num2--)
                {
                    list2[num2].Delete(false);
                }
            }
            foreach (Zone item in ChildZones.Where((Zone zone) => zone.ControlType == ControlType.HeatingVentilationAirConditioning).ToList())
            {
                item.PasteIn(newArea);
            }
            foreach (SwitchLeg item2 in ChildSwitchLegs.Where((SwitchLeg switchLeg) => switchLeg.ControlType == ControlType.HeatingVentilationAirConditioning).ToList())
            {
                item2.PasteIn(newArea);
            }
        }

        /// <summary>
        /// Second stage of a paste: once copies exist in the clipboard cache, this walks the source
        /// area's children and asks each to rebuild its links on its copy. It honours the
        /// input/output and create-new-area options.
        /// </summary>
        internal override void CloneAssociations()
        {
            ChildShadeGroups.CloneAssociations();
            // Zones whose ControlType is ShadeGroup are left out of the per-zone pass. The filter
            // is lazy and is only evaluated at the ToList call below.
            IEnumerable<Zone> zones = ChildZones.Where((Zone zone) => zone.ControlType != ControlType.ShadeGroup);
            ChildSwitchLegs.CloneAssociations();
            ChildSwitchLegGroups.CloneAssociations();
            ChildEmitters.CloneAssociations();
            foreach (Zone item in zones.ToList())
            {
                item.CloneAssociations();
            }
            IDictionary<object, object> options = ClipboardContext.Instance.Options;
            bool flag = true;
            // Input/output associations are skipped only when more than one option is set and
            // InputOutputAssigned is present but unselected. A missing option counts as selected.
            if (options.Count > 1 && options.ContainsKey(Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.InputOutputAssigned) && !((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.InputOutputAssigned]).IsOptionSelected)
            {
                flag = false;
            }
            if (flag)
            {
                ChildControlStations.CloneAssociations();
                ChildEnclosures.CloneAssociations();
                ChildSensors.CloneAssociations();
                OccupancyGroupAssignedTo?.CloneAssociations();
            }
            else
            {
                // Even without input/output associations, bridge enclosures and thermostat control
                // stations still have their associations cloned.
                foreach (Enclosure item2 in ChildEnclosures.Where((Enclosure enclosure) => enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.EnerpriseBridge || enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.AthenaBridge || enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.BelridorConnectBridge).ToList())
                {
                    item2.CloneAssociations();
                }
                foreach (ControlStation item3 in ChildControlStations.Where((ControlStation controlStation) => controlStation.ObservableControlStationDevices[0].DeviceClassType.IsThermostat()).ToList())
                {
                    item3.CloneAssociations();
                }
            }
            // Instance areas are excluded from this pass. Every other child area runs this whole
            // procedure for its own children.
            foreach (Area item4 in ChildAreas.Where((Area a) => !a.IsInstanceArea).ToList())
            {
                item4.CloneAssociations();
            }
            foreach (Scene childScene in SceneController.GetChildScenes())
            {
                // Only scenes that have a copy in the cache are processed. The copy's preset
                // assignments are cleared before the source scene's CloneAssociations runs.
                if (ClipboardContext.Instance.Cache.ContainsKey(childScene))
                {
                    ((Scene)ClipboardContext.Instance.Cache[childScene]).RemoveAllPresetAssignments();
                    childScene.CloneAssociations();
                }
            }
            // The template's associations are cloned only when CreateNewArea is absent or
            // selected.
            if (ChildAreaTemplate != null && (!options.ContainsKey(Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.CreateNewArea) || ((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.CreateNewArea]).IsOptionSelected))
            {
                ChildAreaTemplate.CloneAssociations();
            }
            ChildPresets.CloneAssociations();
            ChildSequences.CloneAssociations();
            // For a sheet area, the default graphical object's associations are cloned as well.
            if (IsSheet())
            {
                DefaultAssignedGraphicalObject.CloneAssociations();
            }
            // When this area itself was copied, references to the source area are moved to its
            // copy. This covers link connections, every RFI associated with the area, and
            // qualifying remote-area controllables.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                Belridor.Gulliver.DomainObjects.Area area = ClipboardContext.Instance.Cache[this] as Belridor.Gulliver.DomainObjects.Area;
                CloneLinkConnections(area);
                foreach (RFI rfi in GetRFIsAssociatedWithArea())
                {
                    rfi.AssignArea(area);
                }
                foreach (IRemoteAreaControllable current in GetAllRemoteControllable())
                {
                    // During an area-and-devices paste, a remote controllable is reassigned only
                    // if it is not one of this area's own control station devices. During a floor
                    // paste, it is reassigned only if it sits on a different floor from this area.
                    // In any other paste it stays with the source.
                    if ((PasteTypes.AreaAndDevices.IsInProgress() && !((IEnumerable<IRemoteAreaControllable>)GetControlStationDevices()).Contains(current)) || (PasteTypes.Floor.IsInProgress() && DefaultParentFloor != (current as ProjectDomainObjectBase).DefaultParentFloor))
                    {
                        current.AssignRemoteAreaAssociation(area);
                    }
                }
            }
        }

        /// <summary>
        /// Checks a full paste, with this as the pasted area and target as the source. The sensor,
        /// switch leg, control station, zone, child area and shade group collections must each pass
        /// IsCloneOf, and so must the template when this area has one.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {
            Belridor.Gulliver.DomainObjects.Area area = target as Belridor.Gulliver.DomainObjects.Area;
            if (!ChildSensors.IsCloneOf(area.ChildSensors) || !ChildSwitchLegs.IsCloneOf(area.ChildSwitchLegs) || !ChildControlStations.IsCloneOf(area.ChildControlStations) || !ChildZones.IsCloneOf(area.ChildZones) || !ChildAreas.IsCloneOf(area.ChildAreas) || !ChildShadeGroups.IsCloneOf(area.ChildShadeGroups) || (ChildAreaTemplate != null && !ChildAreaTemplate.IsCloneOf(area.ChildAreaTemplate)))
            {
                return false;
            }
            // Enclosures are matched one by one. Customized load models, shade group types and
            // Model enclosures are ignored, as are those CanCloneEnclosureDevice rejects or that
            // have no cached copy. Each remaining source enclosure needs its copy in this area,
            // and that copy must report IsCloneOf.
            foreach (Enclosure current in area.ChildEnclosures)
            {
                if (current.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.CustomizedLoadModel && !current.ModelInfo.EnclosureInfo.EnclosureType.IsShadeGroup() && current.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.Model && CanCloneEnclosureDevice(current) && ClipboardContext.Instance.Cache.ContainsKey(current))
                {
                    Enclosure enclosure = (Enclosure)ClipboardContext.Instance.Cache[current];
                    if (!ChildEnclosures.Contains(enclosure) || !enclosure.IsCloneOf(current))
                    {
                        return false;
                    }
                }
            }
            // Line items are checked last, by the same rule the preference-based check uses.
            return IsLineItemsCloneof();
        }

        /// <summary>
        /// Walks this area's line items. A cached item passes only if its cached counterpart
        /// reports IsCloneOf and it is copyable. An uncached item passes only if CanCopyLineItem
        /// rejects it, so an uncached copyable item makes the result false.
        /// </summary>
        private bool IsLineItemsCloneof()
        {
            bool result = true;
            foreach (LineItem current in ChildLineItems)
            {
                if (ClipboardContext.Instance.Cache.ContainsKey(current))
                {
                    if (((LineItem)ClipboardContext.Instance.Cache[current]).IsCloneOf(current) && CanCopyLineItem(current))
                    {
                        continue;
                    }
                    // The first cached mismatch ends the walk. An uncached copyable item sets
                    // false without breaking, and nothing later sets the result back to true.
                    result = false;
                    break;
                }
                if (CanCopyLineItem(current))
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Checks a paste-special result section by section, testing only the parts whose option is
        /// present and selected. Line items and child areas are always checked at the end.
        /// </summary>
        public bool IsCloneOfBasedOnPreference(DomainObjectBase target)
        {
            Belridor.Gulliver.DomainObjects.Area area = target as Belridor.Gulliver.DomainObjects.Area;
            IDictionary<object, object> options = ClipboardContext.Instance.Options;
            if (options.ContainsKey(Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.LoadSchedule) && ((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.LoadSchedule]).IsOptionSelected)
            {
                IEnumerable<Zone> enumerable = area.ChildZones.Where((Zone zone) => !zone.ControlType.IsShadeControlType());
                IEnumerable<Zone> enumerable2 = ChildZones.Where((Zone zone) => !zone.ControlType.IsShadeControlType());
                IEnumerable<SwitchLeg> enumerable3 = area.ChildSwitchLegs.Where((SwitchLeg switchLeg) => !switchLeg.ControlType.IsShadeControlType());
                IEnumerable<SwitchLeg> enumerable4 = ChildSwitchLegs.Where((SwitchLeg switchLeg) => !switchLeg.ControlType.IsShadeControlType());
                // In replace mode the counts of non-shade zones and switch legs must match
                // exactly. In append mode this area may hold extra items, so only presence is
                // checked. For example, three source zones appended to an area that already had
                // two leave five here, which passes if all three copies are found.
                if (!((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.LoadSchedule]).IsPasteModeAppend && (enumerable.ToList().Count != enumerable2.ToList().Count || enumerable3.ToList().Count != enumerable4.ToList().Count))
                {
                    return false;
                }
                // Each source item is looked up in the clipboard cache, and its copy must be among
                // this area's non-shade items and report IsCloneOf.
                foreach (Zone item in enumerable)
                {
                    Zone zone2 = (Zone)ClipboardContext.Instance.Cache[item];
                    if (!enumerable2.Contains(zone2) || !zone2.IsCloneOf(item))
                    {
                        return false;
                    }
                }
                foreach (SwitchLeg item2 in enumerable3)
                {
                    SwitchLeg switchLeg2 = (SwitchLeg)ClipboardContext.Instance.Cache[item2];
                    if (!enumerable4.Contains(switchLeg2) || !switchLeg2.IsCloneOf(item2))
                    {
                        return false;
                    }
                }
            }
            if (options.ContainsKey(Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.ShadesSchedule) && ((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.ShadesSchedule]).IsOptionSelected)
            {
                // Replace mode compares the whole shade group collection. Append mode only
                // requires each source shade group's copy to be present here and to report
                // IsCloneOf.
                if (!((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.ShadesSchedule]).IsPasteModeAppend)
                {
                    if (!ChildShadeGroups.IsCloneOf(area.ChildShadeGroups))
                    {
                        return false;
                    }
                }
                else
                {
                    foreach (ShadeGroup item3 in area.ChildShadeGroups)
                    {
                        ShadeGroup shadeGroup = (ShadeGroup)ClipboardContext.Instance.Cache[item3];
                        if (!ChildShadeGroups.Contains(shadeGroup) || !shadeGroup.IsCloneOf(item3))
                        {
                            return false;
                        }
                    }
                }
            }
            if (options.ContainsKey(Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.DevicesAndEquipments) && ((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.DevicesAndEquipments]).IsOptionSelected)
            {
                // Same split for devices: replace mode compares whole control station and sensor
                // collections, while append mode looks up each source item's copy individually.
                if (!((PasteSpecialOption)options[Belridor.Gulliver.DomainObjects.Preferences.PasteSpecialAreaOptionType.DevicesAndEquipments]).IsPasteModeAppend)
                {
                    if (!ChildControlStations.IsCloneOf(area.ChildControlStations) || !ChildSensors.IsCloneOf(area.ChildSensors))
                    {
                        return false;
                    }
                }
                else
                {
                    foreach (ControlStation item4 in area.ChildControlStations)
                    {
                        ControlStation controlStation = (ControlStation)ClipboardContext.Instance.Cache[item4];
                        if (!ChildControlStations.Contains(controlStation) || !controlStation.IsCloneOf(item4))
                        {
                            return false;
                        }
                    }
                    foreach (Sensor item5 in area.ChildSensors)
                    {
                        Sensor sensor = (Sensor)ClipboardContext.Instance.Cache[item5];
                        if (!ChildSensors.Contains(sensor) || !sensor.IsCloneOf(item5))
                        {
                            return false;
                        }
                    }
                }
                // Enclosures are compared in both modes, except customized load models, shade
                // group types and Model enclosures. Unlike IsCloneOfInternal, no
                // CanCloneEnclosureDevice or cache-presence filter is applied.
                foreach (Enclosure item6 in area.ChildEnclosures)
                {
                    if (item6.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.CustomizedLoadModel && !item6.ModelInfo.EnclosureInfo.EnclosureType.IsShadeGroup() && item6.ModelInfo.EnclosureInfo.EnclosureType != EnclosureType.Model)
                    {
                        Enclosure enclosure = (Enclosure)ClipboardContext.Instance.Cache[item6];
                        if (!ChildEnclosures.Contains(enclosure) || !enclosure.IsCloneOf(item6))
                        {
                            return false;
                        }
                    }
                }
            }
            // Line items and child areas are checked whatever options were chosen.
            if (!IsLineItemsCloneof() || !ChildAreas.IsCloneOf(area.ChildAreas))
            {
                return false;
            }
            return true;
        }
    }
}
