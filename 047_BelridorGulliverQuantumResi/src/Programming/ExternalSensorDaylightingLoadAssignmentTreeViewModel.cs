/*
 * Drives a tree where the user assigns lighting loads to the rows of the selected daylight
 * sensor's daylighting region by clicking an area, a zone or a single load. The assign and
 * unassign commands dispatch on object type and recurse down the area tree, and leaf areas split
 * their loads into zone-linked and free ones. AssignLoad is the one place that writes a new
 * assignment, and it targets the shared lastSelectedRowIndex. SelectedRowChanged moves loads
 * between rows and updates that index, so later assignments follow the last chosen row. The
 * selected sensor and the filter type together set SelectedArea, which decides what
 * SourceCollection returns. The row commands keep each region between five and ten rows and
 * refresh their enabled state after every change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class ExternalSensorDaylightingLoadAssignmentTreeViewModel : TreeViewModel
    {
        #region Fields

        /// <summary>
        /// Starts at AllArea. Changing it re-runs UpdateDaylightingLoadAssignableView and changes
        /// which collection SourceCollection returns.
        /// </summary>
        AreaFilterType selectedFilterType = AreaFilterType.AllArea;
        SensorModelView selectedDaylightingSensor;
        AreaModelView areaModelView;
        /// <summary>
        /// Row index shared by every assignment. AssignLoad places new loads in this row and sets
        /// it back to 0 when the region has too few rows. SelectedRowChangedForLoad sets it to the
        /// SortOrder of the row a load was last moved to.
        /// </summary>
        int lastSelectedRowIndex;
        bool isCurrentAreaSelected;
        /// <summary>
        /// Add stays enabled while a region has fewer rows than this, so a region can grow to ten
        /// rows and no further.
        /// </summary>
        const int MaximumGainGroupCount = 10;
        /// <summary>
        /// Delete stays enabled only while a region has more rows than this, so deletion stops at
        /// five rows.
        /// </summary>
        const int MinimumGainGroupCount = 5;

        #endregion

        #region Properties

        internal AreaModelView AreaModelView
        {
            get { return areaModelView; }

            set
            {
                if (areaModelView != value)
                {
                    // Collapses the previously shown area and expands the new one for this view's
                    // UIContext. SetIsExpanded ignores null, so a null old or new area is allowed.
                    SetIsExpanded(areaModelView, false);
                    areaModelView = value;
                    SetIsExpanded(areaModelView, true);
                    RaisePropertyChangedEvent("AreaModelView");
                    // Raised as well because SourceCollection is built from the current area.
                    RaisePropertyChangedEvent("AreasCollectionView");
                }
            }
        }

        public static Array AreaFilterTypeList
        {
            // Every AreaFilterType value, in declaration order, ready to bind as a choice list.
            get { return Enum.GetValues(typeof(AreaFilterType)); }
        }

        public AreaFilterType SelectedFilterType
        {
            get { return selectedFilterType; }

            set
            {
                if (selectedFilterType != value)
                {
                    selectedFilterType = value;
                    RaisePropertyChangedEvent("SelectedFilterType");
                    // Picks SelectedArea again for the current sensor under the new filter.
                    // SelectedFilterArea leaves the area as it is.
                    UpdateDaylightingLoadAssignableView();
                }
            }
        }

        public bool IsCurrentAreaSelected
        {
            get { return isCurrentAreaSelected; }

            set
            {
                if (isCurrentAreaSelected != value)
                {
                    isCurrentAreaSelected = value;
                    // Checking sets CurrentArea. Clearing sets SelectedFilterArea, not AllArea.
                    // Either way the SelectedFilterType setter runs, which recomputes
                    // SelectedArea.
                    SelectedFilterType = (isCurrentAreaSelected) ? AreaFilterType.CurrentArea : AreaFilterType.SelectedFilterArea;
                    RaisePropertyChangedEvent("IsCurrentAreaSelected");
                }
            }
        }

        public static IEnumerable AllAreaCollection
        {
            // Uses the default collection view of the root parent's areas. Any sort or filter
            // applied to it is therefore seen by every binding to that same collection.
            get { return CollectionViewSource.GetDefaultView(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.AreaModelViewCollection); }
        }

        public AreaModelView SelectedArea
        {
            // Alias for AreaModelView. Its setter additionally raises SelectedArea, which a direct
            // AreaModelView assignment does not.
            get { return AreaModelView; }

            set
            {
                if (AreaModelView != value)
                {
                    AreaModelView = value;
                    RaisePropertyChangedEvent("SelectedArea");
                }
            }
        }

        public SensorModelView SelectedDaylightingSensor
        {
            get { return selectedDaylightingSensor; }

            set
            {
                if (selectedDaylightingSensor != value)
                {
                    selectedDaylightingSensor = value;
                    RaisePropertyChangedEvent("SelectedDaylightingSensor");
                    UpdateDaylightingLoadAssignableView();
                }
            }
        }

        public override ICollection SourceCollection
        {
            get
            {
                // AllArea lists the children of the current area. CurrentArea and
                // SelectedFilterArea list the current area alone as the single root. Any other
                // filter value yields null.
                switch (SelectedFilterType)
                {
                    case AreaFilterType.AllArea:
                        return AreaModelView.AreaModelViewCollection;
                    case AreaFilterType.CurrentArea:
                    case AreaFilterType.SelectedFilterArea:
                        return new AreaModelView[] { AreaModelView };
                }

                return null;
            }
        }

        public ICommand AssignLoadToGainGroupCommand { get; private set; }
        public ICommand UnassignLoadFromSensorCommand { get; private set; }
        public ICommand SelectedRowChangedCommand { get; private set; }
        public ICommand AddGainGroupCommand { get; private set; }
        public ICommand DeleteGainGroupCommand { get; private set; }

        #endregion

        #region Methods

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            MouseLeaveCommand = new DelegateCommand<object>(MouseLeave);
            AssignLoadToGainGroupCommand = new DelegateCommand<DomainObjectModelViewBase>(AssignLoadToGainGroup);
            UnassignLoadFromSensorCommand = new DelegateCommand<DomainObjectModelViewBase>(UnassignLoadFromSensor);
            SelectedRowChangedCommand = new DelegateCommand<List<object>>(SelectedRowChanged);
            // Both row commands carry count-based can-execute checks. RaiseCanExecuteChanged casts
            // them back to DelegateCommand<DaylightingRegionModelView>, so they must keep that
            // type.
            AddGainGroupCommand = new DelegateCommand<DaylightingRegionModelView>(AddGainGroup, CanExecuteAddGainGroupCommand);
            DeleteGainGroupCommand = new DelegateCommand<DaylightingRegionModelView>(DeleteGainGroup, CanExecuteDeleteGainGroupCommand);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only the ProgramDaylightingSensors action gets through the filter. The handler just
            // re-raises AreasCollectionView.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged,
                args => args.Data == ProgramAction.ProgramDaylightingSensors);
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Choosing the Program main tab turns on the current-area filter. Selections in the
            // ProgramDaylighting context are treated as sensor picks. Either case runs before the
            // base handling.
            if (eventArguments.UIContext == UIContext.Application
                && eventArguments.Data is ApplicationMainTab
                && ((ApplicationMainTab)eventArguments.Data) == ApplicationMainTab.Program)
            {
                OnProgramMainTabSelected(eventArguments);
            }
            else if (eventArguments.UIContext == QuantumResiUIContext.ProgramDaylighting)
            {
                OnSelectSensorModelView(eventArguments);
            }

            base.OnObjectSelected(eventArguments);
        }

        private void OnProgramActionChanged(UIEventArgs<ProgramAction> args)
        {
            RaisePropertyChangedEvent("AreasCollectionView");
        }

        protected void OnProgramMainTabSelected(UIEventArgs eventArguments)
        {
            IsCurrentAreaSelected = true;
        }

        protected override void EnterKeyPressed(object parameter)
        {
            base.EnterKeyPressed(parameter);
            // Pressing Enter returns the item to Default mode after the base handling.
            if (parameter is DomainObjectModelViewBase domainObjectModelView)
            {
                domainObjectModelView.Mode = ModelViewModes.Default;
            }
        }

        protected override void Edit(object parameter)
        {
            base.Edit(parameter);
            // Switches into Edit mode only when the item is not already in it, so no change is
            // raised if it already is.
            if (parameter is DomainObjectModelViewBase domainObjectModelView
                && domainObjectModelView.Mode != ModelViewModes.Edit)
            {
                domainObjectModelView.Mode = ModelViewModes.Edit;
            }
        }

        /// <summary>
        /// Static because it only resets the mode of the item it is given.
        /// </summary>
        private static void MouseLeave(object parameter)
        {
            if (parameter is DomainObjectModelViewBase domainObjectModelView)
            {
                domainObjectModelView.Mode = ModelViewModes.Default;
            }
        }

        protected override void OnApplicationTabChanged()
        {
            // Re-expands the current area for this context each time the application tab changes.
            if (AreaModelView != null)
            {
                AreaModelView.IsExpanded[UIContext] = true;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Writes the backing field directly, so the expand/collapse logic and change
            // notifications of the AreaModelView setter do not run here.
            areaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            ParentMainTab = ApplicationMainTab.Program;
        }

        private void SetIsExpanded(AreaModelView targetAreaModelView, bool isExpand)
        {
            if (targetAreaModelView != null)
            {
                targetAreaModelView.IsExpanded[UIContext] = isExpand;
            }
        }

        /// <summary>
        /// Toggles assignment for the clicked node. Areas and zones toggle all of their loads, and
        /// a single load toggles itself. Other object types do nothing. A PreValidationException
        /// stops the rest, re-raises the two bound properties so the view rereads their values, and
        /// shows the message. The row commands are refreshed in every case.
        /// </summary>
        private void AssignLoadToGainGroup(DomainObjectModelViewBase domainObjectModelView)
        {
            try
            {
                switch (domainObjectModelView.ObjectType)
                {
                    case ObjectType.Area:
                        AreaModelView area = domainObjectModelView as AreaModelView;
                        AssignUnassignLoadsFromArea(area);
                        break;
                    case ObjectType.Zone:
                    case ObjectType.TemporaryZone:
                        ZoneModelView zone = domainObjectModelView as ZoneModelView;
                        AssignUnassignLoadsFromZone(zone);
                        break;
                    case ObjectType.DIDaylightingControlDimmingLoad:
                    case ObjectType.DISwitchedDaylightingControlLoad:
                        IDaylightableModelView load = domainObjectModelView as IDaylightableModelView;
                        AssignUnassignLoadToGainGroup(load);
                        break;
                }
            }
            catch (PreValidationException e)
            {
                domainObjectModelView.OnPropertyChanged("GainGroupAssignedTo");
                domainObjectModelView.OnPropertyChanged("DescendantSensorAssignedSwitchLegCount");
                MessageDialogService.ShowError(e.Message);
            }

            RaiseCanExecuteChanged();
        }

        private void AssignUnassignLoadsFromArea(AreaModelView area)
        {
            if (area != null)
            {
                area.Mode = ModelViewModes.Default;
                if (area.IsLeaf)
                {
                    // In a leaf, if every daylightable load already sits in a row, the click
                    // clears them; otherwise it fills in the rest.
                    if (area.AreAllDaylightableLoadsAssignedToRow())
                    {
                        UnassignLoadsFromArea(area);
                    }
                    else
                    {
                        AssignLoadsFromArea(area);
                    }
                }
                else
                {
                    // For a parent area, the choice comes from its leaves. If any leaf not
                    // designed for Switching holds a Continuous load, loads are assigned;
                    // otherwise they are unassigned. So a parent never toggles back to unassign
                    // while such a leaf exists.
                    if (area.ChildLeafAreaModelViewList.Any(a => a.GetDaylightableLoads().Any(l => l.DaylightingDesignType == DaylightingDesignType.Continuous && a.DaylightingDesignType != DaylightingDesignType.Switching)))
                    {
                        AssignLoadsFromArea(area);
                    }
                    else
                    {
                        UnassignLoadsFromArea(area);
                    }
                }

                // Refreshes the row markers of the non-leaf areas after either branch.
                area.UpdateSelectedRowIndexForAllNonLeafArea();
            }
        }

        private void AssignUnassignLoadsFromZone(ZoneModelView zone)
        {
            if (zone != null)
            {
                zone.Mode = ModelViewModes.Default;
                AreaModelView area = zone.ParentModelView as AreaModelView;
                if (zone.AreAllDaylightableLoadsAssignedToRow())
                {
                    UnassignLoadsFromZone(zone);
                }
                else
                {
                    AssignLoadsFromZone(zone);
                    // A newly filled zone is marked with lastSelectedRowIndex, which is the row
                    // AssignLoad just used, including after it fell back to 0.
                    zone.UpdateSelectedRowIndex(lastSelectedRowIndex);
                }

                area.UpdateSelectedRowIndexForAllAreas();
            }
        }

        /// <summary>
        /// Recurses down the area tree. For a parent, each child runs inside its own try, so a
        /// PreValidationException in one child only refreshes that child's bound properties and the
        /// loop moves on to the next sibling. For a leaf passed in directly, the exception reaches
        /// the caller.
        /// </summary>
        private void AssignLoadsFromArea(AreaModelView area)
        {
            if (area != null)
            {
                if (area.IsLeaf)
                {
                    AssignLoadsFromLeafArea(area);
                    foreach (ZoneModelView zone in area.ZoneModelViewCollection)
                    {
                        zone.UpdateSelectedRowIndexForZone();
                    }
                }
                else
                {
                    foreach (AreaModelView childArea in area.AreaModelViewCollection)
                    {
                        try
                        {
                            AssignLoadsFromArea(childArea);
                            if (!childArea.IsLeaf)
                            {
                                // When the child is itself a parent, this area's row marker is
                                // rebuilt from lastSelectedRowIndex right away, and again after
                                // the loop.
                                area.ResetSelectedRowIndex();
                                area.UpdateSelectedRowIndex(lastSelectedRowIndex);
                            }
                        }
                        catch (PreValidationException)
                        {
                            childArea.OnPropertyChanged("GainGroupAssignedTo");
                            childArea.OnPropertyChanged("DescendantSensorAssignedSwitchLegCount");
                        }
                    }
                }

                // Always marks this area again with lastSelectedRowIndex, since AssignLoad may
                // have set it to 0 during the pass.
                area.ResetSelectedRowIndex();
                area.UpdateSelectedRowIndex(lastSelectedRowIndex);
            }
        }

        private void AssignLoadsFromLeafArea(AreaModelView area)
        {
            // Free loads go first, then zone loads. The two sets never overlap, because free loads
            // are exactly those with no associated zone.
            AssignLoadsNotAssociatedWithZone(area);
            AssignLoadsAssociatedWithZone(area);
        }

        private void AssignLoadsAssociatedWithZone(AreaModelView area)
        {
            // Only zones flagged CanControlledByDaylightSensor are filled; other zones' loads stay
            // as they are.
            foreach (ZoneModelView zone in area.ZoneModelViewCollection.Where(zone => zone.CanControlledByDaylightSensor))
            {
                AssignLoadsFromZone(zone);
            }
        }

        private void AssignLoadsNotAssociatedWithZone(AreaModelView area)
        {
            List<IDaylightableModelView> assignableLoads = new List<IDaylightableModelView>();
            // Keeps loads with no row and no associated zone. Loads that are not IZonableModelView
            // drop out at the first OfType.
            assignableLoads.AddRange(area.GetDaylightableLoads().Where(new Func<IDaylightableModelView, bool>(load => load.GainGroupAssignedTo == null)).OfType<IZonableModelView>().Where(new Func<IZonableModelView, bool>(load => load.AssociatedZone == null)).OfType<IDaylightableModelView>());
            bool canAssign = false;

            // In a Switching area every load qualifies. A Dimming area takes only dimmed control
            // types, and a Continuous area only Switched loads, which is the same test as
            // IsLoadCompatibleWithAreasDaylightingType. Any other area type assigns nothing here.
            foreach (IDaylightableModelView load in assignableLoads)
            {
                if (area.DaylightingType != DaylightingType.Switching)
                {
                    if (area.DaylightingType == DaylightingType.Dimming && load.ControlType.IsDimmedDaylightControlType())
                    {
                        canAssign = true;
                    }

                    if (area.DaylightingType == DaylightingType.Continuous && load.ControlType == ControlType.Switched)
                    {
                        canAssign = true;
                    }
                }
                else
                {
                    canAssign = true;
                }

                if (canAssign)
                {
                    AssignLoad(load);
                    // Cleared so the next load is tested on its own.
                    canAssign = false;
                }
            }
        }

        private void AssignLoadsFromZone(ZoneModelView zone)
        {
            if (zone != null)
            {
                // A zone's load qualifies when it supports daylighting and has no row yet. The
                // zone's control type is not tested here, unlike on unassign.
                foreach (IDaylightableModelView load in zone.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>().Where(load => load.SupportsDaylighting() && load.GainGroupAssignedTo == null))
                {
                    AssignLoad(load);
                }
            }
        }

        /// <summary>
        /// Writes one load into the row at lastSelectedRowIndex of its own parent area. It returns
        /// whether a write happened; an incompatible load in an area that already has regions is
        /// skipped and yields false.
        /// </summary>
        private bool AssignLoad(IDaylightableModelView load)
        {
            bool isAssigned = false;
            AreaModelView area = load.ParentAreaModelView;

            if (area.DaylightingRegionModelViewCollection.Count == 0)
            {
                // With no region yet, neither the daylighting-type test nor the row-count check
                // applies; the load goes straight to AssignDaylightRow.
                area.AssignDaylightRow(SelectedDaylightingSensor, load, (uint)lastSelectedRowIndex);
                isAssigned = true;
            }
            else if (IsLoadCompatibleWithAreasDaylightingType(load, area))
            {
                // Reuses the first region that already belongs to the selected sensor or has no
                // sensor. A new region is added only when every region belongs to another sensor.
                var daylightingRegion = area.DaylightingRegionModelViewCollection.FirstOrDefault(daylightingRegion => daylightingRegion.Sensor1 == SelectedDaylightingSensor || daylightingRegion.Sensor1 == null);
                if (daylightingRegion == null)
                {
                    daylightingRegion = area.AddNewDaylightingRegion();
                }

                if (daylightingRegion.Sensor1 == null)
                {
                    daylightingRegion.AssignSensor(SelectedDaylightingSensor);
                }

                // Example: with 5 rows and lastSelectedRowIndex 7, the index falls back to 0 and
                // the load goes into the first row. The reset stays for later assignments too.
                if (daylightingRegion.GainGroupModelViewCollection.Count <= lastSelectedRowIndex)
                {
                    lastSelectedRowIndex = 0;
                }

                area.AssignDaylightRow(SelectedDaylightingSensor, load, (uint)lastSelectedRowIndex);
                isAssigned = true;
            }

            return isAssigned;
        }

        private bool IsLoadCompatibleWithAreasDaylightingType(IDaylightableModelView load, AreaModelView area)
        {
            bool isLoadCompatibleWithAreasDaylightingType = false;
            // A Switching area always returns false. AssignLoad only asks once the area already
            // has a region.
            if ((area.DaylightingType == DaylightingType.Dimming && load.ControlType.IsDimmedDaylightControlType())
                || (area.DaylightingType == DaylightingType.Continuous && load.ControlType == ControlType.Switched))
            {
                isLoadCompatibleWithAreasDaylightingType = true;
            }

            return isLoadCompatibleWithAreasDaylightingType;
        }

        private void UnassignLoadsFromLeafArea(AreaModelView area)
        {
            // Zone loads are cleared first, then free loads, the reverse of the assign order.
            UnassignLoadsAssociatedWithZone(area);
            UnassignLoadsNotAssociatedWithZone(area);
        }

        private void UnassignLoadsFromArea(AreaModelView area)
        {
            if (area != null)
            {
                if (area.IsLeaf)
                {
                    // In a leaf, loads are cleared and each zone's row marker is reset. A parent
                    // recurses into every child without exception handling.
                    UnassignLoadsFromLeafArea(area);
                    foreach (ZoneModelView zone in area.ZoneModelViewCollection)
                    {
                        zone.ResetSelectedRowIndex();
                    }
                }
                else
                {
                    foreach (AreaModelView childArea in area.AreaModelViewCollection)
                    {
                        UnassignLoadsFromArea(childArea);
                        if (!childArea.IsLeaf)
                        {
                            area.ResetSelectedRowIndex();
                        }
                    }
                }

                area.ResetSelectedRowIndex();
            }
        }

        private void UnassignLoadsAssociatedWithZone(AreaModelView area)
        {
            if (area != null)
            {
                // Which zones are cleared follows the area type. Dimming clears zones with a
                // dimmed control type, and Continuous clears Switched zones. Other area types
                // clear no zone in this step.
                if (area.DaylightingType == DaylightingType.Dimming)
                {
                    foreach (ZoneModelView zone in area.ZoneModelViewCollection.Where(zone => zone.ControlType.IsDimmedDaylightControlType()))
                    {
                        UnassignLoadsFromZone(zone);
                    }
                }
                else if (area.DaylightingType == DaylightingType.Continuous)
                {
                    foreach (ZoneModelView zone in area.ZoneModelViewCollection.Where(zone => zone.ControlType == ControlType.Switched))
                    {
                        UnassignLoadsFromZone(zone);
                    }
                }
            }
        }

        private void UnassignLoadsNotAssociatedWithZone(AreaModelView area)
        {
            if (area != null)
            {
                // Clears only loads held by the selected sensor, so loads in rows of other sensors
                // stay assigned. This requires SelectedDaylightingSensor to be set.
                foreach (IDaylightableModelView assignedLoad in area.GetDaylightableLoads().Where(load => load.GainGroupAssignedTo != null && SelectedDaylightingSensor.AssignedLightingLoadCollection.Contains(load)))
                {
                    assignedLoad.GainGroupAssignedTo.UnassignDaylightable(assignedLoad);
                }
            }
        }

        private void UnassignLoadsFromZone(ZoneModelView zone)
        {
            if (zone != null)
            {
                // Same sensor test as for free loads, applied to the zone's daylightable members.
                foreach (IDaylightableModelView assignedLoad in zone.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>().Where(load => load.GainGroupAssignedTo != null && SelectedDaylightingSensor.AssignedLightingLoadCollection.Contains(load)))
                {
                    assignedLoad.GainGroupAssignedTo.UnassignDaylightable(assignedLoad);
                }
            }
        }

        private void AssignUnassignLoadToGainGroup(IDaylightableModelView load)
        {
            if (load != null)
            {
                // A free load is placed through AssignLoad, which may skip it if its type does not
                // match the area. An assigned load leaves its current row, whatever sensor that
                // row belongs to.
                if (load.GainGroupAssignedTo == null)
                {
                    AssignLoad(load);
                }
                else
                {
                    load.GainGroupAssignedTo.UnassignDaylightable(load);
                }
            }
        }

        private void UnassignLoadFromSensor(DomainObjectModelViewBase domainObjectModelView)
        {
            // Clears without toggling. A single load leaves whatever row it is in, while areas and
            // zones clear only the selected sensor's loads.
            switch (domainObjectModelView.ObjectType)
            {
                case ObjectType.Area:
                    AreaModelView area = domainObjectModelView as AreaModelView;
                    UnassignLoadsFromArea(area);
                    break;
                case ObjectType.Zone:
                case ObjectType.TemporaryZone:
                    ZoneModelView zone = domainObjectModelView as ZoneModelView;
                    UnassignLoadsFromZone(zone);
                    break;
                case ObjectType.DIDaylightingControlDimmingLoad:
                case ObjectType.DISwitchedDaylightingControlLoad:
                    IDaylightableModelView load = domainObjectModelView as IDaylightableModelView;
                    UnassignLoadFromSensor(load);
                    break;
            }
        }

        private void UnassignLoadFromSensor(IDaylightableModelView load)
        {
            if (load != null && load.GainGroupAssignedTo != null)
            {
                load.GainGroupAssignedTo.UnassignDaylightable(load);
            }
        }

        private void SelectedRowChanged(List<object> parameters)
        {
            // Expects [row or row index, item, mode] and acts only when the mode is Edit. The item
            // at [1] is returned to Default mode before anything moves.
            if (parameters != null && parameters.Count == 3 && (ModelViewModes)parameters[2] == ModelViewModes.Edit)
            {
                GainGroupModelView selectedRow = parameters[0] as GainGroupModelView;
                DomainObjectModelViewBase selectedItem = parameters[1] as DomainObjectModelViewBase;
                selectedItem.Mode = ModelViewModes.Default;
                if (selectedRow == null)
                {
                    // No row object at [0], so [0] is an int row index. Example: index 2 moves
                    // each assigned load of the zone to row 2 of its own region, and loads in
                    // regions with fewer rows stay where they are.
                    int rowIndex = (int)parameters[0];
                    ZoneModelView zone = parameters[1] as ZoneModelView;
                    if (zone != null)
                    {
                        SelectedRowChangedForZone(zone, rowIndex);
                        AreaModelView parentArea = zone.ParentModelView as AreaModelView;
                        // The zone's marker is reset and set to the chosen index even if no load
                        // moved, then the parent area is refreshed.
                        zone.ResetSelectedRowIndex();
                        zone.UpdateSelectedRowIndex(rowIndex);
                        parentArea.UpdateSelectedRowIndexForAllAreas();

                        return;
                    }

                    AreaModelView area = parameters[1] as AreaModelView;
                    if (area != null)
                    {
                        SelectedRowChangedForArea(area, rowIndex);
                        area.UpdateSelectedRowIndexForAllNonLeafArea();
                    }
                }
                else
                {
                    IDaylightableModelView selectedLoad = parameters[1] as IDaylightableModelView;
                    // The zone is read before the move so its row marker can be refreshed
                    // afterwards.
                    ZoneModelView zone = GetAssociatedZone(selectedLoad as IZonableModelView);
                    AreaModelView parentArea = selectedLoad.ParentAreaModelView;
                    SelectedRowChangedForLoad(selectedLoad, selectedRow);
                    if (zone != null)
                    {
                        zone.UpdateSelectedRowIndexForZone();
                    }

                    parentArea.UpdateSelectedRowIndexForAllAreas();
                }
            }
        }

        private ZoneModelView GetAssociatedZone(IZonableModelView zonable)
        {
            ZoneModelView zone = null;
            if (zonable != null)
            {
                zone = zonable.AssociatedZone;
            }

            return zone;
        }

        /// <summary>
        /// Moves the assigned loads of an area to the row at rowIndex. A leaf moves all its loads
        /// and re-marks only zones that still hold an assigned load. A parent descends only into
        /// children designed for Stacking or having a Stacking leaf.
        /// </summary>
        private void SelectedRowChangedForArea(AreaModelView area, int rowIndex)
        {
            if (area.IsLeaf)
            {
                SelectedRowChangedForLeafArea(area, rowIndex);
                foreach (ZoneModelView zone in area.ZoneModelViewCollection)
                {
                    if (zone.AssociatedZonableModelViewCollection.OfType<IDaylightableModelView>().Any(swlg => swlg.GainGroupAssignedTo != null))
                    {
                        zone.ResetSelectedRowIndex();
                        zone.UpdateSelectedRowIndex(rowIndex);
                    }
                }
            }
            else
            {
                foreach (AreaModelView childArea in area.AreaModelViewCollection)
                {
                    if (childArea.DaylightingDesignType == DaylightingDesignType.Stacking ||
                        childArea.ChildLeafAreaModelViewList.Any(a => a.DaylightingDesignType == DaylightingDesignType.Stacking))
                    {
                        SelectedRowChangedForArea(childArea, rowIndex);
                    }

                    // The parent is re-marked with rowIndex whenever a child is itself a parent,
                    // whether or not that child was descended into.
                    if (!childArea.IsLeaf)
                    {
                        area.ResetSelectedRowIndex();
                        area.UpdateSelectedRowIndex(rowIndex);
                    }
                }
            }

            area.ResetSelectedRowIndex();
            area.UpdateSelectedRowIndex(rowIndex);
        }

        private void SelectedRowChangedForLeafArea(AreaModelView area, int rowIndex)
        {
            foreach (IDaylightableModelView daylightable in area.GetDaylightableLoads())
            {
                UpdateSelectedRow(daylightable, rowIndex);
            }
        }

        private void SelectedRowChangedForZone(ZoneModelView zone, int rowIndex)
        {
            foreach (IZonableModelView zonable in zone.AssociatedZonableModelViewCollection)
            {
                // Zonables that are not daylightable are skipped.
                IDaylightableModelView daylightable = zonable as IDaylightableModelView;
                if (daylightable != null)
                {
                    UpdateSelectedRow(daylightable, rowIndex);
                }
            }
        }

        private void UpdateSelectedRow(IDaylightableModelView load, int rowIndex)
        {
            if (load.GainGroupAssignedTo != null)
            {
                // The row is looked up in the load's current region, so one shared index can map
                // to rows of different regions. An index outside that region's rows leaves the
                // load where it is.
                DaylightingRegionModelView daylightingRegion = load.GainGroupAssignedTo.ParentModelView as DaylightingRegionModelView;
                if (rowIndex >= 0 && rowIndex < daylightingRegion.GainGroupModelViewCollection.Count)
                {
                    GainGroupModelView row = daylightingRegion.GainGroupModelViewCollection[rowIndex];
                    SelectedRowChangedForLoad(load, row);
                }
            }
        }

        private void SelectedRowChangedForLoad(IDaylightableModelView load, GainGroupModelView row)
        {
            // Does nothing when the load has no row or is already in the target row.
            if (load != null && load.GainGroupAssignedTo != null && !(load.GainGroupAssignedTo.Equals(row)))
            {
                int rowIndex = row.SortOrder;
                if (lastSelectedRowIndex != rowIndex)
                {
                    // Later assignments through AssignLoad go to this row.
                    lastSelectedRowIndex = rowIndex;
                }

                // Takes the region from the load's old row before the move. Its
                // DescendantDimmedAndSwitchedLoads events are held off during AssignDaylightable
                // and turned back on afterwards.
                DaylightingRegionModelView daylightingRegon = (DaylightingRegionModelView)load.GainGroupAssignedTo.ParentModelView;
                daylightingRegon.DescendantDimmedAndSwitchedLoads.SuppressEvent = true;
                row.AssignDaylightable(load);
                daylightingRegon.DescendantDimmedAndSwitchedLoads.SuppressEvent = false;
            }
        }

        private void AddGainGroup(DaylightingRegionModelView daylightingRegion)
        {
            if (daylightingRegion != null)
            {
                // A new row is added only through the command, whose can-execute check keeps the
                // count at ten or below.
                daylightingRegion.AddNewGainGroup();
                RaiseCanExecuteChanged();
            }
        }

        protected bool CanExecuteAddGainGroupCommand(DaylightingRegionModelView daylightingRegion)
        {
            bool canAddGainGroup = false;
            if (daylightingRegion != null)
            {
                canAddGainGroup = daylightingRegion.GainGroupModelViewCollection.Count < MaximumGainGroupCount;
            }

            return canAddGainGroup;
        }

        private void DeleteGainGroup(DaylightingRegionModelView daylightingRegion)
        {
            if (daylightingRegion != null)
            {
                // Always removes the last row. The count is read first and the item at index 0 is
                // unassigned that many times. Example: a row with 3 loads gets three calls on
                // index 0.
                var gainGroupForDeletion = daylightingRegion.GainGroupModelViewCollection.Last();
                var assignedLoadCount = gainGroupForDeletion.AssignedDaylightableModelViewCollection.Count;
                for (int i = 0; i < assignedLoadCount; i++)
                {
                    gainGroupForDeletion.UnassignDaylightable(gainGroupForDeletion.AssignedDaylightableModelViewCollection[0]);
                }

                // The region stops listening to the row before the row is deleted.
                daylightingRegion.DescendantDimmedAndSwitchedLoads.RemoveCollectionChangeListenerForGainGroup(gainGroupForDeletion);
                gainGroupForDeletion.Delete();
                RaiseCanExecuteChanged();
            }
        }

        protected bool CanExecuteDeleteGainGroupCommand(DaylightingRegionModelView daylightingRegion)
        {
            bool canAddGainGroup = false;
            if (daylightingRegion != null)
            {
                // True only above five rows, so a region with exactly five rows cannot lose one.
                canAddGainGroup = daylightingRegion.GainGroupModelViewCollection.Count > MinimumGainGroupCount;
            }

            return canAddGainGroup;
        }

        /// <summary>
        /// Called after every assign, add and delete, so the two row buttons follow the new row
        /// counts.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            ((DelegateCommand<DaylightingRegionModelView>)AddGainGroupCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<DaylightingRegionModelView>)DeleteGainGroupCommand).RaiseCanExecuteChanged();
        }

        protected void OnSelectSensorModelView(UIEventArgs<object> args)
        {
            // Null data clears the sensor. Data that is not a SensorModelView leaves the current
            // sensor unchanged.
            if (args.Data != null)
            {
                SensorModelView sensorModelView = args.Data as SensorModelView;
                if (sensorModelView != null)
                {
                    SelectedDaylightingSensor = sensorModelView;
                }
            }
            else
            {
                SelectedDaylightingSensor = null;
            }
        }

        private void UpdateDaylightingLoadAssignableView()
        {
            // Nothing changes when there is no sensor, the sensor is deleted, or it has no
            // ancestor area. AllArea jumps to the root area, CurrentArea to the sensor's own area,
            // and SelectedFilterArea keeps the area the user chose.
            if (selectedDaylightingSensor != null && !selectedDaylightingSensor.IsDeleted)
            {
                var areaModelView = (AreaModelView)selectedDaylightingSensor.GetAncestorObject(ObjectType.Area);
                if (areaModelView != null)
                {
                    switch (SelectedFilterType)
                    {
                        case AreaFilterType.AllArea:
                            SelectedArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
                            break;
                        case AreaFilterType.CurrentArea:
                            SelectedArea = areaModelView;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        #endregion
    }
}
