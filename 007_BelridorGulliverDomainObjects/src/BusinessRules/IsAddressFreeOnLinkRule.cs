/*
 * Decides, before a property change or command runs, whether a device, enclosure or sensor still
 * fits on its communication link and whether a chosen link address is usable. One entry point
 * checks a new address property value, and the other takes a command with its target and routes it
 * to a branch that either throws, returns false, or collects a link node, a link, an address and a
 * device count. When both node and link are found, a shared capacity check compares free addresses
 * with the devices that would arrive, then checks the address's range and, for some commands,
 * whether it is free. Failures usually throw PreValidationException carrying the link's maximum as
 * the message token.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Pre-validation rule with two modes: a property rule that checks an address value and a
    /// command rule that checks link capacity. Each mode has its own private constructor and Create
    /// factory.
    /// </summary>
    internal class IsAddressFreeOnLinkRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Property-mode constructor; unlike the command-mode one, it leaves the error code enum at
        /// whatever the base class sets.
        /// </summary>
        private IsAddressFreeOnLinkRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static IsAddressFreeOnLinkRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new IsAddressFreeOnLinkRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Property mode: a null value is always accepted, and so is a link node not yet on any
        /// link.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (propertyValue == null)
            {
                return true;
            }

            LinkNode linkNode = target as LinkNode;
            Enclosure enclosure = target as Enclosure;

            if (linkNode != null)
            {
                Link assignedLink = linkNode.LinkAssignedTo;

                if (assignedLink != null)
                {
                    // Passes true so that, besides the range check, an address held by another
                    // node is rejected.
                    return CheckValidAddressOnLink(assignedLink, linkNode, (uint)propertyValue, true);
                }
            }
            else if (enclosure != null && enclosure.ModelInfo.EnclosureInfo != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.HomeowerLink)
            {
                // Validating Address setting for Homeowner Link sensors
                var powerSupplyLink = enclosure.GetLinksAssignedTo().Where(lnk => lnk.LinkInfo.LinkType.IsPowerPanelLink()).FirstOrDefault();
                // With no power panel link among the enclosure's links, the new value is accepted
                // without any count check.
                if (powerSupplyLink != null)
                {
                    uint maxLinkAddresses = powerSupplyLink.GetMaximumNumberOfLinkNodes();
                    var assignedLinkAddresses = powerSupplyLink.GetAssignedLinkNodes().Where(ln=> ln.AddressOnLink.HasValue).Count();
                    // Adds the new value less the circuit selectors already counted to the
                    // addressed nodes, e.g. max 10, 8 addressed, value 4, 1 selector: 8 + 3 = 11 >
                    // 10, so it throws.
                    if ((maxLinkAddresses < assignedLinkAddresses + ((int)propertyValue - enclosure.NumberOfCircuitSelectors)))
                    {
                        throw new PreValidationException(Strings.BusRules_Link_NoFreeAddress_ErrorMsg, businessRulesErrorCodeEnum);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Command-mode constructor; every capacity failure it raises carries the
        /// maximum_number_of_nodes_reached code.
        /// </summary>
        private IsAddressFreeOnLinkRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.maximum_number_of_nodes_reached;
        }

        public static IsAddressFreeOnLinkRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new IsAddressFreeOnLinkRule(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Command mode: most branches only gather linkNode, link, address and
        /// deviceCountToBeAssigned; the capacity and address checks run after the chain, and only
        /// when both linkNode and link were set.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // If the link is a  Link node on a link or power supply link, return.
            LinkNode targetLinkNode = target as LinkNode;
            // Power supply nodes on a link are exempt from every check below.
            if (targetLinkNode != null && targetLinkNode.LinkType == LinkType.PowerSupplyOnLink)
            {
                return true;
            }

            LinkNode linkNode = null;
            Link link = null;
            uint? address = null;
            // Starts at one for the moved node itself; later branches replace or increase it.
            var deviceCountToBeAssigned = 1;

            if ((command is AssignToLinkCommand ||
                command is AssignAndReArrangeDevicesOnLink ||
                command is AssignWirelessSensorToRFLinkCommand)
                && target is LinkNode)
            {
                linkNode = target as LinkNode;
                // Parameter 1 is the target link and parameter 2 the address; the as-cast leaves
                // address null when no uint is given, which skips the address checks later.
                link = command.CommandParameters[1] as Link;
                address = command.CommandParameters[2] as uint?;
            }
            else if (command is MoveAssignmentsOnLinkCommand ||
                command is MergeLinksCommand ||
                command is MergeLinkAsTTapCommand)
            {
                // These branches set neither linkNode nor link, so their own checks are the only
                // ones that run for them.
                var sourceLink = (Link)command.CommandParameters[0];
                if (sourceLink.LinkInfo.LinkType.IsPowerPanelLink())
                {
                    int countOfObservableLinkNodeThatAreNotLinkOwners = sourceLink.ObservableAssignedLinkNodes.Count(oln => !oln.LinkNodeInfo.IsLinkOwner);
                    uint? maxLinkAddresses = sourceLink.GetMaximumNumberOfLinkNodes();
                    // On a power panel source link, the command is refused once its non-owner
                    // nodes already reach the limit.
                    if (countOfObservableLinkNodeThatAreNotLinkOwners >= maxLinkAddresses)
                    {
                        throw new PreValidationException(Strings.BusRules_AssignedLink_Added_Max_Allowed_ErrorMsg, businessRulesErrorCodeEnum, maxLinkAddresses);
                    }
                }
                else if (sourceLink.LinkInfo.LinkType.IsDeviceAssignmentSupported() && !sourceLink.LinkInfo.LinkType.IsDMXLink())
                {
                    var destinationLink = (Link)command.CommandParameters[1];
                    // Vive links count devices through their own method; other links count
                    // non-owner nodes. E.g. 30 + 25 = 55 against a source limit of 50 throws.
                    int maxNumberOfDevicesInSourceLink = sourceLink.LinkInfo.LinkType == LinkType.ViveLink
                        ? sourceLink.GetNumberOfDevicesOnViveLink()
                        : sourceLink.ObservableAssignedLinkNodes.Count(oln => !oln.LinkNodeInfo.IsLinkOwner);
                    int maxNumberOfDevicesInDestinationLink = destinationLink.LinkInfo.LinkType == LinkType.ViveLink
                        ? destinationLink.GetNumberOfDevicesOnViveLink()
                        : destinationLink.ObservableAssignedLinkNodes.Count(oln => !oln.LinkNodeInfo.IsLinkOwner);

                    // The limit always comes from the source link, even though devices from both
                    // links are added together.
                    uint maximumNumberOfEntitiesOnLink = sourceLink.GetMaximumNumberOfLinkNodes();
                    if (maxNumberOfDevicesInSourceLink + maxNumberOfDevicesInDestinationLink > maximumNumberOfEntitiesOnLink)
                    {
                        throw new PreValidationException(Strings.BusRules_AssignedLink_Added_Max_Allowed_ErrorMsg, businessRulesErrorCodeEnum, maximumNumberOfEntitiesOnLink);
                    }
                }
            }
            else if (command is SplitLinksCommand)
            {
                var splitLinksCommand = (SplitLinksCommand)command;

                // Refuses the split when the source link type cannot be split or more devices
                // would move than the target link type allows.
                if (!splitLinksCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported() || splitLinksCommand.DevicesToUnassignFromSourceLink.Count() > splitLinksCommand.TargetLinkInfo.MaximumNumberOfDevices)
                {
                    return false;
                }
            }
            else if ((command is AssignToLinkCommand) && target is Enclosure)
            {
                Enclosure enclosure = (Enclosure)target;
                // The enclosure's first non-owner child node stands in for the whole enclosure in
                // the shared check.
                linkNode = enclosure.GetEnclosureDevices()
                    .SelectMany(device => device.ChildLinkNodes)
                    .FirstOrDefault(ln => !ln.LinkNodeInfo.IsLinkOwner);

                link = ((AssignToLinkCommand)command).Link;
                // Counts only the enclosure devices for this link type that have a node to a
                // communications master, so several devices may need room at once.
                deviceCountToBeAssigned = enclosure.GetEnclosureDevicesForLink(link.LinkInfo.LinkType).Where(ed => ed.LinkNodeToCommunicationsMasterDevice != null).Count();
            }
            else if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
            {
                var linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.QSLink);
                AddNewStandaloneQSLinkAndAssignDevicesCommand addNewStandaloneQSLinkAndAssignDevicesCommand = (AddNewStandaloneQSLinkAndAssignDevicesCommand)command;
                if (addNewStandaloneQSLinkAndAssignDevicesCommand.DevicesToAssignOnLink == null || addNewStandaloneQSLinkAndAssignDevicesCommand.DevicesToAssignOnLink.Count() == 0)
                {
                    // With no explicit device list, every device in the root area that could go on
                    // a QS link counts; the shared check does not run for this command.
                    deviceCountToBeAssigned = ((IRootAreaParent)target).RootArea.GetAllDevices().Count(device => device.LinkNodeToCommunicationsMasterDevice != null && device.LinkNodeToCommunicationsMasterDevice.IsCompatibleWithLinkType(LinkType.QSLink));

                    if (deviceCountToBeAssigned > linkInfo.MaximumNumberOfDevices)
                    {
                        return false;
                    }
                }
            }
            else if (command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
            {
                var linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.MyRoomPrimeLink);
                AddNewMyRoomPrimeLinkAndAssignDevicesCommand addNewMyRoomPrimeLinkAndAssignDevicesCommand = (AddNewMyRoomPrimeLinkAndAssignDevicesCommand)command;
                // Uses > so the call fails once the list size exceeds the MyRoomPrimeLink
                // maximum.
                if (addNewMyRoomPrimeLinkAndAssignDevicesCommand.DevicesToAssignOnLink != null && addNewMyRoomPrimeLinkAndAssignDevicesCommand.DevicesToAssignOnLink.Count() > linkInfo.MaximumNumberOfDevices)
                {
                    throw new PreValidationException(Strings.BusRules_AssignedLink_Added_Max_Allowed_ErrorMsg, businessRulesErrorCodeEnum, linkInfo.MaximumNumberOfDevices);
                }
            }
            else if (command is AddNewGraphicalTTapLinkCommand)
            {
                // The limit is read from the MyRoomPrimeLink model info, and the check runs only
                // when a destination link type is set.
                var linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.MyRoomPrimeLink);
                AddNewGraphicalTTapLinkCommand addNewGraphicalTTapLinkCommand = (AddNewGraphicalTTapLinkCommand)command;
                if (addNewGraphicalTTapLinkCommand.DestinationLinkType != null && addNewGraphicalTTapLinkCommand.Link.DevicesOnLink.Count >= linkInfo.MaximumNumberOfDevices)
                {
                    throw new PreValidationException(Strings.BusRules_AssignedLink_Added_Max_Allowed_ErrorMsg, businessRulesErrorCodeEnum, linkInfo.MaximumNumberOfDevices);
                }
            }
            else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                var assignAndRearrangeDevicesOnPowerSupplyOutputCmd = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                var preferredParent = (DomainDeviceBase)assignAndRearrangeDevicesOnPowerSupplyOutputCmd.PowerSupplyOutput.BelridorParent;

                // Prefers the link of the output's parent device and falls back to the link of the
                // device being moved.
                if (preferredParent.LinkToCommunicationsMasterDevice != null)
                {
                    link = preferredParent.LinkToCommunicationsMasterDevice;
                }
                else if (assignAndRearrangeDevicesOnPowerSupplyOutputCmd.DeviceToMove != null)
                {
                    link = assignAndRearrangeDevicesOnPowerSupplyOutputCmd.DeviceToMove.LinkToCommunicationsMasterDevice;
                }

                // Only link is set here, so the shared check is skipped and a full link simply
                // returns false.
                if (link != null && link.ObservableAssignedLinkNodes.Count(ln=> !ln.LinkNodeInfo.IsLinkOwner) >= link.GetMaximumNumberOfLinkNodes())
                {
                        return false;
                }
            }
            else if (command is AddNewComponentCommand)
            {
                var addNewComponentCommand = (AddNewComponentCommand)command;
                // Only runs when the command asks for all rules and the new model is not a
                // processor; the target is then cast to Enclosure without a type check.
                if (addNewComponentCommand.PreValidateAllRules && addNewComponentCommand.ModelInfo.ProcessorInfo == null)
                {
                    Enclosure enclosure = (Enclosure)target;
                    // Only the first assigned link is checked, and only if the new model has link
                    // nodes.
                    link = enclosure.GetLinksAssignedTo().FirstOrDefault();
                    if (link != null && addNewComponentCommand.ModelInfo.LinkNodeInfoList.Count != 0)
                    {
                        if (link.ObservableAssignedLinkNodes.Count(ln => !ln.LinkNodeInfo.IsLinkOwner) >= link.GetMaximumNumberOfLinkNodes())
                        {
                            throw new PreValidationException(errorMessageStringKey, businessRulesErrorCodeEnum, link.GetMaximumNumberOfLinkNodes());
                        }
                    }
                }
            }
            else if (command is AssignItemCommand && target is Sensor)
            {
                // Applies when a device-sensor association is assigned to a sensor, using the
                // first link of the association's parent device.
                var childSensor = ((AssignItemCommand)command).Child as DeviceSensorAssociation;
                if (childSensor != null)
                {
                    Link assignedLink = ((DomainDeviceBase)childSensor.BelridorParent).GetLinksAssignedTo().FirstOrDefault();
                    // Throws only when that Vive link is exactly full and the sensor is not
                    // already on it, since a sensor already present adds nothing.
                    if (assignedLink != null && assignedLink.LinkInfo.LinkType == LinkType.ViveLink
                        && !((Sensor)target).GetLinksAssignedTo().Contains(assignedLink)
                        && assignedLink.GetMaximumNumberOfLinkNodes() == assignedLink.GetNumberOfDevicesOnViveLink())
                    {
                        throw new PreValidationException(errorMessageStringKey, businessRulesErrorCodeEnum, assignedLink.GetMaximumNumberOfLinkNodes());
                    }
                }
            }
            else if ((command is ReplaceCanvasChildItemCommand))
            {
                var replaceCanvasChildItemCommand = (ReplaceCanvasChildItemCommand)command;
                Enclosure deviceToBeReplaced = replaceCanvasChildItemCommand.DomainObjectToBeReplaced as Enclosure;
                var templateModelInfo = replaceCanvasChildItemCommand.Template.ModelInfo;
                // Takes the held model of the template's first contained model, or the template's
                // own model when there is none.
                var newDeviceModelInfo = templateModelInfo.ContainedModelInfoList.Select(cmdinfo => cmdinfo.HeldModelInfo).FirstOrDefault();
                if (newDeviceModelInfo == null)
                {
                    newDeviceModelInfo = templateModelInfo;
                }
                if (newDeviceModelInfo != null && newDeviceModelInfo.ProcessorInfo != null && deviceToBeReplaced != null && deviceToBeReplaced.IsProcessor)
                {
                    // Only processor-for-processor replacements are checked; any other replacement
                    // passes this rule.
                    return CanReplaceProcessor(newDeviceModelInfo, deviceToBeReplaced.GetOwnerLinkNodes());
                }
            }
            if (linkNode != null && link != null)
            {
                // These sensor categories are counted as extra arrivals on a Vive link.
                var sensorTypes = SensorTypes.WhiteBoxSensors | SensorTypes.OptionsForUK | SensorTypes.CommercialSensors;
                // Declared long because the Vive path subtracts a device count from the maximum
                // and can go below zero.
                long freeAddressesOnLink;
                var isVivelink = link.LinkInfo.LinkType == LinkType.ViveLink;
                if (isVivelink)
                {
                    // E.g. limit 10 with 9 devices leaves 1; a node bringing two sensors not yet
                    // on the link needs 1 + 2 = 3, so the check below throws.
                    freeAddressesOnLink = (long)link.GetMaximumNumberOfLinkNodes() - link.GetNumberOfDevicesOnViveLink();
                    deviceCountToBeAssigned = ((DomainDeviceBase)linkNode.BelridorParent).GetAssignedSensors(sensorTypes).Where(s => !s.GetLinksAssignedTo().Contains(link)).Count() + deviceCountToBeAssigned;
                }
                else
                {
                    freeAddressesOnLink = link.GetNumberOfFreeAddressesOnLink(linkNode);
                }

                // Devices that drag others with them raise deviceCountToBeAssigned before the
                // free-address comparison.
                if (linkNode.BelridorParent is EnclosureDevice)
                {
                    var enclosureDevice = (EnclosureDevice)linkNode.BelridorParent;
                    EnclosureDeviceType enclosureDeviceType = ((EnclosureDevice)linkNode.BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType;
                    switch (enclosureDeviceType)
                    {
                        case EnclosureDeviceType.Processor:
                            // A processor brings every device powered from its outputs that is not
                            // already on this link.
                            foreach (var psoutputs in enclosureDevice.ObservablePowerSupplyOutputs)
                            {

                                foreach (var obj in psoutputs.ObservableAssignedPowerDrawnDevices)
                                {
                                    if (obj != null)
                                    {
                                        if (obj.LinkToCommunicationsMasterDevice != link)
                                        {
                                            deviceCountToBeAssigned++;
                                        }
                                    }
                                }
                            }
                            break;
                        // A device powered from a processor that has no link yet brings that
                        // processor too, plus every other unlinked device on the processor's
                        // outputs.
                        case EnclosureDeviceType.HomeownerLinkPowerSupply:
                        case EnclosureDeviceType.Beeper:
                            if (enclosureDevice.PowerSupplyOutputAssignedTo != null
                                && enclosureDevice.PowerSupplyOutputAssignedTo.BelridorParent is EnclosureDevice
                                && ((EnclosureDevice)enclosureDevice.PowerSupplyOutputAssignedTo.BelridorParent).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Processor)
                            {
                                var pofEnclosureDevice = (EnclosureDevice)enclosureDevice.PowerSupplyOutputAssignedTo.BelridorParent;
                                if (pofEnclosureDevice.LinkToCommunicationsMasterDevice == null)
                                {
                                    deviceCountToBeAssigned++;
                                    foreach (var pofPsoutputs in pofEnclosureDevice.ObservablePowerSupplyOutputs)
                                    {
                                        foreach (var pofobj in pofPsoutputs.ObservableAssignedPowerDrawnDevices)
                                        {
                                            // Skips the device being assigned, since it is already
                                            // in the count.
                                            if (pofobj != null && pofobj.LinkToCommunicationsMasterDevice == null && pofobj != enclosureDevice)
                                            {
                                                deviceCountToBeAssigned++;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        case EnclosureDeviceType.CircuitSelector:
                            // Circuit selectors are only limited by the number of electronics
                            // enclosures on the link; this returns at once and skips the address
                            // checks.
                            return link.GetAssignedEnclosureDeviceCount(EnclosureType.BelridorElectronics) < link.LinkInfo.MaximumNumberTelneriaEli;
                        default:
                            break;
                    }
                }

                if (freeAddressesOnLink >= deviceCountToBeAssigned)
                {
                    // Enough room: this call still throws if the address is outside 1..maximum,
                    // except for the Modbus third-party case.
                    ValidateAddressOnLink(link, linkNode, address);
                }
                else
                {
                    uint maxDeviceCount;
                    // Not enough room: the helper picks the message and fills the maximum shown to
                    // the user, and may itself throw for unknown RF link types.
                    throw new PreValidationException(GetErrorStringKey(link, linkNode, out maxDeviceCount), businessRulesErrorCodeEnum, maxDeviceCount);
                }

                // If we are not assign to a address, e.g. PowerSupplyLink, let me check only whether the links can occupy the target link
                if (!address.HasValue)
                {
                    // Without an address only capacity matters.
                    return true;
                }
                
                // Passes false, so a taken address is not refused here; only the range and the
                // node's address rules are checked again.
                if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
                {
                    return CheckValidAddressOnLink(link, linkNode, address.Value, false);
                }
            }

            return true;
        }

        /// <summary>
        /// Chooses the message and the maximum shown to the user when a link is out of room,
        /// starting from the generic message and the link's own maximum.
        /// </summary>
        private I18NStringKey GetErrorStringKey(Link link, LinkNode linkNode, out uint maxDeviceCount)
        {
            I18NStringKey errorMessageStringKey = Strings.BusRules_AssignedLink_Added_Max_Allowed_ErrorMsg;
            maxDeviceCount = link.GetMaximumNumberOfLinkNodes();

            var linkType = link.LinkInfo.LinkType;
            var device = linkNode.BelridorParent as DomainDeviceBase;

            // Displayport 2626 issue is that if we have 3 keypad. then user tries to add a pico device in between.  the error message indicates 4 devices are allowed            
            if (linkType.IsRFLink() && device != null)
            {
                // Family and product decide which RF message and count apply.
                var family = device.DeviceFamilyType;
                var product = device.DeviceProductType;
                // If the number of devices is less than DT Bond bridge can support, we want to verify through the bridge's error handling mechanism
                if ((family == DeviceFamily.RFMyRoomProducts && product == DeviceProduct.RFMyRoomProducts_DualTouchBondBridge)
                    || (family == DeviceFamily.PowrPakRF && product == DeviceProduct.PowrPakRF_BondHome))
                {
                    // These two bridge family/product pairs report a maximum of one with the
                    // generic message.
                    maxDeviceCount = 1;
                }
                else if (family == DeviceFamily.PowrPakRF && (product == DeviceProduct.PowrPakRF_QSWallStation_secen || product == DeviceProduct.PowrPakRF_QSWallStation_Ceen))
                {
                    errorMessageStringKey = Strings.BusRules_RF_AssignNodes_ErrorMsg;
                    // These wall station pairs get a dedicated RF message with a fixed count of
                    // four.
                    maxDeviceCount = 4;
                }
                else if (linkType == LinkType.RFLink || linkType == LinkType.MyRoomLink)
                {
                    // Reports the maximum less one and less four, e.g. a limit of 100 shows 95,
                    // using the repeater wording unless repeaters are disallowed.
                    maxDeviceCount = link.GetMaximumNumberOfLinkNodes() - 1 - 4;
                    errorMessageStringKey = Strings.BusRules_Link_NoFreeAddress_ErrorMsg_WithRepeater;
                    if (!link.IsRepeatersAllowed)
                    {
                        errorMessageStringKey = Strings.BusRules_AssignedLink_Added_Max_Allowed_ErrorMsg;
                    }
                }
                else
                {
                    maxDeviceCount = link.GetMaximumNumberOfLinkNodes() - 1 - 4;
                    //Unknow RF link nodes
                    errorMessageStringKey = Strings.BusRules_Link_NotSupportedLinkType_ErrorMsg;
                    // Any other RF link type raises the not-supported message instead of
                    // returning.
                    throw new PreValidationException(errorMessageStringKey, businessRulesErrorCodeEnum);
                }
            }
            else if (link.IsShadePowerLink)
            {
                // Shade power links report one fewer than their maximum.
                maxDeviceCount = link.GetMaximumNumberOfLinkNodes() - 1;
            }
            return errorMessageStringKey;
        }

        /// <summary>
        /// Validate the new Address to see if it is valid on the assigned Link.
        /// </summary>
        /// <param name="link">The assigned link</param>
        /// <param name="linkNode">The link node</param>
        /// <param name="newAddressOnLink">The new Address on link.</param>
        /// <exception cref="PreValidationException">Raises PreValidationException when Address is not valid or not available on the assigned link</exception>
        private void ValidateAddressOnLink(Link link, LinkNode linkNode, uint? newAddressOnLink)
        {
            if (!newAddressOnLink.HasValue)
                return;

            // The Modbus third-party case uses the maximum as a count limit rather than an address
            // range.
            uint maximumNumberOfNodes = link.GetMaximumNumberOfLinkNodes();
            if (link.LinkInfo.LinkType.IsProcessorModbusLink()
                && linkNode.BelridorParent is ThirdPartyDevice)
            {
                if (link.ObservableAssignedLinkNodes.Count(assignedLinkNode => !assignedLinkNode.LinkNodeInfo.IsLinkOwner)
                    >= maximumNumberOfNodes)
                {
                    throw new PreValidationException(Strings.BusRules_AssignedLink_Added_Max_Allowed_ErrorMsg, businessRulesErrorCodeEnum, maximumNumberOfNodes);
                }

                // Third-party devices on a processor Modbus link never get the address range
                // check.
                return;
            }
            
            // Valid addresses run from 1 to the maximum inclusive; with a maximum of 32, both 0
            // and 33 throw.
            if (newAddressOnLink < 1 || newAddressOnLink > maximumNumberOfNodes)
            {
                throw new PreValidationException(Strings.BusRules_Link_DynamicAddress_ErrorMsg);
            }
        }

        /// <summary>
        /// Checks that the node may hold an address on this link, that the address is in range and,
        /// when checkAddressFree is set, that no other node holds it.
        /// </summary>
        private bool CheckValidAddressOnLink(Link assignedLink, LinkNode linkNode, uint newAddress, bool checkAddressFree)
        {
            // A node that takes up no address is only allowed on an RF link and only for the
            // listed product types.
            if (linkNode.LinkNodeInfo.TakesUpAddressOnLink == false)
            {
                if ((GulliverConfiguration.Instance.ProductType != ProductType.RA2Elite
                  && !GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                  || assignedLink.LinkInfo.LinkType.IsRFLink() == false)
                {
                    throw new PreValidationException(Strings.BusRules_Link_MustMeetSpecs_ErrorMsg);
                }
            }
            // Validate the new Address to see if it is valid...
            this.ValidateAddressOnLink(assignedLink, linkNode, newAddress);
            // Keeping the node's current address is accepted without the freeness check, since the
            // node itself would show as holding it.
            if (linkNode.AddressOnLink != null)
            {
                // Also, this new Address is the same as the old Address so return true
                if (linkNode.AddressOnLink.Value == newAddress)
                    return true;
            }

            // But if the address is different, then we need to make sure that we can Address this element to the new Address
            // Also, this Address is not the same as the old Address (if it has an Address) so we need to see if the specified Address is free for assignment at all.
            if (checkAddressFree && !assignedLink.IsAddressFree(newAddress))
            {
                throw new PreValidationException(Strings.BusRules_Link_AddressAlreadyTaken_ErrorMsg);
            }
            return true;
        }

        /// <summary>
        /// Checks whether the new processor model allows as many devices as are assigned on each link of the replaced processor.
        /// </summary>
        private bool CanReplaceProcessor(ModelInfo newModelInfos, List<LinkNode> oldDeviceLinkNodes)
        {
            // Any link type the new model does not offer is skipped, so it never causes a refusal.
            bool IsDeviceReplacesProcessor = true;
            foreach (LinkNode linkNode in oldDeviceLinkNodes)
            {
                if (newModelInfos.LinkNodeInfoList.Any(lnInfo => lnInfo.LinkInfoList.Any(linkInfo => linkInfo.LinkType == linkNode.LinkAssignedTo.LinkInfo.LinkType)))
                {
                    uint maxNumberOfAllowedDevices = GetMaximumNumberOfDevicesAllowedOnlink(linkNode.LinkAssignedTo.LinkInfo, newModelInfos);
                    // Compares the limit with the link's assigned node count less one, e.g. 33
                    // nodes means 32 must fit, so a limit of 30 refuses the replacement.
                    if (maxNumberOfAllowedDevices < (uint)(linkNode.LinkAssignedTo.GetAssignedLinkNodes().Count - 1))
                    {
                        // Stores the limit as the message token and stops at the first link that
                        // does not fit.
                        tokenReplacementValues = new object[] { maxNumberOfAllowedDevices };
                        IsDeviceReplacesProcessor = false;
                        break;
                    }
                }
            }
            return IsDeviceReplacesProcessor;
        }

        /// <summary>
        /// A per-model override for the link type wins when it has a value; otherwise the link
        /// type's default maximum applies.
        /// </summary>
        private uint GetMaximumNumberOfDevicesAllowedOnlink(LinkInfo linkInfo, ModelInfo modelInfo)
        {
            LinkInfoOverrideData overrideData = ModelInfoController.GetController().GetLinkInfoOverrideData(modelInfo.Id, linkInfo.LinkType);
            return (overrideData != null && overrideData.MaximumNumberOfDeivces != null) ? (uint)overrideData.MaximumNumberOfDeivces : linkInfo.MaximumNumberOfDevices;
        }
    }
}
