/*
 * Handles the paste and unassign commands for the equipment-locations view. A sensor connection or
 * device sensor association that was cut onto the shared Clipboard singleton is moved onto the
 * wireless sensor slot passed in as the command parameter. PasteWirelessSensor checks the
 * clipboard object's type and calls one of two paste routines. Each routine runs an overload of
 * CheckPreConditionBeforeUnAssigningWirelessSensor (compatibility, user confirmation, group
 * capacity), then frees the source and assigns the target. If the paste does not succeed, a
 * finally block puts the source assignment back. The clipboard object and its UI context last
 * between calls, so a paste works only after a cut made in this view model's UI context. The PoE
 * command breaks one port link and refreshes the available-port lists on both devices, and a
 * separate method writes an edited IP address or port number onto a third-party device.
 */
using System;
using System.Linq;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Diagnostics;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Pastes the wireless sensors to a selected sensor/sensor connection/device sensor association assignment
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void PasteWirelessSensor(object parameter)
        {
            // The try/finally makes sure the in-progress flag is cleared and both paste commands
            // re-query CanExecute, even when a paste throws or the clipboard holds neither
            // supported type.
            try
            {
                // The flag stays raised for the whole dispatch, including any confirmation dialogs
                // shown by the precondition checks, and is cleared only in the finally block.
                ProjectModelView.PasteCommandInProgress = true;
                // The clipboard object's runtime type picks the routine. The parameter is cast
                // with as, so a parameter that is not a WirelessSensorAssignmentBase arrives as
                // null, and both routines then do nothing.
                if (Singleton<Clipboard>.Instance.CurrentClipboardObject is DeviceSensorAssociationModelView)
                {
                    this.PasteWirelessSensorDSA(parameter as WirelessSensorAssignmentBase);
                }
                else if (Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorConnectionModelViewBase)
                {
                    //For Vega/Sentinel Pro wireless sensors, set zone information in Design specification. Pasting sensor in site discovery table
                    //have different binding, so SensorConnectionModelViewBase is the clipboard object.
                    this.PasteWirelessSensorSensorConnection(parameter as WirelessSensorAssignmentBase);
                }
            }
            finally
            {
                ProjectModelView.PasteCommandInProgress = false;
                // Re-evaluated after every attempt because a successful paste clears the
                // clipboard, and CanExecutePasteWirelessSensor then returns false.
                RaiseCanExecuteChanged(PasteWirelessSensorCommand);
                RaiseCanExecuteChanged(PasteSensorCommand);
            }
        }

        /// <summary>
        /// Paste Wireless sensors for sensor connection or sensor connection
        /// </summary>
        /// <param name="wirelessSensorAssignmentBase"></param>
        private void PasteWirelessSensorSensorConnection(WirelessSensorAssignmentBase wirelessSensorAssignmentBase)
        {
            // The target is a device sensor association when the parameter is a
            // WirelessSensorAssignment, or a sensor connection when it is a
            // WirelessSensorConnectionAssignment. For these two types exactly one of the two
            // target locals below ends up non-null.
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorConnectionModelViewBase && wirelessSensorAssignmentBase != null)
            {
                // These two flags drive the rollback in the finally block. Rollback runs only when
                // validation let the move go ahead (isCutEnabled still true) but the assignment
                // did not report success.
                bool pasteSuccess = false;
                bool isCutEnabled = true;
                SensorConnectionModelViewBase sourceSensorConnection = Singleton<Clipboard>.Instance.CurrentClipboardObject as SensorConnectionModelViewBase;
                // The cut sensor is the parent of the source connection's first sensor
                // association. CanExecutePasteWirelessSensor enables the command only when that
                // collection is non-empty, so index 0 exists when entered through the command.
                SensorModelView selectedSensor = (SensorModelView)sourceSensorConnection.SensorSensorConnectionAssociationModelViewCollection[0].ParentModelView;
                SensorConnectionModelViewBase sensorConnectionToAssign = null;
                DeviceSensorAssociationModelView deviceSensorAssociationToAssign = null;

                if (wirelessSensorAssignmentBase is WirelessSensorAssignment)
                {
                    deviceSensorAssociationToAssign = (wirelessSensorAssignmentBase as WirelessSensorAssignment).Value;
                }
                else if (wirelessSensorAssignmentBase is WirelessSensorConnectionAssignment)
                {
                    sensorConnectionToAssign = (wirelessSensorAssignmentBase as WirelessSensorConnectionAssignment).Value;
                }

                // sensorToReassign holds the sensor now sitting in the target slot, so it can be
                // put on a sensor connection again if the paste fails. sensorAssignedToGroup
                // switches both the move and the rollback to the group path.
                SensorModelView sensorToReassign = null;
                bool sensorAssignedToGroup = false;

                try
                {
                    // The assignment popup is closed before any confirmation or error dialog below
                    // is shown.
                    ClosePopupView("AssignmentView");
                    SensorGroupModelView selectedSensorGroup = null;
                    // Only the selected enclosure's first device is checked. If the cut sensor is
                    // already assigned there, the paste is refused with a duplicate-assignment
                    // error and isCutEnabled is cleared, so nothing is rolled back.
                    if (!EquipmentLocationsUtility.CheckIfSensorAlreadyAssignedToDevice(SelectedEnclosureModelView.DeviceModelViewCollection[0], selectedSensor))
                    {

                        //Verify if sensor is assigned to a group. If so, unassign the group
                        selectedSensorGroup = selectedSensor.ParentModelView as SensorGroupModelView;
                        // When the sensor's parent is a group whose sensors all sit on one device,
                        // the whole group is moved rather than the single sensor, and the group
                        // overloads of the precondition check are used.
                        if (selectedSensorGroup != null && selectedSensorGroup.AllSensorsAssignedOnSameDevice)
                        {
                            sensorAssignedToGroup = true;
                            if (selectedSensorGroup != null && sensorConnectionToAssign != null)
                            {
                                // The precondition check shows dialogs and may itself unassign the
                                // current occupant of the target. A false result cancels the
                                // paste, and because isCutEnabled becomes false, the finally block
                                // does no rollback.
                                if (!CheckPreConditionBeforeUnAssigningWirelessSensor(sensorConnectionToAssign, selectedSensorGroup))
                                {
                                    isCutEnabled = false;
                                }
                            }
                            else if (selectedSensorGroup != null && deviceSensorAssociationToAssign != null)
                            {
                                if (!CheckPreConditionBeforeUnAssigningWirelessSensor(deviceSensorAssociationToAssign, selectedSensorGroup))
                                {
                                    isCutEnabled = false;
                                }
                            }
                        }
                        else
                        {
                            // Set the sensor that has to be unassigned
                            if (sensorConnectionToAssign != null && sensorConnectionToAssign.DomainModelView != null && sensorConnectionToAssign.SensorSensorConnectionAssociationModelViewCollection.Count != 0)
                            {
                                // The occupant is read before the precondition check below,
                                // because that check may remove it from the target slot.
                                sensorToReassign = (SensorModelView)sensorConnectionToAssign.SensorSensorConnectionAssociationModelViewCollection[0].ParentModelView;
                            }
                            // Both captures can run, but for the two known assignment types only
                            // one target is non-null, so at most one of them sets
                            // sensorToReassign.
                            if (deviceSensorAssociationToAssign != null && deviceSensorAssociationToAssign.ParentModelView != null && deviceSensorAssociationToAssign.AssociatedSensor != null)
                            {
                                sensorToReassign = deviceSensorAssociationToAssign.AssociatedSensor;
                            }

                            //Check if selected sensor is assigned to sensor connection or to dsa
                            //If sensor is assigned to sensor connection or to dsa, check if that sensor type is present in the ControlSurface.
                            if (sensorConnectionToAssign != null && selectedSensor != null)
                            {
                                // For a single sensor, a failed compatibility test, a declined
                                // replacement or a declined link confirmation all end the paste
                                // here.
                                if (!CheckPreConditionBeforeUnAssigningWirelessSensor(sensorConnectionToAssign, selectedSensor))
                                {
                                    isCutEnabled = false;
                                }
                            }

                            if (deviceSensorAssociationToAssign != null && selectedSensor != null)
                            {
                                if (!CheckPreConditionBeforeUnAssigningWirelessSensor(deviceSensorAssociationToAssign, selectedSensor))
                                {
                                    isCutEnabled = false;
                                }
                            }
                        }
                        // If the user accepts to unassign the sensor from assigned location, do it. 
                        // Else cancel the paste operation.
                        if (isCutEnabled)
                        {
                            // Group path: the whole group is unassigned and then reassigned
                            // through AssignSensorGroup, so the finally block does no per-sensor
                            // restore for it.
                            if (sensorAssignedToGroup)
                            {
                                ApplicationViewModel.UnAssignObject(selectedSensorGroup);
                                pasteSuccess = AssignSensorGroup(selectedSensorGroup);
                            }
                            else
                            {
                                // The cut sensor is freed from its source connection before the
                                // assign call, so the target assignment does not see it as still
                                // in use.
                                sourceSensorConnection.UnassignSensor(selectedSensor);
                                if (deviceSensorAssociationToAssign != null)
                                {
                                    pasteSuccess = AssignWirelessSensorToDeviceSensorAssociation(deviceSensorAssociationToAssign, selectedSensor, false);
                                }
                                else
                                {
                                    pasteSuccess = AssignWirelessSensorToSensorConnection(sensorConnectionToAssign, selectedSensor, false);
                                }
                            }

                        }
                    }
                    else
                    {
                        isCutEnabled = false;
                        // A duplicate assignment only shows the localized error. The cut marker is
                        // still cleared in the finally block, and the clipboard is left as it was.
                        string message = Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(I18NStringKey.Key_DuplicateSensorAssignment);
                        MessageDialogService.ShowError(message);
                    }

                    // The clipboard is cleared only on success, so after a cancel or failure the
                    // same cut object is still there for another paste.
                    if (pasteSuccess)
                    {
                        // Raise the FilterChanged event to filter the View and refresh the result
                        FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);

                        // Emptying the clipboard also makes CanExecutePasteWirelessSensor false
                        // for the re-query done by the caller's finally block.
                        Singleton<Clipboard>.Instance.ClearClipboard();
                    }
                }
                catch (PreValidationException ex)
                {
                    // A PreValidationException from the assign helpers is shown as an error.
                    // pasteSuccess stays false, so the finally block rolls back if validation had
                    // passed.
                    MessageDialogService.ShowError(ex.Message);
                }
                finally
                {
                    // Rollback for a single sensor puts the cut sensor on the next free connection
                    // of the source device, which is not necessarily its original slot. A
                    // displaced occupant is then reassigned to a sensor connection.
                    if (!pasteSuccess && isCutEnabled)
                    {
                        if (!sensorAssignedToGroup)
                        {
                            (sourceSensorConnection.ParentModelView as DeviceModelViewBase).AssignToNextAvailableSensorConnection(selectedSensor);
                        }

                        if (sensorToReassign != null)
                        {
                            AssignWirelessSensorToSensorConnection(sensorToReassign);
                        }
                    }
                    // The cut marker on the source connection is cleared for this UI context
                    // whatever the outcome: success, cancel, duplicate or exception.
                    sourceSensorConnection.IsCut[UIContext] = false;
                }
            }
        }

        /// <summary>
        /// Paste Wireless sensors for device sensor association
        /// </summary>
        /// <param name="sensorAssignment"></param>
        private void PasteWirelessSensorDSA(WirelessSensorAssignmentBase sensorAssignment)
        {
            // Same flow as the sensor-connection paste, but the source is a cut device sensor
            // association, and its associated sensor is the one being moved.
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject is DeviceSensorAssociationModelView && sensorAssignment != null)
            {
                bool pasteSuccess = false;
                bool isCutEnabled = true;
                DeviceSensorAssociationModelView sourceDSA = Singleton<Clipboard>.Instance.CurrentClipboardObject as DeviceSensorAssociationModelView;
                DeviceSensorAssociationModelView dsaToAssign = null;
                SensorConnectionModelViewBase sensorConnectionToAssign = null;

                // A WirelessSensorAssignment targets a device sensor association. Every other
                // assignment type is handled as a sensor-connection target.
                if (sensorAssignment is WirelessSensorAssignment)
                {
                    dsaToAssign = (sensorAssignment as WirelessSensorAssignment).Value;
                }
                else
                {
                    sensorConnectionToAssign = (sensorAssignment as WirelessSensorConnectionAssignment).Value;
                }

                // Here sensorToReassign is the cut sensor itself. It is read before any
                // unassignment so it stays available both for the move and for putting it back.
                SensorModelView sensorToReassign = sourceDSA.AssociatedSensor;
                // sensor holds the current occupant of the target slot, so it can be assigned
                // again if the paste fails.
                SensorModelView sensor = null;
                bool sensorAssignedToGroup = false;

                try
                {
                    ClosePopupView("AssignmentView");

                    SensorGroupModelView selectedSensorGroup = null;
                    // Duplicate check against the enclosure's first device, as in the
                    // sensor-connection paste. CanExecutePasteWirelessSensor guarantees the cut
                    // association has a sensor.
                    if (!EquipmentLocationsUtility.CheckIfSensorAlreadyAssignedToDevice(SelectedEnclosureModelView.DeviceModelViewCollection[0], sourceDSA.AssociatedSensor))
                    {
                        //Verify if sensor is assigned to a group
                        selectedSensorGroup = sensorToReassign.ParentModelView as SensorGroupModelView;

                        // A group whose sensors all sit on one device is moved as a whole.
                        // Otherwise only the single cut sensor is moved.
                        if (selectedSensorGroup != null && selectedSensorGroup.AllSensorsAssignedOnSameDevice)
                        {
                            sensorAssignedToGroup = true;
                            if (dsaToAssign != null)
                            {
                                if (!CheckPreConditionBeforeUnAssigningWirelessSensor(dsaToAssign, selectedSensorGroup))
                                {
                                    isCutEnabled = false;
                                }
                            }

                            if (sensorConnectionToAssign != null)
                            {
                                if (!CheckPreConditionBeforeUnAssigningWirelessSensor(sensorConnectionToAssign, selectedSensorGroup))
                                {
                                    isCutEnabled = false;
                                }
                            }
                        }
                        else
                        {

                            // Set the sensor that has to be unassigned
                            if (dsaToAssign != null && dsaToAssign.ParentModelView != null && dsaToAssign.AssociatedSensor != null)
                            {
                                // The else-if gives a device sensor association target priority.
                                // For the known assignment types only one target exists anyway.
                                sensor = dsaToAssign.AssociatedSensor;
                            }
                            else if (sensorConnectionToAssign != null && sensorConnectionToAssign.DomainModelView != null && sensorConnectionToAssign.SensorSensorConnectionAssociationModelViewCollection.Count != 0)
                            {
                                sensor = (SensorModelView)sensorConnectionToAssign.SensorSensorConnectionAssociationModelViewCollection[0].ParentModelView;
                            }

                            //Check if selected sensor is assigned to dsa or to sensor connection
                            //If sensor is assigned to dsa or sensor connection, check if that sensor type is present in the ControlSurface.
                            if (dsaToAssign != null)
                            {
                                // A false result clears isCutEnabled, so neither the move nor the
                                // rollback in the finally block runs.
                                if (!CheckPreConditionBeforeUnAssigningWirelessSensor(dsaToAssign, sensorToReassign))
                                {
                                    isCutEnabled = false;
                                }
                            }

                            else if (sensorConnectionToAssign != null)
                            {
                                if (!CheckPreConditionBeforeUnAssigningWirelessSensor(sensorConnectionToAssign, sensorToReassign))
                                {
                                    isCutEnabled = false;
                                }
                            }
                        }
                        // If the user accepts to unassign the sensor from assigned location, do it. 
                        // Else cancel the paste operation.
                        if (isCutEnabled)
                        {
                            if (sensorAssignedToGroup)
                            {
                                ApplicationViewModel.UnAssignObject(selectedSensorGroup);
                                pasteSuccess = AssignSensorGroup(selectedSensorGroup);
                            }
                            else
                            {
                                // The cut sensor is released from its source association before
                                // the assign call, so the target sees it as free.
                                sensorToReassign.UnassignDeviceSensorAssociation(sourceDSA);
                                if (dsaToAssign != null)
                                {
                                    pasteSuccess = AssignWirelessSensorToDeviceSensorAssociation(dsaToAssign, sensorToReassign, false);
                                }
                                else
                                {
                                    pasteSuccess = AssignWirelessSensorToSensorConnection(sensorConnectionToAssign, sensorToReassign, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        isCutEnabled = false;
                        string message = Belridor.Gulliver.UIFramework.WpfCore.ViewModelBase.languageManager.GetString(I18NStringKey.Key_DuplicateSensorAssignment);
                        MessageDialogService.ShowError(message);
                    }

                    if (pasteSuccess)
                    {
                        // Raise the FilterChanged event to filter the View and refresh the result
                        FireFilterChangedEvent(true, QuantumResiUIContext.DefineEquipment);

                        Singleton<Clipboard>.Instance.ClearClipboard();
                    }
                }
                catch (PreValidationException ex)
                {
                    MessageDialogService.ShowError(ex.Message);
                }
                finally
                {
                    // This rollback returns the cut sensor to its exact source association, unlike
                    // the sensor-connection paste, and then reassigns the displaced occupant.
                    if (!pasteSuccess && isCutEnabled)
                    {
                        if (!sensorAssignedToGroup)
                        {
                            sensorToReassign.AssignDeviceSensorAssociation(sourceDSA);
                        }

                        if (sensor != null && dsaToAssign != null)
                        {
                            AssignWirelessSensorToDeviceSensorAssociation(dsaToAssign, sensor, false);
                        }
                        else if (sensor != null)
                        {
                            AssignWirelessSensorToSensorConnection(sensorConnectionToAssign, sensor, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if Wireless Sensor can be pasted
        /// </summary>
        /// <param name="parameter"> Context Parameter </param>
        /// <returns> Action Result</returns>
        private bool CanExecutePasteWirelessSensor(object parameter)
        {
            // The command is enabled only when the clipboard's UI context equals this view
            // model's. The clipboard must also hold either a cut association that has a sensor, or
            // a cut sensor connection that has a domain object and at least one sensor
            // association. The paste routines rely on these conditions, for example to read index
            // 0 of the association collection.
            bool result = false;
            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext && Singleton<Clipboard>.Instance.CurrentClipboardObject is DeviceSensorAssociationModelView &&
                ((DeviceSensorAssociationModelView)Singleton<Clipboard>.Instance.CurrentClipboardObject).AssociatedSensor != null)
            {
                result = true;
            }

            if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext && Singleton<Clipboard>.Instance.CurrentClipboardObject is SensorConnectionModelViewBase &&
                ((SensorConnectionModelViewBase)Singleton<Clipboard>.Instance.CurrentClipboardObject).DomainModelView != null && ((SensorConnectionModelViewBase)Singleton<Clipboard>.Instance.CurrentClipboardObject).SensorSensorConnectionAssociationModelViewCollection.Count != 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// UnassignEnclosureFromPoE
        /// </summary>
        /// <param name="parameter"></param>
        private void UnassignEnclosureFromPoE(object parameter)
        {
            // At most one link is broken, in this order of priority: the building-network
            // connection, then this port's assignment to a connectable on another device, then a
            // connectable assigned to this port.
            try
            {
                PoEPortModelView poePortModelView = parameter as PoEPortModelView;
                // deviceGroup records the device at the other end of the link, so its
                // available-port lists can be refreshed as well.
                DeviceGroupModelViewBase deviceGroup = null;
                // if the port model view is not null
                if (poePortModelView != null)
                {
                    // if connected to the building network
                    if (poePortModelView.IsConnectedToBuildingNetwork)
                    {
                        // In the building-network case the flag is cleared on the selected
                        // enclosure, not on the port, and deviceGroup stays null.
                        SelectedEnclosureModelView.IsConnectedToBuildingNetwork = false;
                    }
                    // if assigned to device connectable port
                    else if (poePortModelView.PoEPortAssignedTo != null)
                    {
                        deviceGroup = poePortModelView.PoEPortAssignedTo.ParentDeviceModelView;
                        // Here the other device's connectable owns the link, so it performs the
                        // unassignment.
                        poePortModelView.PoEPortAssignedTo.UnassignPoEPortConnectable(poePortModelView);
                    }
                    else if (poePortModelView.AssignedPoEPortConnectable != null)
                    {
                        deviceGroup = poePortModelView.AssignedPoEPortConnectable.ParentDeviceModelView;
                        poePortModelView.UnassignPoEPortConnectable(poePortModelView.AssignedPoEPortConnectable);
                    }
                    // Both port-list notifications are raised on the port's own device in every
                    // case, so views bound to these lists repopulate after the change.
                    poePortModelView.ParentDeviceModelView.OnPropertyChanged("AvailablePoEPorts");
                    poePortModelView.ParentDeviceModelView.OnPropertyChanged("AvailablePoEPortsForBuildingNetwork");
                    if (deviceGroup != null)
                    {
                        deviceGroup.OnPropertyChanged("AvailablePoEPorts");
                        deviceGroup.OnPropertyChanged("AvailablePoEPortsForBuildingNetwork");
                    }
                }

                // A cut enclosure or control-station device in this UI context is discarded after
                // the unassignment, so it can no longer be pasted.
                if (Singleton<Clipboard>.Instance.CurrentUIContext == UIContext)
                {
                    if (Singleton<Clipboard>.Instance.CurrentClipboardObject is EnclosureDeviceModelView || Singleton<Clipboard>.Instance.CurrentClipboardObject is ControlStationDeviceModelView)
                    {
                        Singleton<Clipboard>.Instance.ClearClipboard();
                    }
                }

                RaiseCanExecuteChanged(UnassignEnclosureFromPoECommand);
                // The filter flag is the negation of CanConnectToPoEPort, read after the
                // unassignment has run.
                FireFilterChangedEvent(!poePortModelView.CanConnectToPoEPort, QuantumResiUIContext.DefineEquipment);
                // deviceGroup is passed even when it is null, as happens in the building-network
                // case.
                FireSuccessfulUnassignmentEvent(deviceGroup);
            }
            catch (PreValidationException ex)
            {
                // A PreValidationException raised by the unassignment is shown as an error, and
                // the notifications and clipboard handling after the failing call are skipped.
                MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Checks if the enclosure can be unassigned from PoE Port.
        /// </summary>
        /// <param name="parameter">Context parameter.</param>
        /// <returns>true if port can be unassigned else false.</returns>
        private bool CanExecuteUnassignEnclosureFromPoE(object parameter)
        {
            // Worked cases: a port in use and not reserved gives true; a reserved port in use
            // gives false; a free port gives false; a deleted or null parameter gives false.
            bool canUnassignFromPort = false;
            PoEPortModelView poePortModelView = parameter as PoEPortModelView;

            if (poePortModelView != null && !poePortModelView.IsDeleted)
            {
                // If the port if reserved for an IP device then port cannot be unassigned.
                // Cannot unassign the port if enclosure is not assigned to port.
                canUnassignFromPort = (!poePortModelView.CanConnectToPoEPort && !poePortModelView.IsReserved);
            }

            return canUnassignFromPort;
        }

        /// <summary>
        /// Checks the pre condition before un assigning wireless sensor.
        /// </summary>
        /// <param name="deviceSensorAssociation">The device sensor association.</param>
        /// <param name="cutSensorModelView">The cut sensor model view.</param>
        /// <returns></returns>
        private bool CheckPreConditionBeforeUnAssigningWirelessSensor(DeviceSensorAssociationModelView deviceSensorAssociation, SensorModelView cutSensorModelView)
        {
            // Returns whether the paste may go ahead. If the target association already holds a
            // sensor, the cut sensor's types must be compatible with the selected enclosure and
            // the user must confirm replacing the occupant; if either fails, the method returns
            // false with nothing changed. An empty target skips both questions.
            EnclosureDeviceModelView enclosureDeviceModelView = SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView;
            bool isProceedPasteAfterValidation = true;
            // isCutEnabled here means that an occupant exists and the user agreed to replace it.
            // Only then is the occupant unassigned below.
            bool isCutEnabled = false;
            if (deviceSensorAssociation.ParentModelView != null && deviceSensorAssociation.AssociatedSensor != null)
            {
                //Act on user selection only if sensors are compatible and associated/Site Discovered only.
                if (EquipmentLocationsUtility.IsWirelessSensorTypeIsCompatibleWithDevice(cutSensorModelView.SensorInfo.SensorTypes, SelectedEnclosureModelView)
                    && AskUserToReplacePreAssignedSensor(deviceSensorAssociation.AssociatedSensor.SensorInfo.SensorTypes))
                {
                    isCutEnabled = true;
                }
                else
                {
                    isProceedPasteAfterValidation = false;
                }
            }
            if (isProceedPasteAfterValidation)
            {
                // Whether or not the target is occupied, a sensor that is incompatible with the
                // link triggers a second confirmation. Declining cancels without unassigning
                // anything.
                if (EquipmentLocationsUtility.IsIncompatibleSensorAssigningOnLink(enclosureDeviceModelView, cutSensorModelView))
                {
                    if (!AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink())
                    {
                        isProceedPasteAfterValidation = false;
                    }
                }
                if (isProceedPasteAfterValidation && isCutEnabled)
                {
                    // The occupant is unassigned here, as a side effect of the check, which is why
                    // callers capture it before calling.
                    deviceSensorAssociation.AssociatedSensor.UnassignDeviceSensorAssociation(deviceSensorAssociation);
                }
            }
            return isProceedPasteAfterValidation;
        }

        /// <summary>
        /// Sensor-connection counterpart of the check above. The occupant whose types are shown to
        /// the user is the sensor of the connection's first association.
        /// </summary>
        private bool CheckPreConditionBeforeUnAssigningWirelessSensor(SensorConnectionModelViewBase sensorConnection, SensorModelView cutSensorModelView)
        {
            EnclosureDeviceModelView enclosureDeviceModelView = SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView;
            bool isProceedPasteAfterValidation = true;
            bool isCutEnabled = false;
            if (sensorConnection.ParentModelView != null && sensorConnection.SensorSensorConnectionAssociationModelViewCollection.Count != 0)
            {
                //Act on user selection only if sensors are compatible and associated/Site Discovered only.
                if (EquipmentLocationsUtility.IsWirelessSensorTypeIsCompatibleWithDevice(cutSensorModelView.SensorInfo.SensorTypes, SelectedEnclosureModelView)
                    && AskUserToReplacePreAssignedSensor(((SensorModelView)sensorConnection.SensorSensorConnectionAssociationModelViewCollection[0].ParentModelView).SensorInfo.SensorTypes))
                {
                    isCutEnabled = true;
                }
                else
                {
                    isProceedPasteAfterValidation = false;
                }
            }
            if (isProceedPasteAfterValidation)
            {
                if (EquipmentLocationsUtility.IsIncompatibleSensorAssigningOnLink(enclosureDeviceModelView, cutSensorModelView))
                {
                    if (!AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink())
                    {
                        isProceedPasteAfterValidation = false;
                    }
                }
                if (isProceedPasteAfterValidation && isCutEnabled)
                {
                    // Removes the first associated sensor whose connection's parent differs from
                    // the cut sensor's parent. LINQ First throws if no association qualifies.
                    sensorConnection.UnassignSensor((SensorModelView)sensorConnection.SensorSensorConnectionAssociationModelViewCollection.First(sc => !sc.AssociatedSensorConnection.ParentModelView.Equals(cutSensorModelView.ParentModelView)).ParentModelView);
                }
            }

            return isProceedPasteAfterValidation;
        }

        /// <summary>
        /// Checks the pre condition before un assigning wireless sensor.
        /// </summary>
        /// <param name="deviceSensorAssociation">The device sensor association.</param>
        /// <param name="cutSensorModelView">The cut sensor model view.</param>
        /// <returns></returns>
        private bool CheckPreConditionBeforeUnAssigningWirelessSensor(DeviceSensorAssociationModelView deviceSensorAssociation, SensorGroupModelView cutSensorModelView)
        {
            // Capacity check for moving a whole group. sensorsAvailable starts as the group's
            // count of available connections on the enclosure's first device, then adds the slots
            // that unassigning the current occupant would free. Example: 2 available plus an
            // occupant from a 3-sensor group gives 5, so a group of up to 5 sensors fits; a lone
            // occupant adds only 1, giving 3.
            bool isProceedPasteAfterValidation = true;
            bool isCutEnabled = false;
            int sensorsAvailable = 0;
            sensorsAvailable = cutSensorModelView.GetAvailableSensorConnectionsCount(SelectedEnclosureModelView.DeviceModelViewCollection[0]);
            SensorGroupModelView sensorGroupModelView = null;
            SensorModelView sensorModelView = null;
            if (deviceSensorAssociation.ParentModelView != null && deviceSensorAssociation.AssociatedSensor != null)
            {
                sensorModelView = deviceSensorAssociation.AssociatedSensor;
                sensorGroupModelView = sensorModelView.ParentModelView as SensorGroupModelView;
                if (sensorGroupModelView != null)
                {
                    // An occupant inside a group frees every slot of its group, because the whole
                    // group is unassigned below.
                    sensorsAvailable = sensorsAvailable + sensorGroupModelView.ChildSensors.Count();
                }
                else
                {
                    sensorsAvailable++;
                }

                //Act on user selection only if sensors are compatible and associated/Site Discovered only.
                if (EquipmentLocationsUtility.IsWirelessSensorTypeIsCompatibleWithDevice(cutSensorModelView.SensorTypes, SelectedEnclosureModelView)
                    && (sensorsAvailable >= cutSensorModelView.ChildSensors.Count())
                    && AskUserToReplacePreAssignedSensor(deviceSensorAssociation.AssociatedSensor.SensorInfo.SensorTypes))
                {
                    isCutEnabled = true;
                }
                else
                {
                    isProceedPasteAfterValidation = false;
                }
            }

            // This also runs when the target is empty, so an oversized group is refused with the
            // prompt either way. It also adds the prompt when the combined check above already
            // failed for lack of capacity.
            if (sensorsAvailable < cutSensorModelView.ChildSensors.Count())
            {
                isProceedPasteAfterValidation = false;
                PromptSensorGroupCannotBeAssigned(cutSensorModelView);
            }

            if (isProceedPasteAfterValidation && (isProceedPasteAfterValidation && isCutEnabled))
            {
                if (sensorGroupModelView != null)
                {
                    // The occupant's whole group, or the lone occupant, is unassigned through the
                    // application view model before the caller unassigns and reassigns the cut
                    // group.
                    ApplicationViewModel.UnAssignObject(sensorGroupModelView);
                }
                else
                {
                    ApplicationViewModel.UnAssignObject(sensorModelView);
                }
            }
            return isProceedPasteAfterValidation;
        }

        /// <summary>
        /// Checks the pre condition before un assigning wireless sensor.
        /// </summary>
        /// <param name="sensorConnection">The sensor connection.</param>
        /// <param name="cutSensorModelView">The cut sensor model view.</param>
        /// <returns></returns>
        private bool CheckPreConditionBeforeUnAssigningWirelessSensor(SensorConnectionModelViewBase sensorConnection, SensorGroupModelView cutSensorModelView)
        {
            // Same capacity rule as the device-sensor-association overload. Here the occupant is
            // taken from the connection's first sensor association, and occupancy is judged by
            // DomainModelView.
            bool isProceedPasteAfterValidation = true;
            bool isCutEnabled = false;
            int sensorsAvailable = 0;
            sensorsAvailable = cutSensorModelView.GetAvailableSensorConnectionsCount(SelectedEnclosureModelView.DeviceModelViewCollection[0]);
            SensorGroupModelView sensorGroupModelView = null;
            SensorModelView sensorModelView = null;
            if (sensorConnection.DomainModelView != null && sensorConnection.SensorSensorConnectionAssociationModelViewCollection.Count != 0)
            {
                sensorModelView = (SensorModelView)sensorConnection.SensorSensorConnectionAssociationModelViewCollection[0].ParentModelView;
                sensorGroupModelView = sensorModelView.ParentModelView as SensorGroupModelView;
                if (sensorGroupModelView != null)
                {
                    sensorsAvailable = sensorsAvailable + sensorGroupModelView.ChildSensors.Count();
                }
                else
                {
                    sensorsAvailable++;
                }

                //Act on user selection only if sensors are compatible and associated/Site Discovered only.
                if (EquipmentLocationsUtility.IsWirelessSensorTypeIsCompatibleWithDevice(cutSensorModelView.SensorTypes, SelectedEnclosureModelView)
                    && (sensorsAvailable >= cutSensorModelView.ChildSensors.Count())
                    && AskUserToReplacePreAssignedSensor(sensorModelView.SensorInfo.SensorTypes))
                {
                    isCutEnabled = true;
                }
                else
                {
                    isProceedPasteAfterValidation = false;
                }
            }
            // Example: 1 available connection and an empty target leaves sensorsAvailable at 1, so
            // a 2-sensor group is refused and the prompt is shown.
            if (sensorsAvailable < cutSensorModelView.ChildSensors.Count())
            {
                isProceedPasteAfterValidation = false;
                PromptSensorGroupCannotBeAssigned(cutSensorModelView);
            }
            if (isProceedPasteAfterValidation && isCutEnabled)
            {
                if (sensorGroupModelView != null)
                {
                    ApplicationViewModel.UnAssignObject(sensorGroupModelView);
                }
                else
                {
                    ApplicationViewModel.UnAssignObject(sensorModelView);
                }
            }
            return isProceedPasteAfterValidation;
        }

        /// <summary>
        /// UpdateIPAddressPortNumberForThirdPartyDevice
        /// </summary>
        /// <param name="propertyPath">propertyPath</param>
        /// <param name="newValue">newValue</param>
        /// <param name="thirdPartyDeviceModelView">thirdPartyDeviceModelView</param>
        private void UpdateIPAddressPortNumberForThirdPartyDevice(string propertyPath, object newValue, ThirdPartyDeviceModelView thirdPartyDeviceModelView)
        {
            // Only PreValidationException is caught and shown to the user; any other exception
            // propagates to the caller.
            try
            {
                // Any propertyPath other than exactly IPAddress is treated as a port-number edit.
                if (propertyPath.Equals("IPAddress"))
                {
                    // Null, empty or whitespace input clears the address to null. Otherwise the
                    // value is converted by NetworkUtilities, and the result is assigned to the
                    // view model.
                    thirdPartyDeviceModelView.IPAddress = string.IsNullOrWhiteSpace(Convert.ToString(newValue)) ? null : NetworkUtilities.ConvertStringIPAddressToIPAddress(newValue as string);
                }
                else
                {
                    // The port is parsed as ushort, so only 0 to 65535 is accepted. For example,
                    // "8080" sets 8080, while "70000" or "abc" fails to parse and leaves the
                    // existing port unchanged without any message.
                    if (newValue != null
                         && ushort.TryParse(newValue.ToString(), out ushort portNumber))
                    {
                        thirdPartyDeviceModelView.PortNumber = portNumber;
                    }
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }
    }
}
