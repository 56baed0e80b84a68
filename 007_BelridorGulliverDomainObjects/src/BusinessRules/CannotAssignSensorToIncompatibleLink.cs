/*
 * Checks, for Quantum, standalone or myRoom product types only, whether a command would put a
 * device or sensor on a link, processor or sensor connection it does not work with. ValidateRule
 * branches on the command type and pulls the device, sensor, link or connection out of the command
 * or its target. It then passes them to the private CanAssign helpers, which return true or throw
 * a PreValidationException carrying a message id and the rule's error code. A command can
 * therefore be rejected in two ways: by a false return from ValidateRule or by an exception from a
 * helper. Some branches drop the helper's return value, since those helpers only ever return true.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Pre-validation rule that can only be built through Create. Every instance reports the same
    /// error code, whatever message key it was given.
    /// </summary>
    internal class CannotAssignSensorToIncompatibleLink : PreValidationBusinessRuleBase
    {
        /*
         * private properties and fields.
         */
        #region privates
        private const int stringIdQSMCannotbeAssignedOnLink = 27570;     
        #endregion

        /*
         * private constructor
         */
        #region private constructors
        private CannotAssignSensorToIncompatibleLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Fixed here so that every exception thrown by the private helpers reuses
            // this.businessRulesErrorCodeEnum.
            base.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignSensorToIncompatibleLink;
        }
        #endregion

        /*
         * public static functions.
         */
        #region public static functions
        public static CannotAssignSensorToIncompatibleLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // The command type, domain object type and message key are passed to the base
            // constructor unchanged.
            return new CannotAssignSensorToIncompatibleLink(commandType, domainObjectType, errorMessageStringKey);
        }
        #endregion

        /*
         * protected functions.
         */
        #region protected functions
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts true, so a command that matches no branch passes. So does any command when
            // the product type check below fails.
            bool validRule = true;
            // Every check in this method sits inside this product type gate.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                // Shared by several branches. It holds whichever link the device or processor is
                // being compared against.
                Link linkToComparer = null;
                // The target must be a LinkNode whose BelridorParent is a device, and parameter 1
                // must be the destination link. If the target or its parent has any other type,
                // nothing is checked and the rule passes.
                if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
                {
                    var linkNode = target as LinkNode;
                    if (linkNode != null)
                    {
                        var device = linkNode.BelridorParent as DomainDeviceBase;
                        if (device != null)
                        {
                            linkToComparer = (Link)command.CommandParameters[1];
                            validRule = CanAssignDeviceOnLink(device, linkToComparer);
                        }
                    }
                }
                else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
                {
                    AssignAndReArrangeDevicesOnPowerSupplyOutput assignAndReArrange = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                    // Casts the target to PowerSupplyOutput and its parent to a device. The link
                    // compared is the one that parent device is on. If that device is on no link,
                    // the moved device is not checked.
                    linkToComparer = ((DomainDeviceBase)((PowerSupplyOutput)target).BelridorParent).LinkToCommunicationsMasterDevice;
                    if (linkToComparer != null)
                    {
                        validRule = CanAssignDeviceOnLink(assignAndReArrange.DeviceToMove, linkToComparer);
                    }
                }
                else if (command is AssignItemCommand && target is Sensor)
                {
                    AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                    Sensor sensor = (Sensor)target;
                    // Only a DeviceSensorAssociation child is checked. A null child or any other
                    // child type falls through with the rule passing.
                    if (assignItemCommand.Child != null)
                    {
                        var deviceSensorAssociation = assignItemCommand.Child as DeviceSensorAssociation;
                        if (deviceSensorAssociation != null)
                        {
                            // Stores the current system name as the token value before the helper
                            // can throw, so the error message can fill its token.
                            this.tokenReplacementValues = new object[] { DomainObjectUtilities.CurrentSystemName };
                            return this.CanAssignSensor(deviceSensorAssociation, sensor);
                        }
                    }
                }
                else if ((command is MoveAssignmentsOnLinkCommand ||
                        command is MergeLinksCommand ||
                        command is MergeLinkAsTTapCommand) && (bool)command.CommandParameters[2])
                {
                    // Reached only when parameter 2 is true. Parameter 0 is the link receiving the
                    // assignments and parameter 1 is the link they leave. The first non-processor
                    // device that fails stops the loop with an exception.
                    Link linkAssignmentsMovingTo = (Link)command.CommandParameters[0];
                    Link linkByDeviceIsMovingFrom = (Link)command.CommandParameters[1];
                    foreach (LinkNode device in linkByDeviceIsMovingFrom.ObservableAssignedLinkNodes)
                    {
                        var deviceOnLink = (DomainDeviceBase)device.BelridorParent;
                        // Processors on the source link are never checked here; only the other
                        // devices are.
                        if (!deviceOnLink.IsProcessor)
                        {
                            if (this.IsConnectedToIncompatibleProcessor(linkAssignmentsMovingTo, deviceOnLink) ||
                            deviceOnLink.HasAssignedIncompatibleSensorsWithLink(linkAssignmentsMovingTo.LinkInfo))
                            {
                                // The destination link type's value string becomes the message
                                // token.
                                var restrictedLinkName = linkAssignmentsMovingTo.LinkInfo.LinkType.GetValueString();
                                throw new PreValidationException(stringIdQSMCannotbeAssignedOnLink, BusinessRulesErrorCodeEnum.CannotAssignSensorToIncompatibleLink,
                                    new object[] { restrictedLinkName });
                            }
                        }
                    }
                }
                else if (command is AssignSensorCommand && target is DomainDeviceBase)
                {
                    // Compares the sensor's SensorTypes with those of the target connection. The
                    // helper's result is ignored because a failure arrives as an exception.
                    AssignSensorCommand assignSensorCommand = (AssignSensorCommand)command;
                    SensorBase sensorToAssign = assignSensorCommand.SensorBase;
                    SensorTypes sensorSensorTypes = sensorToAssign.SensorTypes;
                    SensorTypes sensorConnectionSensorTypes = assignSensorCommand.SensorConnection.SensorConnectionDetailInfo.SensorTypes;
                    CanAssignSensor(assignSensorCommand.SensorConnection, sensorToAssign, sensorSensorTypes, sensorConnectionSensorTypes);
                }
                else if (command is AssignWirelessSensorToDeviceCommand && target is DomainDeviceBase)
                {
                    AssignWirelessSensorToDeviceCommand assignSensorCommand = (AssignWirelessSensorToDeviceCommand)command;
                    SensorBase sensorToAssign = assignSensorCommand.SensorToAssign;
                    // The wireless path runs the same helper, with the sensor and connection taken
                    // from the wireless command's own properties.
                    SensorConnection targetSensorConnection = assignSensorCommand.TargetSensorConnection;
                    /* Get sensorType to check backward compatibility,
                     * even though at this point this should not be null as either a simulated sensor
                     * with name Unnamed Sensor or unnamed wireless sensor should be available to assign*/
                    SensorTypes sensorSensorTypes = sensorToAssign.SensorTypes;
                    SensorTypes sensorConnectionSensorTypes = targetSensorConnection.SensorConnectionDetailInfo.SensorTypes;

                    CanAssignSensor(targetSensorConnection, sensorToAssign, sensorSensorTypes, sensorConnectionSensorTypes);
                }
                else if (command is ReconnectSensorCommand)
                {
                    ReconnectSensorCommand reconnectSensorCommand = (ReconnectSensorCommand)command;
                    // Checks in both directions. The moving sensor must fit the target connection,
                    // and if it does, the first sensor already on the target connection must also
                    // fit the source connection.
                    validRule = CanAssignSensor(reconnectSensorCommand.TargetConnection, reconnectSensorCommand.SensorToReconnect,
                        reconnectSensorCommand.SensorToReconnect.SensorTypes, reconnectSensorCommand.TargetConnection.SensorConnectionDetailInfo.SensorTypes);
                    // Only the first assigned sensor is considered. An empty target connection
                    // skips the second check.
                    var sensorPreviouslyAssigned = reconnectSensorCommand.TargetConnection.GetAssignedSensors().FirstOrDefault();
                    if (validRule && sensorPreviouslyAssigned != null)
                    {
                        validRule = CanAssignSensor(reconnectSensorCommand.SourceConnection, sensorPreviouslyAssigned,
                            sensorPreviouslyAssigned.SensorTypes, reconnectSensorCommand.SourceConnection.SensorConnectionDetailInfo.SensorTypes);
                    }
                }
                else if (command is ReconnectDeviceSensorAssociationCommand)
                {
                    ReconnectDeviceSensorAssociationCommand reconnectDeviceSensorAssociationCommand = (ReconnectDeviceSensorAssociationCommand)command;
                    var targetConnection = reconnectDeviceSensorAssociationCommand.TargetConnection;
                    // The cast throws if SensorToReconnect is not a Sensor. The second check runs
                    // only when the target connection already has an associated sensor.
                    validRule = CanAssignSensor(targetConnection, (Sensor)reconnectDeviceSensorAssociationCommand.SensorToReconnect);
                    if (validRule && targetConnection.AssociatedSensor != null)
                    {
                        validRule = CanAssignSensor(reconnectDeviceSensorAssociationCommand.SourceConnection, targetConnection.AssociatedSensor);
                    }
                }
                else if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand || command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
                {
                    // Used only when the command supplies no devices. A target that is not an
                    // IRootAreaParent leaves deviceList null, and nothing is checked.
                    IRootAreaParent rootAreaParent = target as IRootAreaParent;
                    LinkInfo linkInfo = null;
                    System.Collections.Generic.IEnumerable<DomainDeviceBase> deviceList = null;
                    if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
                    {
                        // The link info comes from the command type, not from the command: a QS
                        // standalone link for one command, a Prime C-Bus QS standalone link for
                        // the other.
                        linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.QSStandAloneLink);
                        deviceList = ((AddNewStandaloneQSLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                    }
                    else
                    {
                        linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.PrimeCbusQSStandaloneLink);
                        deviceList = ((AddNewMyRoomPrimeLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                    }
                    // A null or empty device list falls back to searching the root area.
                    if (deviceList == null || deviceList.Count() == 0)
                    {
                        // Picks devices that have a link node but are not yet on a link. For
                        // example, a device with LinkNodeToCommunicationsMasterDevice set and
                        // LinkToCommunicationsMasterDevice null is included.
                        deviceList = rootAreaParent != null ? rootAreaParent.RootArea.GetAllDevices().Where(d => d.LinkNodeToCommunicationsMasterDevice != null && d.LinkToCommunicationsMasterDevice == null) : null;
                    }
                    // Returns false instead of throwing, so this case gives no helper message id.
                    if (deviceList != null && deviceList.Any(device => device.HasAssignedIncompatibleSensorsWithLink(linkInfo)))
                    {
                        /* Can only happen if someone assigns an incompatible sensor via api.exe without going through UI. */
                        return false;
                    }
                }
                else if (command is SplitLinksCommand)
                {
                    SplitLinksCommand splitLinksCommand = (SplitLinksCommand)command;
                    // Rejects the split outright if the source link type does not support
                    // splitting. It also rejects it if any device leaving the source link has
                    // sensors that are incompatible with the target link info.
                    if (!splitLinksCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported() || splitLinksCommand.DevicesToUnassignFromSourceLink.Any(device=>device.HasAssignedIncompatibleSensorsWithLink(splitLinksCommand.TargetLinkInfo)))
                    {
                        return false;
                    }
                }/* Code for changing MorningStar Sensor to CBUS/Prime Sensor to Processor */
                else if (command is ChangeModelInfoForDeviceCommand changeModelInfoForDeviceCommand)
                {
                    // Only a ControlStationDevice that has a sensor is checked. The owners of the
                    // sensor's connections that are devices form processorList.
                    if (changeModelInfoForDeviceCommand.Device is ControlStationDevice csd && csd.Sensor != null)
                    {
                        /* Get to processor so that NetworkLink.LinkType can be checked */
                        var processorList = csd.Sensor.ConnectedTo().Select(c => c.ConnectionOwner).OfType<DomainDeviceBase>().ToList();
                        /* Get incompatible modelIds from New ModelInfoId that is provided in the Command */
                        var incompatibleModelIds = SensorIncompatibleConnectionsCalculator.Instance.GetSensorIncompatibleDeviceModelInfoIds(changeModelInfoForDeviceCommand.NewModelInfo.Id);
                        // Both incompatibility lists come from the new model id in the command,
                        // not from the device's current model. A null list counts as matching
                        // nothing.
                        var incompatibleLinkTypes = SensorIncompatibleConnectionsCalculator.Instance.GetSensorIncompatibleLinkTypes(changeModelInfoForDeviceCommand.NewModelInfo.Id);
                        foreach (var processor in processorList)
                        {
                            /* If the Processor is on any of the restricted links by the passed in Model OR If the processor IS a restricted model then the "NOT(! opertor) decides this changeModelInfoCommand
                             * Is a INVALID command
                             */
                            linkToComparer = processor.LinkToCommunicationsMasterDevice;
                            // A device fails if its link type or its own model id is on the
                            // incompatible lists. One failure sets false, and later iterations
                            // never reset it to true.
                            if ((linkToComparer != null && incompatibleLinkTypes != null && incompatibleLinkTypes.Contains(linkToComparer.LinkInfo.LinkType))
                                || (incompatibleModelIds != null && incompatibleModelIds.Contains(processor.ModelInfo.Id)))
                            {
                                validRule = false;
                            }
                        }
                    }
                }
            }
            // Reached by every branch that did not return or throw early.
            return validRule;
        }
        #endregion

        /*
         * privates.
         */
        #region private functions
        private bool CanAssignSensor(DeviceSensorAssociation deviceSensorAssociation, Sensor sensor)
        {
            // The link is the one the association's parent device is on. The bitwise AND is above
            // zero only when the association and the sensor share at least one SensorTypes flag.
            // If they share none, a linked device is not checked at all.
            Link link = ((DomainDeviceBase)deviceSensorAssociation.BelridorParent).LinkToCommunicationsMasterDevice;
            if (link != null && (deviceSensorAssociation.DeviceSensorAssociationInfo.SensorTypes & sensor.SensorInfo.SensorTypes) > 0)
            {
                if (link.IsIncompatibleSensorAssigningOnLink(sensor) || this.IsLinkTypeRestricted(sensor.ModelInfo, link.LinkInfo.LinkType))
                {
                    // Rejects a sensor that is incompatible with the link or whose link type is
                    // restricted for the sensor's model.
                    throw new PreValidationException(27567, this.businessRulesErrorCodeEnum);
                }
            }
            else if (link == null 
                  && sensor.IsIncompatibleWithDevice(((DomainDeviceBase)deviceSensorAssociation.BelridorParent).ModelInfo.Id))
            {
                throw new PreValidationException(27484, this.businessRulesErrorCodeEnum);
            }
            return true;
        }

        /// <summary>
        /// Checks run in a fixed order. The processor owning the link comes first, then a link
        /// whose types overlap the sensor's, then a device that is not on a link but has a link
        /// node. The first failure throws; otherwise the result is always true.
        /// </summary>
        private bool CanAssignSensor(SensorConnection sensorConnection, SensorBase sensorBase, SensorTypes sensorSensorTypes, SensorTypes sensorConnectionSensorTypes)
        {
            Link link = sensorConnection.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice;
            if (this.IsConnectedToIncompatibleProcessor(link, sensorBase))
            {
                throw new PreValidationException(27082, this.businessRulesErrorCodeEnum);
            }
            else if (link != null && (sensorConnectionSensorTypes & sensorSensorTypes) > 0)
            {
                if (link.IsIncompatibleSensorAssigningOnLink(sensorBase) || this.IsLinkTypeRestricted(sensorBase.ModelInfo, link.LinkInfo.LinkType))
                {
                    // On myRoom links the message depends on whether the sensor's parent is an
                    // enclosure or a control station.
                    if (link.LinkInfo.LinkType.IsMyRoomLink())
                    {
                        if (CheckDeviceParentType(sensorBase.BelridorParent))
                        {
                            throw new PreValidationException(26566, this.businessRulesErrorCodeEnum);
                        }
                        else
                        {
                            throw new PreValidationException(26477, this.businessRulesErrorCodeEnum);
                        }
                    }
                    else
                    {
                        throw new PreValidationException(27567, this.businessRulesErrorCodeEnum);
                    }
                }
            }
            else if (link == null && sensorConnection.CommunicationsMasterDevice.LinkNodeToCommunicationsMasterDevice != null)
            {
                // Takes the link types listed for the device's link node and keeps only those that
                // support QS solutions.
                var allLinkTypes = sensorConnection.CommunicationsMasterDevice.LinkNodeToCommunicationsMasterDevice.LinkNodeInfo.LinkInfoList.Select(a => a.LinkType).Where(l => l.IsQSSolutionsSupported());
                // Rejects only when at least one such type remains and the sensor is incompatible
                // with every one of them. If the node lists two QS types and the sensor fails only
                // one, the sensor passes.
                if (allLinkTypes.Any() && allLinkTypes.All(linlType => sensorBase.IsIncompatibleWithLinkType(linlType)))
                {
                    throw new PreValidationException(26477, this.businessRulesErrorCodeEnum);
                }
            }
            return true;
        }

        private bool CanAssignDeviceOnLink(DomainDeviceBase device, Link link)
        {
            bool validRule = true;
            // By operator precedence the restricted link type test sits outside the IsProcessor
            // guard, so a processor is still rejected when its model's link type is restricted.
            // The other two tests apply only to non-processors.
            if (!device.IsProcessor && (this.IsConnectedToIncompatibleProcessor(link, device) ||
                device.HasAssignedIncompatibleSensorsWithLink(link.LinkInfo))|| this.IsLinkTypeRestricted(device.ModelInfo, link.LinkInfo.LinkType))
            {
                // The myRoom link case gets its own message; every other link type shares one.
                if (link.LinkInfo.LinkType.IsMyRoomLink())
                {
                    throw new PreValidationException(26467, this.businessRulesErrorCodeEnum);
                }
                else
                {
                    throw new PreValidationException(27082, this.businessRulesErrorCodeEnum);
                }
            }
            return validRule;
        }

        /// <summary>
        /// True only for an EnclosureDevice or a ControlStationDevice; any other type, or null,
        /// gives false.
        /// </summary>
        private bool CheckDeviceParentType(DomainObjectBase device)
        {
            /* Check For Sensor in IR power pack*/
            return device is EnclosureDevice || device is ControlStationDevice;
        }

        private bool IsLinkTypeRestricted(ModelInfo modelInfo, LinkType linkType)
        {
            // The first test is whether the link type is supported by a platform type that is not
            // available at the current location.
            if (ProductInfoHelper.GetNotAvailableToolboxPlatformTypesForLocation().GetSupportedLinkTypes().Any(lt => lt == linkType))
            {
                return true;
            }
            /*
             * For QS Standalone Solution if any locale change is made for any device ie if Link type breaks
             * Ex: A device in RP_QSSYSTEM_M_CONTROL_RESPONSE_WITH_CCI_GEN3 type of Solution is assigned to
             * RP_QS_SYSTEM_M_CONTROL_RESPONSE type of locale then following code block should break
             */
            if ((modelInfo.ToolboxPlatformTypes & ~ProductInfoHelper.GetLocationBasedToolboxPlatformTypesForModel(modelInfo)).GetSupportedLinkTypes().Any(lt => lt == linkType))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when the link exists, is owned by a Processor, and this device has sensors
        /// assigned that are incompatible with that processor's model id.
        /// </summary>
        private bool IsConnectedToIncompatibleProcessor(Link link, DomainDeviceBase device)
        {
            return link != null && link.ConnectionOwner is Processor &&
                device.HasAssignedIncompatibleSensorsWithDevice(((Processor)link.ConnectionOwner).ModelInfo.Id);
        }

        /// <summary>
        /// Same test as the device overload, except the sensor itself is checked against the owning
        /// processor's model id.
        /// </summary>
        private bool IsConnectedToIncompatibleProcessor(Link link, SensorBase sensor)
        {
            return link != null && link.ConnectionOwner is Processor &&
                sensor.IsIncompatibleWithDevice(((Processor)link.ConnectionOwner).ModelInfo.Id);
        }
        #endregion
    }
}
