/*
 * Places wireless sensors and emergency-lighting interfaces into device slots of the selected
 * enclosure, and backs the unassign and cut commands for those slots. Slots come in two kinds,
 * device-sensor associations and sensor connections, and each assignment path has one method per
 * kind. Both wireless paths follow the same order: check type compatibility with the enclosure,
 * choose a slot, ask before replacing an occupant, run the daylight check, optionally detach
 * SensorToBeAssigned from its old slot, confirm a link change, then assign and refresh. Unassign
 * and cut take either slot kind as an untyped command parameter and also keep the shared Clipboard
 * singleton consistent with this screen's UIContext.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Linq;


namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Returns true only once the sensor is attached to a slot. When
        /// shouldSensorBeUnassignedFromDevice is set, SensorToBeAssigned is first detached from its
        /// first association, which turns the assignment into a move. A target with a parent device
        /// places the sensor on that device, while a target with no parent falls back to the first
        /// free slot on the enclosure's first device.
        /// </summary>
        private bool AssignWirelessSensorToDeviceSensorAssociation(DeviceSensorAssociationModelView deviceSensorAssociation, SensorModelView sensorModelView, bool shouldSensorBeUnassignedFromDevice)
        {
            bool isAssigned = false;
            // An incompatible sensor type ends the call silently, without any prompt or message.
            if (!EquipmentLocationsUtility.IsWirelessSensorTypeIsCompatibleWithDevice(sensorModelView.SensorInfo.SensorTypes, SelectedEnclosureModelView))
            {
                return false;
            }
            //Wireless Sensor will be assigned to first device if not assigned, So 0 index is taken
            EnclosureDeviceModelView _enclosureDeviceModelView = SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView;
            // Keeps the replaced sensor's sort order so the newcomer takes its position; it stays
            // 0 when nothing is replaced.
            int sensorSortOrder = 0;

            // Flag overlap test: if a slot accepts EmergencyLightingInterface and
            // MyRoomOccupancyMicro and the sensor is MyRoomOccupancyMicro, the AND leaves
            // MyRoomOccupancyMicro, which is greater than None, so the slot matches. This value is
            // overwritten in the parented branch below.
            DeviceSensorAssociationModelView newDeviceSansorAssociation = _enclosureDeviceModelView.DeviceSensorAssociationModelViewCollection.FirstOrDefault(deviceSAMV => ((deviceSAMV.DeviceSensorAssociationInfo.SensorTypes & sensorModelView.SensorInfo.SensorTypes) > SensorTypes.None));
            if (deviceSensorAssociation.ParentModelView != null)
            {
                // The dropped-on slot is used only if it accepts one of the sensor's types;
                // otherwise the next available slot on the same device that accepts it is taken.
                if ((deviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes & sensorModelView.SensorInfo.SensorTypes) <= SensorTypes.None)
                {
                    newDeviceSansorAssociation = ((EnclosureDeviceModelView)deviceSensorAssociation.ParentModelView).GetNextAvailableDeviceSensorAssociation(sensorModelView.SensorInfo.SensorTypes);
                }
                else
                {
                    newDeviceSansorAssociation = deviceSensorAssociation;
                }
                if (newDeviceSansorAssociation == null)
                {
                    DisplayNoMoreSensorCanBeAssignedMessage();
                    return isAssigned;
                }
                // Starts true only for an empty slot; an occupied slot becomes usable only after
                // the occupant is removed below.
                bool isSensorUnassignedFromDevice = deviceSensorAssociation.AssociatedSensor == null;

                // If the user declines the replacement, or the daylight check returns false, the
                // flag stays false and the method returns false with nothing changed.
                if (!isSensorUnassignedFromDevice && AskUserToReplacePreAssignedSensor(deviceSensorAssociation.AssociatedSensor.SensorInfo.SensorTypes))
                {
                    if (_enclosureDeviceModelView.FirstEcoSystemLinkOfDevice.HasMoreThan16DaylightSensorsProgrammed(sensorModelView.SensorInfo.SensorTypes))
                    {
                        if (EquipmentLocationsUtility.IsIncompatibleSensorAssigningOnLink(_enclosureDeviceModelView, sensorModelView))
                        {
                            if (AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink() == false)
                            {
                                return isAssigned;
                            }
                        }
                        // The occupant must be removed before the new sensor is assigned to the
                        // same association.
                        deviceSensorAssociation.AssociatedSensor.UnassignDeviceSensorAssociation(deviceSensorAssociation);
                        sensorSortOrder = deviceSensorAssociation.SensorSortOrder;
                        isSensorUnassignedFromDevice = true;
                    }
                }

                if (isSensorUnassignedFromDevice)
                {
                    if (shouldSensorBeUnassignedFromDevice)
                    {
                        // Detaching happens only after the slot is known to be free, so a declined
                        // or failed replacement leaves SensorToBeAssigned where it was.
                        SensorToBeAssigned.UnassignDeviceSensorAssociation(SensorToBeAssigned.DeviceSensorAssociationModelViewCollection[0]);
                    }
                    // The link confirmation is asked again here because this point is also reached
                    // for slots that were empty from the start.
                    if (EquipmentLocationsUtility.IsIncompatibleSensorAssigningOnLink(_enclosureDeviceModelView, sensorModelView))
                    {
                        if (AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink() == false)
                        {
                            return isAssigned;
                        }
                    }
                    sensorModelView.AssignDeviceSensorAssociation(newDeviceSansorAssociation, sensorSortOrder);
                    RefreshSuccessfulAssignment(sensorModelView);
                    isAssigned = true;
                    // Besides the device association, the sensor is also placed in a blank
                    // matching sensor connection on the first device of the selected device group,
                    // if one exists.
                    AssignWirelessSensorToSensorConnection(sensorModelView);

                }

            }
            //Sensor will be assigned to first device if not assigned
            else if (_enclosureDeviceModelView != null)
            {
                // Here no prompt about replacement is needed because the sensor only goes to a
                // blank slot; it proceeds only when the daylight check returns true.
                if (_enclosureDeviceModelView.FirstEcoSystemLinkOfDevice.HasMoreThan16DaylightSensorsProgrammed(sensorModelView.SensorInfo.SensorTypes))
                {
                    if (shouldSensorBeUnassignedFromDevice)
                    {
                        SensorToBeAssigned.UnassignDeviceSensorAssociation(SensorToBeAssigned.DeviceSensorAssociationModelViewCollection[0]);
                    }
                    if (EquipmentLocationsUtility.IsIncompatibleSensorAssigningOnLink(_enclosureDeviceModelView, sensorModelView))
                    {
                        if (AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink() == false)
                        {
                            return isAssigned;
                        }
                    }
                    // Shows the no-more-sensors message itself when the first device has no free
                    // matching slot.
                    isAssigned = AssignSensorToBlankDeviceSensorAssociation(sensorModelView);
                    if (isAssigned)
                    {
                        RefreshSuccessfulAssignment(sensorModelView);
                    }

                }
            }
            return isAssigned;
        }

        /// <summary>
        /// Mirrors the device-sensor association version for sensor connections, where occupants
        /// are found through the connection's sensor-connection associations rather than an
        /// AssociatedSensor property. It returns true only when an assignment was made.
        /// </summary>
        private bool AssignWirelessSensorToSensorConnection(SensorConnectionModelViewBase sensorConnection, SensorModelView sensorModelView, bool shouldSensorBeUnassignedFromDevice)
        {
            bool isAssigned = false;
            if (!EquipmentLocationsUtility.IsWirelessSensorTypeIsCompatibleWithDevice(sensorModelView.SensorInfo.SensorTypes, SelectedEnclosureModelView))
            {
                return false;
            }
            //Wireless Sensor will be assigned to first device if not assigned, So 0 index is taken
            EnclosureDeviceModelView _enclosureDeviceModelView = SelectedEnclosureModelView.DeviceModelViewCollection[0] as EnclosureDeviceModelView;
            int sensorSortOrder = 0;

            // Same flag overlap test as for device-sensor associations, applied to the
            // connection's SensorConnectionDetailInfo.
            var newDeviceSansorAssociation = _enclosureDeviceModelView.SensorConnectionModelViewCollection.FirstOrDefault(deviceSAMV => ((deviceSAMV.SensorConnectionDetailInfo.SensorTypes & sensorModelView.SensorInfo.SensorTypes) > SensorTypes.None));
            if (sensorConnection.ParentModelView != null)
            {
                if ((sensorConnection.SensorConnectionDetailInfo.SensorTypes & sensorModelView.SensorInfo.SensorTypes) <= SensorTypes.None)
                {
                    // The alternative connection must accept one of the sensor's types and hold
                    // only associations whose connection shares the sensor's own parent, so no
                    // sensor from elsewhere already occupies it.
                    newDeviceSansorAssociation = ((EnclosureDeviceModelView)sensorConnection.ParentModelView).SensorConnectionModelViewCollection.FirstOrDefault(sc => ((sc.SensorConnectionDetailInfo.SensorTypes & sensorModelView.SensorInfo.SensorTypes) > SensorTypes.None) && sc.SensorSensorConnectionAssociationModelViewCollection.Where(sc1 => !sc1.AssociatedSensorConnection.ParentModelView.Equals(sensorModelView.ParentModelView)).Count() == 0);
                }
                else
                {
                    newDeviceSansorAssociation = sensorConnection;
                }
                if (newDeviceSansorAssociation == null)
                {
                    DisplayNoMoreSensorCanBeAssignedMessage();
                    return isAssigned;
                }
                // An association counts as an occupant unless it links to a control station that
                // already has a SensorModelView; any non-control-station link also counts. When
                // none is found, the connection is treated as empty.
                var availableSensorSensorConnectionAssociation = sensorConnection.SensorSensorConnectionAssociationModelViewCollection.Where(sc => !(sc.AssociatedSensorConnection.ParentModelView is ControlStationDeviceModelView) || ((ControlStationDeviceModelView)sc.AssociatedSensorConnection.ParentModelView).SensorModelView == null).FirstOrDefault();
                bool isSensorUnassignedFromDevice = availableSensorSensorConnectionAssociation == null;

                // The occupant is the sensor that owns the found association, and its types drive
                // the replacement prompt.
                if (!isSensorUnassignedFromDevice && AskUserToReplacePreAssignedSensor(((SensorModelView)availableSensorSensorConnectionAssociation.ParentModelView).SensorInfo.SensorTypes))
                {
                    if (_enclosureDeviceModelView.FirstEcoSystemLinkOfDevice.HasMoreThan16DaylightSensorsProgrammed(sensorModelView.SensorInfo.SensorTypes))
                    {
                        if (EquipmentLocationsUtility.IsIncompatibleSensorAssigningOnLink(_enclosureDeviceModelView, sensorModelView))
                        {
                            if (AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink() == false)
                            {
                                return isAssigned;
                            }
                        }
                        // Removes the occupying sensor through its connection and keeps that
                        // association's sort order for the newcomer.
                        availableSensorSensorConnectionAssociation.AssociatedSensorConnection.UnassignSensor((SensorModelView)availableSensorSensorConnectionAssociation.ParentModelView);
                        sensorSortOrder = availableSensorSensorConnectionAssociation.SortOrder;
                        isSensorUnassignedFromDevice = true;
                    }

                }

                if (isSensorUnassignedFromDevice)
                {
                    if (shouldSensorBeUnassignedFromDevice)
                    {
                        // Detaches SensorToBeAssigned from the connection of its first
                        // sensor-connection association, making this a move.
                        SensorToBeAssigned.SensorSensorConnectionAssociationCollection[0].AssociatedSensorConnection.UnassignSensor(SensorToBeAssigned);
                    }
                    if (EquipmentLocationsUtility.IsIncompatibleSensorAssigningOnLink(_enclosureDeviceModelView, sensorModelView))
                    {
                        if (AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink() == false)
                        {
                            return isAssigned;
                        }
                    }
                    // Sensors that are neither MyRoom occupancy master nor micro go into the
                    // chosen connection with the carried sort order; MyRoom occupancy sensors
                    // instead go to the first blank matching connection.
                    if ((sensorModelView.SensorTypes & SensorTypes.MyRoomOccupancyMaster) <= SensorTypes.None && (sensorModelView.SensorTypes & SensorTypes.MyRoomOccupancyMicro) <= SensorTypes.None)
                    {
                        newDeviceSansorAssociation.AssignSensor(sensorModelView);
                        // Picks the association whose connection has a parent other than the
                        // sensor's own parent, that is the new link, and gives it the replaced
                        // sensor's sort order. First throws if no such association exists.
                        sensorModelView.SensorSensorConnectionAssociationCollection.Where(sc => !sc.AssociatedSensorConnection.ParentModelView.Equals(sensorModelView.ParentModelView)).First().SensorSortOrder = sensorSortOrder;

                    }
                    else
                    {
                        AssignSensorToBlankSensorConnection(sensorModelView);
                    }
                    RefreshSuccessfulAssignment(sensorModelView);
                    isAssigned = true;

                }
            }
            //Sensor will be assigned to first device if not assigned
            else if (_enclosureDeviceModelView != null)
            {
                // A parentless target means the sensor goes to the first blank matching connection
                // on the first device, again only when the daylight check returns true.
                if (_enclosureDeviceModelView.FirstEcoSystemLinkOfDevice.HasMoreThan16DaylightSensorsProgrammed(sensorModelView.SensorInfo.SensorTypes))
                {
                    if (shouldSensorBeUnassignedFromDevice)
                    {
                        SensorToBeAssigned.SensorSensorConnectionAssociationCollection[0].AssociatedSensorConnection.UnassignSensor(SensorToBeAssigned);
                    }
                    if (EquipmentLocationsUtility.IsIncompatibleSensorAssigningOnLink(_enclosureDeviceModelView, sensorModelView))
                    {
                        if (AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink() == false)
                        {
                            return isAssigned;
                        }
                    }
                    isAssigned = AssignSensorToBlankSensorConnection(sensorModelView);
                    if (isAssigned)
                    {
                        RefreshSuccessfulAssignment(sensorModelView);
                    }

                }
            }
            return isAssigned;
        }

        /// <summary>
        /// Handles only sensors whose types equal exactly EmergencyLightingInterface; for anything
        /// else, including null, it returns false without acting.
        /// </summary>
        private bool AssignEmergencyLightingInterfaceToDeviceSensorAssociation(DeviceSensorAssociationModelView deviceSensorAssociationModelView, SensorModelView sensorModelView)
        {
            bool isAssignedSuccessfully = false;
            if (sensorModelView != null && sensorModelView.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingInterface)
            {
                // Finds the enclosure device that owns the target slot; SingleOrDefault throws if
                // more than one device contains it.
                DeviceModelViewBase deviceModelViewBase = SelectedEnclosureModelView.DeviceModelViewCollection.SingleOrDefault(deviceModelBase => deviceModelBase.DeviceSensorAssociationModelViewCollection.Contains(deviceSensorAssociationModelView));
                if (deviceModelViewBase != null && 
                    EquipmentLocationsUtility.CheckIfSensorAlreadyAssignedToDevice(deviceModelViewBase, sensorModelView)) 
                {
                    // An interface already on this device is refused with an error, and the method
                    // reports true here without assigning anything.
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.EmergencyInterfaceOnSameDeviceText));
                    return true;
                }
                if (!EquipmentLocationsUtility.IsWirelessSensorTypeIsCompatibleWithDevice(sensorModelView.SensorInfo.SensorTypes, SelectedEnclosureModelView))
                {
                    return false;
                }
                bool isUnassignSucceeded = true;
                if (deviceSensorAssociationModelView.AssociatedSensor != null)
                {
                    // Replacement needs the user's consent; if it is refused, nothing is assigned
                    // and false is returned.
                    isUnassignSucceeded = AskUserToReplacePreAssignedSensor(deviceSensorAssociationModelView.AssociatedSensor.SensorInfo.SensorTypes);
                    if (isUnassignSucceeded)
                    {
                        // When the incoming sensor already has a SensorConnectionAssignedTo, the
                        // occupant is unassigned from the association held by
                        // wiredDevicePlaceholder rather than from the target slot.
                        if (sensorModelView.SensorConnectionAssignedTo == null)
                        {
                            deviceSensorAssociationModelView.AssociatedSensor.UnassignDeviceSensorAssociation(deviceSensorAssociationModelView);
                        }
                        else
                        {
                            deviceSensorAssociationModelView.AssociatedSensor.UnassignDeviceSensorAssociation(wiredDevicePlaceholder.DeviceSensorAssociationModelView);
                        }
                    }
                }

                if (isUnassignSucceeded)
                {
                    try
                    {
                        sensorModelView.AssignDeviceSensorAssociation(deviceSensorAssociationModelView);
                        isAssignedSuccessfully = true;
                    }
                    catch (BusinessRuleException bre)
                    {
                        // Only the single-button-type rule violation for an emergency interface is
                        // handled; every other business rule error is rethrown with its original
                        // stack.
                        if (sensorModelView.SensorInfo.SensorTypes == SensorTypes.EmergencyLightingInterface
                                   && bre.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.SensorSupportsOnlyOneButtonType)
                        {
                            // If neither the sensor nor the project has a fire-alarm preference
                            // yet, the project preference is set to true and the assignment is
                            // tried once more. A second failure propagates to the caller.
                            if (sensorModelView.IsFireAlarmInterface == null && ProjectModelView.GetInstance.IsFireAlarmInterfacePreferenceValue == null)
                            {
                                ProjectModelView.GetInstance.IsFireAlarmInterfacePreferenceValue = true;
                                sensorModelView.AssignDeviceSensorAssociation(deviceSensorAssociationModelView);
                                isAssignedSuccessfully = true;
                            }
                            else
                            {
                                throw;
                            }
                        }
                        else
                        {
                            throw;
                        }
                    }
                    if (isAssignedSuccessfully)
                    {
                        RefreshSuccessfulAssignment(sensorModelView);
                    }
                }
            }
            return isAssignedSuccessfully;
        }

        /// <summary>
        /// Used after a device-sensor assignment to also fill a sensor connection. A connection
        /// qualifies when it accepts any of the sensor's types and holds no sensors; if none
        /// qualifies, nothing happens and no message is shown.
        /// </summary>
        private void AssignWirelessSensorToSensorConnection(SensorBaseModelView sensorModelView)
        {
            SensorTypes sensorToBeAssignedType = sensorModelView.SensorTypes;

            var blankSensorConnection = SelectedDeviceGroupModelView.DeviceModelViewCollection[0].SensorConnectionModelViewCollection.FirstOrDefault(p => (p.SensorConnectionDetailInfo.SensorTypes & sensorToBeAssignedType) != (SensorTypes)0 && p.SensorModelViewCollection.Count == 0);
            if (blankSensorConnection != null)
                blankSensorConnection.AssignSensor(sensorModelView);
        }

        private void UnAssignWirelessSensorFromSensorConnection(SensorConnectionModelViewBase sensorConnectionMV)
        {
            // Takes the owning sensor from the connection's first association, so the connection
            // must hold at least one; the unassign command's can-execute check makes sure of that.
            SensorModelView sensorMV = (SensorModelView)sensorConnectionMV.SensorSensorConnectionAssociationModelViewCollection[0].ParentModelView;
            SensorGroupModelView sensorGroupModelView = sensorMV.ParentModelView as SensorGroupModelView;
            // When every sensor of the group sits on the same device, the whole group is removed
            // from the connection at once; otherwise only this sensor is removed.
            if (sensorGroupModelView != null && sensorGroupModelView.AllSensorsAssignedOnSameDevice)
            {
                sensorConnectionMV.UnassignSensor(sensorGroupModelView);
            }
            else
            {
                sensorConnectionMV.UnassignSensor(sensorMV);
            }
            FireSuccessfulUnassignmentEvent(sensorMV);
        }

        private bool AssignSensorToBlankDeviceSensorAssociation(SensorModelView sensorModelView)
        {
            bool isAssigned = false;
            // Always looks on the first device of the selected enclosure for the next slot that
            // accepts the sensor's types.
            var blankDevicesensorConnection = SelectedEnclosureModelView.DeviceModelViewCollection[0].GetNextAvailableDeviceSensorAssociation(sensorModelView.SensorInfo.SensorTypes);
            if (blankDevicesensorConnection != null)
            {
                sensorModelView.AssignDeviceSensorAssociation(blankDevicesensorConnection);
                isAssigned = true;
            }
            else
            {
                DisplayNoMoreSensorCanBeAssignedMessage();
            }

            return isAssigned;
        }

        /// <summary>
        /// Enables unassign for a device-sensor association that has a parent and a sensor, or for
        /// a sensor connection that has a DomainModelView and at least one association. Any other
        /// parameter yields false.
        /// </summary>
        private bool CanExecuteUassignWirelessSensor(object parameter)
        {
            bool isUnassigned = false;
            var deviceSensorAssociation = parameter as DeviceSensorAssociationModelView;
            if (deviceSensorAssociation != null && deviceSensorAssociation.ParentModelView != null && deviceSensorAssociation.AssociatedSensor != null)
            {
                isUnassigned = true;
            }
            var sensorConnection = parameter as SensorConnectionModelViewBase;
            if (sensorConnection != null)
            {
                if (sensorConnection.DomainModelView != null && sensorConnection.SensorSensorConnectionAssociationModelViewCollection.Count != 0)
                {
                    isUnassigned = true;
                }
            }
            return isUnassigned;
        }

        /// <summary>
        /// Accepts either slot kind as the parameter. A PreValidationException from either path is
        /// shown as an error dialog instead of propagating.
        /// </summary>
        private void UnassignWirelessSensor(object parameter)
        {
            try
            {
                var deviceSensorAssociation = parameter as DeviceSensorAssociationModelView;
                if (deviceSensorAssociation != null)
                {
                    if (deviceSensorAssociation.AssociatedSensor != null)
                    {
                        // Records the parent of the slot's Fixture ancestor so that grouped
                        // siblings can be matched to their slots under the same parent.
                        DomainObjectModelViewBase parentDomainObjectModelViewBase = deviceSensorAssociation.GetAncestorObject(ObjectType.Fixture).ParentModelView;
                        SensorModelView sensorModelView = deviceSensorAssociation.AssociatedSensor;
                        SensorGroupModelView sensorGroupModelView = sensorModelView.ParentModelView as SensorGroupModelView;
                        if (sensorGroupModelView != null && sensorGroupModelView.AllSensorsAssignedOnSameDevice)
                        {
                            // Each sensor in the group is unassigned from its own association
                            // under that same parent, so the group leaves this location together.
                            foreach (SensorModelView groupedSensorView in sensorGroupModelView.ChildSensors)
                            {
                                groupedSensorView.UnassignDeviceSensorAssociation(groupedSensorView.DeviceSensorAssociationModelViewCollection.Where(currentDeviceSensorAssociation => currentDeviceSensorAssociation.GetAncestorObject(ObjectType.Fixture).ParentModelView == parentDomainObjectModelViewBase).FirstOrDefault());
                            }
                        }
                        else
                        {
                            deviceSensorAssociation.AssociatedSensor.UnassignDeviceSensorAssociation(deviceSensorAssociation);
                        }
                        FireSuccessfulUnassignmentEvent(sensorModelView);
                        // Clears a pending cut only if it was made on this screen and is a
                        // device-sensor association, since its source may be the slot just
                        // emptied.
                        if (Clipboard.Instance.CurrentUIContext == this.UIContext && Clipboard.Instance.CurrentClipboardObject is DeviceSensorAssociationModelView)
                        {
                            Clipboard.Instance.ClearClipboard();
                        }
                    }

                    // Fires the filter change even for an empty slot, so the DefineEquipment view
                    // re-filters after every unassign call.
                    FireFilterChangedEvent(deviceSensorAssociation, QuantumResiUIContext.DefineEquipment);
                }


                var sensorConnection = parameter as SensorConnectionModelViewBase;
                if (sensorConnection != null)
                {
                    UnAssignWirelessSensorFromSensorConnection(sensorConnection);
                    if (Clipboard.Instance.CurrentUIContext == this.UIContext && Clipboard.Instance.CurrentClipboardObject is SensorConnectionModelViewBase)
                    {
                        Clipboard.Instance.ClearClipboard();
                    }

                    // A fresh association built on the selected enclosure serves only as the
                    // argument for the filter change event.
                    FireFilterChangedEvent(new SensorSensorConnectionAssociationModelView(SelectedEnclosureModelView), QuantumResiUIContext.DefineEquipment);

                }
            }
            catch (PreValidationException preValidationException)
            {
                MessageDialogService.ShowError(preValidationException.Message);
            }
        }

        /// <summary>
        /// Cutting only stores the slot on the shared clipboard with this screen's UIContext;
        /// nothing is unassigned until a paste acts on it.
        /// </summary>
        private void CutWirelessSensor(object parameter)
        {
            var deviceSensorAssociation = parameter as DeviceSensorAssociationModelView;
            if (deviceSensorAssociation != null)
            {
                Clipboard.Instance.SetData(deviceSensorAssociation, this.UIContext);
            }

            var sensorConnection = parameter as SensorConnectionModelViewBase;
            if (sensorConnection != null)
            {
                Clipboard.Instance.SetData(sensorConnection, this.UIContext);
            }

            // The paste command has to re-check whether it can run now that the clipboard holds a
            // slot.
            RaiseCanExecuteChanged(PasteWirelessSensorCommand);
        }

        /// <summary>
        /// Cut is allowed for a device-sensor association with a parent and a sensor, or for a
        /// sensor connection with a parent and at least one sensor. The connection test uses
        /// ParentModelView and SensorModelViewCollection, unlike the unassign check.
        /// </summary>
        private bool CanExecuteCutWirelessSensor(object parameter)
        {
            bool isCut = false;
            var deviceSensorAssociation = parameter as DeviceSensorAssociationModelView;
            if (deviceSensorAssociation != null && deviceSensorAssociation.ParentModelView != null && deviceSensorAssociation.AssociatedSensor != null)
            {
                isCut = true;
            }
            var sensorConnection = parameter as SensorConnectionModelViewBase;
            if (sensorConnection != null)
            {
                if (sensorConnection.ParentModelView != null && sensorConnection.SensorModelViewCollection.Count != 0)
                {
                    isCut = true;
                }
            }
            return isCut;
        }

    }
}
