/*
 * Blocks edits that would leave a QSIOGen2 enclosure device on a QSWired_Standalone link with both
 * CCO switch-leg loads and a partition, and it checks this only when the product type is
 * GulliverQSIndigo. A device counts as partitioned if it has a partition sensor assigned or a
 * child button group that uses the one-minute partition template. ValidateRule looks at the
 * command type to find the devices and link involved, then passes them to
 * VerifyQSIOAssignmentOnStandaloneQSLink, CanAssignQSIOWithLoadsAndPartitionOnLink or
 * CanAssignSensor. Most paths fail the rule by returning false, but adding a CCO switch leg to a
 * partitioned device, or a partition sensor to a device with CCO loads, throws
 * PreValidationException with a fixed string ID and this rule's error code.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Implements business rule for verify if partition sensor is assigned to CCO loads on standalone link.
    /// </summary>
    internal class CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Error string ID for not allowing to proceed assignment
        /// </summary>
        private const int PartitionSensorCannotBeAssignedErrorStringID = 27397;

        /// <summary>
        /// Id of the standalone QS template button group for one minute partition.
        /// </summary>
        private const uint OneMinutePartitionButtonGroupId = 70;

        /// <summary>
        /// Initializes a new instance of the <see cref="CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink" /> class.
        /// </summary>
        /// <param name="commandType">Command type.</param>
        /// <param name="domainObjectType">Domain object type.</param>
        /// <param name="errorMessageStringKey">error message string key.</param>
        private CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink(
            System.Type commandType,
            System.Type domainObjectType,
            I18NStringKey errorMessageStringKey) : 
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            // This error code is used both when the rule fails and in the exceptions thrown below.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink;
        }

        #region Public Method

        /// <summary>
        /// Creates instance of <see cref="CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink"/> class.
        /// </summary>
        /// <param name="commandType">Command type.</param>
        /// <param name="domainObjectType">Domain object type.</param>
        /// <param name="errorMessageStringKey">string key to be used to get resource string for error message.</param>
        /// <returns>Instance of <see cref="CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink"/> class.</returns>
        public static CannotAssignPartitionSensorWithCCOLoadsOnStandaloneQSLink Create(
            System.Type commandType,
            System.Type domainObjectType,
            I18NStringKey errorMessageStringKey) => new(commandType, domainObjectType, errorMessageStringKey);

        #endregion

        /// <summary>
        /// Validates command against business rule.
        /// </summary>
        /// <param name="target">Target on which command is to be validated.</param>
        /// <param name="command">Command to be validated.</param>
        /// <returns>Returns true if command passes the validation, false otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // For any other product type the rule always passes.
            bool isSuccess = true;
            // Check for QS Indigo product code.
            if (GulliverConfiguration.Instance.ProductType == ProductType.GulliverQSIndigo)
            {
                // Only the SplitLinksCommand branch fills this list.
                var assignSwitchLegsOnSSSqController = new List<DomainDeviceBase>();
                // This is null unless the target implements IRootAreaParent; only the new-link
                // branch uses it.
                var rootAreaParent = target as Belridor.Gulliver.DomainObjects.Interfaces.IRootAreaParent;
                switch (command) 
                {
                   case AddNewStandaloneQSLinkAndAssignDevicesCommand:
                        var devicesToAssignOnLink = ((AddNewStandaloneQSLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                        // If the device list is null or empty, every enclosure device in the root
                        // area is used. Unlike the partition-and-photocell rule, devices that are
                        // already on a link are not filtered out here.
                        if (devicesToAssignOnLink == null || devicesToAssignOnLink.Count() == 0)
                        {
                            devicesToAssignOnLink = rootAreaParent.RootArea.GetAllEnclosureDevices();
                        }

                        isSuccess = VerifyQSIOAssignmentOnStandaloneQSLink(devicesToAssignOnLink);
                        break;

                    case AssignAndReArrangeDevicesOnLink:
                        // Only link-node targets are checked: the link comes from the command's
                        // Link property and the device is the node's parent.
                        if (target is LinkNode)
                        {
                            var linkTargetForAssignAndReArrange = (AssignAndReArrangeDevicesOnLink)command;
                            var link = linkTargetForAssignAndReArrange.Link;
                            isSuccess = CanAssignQSIOWithLoadsAndPartitionOnLink(link, (target as LinkNode).BelridorParent as DomainDeviceBase);
                        }
                        break;
                    case AssignAndReArrangeDevicesOnPowerSupplyOutput:
                        var linkAssignAndReArrangeForPowerSupply = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                        Link powersupplyMasterDeviceLink = ((target as PowerSupplyOutput).BelridorParent as DomainDeviceBase).LinkToCommunicationsMasterDevice;
                        // A null link means the output's device is not on a link yet, so the move
                        // passes.
                        if (powersupplyMasterDeviceLink != null)
                        {
                            isSuccess = CanAssignQSIOWithLoadsAndPartitionOnLink(powersupplyMasterDeviceLink, linkAssignAndReArrangeForPowerSupply.DeviceToMove);
                        }
                        break;
                    case SplitLinksCommand:
                        var splitLinksCommand = (SplitLinksCommand)command;
                        if (splitLinksCommand.TargetLinkInfo.LinkType == LinkType.QSWired_Standalone)
                        {
                            // Only the devices leaving the source link are checked, and only when
                            // they go to a standalone link; OfType drops any entry that is not a
                            // DomainDeviceBase.
                            assignSwitchLegsOnSSSqController = splitLinksCommand.DevicesToUnassignFromSourceLink.OfType<DomainDeviceBase>().ToList();
                            isSuccess = VerifyQSIOAssignmentOnStandaloneQSLink(assignSwitchLegsOnSSSqController);
                        }
                        break;
                   case AssignItemCommand:
                        // A switch leg with a CCO load type is refused for a standalone-link
                        // QSIOGen2 device that already has a partition.
                        if (((AssignItemCommand)command).Child is SwitchLeg && target is SwitchLegController)
                        {
                            var targetController = target as SwitchLegController;
                            var switchLegToAssign = ((AssignItemCommand)command).Child as SwitchLeg;
                            var device = targetController.BelridorParent as DomainDeviceBase;
                            if ((device.LinkToCommunicationsMasterDevice != null) &&
                                device.LinkToCommunicationsMasterDevice.LinkInfo.LinkType.Equals(LinkType.QSWired_Standalone)
                                && IsQSIODevice(device) 
                                && switchLegToAssign.LoadType.IsCCOLoadType()
                                && IsPartitionSensorAssigned(device))
                            {
                                // This throws instead of returning false, so the message comes
                                // from PartitionSensorCannotBeAssignedErrorStringID rather than
                                // the key the rule was created with.
                                throw new PreValidationException((I18NStringKey)PartitionSensorCannotBeAssignedErrorStringID, businessRulesErrorCodeEnum);
                            }
                        }
                        break;
                    case AssignSensorCommand:
                        if (target is Belridor.Gulliver.DomainObjects.DomainDeviceBase)
                        {
                            var controlPort = (Belridor.Gulliver.DomainObjects.DomainDeviceBase)target;
                            var assignSensorCommand = ((AssignSensorCommand)command);
                            // Here the target itself is the device. CanAssignSensor either throws
                            // or returns true, so this branch never returns false.
                            isSuccess = CanAssignSensor(assignSensorCommand.SensorBase, controlPort);
                        }
                        break;
                    case ReconnectSensorCommand:
                        var reconncetSensorCommand = (ReconnectSensorCommand)command;
                        // A reconnect can swap sensors: the moving sensor is checked against the
                        // target device, and any sensor already on the target is checked against
                        // the source device.
                        isSuccess = IsReconnectionValid(
                            reconncetSensorCommand.SensorToReconnect,
                            reconncetSensorCommand.TargetConnection.GetAssignedSensors().FirstOrDefault(),
                            (DomainDeviceBase)reconncetSensorCommand.SourceConnection.ConnectionOwner,
                            (DomainDeviceBase)reconncetSensorCommand.TargetConnection.ConnectionOwner);
                        break;

                    case ReconnectDeviceSensorAssociationCommand:
                        var reconnectDeviceSensorAssociationCommand = (ReconnectDeviceSensorAssociationCommand)command;
                        // The same swap check for a device-sensor association; here the sensor on
                        // the other side is TargetConnection.AssociatedSensor, or null if there is
                        // none.
                        isSuccess = IsReconnectionValid(
                            reconnectDeviceSensorAssociationCommand.SensorToReconnect,
                            reconnectDeviceSensorAssociationCommand.TargetConnection.AssociatedSensor,
                            (DomainDeviceBase)reconnectDeviceSensorAssociationCommand.SourceConnection.ConnectionOwner,
                            (DomainDeviceBase)reconnectDeviceSensorAssociationCommand.TargetConnection.ConnectionOwner);
                        break;                            
                    // Handled the scenario while dragging and dropping assignments (Sensor/SL) on Standalone QS link with T-Tap feature disabled 
                    // OR when T-Tap feature is enabled but at source link, only switch leg is assigned.
                    case MoveAssignmentsOnLinkCommand:
                        // When the command says the T-tap check should not run, this command
                        // passes without any check.
                        if (!((MoveAssignmentsOnLinkCommand)command).CanExecuteBusinessRuleOfTTap)
                        {
                            // This prevalidation's logic is redundant.
                            break;
                        }

                        var destinationLink = target as Link;
                        var sourceLink = ((MoveAssignmentsOnLinkCommand)command).LinkToMoveAssignmentsFrom;
                        // Both links must be standalone. Every enclosure device on the source link
                        // is checked, not only the ones being moved.
                        if ((destinationLink.LinkInfo.LinkType == LinkType.QSWired_Standalone) &&
                            (sourceLink.LinkInfo.LinkType == LinkType.QSWired_Standalone))
                        {
                            var allQSIODeviceOnLink = sourceLink.DevicesOnLink.OfType<EnclosureDevice>();
                            isSuccess = VerifyQSIOAssignmentOnStandaloneQSLink(allQSIODeviceOnLink);
                        }
                        break;
                    default:
                        break;
                }
            }

            return isSuccess;
        }

        private bool IsReconnectionValid(
            SensorBase firstSensor, 
            SensorBase sencondSensor, 
            DomainDeviceBase firstDevice, 
            DomainDeviceBase secondDevice)
        {
            bool isSuccess = true;
            // The forward check runs first, and the reverse check runs only if it passes and a
            // second sensor exists. Because CanAssignSensor throws rather than returning false, a
            // violation from either call surfaces as an exception.
            isSuccess = CanAssignSensor(firstSensor, secondDevice);

            if (isSuccess && sencondSensor != null)
            {
                isSuccess = CanAssignSensor(sencondSensor, firstDevice);
            }

            return isSuccess;
        }

        private bool CanAssignSensor(Gulliver.DomainObjects.SensorBase sensor, DomainDeviceBase device)
        {
            // The sensor type is compared with equality, not as a flag, so only a sensor whose
            // SensorTypes is exactly PartitionSensor is refused; one with PartitionSensor plus
            // another flag passes.
            var newSensorType = sensor.SensorTypes;

            // Check if the assigning sensor is a partition sensor on a QS IO with CCO loads on a standalone link.
            if (device.LinkToCommunicationsMasterDevice != null && device.LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.QSWired_Standalone
                && (newSensorType == SensorTypes.PartitionSensor)
                && IsQSIODevice(device)
                && CCOLoadsPresent(device))
            {
                throw new PreValidationException((I18NStringKey)PartitionSensorCannotBeAssignedErrorStringID, businessRulesErrorCodeEnum);
            }
            
            // Reaching this line means there was no violation; this method never returns false.
            return true;
        }

        private bool VerifyQSIOAssignmentOnStandaloneQSLink(IEnumerable<DomainDeviceBase> devicesToAssignOnLink)
        {
            // Returns false at the first device that meets all three conditions; an empty sequence
            // passes.
            foreach (var device in devicesToAssignOnLink)
            {
                if (IsQSIODevice(device) && CCOLoadsPresent(device) && IsPartitionSensorAssigned(device))
                {
                    return false;
                }
            }

            return true;
        }

        private bool CanAssignQSIOWithLoadsAndPartitionOnLink(Link link, DomainDeviceBase device)
        {
            // This is the per-device test from VerifyQSIOAssignmentOnStandaloneQSLink, plus the
            // requirement that the link exists and is standalone.
            if ((link != null) &&
                link.LinkInfo.LinkType == LinkType.QSWired_Standalone &&
                IsQSIODevice(device) &&
                CCOLoadsPresent(device) &&
                IsPartitionSensorAssigned(device))
            {
                return false;
            }

            return true;
        }

        private bool CCOLoadsPresent(DomainDeviceBase device)
        {
            // True if any assigned switch leg has a CCO load type; a device with no switch legs
            // gives false.
            return device.GetAssignedSwitchLegs().Any(swl => swl.LoadType.IsCCOLoadType());
        }

        private bool IsPartitionSensorAssigned(DomainDeviceBase device)
        {
            var sensorsAssignedList = new List<Sensor>();
            sensorsAssignedList.AddRange(device.GetAssignedSensors(SensorTypes.Partition));
            // A partition counts as present if the device has any partition sensor, or any child
            // button group whose standalone template Id equals OneMinutePartitionButtonGroupId. A
            // template-based partition therefore counts even when no sensor is assigned.
            if ((sensorsAssignedList.Count() > 0) || device.ChildButtonGroups.Any(buttongrp => buttongrp.StandAloneQSTemplateButtonGroupInfo.Id == OneMinutePartitionButtonGroupId))
            {
                return true;
            }

            return false;
        }

        private bool IsQSIODevice(DomainDeviceBase device)
        {
            // A device whose model has no enclosure-device info is never treated as a QSIOGen2.
            return ((device.ModelInfo.EnclosureDeviceInfo != null)
                && (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSIOGen2));
        }
    }
}
