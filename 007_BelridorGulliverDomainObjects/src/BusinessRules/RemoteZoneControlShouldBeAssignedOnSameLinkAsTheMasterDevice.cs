/*
 * Pre-validation rule for Oblania projects. It checks that a remote zone control and the zonable
 * controllers of the zone it drives stay on compatible communication links. ValidateRule first
 * picks a branch by command type: item assignment, link assignment or rearrangement, power-supply
 * rearrangement, moving assignments between links, or splitting a link. Each branch finds the
 * communications-master devices on both sides and passes their links to CompareLinks. Some
 * mismatches return false; others throw PreValidationException with a specific message and the
 * rule's error code. The move and split branches go through IsRemoteZoneAssignmentValid, which
 * only ever returns true or throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice : PreValidationBusinessRuleBase
    {
        #region Constructor
        /// <summary>
        /// Create and this constructor take the domain object type first, but the base constructor
        /// receives the command type first.
        /// </summary>
        private RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice(Type domainObjectType,
                Type commandType,
                I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice;
        }

        #endregion

        #region Static Methods

        public static RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice Create(Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice reuseSceneName = new RemoteZoneControlShouldBeAssignedOnSameLinkAsTheMasterDevice(domainObjectType, commandType, errorMessageStringKey);
            return reuseSceneName;
        }

        #endregion

        #region Protected Methods
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool returnValueOFValidateRule = true;
            // Every product other than Oblania passes without any check.
            if (GulliverConfiguration.Instance.ProductType != ProductType.Oblania)
            {
                return true;
            }
            #region AssignItemCommand
            // Assigning an item: either a zone control UI onto a zone, or a switch leg onto a
            // switch leg controller.
            if (command as AssignItemCommand != null)
            {
                AssignItemCommand assignItemCommand = command as AssignItemCommand;
                if (target is Zone)
                {
                    Zone zone = (Zone)target;
                    if (assignItemCommand.Child is ZoneControlUI)
                    {
                        ZoneControlUI zoneControlUI = (ZoneControlUI)assignItemCommand.Child;
                        // The control station that owns the zone control UI; its link is the one
                        // compared with the zone's controllers.
                        ControlStationDevice controlStationDevice = zoneControlUI.BelridorParent as ControlStationDevice;
                        // A remote zone control must be compatible with the controller of every
                        // switch leg already in the zone.
                        if (zoneControlUI.IsRemoteZone)
                        {
                            //Assign Remote ZoneControlUI to a zone only if it is assigned on the same link as  of other zonable controllers.
                            foreach (SwitchLeg sw in zone.GetAssignedSwitchLegs())
                            {
                                if (sw.ZonableControllerAssignedTo != null)
                                {
                                    DomainDeviceBase controllerDevice = sw.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
                                    // The comparison is made with the controller's communications
                                    // master device, not the controller itself.
                                    controllerDevice = (DomainDeviceBase)controllerDevice.CommunicationsMasterDevice;
                                    if (controllerDevice == null)
                                    {
                                        continue;
                                    }
                                    // Mismatched link nodes are reported by throwing, not by
                                    // returning false: the controller's master has no link node to
                                    // a master while the control station has one.
                                    if (controllerDevice.LinkNodeToCommunicationsMasterDevice == null && controlStationDevice.LinkNodeToCommunicationsMasterDevice != null)
                                    {
                                        throw new PreValidationException(I18NStringKey.ErrorMsgRemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDevice, this.businessRulesErrorCodeEnum);
                                    }
                                    // Links are compared only when the control station model
                                    // supports remote zones; other models get only the link-node
                                    // check above.
                                    if (controlStationDevice.ModelInfo.ControlStationDeviceInfo.SupportsRemoteZones)
                                    {
                                        returnValueOFValidateRule = CompareLinks(controlStationDevice.LinkToCommunicationsMasterDevice, controllerDevice.LinkToCommunicationsMasterDevice);
                                        if (!returnValueOFValidateRule)
                                        {
                                            // Stops at the first incompatible controller, so the
                                            // method returns false.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (controlStationDevice.LinkNodeToCommunicationsMasterDevice == null)
                        {
                            // Assign local/pure remote ZoneControlUI to remote zone on different link is not allowed!
                            if (zone.GetRemotelyAssignedZoneControlUIs().Any(zCUI => ((ControlStationDevice)zCUI.BelridorParent).LinkNodeToCommunicationsMasterDevice != null))
                            {
                                throw new PreValidationException(I18NStringKey.ErrorMsgRemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDevice, this.businessRulesErrorCodeEnum);
                            }
                        }
                    }
                }
                else if (target is SwitchLegController && assignItemCommand.Child is SwitchLeg) //Assigning switchleg to SWLC
                {
                    //Do the same validation as Zone assigning to Controlstation
                    SwitchLeg switchLeg = (SwitchLeg)assignItemCommand.Child;
                    // Mirror of the zone case: the switch leg's future controller is compared,
                    // through its communications master, with every remote zone control of the
                    // switch leg's zone.
                    DomainDeviceBase controllerDevice = ((SwitchLegController)target).BelridorParent as DomainDeviceBase;
                    controllerDevice = (DomainDeviceBase)controllerDevice.CommunicationsMasterDevice;
                    // No check without a master device or when the switch leg belongs to no zone.
                    if (controllerDevice != null && switchLeg.AssociatedZone != null)
                    {
                        foreach (ZoneControlUI zCUI in switchLeg.AssociatedZone.GetRemotelyAssignedZoneControlUIs())
                        {
                            DomainDeviceBase RemoteDevice = zCUI.BelridorParent as DomainDeviceBase;
                            if (controllerDevice.LinkNodeToCommunicationsMasterDevice == null && RemoteDevice.LinkNodeToCommunicationsMasterDevice != null)
                            {
                                throw new PreValidationException(I18NStringKey.ErrorMsgRemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDevice, this.businessRulesErrorCodeEnum);
                            }
                            returnValueOFValidateRule = CompareLinks(controllerDevice.LinkToCommunicationsMasterDevice, RemoteDevice.LinkToCommunicationsMasterDevice);
                            if (!returnValueOFValidateRule)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            #endregion
            #region AssignToLink and AssignAndReArrangeDevicesOnLink
            else if (command as AssignToLinkCommand != null || command as AssignAndReArrangeDevicesOnLink != null)
            {
                // For both command types, the second entry of the command's parameter array is the
                // link being assigned to.
                Link targetLink = ((object[])command.CommandParameters)[1] as Link;
                if (target is LinkNode)
                {
                    // Checked only when the destination is an RS-485, RS-232, power panel or QSX
                    // link; other link types pass.
                    if (targetLink.LinkInfo.LinkType == LinkType.Link485 || targetLink.LinkInfo.LinkType == LinkType.RS232 || targetLink.LinkInfo.LinkType.IsPowerPanelLink() || targetLink.LinkInfo.LinkType == LinkType.QSXLink)
                    {
                        DomainDeviceBase device = ((LinkNode)target).BelridorParent as DomainDeviceBase;
                        // Picks the error message: a remote-zone-capable device is named alone,
                        // while any other device is named together with the remote device that
                        // conflicts.
                        bool isDeviceSupportsRemoteZones = false;
                        if (device.ModelInfo.ControlStationDeviceInfo != null && device.ModelInfo.ControlStationDeviceInfo.SupportsRemoteZones)
                        {
                            isDeviceSupportsRemoteZones = true;
                        }
                        // Every device remotely assigned to the device being moved must be
                        // compatible with the destination link. The first failure throws.
                        foreach (DomainDeviceBase d in device.GetRemotelyAssignedDevices())
                        {
                            returnValueOFValidateRule = CompareLinks(targetLink, d.LinkToCommunicationsMasterDevice);
                            if (!returnValueOFValidateRule)
                            {
                                if (isDeviceSupportsRemoteZones)
                                {
                                    throw new PreValidationException(I18NStringKey.ErrorMsgRemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDeviceForMRWC, this.businessRulesErrorCodeEnum, device.DisplayName);
                                }
                                else
                                {
                                    throw new PreValidationException(I18NStringKey.ErrorMsgRemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDevice, this.businessRulesErrorCodeEnum, device.DisplayName, d.DisplayName);
                                }
                            }
                        }
                    }
                }
                else if (target is Zone)
                {
                    Zone zone = target as Zone;
                    // The device that owns the destination link, replaced by its communications
                    // master; its links are compared with those of the zone's remote zone
                    // controls.
                    DomainDeviceBase device = targetLink.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;
                    device = device.CommunicationsMasterDevice as DomainDeviceBase;
                    if (device != null)
                    {
                        foreach (ZoneControlUI zCUI in zone.GetRemotelyAssignedZoneControlUIs())
                        {
                            DomainDeviceBase remotDevice = zCUI.BelridorParent as DomainDeviceBase;
                            if (device.LinkNodeToCommunicationsMasterDevice == null && remotDevice.LinkNodeToCommunicationsMasterDevice != null)
                            {
                                throw new PreValidationException(I18NStringKey.ErrorMsgRemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDevice, this.businessRulesErrorCodeEnum);
                            }
                            returnValueOFValidateRule = CompareLinks(device.LinkToCommunicationsMasterDevice, remotDevice.LinkToCommunicationsMasterDevice);
                            if (!returnValueOFValidateRule)
                            {
                                break;
                            }
                        }
                    }
                }
                else if (target is SwitchLeg) //Assigning Link to SWL
                {
                    //Do the same validation as Zone assigning to Link
                    SwitchLeg switchLeg = ((SwitchLeg)target);
                    DomainDeviceBase device = targetLink.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;
                    device = device.CommunicationsMasterDevice as DomainDeviceBase;
                    if (device != null && switchLeg.AssociatedZone != null)
                    {
                        foreach (ZoneControlUI zCUI in switchLeg.AssociatedZone.GetRemotelyAssignedZoneControlUIs())
                        {
                            DomainDeviceBase remotDevice = zCUI.BelridorParent as DomainDeviceBase;
                            if (device.LinkNodeToCommunicationsMasterDevice == null && remotDevice.LinkNodeToCommunicationsMasterDevice != null)
                            {
                                throw new PreValidationException(I18NStringKey.ErrorMsgRemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDevice, this.businessRulesErrorCodeEnum);
                            }
                            returnValueOFValidateRule = CompareLinks(device.LinkToCommunicationsMasterDevice, remotDevice.LinkToCommunicationsMasterDevice);
                            if (!returnValueOFValidateRule)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            #endregion
            #region AssignAndReArrangeDevicesOnPower

            else if (command as AssignAndReArrangeDevicesOnPowerSupplyOutput != null)
            {
                AssignAndReArrangeDevicesOnPowerSupplyOutput assignAndReArrangeDevicesOnPower = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                // The target is a power supply output, so the destination link is the link of the
                // output's parent device.
                Link targetLink = (((PowerSupplyOutput)target).BelridorParent as DomainDeviceBase).LinkToCommunicationsMasterDevice;
                // Only RS-485 and RS-232 links are checked here; a null link passes.
                if (targetLink != null && (targetLink.LinkInfo.LinkType == LinkType.Link485 || targetLink.LinkInfo.LinkType == LinkType.RS232))
                {
                    foreach (DomainDeviceBase d in ((DomainDeviceBase)(assignAndReArrangeDevicesOnPower.DeviceToMove)).GetRemotelyAssignedDevices())
                    {
                        returnValueOFValidateRule = CompareLinks(targetLink, d.LinkToCommunicationsMasterDevice);
                        if (!returnValueOFValidateRule)
                        {
                            throw new PreValidationException(I18NStringKey.ErrorMsgRemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDevice, this.businessRulesErrorCodeEnum, assignAndReArrangeDevicesOnPower.DeviceToMove.DisplayName, d.DisplayName);
                        }
                    }
                }
            }
            #endregion
            #region MoveAssignmentsOnLink
            else if (command is MoveAssignmentsOnLinkCommand
                     && ((MoveAssignmentsOnLinkCommand)command).CanExecuteBusinessRuleOfTTap)
            {
                // Runs only when the command's CanExecuteBusinessRuleOfTTap flag is set. All
                // devices on the source link are checked against the destination link.
                MoveAssignmentsOnLinkCommand moveAssignmentsOnLinkCommand = (MoveAssignmentsOnLinkCommand)command;
                Link targetLink = target as Link;
                Link sourceLink = moveAssignmentsOnLinkCommand.LinkToMoveAssignmentsFrom;
                if (targetLink.LinkInfo.LinkType == LinkType.Link485 || targetLink.LinkInfo.LinkType == LinkType.RS232)
                {
                    returnValueOFValidateRule = IsRemoteZoneAssignmentValid(sourceLink, targetLink, null, sourceLink.DevicesOnLink.OfType<DomainDeviceBase>());
                }
            }
            #endregion
            #region SplitLinks
            else if (command is SplitLinksCommand
                     && ((SplitLinksCommand)command).CanExecuteBusinessRuleOfTTap)
            {
                SplitLinksCommand splitLinksCommand = (SplitLinksCommand)command;
                // Fails when the source link type cannot be split. It also fails when a device
                // moved off the source link keeps remote assignments to devices that are not
                // moving with it.
                if (!splitLinksCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported()
                    || !IsRemoteZoneAssignmentValid(splitLinksCommand.SourceLink, null, splitLinksCommand.TargetLinkInfo, splitLinksCommand.DevicesToUnassignFromSourceLink))
                {
                    returnValueOFValidateRule = false;
                }
            }
            #endregion

            return returnValueOFValidateRule;
        }

        /// <summary>
        /// Works in two modes. With a destination link, each remote device not on the source link
        /// is compared with the destination through CompareLinks; remote devices on the source link
        /// move too and are skipped. With only a target link info, each remote device must be among
        /// the devices being moved. Any failure throws, so a normal return is always true.
        /// </summary>
        private bool IsRemoteZoneAssignmentValid(Link linkToMoveAssignmentsFrom, Link linkToMoveAssignmentsTo, LinkInfo targetLinkInfo, IEnumerable<ILinkAssignable> devicesOnLink)
        {
            bool result = true;
            foreach (ILinkAssignable device in devicesOnLink)
            {
                bool removeZoneSupport = false;
                if (device.ModelInfo.ControlStationDeviceInfo != null && device.ModelInfo.ControlStationDeviceInfo.SupportsRemoteZones)
                {
                    removeZoneSupport = true;
                }
                DomainDeviceBase d = device as DomainDeviceBase;
                if (d != null)
                {
                    foreach (DomainDeviceBase remoteDevice in d.GetRemotelyAssignedDevices())
                    {
                        if (linkToMoveAssignmentsTo != null && remoteDevice.LinkToCommunicationsMasterDevice != linkToMoveAssignmentsFrom)
                        {
                            result = CompareLinks(linkToMoveAssignmentsTo, remoteDevice.LinkToCommunicationsMasterDevice);
                        }
                        else if (targetLinkInfo != null && devicesOnLink != null)
                        {
                            // In split mode, a remote device left behind on the source link would
                            // end up on a different link from the device that uses it.
                            result = devicesOnLink.Contains(remoteDevice);
                        }
                        if (!result)
                        {
                            if (removeZoneSupport)
                            {
                                throw new PreValidationException(I18NStringKey.ErrorMsgRemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDeviceForMRWC, this.businessRulesErrorCodeEnum, d.DisplayName);
                            }
                            else
                            {
                                throw new PreValidationException(I18NStringKey.ErrorMsgRemoteZoneControlShouldBeAssignedOnSameLinkAsMasterDevice, this.businessRulesErrorCodeEnum, d.DisplayName, remoteDevice.DisplayName);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true when either link is null or when the already-assigned link is of a type not
        /// listed below. An RS-485 link must be the very same link object. A 10V, RS-232, QSX or
        /// QSX UART link fails when the target link type is owner-less, or when the processors
        /// owning the two links belong to different processor systems. Example: a remote device on
        /// an RS-232 link owned by a processor in system A, compared with a target link owned by a
        /// processor in system B, gives false.
        /// </summary>
        private bool CompareLinks(Link tagretLink, Link linkOnDeviceIsAlreadyAssigned)
        {
            bool result = true;
            if (tagretLink != null && linkOnDeviceIsAlreadyAssigned != null)
            {
                switch (linkOnDeviceIsAlreadyAssigned.LinkInfo.LinkType)
                {
                    case LinkType.Link485:
                        if (linkOnDeviceIsAlreadyAssigned != tagretLink)
                        {
                            result = false;
                        }
                        break;
                    case LinkType.TenV:
                    case LinkType.RS232:
                    case LinkType.QSXLink:
                    case LinkType.QsxUartLink:
                        if (tagretLink.LinkInfo.LinkType.IsOwnerLess())
                        {
                            result = false;
                        }
                        else if (linkOnDeviceIsAlreadyAssigned.GetOwnerLinkNode() != null && (linkOnDeviceIsAlreadyAssigned.GetOwnerLinkNode().BelridorParent as Processor).ProcessorSystemAssignedTo != (tagretLink.GetOwnerLinkNode().BelridorParent as Processor).ProcessorSystemAssignedTo)
                        {
                            result = false;
                        }
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        #endregion
    }
}
