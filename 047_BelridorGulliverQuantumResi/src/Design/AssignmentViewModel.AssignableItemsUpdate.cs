/*
 * Decides when the assignment popup's lists of assignable items must be rebuilt, rebuilds them
 * area by area through the option filter, patches them in place after each assignment, and expands
 * the logical tree for the chosen floor. IsAssignableItemsUpdateRequired compares a new selection
 * with selectedRow only while isPopupOpened is set, and calls
 * UpdateTargetAssignmentForNewSelection before reading isRefreshRequiredOnTargetAssignmentType. A
 * full rebuild goes from UpdateAssignableItemCollection through LoadAssignableItemsForAllAreas and
 * the recursive PopulateAssignableItemsForAllChildAreas, which clears that refresh flag, down to
 * UpdateAssignableItemsCollectionFromFilter for each area. UpdateAssignableItemsAfterAssignment
 * instead adds or removes single items, choosing by SelectedDisplayMode and by whether the item
 * sits under a zone in a multi-level hierarchy.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class AssignmentViewModel : TreeViewModel
    {
        #region Methods

        /// <summary>
        /// Checking whether the assignble item collection needs to be updated when a new device is selected.
        /// </summary>
        /// <param name="newSelection">new Domain object model view</param>
        /// <returns></returns>
        private bool IsAssignableItemsUpdateRequired(DomainObjectModelViewBase newSelection)
        {
            // Starts false and is returned unchanged while the popup is closed, so no rebuild is
            // asked for when no popup is shown.
            bool isUpdateRequired = false;
            if (isPopupOpened)
            {
                // Snapshot taken before the target type is recomputed, so the final check can tell
                // whether the new selection changed TargetAssignmentType.
                AssignmentTypeEnum targetAssignmentType = TargetAssignmentType;
                // Must run before the flag below is read, because it may change
                // TargetAssignmentType and set isRefreshRequiredOnTargetAssignmentType.
                UpdateTargetAssignmentForNewSelection(newSelection);
                if (isRefreshRequiredOnTargetAssignmentType)
                {
                    // The flag is consumed here so it forces one rebuild only;
                    // PopulateAssignableItemsForAllChildAreas also clears it when a rebuild runs.
                    isRefreshRequiredOnTargetAssignmentType = false;
                    isUpdateRequired = true;
                }
                else if (newSelection != null && selectedRow != null)
                {
                    // These as-casts give null when either selection is not a zone, and the zone
                    // checks below then skip.
                    ZoneControlUIModelView newZone = newSelection as ZoneControlUIModelView;
                    ZoneControlUIModelView selectedZone = selectedRow as ZoneControlUIModelView;

                    // A change of object type asks for a rebuild; with the same type this starts
                    // false and the checks below can only turn it true.
                    isUpdateRequired = newSelection.ObjectType != selectedRow.ObjectType;

                    if (newSelection.ObjectType == selectedRow.ObjectType)
                    {
                        // Moving between a remote and a non-remote enable/disable zone changes
                        // what may be assigned, so the list is rebuilt.
                        if (newSelection.ObjectType == ObjectType.EnableDisableZone && newZone != null && selectedZone != null &&
                           (newZone.IsRemoteZone != selectedZone.IsRemoteZone))
                        {
                            isUpdateRequired = true;
                        }

                        //Update the filtered assignable items collection when changing the zone between slider master and off only when required.
                        if (newZone != null && selectedZone != null)
                        {
                            // The ObjectType test stands in for a type test: both zones are cast
                            // directly, which throws if an object of this type is not a
                            // SliderZoneControlUIModelView.
                            if ((newSelection.ObjectType == ObjectType.SliderZoneControlUI))
                            {
                                SliderZoneControlUIModelView newSliderZone = (SliderZoneControlUIModelView)newZone;
                                SliderZoneControlUIModelView selectedSliderZone = (SliderZoneControlUIModelView)selectedZone;

                                // The XOR is true when exactly one zone is a master slider; for
                                // example master to non-master gives true, two non-master zones
                                // give false. Reselecting the same zone also forces a rebuild.
                                if ((newSliderZone.IsMasterSlider ^ selectedSliderZone.IsMasterSlider) || newSliderZone == selectedSliderZone)
                                {
                                    isUpdateRequired = true;
                                }

                                // A move between an assigned and an unassigned slider zone also
                                // asks for a rebuild, even when both have the same master state.
                                if (newSliderZone.IsZoneAssigned != selectedSliderZone.IsZoneAssigned)
                                {
                                    isUpdateRequired = true;
                                }
                            }
                            //Need to refresh assignable items when moving between palladium used HW-QSPalladiomThermostat zone and non Palladium used HW-QSPalladiomThermostat zone
                            else if (newSelection.ObjectType == ObjectType.ThermostatZone && newZone.ParentControlStationDevice.IsHWQSPalladiomThermostat)
                            {
                                // Set whenever the new thermostat zone's control station is a
                                // HW-QS Palladiom thermostat, whatever the previous zone was.
                                isUpdateRequired = true;
                            }
                        }

                        // Parent devices of the new and current selections; either is null when
                        // the parent is not a DeviceModelViewBase, which sends the code to the
                        // sensor and link checks further down.
                        DeviceModelViewBase newDevice = newSelection.ParentModelView as DeviceModelViewBase;
                        DeviceModelViewBase targetDevice = selectedRow.ParentModelView as DeviceModelViewBase;

                        // Note the names: selectedSensorModelView holds the new selection and
                        // sensorModelView holds the current row.
                        SensorModelView selectedSensorModelView = newSelection as SensorModelView;
                        SensorModelView sensorModelView = selectedRow as SensorModelView;

                        #region QSEQTRAConfigurator (Design)

                        /*
                         * Here, we check if the new device selected is an QSE and the target one is a QSE-TRA or vice versa.
                         * Also, we check if the new device selected is an QSE and the target one is a Palladiom Door Hinge Input or vice versa.
                         * Also, we check if the new device selected is a QSE-TRA and the target one is a Palladiom Door Hinge Input or vice versa
                         */

                        #endregion
                        if (newDevice != null && targetDevice != null)
                        {
                            // In the equipment context the decision rests on the enclosure devices
                            // that own the two selections.
                            if (currentUIContext == QuantumResiUIContext.DefineEquipment)
                            {
                                // True when the new device's enclosure holds any COBBQSE device;
                                // the parent is cast to EnclosureModelView, so a device outside an
                                // enclosure throws here.
                                bool isCOBBQSEAvailable = ((EnclosureModelView)newDevice.ParentModelView).DeviceModelViewCollection.
                                    Any(device => device.EnclosureDeviceInfo.EnclosureDeviceType.Equals(EnclosureDeviceType.COBBQSE));

                                //Checking for QSE to QSE-TRA change
                                bool isUpdateRequiredToAllQSEToQSETRA = newDevice.EnclosureDeviceInfo.EnclosureDeviceType != targetDevice.EnclosureDeviceInfo.EnclosureDeviceType
                                    || (newDevice.EnclosureDeviceInfo.EnclosureDeviceSecondaryType !=
                                        targetDevice.EnclosureDeviceInfo.EnclosureDeviceSecondaryType);

                                // The first term is true when the enclosure device type or
                                // secondary type differs. When both match, a rebuild is still
                                // needed for a door hinge input, a QSE in an enclosure with a
                                // COBBQSE, or a QSETRA/QSETRA2, but only when the device instance
                                // differs.
                                if (isUpdateRequiredToAllQSEToQSETRA || newDevice.EnclosureDeviceInfo.EnclosureDeviceType ==
                                           EnclosureDeviceType.PalladiomDoorHingeInput ||
                                           ((isCOBBQSEAvailable && newDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSE)
                                        || newDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSETRA
                                        || newDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSETRA2))
                                {
                                    // Example: two outputs of the same QSETRA leave the flag
                                    // false, while moving from one QSETRA to another QSETRA sets
                                    // it true because newDevice != targetDevice.
                                    if (!isUpdateRequiredToAllQSEToQSETRA)
                                    {
                                        isUpdateRequiredToAllQSEToQSETRA = (newDevice != targetDevice) && (newDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PalladiomDoorHingeInput ||
                                                                                                           (isCOBBQSEAvailable && newDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSE) ||
                                                                                                           newDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSETRA ||
                                                                                                           newDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSETRA2);
                                    }
                                }

                                //Checking for power panel to power panel
                                if (isUpdateRequiredToAllQSEToQSETRA || (((EnclosureModelView)newDevice.ParentModelView).EnclosureType.IsAPowerPanel() &&
                                    ((EnclosureModelView)targetDevice.ParentModelView).EnclosureType.IsAPowerPanel() &&
                                                                         IsUpdateRequiredForPanels(newSelection, selectedRow)))
                                {
                                    // Set by the enclosure device check above, or when both
                                    // enclosures are power panels and IsUpdateRequiredForPanels
                                    // finds a TVM limit difference.
                                    isUpdateRequired = true;
                                }

                                // Wireless sensor and LUTELI lists depend on the device, so a
                                // device change asks for a rebuild unless the move stays within
                                // ballast sensor connections.
                                if (newDevice != targetDevice && UpdateRequiredForWirelessSensorsAndLUTELI(newSelection) && !IsMovingWithinBallastSensorConnections(newSelection, selectedRow))
                                {
                                    isUpdateRequired = true;
                                }

                                // Both casts hold by type because the object types were found
                                // equal above; this compares whether each controller has a sensor
                                // connection.
                                if (newSelection.ObjectType == ObjectType.SwitchLegController && IsUpdateRequiredForAssignSensorOnBallast((SwitchLegControllerModelView)newSelection, (SwitchLegControllerModelView)selectedRow))
                                {
                                    isUpdateRequired = true;
                                }

                                if (newSelection.ObjectType == ObjectType.SwitchLegController)
                                {
                                    // Both selections are switch-leg controllers here, and their
                                    // parents are read to compare their communications master link
                                    // nodes.
                                    var newSwitchLegController = newSelection as SwitchLegControllerModelView;
                                    var selectedSwitchLegController = selectedRow as SwitchLegControllerModelView;
                                    var newParent = newSwitchLegController.ParentModelView as DeviceModelViewBase;
                                    var selectedParent = selectedSwitchLegController.ParentModelView as DeviceModelViewBase;

                                    // A DRP module CCO assignment on either side forces a rebuild,
                                    // and the link-node check is then skipped.
                                    if (newSwitchLegController.IsDRPModuleCCOAssignment || selectedSwitchLegController.IsDRPModuleCCOAssignment)
                                    {
                                        //If it is a DRP, always refresh the assignables
                                        isUpdateRequired = true;
                                    }
                                    else if (newParent.LinkNodeOnCommunicationsMasterDevice != null && selectedParent.LinkNodeOnCommunicationsMasterDevice != null &&
                                  newParent.LinkNodeOnCommunicationsMasterDevice.LinkAssignedTo != selectedParent.LinkNodeOnCommunicationsMasterDevice.LinkAssignedTo)
                                    {
                                        // When the communications master links differ, refresh so that the
                                        // palladiom thermostats available for assignment are shown.
                                        isUpdateRequired = true;
                                    }
                                }
                                // Both devices are third-party devices; a change in Palladiom
                                // thermostat controller status, or in HVAC zone configuration for
                                // residential HVAC, asks for a rebuild.
                                if (newDevice is ThirdPartyDeviceModelView && targetDevice is ThirdPartyDeviceModelView)
                                {
                                    ThirdPartyDeviceModelView newThirdPartyDevice = newDevice as ThirdPartyDeviceModelView;
                                    ThirdPartyDeviceModelView selectedThirdPartyDevice = targetDevice as ThirdPartyDeviceModelView;

                                    if (newThirdPartyDevice.IsPalladiomThermostatController != selectedThirdPartyDevice.IsPalladiomThermostatController)
                                    {
                                        isUpdateRequired = true;
                                    }
                                    else if (newThirdPartyDevice.IsResidentialHVAC &&
                                        newThirdPartyDevice.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType != selectedThirdPartyDevice.ThirdPartyHVACPropertiesModelView.ZoneConfigurationType)
                                    {
                                        // specify single or dual zone
                                        isUpdateRequired = true;
                                    }
                                }
                            }
                            else if (currentUIContext == QuantumResiUIContext.DefineControls)
                            {
                                //To hanlde multiple location change for all device types here (presently Third Party to Non Third Party Device change / vice versa)
                                if (newDevice.ControlStationDeviceInfo != null && targetDevice.ControlStationDeviceInfo != null)
                                {
                                    // In the controls context a change of control-station device
                                    // type or device class asks for a rebuild; devices without
                                    // ControlStationDeviceInfo skip this.
                                    if (newDevice.ControlStationDeviceInfo.ControlStationDeviceType != targetDevice.ControlStationDeviceInfo.ControlStationDeviceType ||
                                        newDevice.ControlStationDeviceInfo.DeviceClassType != targetDevice.ControlStationDeviceInfo.DeviceClassType)
                                    {
                                        isUpdateRequired = true;
                                    }
                                }
                                // Between two LPDA engravable devices the zones are compared by
                                // whether their assigned switch-leg controllers are triac
                                // controllers.
                                if (newDevice.ControlStationDeviceInfo != null && targetDevice.ControlStationDeviceInfo != null &&
                                    newDevice.ControlStationDeviceInfo.DeviceClassType == DeviceClass.LPDAEngravableDevice &&
                                    targetDevice.ControlStationDeviceInfo.DeviceClassType == DeviceClass.LPDAEngravableDevice)
                                {
                                    // Both zones and both assigned controllers must exist; if
                                    // either is missing, the triac check is skipped.
                                    if (newZone != null && selectedZone != null)
                                    {
                                        if (newZone.AssignedSwitchLegControllerModelView != null &&
                                            selectedZone.AssignedSwitchLegControllerModelView != null &&
                                            newZone.AssignedSwitchLegControllerModelView.SwitchLegControllerInfo.IsTriacSwitchLegController !=
                                            selectedZone.AssignedSwitchLegControllerModelView.SwitchLegControllerInfo.IsTriacSwitchLegController)
                                        {
                                            isUpdateRequired = true;
                                        }
                                    }
                                }
                                //To handle Wireless sensor and CCI Link N USB assignment
                                if (newDevice != targetDevice && UpdateRequiredForWirelessSensorsAndLUTELI(newSelection) && !IsMovingWithinBallastSensorConnections(newSelection, selectedRow))
                                {
                                    isUpdateRequired = true;
                                }
                                //To handle Button Group assignment
                                if (newDevice != targetDevice && newSelection is ButtonGroupModelView)
                                {
                                    isUpdateRequired = true;
                                }
                            }
                        }
                        else if (sensorModelView != selectedSensorModelView && selectedSensorModelView.IsOutdoorPhotoCellSensor)
                        {
                            /*
                             * VSTS 258896: If Outdoor photocell sensor is the new selection, refresh the assignables.
                             * This is specifically required to handle the scenario where we click on any non-enclosure device, and the outdoor photocell
                             * sensor is shown as greyed out.
                             * Conclusion: When the new selected sensor is the outdoor photocell sensor, always refresh. Refresh won't cause a big issue
                             * as we don't have several outdoor photocell sensors
                             */

                            isUpdateRequired = true;
                        }
                        else if (newSelection.ObjectType == ObjectType.Link)
                        {
                            // Both casts rely on equal object types; a LinkDevice object that is
                            // not a LinkModelView would throw here.
                            LinkModelView oldLinkDevice = (LinkModelView)selectedRow;
                            LinkModelView newLinkDevice = (LinkModelView)newSelection;

                            // Different link types offer different assignables, which is the first
                            // case checked.
                            if (newLinkDevice.LinkType != oldLinkDevice.LinkType)
                            {
                                //If LinkType are different, we have to refresh the assignable collection
                                isUpdateRequired = true;
                            }
                            else if (newLinkDevice.LinkType == LinkType.LinkNode && newLinkDevice.OwnerLinkNode != null && oldLinkDevice.OwnerLinkNode != null)
                            {
                                // For link nodes, the owners' master devices are compared; a
                                // rebuild follows when only one of them is a HW-QS Palladiom
                                // thermostat, or when the new one is.
                                if ((newLinkDevice.OwnerLinkNode.DeviceModelView is DeviceModelViewBase newMasterDevice && oldLinkDevice.OwnerLinkNode.DeviceModelView is DeviceModelViewBase oldMasterDevice && newMasterDevice.IsHWQSPalladiomThermostat != oldMasterDevice.IsHWQSPalladiomThermostat) ||
                                     (newLinkDevice.OwnerLinkNode.DeviceModelView is DeviceModelViewBase newMasterPalladiumDevice && newMasterPalladiumDevice.IsHWQSPalladiomThermostat))
                                {
                                    // When switching from no palladiom to palladiom or vice versa, or when the
                                    // master device is a palladiom thermostat, we will need to refresh our assignables
                                    isUpdateRequired = true;
                                }
                            }
                        }
                    }
                    else if ((IsMultiLevelHierarchyUsed() && !isUpdateRequired) || IsMovingWithinBallastSensorConnections(newSelection, selectedRow) || IsMovingWithinESNLinks(newSelection, selectedRow))
                    {
                        // Here the object types differ, so isUpdateRequired is already true and
                        // the hierarchy term cannot hold; the rebuild is skipped only for moves
                        // within ballast sensor connections or ESN links.
                        isUpdateRequired = false;
                    }
                    else
                    {
                        // Any other change of object type rebuilds the list.
                        isUpdateRequired = true;
                    }
                }
                else if (newSelection != null || selectedRow != null)
                {
                    // Reached when exactly one of the two selections is null, such as a first
                    // selection or a cleared one; that always asks for a rebuild.
                    isUpdateRequired = true;
                }

                // A final override: a changed target type, or any different selection while
                // targeting thermostats, rebuilds whatever the checks above decided.
                if (TargetAssignmentType != targetAssignmentType || (newSelection != selectedRow && TargetAssignmentType == AssignmentTypeEnum.Thermostats))
                {
                    isUpdateRequired = true;
                }
            }
            // Always false when the popup is closed.
            return isUpdateRequired;
        }

        /// <summary>
        /// Compares the sensor-connection state of two switch-leg controllers, and only for
        /// Multiple, Zones and Unknown targets; every other target gives false.
        /// </summary>
        private bool IsUpdateRequiredForAssignSensorOnBallast(SwitchLegControllerModelView newSelection, SwitchLegControllerModelView oldSelection)
        {
            bool isUpdateRequired = false;
            if (this.TargetAssignmentType == AssignmentTypeEnum.Multiple || this.TargetAssignmentType == AssignmentTypeEnum.Zones || this.TargetAssignmentType == AssignmentTypeEnum.Unknown)
            {
                // True when exactly one of the two controllers has a sensor connection under the
                // current target type.
                isUpdateRequired = InputOutputOptionFilter.SwitchLegControllerHaveSensorConnection(newSelection, this.targetAssignmentType) != InputOutputOptionFilter.SwitchLegControllerHaveSensorConnection(oldSelection, this.targetAssignmentType);
            }
            return isUpdateRequired;
        }

        /// <summary>
        /// Checks if two power panel are belongs to the same TVM value or not.
        /// </summary>
        /// <param name="newSelection"></param>
        /// <param name="oldSelection"></param>
        /// <returns></returns>
        private bool IsUpdateRequiredForPanels(DomainObjectModelViewBase newSelection, DomainObjectModelViewBase oldSelection)
        {
            // False unless both selections are switch-leg controllers; their parents are then cast
            // to EnclosureDeviceModelView and the enclosures to EnclosureModelView.
            bool isUpdateRequired = false;
            var newSwitchLegController = newSelection as SwitchLegControllerModelView;
            var targetSwitchLegController = oldSelection as SwitchLegControllerModelView;
            if (newSwitchLegController != null && targetSwitchLegController != null)
            {
                EnclosureDeviceModelView targetDevice = (EnclosureDeviceModelView)oldSelection.ParentModelView;
                EnclosureDeviceModelView newDevice = (EnclosureDeviceModelView)newSelection.ParentModelView;
                // TVM counts come from the panel position of each device and the controller's
                // output number.
                var targetTVMValue = PowerPanelCalculator.GetTVMCountForPanel(targetDevice.Position, targetSwitchLegController.OutputNumber);
                var newTVMValue = PowerPanelCalculator.GetTVMCountForPanel(newDevice.Position, newSwitchLegController.OutputNumber);
                var maximumTVMCountForTarget = ((EnclosureModelView)targetDevice.ParentModelView).MaximumTVMCount;
                var maximumTVMCountForNew = ((EnclosureModelView)newDevice.ParentModelView).MaximumTVMCount;

                // With equal maximums, this is true when exactly one count exceeds the maximum.
                // Example: maximum 4, target 3, new 5 gives 3<=4 and 4<5, so true; counts 3 and 2
                // give false.
                if (maximumTVMCountForTarget == maximumTVMCountForNew && (targetTVMValue <= maximumTVMCountForNew && maximumTVMCountForNew < newTVMValue
                                                                         || (newTVMValue <= maximumTVMCountForNew && maximumTVMCountForNew < targetTVMValue)))
                {
                    isUpdateRequired = true;
                }
                else if (maximumTVMCountForTarget != maximumTVMCountForNew)
                {
                    // Enclosures with different maximum TVM counts always ask for a rebuild.
                    isUpdateRequired = true;
                }
            }

            return isUpdateRequired;
        }

        /// <summary>
        /// Update asssignable item collection for the selected row.
        /// </summary>
        protected virtual void UpdateAssignableItemCollection()
        {
            // Thermostat targets get a narrowed list when the selected row is a contact closure
            // input connection carrying an occupancy/vacancy sensor.
            if (TargetAssignmentType == AssignmentTypeEnum.Thermostats && SelectedRow != null)
            {
                ContactClosureInputSensorConnectionModelView contactClosureInputSensorConnectionModelView = SelectedRow as ContactClosureInputSensorConnectionModelView;

                if (contactClosureInputSensorConnectionModelView != null && contactClosureInputSensorConnectionModelView.SensorModelViewCollection.Count > 0)
                {
                    if (contactClosureInputSensorConnectionModelView.SensorModelViewCollection.Any(sensorModelView => sensorModelView.IsOccVacSensor))
                    {
                        // Only the first sensor's area is used, even when several sensors sit on
                        // the connection.
                        AreaModelView areaModelView = contactClosureInputSensorConnectionModelView.SensorModelViewCollection[0].AreaModelView;
                        // The area is filled before the root list is replaced, so the single area
                        // shown already holds its filtered items.
                        LoadAssignableItemsForArea(areaModelView);

                        // The root list is replaced by a new collection holding just that area,
                        // which hides every other area for this selection.
                        RootAreaModelView.AssignableItemsCollection = new System.Collections.ObjectModel.ObservableCollection<object>();
                        RootAreaModelView.AssignableItemsCollection.Add(areaModelView);

                        return;
                    }
                }

                // Without a qualifying sensor connection, the thermostat target falls back to the
                // full load.
                LoadAssignableItemsForAllAreas();
                return;
            }
            LoadAssignableItemsForAllAreas();
            return;
        }

        protected void LoadAssignableItemsForAllAreas()
        {
            // The root list gets every top-level area first; each area under the application's
            // selected root is then filled recursively.
            RootAreaModelView.AssignableItemsCollection = new System.Collections.ObjectModel.ObservableCollection<object>(RootAreaModelView.AreaModelViewCollection.OfType<Object>());
            foreach (var areaModelView in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection)
            {
                LoadAssignableItemsForArea(areaModelView);
            }
        }
        /// <summary>
        /// Overridable hook; the base version fills the area and all its descendants.
        /// </summary>
        protected virtual void LoadAssignableItemsForArea(AreaModelView area)
        {
            PopulateAssignableItemsForAllChildAreas(area);
        }

        /// <summary>
        /// Update assignable item collection for all the job Areas.
        /// </summary>
        /// <param name="area"></param>
        protected void PopulateAssignableItemsForAllChildAreas(AreaModelView area)
        {
            // Clearing the flag here means a rebuild that has just run does not make the next
            // selection check force another one.
            isRefreshRequiredOnTargetAssignmentType = false;

            // Leaf areas are filtered and their descendant-exists state is refreshed; other areas
            // are filtered and then each child area is handled the same way, depth first.
            if (area != null && area.IsLeaf)
            {
                UpdateAssignableItemsCollectionFromFilter(area);
                UpdateDescendantAssignableObjectExist(area);
            }
            else
            {
                UpdateAssignableItemsCollectionFromFilter(area);
                foreach (AreaModelView areaModelView in area.AreaModelViewCollection)
                {
                    PopulateAssignableItemsForAllChildAreas(areaModelView);
                }
            }
        }

        /// <summary>
        /// Update the assignable item collection from filtered collection.
        /// </summary>
        /// <param name="area"></param>
        protected void UpdateAssignableItemsCollectionFromFilter(AreaModelView area)
        {
            // Joins every non-null collection that CommonFilter returns for this area, display
            // mode, selected row and target type, keeping their order.
            List<object> assignableItemsCollection = new List<object>();

            var filterArgs = new FilterArgs(area, SelectedDisplayMode, SelectedRow, TargetAssignmentType);
            foreach (CollectionContainer filteredItem in InputOutputOptionFilter.GenericFilter.CommonFilter(filterArgs))
            {
                if (filteredItem.Collection != null)
                {
                    assignableItemsCollection.AddRange(filteredItem.Collection.OfType<object>());
                }
            }

            // The area gets a new ObservableCollection instance rather than an in-place change of
            // the old one.
            area.AssignableItemsCollection = new System.Collections.ObjectModel.ObservableCollection<object>(assignableItemsCollection);
        }

        /// <summary>
        /// Updates assignable items collection after each assignment.
        /// </summary>
        /// <param name="uiEventArgs"></param>
        private void UpdateAssignableItemsAfterAssignment(UICommunicationEventArgs uiEventArgs)
        {
            // Does nothing while the popup is closed, matching the rebuild check.
            if (isPopupOpened)
            {
                //Single assignable items can also be passed from other views.
                List<DomainObjectModelViewBase> assignableItems = uiEventArgs.Data as List<DomainObjectModelViewBase>;
                // Data may hold a list or a single item; a single item is wrapped so both cases
                // share the loop below.
                if (assignableItems == null)
                {
                    assignableItems = new List<DomainObjectModelViewBase>();
                    DomainObjectModelViewBase singleAssignableItem = uiEventArgs.Data as DomainObjectModelViewBase;
                    assignableItems.Add(singleAssignableItem);
                }

                foreach (DomainObjectModelViewBase assignableItem in assignableItems)
                {
                    // Non-null only when the assigned item is itself an area, which is handled
                    // through its parent areas rather than a single list.
                    AreaModelView newAreaModelView = assignableItem as AreaModelView;
                    AreaModelView areaModelView = GetParentAreaModelView(assignableItem);
                    bool canRemoveFromAssignableItems = CanRemoveFromAssignableItems(assignableItem);
                    IZonableModelView zonable = assignableItem as IZonableModelView;

                    // Worked out once per item before the display-mode checks, which both use it.
                    bool isMultiLevelHierarchyUsed = IsMultiLevelHierarchyUsedForLoad(assignableItem, areaModelView);

                    // In UnassignedCompatible mode an assigned item leaves the list when
                    // CanRemoveFromAssignableItems allows it and it is listed in its area or shown
                    // under a zone hierarchy.
                    if ((SelectedDisplayMode == AssignmentDisplayMode.UnassignedCompatible && (areaModelView.AssignableItemsCollection.Contains(assignableItem) || isMultiLevelHierarchyUsed || IsMultiLevelHierarchyUsed())) && canRemoveFromAssignableItems)
                    {
                        if (newAreaModelView != null)
                        {
                            RemoveParentAreaIfNoAssignableChilAreaExist(assignableItem);
                        }
                        else
                        {
                            if (isMultiLevelHierarchyUsed)
                            {
                                // Items shown under a zone are removed from that zone, and the
                                // zone leaves the area once it is empty.
                                RemoveLoadFromZoneAndParentArea(zonable, areaModelView);
                            }
                            else
                            {
                                areaModelView.AssignableItemsCollection.Remove(assignableItem);
                            }
                        }

                        // Refreshed after each removal so the area's descendant flag matches its
                        // new contents.
                        UpdateDescendantAssignableObjectExist(areaModelView);
                    }
                    else if (SelectedDisplayMode == AssignmentDisplayMode.AdvancedDisplay && !AssignmentHelper.IsInfraredSensorOfCeilingDevice(assignableItem) &&
                             !areaModelView.AssignableItemsCollection.Contains(assignableItem))
                    {
                        // In AdvancedDisplay mode a newly assigned item is added unless it is a
                        // ceiling device's infrared sensor or its area already lists it.
                        if (newAreaModelView != null)
                        {
                            AddParentAreaIfAssignableChilAreaExist(assignableItem);
                        }
                        else
                        {//To handle QS Wireless to QP/Shades and to Roller shade
                            // Loads with a zone are added under that zone when a hierarchy is in
                            // use; otherwise they go straight into the area list.
                            if ((isMultiLevelHierarchyUsed || IsMultiLevelHierarchyUsed()) && zonable != null && zonable.AssociatedZone != null)
                            {
                                AddLoadToZoneAndArea(zonable, areaModelView);
                            }
                            else
                            {
                                areaModelView.AssignableItemsCollection.Add(assignableItem);
                            }
                        }

                        UpdateDescendantAssignableObjectExist(areaModelView);
                        // Raised so views bound to SelectedRow refresh after the list changes.
                        RaisePropertyChangedEvent("SelectedRow");
                    }

                    // Runs in both display modes: a removable item also leaves the area's filtered
                    // list.
                    if (areaModelView.FilteredAssignableObjectCollection.Contains(assignableItem) && canRemoveFromAssignableItems)
                    {
                        areaModelView.FilteredAssignableObjectCollection.Remove(assignableItem);
                        RaisePropertyChangedEvent("SelectedRow");
                    }
                }
            }
        }

        /// <summary>
        /// This method expands the childs in logical view pane when we open the selected floor.
        /// </summary>
        private void ExpandChildItemsForSelectedFloor()
        {
            // Runs only on a fresh application instance of a residential project; the flag is
            // cleared afterwards even when no area is selected, so later calls do nothing.
            if (IsFreshApplicationInstanceCreated && GulliverConfiguration.Instance.ProductType == ProductType.ResidentialProject)
            {
                if (this.SelectedArea != null)
                {
                    // The first '>'-separated path segment names the top-level area; for "Floor
                    // 1>Kitchen" the area named "Floor 1" and every area beneath it are expanded.
                    string[] areaNamesArray = this.SelectedArea.FullPathWithoutAreaWithAngleSeparator.Split('>');
                    foreach (var item in ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection)
                    {
                        if (item != null && item.Name.Equals(areaNamesArray[0]))
                        {
                            // IsExpanded is indexed by UI context, so the expansion applies only
                            // to the current context.
                            item.IsExpanded[this.UIContext] = true;
                            ExpandAreaAndChildAreas(item);
                        }
                    }
                }
                IsFreshApplicationInstanceCreated = false;
            }
        }

        /// <summary>
        /// This method expands the childs in logical view pane when we open the selected floor.
        /// </summary>
        /// <param name="selectedFloor"></param>
        private void ExpandAreaAndChildAreas(AreaModelView selectedFloor)
        {
            // Expands every descendant depth first, not only the path to the selected area.
            if (selectedFloor.AreaModelViewCollection != null && selectedFloor.AreaModelViewCollection.Count > 0)
            {
                foreach (AreaModelView item in selectedFloor.AreaModelViewCollection)
                {
                    item.IsExpanded[this.UIContext] = true;

                    if (item.AreaModelViewCollection != null && item.AreaModelViewCollection.Count > 0)
                    {
                        ExpandAreaAndChildAreas(item);
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the assigned item is shown in a multi level hierarchy in the given area.
        /// </summary>
        /// <param name="assignedItem">newly assigned object model view</param>
        /// <param name="area">area of the assigned item</param>
        /// <returns>Returns true or false</returns>
        private bool IsMultiLevelHierarchyUsedForLoad(DomainObjectModelViewBase assignedItem, AreaModelView area)
        {
            // Decides whether the item is shown under a zone rather than directly in the area,
            // which picks how it is added or removed.
            bool isMultiLevelHierarchyUsed = false;

            switch (assignedItem.ObjectType)
            {
                case ObjectType.SwitchLeg:
                case ObjectType.SwitchLegGroup:
                    var item = assignedItem as SwitchLegModelView;
                    // A switch leg counts as nested when it has an area and a zone and the area's
                    // list holds that zone.
                    isMultiLevelHierarchyUsed = item.AreaModelView != null && item.AssociatedZone != null && area.AssignableItemsCollection.Contains(item.AssociatedZone);
                    break;
                case ObjectType.Emitter:
                case ObjectType.EmitterGroup:
                    // Emitters and emitter groups always count as nested.
                    isMultiLevelHierarchyUsed = true;
                    break;
                case ObjectType.Zone:
                case ObjectType.ZoneGroup:
                    ZoneModelView zoneModelView = assignedItem as ZoneModelView;
                    // A zone counts when it has a non-empty list of assignable switch legs.
                    isMultiLevelHierarchyUsed = zoneModelView != null &&
                             (zoneModelView.AssignableSwitchLegModelViewCollection != null && zoneModelView.AssignableSwitchLegModelViewCollection.Count > 0);
                    break;
            }

            // This is mainly to remove the SLs when we are removing one individual SL/Zone instead of the whole group
            if (this.TargetAssignmentType == AssignmentTypeEnum.IndividualSwitchLeg)
            {
                // For individual switch-leg targets every item is treated as flat, so single legs
                // are added to or removed from the area list directly.
                isMultiLevelHierarchyUsed = false;
            }
            return isMultiLevelHierarchyUsed;
        }

        /// <summary>
        /// Checks to see if the object has a multi level hierarchy.
        /// </summary>
        /// <param name="assignedItem"></param>
        /// <returns></returns>
        private static bool IsMultiLevelHierarchyUsedForSwitchLegForSelection(DomainObjectModelViewBase assignedItem)
        {
            // True only for a switch leg whose zone has a non-empty assignable switch-leg list;
            // other objects give false.
            SwitchLegModelView switchLegModelView = assignedItem as SwitchLegModelView;

            return switchLegModelView != null && (switchLegModelView.AssociatedZone != null && switchLegModelView.AssociatedZone.AssignableSwitchLegModelViewCollection != null && switchLegModelView.AssociatedZone.AssignableSwitchLegModelViewCollection.Count > 0);
        }

        private static void RemoveLoadFromZoneAndParentArea(IZonableModelView zonable, AreaModelView parentAreaModelView)
        {
            // Items without a zone are left untouched.
            if (zonable != null && zonable.AssociatedZone != null)
            {
                // Chroma zones keep emitters; every other zone is handled as holding switch legs,
                // and the item is cast to match.
                ChromaZoneModelView chromaZone = zonable.AssociatedZone as ChromaZoneModelView;
                if (chromaZone != null)
                {
                    if (chromaZone.AssignableEmitterModelViewCollection != null)
                    {
                        chromaZone.AssignableEmitterModelViewCollection.Remove((EmitterModelView)zonable);

                        // The zone leaves the area only once its last emitter is removed and a
                        // parent area was given.
                        if (parentAreaModelView != null && !chromaZone.AssignableEmitterModelViewCollection.Any())
                        {
                            RemoveZoneFromAreaCollection(chromaZone, parentAreaModelView);
                        }
                    }
                }
                else
                {
                    RemoveSwitchLegFromZoneAndParentArea((SwitchLegModelView)zonable, parentAreaModelView);
                }
            }
        }

        private static void RemoveSwitchLegFromZoneAndParentArea(SwitchLegModelView switchLeg, AreaModelView parentAreaModelView)
        {
            // The zone is not null-checked; callers pass only switch legs whose zone is set.
            var zone = switchLeg.AssociatedZone;
            // The leg is removed from both the assignable list and the display-option list when
            // present.
            if (zone.AssignableSwitchLegModelViewCollection != null && zone.AssignableSwitchLegModelViewCollection.Contains(switchLeg))
            {
                zone.AssignableSwitchLegModelViewCollection.Remove(switchLeg);
            }

            if (zone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection != null && zone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Contains(switchLeg))
            {
                zone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.Remove(switchLeg);
            }

            // Example: a zone with two legs stays after the first removal; after the second, it is
            // removed from the area.
            if (parentAreaModelView != null && zone.AssignableSwitchLegModelViewCollection != null && zone.AssignableSwitchLegModelViewCollection.Count == 0)
            {
                RemoveZoneFromAreaCollection(zone, parentAreaModelView);
            }

            // An empty list is set to null whether or not a parent area was given, so later checks
            // find no list rather than an empty one.
            if (zone.AssignableSwitchLegModelViewCollection != null && zone.AssignableSwitchLegModelViewCollection.Count == 0)
            {
                zone.AssignableSwitchLegModelViewCollection = null;
            }
        }
        #endregion
    }
}
