/*
 * Pre-validates moves, merges, taps and sensor changes against power supply outputs, and rejects a
 * change by returning false or by throwing PreValidationException. A rule is built through one of
 * two Create factories. A property rule answers through the property overload of ValidateRule, and
 * a command rule through the command overload. The command overload dispatches on the command's
 * concrete type. Each branch gathers the affected devices or sensors and compares their summed
 * PowerDrawFromLink with the RemainingPowerSupply of the target output, and shared helpers also
 * refuse certain device kinds. Commands of any other type pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;



namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Rule that validates if a device can be assigned to a TLink or not.
    /// </summary>
    class ValidateDeviceAssignmentOnPowerSupplyOutput : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// private constructor to avoid directly creating object with this type.
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        private ValidateDeviceAssignmentOnPowerSupplyOutput(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// private constructor to avoid directly creating object with this type.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        private ValidateDeviceAssignmentOnPowerSupplyOutput(string propertyName, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Create a property related rule instance.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static ValidateDeviceAssignmentOnPowerSupplyOutput Create(string propertyName, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Builds a rule tied to a property change, answered by the property overload of
            // ValidateRule; the base constructor takes the domain object type before the property
            // name, the reverse of this factory's order.
            return new ValidateDeviceAssignmentOnPowerSupplyOutput(propertyName, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Create a command related rule instance.
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static ValidateDeviceAssignmentOnPowerSupplyOutput Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Builds a rule tied to a command type, answered by the command overload of
            // ValidateRule.
            return new ValidateDeviceAssignmentOnPowerSupplyOutput(commandType, domainObjectType, errorMessageStringKey);
        }

        #region Overridden Methods

        /// <summary>
        /// handles the validation for property related rules.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Starts valid; only a thermostat on a shade output that gains fan coil control by
            // this change can turn it false.
            bool returnValue = true;
            ControlStationDevice commercialColorTouch = target as ControlStationDevice;
            if (commercialColorTouch != null)
            {
                if (commercialColorTouch.IsPalladiomThermostat)
                {
                    // The null-conditional with ?? false treats a device with no assigned output
                    // as not being on a shade output, so it passes.
                    if (commercialColorTouch.PowerSupplyOutputAssignedTo?.IsShadePowerSupplyOutput ?? false)
                    {
                        bool isFanCUserControlByPowerSupply = false;
                        // The property being changed decides how propertyValue is read; any other
                        // property name leaves the flag false, so the change passes.
                        switch (PropertyName)
                        {
                            case "SelectedControlType":
                                // A null propertyValue compares unequal to FanCoilUnit and gives
                                // false.
                                isFanCUserControlByPowerSupply = (PalladiomThermostatControlType?)propertyValue == PalladiomThermostatControlType.FanCoilUnit;
                                break;
                            case "IncludeFCUPowerInLinkPDUCount":
                                // The new flag value counts only when the device already has FCU
                                // control; a null value becomes false through GetValueOrDefault.
                                isFanCUserControlByPowerSupply = commercialColorTouch.IsCommercialPalladiomThermostatWithFCUControl && ((bool?)propertyValue).GetValueOrDefault();
                                break;
                        }
                        if (isFanCUserControlByPowerSupply)
                        {
                            // Requires at least 5 remaining on the output, e.g. remaining 4.5
                            // fails and remaining 5 passes.
                            returnValue = commercialColorTouch.PowerSupplyOutputAssignedTo.RemainingPowerSupply >= 5;
                        }
                    }
                }
            }


            return returnValue;
        }

        /// <summary>
        /// validations for command related rules.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            //AssignDeviceAndReArrangeDevice
            if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                AssignAndReArrangeDevicesOnPowerSupplyOutput powerSupplyCommand = command as AssignAndReArrangeDevicesOnPowerSupplyOutput;
                // Only shade outputs are checked; a move onto any other output falls through to
                // the final return true.
                if (powerSupplyCommand.PowerSupplyOutput.IsShadePowerSupplyOutput)
                {
                    // Enters the link check only when the output's parent device has no
                    // communications link but the device being moved has one.
                    if (((DomainDeviceBase)powerSupplyCommand.PowerSupplyOutput.BelridorParent).LinkToCommunicationsMasterDevice == null && powerSupplyCommand.DeviceToMove.LinkToCommunicationsMasterDevice != null)
                    {
                        IEnumerable<ILinkAssignable> devicesToMove;

                        // A shade enclosure device that draws no power skips the link check and
                        // goes on to the single-device check below.
                        if (!powerSupplyCommand.DeviceToMove.IsShadeEnclosureDevice() || powerSupplyCommand.DeviceToMove.TotalUsedPowerSupply != 0)
                        {
                            TLinkNode tlinkNode = TLinkNode.GetTLinkNodeOfDevice(powerSupplyCommand.DeviceToMove, powerSupplyCommand.DeviceToMove.LinkToCommunicationsMasterDevice);
                            if (tlinkNode != null)
                            {
                                // Throws rather than returning false when the device's node
                                // already lies under a PowerSupplyTLink or its TLink sits under
                                // another TLinkNode.
                                if (tlinkNode.GetAncestorObject(ObjectType.PowerSupplyTLink) != null || ((TLink)tlinkNode.BelridorParent).BelridorParent is TLinkNode)
                                {
                                    throw new PreValidationException(I18NStrings.CannotMoveToPowerSupplyOutput);
                                }
                            }

                            // The device is checked together with the devices the helper says move
                            // with it, and the result is returned without the single-device check
                            // below.
                            devicesToMove = GetDevicesToMoveOnPowerSupplyTLink(powerSupplyCommand.DeviceToMove);
                            return IsAssignmentOnPowerSupplyOutputValidFor(devicesToMove, powerSupplyCommand.PowerSupplyOutput);
                        }
                    }
                    // Reached for shade outputs when the link block did not return; the device
                    // alone must not be a power supply device and must fit the output's remaining
                    // power.
                    if (powerSupplyCommand.DeviceToMove is DomainDeviceBase deviceToMove)
                    {
                        if (deviceToMove.IsPowerSupplyDevice() || !powerSupplyCommand.PowerSupplyOutput.IsRemainingPowerAvailableForDevice(deviceToMove))
                        {
                            return false;
                        }
                    }
                }
            }
            else if (command is MergeLinkAsTTapCommand && target is TLink)
            {
                //has Power Supply check TLink
                MergeLinkAsTTapCommand mergeLinkAsTTapCommand = command as MergeLinkAsTTapCommand;
                // The target may be the PowerSupplyTLink itself or a TLink nested beneath one; a
                // TLink with neither is not checked and passes.
                PowerSupplyTLink powerSupplyTLink = target as PowerSupplyTLink;
                if (powerSupplyTLink == null)
                {
                    powerSupplyTLink = (target as TLink).GetAncestorObject(ObjectType.PowerSupplyTLink) as PowerSupplyTLink;
                }

                if (powerSupplyTLink != null)
                {
                    // Every device on the merged source link must fit on that output together; a
                    // forbidden device kind throws inside the helper.
                    return IsAssignmentOnPowerSupplyOutputValidFor(mergeLinkAsTTapCommand.SourceLink.DevicesOnLink.OfType<DomainDeviceBase>(), powerSupplyTLink.PowerSupplyOutput);
                }
            }
            else if (command is AddNewGraphicalTTapLinkCommand && target is TLink)
            {
                AddNewGraphicalTTapLinkCommand addNewGraphicalTTapLinkCommand = command as AddNewGraphicalTTapLinkCommand;
                PowerSupplyTLink powerSupplyTLink = target as PowerSupplyTLink;
                if (powerSupplyTLink == null)
                {
                    powerSupplyTLink = (target as TLink).GetAncestorObject(ObjectType.PowerSupplyTLink) as PowerSupplyTLink;
                }
                if (powerSupplyTLink != null)
                {
                    // Takes the first connectable of the tapped device that can accept a
                    // PowerSupplyOutput connection; if there is none, the tap cannot be powered
                    // and fails.
                    IConnectable connectable = addNewGraphicalTTapLinkCommand.DeviceToTTap.ConnectionInfo.GetConnectablesThatCanConnect().FirstOrDefault(connectable => connectable.ConnectionTypes.Any(type => type == Gulliver.InfoObjects.ModelInfo.OutputConnection.PowerSupplyOutput));
                    if (connectable == null)
                    {
                        return false;
                    }
                    DomainDeviceBase device = DomainObjectUtilities.GetDeviceFromConnectable(connectable);
                    // A connectable with no owning device passes; otherwise the same device-kind
                    // and remaining-power checks as an output move apply.
                    if (device != null && (device.IsPowerSupplyDevice() || !powerSupplyTLink.PowerSupplyOutput.IsRemainingPowerAvailableForDevice(device)))
                    {
                        return false;
                    }
                }
            }
            else if (command is AssignAndReArrangeDevicesOnLink)
            {
                AssignAndReArrangeDevicesOnLink reArrangeCommand = command as AssignAndReArrangeDevicesOnLink;
                // Both link rearrange commands share the same check on the device at the target
                // location.
                return IsDeviceAssignmentValidOnLink(reArrangeCommand.DeviceAtTargetLocation, reArrangeCommand.Link);
            }
            else if (command is AssignPowerSupplyDeviceAndReArrange)
            {
                AssignPowerSupplyDeviceAndReArrange reArrangeCommand = command as AssignPowerSupplyDeviceAndReArrange;
                return IsDeviceAssignmentValidOnLink(reArrangeCommand.DeviceAtTargetLocation, reArrangeCommand.Link);
            }
            else if (command is AssignSensorCommand)
            {
                AssignSensorCommand assignSensorCommand = command as AssignSensorCommand;
                // A sensor group is judged by the summed draw of its child sensors on the target
                // device, and a single sensor by the connection it is assigned to.
                if (assignSensorCommand.SensorBase is SensorGroup)
                {
                    return CanAssignSensorOnDevice(assignSensorCommand.SensorBase as SensorGroup, target as DomainDeviceBase);
                }
                else if (assignSensorCommand.SensorBase is Sensor)
                {
                    return CanAssignSensorOnDevice(assignSensorCommand.SensorBase as Sensor, assignSensorCommand.SensorConnection);
                }
            }
            else if (command is ReconnectSensorCommand)
            {
                bool canAssignSensor = true;
                ReconnectSensorCommand reconnectSensorCommand = command as ReconnectSensorCommand;
                Sensor newSensor = (Sensor)reconnectSensorCommand.SensorToReconnect;
                // The first sensor already on the target connection is the one swapped out; an
                // empty connection makes this a plain assignment.
                Sensor oldSensor = reconnectSensorCommand.TargetConnection.GetAssignedSensors().FirstOrDefault();
                if (oldSensor == null)
                {
                    canAssignSensor = CanAssignSensorOnDevice(newSensor, reconnectSensorCommand.TargetConnection);
                }
                else if (oldSensor.SensorInfo.PowerDrawFromLink != newSensor.SensorInfo.PowerDrawFromLink)
                {
                    // Equal link draws leave both outputs' balances unchanged, so only differing
                    // draws are checked, in both directions: the new sensor into the target, then
                    // the old sensor back into the source.
                    canAssignSensor = CanSwapSensorForThisDevice(reconnectSensorCommand.TargetConnection, newSensor, oldSensor);
                    if (canAssignSensor)
                    {
                        canAssignSensor = CanSwapSensorForThisDevice(reconnectSensorCommand.SourceConnection, oldSensor, newSensor);
                    }
                }
                return canAssignSensor;

            }
            else if (command is ReconnectDeviceSensorAssociationCommand)
            {
                ReconnectDeviceSensorAssociationCommand reconnectDeviceSensorAssociation = command as ReconnectDeviceSensorAssociationCommand;
                return CanAssignSensorOnDevice((Sensor)reconnectDeviceSensorAssociation.SensorToReconnect, reconnectDeviceSensorAssociation.TargetConnection);
            }
            return true;
        }

        private bool CanSwapSensorForThisDevice(SensorConnection sensorConnection, Sensor newSensor, Sensor oldSensor)
        {
            DomainDeviceBase domainDevice = sensorConnection.ConnectionOwner as DomainDeviceBase;
            // A sensor for which IsPowerSupplyRequired is true at the connection's current sensor
            // count costs the link nothing, and so does an old sensor that already has an output
            // assigned.
            double newSensorPower = newSensor.IsPowerSupplyRequired(sensorConnection, sensorConnection.GetAssignedSensors().Count) ? 0 : newSensor.SensorInfo.PowerDrawFromLink;
            double oldSensorPower = oldSensor.PowerSupplyOutputAssignedTo != null ? 0 : oldSensor.SensorInfo.PowerDrawFromLink;
            // Passes when the owner is not a device or has no shade output; otherwise the old
            // sensor's draw is credited back, e.g. remaining 2, old 1, new 3 gives 2 + 1 >= 3 and
            // passes.
            return domainDevice == null || domainDevice.PowerSupplyOutputAssignedTo == null || !domainDevice.PowerSupplyOutputAssignedTo.IsShadePowerSupplyOutput || (domainDevice.PowerSupplyOutputAssignedTo.RemainingPowerSupply + oldSensorPower >= newSensorPower);
        }


        /// <summary>
        /// Rejects only when the owner device is on a shade output and the sensor's link draw is
        /// more than the remaining power.
        /// </summary>
        private bool CanAssignSensorOnDevice(Sensor sensor, IConnection connection)
        {
            DomainDeviceBase device = connection.ConnectionOwner as DomainDeviceBase;
            SensorConnection sensorConnection = connection as SensorConnection;
            if (device != null && device.PowerSupplyOutputAssignedTo != null && device.PowerSupplyOutputAssignedTo.IsShadePowerSupplyOutput)
            {
                // The count is raised by one because the sensor is not yet assigned; if it needs
                // its own supply at that count, it is not charged. Connections that are not
                // SensorConnections are always charged.
                if (sensorConnection == null || !sensor.IsPowerSupplyRequired(sensorConnection, sensorConnection.GetAssignedSensors().Count + 1))
                {
                    if (sensor.SensorInfo.PowerDrawFromLink > device.PowerSupplyOutputAssignedTo.RemainingPowerSupply)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool CanAssignSensorOnDevice(SensorGroup sensorGroup, DomainDeviceBase targetdevice)
        {
            if (targetdevice.PowerSupplyOutputAssignedTo != null && targetdevice.PowerSupplyOutputAssignedTo.IsShadePowerSupplyOutput)
            {
                // Child draws are summed with no IsPowerSupplyRequired exemption, e.g. children
                // drawing 1 and 2 against remaining 2.5 fail because 3 > 2.5.
                if (sensorGroup.GetChildSensors().Sum(sensor => sensor.SensorInfo.PowerDrawFromLink) > targetdevice.PowerSupplyOutputAssignedTo.RemainingPowerSupply)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Method to get Devices To move on Power Supply TLink.
        /// </summary>
        /// <param name="deviceToMove"></param>
        /// <returns></returns>
        private IEnumerable<ILinkAssignable> GetDevicesToMoveOnPowerSupplyTLink(DomainDeviceBase deviceToMove)
        {
            IEnumerable<ILinkAssignable> devicesToMove = null;
            Link sourceLink = deviceToMove.LinkToCommunicationsMasterDevice;

            // On an owner-less link type, the device is taken with its ancestor devices only when
            // it is the last device node on the link's TLink.
            if (sourceLink.LinkInfo.LinkType.IsOwnerLess())
            {
                TLinkNode convertTLink = sourceLink.TLink.ObservableChildTLinkNodes.LastOrDefault(node => node.TLinkNodeType == TLinkNodeType.Device);
                if (convertTLink != null && convertTLink.Device == deviceToMove)
                {
                    devicesToMove = new List<ILinkAssignable>() { deviceToMove };
                    (devicesToMove as List<ILinkAssignable>).AddRange(sourceLink.GetAncestorDevicesOnLink(deviceToMove));
                }
            }
            if (devicesToMove == null)
            {
                // In every other case, the device moves with its descendant devices, with
                // GetDescendantDevicesOnLink's flag set to true.
                devicesToMove = sourceLink.GetDescendantDevicesOnLink(deviceToMove, true);
            }

            return devicesToMove;
        }

        /// <summary>
        /// Method to check whether the devices can be assigned to power supply or not.
        /// </summary>
        /// <param name="devicesToAssign"></param>
        /// <param name="powerSuppyOutput"></param>
        /// <returns></returns>
        private bool IsAssignmentOnPowerSupplyOutputValidFor(IEnumerable<ILinkAssignable> devicesToAssign, PowerSupplyOutput powerSuppyOutput)
        {
            bool isValidAssignment = true;
            double deviceToMovePSRequired = 0;
            // Only DomainDeviceBase entries are checked and counted; any other ILinkAssignable is
            // skipped.
            foreach (DomainDeviceBase deviceOnLink in devicesToAssign.OfType<DomainDeviceBase>())
            {
                // A power supply device, a shade enclosure device, or an enclosure device whose
                // parent Enclosure has IsQSDinRailPanel set aborts the whole check with an
                // exception rather than false.
                if (deviceOnLink.IsPowerSupplyDevice() || deviceOnLink.IsShadeEnclosureDevice()
                    || (deviceOnLink is EnclosureDevice && ((Enclosure)deviceOnLink.BelridorParent).IsQSDinRailPanel))
                {
                    throw new PreValidationException(I18NStrings.CannotMoveToPowerSupplyOutput);
                }

                deviceToMovePSRequired += deviceOnLink.PowerDrawFromLink;
            }
            // The total draw must not exceed the remaining power, e.g. devices drawing 1.5 and 2
            // need 3.5, so remaining 3.5 passes and remaining 3 fails; an empty list needs 0.
            if (powerSuppyOutput.RemainingPowerSupply < deviceToMovePSRequired)
            {
                isValidAssignment = false;
            }

            return isValidAssignment;
        }

        /// <summary>
        /// Method to check is device Assignment valid on System Link or not.
        /// </summary>
        /// <param name="deviceAtTargetLocation"></param>
        /// <param name="link"></param>
        /// <returns></returns>
        private bool IsDeviceAssignmentValidOnLink(DomainDeviceBase deviceAtTargetLocation, Link link)
        {
            // A null target device means the drop is not next to a device, so it passes.
            if (deviceAtTargetLocation != null)
            {
                TLinkNode tLinkNodeOfTargetDevice = TLinkNode.GetTLinkNodeOfDevice(deviceAtTargetLocation, link);
                // Fails only when the target device's TLink node lies under a PowerSupplyTLink; a
                // device with no node on this link passes.
                PowerSupplyTLink powerSupplyTLink = tLinkNodeOfTargetDevice != null ? tLinkNodeOfTargetDevice.GetAncestorObject(ObjectType.PowerSupplyTLink) as PowerSupplyTLink : null;

                if (powerSupplyTLink != null)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}
