/*
 * Carries out the assign step for the selected enclosure or device. AssignItems looks only at the
 * first item's object type and hands the whole list, filtered to that type, to a routine for that
 * type. The sensor, keypad and temperature-sensor helpers work on the pending object held in
 * SensorToBeAssigned or ControlStationDeviceToBeAssigned, and use the view model's selection
 * fields for the placeholder, device assignment, switch leg controller and temperature-sensor
 * association. After a success, most of them call SelectNextAssignment so the selection moves to
 * the next free slot. Business-rule failures arrive as PreValidationException, and each routine
 * either turns them into a flag, shows them in an error dialog, or rethrows them.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Assigns sensor without selecting next row.
        /// </summary>
        void AssignSensorWithoutSelectingNextRow()
        {
            // Starts from the placeholder the user selected, but the branches below may replace it
            // with another free slot on the same enclosure.
            var compatibleWiredDevicePlaceholder = this.selectedWiredDevicePlaceHolder;
            try
            {
                // Emergency lighting interface sensors go into a device sensor association instead
                // of a sensor connection, so they get their own search and assignment path.
                if (this.SensorToBeAssigned != null && this.SensorToBeAssigned.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingInterface)
                {
                    // The selected placeholder can be used only if it has an association that is
                    // still empty. If it has no association, or its association already holds a
                    // sensor, the code searches the enclosure for one that is free.
                    if (compatibleWiredDevicePlaceholder.DeviceSensorAssociationModelView == null || (compatibleWiredDevicePlaceholder.DeviceSensorAssociationModelView != null && compatibleWiredDevicePlaceholder.DeviceSensorAssociationModelView.AssociatedSensor != null))
                    {
                        // FirstOrDefault on these key/value pairs gives a default pair when
                        // nothing matches, and its Value is then null. The null check below relies
                        // on this to skip the assignment.
                        compatibleWiredDevicePlaceholder = this.SelectedEnclosureModelView.InputSensorConnections.FirstOrDefault(wiredHolder => ((wiredHolder.Value.DeviceSensorAssociationModelView != null) && (wiredHolder.Value.DeviceSensorAssociationModelView.AssociatedSensor == null))).Value;
                    }

                    // Assign only if an available emergency lighting interface sensor placeholder was found.
                    if (compatibleWiredDevicePlaceholder != null)
                    {
                        this.AssignEmergencyLightingInterfaceToDeviceSensorAssociation(compatibleWiredDevicePlaceholder.DeviceSensorAssociationModelView, this.SensorToBeAssigned);
                    }
                }
                else if (this.SensorToBeAssigned != null)
                {
                    // The selected placeholder is replaced when it has no sensor connection, when
                    // its connection type shares no bit with the sensor's type flags, or when it
                    // already holds a sensor.
                    if (compatibleWiredDevicePlaceholder.SensorConnectionModelViewBase == null || (compatibleWiredDevicePlaceholder.SensorConnectionModelViewBase.SensorConnectionDetailInfo.SensorTypes & this.SensorToBeAssigned.SensorInfo.SensorTypes) <= 0 || compatibleWiredDevicePlaceholder.SensorModelViewCollection.Count != 0)
                    {
                        // Case: Two RJ45 on same row. Assigning Sensor from WD to RJ45 connector, user is annoyed to find unused rows sandwiched between.
                        var selectedPlaceholderIndex = this.SelectedEnclosureModelView.InputSensorConnections.IndexOf(SelectedEnclosureModelView.InputSensorConnections.FirstOrDefault(wiredHolder => (wiredHolder.Value.SensorConnectionModelViewBase == compatibleWiredDevicePlaceholder.SensorConnectionModelViewBase)));
                        // Searches in rotation, starting just after the selected row and wrapping
                        // around to it. With four connections and the selected one at index 1, the
                        // order is 2, 3, 0, 1. If IndexOf returns -1, Skip(0) followed by Take(0)
                        // searches the list from the start.
                        compatibleWiredDevicePlaceholder = (from wiredHolder in SelectedEnclosureModelView.InputSensorConnections.Skip(selectedPlaceholderIndex + 1).Concat(SelectedEnclosureModelView.InputSensorConnections.Take(selectedPlaceholderIndex + 1))
                                                            where (wiredHolder.Value.SensorConnectionModelViewBase != null) && ((wiredHolder.Value.SensorConnectionModelViewBase.SensorConnectionDetailInfo.SensorTypes & this.SensorToBeAssigned.SensorInfo.SensorTypes) > 0) && (wiredHolder.Value.SensorModelViewCollection.Count == 0)
                                                            select wiredHolder).FirstOrDefault<KeyValuePair<object, WiredDevicePlaceholder>>().Value;
                    }

                    // Assign only if an available sensor placeholder was found.
                    if (compatibleWiredDevicePlaceholder != null)
                    {
                        // Reached only when a connection was found whose type flags overlap the
                        // sensor's flags and which holds no sensors yet.
                        this.AssignSensorToSensorConnection(compatibleWiredDevicePlaceholder, this.SensorToBeAssigned);
                    }
                }
            }
            catch (PreValidationException)
            {
                // The rule failure is not shown here. It only clears the flag that reports whether
                // every object was placed, and the caller keeps going.
                this.areAllObjectsAssigned = false;
            }
            finally
            {
                // The pending sensor is always cleared, whether the assignment succeeded, found no
                // slot, or failed a rule, so it cannot be assigned a second time by mistake.
                this.SensorToBeAssigned = null;
            }
        }

        /// <summary>
        /// Assigns the sensor to ballast on switch leg accessor.
        /// </summary>
        /// <param name="selectedEnclosureAssignment">The selected enclosure assignment.</param>
        /// <returns><c>true</c> if operation is successful, <c>false</c> otherwise</returns>
        private bool AssignSensorToBallastOnSwitchLegAccessor(EnclosureAssignment selectedEnclosureAssignment)
        {
            // Stays false when the assignment is null, when the target type is none of the three
            // sensor kinds below, or when AssignSensor throws before the flag is set.
            var isSuccess = false;
            // With a null assignment nothing is attempted, and SensorToBeAssigned is left
            // unchanged.
            if (selectedEnclosureAssignment != null)
            {
                try
                {
                    // The target assignment type picks which of the enclosure assignment's three
                    // sensor connections receives the pending sensor.
                    switch (this.TargetAssignmentType)
                    {
                        case AssignmentTypeEnum.OccupancySensor:
                            selectedEnclosureAssignment.OccupancySensorConnection.AssignSensor(this.SensorToBeAssigned);
                            isSuccess = true;
                            break;
                        case AssignmentTypeEnum.Photosensor:
                            selectedEnclosureAssignment.DaylightSensorConnection.AssignSensor(this.SensorToBeAssigned);
                            isSuccess = true;
                            break;
                        case AssignmentTypeEnum.InfraredZoneController:
                            selectedEnclosureAssignment.InfraredSensorConnection.AssignSensor(this.SensorToBeAssigned);
                            isSuccess = true;
                            break;
                    }

                    // The refresh runs only after one of the connections accepted the sensor.
                    if (isSuccess)
                    {
                        this.RefreshSuccessfulAssignment(this.SensorToBeAssigned);
                    }
                }
                catch (PreValidationException ex)
                {
                    // Error message box because something bad happened.
                    MessageDialogService.ShowError(ex.Message, false);
                }
                finally
                {
                    // The pending sensor is cleared even when the rule check failed and the error
                    // dialog was shown.
                    this.SensorToBeAssigned = null;
                }
            }

            // false means the user either saw an error or no sensor connection matched the target
            // type.
            return isSuccess;
        }
        /// <summary>
        /// Assigns the control station devices.
        /// </summary>
        /// <param name="devices">control stations to be assigned</param>
        private bool AssignControlStationDevices(List<ControlStationDeviceModelView> devices)
        {
            // Devices are assigned one by one, so devices processed before a failure stay
            // assigned.
            try
            {
                foreach (var device in devices)
                {
                    // The per-device helpers below read the pending device from this field, so it
                    // must be set before each call.
                    this.ControlStationDeviceToBeAssigned = device;
                    // for R Keypad, Assign temperature sensors
                    if (SelectedEnclosureModelView.EnclosureType == EnclosureType.QSNET_RESI_RKEYPAD)
                    {
                        // For the QSNET_RESI_RKEYPAD enclosure, the device is placed through the
                        // RF temperature sensor association, not through a switch leg.
                        if (!AssignRFTempSensors())
                        {
                            return false;
                        }
                    }
                    // for CoolMaster, AssignTemperatureSensorsInput or AssignControlStations
                    else if (SelectedEnclosureModelView.EnclosureType == EnclosureType.QSNET_RESI_COOLMASTER_CONTROLLER)
                    {
                        // This controller enclosure has two modes. In sensors-input mode the
                        // device goes to a temperature sensor association, and otherwise it goes
                        // to the switch leg controller selected for this controller.
                        if (SelectedEnclosureModelView.SelectedInputOutputOption == InputOutputOptionType.HVACSeeTempSensorsInput)
                        {
                            if (!AssignRFTempSensors())
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // The keypad is placed on the selected switch leg controller, and the
                            // selection then moves forward. When no next assignment can be
                            // selected, the remaining devices are not processed.
                            AssignSeeTempKeypadSensor(this.selectedSwitchLegControllerForCoolMaster);
                            if (!SelectNextAssignment(this.selectedSwitchLegControllerForCoolMaster))
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // For Resi Applications
                        AddWiredDimmer(this.selectedDeviceAssignment);
                        // For all other enclosure types, the device is added as a wired dimmer on
                        // the selected device assignment.
                        if (!SelectNextAssignment(this.selectedDeviceAssignment))
                        {
                            return false;
                        }
                    }
                    // The pending device is cleared after each successful step, before the next
                    // device is set.
                    this.ControlStationDeviceToBeAssigned = null;
                }
                return true;
            }
            catch (PreValidationException ex)
            {
                // Only a failure caused by too little bus power is handled here: the user sees the
                // message and the method returns false. Any other rule failure is rethrown with
                // its original stack trace.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.NotExportable_NotEnoughBusPower)
                {
                    MessageDialogService.ShowError(ex.Message, false);
                    this.ControlStationDeviceToBeAssigned = null;
                    return false;
                }
                else
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// Assigns the zone control UIs.
        /// </summary>
        /// <param name="ZoneControlUIModelViews">zone control UIs to be assigned</param>
        private bool AssignZoneControlUIs(List<ZoneControlUIModelView> ZoneControlUIModelViews)
        {
            // Each zone control UI is placed by way of its parent control station device, which
            // becomes the pending device while it is handled.
            foreach (var ZoneControlUIModelView in ZoneControlUIModelViews)
            {
                this.ControlStationDeviceToBeAssigned = ZoneControlUIModelView.ParentControlStationDevice;
                // for R Keypad, Assign temperature sensors
                if (SelectedEnclosureModelView.EnclosureType == EnclosureType.QSNET_RESI_RKEYPAD)
                {
                    // On the QSNET_RESI_RKEYPAD enclosure, no switch leg controller is passed, and
                    // the selection does not move forward afterwards.
                    AssignSeeTempKeypadAndTempSensor(null, ZoneControlUIModelView);
                }
                // for CoolMaster, AssignTemperatureSensorsInput or AssignControlStations
                else if (SelectedEnclosureModelView.EnclosureType == EnclosureType.QSNET_RESI_COOLMASTER_CONTROLLER)
                {
                    // In sensors-input mode this branch does nothing, so the UI is skipped and the
                    // loop carries on. The same is true for every enclosure type not tested here.
                    if (SelectedEnclosureModelView.SelectedInputOutputOption != InputOutputOptionType.HVACSeeTempSensorsInput)
                    {
                        AssignSeeTempKeypadAndTempSensor(this.selectedSwitchLegControllerForCoolMaster, ZoneControlUIModelView);
                        if (!SelectNextAssignment(this.selectedSwitchLegControllerForCoolMaster))
                        {
                            return false;
                        }
                    }
                }
                // Clears the pending device before the next UI. An early false return above leaves
                // this step out.
                this.ControlStationDeviceToBeAssigned = null;
            }
            // Returns true when every UI has been handled, including those that were skipped, and
            // when the list is empty.
            return true;
        }
        /// <summary>
        /// Assigns RF temperature sensors.
        /// </summary>
        /// <returns>true is temp sensors were assigned successfully</returns>
        private bool AssignRFTempSensors()
        {
            // Defaults to true, so the result is false only when moving to the next assignment
            // fails.
            bool result = true;
            // Bug: 1349081 Temp Sensor - Checkbox appears to be unchecked after selection
            // Note: SeeTemp Keypad in Quantum needs to be assigned, but it will not create a placeholder
            // if the already existed one is selected. In this case reset will be called in AssignSeeTempKeypadSensor() after the assignment.
            // This caused that the selected RF Keypad was cleared.
            AssignSeeTempKeypadSensor(this.selectedDeviceSensorAssociationForRFTempSensors);
            // The selection moves forward only when the association is present and its sensor type
            // flags mark it as a temperature sensor. Otherwise the result stays true and the
            // selection is left as it is.
            if (this.selectedDeviceSensorAssociationForRFTempSensors != null && this.selectedDeviceSensorAssociationForRFTempSensors.DeviceSensorAssociationInfo.SensorTypes.IsTemperatureSensor())
            {
                if (!SelectNextAssignment(this.selectedDeviceSensorAssociationForRFTempSensors))
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Assigns the Temperature sensors.
        /// </summary>
        /// <returns>true is temp sensors were assigned successfully</returns>
        private bool AssignTemperatureSensors()
        {
            // result reports whether the selection could move on. isSensorAssigned records whether
            // the tolerated input-type rule blocked the assignment.
            bool result = true;
            bool isSensorAssigned = true;
            // With no selected association, nothing is done and the method returns true. When the
            // association is set, SensorToBeAssigned must not be null, because it is dereferenced
            // without a check.
            if (this.selectedDeviceSensorAssociationForRFTempSensors != null)
            {
                // Any sensor already on this association is detached first, so the association
                // ends up holding only the pending sensor.
                if (this.selectedDeviceSensorAssociationForRFTempSensors.AssociatedSensor != null)
                {
                    this.selectedDeviceSensorAssociationForRFTempSensors.AssociatedSensor.UnassignDeviceSensorAssociation(this.selectedDeviceSensorAssociationForRFTempSensors);
                }
                // The sensor is attached only if it does not already list this association, which
                // avoids adding it twice.
                if (!this.SensorToBeAssigned.DeviceSensorAssociationModelViewCollection.Contains(this.selectedDeviceSensorAssociationForRFTempSensors))
                {
                    try
                    {
                        this.SensorToBeAssigned.AssignDeviceSensorAssociation(this.selectedDeviceSensorAssociationForRFTempSensors);
                    }
                    catch (PreValidationException ex)
                    {
                        // The rule that sensor connections must be inputs is tolerated. That
                        // association is then skipped, and a flag notes that not every built-in
                        // temperature sensor was assigned, without showing an error. Any other
                        // rule failure is rethrown.
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SensorSource_Connectedsensorconnections10_Must_MakeSenseOnly_Input10s_Must_Have_INPUT_FunctionType)
                        {
                            isSensorAssigned = false;
                            this.areAllInbuiltTempSensorAssignedOnPLC = false;
                        }
                        else
                        {
                            throw;
                        }
                    }
                    if (isSensorAssigned)
                    {
                        this.RefreshSuccessfulAssignment(this.SensorToBeAssigned);
                    }
                }
                // When the tolerated rule blocked the assignment, the selection stays where it is
                // and the method still returns true.
                if (isSensorAssigned && !SelectNextAssignment(this.selectedDeviceSensorAssociationForRFTempSensors))
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the list of switch legs to assign from a mixed source list. It sets
        /// assignmentType as a side effect, so callers must call it before any code that reads that
        /// field.
        /// </summary>
        private List<SwitchLegModelView> GetSwitchLegsToAssignAndSetTargetAssignmentType(List<DomainObjectModelViewBase> sourceCollection)
        {
            // Generate unique switch legs from source collection
            var switchLegsToAssign = sourceCollection
                .SelectMany(domainObjectModelViewBase =>
                {
                    // A zone expands to the switch legs its display filter currently shows. Any
                    // other item is cast directly.
                    var zone = domainObjectModelViewBase as ZoneModelView;
                    if (zone != null)
                    {
                        return zone.FilteredSwitchLegModelViewBasedOnDisplayOptionCollection.ToList();
                    }
                    // Items that are not switch legs become null here, and OfType below drops
                    // them.
                    return new List<SwitchLegModelView> { domainObjectModelViewBase as SwitchLegModelView };
                })
                .OfType<SwitchLegModelView>()
                .ToList();

            // Set assignment type
            this.assignmentType = switchLegsToAssign.Count > 1 ? AssignmentType.Zone : AssignmentType.SwitchLeg;

            // Add switch legs in switch leg groups if EnclosureType is CCOMM/WCOMM
            if (SelectedEnclosureModelView != null && (SelectedEnclosureModelView.EnclosureType == EnclosureType.CCOMM || SelectedEnclosureModelView.EnclosureType == EnclosureType.WCOMM))
            {
                // Only switch legs given directly in the source are expanded. Legs that came from
                // a zone are not, and only the first group of each leg is used.
                foreach (var switchLeg in sourceCollection.OfType<SwitchLegModelView>().ToList())
                {
                    var switchLegGroup = switchLeg.AssociatedSwitchLegGroupModelViews.FirstOrDefault();
                    if (switchLegGroup != null)
                    {
                        foreach (var switchLegInGroup in switchLegGroup.AssociatedSwitchLegModelViews)
                        {
                            // The Contains check keeps the legs added from a group free of
                            // duplicates.
                            if (!switchLegsToAssign.Contains(switchLegInGroup))
                            {
                                switchLegsToAssign.Add(switchLegInGroup);
                            }
                        }
                    }
                }
            }

            // The order is expanded source items first, then group members in the order they were
            // found.
            return switchLegsToAssign;
        }

        /// <summary>
        /// Assigns the specified items to the current item
        /// </summary>
        /// <param name="toBeAssignedItems">List of items to be assigned</param>
        /// <param name="resetSelectedAccessor">True if the accessor should be reset after successful assignment (applies to keypad buttons)</param>
        /// <param name="isItemNewlyCreated">if set to <c>true</c> the zone is added</param>
        /// <returns><c>true</c> if operation is successful, <c>false</c> otherwise</returns>
        private bool AssignItems(List<DomainObjectModelViewBase> toBeAssignedItems, bool resetSelectedAccessor, bool isItemNewlyCreated)
        {
            // The list must not be empty. Only the first item's object type decides the branch,
            // and each branch keeps only the items of its own model type, so items of other types
            // in the list are ignored.
            var currentItemToAssign = toBeAssignedItems[0];
            // A null first item, or an object type not listed below, does nothing and is reported
            // as success.
            if (currentItemToAssign != null)
            {
                // logic for assign items
                switch (currentItemToAssign.ObjectType)
                {
                    case ObjectType.Zone:
                    case ObjectType.FIT:
                    case ObjectType.ZoneLink:
                    case ObjectType.Load:
                    case ObjectType.InfraredZoneController:
                    case ObjectType.ILZone:
                        // When the target is a zone control UI, only the zones in the list are
                        // linked to it. Otherwise every item goes to load assignment, which also
                        // receives the accessor-reset flag.
                        if (this.TargetAssignmentType == AssignmentTypeEnum.Zone_ControlUI)
                        {
                            if (AssignZonesToLink(toBeAssignedItems.OfType<ZoneModelView>().ToList()) == false)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (AssignLoads(toBeAssignedItems, resetSelectedAccessor) == false)
                            {
                                return false;
                            }
                        }
                        break;
                    case ObjectType.HVACZone:
                        {
                            // Third-party devices may not accept half-degree Celsius setpoints.
                            // The user is asked only when the project uses Celsius and the zone
                            // was not just created.
                            List<HVACZoneModelView> hvacZones = toBeAssignedItems.OfType<HVACZoneModelView>().ToList();
                            ThirdPartyDeviceModelView thirdPartyDevice = this.SelectedEnclosureDeviceModelView as ThirdPartyDeviceModelView;
                            bool canUserAssignWhenDevicesDoesNotSupportHalfDegree = true;
                            if (ProjectModelView.GetInstance.TemperatureUnits == TemperatureUnitType.Celsius && !isItemNewlyCreated)
                            {
                                if (thirdPartyDevice != null && !thirdPartyDevice.DoesSupportHalfDegreeCelsius)
                                {
                                    var userAnswer = this.MessageDialogService.ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.COULD_NOT_ASSIGN_HVAC_ZONE_DEVICE_NOT_SUPPORT_HALFDEGREE_SETPOINTS, null), CustomDialogIcons.Warning);
                                    if (userAnswer == CustomDialogResults.No)
                                    {
                                        // Do nothing; end assign loads
                                        canUserAssignWhenDevicesDoesNotSupportHalfDegree = false;
                                    }
                                }
                            }
                            // A No answer ends the method and returns true, so declining is not
                            // treated as a failure.
                            if (!canUserAssignWhenDevicesDoesNotSupportHalfDegree)
                            {
                                return true;
                            }
                            bool areZonesAssignedSetPointsFromDevice = true;
                            var device = this.SelectedEnclosureDeviceModelView;
                            // The setpoint limits come from the fixture of the zone on the
                            // device's first switch leg controller. The device is therefore
                            // expected to have at least one controller with an associated zone
                            // that has a fixture.
                            var ownerFixture = device.SwitchLegControllerModelViewCollection[0].AssociatedZone.AssignedFixtureModelView;

                            foreach (var hvaczone in hvacZones)
                            {
                                bool isSetMinMaxSetPointSuccessful = true;
                                try
                                {
                                    // Each zone is first limited to the fixture's cool setpoint
                                    // range. If that is rejected, the zone is skipped, and the
                                    // other zones are still tried.
                                    hvaczone.SetMinMaxCoolSetPoint(ownerFixture.MinCoolSetpoint, ownerFixture.MaxCoolSetpoint);
                                }
                                catch (PreValidationException)
                                {
                                    isSetMinMaxSetPointSuccessful= false;
                                    areZonesAssignedSetPointsFromDevice = false;
                                }
                                if (isSetMinMaxSetPointSuccessful)
                                {
                                    // A new switch leg controller is created for each zone that
                                    // passed the range check, and it takes the zone's first
                                    // assigned switch leg.
                                    var switchLegController = this.SelectedEnclosureDeviceModelView.AddNewSwitchControllerToDevice();
                                    try
                                    {
                                        switchLegController.AssignSwitchLeg(hvaczone.GetAssignedSwitchLegModelViews().First());
                                        // The new controller's fixture is set to the project's
                                        // temperature units, so later setpoint values are read in
                                        // those units.
                                        switchLegController.AssociatedZone.AssignedFixtureModelView.TemperatureUnits = ProjectModelView.GetInstance.TemperatureUnits;

                                        this.RefreshSuccessfulAssignment(hvaczone);
                                        if (thirdPartyDevice != null && !thirdPartyDevice.DoesSupportHalfDegreeCelsius)
                                        {
                                            // Setpoints are rounded to whole degrees only after a
                                            // successful assignment, and only on devices that lack
                                            // half-degree support.
                                            hvaczone.AdjustSetPointsToIntegerValue();
                                        }
                                    }
                                    catch (PreValidationException preValidationException)
                                    {
                                        // The new controller is deleted so that a failed zone does
                                        // not leave an empty controller on the device.
                                        switchLegController.Delete();
                                        if (preValidationException.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.Endpoints_Mustbeuniquewithinascene_AssociatedZonesmustbeuniquewithinascene)
                                        {
                                            // A scene-uniqueness failure stops the loop at once.
                                            // Later zones are not tried, and the out-of-range
                                            // summary below is not shown.
                                            return false;
                                        }
                                        else
                                        {
                                            // Other failures are shown only when a single switch
                                            // leg is being assigned. For a zone assignment they
                                            // are skipped quietly, so one bad leg does not bring
                                            // up many dialogs.
                                            if (assignmentType == AssignmentType.SwitchLeg)
                                            {
                                                this.MessageDialogService.ShowError(preValidationException.Message, false);
                                            }
                                        }
                                    }
                                }
                            }
                            // Setpoint range failures are collected into one message after the
                            // loop, which states the fixture's minimum and maximum in the
                            // project's units.
                            if (!areZonesAssignedSetPointsFromDevice)
                            {
                                this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.Error_COULD_NOT_ASSIGN_HVAC_ZONES_SETPOINTS_OUT_OF_RANGE_MSG, 
                                    TemperatureConverter.GetAbsoluteTemperatureString(ProjectModelView.GetInstance.TemperatureUnits, ownerFixture.MinCoolSetpoint), 
                                    TemperatureConverter.GetAbsoluteTemperatureString(ProjectModelView.GetInstance.TemperatureUnits, ownerFixture.MaxCoolSetpoint)), false);
                            }
                        }
                        break;
                    case ObjectType.ShadeGroup:
                    case ObjectType.ShadeZone:
                    case ObjectType.ShadeGroupZone:
                        var shadeZones = toBeAssignedItems.OfType<ShadeZoneModelView>().ToList();
                        // QED_6 devices have their own shade zone assignment path. All other
                        // devices, and a null selected device, use the general one.
                        if (this.SelectedEnclosureDeviceModelView != null && this.SelectedEnclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.QED_6)
                        {
                            if (AssignQedShadeZones(shadeZones) == false)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (AssignShadeZones(shadeZones) == false)
                            {
                                return false;
                            }
                        }
                        break;
                    case ObjectType.OccupancySensor:
                    case ObjectType.Keypad:
                    case ObjectType.ContactClosureInterface:
                        // Occupancy sensors, keypads and contact closure interfaces all go through
                        // the common sensor base assignment.
                        var sensors = toBeAssignedItems.OfType<SensorBaseModelView>().ToList();
                        if (AssignSensorBase(sensors) == false)
                        {
                            return false;
                        }
                        break;
                    case ObjectType.WallStation:
                        var devices = toBeAssignedItems.OfType<ControlStationDeviceModelView>().ToList();
                        if (AssignControlStationDevices(devices) == false)
                        {
                            return false;
                        }
                        break;
                    case ObjectType.ZoneControlUI:
                        var ZoneControlUIModelViews = toBeAssignedItems.OfType<ZoneControlUIModelView>().ToList();
                        if (AssignZoneControlUIs(ZoneControlUIModelViews) == false)
                        {
                            return false;
                        }
                        break;
                    case ObjectType.IntegrationPort:
                        var areaModelViews = toBeAssignedItems.OfType<AreaModelView>().ToList();

                        // The two processor device types listed here take areas directly on the
                        // device. Every other device type takes areas through its integration
                        // port. The selected device must not be null, because it is dereferenced
                        // without a check.
                        if ((this.SelectedEnclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.QSNET_Processor
                            || this.SelectedEnclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.QSNET_Connect2) ? AssignAreasToDeivce(areaModelViews) == false : AssignAreasToIntegrationPort(areaModelViews) == false)
                        {
                            return false;
                        }
                        break;
                    case ObjectType.PowOverRJ45:
                    case ObjectType.Gateway:
                        // Power-over-RJ45 items and gateways are both handled as device groups by
                        // the PoE assignment.
                        var deivceGroups = toBeAssignedItems.OfType<DeviceGroupModelViewBase>().ToList();
                        if (AssignDevicesOnPoE(deivceGroups) == false)
                        {
                            return false;
                        }
                        break;
                }
            }
            // Returns true when the chosen branch succeeded, and also for null items, unhandled
            // object types, and HVAC assignments the user declined.
            return true;
        }
    }
}
