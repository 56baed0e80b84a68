/*
 * Backs the assignment tree, where the user picks areas and devices and then creates and assigns
 * zones to them. Selection state lives in the shared lists selectedAreas and
 * selectedAssignableObjects and in each node's IsSelected flag for UIContext. The select and
 * deselect helpers keep these in step, both down the tree and up through parent areas. The
 * zone-creation helpers build a zone in selectedArea, give it a switch leg, and link it to an
 * existing or new fixture or fixture group. Several property setters raise change events for
 * dependent properties such as CanShowAdvancedSetting and CanAddNewZone, so bindings re-read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using Microsoft.Practices.Composite.Presentation.Events;
using System.Xml.Serialization;
using System.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure;
using System.Collections;
using System.Collections.Concurrent;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class AssignmentViewModel : TreeViewModel
    {
        #region Properties

        public bool CanShowAdvancedSetting
        {
            get
            {
                // Defaults to true, so any row that is not a zone-control row allows the advanced
                // setting.
                bool showAssigned = true;
                if (SelectedRow != null && SelectedRow is ZoneControlUIModelView)
                {
                    DeviceModelViewBase device = (SelectedRow as ZoneControlUIModelView).DeviceModelView;
                    // Only a device whose ControlStationDeviceInfo is present is checked; a device
                    // without it keeps the default of true.
                    if (device.ControlStationDeviceInfo != null && (device.ControlStationDeviceInfo.ControlStationDeviceType.IsRemoteDevice() || device.ControlStationDeviceInfo.ControlStationDeviceType is ControlStationDeviceType.PalladiumEnergyTouch or ControlStationDeviceType.PalladiumEnergyTouchWithNightLight))//Exclude Remote,palladium energy.
                    {
                        showAssigned = false;
                    }
                }
                return showAssigned;
            }
        }
        public bool IsFreshApplicationInstanceCreated
        {
            get { return isFreshApplicationInstanceCreated; }
            set { isFreshApplicationInstanceCreated = value; }
        }
        /// <summary>
        /// Virtual, so a derived class can return true; this class always reports false.
        /// </summary>
        public virtual bool IsQuantumProject
        {
            get
            {
                return false;
            }
        }
        protected List<AreaModelView> SelectedAreas
        {
            get
            {
                return selectedAreas;
            }
        }
        protected List<DomainObjectModelViewBase> SelectedAssignableObjects
        {
            get
            {
                return selectedAssignableObjects;
            }
        }
        public AssignmentDisplayMode SelectedDisplayMode
        {
            get
            {
                // Advanced display needs both the user's ShowAssigned choice and a selected row
                // that permits it; if either is false, the normal display is used.
                return ShowAssigned && CanShowAdvancedSetting ? AssignmentDisplayMode.AdvancedDisplay : AssignmentDisplayMode.UnassignedCompatible;
            }
        }
        public bool ShowAssigned
        {
            get { return showAssigned; }
            set
            {
                // The guard means setting the same value again does not rebuild the assignable
                // item collection.
                if (showAssigned != value)
                {
                    showAssigned = value;
                    UpdateAssignableItemCollection();
                }
            }
        }
        public bool IsObjectAssignedOnSelectedRow
        {
            get { return isObjectAssignedOnSelectedRow; }
            set
            {
                isObjectAssignedOnSelectedRow = value;
                RaisePropertyChangedEvent("IsObjectAssignedOnSelectedRow");
            }
        }

        public AreaModelView SelectedArea
        {
            get { return selectedArea; }
            set
            {
                // The value is stored without raising a change event, unlike most setters here.
                if (selectedArea != value)
                {
                    selectedArea = value;
                }
            }
        }


        public override System.Collections.ICollection SourceCollection
        {
            get
            {

                // Read fresh on every call from RootAreaModelView, so the tree shows the children
                // of whichever root area is currently selected.
                var rootAreaModelView = RootAreaModelView;
                return rootAreaModelView.AreaModelViewCollection;


            }
        }
        
        public virtual AreaModelView RootAreaModelView
        {
            get
            {
                // Goes through the application-wide singleton, so every instance of this view
                // model shows the same root area unless a derived class overrides this.
                return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;

            }
        }
        public bool IsPopupOpened
        {
            get { return isPopupOpened; }
            set
            {
                if (isPopupOpened != value)
                {
                    isPopupOpened = value;
                    RaisePropertyChangedEvent("IsPopupOpened");
                    //RootAreaModelView has to be notified to refresh tree items in the popup for the first time
                    RaisePropertyChangedEvent("RootAreaModelView");

                }

            }
        }
        public DomainObjectModelViewBase SelectedRow
        {
            get { return selectedRow; }
            set
            {
                selectedRow = value;
                RaisePropertyChangedEvent("SelectedRow");
                // CanShowAdvancedSetting is computed from SelectedRow, so it must be raised
                // whenever the row changes; otherwise bound controls would keep the old value.
                RaisePropertyChangedEvent("CanShowAdvancedSetting");
            }
        }
        /// <summary>
        /// True when more than one assignable object or more than one area sits in the selection
        /// lists. The count is taken from the lists, not from the IsSelected flags.
        /// </summary>
        public bool IsMultipleObjectsSelected => SelectedAssignableObjects.Count > 1 || selectedAreas.Count > 1;
        public AssignmentTypeEnum TargetAssignmentType
        {
            get
            {
                return targetAssignmentType;
            }
            set
            {
                if (targetAssignmentType != value)
                {
                    targetAssignmentType = value;
                    // Flags that a refresh is needed for the new type; the flag is only set here,
                    // and it is only set when the value actually changes.
                    isRefreshRequiredOnTargetAssignmentType = true;
                    RaisePropertyChangedEvent("TargetAssignmentType");
                    // CanAddNewZone depends on the target assignment type, so bindings must
                    // re-read it.
                    RaisePropertyChangedEvent("CanAddNewZone");
                }
            }
        }
        public InputOutputOptionType SelectedInputOutputOptionType
        {
            get
            {
                return selectedInputOutputOptionType;
            }
            set
            {
                // Stored with no change notification and no equality check.
                selectedInputOutputOptionType = value;
            }
        }
        #endregion

        #region Load & Load Type Selection Methods

        /// <summary>
        /// Adds white tuning load and assigns it to given load type
        /// </summary>
        /// <param name="loadType">load type either voltage type or Oblania load type to which white is to be assigned</param>
        /// <returns>newly created zone for white load</returns>
        ZoneModelView AddWhiteTuningLoad(LoadType loadType, VoltageTypes voltage)
        {
            // Since white load is needed for the color light zone, add
            // the new load for white temp
            FixtureGroupModelView fixGroup = ProjectModelView.FixtureGroupModelViewCollection.FirstOrDefault(fixGroup =>
                fixGroup.AssociatedFixtureModelViewCollection.Any(fix => fix.LoadType == loadType));

            // A fixture group is reused if it already has a fixture of this load type. Only when
            // none exists is a white fixture group created, with the dependent white load type.
            if (fixGroup == null)
            {
                LoadType whiteFixGroupLoadType = loadType.GetDependentLoadType();

                if (whiteFixGroupLoadType == LoadType.Invalid)
                {
                    // Falls back to the fixture group's default color-temperature load type when
                    // the load type has no dependent type.
                    whiteFixGroupLoadType = Gulliver.DomainObjects.FixtureGroup.DefaultLoadTypeForColorTemprature;
                }

                if (voltage != VoltageTypes.Invalid)
                {
                    fixGroup = ProjectModelView.AddNewWhiteFixtureGroupModelView(ObjectType.FixtureGroup,
                        whiteFixGroupLoadType, loadType, voltage);
                }
                else
                {
                    // With no voltage given, the new group uses the selected location's most
                    // common voltage.
                    fixGroup = ProjectModelView.AddNewWhiteFixtureGroupModelView(ObjectType.FixtureGroup,
                        whiteFixGroupLoadType, loadType, ProjectModelView.SelectedLocationMostCommonVoltage);
                }
            }

            //Add the whitetuning zone switchleg to the new zone (No BOL action needed as the new zone
            //is created in the selected area and so don't need this area to be reassigned to the new zone).
            SwitchLegModelView whiteSwitchLeg = null;
            ZoneModelView newZoneModelView = selectedArea.AddNewZoneModelView();
            // The switch leg takes the load type of the group's first color-temperature fixture,
            // which can differ from loadType. First throws if the group has no such fixture.
            LoadType fixtureLoadType = fixGroup.AssociatedFixtureModelViewCollection.First(fmv => fmv.LoadType.IsColorTempLoad()).LoadType;

            if (voltage != VoltageTypes.Invalid)
            {
                whiteSwitchLeg = newZoneModelView.AddNewSwitchLegAndAssign(fixtureLoadType, voltage, 0);
            }
            else
            {
                whiteSwitchLeg = newZoneModelView.AddNewSwitchLegAndAssign(fixtureLoadType);
            }

            List<SwitchLegModelView> switchLegModelViewList = new List<SwitchLegModelView> { whiteSwitchLeg };
            // Links the new switch leg's fixture assignments to fixGroup. The empty list means no
            // switch-leg groups take part in this update.
            whiteSwitchLeg.AreaModelView.UpdateMultipleZoneFixtureAssignment(switchLegModelViewList.SelectMany(swlMv => swlMv.AssociatedFixtureAssignmentModelViewCollection).ToList(), new List<SwitchLegGroupModelView>(), fixGroup);

            //Refresh TargetObject collection in the selected area
            selectedArea.OnPropertyChanged("NonShadeFixtureAssignmentUIs");
            // The caller gets the zone, not the fixture group or switch leg.
            return newZoneModelView;
        }

        /// <summary>
        /// Adds a new LED load of given loadtype.
        /// </summary>
        /// <param name="loadType">LED load type</param>
        /// <returns>newly created load</returns>
        ZoneModelView AddOblaniaLoad(LoadType loadType, VoltageTypes voltage, bool createLightBarSlimFxiture = false)
        {
            FixtureModelView fixture;
            // LightBarSlim overrides both the voltage and the lookup: voltage becomes V277, and
            // the search matches any LightBarSlim fixture regardless of loadType.
            if (createLightBarSlimFxiture)
            {
                voltage = VoltageTypes.TwoHundredSeventySevenVolts;
                fixture = ProjectModelView.FixtureModelViewCollection.FirstOrDefault(fix =>
                    fix.FixtureProductType == Gulliver.Infrastructure.DomainObjectFramework.SmartLampFixtureType.LightBarSlim);
            }
            else
            {
                // Without the LightBarSlim flag, a LightBarSlim fixture is never reused, even when
                // its load type matches.
                fixture = ProjectModelView.FixtureModelViewCollection.FirstOrDefault(fix =>
                    fix.LoadType == loadType &&  fix.FixtureProductType != Gulliver.Infrastructure.DomainObjectFramework.SmartLampFixtureType.LightBarSlim );
            }

            // A new fixture is made only when no match was found. An existing fixture keeps its
            // own voltage even when a different voltage was passed in.
            if (fixture == null)
            {
                //Create fixture of given loadtype if not available.
                fixture = ProjectModelView.AddNewFixtureModelView(loadType);
                if(voltage != VoltageTypes.Invalid) fixture.Voltage = voltage;

                if (createLightBarSlimFxiture)
                {
                    fixture.FixtureProductType = Gulliver.Infrastructure.DomainObjectFramework.SmartLampFixtureType.LightBarSlim;
                }
            }
            
            //Add zone & switchleg of given loadtype & assign added options.
            ZoneModelView newZoneModelView = selectedArea.AddNewZoneModelView();
            // In the LightBarSlim case the voltage is always V277 by this point, so the first
            // branch is taken.
            if(voltage != VoltageTypes.Invalid) newZoneModelView.AddNewSwitchLegAndAssign(loadType, voltage, 0);
            else newZoneModelView.AddNewSwitchLegAndAssign(loadType);

            //Add fixture associated with zone.
            newZoneModelView.AssignedFixtureModelView = fixture;
            return newZoneModelView;
        }

        private bool SupportsOnlyOneZone(Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType enclosureDeviceType)
        {
            // True only for PowPak FC and PowPak single-zone controller enclosure types.
            return enclosureDeviceType.IsPowPakFC() || enclosureDeviceType.IsPowPakSingleZoneController();
        }

        private static VoltageTypes GetCompatibleVoltage(IList<VoltageTypes> availableVoltages, SwitchLegControllerModelView switchLegController, LoadType loadType)
        {
            // Used when no listed voltage matches, including when availableVoltages is empty.
            VoltageTypes compatibleVoltage = ProjectModelView.GetInstance.MostCommonVoltage;
            bool isVoltageFound = false;

            // The voltages are tried in list order and the first match wins, so the caller's order
            // sets the priority.
            foreach (VoltageTypes voltage in availableVoltages)
            {
                //Check on Primary power cord
                foreach (Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, Gulliver.InfoObjects.ModelInfo.ModelInfoObjectType, Gulliver.InfoObjects.ModelInfo.PowerLookupInfo> powerInfo in switchLegController.SwitchLegControllerInfo.PowerLookupInfos)
                {
                    // VoltageTypes is tested as a bit set, so a lookup covering several voltages
                    // matches each of them. For example, a lookup whose flags include the second
                    // listed voltage, but not the first, returns the second, provided its load
                    // type matches.
                    if ((powerInfo.Value.VoltageTypes & voltage) > 0 && powerInfo.Value.LoadType == loadType)
                    {
                        isVoltageFound = true;
                        compatibleVoltage = voltage;
                        break;
                    }
                }

                // The compatible load interfaces are searched only when the controller's own power
                // lookups found no match for this voltage.
                if (isVoltageFound == false)
                {
                    foreach (Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, Gulliver.InfoObjects.ModelInfo.ModelInfoObjectType, Gulliver.InfoObjects.ModelInfo.ModelInfo> loadInterface in switchLegController.SwitchLegControllerInfo.CompatibleLoadInterfaceList)
                    {
                        foreach (Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, Gulliver.InfoObjects.ModelInfo.ModelInfoObjectType, Gulliver.InfoObjects.ModelInfo.PowerLookupInfo> loadPowerInfo in loadInterface.Value.LoadInterfaceInfo.PowerLookupInfos)
                        {
                            if ((loadPowerInfo.Value.VoltageTypes & voltage) > 0 && loadPowerInfo.Value.LoadType == loadType)
                            {
                                isVoltageFound = true;
                                compatibleVoltage = voltage;
                                break;
                            }
                        }

                        // This break leaves the interface loop; the check after it leaves the
                        // voltage loop, so the search stops at the first hit.
                        if (isVoltageFound == true)
                            break;
                    }
                }

                if (isVoltageFound == true)
                    break;
            }

            // Returns either the first matching voltage or the project's most common voltage;
            // there is no signal telling the caller which one it got.
            return compatibleVoltage;
        }

        #endregion
        
        #region Hvac Zone
        void AddAndAssignNewHVACZone()
        {
            ZoneModelView newHVACZone = AddNewHVACZone();
            // The zone is assigned first, and only then added to the area's lists when the HVAC
            // row is shown.
            Assign(newHVACZone);

            if (SelectedRow is HVACZoneControlUIModelView)
            {
                AreaModelView areaModelView = this.GetParentAreaModelView(newHVACZone);
                // Contains checks keep repeated calls from adding the zone to either collection
                // twice.
                if (!areaModelView.AssignableItemsCollection.Contains(newHVACZone))
                {
                    areaModelView.AssignableItemsCollection.Add(newHVACZone);
                }

                if (!areaModelView.FilteredAssignableObjectCollection.Contains(newHVACZone))
                {
                    areaModelView.FilteredAssignableObjectCollection.Add(newHVACZone);
                }

                // The area's descendant flag must be refreshed after its collections change, so
                // that tree state matches the new zone.
                UpdateDescendantAssignableObjectExist(areaModelView);
                // Raised again even though the row is unchanged, so bindings re-read the row's
                // data and show the new zone.
                RaisePropertyChangedEvent("SelectedRow");
            }
        }

        private ZoneModelView AddNewHVACZone()
        {
            // Uses the SelectedArea property and a project-wide unique name derived from the
            // area's name, so several HVAC zones in one area get distinct names.
            ZoneModelView hvaczone = (ZoneModelView)SelectedArea.AddNewPhantomHVACZoneModelView(ProjectModelView.GetInstance.GetUniqueNameForHVACZone(SelectedArea.Area.Name));
            // Each new HVAC zone starts with a single fan-only switch leg.
            SwitchLegModelView switchLeg = hvaczone.AddNewSwitchLegAndAssign(LoadType.HVACFanOnly);

            return hvaczone;
        }
        #endregion

        #region Selection Related

        private void SelectAreaHiearchyForSelectedLeafAreas()//UI Update for selecting areas after selected objects have been added in a leaf area.
        {
            List<AreaModelView> leafAreas = ProjectModelView.GetInstance.DomainModelView.RootAreaModelView.GetAllLeafAreas(false);
            if (TargetAssignmentType == AssignmentTypeEnum.Occupancy)
            {
                // In Occupancy mode areas are themselves assignable, so a leaf counts as complete
                // when the leaf itself is selected.
                leafAreas = leafAreas.Where(a => a.IsSelected.ContainsContext(UIContext) && a.IsSelected[UIContext] == true).ToList();
            }
            else
            {
                // Otherwise a leaf counts as complete when it has at least one filtered object and
                // every one of them is selected. For example, with 3 objects and only 2 selected,
                // the leaf is skipped; empty leaves are always skipped.
                leafAreas = leafAreas.Where(p => p.FilteredAssignableObjectCollection.Count > 0 && p.FilteredAssignableObjectCollection.Count == p.FilteredAssignableObjectCollection.Count(a => a.IsSelected.ContainsContext(UIContext) && a.IsSelected[UIContext] == true)).ToList();
            }

            foreach (AreaModelView areaMv in leafAreas)
            {
                SelectParentAreaHiearchy(areaMv);
            }
        }
        private void DeSelectAreaHiearchyForSelectedLeafAreas()
        {
            // Picks leaves with at least one unselected filtered object; an empty leaf never
            // matches, since 0 > 0 is false. Unlike the select path, this has no Occupancy branch.
            // The ToList call takes a snapshot before the hierarchy is changed.
            foreach (AreaModelView areaMv in ProjectModelView.GetInstance.DomainModelView.RootAreaModelView.GetAllLeafAreas(false).Where(p => p.FilteredAssignableObjectCollection.Count > p.FilteredAssignableObjectCollection.Count(a => a.IsSelected.ContainsContext(UIContext) && a.IsSelected[UIContext] == true)).ToList())
            {
                DeSelectParentAreaHiearchy(areaMv);
            }
        }

        /// <summary>
        /// Recurses depth-first, marking the area and every descendant selected and adding each to
        /// selectedAreas without a duplicate check.
        /// </summary>
        private void SelectAllAreasInArea(AreaModelView selectedAreaModelView)
        {
            selectedAreas.Add(selectedAreaModelView);
            selectedAreaModelView.IsSelected[UIContext] = true;

            foreach (AreaModelView child in selectedAreaModelView.AreaModelViewCollection)
            {
                SelectAllAreasInArea(child);
            }
        }

        private void SelectParentAreaHiearchy(Gulliver.ModelViews.AreaModelView areaModelView)
        {
            areaModelView.IsSelected[UIContext] = true;
            selectedAreas.Add(areaModelView);

            AreaModelView parentAreaMv = areaModelView.ParentModelView as AreaModelView;
            if (parentAreaMv != null)
            {
                // The selection moves up only when every child of the parent is selected. For
                // example, if two of three children were selected, selecting the third marks the
                // parent and continues toward the root.
                if (parentAreaMv.AreaModelViewCollection.Count == parentAreaMv.AreaModelViewCollection.Count(area => area.IsSelected.ContainsContext(UIContext) && area.IsSelected[UIContext] == true))
                {
                    parentAreaMv.IsSelected[UIContext] = true;
                    if (!selectedAreas.Contains(areaModelView))
                        selectedAreas.Add(areaModelView);
                    SelectParentAreaHiearchy(parentAreaMv);
                }
            }
        }

        private void DeSelectParentAreaHiearchy(Gulliver.ModelViews.AreaModelView areaModelView)
        {
            areaModelView.IsSelected[UIContext] = false;
            // Clears the area from both selection lists; Remove takes out one occurrence.
            if (SelectedAssignableObjects.Contains(areaModelView))
            {
                SelectedAssignableObjects.Remove(areaModelView);
            }

            if (selectedAreas.Contains(areaModelView))
            {
                selectedAreas.Remove(areaModelView);
            }

            AreaModelView parentAreaMv = areaModelView.ParentModelView as AreaModelView;
            if (parentAreaMv != null)
            {
                // This holds whenever this area is among its parent's children, because its flag
                // was just cleared. Deselection then goes up to the root.
                if (parentAreaMv.AreaModelViewCollection.Count > parentAreaMv.AreaModelViewCollection.Count(area => area.IsSelected.ContainsContext(UIContext) && area.IsSelected[UIContext] == true))
                {
                    parentAreaMv.IsSelected[UIContext] = false;
                    DeSelectParentAreaHiearchy(parentAreaMv);
                }
            }
        }

        private void SelectAllDevicesInArea(AreaModelView areaModelView)
        {
            List<DomainObjectModelViewBase> assignableItems;

            // The item set depends on the mode and on the tree shape. In Occupancy mode a leaf
            // listed in its parent's assignable objects is selected as a single item.
            if (TargetAssignmentType == AssignmentTypeEnum.Occupancy)
            {
                if (areaModelView.IsLeaf && areaModelView.ParentAreaModelView.FilteredAssignableObjectCollection.Contains(areaModelView))
                {
                    assignableItems = new List<DomainObjectModelViewBase> { areaModelView };
                }
                else
                {
                    // Otherwise Occupancy gathers the items of all non-leaf areas plus the area's
                    // own items, with duplicates removed.
                    assignableItems = areaModelView.AllNonLeafAreas.SelectMany(p => p.FilteredAssignableObjectCollection).Union(areaModelView.FilteredAssignableObjectCollection).Distinct().ToList();
                }
            }
            else if (areaModelView.IsLeaf)
            {
                // This is the area's live collection, not a copy.
                assignableItems = areaModelView.FilteredAssignableObjectCollection;
            }
            else
            {
                // For a non-leaf area in the other modes, only the leaf areas' items are
                // collected.
                assignableItems = areaModelView.GetAllLeafAreas(false).SelectMany(p => p.FilteredAssignableObjectCollection).ToList();
            }

            foreach (DomainObjectModelViewBase domainModelView in assignableItems)
            {

                if (domainModelView.ObjectType == ObjectType.Zone)
                {
                    // Zones go through their own path, so that in multi-level modes their switch
                    // legs can be selected in place of the zone.
                    SelectZoneAndItsSwitchlegs(domainModelView);
                }
                else
                {
                    domainModelView.IsSelected[UIContext] = true;
                    selectedAssignableObjects.Add(domainModelView);
                }
            }
            // The areas are marked after their devices, covering this area and all its
            // descendants.
            SelectAllAreasInArea(areaModelView);
        }

        private bool IsMultiLevelHierarchyUsed()
        {
            // These assignment types work per switch leg, so zones are broken down into their
            // switch legs when selected.
            return TargetAssignmentType == AssignmentTypeEnum.Scene || 
                   TargetAssignmentType == AssignmentTypeEnum.OccupancyAndLightLevelControl ||
                   TargetAssignmentType == AssignmentTypeEnum.VacancyWithWarningRelay ||
                   TargetAssignmentType == AssignmentTypeEnum.Vacancy ||
                   TargetAssignmentType == AssignmentTypeEnum.DaylightingControl;
        }
        private void SelectZoneAndItsSwitchlegs(Gulliver.ModelViews.DomainObjectModelViewBase domainModelView)
        {
            ZoneModelView zone = domainModelView as ZoneModelView;
            // A non-zone object casts to null and is ignored. Zones whose filtered switch legs are
            // all on a zonable controller are skipped entirely.
            if (zone != null && !zone.AreAllFilteredSwitchLegAssignedToZonableController())
                {
                    if (zone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null && IsMultiLevelHierarchyUsed())
                    {
                        // ToList takes a snapshot, so the loop does not run over the live
                        // collection while each switch leg and its parent zone are selected.
                        zone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.ToList().ForEach(delegate (SwitchLegModelView param)
                        {
                            SelectSwitchlegAndItParentZone(param);
                        });
                    }
                    else
                    {
                        // The Contains check keeps the zone from being added to the selection list
                        // twice.
                        if (!selectedAssignableObjects.Contains(zone))
                        {
                            zone.IsSelected[UIContext] = true;
                            selectedAssignableObjects.Add(zone);
                        }
                    }
                }
        }

        #endregion
    }
}
