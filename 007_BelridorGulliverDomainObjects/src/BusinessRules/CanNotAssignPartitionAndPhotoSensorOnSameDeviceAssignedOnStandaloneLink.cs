/*
 * Blocks edits that would leave a QSIOGen2 enclosure device on a QSWired_Standalone link with both
 * a partition sensor and a photocell assigned, and it checks this only when the configured product
 * type is GulliverQSIndigo. The command overload looks at the command type to find which devices
 * will end up on a standalone link, then asks IsPartitionAndPhotoCellSensorAssigned about each
 * one. Sensor assignments and reconnections go through CanAssignSensor, and a change to a sensor's
 * ModelInfo goes through the property overload; both reach IsDeviceCompatibleForLink, which
 * compares the incoming sensor model with the sensors already on the device. A false result from
 * either overload fails the rule; apart from the error code set in the constructors, the rule
 * holds no state.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Implements business rule for can not assign partition and photo sensor on same standalone link.
    /// </summary>
    internal class CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink" /> class.
        /// </summary>
        /// <param name="commandType">Command type.</param>
        /// <param name="domainObjectType">Domain object type.</param>
        /// <param name="errorMessageStringKey">String key to be used to get resource string for error message.</param>
        private CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink(
            System.Type commandType,
            System.Type domainObjectType,
            I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Stores this rule's own error code in the inherited field; both constructors set the
            // same value, so the code does not depend on which Create overload built the rule.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink" /> class.
        /// </summary>
        /// <param name="domainObjectType">Domain object type.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="errorMessageStringKey">String key to be used to get resource string for error message.</param>
        private CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink(
            System.Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // In this property-change variant the base receives a property name instead of a
            // command type; the property overload of ValidateRule later compares that name against
            // "ModelInfo".
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink;
        }

        /// <summary>
        /// Creates instance of <see cref="CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink"/> class.
        /// </summary>
        /// <param name="commandType">Command type.</param>
        /// <param name="domainObjectType">Domain object type.</param>
        /// <param name="errorMessageStringKey">String key to be used to get resource string for error message.</param>
        /// <returns>Instance of <see cref="CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink"/> class.</returns>
        internal static CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink Create(
            System.Type commandType,
            System.Type domainObjectType,
            I18NStringKey errorMessageStringKey) => new(commandType, domainObjectType, errorMessageStringKey);


        /// <summary>
        /// Creates instance of <see cref="CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink"/> class.
        /// </summary>
        /// <param name="domainObjectType">Domain object type.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="errorMessageStringKey">String key to be used to get resource string for error message.</param>
        /// <returns>Instance of <see cref="CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink"/> class.</returns>
        internal static CanNotAssignPartitionAndPhotoSensorOnSameDeviceAssignedOnStandaloneLink Create(
            System.Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey) => new(domainObjectType, propertyName, errorMessageStringKey);

        /// <summary>
        /// Validates command against business rule.
        /// </summary>
        /// <param name="target">Target on which command is to be validated.</param>
        /// <param name="command">Command to be validated.</param>
        /// <returns>Returns true if command passes the validation, false otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Check for QS Indigo product code.
            var isSuccess = true;
            // For every other product type nothing below runs and isSuccess stays true, so the
            // rule always passes.
            if (GulliverConfiguration.Instance.ProductType == ProductType.GulliverQSIndigo)
            {
                switch (command) 
                {
                    // Both command types are handled the same way: the link being assigned to is
                    // read from the command's parameter array.
                    case AssignToLinkCommand:
                    case AssignAndReArrangeDevicesOnLink:
                        // The parameters are cast to an object array and element 1 is taken as the
                        // link; if that element is not a Link, the as-cast gives null and the
                        // command passes.
                        var linkToAssign = ((object[])command.CommandParameters)[1] as Link;
                        if (linkToAssign != null && linkToAssign.LinkInfo.LinkType == LinkType.QSWired_Standalone)
                        {
                            if (target is LinkNode)
                            {
                                // For a single link node, the device is the node's parent; the
                                // command fails if that device is a QSIOGen2 that already has both
                                // sensor kinds.
                                var assignedDevice = (DomainDeviceBase)((LinkNode)target).BelridorParent;
                                isSuccess = !IsPartitionAndPhotoCellSensorAssigned(assignedDevice);
                            }
                            else if (target is Enclosure
                                && ((Enclosure)target).GetEnclosureDevices().Any(ed => IsPartitionAndPhotoCellSensorAssigned(ed)))
                            {
                                // An enclosure fails if any of its enclosure devices already has
                                // both sensors; Any stops at the first match, and an enclosure
                                // with no devices passes.
                                isSuccess = false;
                            }
                        }

                        break;
                    case AssignAndReArrangeDevicesOnPowerSupplyOutput:
                        DomainDeviceBase deviceToMove = ((AssignAndReArrangeDevicesOnPowerSupplyOutput)command).DeviceToMove;
                        // A device moved onto a power supply output ends up on the link that the
                        // output's owning device uses to reach the communications master; if that
                        // link is null, the device is not on a link yet and nothing is checked.
                        Link link = ((target as PowerSupplyOutput).BelridorParent as DomainDeviceBase).LinkToCommunicationsMasterDevice;
                        if ((link != null)
                         && link.LinkInfo.LinkType == LinkType.QSWired_Standalone
                         && IsPartitionAndPhotoCellSensorAssigned(deviceToMove))
                        {
                            isSuccess = false;
                        }

                        break;
                    case AssignSensorCommand:
                        var assignSensorCommand = command as AssignSensorCommand;
                        // An assignment is judged by comparing the incoming sensor's model with
                        // the sensors already on the connection's device, not by the existing
                        // combination on that device.
                        isSuccess = CanAssignSensor(assignSensorCommand.SensorBase, assignSensorCommand.SensorConnection);
                        break;
                    case ReconnectSensorCommand:
                        var reconncetSensorCommand = (ReconnectSensorCommand)command;
                        var targetConnection = reconncetSensorCommand.TargetConnection;
                        isSuccess = CanAssignSensor(reconncetSensorCommand.SensorToReconnect, targetConnection);
                        // A reconnect can be a swap: the first sensor already on the target
                        // connection, if there is one, moves the other way. It is checked against
                        // the source connection only after the forward check passes. If the target
                        // is empty, only the forward move is checked.
                        var secondSensorBase = targetConnection.GetAssignedSensors().FirstOrDefault();
                        if (isSuccess && secondSensorBase != null)
                        {
                            isSuccess = CanAssignSensor(secondSensorBase, reconncetSensorCommand.SourceConnection);
                        }

                        break;
                    // Handled the scenario while dragging and dropping assignments (Sensor/SL) on Standalone QS link with T-Tap feature enabled 
                    case MoveAssignmentsOnLinkCommand:
                        // When the command says the T-tap check should not run, this command
                        // passes without any check.
                        if (!((MoveAssignmentsOnLinkCommand)command).CanExecuteBusinessRuleOfTTap)
                        {
                            // This prevalidation's logic is redundant in case of no t-tap (move assignment) on links.
                            break;
                        }

                        var destinationLink = target as Link;
                        var sourceLink = ((MoveAssignmentsOnLinkCommand)command).LinkToMoveAssignmentsFrom;
                        // The destination link's type decides whether a check is needed, but the
                        // devices checked come from the source link, because they are the ones
                        // being moved.
                        if (destinationLink.LinkInfo.LinkType == LinkType.QSWired_Standalone)
                        {
                            // QS IO where partition sensor is already assigned can't be moved to standalone QS link 
                            // if photocell is already present on that IO.
                            var devicesOnLink = sourceLink.ObservableAssignedLinkNodes;
                            // isSuccess is overwritten on each pass and the loop stops at the
                            // first device that breaks the rule, so the result is false if any
                            // device fails; an empty source link leaves it true.
                            foreach (var linkNode in devicesOnLink)
                            {
                                isSuccess = !IsPartitionAndPhotoCellSensorAssigned((DomainDeviceBase)linkNode.BelridorParent);
                                if (!isSuccess)
                                {
                                    break;
                                }
                            }
                        }

                        break;
                    case SplitLinksCommand:
                        if (!((SplitLinksCommand)command).CanExecuteBusinessRuleOfTTap)
                        {
                            // If SplitLinksCommand is not 'CanExecuteBusinessRuleOfTTap' then this prevalidation's logic is redundant.
                            break;
                        }

                        var splitLinksCommand = (SplitLinksCommand)command;

                        // If the source link's type does not support splitting, the rule fails
                        // outright, whatever the target type.
                        if (splitLinksCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported())
                        {
                            if (splitLinksCommand.TargetLinkInfo.LinkType == LinkType.QSWired_Standalone)
                            {
                                var devicesToMove = splitLinksCommand.DevicesToUnassignFromSourceLink;
                                // Only the devices being taken off the source link are checked,
                                // and only when they are going onto a standalone link; the loop
                                // stops at the first one that breaks the rule.
                                foreach (var device in devicesToMove)
                                {
                                    isSuccess = !IsPartitionAndPhotoCellSensorAssigned((DomainDeviceBase)device);
                                    if (!isSuccess)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            isSuccess = false;
                        }

                        break;
                    case AddNewStandaloneQSLinkAndAssignDevicesCommand:
                        var newLinkToBeCreatedContainer = target as Belridor.Gulliver.DomainObjects.Interfaces.IRootAreaParent;
                        ModelInfoController.GetController().GetLinkInfo(LinkType.QSWired_Standalone);
                        var devicesOnNewLink = ((AddNewStandaloneQSLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                        // If the command names no devices, or the list is null, every enclosure
                        // device in the root area becomes a candidate.
                        if (devicesOnNewLink == null || devicesOnNewLink.Count() == 0)
                        {
                            devicesOnNewLink = newLinkToBeCreatedContainer.RootArea.GetAllEnclosureDevices();
                        }

                        // Only QSIOGen2 devices with no link to a communications master are
                        // checked; devices that are already on a link are filtered out.
                        var qSIODevices = devicesOnNewLink.Where(d => IsQSIODevice(d) && d.LinkToCommunicationsMasterDevice == null);
                        isSuccess = !qSIODevices.Any(qsIO => IsPartitionAndPhotoCellSensorAssigned(qsIO));
                        break;
                    default:
                        // Any other command type passes this rule.
                        isSuccess = true;
                        break;
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Verify whether sensor can be assigned against the assignment partition.
        /// </summary>
        /// <param name="sensorBase">Instance of <see cref="SensorBase"/>.</param>
        /// <param name="sensorConnection">Instance of <see cref="SensorConnection"/>.</param>
        /// <returns><c>true</c> if command is executable, Otherwise <c>false</c>.</returns>
        private bool CanAssignSensor(SensorBase sensorBase, SensorConnection sensorConnection)
        {
            var isSuccess = true;
            // Sensor groups always pass; only individual sensors are checked. Anything else that
            // reaches the cast below must be a Sensor, or the cast throws.
            if (sensorBase is SensorGroup)
            {
                // Return the success state for sensor group. Business rule is to be implemented on individual sensor.
                return isSuccess;
            }
            var sensor = (Sensor)sensorBase;

            // A null connection leaves no device to compare against, so the sensor passes.
            if (sensorConnection != null)
            {
                // Verify if the device has this sensor assigned.
                DomainDeviceBase device = sensorConnection.BelridorParent as DomainDeviceBase;
                Link link = device.LinkToCommunicationsMasterDevice;
                // The device's current link decides the outcome; if the link is missing or not
                // standalone, IsDeviceCompatibleForLink returns true.
                isSuccess = IsDeviceCompatibleForLink(link, sensor.ModelInfo, device);
            }

            return isSuccess;
        }

        private bool IsPartitionAndPhotoCellSensorAssigned(DomainDeviceBase device)
        {
            // All three conditions must hold. A device that is not a QSIOGen2, or that has only
            // one of the two sensor kinds, passes.
            return (IsQSIODevice(device) && (IsSensorWithGivenTypeAssignedOnDevice(device, SensorTypes.Partition)
                && IsSensorWithGivenTypeAssignedOnDevice(device, SensorTypes.Photocell)));
        }

        /// <summary>
        /// Verify whether command has any business rule violations.
        /// </summary>
        /// <param name="target">Target object on which command is to be executed.</param>
        /// <param name="propertyValue">Property value which is being changed.</param>
        /// <returns><c>true</c> if command is executable, Otherwise <c>false</c>.</returns>
        protected override bool ValidateRule(
            IDomainObject target,
            object propertyValue)
        {
            // Check for QS Indigo product code.
            var isSuccess = true;
            if (GulliverConfiguration.Instance.ProductType == ProductType.GulliverQSIndigo)
            {
                // The target is cast straight to Sensor, so this overload needs a sensor target;
                // any other type would throw InvalidCastException.
                var sensor = (Sensor)target;
                var modelInfo = propertyValue as ModelInfo;
                // Only a change to the ModelInfo property is checked; changes to any other
                // property pass.
                if (PropertyName.Equals("ModelInfo"))
                {
                    // An unassigned sensor passes because there is no device to compare with. A
                    // new model with no sensor info also passes, because it has no sensor type to
                    // compare.
                    if (sensor.SensorConnectionAssignedTo != null && modelInfo.FirstSensorInfo != null)
                    {
                        // Verify if the device has this sensor assigned.
                        DomainDeviceBase device = sensor.SensorConnectionAssignedTo.BelridorParent as DomainDeviceBase;
                        Link link = device.LinkToCommunicationsMasterDevice;
                        // Unlike CanAssignSensor, this path checks that the device is a QSIOGen2
                        // before comparing, so other device types pass.
                        if (IsQSIODevice(device))
                        {
                            isSuccess = IsDeviceCompatibleForLink(link, modelInfo, device);
                        }
                     }
                }                
            }
            return isSuccess;
        }

        private bool IsQSIODevice(DomainDeviceBase device)
        {
            // A device whose model has no enclosure-device info is never treated as a QSIOGen2.
            return ((device.ModelInfo.EnclosureDeviceInfo != null) 
                && (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSIOGen2));
        }

        /// <summary>
        /// Determines whether the specified model information is a CCO daylight package.
        /// </summary>
        /// <param name="modelInfo">The model information.</param>
        /// <returns>
        ///   <c>true</c> if the specified model information is a CCO daylight package; otherwise, <c>false</c>.
        /// </returns>
        private bool IsCCODaylightPackage(ModelInfo modelInfo)
        {
            // The sensor type is tested with a bitwise AND, so a model with
            // Photocell|Partition still counts as a photocell. Only the first entry of
            // FamilyCategoryInfoList is compared with ColorChangingLEDPackage.
            return modelInfo.FirstSensorInfo != null 
                && (modelInfo.FirstSensorInfo.SensorTypes & SensorTypes.Photocell) > 0
                    && modelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.ColorChangingLEDPackage;
        }         

        private bool IsSensorWithGivenTypeAssignedOnDevice(DomainDeviceBase device, SensorTypes sensorTypes)
        {
            bool retValue = false;
            // Walks every sensor on every connection of the device and stops at the first match.
            foreach (SensorConnection sensorConnection in device.ObservableSensorConnections)
            {
                foreach (SensorBase sensor in sensorConnection.ObservableAssignedSensors)
                {
                    // Sensors marked IsMyRoomDoorSensor are ignored whatever their types.
                    // sensorTypes is a flag mask, so a mask with two flags would match a sensor
                    // that has either one.
                    if (!sensor.IsMyRoomDoorSensor && ((sensor.SensorTypes & sensorTypes) > 0))
                    {
                        retValue = true;
                        break;
                    }
                }

                // The inner break only leaves the sensor loop; this check leaves the connection
                // loop as well.
                if (retValue)
                {
                    break;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Verify if the device is compatible for link.
        /// </summary>
        /// <param name="link">Instance of <see cref="Link"/>.</param>
        /// <param name="newModelInfo">New <see cref="ModelInfo"/>.</param>
        /// <param name="device">Instance of <see cref="DomainDeviceBase"/>.</param>
        /// <returns>
        /// Return true if device is compatible.
        /// </returns>
        private bool IsDeviceCompatibleForLink(Link link, ModelInfo newModelInfo, DomainDeviceBase device)
        {
            var isSuccess = true;
            // Only standalone links are constrained; a null link passes.
            if (link != null && link.LinkInfo.LinkType == LinkType.QSWired_Standalone)
            {
                // A photocell model in the ColorChangingLEDPackage family is refused when the
                // device already has a partition sensor.
                if (IsCCODaylightPackage(newModelInfo))
                {
                    isSuccess = !IsSensorWithGivenTypeAssignedOnDevice(device, SensorTypes.Partition);
                }
                else if ((newModelInfo.FirstSensorInfo.SensorTypes & SensorTypes.Partition) > 0)
                {
                    // A model with the Partition flag is refused when the device already has
                    // a photocell. A photocell model from any other family, without
                    // Partition, passes both tests.
                    isSuccess = !IsSensorWithGivenTypeAssignedOnDevice(device, SensorTypes.Photocell);
                }
            }

            return isSuccess;
        }
    }
}
