/*
 * Rejects a command when it would leave more than five devices with an RF temperature sensor
 * connection on one link; a true result means the rule holds. ValidateRule chooses a path by
 * command type. A move of assignments adds the counts of the source and destination links. Other
 * commands go through GetDeviceInfo, which fills a DeviceInfo from the command and target.
 * IsTotalRFTempSensorsOnLinkMoreThanMaxAllowed then adds the link's existing sensor devices to the
 * sensors the command would bring. DALI link nodes and time-clock verification assignments always
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class determines whether the limitation in case 249946 that restricts adding RF Temp Sensors
    /// to a single device (i.e. RF power supply) has been met. The limit is a total of five
    /// devices with RF Temp Sensor assigned. This count includes devices on other bays as well,
    /// since any of the devices can end up on the same bay as the current device.
    /// It should be noted that this business rule also limits devices to the 'Route RF Temp Sensor'
    /// through a different power supply link.
    /// </summary>
    internal class MaxAllowedRFTempSensorOnOneLinkRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Totals equal to this cap still pass and only exceeding it fails, except when a marked
        /// control station meets a link already at the cap.
        /// </summary>
        private const int MaxNumberOfRFTempSensors = 5;

        private MaxAllowedRFTempSensorOnOneLinkRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code the base class reports when ValidateRule returns false.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAddMoreSensorsForLink;
        }               

        /// <summary>
        /// The constructor is private, so instances are made only through this factory.
        /// </summary>
        public static MaxAllowedRFTempSensorOnOneLinkRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxAllowedRFTempSensorOnOneLinkRule(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // DALI link nodes are never limited, so the rule passes before any counting is done.
            LinkNode linkNode = target as LinkNode;
            if (linkNode != null && linkNode.LinkType == LinkType.Dali)
            {
                return true;
            }

            bool ruleValid = true;

            MoveAssignmentsOnLinkCommand moveCommand = command as MoveAssignmentsOnLinkCommand;
            if (moveCommand != null)
            {
                Link linkToMoveAssignmentsFrom = moveCommand.LinkToMoveAssignmentsFrom;
                // The destination link is the first command parameter, and the cast throws if that
                // parameter is not a Link.
                Link linkToMoveAssignmentsTo = (Link)moveCommand.CommandParameters[0];

                int countRFTempSensor = GetRFTempSensorsCountOnLink(linkToMoveAssignmentsFrom);
                int countNewRFTempSensor = GetRFTempSensorsCountOnLink(linkToMoveAssignmentsTo);

                // Whole links are counted, not only the assignments being moved: 3 on the source
                // plus 3 on the destination gives 6, which fails, while 2 plus 3 gives 5, which
                // passes.
                if ((countRFTempSensor + countNewRFTempSensor) > MaxNumberOfRFTempSensors)
                {
                    ruleValid = false;
                }
            }
            else
            {
                AssignItemCommand assignItemCommand = command as AssignItemCommand;
                // Assigning time-clock verification settings brings no sensor, so the rule passes.
                if (assignItemCommand != null && assignItemCommand.Child is TimeClockVerificationSettings)
                {
                    ruleValid = true;
                }
                else
                {
                    // A null result comes only when the assigned item's parent is not a device,
                    // and the rule then passes; GetDeviceInfo throws for command types it does not
                    // handle.
                    DeviceInfo? deviceInfo = GetDeviceInfo(command, target);
                    if (deviceInfo != null)
                    {
                        ruleValid = IsTotalRFTempSensorsOnLinkMoreThanMaxAllowed(deviceInfo.Value);
                    }

                }
            }

            return ruleValid;
        }       

        /// <summary>
        /// Counts only DomainDevice objects with exactly one child sensor connection of the RF
        /// temperature kind; a device with two connections, or a link assignable that is not a
        /// DomainDeviceBase, is not counted.
        /// </summary>
        private int GetRFTempSensorsCountOnLink(Link link)
        {
            return link.GetAllConnectedDevicesOrderedByPowerSupply().OfType<DomainDeviceBase>().
                    Where(device => device.ObjectType == ObjectType.DomainDevice
                        && device.ChildSensorConnections.Count == 1
                        && device.ChildSensorConnections[0].ObjectType == ObjectType.RFTemperatureSensorConnection).Count();
        }


        #region Helper Methods

        /// <summary>
        /// Holds what each command path could gather; fields left unset keep their defaults, and
        /// later checks rely on that: a null sensor marks the link-assignment path, and a null link
        /// keeps the count at zero.
        /// </summary>
        private struct DeviceInfo
        {
            public LinkNode linkNode;
            public Link link;
            public DomainDeviceBase device;
            public DeviceType deviceType;
            public SensorTypes sensorType;
            public Sensor sensor;
        }

        /// <summary>
        /// If all of the device details cannot be obtained, we will not fail the business rule as this could cause other
        /// false negatives.
        /// </summary>
        private DeviceInfo? GetDeviceInfo(ICommand command, IDomainObject target)
        {
            // Both link-assignment commands share one extraction path.
            if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
            {
                return GetDeviceInfoFromAssignLinkCommand(command, target);
            }
            else if (command is AssignItemCommand)
            {
                return GetDeviceInfoFromAssignItemCommand(command, target);
            }

            // Any other command type throws instead of passing.
            throw new BelridorException("Please configure this business rule for the command you wish to use this with.");
        }

        /// <summary>
        /// The target must be a LinkNode whose parent is a device, and the link is the second
        /// command parameter (null if it is not a Link). Only control stations and enclosure
        /// devices fill sensorType or deviceType; any other device leaves both at their defaults,
        /// so the limit check passes.
        /// </summary>
        private DeviceInfo GetDeviceInfoFromAssignLinkCommand(ICommand command, IDomainObject target)
        {
            DeviceInfo deviceInfo = new DeviceInfo();

            deviceInfo.linkNode = (LinkNode)target;
            deviceInfo.link = command.CommandParameters[1] as Link;
            deviceInfo.device = (DomainDeviceBase)deviceInfo.linkNode.BelridorParent;

            if (deviceInfo.device.ModelInfo.ControlStationDeviceInfo != null)
            {
                ControlStationDevice controlStation = (ControlStationDevice)deviceInfo.device;
                // A control station whose only sensor connection is RF temperature is marked
                // BODYTEMPSENSOR, which makes the limit check count it as one more sensor device
                // on the link.
                if (controlStation.ChildSensorConnections.Count == 1
                    && controlStation.ChildSensorConnections[0].ObjectType == ObjectType.RFTemperatureSensorConnection)
                {
                    deviceInfo.sensorType = SensorTypes.BODYTEMPSENSOR;
                }
            }
            else if (deviceInfo.device.ModelInfo.EnclosureDeviceInfo != null)
            {
                deviceInfo.deviceType = deviceInfo.device.ModelInfo.EnclosureDeviceInfo.DeviceType;
            }

            return deviceInfo;
        }

        private DeviceInfo? GetDeviceInfoFromAssignItemCommand(ICommand command, IDomainObject target)
        {
            AssignItemCommand assignItemCommand = (AssignItemCommand)command;
            // When the assigned child's parent is not a device, null is returned and the rule
            // passes.
            if (assignItemCommand.Child.BelridorParent is DomainDeviceBase)
            {

                DeviceInfo deviceInfo = new DeviceInfo();

                deviceInfo.device = (DomainDeviceBase)assignItemCommand.Child.BelridorParent;

                if (deviceInfo.device.ModelInfo.EnclosureDeviceInfo != null)
                {
                    deviceInfo.deviceType = deviceInfo.device.ModelInfo.EnclosureDeviceInfo.DeviceType;
                }

                // Setting sensor marks the sensor-assignment path, which
                // GetRfTempSensorCountWhenLinkAssigning skips.
                deviceInfo.sensor = (Sensor)target;
                // If the device has no link node on its controlling processor, link stays null,
                // the count stays zero, and the rule passes.
                if (deviceInfo.device.LinkNodeOnControllingProcessor != null)
                {
                    deviceInfo.link = deviceInfo.device.LinkNodeOnControllingProcessor.LinkAssignedTo;
                }

                return deviceInfo;
            }

            return null;
        }

        /// <summary>
        /// Returns true when the total stays within the cap and false when it is exceeded. Only
        /// HVAC controllers and marked control stations are counted; every other device passes. The
        /// count begins with the existing sensor devices on the link, adds the sensors the
        /// controller brings when it is linked, and then adds the sensors on all HVAC controllers
        /// on the link plus the item being assigned.
        /// </summary>
        private bool IsTotalRFTempSensorsOnLinkMoreThanMaxAllowed(DeviceInfo deviceInfo)
        {
            if (deviceInfo.deviceType == DeviceType.HVACController || deviceInfo.sensorType == SensorTypes.BODYTEMPSENSOR)
            {
                int rfTempSensorCountOnLink = 0;
                if (deviceInfo.link != null)
                {
                    ReadOnlyCollection<ILinkAssignable> connectedDevices = deviceInfo.link.GetAllConnectedDevicesOrderedByPowerSupply();
                    
                    List<DomainDeviceBase> connectedDevicesList = connectedDevices.OfType<DomainDeviceBase>().ToList();

                    rfTempSensorCountOnLink = connectedDevices.OfType<DomainDeviceBase>().
                        Where(device => device.ObjectType == ObjectType.DomainDevice
                            && device.ChildSensorConnections.Count == 1
                            && device.ChildSensorConnections[0].ObjectType == ObjectType.RFTemperatureSensorConnection).Count();

                    // A marked control station would be one more sensor device, so a link already
                    // holding 5 fails at once.
                    if (rfTempSensorCountOnLink == MaxNumberOfRFTempSensors && deviceInfo.sensorType == SensorTypes.BODYTEMPSENSOR)
                    {
                        return false;
                    }

                    // Example: 4 existing devices plus a controller bringing 2 linked sensors
                    // gives 6, which fails before the last step.
                    rfTempSensorCountOnLink += GetRfTempSensorCountWhenLinkAssigning(deviceInfo, connectedDevices.OfType<DomainDeviceBase>().ToList().AsReadOnly());
                    if (rfTempSensorCountOnLink > MaxNumberOfRFTempSensors)
                    {
                        return false;
                    }

                    // Uses the same device list to add sensors tied to every HVAC controller on
                    // the link, plus one for the item being assigned.
                    rfTempSensorCountOnLink += GetRfTempSensorCountWhenAssigningSensorOnHVACController(deviceInfo, connectedDevicesList.AsReadOnly());
                }

                // if the total is 5 or fewer return true, otherwise the limit of 5 has been exceeded.
                if (rfTempSensorCountOnLink > MaxNumberOfRFTempSensors)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get the count of sensors on the HVAC Controllers that are to be linked after the HVAC Controller is assigned to a Link.
        /// </summary>
        /// <param name="deviceInfo">devicceInfo containing all required parameters</param>
        /// <param name="domainDevices">readOnly Collection of connectedDevices on link</param>
        /// <returns>count of RF temp sensors</returns>
        private int GetRfTempSensorCountWhenLinkAssigning(DeviceInfo deviceInfo, ReadOnlyCollection<DomainDeviceBase> domainDevices)
        {
            int rfTempSensorCountOnLink = 0;
            // Runs only when an HVAC controller is being linked, since sensor is null only on that
            // path. Sensors whose devices are already on the link are skipped because the first
            // count already includes them.
            if (deviceInfo.deviceType == DeviceType.HVACController && deviceInfo.sensor == null)
            {
                foreach (DeviceSensorAssociation s in deviceInfo.device.ObservableDeviceSensorAssociationCollection)
                {
                    if (IsSensorLinkAssigned(s, domainDevices))
                    {
                        rfTempSensorCountOnLink++;
                    }
                }
            }

            return rfTempSensorCountOnLink;
        }

        /// <summary>
        /// Get the count of sensors including the one that is being assigned, to count its contribution to the total number of sensors
        /// on the link (while counting the sensor being assigned we need to make sure that the HVAC controller we are checking is
        /// already assigned to the link as we need to count the device being assigned and not to get multiple count of 1).
        /// </summary>
        /// <param name="deviceInfo">structure containing all required parameters</param>
        /// <returns>count of RF temp sensors</returns>
        private int GetRfTempSensorCountWhenAssigningSensorOnHVACController(DeviceInfo deviceInfo, ReadOnlyCollection<DomainDeviceBase> domainDevices)
        {
            int rfTempSensorCountOnLink = 0;

            // HVAC controllers are picked by the device type in their enclosure info; devices
            // without enclosure info are left out.
            List<DomainDeviceBase> hvacControllerList = domainDevices.Where(hvacControllerList => hvacControllerList.ModelInfo.EnclosureDeviceInfo != null
                                                        && hvacControllerList.ModelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.HVACController).ToList();

            ObservableCollection<DomainDeviceBase> collection = new ObservableCollection<DomainDeviceBase>(hvacControllerList);
            int listCountOnLink = hvacControllerList.ToList().Count;

            // The loop bound equals the number of HVAC controllers found, so every controller's
            // associations are visited.
            for (int i = 0; i < listCountOnLink; i++)
            {
                foreach (DeviceSensorAssociation s in collection[i].ObservableDeviceSensorAssociationCollection)
                {
                    if (IsSensorLinkAssigned(s, domainDevices))
                    {
                        rfTempSensorCountOnLink++;
                    }
                }
            }

            // && binds tighter than ||, so a BODYTEMPSENSOR device always adds one. Otherwise the
            // sensor being assigned adds one only if its parent is not already on the link and its
            // connection's device has a link node on its controlling processor.
            if (deviceInfo.sensor != null
                    && !domainDevices.Contains((DomainDeviceBase)deviceInfo.sensor.BelridorParent)
                    && ((DomainDeviceBase)deviceInfo.sensor.SensorConnectionAssignedTo.BelridorParent).LinkNodeOnControllingProcessor != null
                || deviceInfo.sensorType == SensorTypes.BODYTEMPSENSOR)
            {
                rfTempSensorCountOnLink++;
            }

            return rfTempSensorCountOnLink;
        }

        /// <summary>
        /// An association with no sensor is false. Otherwise it is true only when the sensor's
        /// parent is not among the link's devices and its connection's parent device sits on a
        /// controlling processor link node.
        /// </summary>
        private bool IsSensorLinkAssigned(DeviceSensorAssociation sensorAssociation, ReadOnlyCollection<DomainDeviceBase> domainDevices)
        {
            return sensorAssociation.AssociatedSensor != null
                && !domainDevices.Contains(sensorAssociation.AssociatedSensor.BelridorParent)
                && ((DomainDeviceBase)sensorAssociation.AssociatedSensor.SensorConnectionAssignedTo.BelridorParent).LinkNodeOnControllingProcessor != null;
        }

        #endregion
    }
}
