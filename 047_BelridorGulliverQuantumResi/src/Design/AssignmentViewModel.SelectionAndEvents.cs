/*
 * Keeps the assignment screen's selection state consistent: per-context IsSelected flags on zones,
 * switch legs, devices and areas, plus the SelectedAssignableObjects and selectedAreas lists.
 * Range selection maps the last and current objects to row indexes in the shown list, then selects
 * each row by its type, so zones pull in their switch legs and switch legs may mark their parent
 * zone. The target assignment type is chosen from the selected row: shared sensor input, HVAC
 * control, or a refresh request published to other listeners. Event handlers close the view on
 * area, tab, toolbox or design-action changes, and filter changes reset the selection. On opening,
 * the code sets the target type, clears old selections, rebuilds the collection and then expands
 * the tree, in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews.Collections;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// ViewModel class for Assignable object Grid. This window is invoked for assigning zones to objects like switchleg controller,
    /// plunger,contact closure input, GRAFIK eye,EcoSystem processor
    /// </summary>
    public partial class AssignmentViewModel : TreeViewModel
    {
        #region functions
        /// <summary>
        /// De select the zone and all its child switchouts - applicable for the case of multilevel hierrachy
        /// </summary>
        /// <param name="domainModelView"></param>
        private void DeSelectZoneAndItsSwitchlegs(DomainObjectModelViewBase domainModelView)
        {
            ZoneModelView deselectedZone;
            // Only zones are handled here; any other object type is ignored.
            if ((deselectedZone = (domainModelView as ZoneModelView)) != null)
            {
                // The flag is cleared only when it already has an entry for this context.
                if (deselectedZone.IsSelected.ContainsContext(UIContext))
                {
                    deselectedZone.IsSelected[UIContext] = false;
                }
                // In the multilevel hierarchy, the zone's filtered switch legs are cleared and
                // removed from the list. Otherwise the zone itself is removed from the list.
                if (deselectedZone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null
                    && IsMultiLevelHierarchyUsed())
                {
                    foreach (DomainObjectModelViewBase switchleg in deselectedZone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection)
                    {
                        switchleg.IsSelected[UIContext] = false;
                        SelectedAssignableObjects.Remove(switchleg);
                    }
                }
                else
                {
                    if (SelectedAssignableObjects.Contains(deselectedZone))
                    {
                        SelectedAssignableObjects.Remove(deselectedZone);
                    }
                }

            }
        }

        /// <summary>
        /// Select the switchleg and all its parent zones - applicable for the case of multilevel hierrachy
        /// </summary>
        /// <param name="domain"></param>
        private void SelectSwitchlegAndItParentZone(DomainObjectModelViewBase domain)
        {
            // The shown caller only passes objects whose ObjectType is SwitchLeg, so the cast
            // yields a switch leg there.
            SwitchLegModelView switchleg = domain as SwitchLegModelView;
            // Only switch legs with no assigned controller are selected. The Contains check keeps
            // the same leg from being added to the list twice.
            if (switchleg.SwitchLegControllerAssignedTo == null && !selectedAssignableObjects.Contains(domain))
            {
                domain.IsSelected[UIContext] = true;
                selectedAssignableObjects.Add(domain);
            }

            // The parent zone is marked only when every filtered switch leg under it is selected
            // in this context. Example: a zone with three legs, two selected, hits the return and
            // stays unmarked.
            if (switchleg.AssociatedZone != null && switchleg.AssociatedZone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null)
            {
                if (switchleg.AssociatedZone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Count > 0)
                {
                    foreach (SwitchLegModelView oSwitchleg in switchleg.AssociatedZone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection)
                    {
                        if (!oSwitchleg.IsSelected.ContainsContext(UIContext) || oSwitchleg.IsSelected.ContainsContext(UIContext) && !oSwitchleg.IsSelected[UIContext])
                        {
                            return;
                        }
                    }

                    // Even with all legs selected, the zone is not marked if all of them are
                    // assigned to a zonable controller. The zone's flag is set, but the zone is
                    // never added to the selected list.
                    if (!switchleg.AssociatedZone.AreAllFilteredSwitchLegAssignedToZonableController())
                    {
                        switchleg.AssociatedZone.IsSelected[UIContext] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Select all the devices in between the last selected area and current selected area
        /// </summary>
        /// <param name="areaModelView"></param>
        /// <param name="lastSelectedArea"></param>
        private void SelectAllDevicesInBetweenAreas(AreaModelView areaModelView, AreaModelView lastSelectedArea)
        {
            // All leaf areas of the project tree, in tree order, form the line on which the range
            // is measured.
            List<AreaModelView> leafAreaList = ProjectModelView.GetInstance.DomainModelView.RootAreaModelView.GetAllLeafAreas();
            AreaModelView firstArea;
            // The range starts at the last leaf of the earlier selection and ends at the first
            // leaf of the current one, so a parent area contributes only its edge leaf.
            if (lastSelectedArea.IsLeaf)
            {
                firstArea = lastSelectedArea;
            }
            else
            {
                firstArea = lastSelectedArea.GetAllLeafAreas().Last();
            }
            AreaModelView lastArea;

            if (areaModelView.IsLeaf)
            {
                lastArea = areaModelView;
            }
            else
            {
                lastArea = areaModelView.GetAllLeafAreas().First();
            }

            int firstIndex = leafAreaList.IndexOf(firstArea);
            int lastIndex = leafAreaList.IndexOf(lastArea);
            // The indexes are swapped so the loop runs from low to high whichever way the user
            // clicked.
            if (firstIndex > lastIndex)
            {
                int temp = firstIndex;
                firstIndex = lastIndex;
                lastIndex = temp;
            }

            // Both bounds are exclusive. Example: indexes 2 and 6 select leaves 3, 4 and 5 in the
            // loop, and the two end areas are covered by the calls after it.
            for (int i = firstIndex + 1; i <= lastIndex - 1; i++)
            {
                // Leaves inside either end area are skipped here, because the two calls below
                // select those areas whole.
                if (!lastSelectedArea.GetAllLeafAreas().Contains(leafAreaList[i]) && !areaModelView.GetAllLeafAreas().Contains(leafAreaList[i]))
                {
                    this.SelectAllDevicesInArea(leafAreaList[i]);
                }
            }

            SelectAllDevicesInArea(areaModelView);
            SelectAllDevicesInArea(lastSelectedArea);
        }

        /// <summary>
        /// This functino deselects all the previously selected devices irrespective of wether its shown in the collection or not.
        /// </summary>
        private void DeselectAllPreviouslySelectedDevices()
        {
            // Only flags set for this context are cleared. For switch legs the parent zone's flag
            // is cleared too, because SelectSwitchlegAndItParentZone can set that flag without
            // adding the zone to the list.
            foreach (DomainObjectModelViewBase entry in SelectedAssignableObjects)
            {
                if (entry.IsSelected.ContainsContext(UIContext) && entry.IsSelected[UIContext] == true)
                {
                    entry.IsSelected[UIContext] = false;
                    if (entry.ObjectType == ObjectType.SwitchLeg)
                    {
                        SwitchLegModelView switchleg;
                        if ((switchleg = (entry as SwitchLegModelView)) != null)
                        {
                            if (switchleg.AssociatedZone != null)
                            {
                                switchleg.AssociatedZone.IsSelected[UIContext] = false;
                            }
                        }
                    }
                }
            }

            foreach (AreaModelView areamodel in selectedAreas)
            {
                if (areamodel.IsSelected.ContainsContext(UIContext) && areamodel.IsSelected[UIContext] == true)
                {
                    areamodel.IsSelected[UIContext] = false;
                }
            }

            // Both lists are cleared only after the loops finish, since removing items while a
            // foreach walks the same list would throw.
            selectedAreas.Clear();
            SelectedAssignableObjects.Clear();

        }

        /// <summary>
        /// This function is used to select all the assignable object which are between the last selected object and the current object in all the three grids
        /// provided the last selected object is available in the collection currently being shown.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="lastSelectedObject"></param>
        /// <param name="selectedDeviceModelView"></param>
        private void SelectAllAssignableObjectsInBetween(List<DomainObjectModelViewBase> list, DomainObjectModelViewBase lastSelectedObject, DomainObjectModelViewBase selectedDeviceModelView)
        {
            // Indexes are resolved through GetIndexOfItemInCollection so that a zone or switch leg
            // can match its counterpart row when only one of the two kinds is shown.
            int indexOfLastSelectedObj = GetIndexOfItemInCollection(lastSelectedObject, list);
            int indexOfCurrentObj = GetIndexOfItemInCollection(selectedDeviceModelView, list);
            // Nothing is selected when the list is empty or when either object has no row in it.
            if (list.Count == 0 || indexOfLastSelectedObj < 0 || indexOfCurrentObj < 0)
            {
                return;
            }

            if (indexOfLastSelectedObj > indexOfCurrentObj)
            {
                int temp = indexOfLastSelectedObj;
                indexOfLastSelectedObj = indexOfCurrentObj;
                indexOfCurrentObj = temp;
            }

            // Both ends are inclusive, unlike the area range. Each row goes through the selection
            // path for its type.
            for (int i = indexOfLastSelectedObj; i <= indexOfCurrentObj; i++)
            {
                if (list[i].ObjectType == ObjectType.SwitchLeg)
                {
                    SelectSwitchlegAndItParentZone(list[i]);
                }
                else if (list[i].ObjectType == ObjectType.Zone)
                {
                    SelectZoneAndItsSwitchlegs(list[i]);
                }
                else
                {
                    list[i].IsSelected[UIContext] = true;
                    SelectedAssignableObjects.Add(list[i]);
                }
            }

            // In a list of switch legs only, a zone's index is taken from its first switch leg, so
            // the zone itself was never in the loop. Passing it here makes sure it is selected
            // along with its legs.
            if (selectedDeviceModelView.ObjectType == ObjectType.Zone)
            {
                this.SelectZoneAndItsSwitchlegs(selectedDeviceModelView);
            }
        }

        /// <summary>
        /// Returns the row index that represents the object in the list, or -1 when the object is
        /// null or absent.
        /// </summary>
        private static int GetIndexOfItemInCollection(DomainObjectModelViewBase domainObjectModelView, List<DomainObjectModelViewBase> collectionToSearch)
        {
            int indexOfLastSelectedObj = -1;

            if (domainObjectModelView != null && domainObjectModelView.ObjectType == ObjectType.Zone)
            {
                // When the list holds no object other than switch legs (an empty list also passes
                // this test), a zone is found through the first switch leg whose AssociatedZone is
                // that zone. If there is none, IndexOf receives null, which gives -1 unless the
                // list holds a null entry.
                if (collectionToSearch.Where(param => IsObjectNotSwitchLeg(param)).Count() == 0)
                {
                    var switchLegModelView = collectionToSearch.FirstOrDefault(param => param is SwitchLegModelView && ((SwitchLegModelView)param).AssociatedZone == (ZoneModelView)domainObjectModelView);
                    indexOfLastSelectedObj = collectionToSearch.IndexOf(switchLegModelView);
                }
                else
                {
                    indexOfLastSelectedObj = collectionToSearch.IndexOf(domainObjectModelView);
                }
            }
            else if (domainObjectModelView != null && domainObjectModelView.ObjectType == ObjectType.SwitchLeg)
            {
                // A switch leg keeps its own row when the list has only switch legs or when the
                // leg has no zone. Otherwise the list also holds zones, and the leg is represented
                // by its zone's row.
                if (collectionToSearch.Where(param => IsObjectNotSwitchLeg(param)).Count() == 0 || ((SwitchLegModelView)domainObjectModelView).AssociatedZone == null)
                {
                    indexOfLastSelectedObj = collectionToSearch.IndexOf(domainObjectModelView);
                }
                else
                {
                    var zoneModelView = ((SwitchLegModelView)domainObjectModelView).AssociatedZone;
                    indexOfLastSelectedObj = collectionToSearch.IndexOf(zoneModelView);
                }
            }
            else
            {
                indexOfLastSelectedObj = collectionToSearch.IndexOf(domainObjectModelView);
            }
            return indexOfLastSelectedObj;
        }

        private static bool IsObjectNotSwitchLeg(DomainObjectModelViewBase domainObjectModelViewBase)
        {
            return domainObjectModelViewBase.ObjectType != ObjectType.SwitchLeg;
        }

        /// <summary>
        /// Updates the target assignment type when the selected row already holds sensors that can share the same input,
        /// or when the selected HVAC zone control already has an assigned zone.
        /// </summary>
        private void UpdateTargetAssignmentForAssignmentOnSameInput()
        {
            // A sensor-connection row with at least one sensor is switched to three-wire
            // assignment when any of its sensors can share the connection and is not a third-party
            // occupancy sensor. When neither branch applies, the target type is left unchanged.
            var selectedSensorConnection = SelectedRow as ContactClosureInputSensorConnectionModelView;
            if (selectedSensorConnection != null && selectedSensorConnection.SensorModelViewCollection.Count > 0)
            {
                if (selectedSensorConnection.SensorModelViewCollection.Any(sensorModelView => sensorModelView.SensorInfo.CanSensorBeAssignedWithOtherSensorsOnSameSensorConneciton && !sensorModelView.IsThirdPartyOccSensor))
                {
                    // There is a sensor already assigned to current sensor connection that can share it so go for 3-wire assignment
                    this.TargetAssignmentType = AssignmentTypeEnum.ThreeWireSensorOnCC;
                }
            }
            // If previously assigned was TELNERIA-HVAC then uperate target assignment type for TELNERIA-HVAC
            else if (SelectedRow as HVACZoneControlUIModelView != null && (SelectedRow as HVACZoneControlUIModelView).AssignedZone != null)
            {
                this.TargetAssignmentType = AssignmentTypeEnum.HVACControlViaControSensorDevice;
            }
        }

        /// <summary>
        /// This function is used to update target assignment type based on the newly selected object.
        /// </summary>
        /// <param name="newSelectedRow"></param>
        private void UpdateTargetAssignmentForNewSelection(DomainObjectModelViewBase newSelectedRow)
        {
            // A row that is not a sensor connection casts to null, so CanAssignSensorOnSameInput
            // returns false for it.
            var selectedSensorConnection = newSelectedRow as ContactClosureInputSensorConnectionModelView;
            if (CanAssignSensorOnSameInput(selectedSensorConnection))
            {
                this.TargetAssignmentType = AssignmentTypeEnum.ThreeWireSensorOnCC;
            }
            else
            {
                // Unless the current target depends on the column, a
                // RefreshTargetAssignmentTypeForDevice request is published for the current
                // context instead of setting a type here.
                if (!IsTargetAssignmentTypeColumnDependant(newSelectedRow))
                {
                    UICommunicationEventArgs assignmentRequest = new UICommunicationEventArgs(currentUIContext, QuantumResiUICommunicationType.RefreshTargetAssignmentTypeForDevice);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(assignmentRequest);
                }
            }
        }

        /// <summary>
        /// We should not allow 3 wire sensor assignment while assignment from contact closure output grid.
        /// </summary>
        /// <param name="selectedSensorConnection"></param>
        /// <returns></returns>
        private bool CanAssignSensorOnSameInput(ContactClosureInputSensorConnectionModelView selectedSensorConnection)
        {
            // Returns false for a null connection, for a connection with no sharable
            // non-third-party sensor, and for sensor kinds not listed below.
            var result = false;
            if (selectedSensorConnection != null)
            {
                if (selectedSensorConnection.SensorModelViewCollection.Any(
                            sensorModelView => (sensorModelView.SensorInfo?.CanSensorBeAssignedWithOtherSensorsOnSameSensorConneciton ?? false)
                            && !sensorModelView.IsThirdPartyOccSensor))
                {
                    var firstSensor = selectedSensorConnection.SensorModelViewCollection.FirstOrDefault();
                    if (firstSensor == null)
                    {
                        // Showing intermediate state for threwire sensor assignment if selected sensor connection does not have any sensor.
                        return result;
                    }

                    // The limits come from the connection the first sensor is assigned to, and the
                    // first sensor also decides which limit applies.
                    int maxRelaySensorLimit = firstSensor.SensorConnectionAssignedTo.SensorConnectionInfo.MaximumRelaySensorLimit;
                    int maxNonRelaySensorLimit = firstSensor.SensorConnectionAssignedTo.SensorConnectionInfo.MaximumNonRelaySensorLimit;
                    int maxPhotoCellSensorLimit = firstSensor.SensorConnectionAssignedTo.SensorConnectionInfo.MaximumPhotoSensorLimit;
                    int sensorModelViewCount = selectedSensorConnection.SensorModelViewCollection.Count;

                    if (firstSensor.IsOccVacSensor)
                    {
                        // Occupancy or vacancy sensors check the relay or non-relay limit,
                        // depending on the first sensor. The count may equal the limit, and a
                        // limit of 1 never allows sharing. Example: a relay limit of 2 with 2
                        // sensors gives true.
                        if ((firstSensor.CanAssignMoreSensor) &&
                            ((firstSensor.SensorInfo.IsRelay && sensorModelViewCount <= maxRelaySensorLimit &&
                              maxRelaySensorLimit > 1) ||
                             (!firstSensor.SensorInfo.IsRelay && sensorModelViewCount <= maxNonRelaySensorLimit &&
                              maxNonRelaySensorLimit > 1)))
                        {
                            result = true;
                        }
                    }
                    else if (firstSensor.IsOutdoorPhotoCellSensor)
                    {
                        // Outdoor photocell sensors use the same rule with the photocell limit:
                        // more sensors must be allowed, the count may not exceed the limit, and
                        // the limit must be above 1.
                        if (firstSensor.CanAssignMoreSensor &&
                            sensorModelViewCount <= maxPhotoCellSensorLimit && maxPhotoCellSensorLimit > 1)
                        {
                            result = true;
                        }
                    }
                    else if (firstSensor.IsMomentarySwitchSensor)
                    {
                        // Momentary switch sensors allow sharing with no limit check.
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true if the target assignment type is column dependant. Else false.
        /// </summary>
        private bool IsTargetAssignmentTypeColumnDependant(DomainObjectModelViewBase newSelectedRow)
        {
            // Only ShareLink, RetractMasterLink and ProcessorSupply can depend on the column. For
            // these, the result is true unless the new row is a Link. Example: ShareLink with a
            // null row gives true, so no refresh request is published.
            bool IsTargetAssignmentTypeColumnDependant = false;
            if (this.targetAssignmentType == AssignmentTypeEnum.ShareLink ||
                this.targetAssignmentType == AssignmentTypeEnum.RetractMasterLink ||
                this.targetAssignmentType == AssignmentTypeEnum.ProcessorSupply)
            {
                // newSelectedRow will be null in the cases where we do an assignment on header lr marver row
                // so we should konw the target assignment so that we apply the right filter.
                IsTargetAssignmentTypeColumnDependant = newSelectedRow == null || newSelectedRow.ObjectType != ObjectType.Link ? true : false;
            }

            return IsTargetAssignmentTypeColumnDependant;
        }

        /// <summary>
        /// To open assignment window and initialize filter data.
        /// </summary>
        protected virtual void OnPopupOpened(object parameter)
        {
            // The target type is set while SelectedRow still describes the row the popup was
            // opened for. Old selections are cleared before the collection is rebuilt, so stale
            // flags do not show on the refreshed items.
            IsPopupOpened = true;

            //When user want to assign sensors on sensorconneciton that may cause failures,
            //prevent him by setting up proper assignment type
            UpdateTargetAssignmentForAssignmentOnSameInput();

            //There should not be any previoulsy selected devices when assignment window is open
            this.DeselectAllPreviouslySelectedDevices();

            this.UpdateAssignableItemCollection();

            //All the parent areas for the project type of area tree must always be expanded, so that user need not expand the tree manually. This will ensure that previously selected device is always visible to user.   
            //This has to done always, not just for multiple object assignment since assignmenttarget can be switched from a single object to multiple object after assignment window is opened.
            ExpandChildItemsForSelectedFloor();
            // The flag is reset on every open, so a previous assignment does not carry over into
            // the new session.
            IsObjectAssignedOnSelectedRow = false;

            //to initialize checkbox state in window
            RaisePropertyChangedEvent(nameof(this.IsMultipleObjectsSelected));
        }

        /// <summary>
        /// Handler for selecting area/room on assignment window.
        /// </summary>
        /// <param name="uiEventArgs"></param>
        private void OnAreaSelected(UIEventArgs uiEventArgs)
        {
            // The event data must be an AreaModelView; any other type makes the cast throw an
            // InvalidCastException. The view is closed after the area is stored.
            this.SelectedArea = (AreaModelView)((UIEventArgs<Object>)uiEventArgs).Data;
            this.CloseAssignmentView(null);
        }

        /// <summary>
        /// Closing assignment screen when switching the main tab.
        /// </summary>
        /// <param name="tab"></param>
        private void OnApplicationMainTabChanged(ApplicationMainTab tab)
        {
            // Only a switch to the Design tab closes the view; other tabs leave it open.
            if (tab == ApplicationMainTab.Design)
            {
                CloseAssignmentView(null);
            }
        }

        /// <summary>
        /// Handled for the event StartingEditToolbox
        /// </summary>
        /// <param name="args">Event arguments</param>
        private void OnEditToolBoxStart(UIEventArgs args)
        {
            CloseAssignmentView(null);
        }

        /// <summary>
        /// Closing assignment screen when opening other state floor.
        /// </summary>
        /// <param name="args"></param>
        private void OnDesignActionSelected(UIEventArgs<DesignAction> args)
        {
            // The view closes for every design action, but currentUIContext changes only for the
            // three actions listed. FilterCriteriaChanged acts only on events whose context
            // matches currentUIContext.
            CloseAssignmentView(null);
            if (args.Data == DesignAction.DefineEquipment)
            {
                this.currentUIContext = QuantumResiUIContext.DefineEquipment;
            }

            else if (args.Data == DesignAction.DefineControls)
            {
                this.currentUIContext = QuantumResiUIContext.DefineControls;
            }
            else if (args.Data == DesignAction.DefineLinkAssignment)
            {

                this.currentUIContext = QuantumResiUIContext.LinkAssignment;
            }
        }

        /// <summary>
        /// This function stores whether assigned items are shown in the assignment view
        /// </summary>
        /// <param name="args"></param>
        private void SwitchProjectMode(UICommunicationEventArgs args)
        {
            // The event arguments are not read. The current ShowAssigned value is copied into the
            // shared view state.
            ViewStateManager.Instance.IsAssignedItemShownInAssignmentView = this.ShowAssigned;
        }

        /// <summary>
        /// Updating collection on change of DisplayMode of grid.
        /// Example: All Devices to My Favorite
        /// </summary>
        /// <param name="uiEventArgs"></param>
        private void OnFilterCriteriaChanged(UICommunicationEventArgs uiEventArgs)
        {
            // Filter changes are accepted from three contexts when the data is a model view or
            // null.
            if (uiEventArgs.UIContext == QuantumResiUIContext.DefineControls || uiEventArgs.UIContext == QuantumResiUIContext.DefineEquipment || uiEventArgs.UIContext == QuantumResiUIContext.LinkAssignment)
            {
                if (uiEventArgs.Data is ModelViewBase || uiEventArgs.Data == null)
                {
                    FilterCriteriaChanged(uiEventArgs);
                }
            }

            // Bool data from DefineControls or DefineEquipment is routed to SelectedRowChanged.
            // LinkAssignment events with bool data are not handled.
            if ((uiEventArgs.UIContext == QuantumResiUIContext.DefineControls || uiEventArgs.UIContext == QuantumResiUIContext.DefineEquipment) && uiEventArgs.Data is bool)
            {
                SelectedRowChanged(uiEventArgs);
            }
        }

        /// <summary>
        /// Updating collection on change of DisplayMode of grid.
        /// Example: All Devices to My Favorite
        /// </summary>
        /// <param name="uiEventArgs"></param>
        private void FilterCriteriaChanged(UICommunicationEventArgs uiEventArgs)
        {
            DomainObjectModelViewBase newSelectedObject = (uiEventArgs.Data as DomainObjectModelViewBase);
            // Events raised for any other context are ignored.
            if (currentUIContext == uiEventArgs.UIContext)
            {
                this.currentUIContext = uiEventArgs.UIContext;

                // The assignable collection is rebuilt only when the new object needs a different
                // device set. SelectedRow is set before UpdateAssignableItemCollection runs in
                // that branch.
                if (IsAssignableItemsUpdateRequired(newSelectedObject))
                {
                    this.SelectedRow = newSelectedObject;

                    this.UpdateAssignableItemCollection();
                }
                else
                {
                    this.SelectedRow = (newSelectedObject);
                }

                // Clearing lastSelectedObject stops a pick made for the previous row from
                // anchoring a range on the new one.
                lastSelectedObject = null;

                // The deselection and checkbox refresh run only when something was selected.
                if (SelectedAssignableObjects.Count > 0)
                {
                    //deselect all the first
                    DeselectAllPreviouslySelectedDevices();

                    //to initialize checkbox state in window
                    RaisePropertyChangedEvent(nameof(this.IsMultipleObjectsSelected));
                }
                RaisePropertyChangedEvent(nameof(CanAddNewZone));
                RaisePropertyChangedEvent(nameof(SelectedDisplayMode));
            }
        }

        /// <summary>
        /// Determines if the assignable device collection displayed in the grid needs to be updated with devices filtered specific to the new object.
        /// </summary>
        /// <param name="newSelection"></param>
        /// <returns></returns>
        private static bool UpdateRequiredForWirelessSensorsAndLUTELI(DomainObjectModelViewBase newSelection)
        {
            // Only design-tool product builds can require an update here; every other build
            // returns false.
            bool updateRequired = false;
            if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
            {
                // TELNERIA-ELI and Wireless sensors are displayed in the design tool needs update on new selecion border
                updateRequired = (newSelection is DeviceSensorAssociationModelView || newSelection is ContactClosureInputSensorConnectionModelView || newSelection is SensorSensorConnectionAssociationModelView);
            }
            return updateRequired;
        }

        /// <summary>
        /// Returns true only when both selections are sensor connections whose parent is either
        /// absent or a QS ballast enclosure device. Any other pair gives false.
        /// </summary>
        private static bool IsMovingWithinBallastSensorConnections(DomainObjectModelViewBase newSelection, DomainObjectModelViewBase oldSelection)
        {
            bool isNewObjectInASensorConnection = false, isOldObjectInASensorConnection = false;
            if (newSelection is SensorConnectionModelViewBase && oldSelection is SensorConnectionModelViewBase)
            {
                isNewObjectInASensorConnection = newSelection.ParentModelView == null || (newSelection.ParentModelView is EnclosureDeviceModelView && (newSelection.ParentModelView as EnclosureDeviceModelView).EnclosureDeviceType == EnclosureDeviceType.QSBallast);
                isOldObjectInASensorConnection = oldSelection.ParentModelView == null || (oldSelection.ParentModelView is EnclosureDeviceModelView && (oldSelection.ParentModelView as EnclosureDeviceModelView).EnclosureDeviceType == EnclosureDeviceType.QSBallast);
            }
            return isNewObjectInASensorConnection && isOldObjectInASensorConnection;
        }

        /// <summary>
        /// Returns true when the selection moves between a switch leg controller and a link, in
        /// either direction, and the link has a node whose device equals the controller's parent.
        /// Any other pair of types gives false.
        /// </summary>
        private static bool IsMovingWithinESNLinks(DomainObjectModelViewBase newSelection, DomainObjectModelViewBase oldSelection)
        {
            bool isMovingWithinTwoLinks = false;
            SwitchLegControllerModelView oldSwitchlegController = oldSelection as SwitchLegControllerModelView;
            SwitchLegControllerModelView newSwitchlegController = newSelection as SwitchLegControllerModelView;
            LinkModelView oldLink = oldSelection as LinkModelView;
            LinkModelView newLink = newSelection as LinkModelView;
            if (oldSwitchlegController != null && newLink != null)
            {
                isMovingWithinTwoLinks = newLink.LinkNodeModelViewCollection.Any(link => link.DeviceModelView.Equals(oldSwitchlegController.ParentModelView));
            }
            else if (oldLink != null && newSwitchlegController != null)
            {
                isMovingWithinTwoLinks = oldLink.LinkNodeModelViewCollection.Any(link => link.DeviceModelView.Equals(newSwitchlegController.ParentModelView));
            }
            return isMovingWithinTwoLinks;
        }
        #endregion
    }
}
