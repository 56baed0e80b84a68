/*
 * Validates, before a command runs, that wall controls and infrared sensors on a communications
 * link stay within the link's MaximumNumberOfWallCtrlsAndIRSensors. ValidateRule picks a branch by
 * command type. Most branches only gather the link, the sensors to add and a count of wall-control
 * stations, then fall through to CanAssignSensorToLink for one shared comparison. Reconnect
 * commands go through IsReconnectionValid instead. Link-creation, split, merge and paste commands
 * do their own totals and return or throw directly. A failure either returns false with
 * tokenReplacementValues holding the limit, or throws PreValidationException for HomeWorksQS and
 * power-supply links.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DomainObjects;
    using DomainObjects.BusinessRules;
    using DomainObjects.Commands;
    using DomainObjects.Interfaces;
    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.Configuration;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.I18N;
    using InfoObjects.ModelInfo;

    /// <summary>
    /// Max Pico IR Wall Controls Per Link Business Rule
    /// </summary>
    internal class MaxPicoIRWallControlsOnLink : PreValidationBusinessRuleBase
    {
        private MaxPicoIRWallControlsOnLink(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Every false result from this rule reports this error code, whichever command branch
            // produced it.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxWallControlsAndIRSensorsOnLinkPassedError;
        }

        /// <summary>
        /// Create a MaxPicoIRWallControlsOnLink based BusinessRule.
        /// </summary>
        /// <param name="domainObjectType">DomainObject</param>
        /// <param name="commandType">CommandType</param>
        /// <param name="errorMessageStringKey">I18N Key for Error Message</param>
        /// <returns>MaxPicoIRWallControlsOnLink BusinessRule</returns>
        internal static MaxPicoIRWallControlsOnLink Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MaxPicoIRWallControlsOnLink(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Business rule implementation method.
        /// </summary>
        /// <param name="command">Command that the business rule will be validating.</param>
        /// <param name="target">target object that the command will be applied on.</param>
        /// <returns>Boolean indicating a success or failure.</returns>
        protected override bool ValidateRule(Infrastructure.CommandFramework.ICommand command, IDomainObject target)
        {
            bool returnResult = true;
            // When the configured product type does not apply these link rules, every command
            // passes unchecked.
            if (GulliverConfiguration.Instance.ProductType.ApplyQSLinkRules())
            {
                // Stays null when a branch finds nothing to check, and CanAssignSensorToLink
                // treats a null link as a pass.
                Link communicationsLink = null;
                List<Sensor> sensorsOnLinkToBeAssigned = new List<Sensor>();
                // Wall-control stations are not sensors, so they are counted here and added to the
                // sensor count when the totals are compared.
                int controlStationToBeAssignedCount = 0;

                if (command is AssignSensorCommand || command is AssignWirelessSensorToDeviceCommand)
                {
                    // Parameter slots 1 and 2 are read as the connection and the sensor; the link
                    // comes from the connection's communications master device.
                    var sensorConnection = command.CommandParameters[1] as SensorConnection;
                    var sensorToAssign = command.CommandParameters[2] as SensorBase;
                    // Only sensors whose flags include Infrared or WallControl are gathered. Any
                    // other sensor leaves the link null, so the assignment passes.
                    if (((sensorToAssign.SensorTypes & SensorTypes.Infrared) == SensorTypes.Infrared) || ((sensorToAssign.SensorTypes & SensorTypes.WallControl) == SensorTypes.WallControl))
                    {
                        communicationsLink = sensorConnection.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice;
                        // A sensor group expands to its child sensors, so each member counts
                        // toward the limit.
                        sensorsOnLinkToBeAssigned = this.GetSensorsFromSensorBase(sensorToAssign);
                    }
                }
                else if (command is ReconnectSensorCommand)
                {
                    var reconnectWallControlCommand = (ReconnectSensorCommand)command;
                    // Returns at once and skips the shared check at the end. The station count
                    // passed is always zero on this path.
                    return this.IsReconnectionValid(
                        (DomainDeviceBase)reconnectWallControlCommand.SourceConnection.ConnectionOwner,
                        (DomainDeviceBase)reconnectWallControlCommand.TargetConnection.ConnectionOwner,
                        reconnectWallControlCommand.SensorToReconnect,
                        reconnectWallControlCommand.TargetConnection.GetAssignedSensors().FirstOrDefault(),
                        controlStationToBeAssignedCount);
                }
                else if (command is ReconnectDeviceSensorAssociationCommand)
                {
                    var reconnectDeviceSensorAssocCommand = (ReconnectDeviceSensorAssociationCommand)command;
                    return this.IsReconnectionValid(
                        (DomainDeviceBase)reconnectDeviceSensorAssocCommand.SourceConnection.ConnectionOwner,
                        (DomainDeviceBase)reconnectDeviceSensorAssocCommand.TargetConnection.ConnectionOwner,
                        reconnectDeviceSensorAssocCommand.SensorToReconnect,
                        reconnectDeviceSensorAssocCommand.TargetConnection.AssociatedSensor,
                        controlStationToBeAssignedCount);
                }
                else if (command is AssignItemCommand && target is Sensor)
                {
                    // Only a DeviceSensorAssociation child assigned to a sensor with the
                    // WallControl flag is counted. IR-only sensors fall through with a null link.
                    DeviceSensorAssociation deviceSensorAssociation = ((AssignItemCommand)command).Child as DeviceSensorAssociation;
                    var sensorToAssign = target as Sensor;

                    if (deviceSensorAssociation != null && sensorToAssign != null && ((sensorToAssign.SensorInfo.SensorTypes & SensorTypes.WallControl) == SensorTypes.WallControl))
                    {
                        communicationsLink = deviceSensorAssociation.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice;
                        sensorsOnLinkToBeAssigned.Add(sensorToAssign);
                    }
                }
                else if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
                {
                    // Parameter slot 1 is the destination link. Only MyRoom or QS link types are
                    // examined; other types keep the link but add nothing, so only the sensors
                    // already on it are checked.
                    communicationsLink = command.CommandParameters[1] as Link;
                    if (communicationsLink.LinkInfo.LinkType.IsMyRoomOrQSLink())
                    {
                        var linkNodeTarget = target as LinkNode;
                        if (linkNodeTarget != null)
                        {
                            var targetDevice = linkNodeTarget.BelridorParent as DomainDeviceBase;
                            // Processors are never counted.
                            if (!targetDevice.IsProcessor)
                            {
                                // A wall-control station on a non-HomeWorksQS link counts as one
                                // station. Otherwise control stations and enclosure devices add
                                // their assigned wall-control and IR sensors.
                                if (this.ShouldConsiderDeviceInWallControlCount(communicationsLink, targetDevice))
                                {
                                    controlStationToBeAssignedCount++;
                                }
                                else if (targetDevice is ControlStationDevice || targetDevice is EnclosureDevice)
                                {
                                    sensorsOnLinkToBeAssigned.AddRange(
                                        targetDevice.GetAssignedSensors(SensorTypes.WallControl | SensorTypes.Infrared));
                                }
                            }
                        }
                        else if (target is Enclosure)
                        {
                            var enclosureTarget = target as Enclosure;
                            // For an enclosure target, the sensors of every non-processor
                            // enclosure device are gathered.
                            foreach (EnclosureDevice device in enclosureTarget.GetEnclosureDevices().Where(ed => !ed.IsProcessor))
                            {
                                sensorsOnLinkToBeAssigned.AddRange(
                                    device.GetAssignedSensors(SensorTypes.WallControl | SensorTypes.Infrared));
                            }
                        }
                    }
                }
                else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
                {
                    var moveAndAssignFromPowerSupplyCommand = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                    // The link is the one the power supply output's parent device uses to reach
                    // its communications master.
                    communicationsLink = (((PowerSupplyOutput)target).BelridorParent as DomainDeviceBase).LinkToCommunicationsMasterDevice;
                    if (communicationsLink != null && communicationsLink.LinkInfo.LinkType.IsMyRoomOrQSLink())
                    {
                        // The moved device may count as a station and also add its sensors, so
                        // both totals can grow in one move.
                        if (this.ShouldConsiderDeviceInWallControlCount(communicationsLink, moveAndAssignFromPowerSupplyCommand.DeviceToMove))
                        {
                            controlStationToBeAssignedCount++;
                        }

                        sensorsOnLinkToBeAssigned.AddRange(
                            moveAndAssignFromPowerSupplyCommand.DeviceToMove.GetAssignedSensors(SensorTypes.WallControl | SensorTypes.Infrared));
                    }
                }
                else if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand || command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
                {
                    IRootAreaParent rootAreaParent = target as IRootAreaParent;
                    LinkInfo linkInfo = null;
                    IEnumerable<DomainDeviceBase> devicesToBeAssigned = null;
                    if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
                    {
                        linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.QSLink);
                        devicesToBeAssigned = ((AddNewStandaloneQSLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                    }
                    else if (command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
                    {
                        linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.MyRoomPrimeLink);
                        devicesToBeAssigned = ((AddNewMyRoomPrimeLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                    }

                    // With no explicit device list, every device in the root area that already has
                    // a link node is assumed to move onto the new link.
                    if (devicesToBeAssigned == null || devicesToBeAssigned.Count() == 0)
                    {
                        devicesToBeAssigned = rootAreaParent.RootArea.GetAllDevices().Where(d => d.LinkNodeToCommunicationsMasterDevice != null);
                    }

                    // Distinct counts a sensor shared by several devices only once.
                    var totalSensorCount = devicesToBeAssigned.SelectMany(device => device.GetAssignedSensors(SensorTypes.Infrared | SensorTypes.WallControl)).Distinct().Count();
                    var totalControlStationDevices = devicesToBeAssigned.Count(device => device is ControlStationDevice && ((ControlStationDevice)device).IsWallControlDevice);

                    // HomeWorksQS compares sensors alone and throws. Other link types add the
                    // wall-control stations and return false. For example, a limit of 100 with 95
                    // sensors and 6 stations gives 101, so it fails.
                    if (linkInfo.LinkType == LinkType.HomeworksQS && totalSensorCount > linkInfo.MaximumNumberOfWallCtrlsAndIRSensors)
                    {
                        throw new PreValidationException(I18NStringKey.ReachMaxWallControlsError, BusinessRulesErrorCodeEnum.MaxWallControlsAndIRSensorsOnLinkPassedError);
                    }

                    if (linkInfo.LinkType != LinkType.HomeworksQS && (totalSensorCount + totalControlStationDevices) > linkInfo.MaximumNumberOfWallCtrlsAndIRSensors)
                    {
                        // The limit is stored so that it can fill the placeholder in the error
                        // message.
                        this.tokenReplacementValues = new object[] { linkInfo.MaximumNumberOfWallCtrlsAndIRSensors };
                        return false;
                    }
                }
                else if (command is SplitLinksCommand)
                {
                    var splitLinkCommand = (SplitLinksCommand)command;
                    // A source link type that cannot be split fails outright and reports the
                    // source link's own limit.
                    if (!splitLinkCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported())
                    {
                        this.tokenReplacementValues = new object[] { splitLinkCommand.SourceLink.MaximumNumberOfWallCtrlsAndIRSensors };
                        return false;
                    }

                    // Only the devices taken off the source link are counted, because they alone
                    // make up the new target link.
                    var deviceAssigned = splitLinkCommand.DevicesToUnassignFromSourceLink.OfType<DomainDeviceBase>();
                    if (deviceAssigned != null)
                    {
                        var totalSensorCount = deviceAssigned.SelectMany(device => device.GetAssignedSensors(SensorTypes.Infrared | SensorTypes.WallControl)).Distinct().Count();
                        var totalControlStationDevices = splitLinkCommand.DevicesToUnassignFromSourceLink.Count(device => device is ControlStationDevice && ((ControlStationDevice)device).IsWallControlDevice);

                        // Same split as the link-creation branch: HomeWorksQS throws on the sensor
                        // count, and other types return false on sensors plus stations.
                        if (splitLinkCommand.TargetLinkInfo.LinkType == LinkType.HomeworksQS && totalSensorCount > splitLinkCommand.TargetLinkInfo.MaximumNumberOfWallCtrlsAndIRSensors)
                        {
                            throw new PreValidationException(I18NStringKey.ReachMaxWallControlsError, BusinessRulesErrorCodeEnum.MaxWallControlsAndIRSensorsOnLinkPassedError);
                        }

                        if (splitLinkCommand.TargetLinkInfo.LinkType != LinkType.HomeworksQS && (totalSensorCount + totalControlStationDevices) > splitLinkCommand.TargetLinkInfo.MaximumNumberOfWallCtrlsAndIRSensors)
                        {
                            this.tokenReplacementValues = new object[] { splitLinkCommand.TargetLinkInfo.MaximumNumberOfWallCtrlsAndIRSensors };
                            return false;
                        }
                    }
                }
                else if (command is MoveAssignmentsOnLinkCommand || command is MergeLinksCommand || command is MergeLinkAsTTapCommand)
                {
                    // Parameter slot 0 is the surviving target link and slot 1 is the link whose
                    // assignments move into it.
                    var linkToMergeFrom = command.CommandParameters[1] as Link;
                    var targetLink = command.CommandParameters[0] as Link;

                    // Target link types outside this list are not checked here, and they pass
                    // because the shared link variable stays null.
                    if (targetLink.LinkInfo.LinkType == LinkType.QSLink || targetLink.LinkInfo.LinkType.IsHomeWorksQuantumLink() ||
                        targetLink.LinkInfo.LinkType == LinkType.MyRoom || targetLink.LinkInfo.LinkType == LinkType.HomeworksQS ||
                        targetLink.LinkInfo.LinkType == LinkType.MyRoomPrime)
                    {
                        // The true argument is passed to both sensor queries, so each link is
                        // counted the same way.
                        int linkToMergeFromSensorCount = linkToMergeFrom.GetAssignedSensorsOnLink(SensorTypes.Infrared | SensorTypes.WallControl, true).Count;
                        int linkToMergeFromWallControlCount = linkToMergeFrom.GetTotalWallControlsOnLink();

                        int targetLinkSensorCount = targetLink.GetAssignedSensorsOnLink(SensorTypes.Infrared | SensorTypes.WallControl, true).Count;
                        int targetLinkWallControlCount = targetLink.GetTotalWallControlsOnLink();

                        // For HomeWorksQS the moving link's wall-control count is left out of the
                        // sum.
                        if (targetLink.LinkInfo.LinkType == LinkType.HomeworksQS && linkToMergeFromSensorCount + targetLinkSensorCount + targetLinkWallControlCount > targetLink.MaximumNumberOfWallCtrlsAndIRSensors)
                        {
                            throw new PreValidationException(I18NStringKey.ReachMaxWallControlsError, BusinessRulesErrorCodeEnum.MaxWallControlsAndIRSensorsOnLinkPassedError);
                        }

                        // On a power supply link, picos on both links are compared with the same
                        // limit, and the message names the wall-control sensor type.
                        if (targetLink.LinkInfo.LinkType == LinkType.PowerSupplyLink && (linkToMergeFrom.GetTotalPicosOnLink() + targetLink.GetTotalPicosOnLink() > targetLink.MaximumNumberOfWallCtrlsAndIRSensors))
                        {
                            throw new PreValidationException(I18NStringKey.ReachMaxWallControlsOrChargingPodEntireLinkError, BusinessRulesErrorCodeEnum.MaxWallControlsAndIRSensorsOnLinkPassedError, targetLink.MaximumNumberOfWallCtrlsAndIRSensors, BelridorEnum.GetValueString(SensorTypes.WallControl, null));
                        }

                        // Other link types sum sensors and wall controls from both links. For
                        // example, 40+10 plus 45+6 is 101, which exceeds a limit of 100.
                        if (targetLink.LinkInfo.LinkType != LinkType.HomeworksQS && linkToMergeFromSensorCount + linkToMergeFromWallControlCount + targetLinkSensorCount + targetLinkWallControlCount > targetLink.MaximumNumberOfWallCtrlsAndIRSensors)
                        {
                            this.tokenReplacementValues = new object[] { targetLink.MaximumNumberOfWallCtrlsAndIRSensors };
                            return false;
                        }
                    }
                }
                else if (command is PasteCommand)
                {
                    var pasteCommand = (PasteCommand)command;
                    // Only pasting a TLink is checked, and only when it resolves to a MyRoom Prime
                    // or Plus communications link.
                    var tLink = pasteCommand.Source as TLink;
                    if (tLink != null)
                    {
                        Link link = tLink.GetCommunicationLinkForTLink();
                        // The link's current count must be strictly greater than the limit to
                        // fail, so a link exactly at its limit passes.
                        if (link != null && link.LinkInfo.LinkType.IsMyRoomPrimeOrPlusLink() && link.NumberOfAssignedWallIRSensors > link.MaximumNumberOfWallCtrlsAndIRSensors)
                        {
                            throw new PreValidationException(I18NStringKey.ReachMaxWallControlsError, BusinessRulesErrorCodeEnum.MaxWallControlsAndIRSensorsOnLinkPassedError);
                        }
                    }
                }
                else if (command is AssignWirelessSensorToRFLinkCommand)
                {
                    var assignWirelessSensorCommand = command as AssignWirelessSensorToRFLinkCommand;
                    var linkNodeTarget = target as LinkNode;
                    if (linkNodeTarget != null)
                    {
                        var targetDevice = linkNodeTarget.BelridorParent as ControlStationDevice;
                        if (targetDevice != null)
                        {
                            Sensor sensor = targetDevice.Sensor;
                            // The equality test accepts only a sensor whose type is exactly
                            // WallControl. A sensor with combined flags is not added.
                            if (sensor != null && sensor.SensorTypes == SensorTypes.WallControl)
                            {
                                sensorsOnLinkToBeAssigned.Add(sensor);
                                communicationsLink = assignWirelessSensorCommand.CommandParameters[1] as Link;
                            }
                        }
                    }
                }

                // The shared end of every branch that did not return or throw.
                returnResult = this.CanAssignSensorToLink(communicationsLink, sensorsOnLinkToBeAssigned, controlStationToBeAssignedCount);
            }

            return returnResult;
        }

        /// <summary>
        /// Compares the two devices' links. Moving within the same non-null link changes no totals,
        /// so no check is run.
        /// </summary>
        private bool IsReconnectionValid(DomainDeviceBase firstDevice, DomainDeviceBase seconDevice, SensorBase firstSensor, SensorBase secondSensor, int controlStationToBeAssignedCount)
        {
            var sensorsOnLinkToBeAssigned = new List<Sensor>();
            var returnResult = true;
            var shouldValidate = true;
            Link targetLink = seconDevice.LinkToCommunicationsMasterDevice;
            Link sourceLink = firstDevice.LinkToCommunicationsMasterDevice;
            if (sourceLink != null && targetLink == sourceLink)
            {
                shouldValidate = false;
            }

            if (shouldValidate && firstSensor != null)
            {
                // A check runs only when the second sensor is missing or is not an occupancy or
                // vacancy sensor, and the first one is. The first sensor is then checked against
                // the second device's link.
                if (secondSensor == null || !secondSensor.SensorTypes.IsOccVacSensor())
                {
                    if (firstSensor.SensorTypes.IsOccVacSensor())
                    {
                        sensorsOnLinkToBeAssigned = this.GetSensorsFromSensorBase(firstSensor);
                        returnResult = this.CanAssignSensorToLink(
                            targetLink,
                            sensorsOnLinkToBeAssigned,
                            controlStationToBeAssignedCount);
                    }
                }
            }

            return returnResult;
        }

        /// <summary>
        /// Returns true when the link is null. Returns false when a non-HomeWorksQS link would
        /// exceed its limit. Throws for power-supply or HomeWorksQS overflows.
        /// </summary>
        private bool CanAssignSensorToLink(Link link, List<Sensor> sensorsToBeAssigned, int controlStationToBeAssignedCount)
        {
            if (link != null)
            {
                // Wireless links are skipped, except HomeWorks Quantum links, which are always
                // checked.
                if (!link.LinkInfo.LinkType.IsWirelessLinkConnection() || link.LinkInfo.LinkType.IsHomeWorksQuantumLink())
                {
                    // Union drops sensors already on the link, so re-assigning one does not count
                    // twice. For example, 10 assigned plus one of those same sensors still gives
                    // 10.
                    IEnumerable<Sensor> assignedSensors = link.GetAssignedSensorsOnLink(SensorTypes.WallControl | SensorTypes.Infrared, true).Union(sensorsToBeAssigned);

                    // For example, 89 sensors after the union, 1 incoming station and 11 wall
                    // controls give 101 against a limit of 100, so the result is false.
                    if (link.LinkInfo.LinkType != LinkType.HomeworksQS && assignedSensors.Count() + controlStationToBeAssignedCount + link.GetTotalWallControlsOnLink() > link.MaximumNumberOfWallCtrlsAndIRSensors)
                    {
                        this.tokenReplacementValues = new object[] { link.MaximumNumberOfWallCtrlsAndIRSensors };
                        return false;
                    }

                    // Reached only when the first check passed. It adds the link's picos to the
                    // sensor count instead of stations and wall controls.
                    if (link.LinkInfo.LinkType == LinkType.PowerSupplyLink && (assignedSensors.Count() + link.GetTotalPicosOnLink() > link.MaximumNumberOfWallCtrlsAndIRSensors))
                    {
                        throw new PreValidationException(I18NStringKey.ReachMaxWallControlsOrChargingPodEntireLinkError, BusinessRulesErrorCodeEnum.MaxWallControlsAndIRSensorsOnLinkPassedError, link.MaximumNumberOfWallCtrlsAndIRSensors, BelridorEnum.GetValueString(SensorTypes.WallControl, null));
                    }

                    // HomeWorksQS leaves out stations and wall controls, so only sensors count
                    // against its limit.
                    if (link.LinkInfo.LinkType == LinkType.HomeworksQS && assignedSensors.Count() > link.MaximumNumberOfWallCtrlsAndIRSensors)
                    {
                        throw new PreValidationException(I18NStringKey.ReachMaxWallControlsError, BusinessRulesErrorCodeEnum.MaxWallControlsAndIRSensorsOnLinkPassedError);
                    }
                }
            }

            return true;
        }

        private List<Sensor> GetSensorsFromSensorBase(SensorBase sensorBase)
        {
            var retVal = new List<Sensor>();
            // Object types other than Sensor, MotionSensor and SensorGroup give an empty list,
            // which adds nothing to the count.
            switch (sensorBase.ObjectType)
            {
                case Infrastructure.DomainObjectFramework.ObjectType.MotionSensor:
                case Infrastructure.DomainObjectFramework.ObjectType.Sensor:
                    retVal.Add((Sensor)sensorBase);
                    break;

                case Infrastructure.DomainObjectFramework.ObjectType.SensorGroup:
                    var sensorGroup = (SensorGroup)sensorBase;
                    foreach (Sensor childSensor in sensorGroup.GetChildSensors())
                    {
                        retVal.Add(childSensor);
                    }

                    break;
            }

            return retVal;
        }

        private bool ShouldConsiderDeviceInWallControlCount(Link link, DomainDeviceBase device)
        {
            // HomeWorksQS links never count wall-control stations, which matches their sensor-only
            // limit checks.
            return link.LinkInfo.LinkType != LinkType.HomeworksQS && device is ControlStationDevice && ((ControlStationDevice)device).IsWallControlDevice;
        }
    }
}
