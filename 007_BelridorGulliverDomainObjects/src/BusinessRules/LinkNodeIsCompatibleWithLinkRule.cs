/*
 * Checks whether devices, link nodes and DIN-rail panel components can sit on a given link type.
 * It runs either when a link-type property changes or before an assignment, merge, T-tap, split or
 * panel command. The property overload only tests one link node against the new type. The command
 * overload chooses, by command type, what to test: some branches return or throw early, while the
 * assignment and power-supply branches fill domainDevice and link for a shared final check. Two
 * helpers do the device-level and panel-level tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class LinkNodeIsCompatibleWithLinkRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Property-based form, used when a property is validated. Unlike the command form, it does
        /// not set businessRulesErrorCodeEnum.
        /// </summary>
        private LinkNodeIsCompatibleWithLinkRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }
        private LinkNodeIsCompatibleWithLinkRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LinkNodeIsCompatibleWithLinkRule;
        }

        public static LinkNodeIsCompatibleWithLinkRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new LinkNodeIsCompatibleWithLinkRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static LinkNodeIsCompatibleWithLinkRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new LinkNodeIsCompatibleWithLinkRule(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// propertyValue is cast directly to LinkType, so the rule must be attached to a LinkType
        /// property. Targets that are not link nodes pass.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;

            LinkNode linkNodeToVerify = target as LinkNode;
            LinkType linkType = (LinkType)propertyValue;

            if (linkNodeToVerify != null)
            {
                isValid = linkNodeToVerify.IsCompatibleWithLinkType(linkType);
            }

            return isValid;
        }

        /// <summary>
        /// domainDevice and link stay null unless a branch sets both. The final line treats a null
        /// in either one as valid.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            LinkNode domainDevice = null;
            Link link = null;
            // For plain assignments, the target is the node being assigned and parameter 1 is the
            // destination link.
            if ((command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink || command is AssignWirelessSensorToRFLinkCommand) && target is LinkNode)
            {
                domainDevice = target as LinkNode;
                link = command.CommandParameters[1] as Link;
            }
            else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                AssignAndReArrangeDevicesOnPowerSupplyOutput assignCommand = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                // The power supply is the output's parent. If the supply is already on a link, the
                // moving device's node is tested against that link. Otherwise the supply's own
                // node is tested against the moving device's link; for example, an unlinked supply
                // taking a device on a QSArea link must itself fit QSArea.
                DomainDeviceBase powerSupply = (DomainDeviceBase)assignCommand.PowerSupplyOutput.BelridorParent;
                link = powerSupply.GetLinksAssignedTo().FirstOrDefault();
                if (link == null)
                {
                    domainDevice = powerSupply.LinkNodeToCommunicationsMasterDevice;
                    link = assignCommand.DeviceToMove.LinkToCommunicationsMasterDevice;
                }
                else
                {
                    domainDevice = assignCommand.DeviceToMove.LinkNodeToCommunicationsMasterDevice;
                }
            }
            else if (command is MoveAssignmentsOnLinkCommand && ((bool)command.CommandParameters[2]))
            {
                Link linkToMoveAssignmentsTo = command.CommandParameters[0] as Link;
                Link linkToMoveAssignmentsFrom = command.CommandParameters[1] as Link;
                return linkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.All(linkNodeToVerify => linkNodeToVerify.LinkNodeInfo.IsLinkOwner || linkNodeToVerify.IsCompatibleWithLinkType(linkToMoveAssignmentsTo.LinkInfo.LinkType));
            }
            else if (command is MergeLinksCommand && ((bool)command.CommandParameters[2]))
            {
                MergeLinksCommand mergeLinksCommand = (MergeLinksCommand)command;
                Link linkToMoveAssignmentsTo = command.CommandParameters[0] as Link;
                Link linkToMoveAssignmentsFrom = command.CommandParameters[1] as Link;
                // Nodes are tested against the command's DestinationLinkType, and the message
                // names that type.
                if (!linkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.All(linknode => linknode.IsCompatibleWithLinkType(mergeLinksCommand.DestinationLinkType)))
                {
                    throw new PreValidationException(I18NStringKey.TheDevicesCannotBeMovedToLinkDueToIncompatibility, mergeLinksCommand.DestinationLinkType.GetValueString());
                }
            }
            else if (command is MergeLinkAsTTapCommand && ((bool)command.CommandParameters[2]))
            {
                Link linkToMoveAssignmentsTo = command.CommandParameters[0] as Link;
                Link linkToMoveAssignmentsFrom = command.CommandParameters[1] as Link;
                // When the command names a destination type, nodes on both links are tested
                // against it. Without one, only the giving link's nodes are tested against the
                // receiving link's type.
                if (linkToMoveAssignmentsFrom.LinkInfo.LinkType != linkToMoveAssignmentsTo.LinkInfo.LinkType)
                {
                    MergeLinkAsTTapCommand mergeLinkAsTTapCommand = (MergeLinkAsTTapCommand)command;
                    if (mergeLinkAsTTapCommand.DestinationLinkType != null)
                    {
                        if (!linkToMoveAssignmentsTo.ObservableAssignedLinkNodes.All(linknode => linknode.IsCompatibleWithLinkType(mergeLinkAsTTapCommand.DestinationLinkType.Value))
                            || !linkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.All(linknode => linknode.IsCompatibleWithLinkType(mergeLinkAsTTapCommand.DestinationLinkType.Value)))
                        {
                            throw new PreValidationException(I18NStringKey.TheDevicesCannotBeMovedToLinkDueToIncompatibility, mergeLinkAsTTapCommand.DestinationLinkType.GetValueString());
                        }
                    }
                    else if (!linkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.All(linknode => linknode.IsCompatibleWithLinkType(linkToMoveAssignmentsTo.LinkInfo.LinkType)))
                    {
                        throw new PreValidationException(I18NStringKey.TheDevicesCannotBeMovedToLinkDueToIncompatibility, linkToMoveAssignmentsTo.LinkInfo.LinkType.GetValueString());
                    }
                }
            }
            else if (command is AddNewGraphicalTTapLinkCommand)
            {
                AddNewGraphicalTTapLinkCommand addNewGraphicalTTapLinkCommand = (AddNewGraphicalTTapLinkCommand)command;

                // Without a destination type nothing is checked here, and the final line returns
                // true.
                if (addNewGraphicalTTapLinkCommand.DestinationLinkType != null)
                {
                    if (!addNewGraphicalTTapLinkCommand.Link.ObservableAssignedLinkNodes.All(linknode => linknode.IsCompatibleWithLinkType(addNewGraphicalTTapLinkCommand.DestinationLinkType.Value)))
                    {
                        throw new PreValidationException(I18NStringKey.TheDevicesCannotBeMovedToLinkDueToIncompatibility, addNewGraphicalTTapLinkCommand.DestinationLinkType.GetValueString());
                    }
                }
            }
            else if ((command is AddNewStandaloneQSLinkAndAssignDevicesCommand) || (command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand))
            {
                // Standalone QS commands are checked against the RadioRAWholeHome link info, and
                // MyRoom prime commands against QSArea.
                var obj = target as IRootAreaParent;
                LinkInfo linkInfo = null;
                IEnumerable<DomainDeviceBase> devices = null;
                if ((command is AddNewStandaloneQSLinkAndAssignDevicesCommand))
                {
                    linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.RadioRAWholeHome);
                    devices = ((AddNewStandaloneQSLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                }
                else
                {
                    linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.QSArea);
                    devices = ((AddNewMyRoomPrimeLinkAndAssignDevicesCommand)command).DevicesToAssignOnLink;
                }
                // When no devices are named, the candidates are all devices in the target's root
                // area that have a communications node but no communications link yet. The target
                // must be an IRootAreaParent for this fallback.
                if (devices == null || devices.Count() == 0)
                {
                    devices = obj.RootArea.GetAllDevices().Where((device) => device.LinkNodeToCommunicationsMasterDevice != null && device.LinkToCommunicationsMasterDevice == null).ToList();
                }
                // Devices whose model lists any sensor info are left out of the check.
                return IsDeviceCompatibleWithLink(devices.Where(d => d.ModelInfo.SensorInfoList.Count == 0).ToList(), linkInfo);
            }
            else if (command is SplitLinksCommand)
            {
                SplitLinksCommand splitLinkCommand = (SplitLinksCommand)command;
                // A split fails when the source link type does not support splitting, or when any
                // device being unassigned fails the target link info. This branch returns false
                // rather than throwing.
                if (!splitLinkCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported() || !IsDeviceCompatibleWithLink(splitLinkCommand.DevicesToUnassignFromSourceLink, splitLinkCommand.TargetLinkInfo))
                {
                    return false;
                }
            }
            else if (command is AssignToLinkCommand && target is Enclosure)
            {
                AssignToLinkCommand targetLinkCommand = command as AssignToLinkCommand;
                Enclosure targetEnclosure = target as Enclosure;

                // Only QS DIN-rail panels are checked. Every device in the panel must suit the
                // link in parameter 1, or the result is false.
                if (targetEnclosure.IsQSDinRailPanel)
                {
                    if (targetEnclosure.GetEnclosureDevices().Any(ed => !IsDeviceModelInfoCompatibleWithDinRailPanel(ed.ModelInfo, targetLinkCommand.CommandParameters[1] as Link)))
                        return false;
                }
            }
            else if (command is AddNewComponentCommand && target is Enclosure)
            {
                Enclosure targetEnclosure = target as Enclosure;
                // Adding a component is checked only for a QS DIN-rail panel that already sits on
                // a link. The model being added comes from parameter 1.
                Link linkOfDinRail = targetEnclosure.GetLinksAssignedTo().FirstOrDefault();
                if (linkOfDinRail != null && targetEnclosure.IsQSDinRailPanel)
                {
                    ModelInfo modelInfoOfObjToAdd = (command as AddNewComponentCommand).CommandParameters[1] as ModelInfo;
                    return IsDeviceModelInfoCompatibleWithDinRailPanel(modelInfoOfObjToAdd, linkOfDinRail);
                }
            }
            // Final check for branches that did not return or throw.
            return link == null || domainDevice == null || domainDevice.IsCompatibleWithLinkType(link.LinkInfo.LinkType);
        }
        /// <summary>
        /// Returns true for an empty list and for devices with no connectables. Each device is cast
        /// to IConnectableOwner, so every ILinkAssignable passed in must implement it. A
        /// power-supply device with an EnclosureDevice connectable passes when the target type
        /// supports power assignment. Any other device needs at least one LinkNode connectable that
        /// fits the target type. One failing device makes the whole result false.
        /// </summary>
        private static bool IsDeviceCompatibleWithLink(IEnumerable<ILinkAssignable> devices, LinkInfo targetLinkInfo)
        {
            foreach (ILinkAssignable splitDevice in devices)
            {
                IEnumerable<IConnectable> connectableList = ((IConnectableOwner)splitDevice).GetConnectables();
                if (connectableList.Count() > 0)
                {
                    if (connectableList.Any(conn =>
                    conn is EnclosureDevice) &&
                    splitDevice.IsPowerSupplyDevice())
                    {
                        // Collects the connection types of every LinkType that supports power
                        // assignment, then keeps only the LinkConnection entries to compare their
                        // LinkType with the target's. The list is rebuilt for each such device.
                        List<ConnectionType> powerDeviceSupportedLinkTypes = new List<ConnectionType>();
                        foreach (LinkType lType in Enum.GetValues(typeof(LinkType)))
                        {
                            if (lType.SupportsPowerAssignment())
                            {
                                powerDeviceSupportedLinkTypes.Add(lType.GetLinkConnectionType());
                            }
                        }
                        if (powerDeviceSupportedLinkTypes.OfType<LinkConnection>().Any(connType => connType.LinkType == targetLinkInfo.LinkType))
                            continue;
                        return false;
                    }
                    else if (!connectableList.OfType<LinkNode>().Any(connectable => connectable.IsCompatibleWithLinkType(targetLinkInfo.LinkType)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A model suits the panel's link in four cases. It has no link nodes but has a power
        /// supply, and the link type supports power assignment. Or any of its link node infos lists
        /// the link's type. Or it is a wire landing board. Or it has PoE switch info.
        /// </summary>
        private bool IsDeviceModelInfoCompatibleWithDinRailPanel(ModelInfo modelInfo, Link linkOfDinRail)
        {
            if((modelInfo.LinkNodeInfoList.Count == 0 
                && (modelInfo.PowerSupplyInfo != null && 
                linkOfDinRail.LinkInfo.LinkType.SupportsPowerAssignment())) || 
                (modelInfo.LinkNodeInfoList.Any(lni => lni.LinkInfoList.Any(link => link.LinkType == linkOfDinRail.LinkInfo.LinkType)) || 
                modelInfo.IsWireLandingBoard() || 
                modelInfo.PoESwitchInfo != null))
            {
                return true;
            }
            return false;
        }
    }
}
