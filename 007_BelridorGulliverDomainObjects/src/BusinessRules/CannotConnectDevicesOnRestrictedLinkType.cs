/*
 * Refuses link assignments and link edits that would put a device on a link type its platform
 * cannot use at the current location. There are two entry points. One is a property check on a
 * LinkNode's proposed LinkType. The other is a command check that decides, for each command kind,
 * which nodes and which link type to test. Every path ends in IsLinkTypeNonRestricted. Merge and
 * T-tap commands report failure by throwing PreValidationException, while the other commands
 * return false.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.DomainObjects.Interfaces;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A business rule class to define scenario: CannotConnectDevicesOnRestrictedLinkType
    /// </summary>
    internal class CannotConnectDevicesOnRestrictedLinkType : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The property-based constructor leaves the error code to the base class, while the
        /// command-based one sets LINK_TYPE_INCOMPATIBLE_WITH_DEVICE.
        /// </summary>
        private CannotConnectDevicesOnRestrictedLinkType(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {

        }

        private CannotConnectDevicesOnRestrictedLinkType(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LINK_TYPE_INCOMPATIBLE_WITH_DEVICE;
        }


        /// <summary>
        /// Factory method that accepts a property
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static CannotConnectDevicesOnRestrictedLinkType Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CannotConnectDevicesOnRestrictedLinkType(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Factory method that accepts a command type
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static CannotConnectDevicesOnRestrictedLinkType Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotConnectDevicesOnRestrictedLinkType(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Checks the business rule.
        /// </summary>
        /// <param name="target">A LinkNode reference.</param>
        /// <param name="propertyValue">Value of the property</param>
        /// <returns>
        /// True, if rule is satisfied, otherwise False.
        /// </returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            var linkNode = target as LinkNode;
            // The proposed value is cast straight to LinkType; a target that is not a LinkNode
            // passes.
            var linkType = (LinkType)propertyValue;
            return linkNode == null || this.IsLinkTypeNonRestricted(linkNode, linkType);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // linkNode and link stay null unless a branch sets both, and the final return treats
            // either null as a pass.
            LinkNode linkNode = null;
            Link link = null;
            if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
            {
                if (target is LinkNode)
                {
                    linkNode = target as LinkNode;
                    // For these two commands, parameter index 1 holds the link being assigned to.
                    link = command.CommandParameters[1] as Link;
                }
            }
            else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                var commandObj = command as AssignAndReArrangeDevicesOnPowerSupplyOutput;
                var powerSupply = commandObj.PowerSupplyOutput.BelridorParent as DomainDeviceBase;

                // The side that has no link supplies the node. If the power supply has no link and
                // the moved device has one, the power supply's node is checked against the
                // device's link type. Otherwise the moved device's node is checked against the
                // power supply's link type.
                if (powerSupply.LinkToCommunicationsMasterDevice == null && commandObj.DeviceToMove.LinkToCommunicationsMasterDevice != null)
                {
                    linkNode = powerSupply.LinkNodeToCommunicationsMasterDevice;
                    link = commandObj.DeviceToMove.LinkToCommunicationsMasterDevice;

                }
                else
                {
                    linkNode = commandObj.DeviceToMove.LinkNodeToCommunicationsMasterDevice;
                    link = powerSupply.LinkToCommunicationsMasterDevice;
                }

            }
            else if (command is MoveAssignmentsOnLinkCommand)
            {
                // Index 2 is a flag; when it is false, no check runs and the method falls through
                // to the final return with null values, which passes. Index 0 is the destination
                // link and index 1 is the source link.
                if ((bool)command.CommandParameters[2])
                {
                    var linkToMoveAssignmentsTo = (Link)command.CommandParameters[0];
                    var linkToMoveAssignmentsFrom = (Link)command.CommandParameters[1];
                    // Every node on the source link must accept the destination link's type; a
                    // source link with no nodes passes.
                    return linkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.All(linkNodeToVerify => IsLinkTypeNonRestricted(linkNodeToVerify, linkToMoveAssignmentsTo.LinkInfo.LinkType));
                }

            }
            else if (command is MergeLinksCommand)
            {
                if ((bool)command.CommandParameters[2])
                {
                    var currentCommand = command as MergeLinksCommand;
                    var parentLinkOfMergeToLink = (Link)command.CommandParameters[0];
                    var mergeToLink = (Link)command.CommandParameters[1];

                    // Nodes on the merged link are tested against the command's
                    // DestinationLinkType, and the exception message names that type.
                    if (!mergeToLink.ObservableAssignedLinkNodes.All(linknode => IsLinkTypeNonRestricted(linknode, currentCommand.DestinationLinkType)))
                    {
                        throw new PreValidationException(I18NKeyConstants.NOT_A_VALID_LINKTYPE, currentCommand.DestinationLinkType.GetValueString());
                    }

                }
            }
            else if (command is MergeLinkAsTTapCommand)
            {
                if ((bool)command.CommandParameters[2])
                {
                    var linkToMoveAssignmentsTo = (Link)command.CommandParameters[0];
                    var linkToMoveAssignmentsFrom = (Link)command.CommandParameters[1];
                    // When both links already share a type, nothing is checked.
                    if (linkToMoveAssignmentsFrom.LinkInfo.LinkType != linkToMoveAssignmentsTo.LinkInfo.LinkType)
                    {
                        var currentCommand = command as MergeLinkAsTTapCommand;
                        // DestinationLinkType is nullable. When it is set, nodes on both links
                        // must accept it. When it is not set, only nodes from the source link are
                        // tested, against the destination link's current type.
                        if (currentCommand.DestinationLinkType != null)
                        {
                            if (!linkToMoveAssignmentsTo.ObservableAssignedLinkNodes.All(linknode => IsLinkTypeNonRestricted(linknode, currentCommand.DestinationLinkType.Value)) ||
                               !linkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.All(linknode => IsLinkTypeNonRestricted(linknode, currentCommand.DestinationLinkType.Value)))
                            {
                                throw new PreValidationException(I18NKeyConstants.NOT_A_VALID_LINKTYPE, currentCommand.DestinationLinkType.GetValueString());
                            }
                        }
                        else if (!linkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.All(linknode => IsLinkTypeNonRestricted(linknode, linkToMoveAssignmentsTo.LinkInfo.LinkType)))
                        {
                            throw new PreValidationException(I18NKeyConstants.NOT_A_VALID_LINKTYPE, linkToMoveAssignmentsTo.LinkInfo.LinkType.GetValueString());
                        }
                    }
                }
            }
            else if (command is AddNewGraphicalTTapLinkCommand)
            {
                var currentCommand = command as AddNewGraphicalTTapLinkCommand;
                if (currentCommand.DestinationLinkType != null && !currentCommand.Link.ObservableAssignedLinkNodes.All(linknode => IsLinkTypeNonRestricted(linknode, currentCommand.DestinationLinkType.Value)))
                {
                    throw new PreValidationException(I18NKeyConstants.NOT_A_VALID_LINKTYPE, currentCommand.DestinationLinkType.GetValueString());
                }
            }
            else if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand || command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
            {
                // The target is expected to be an IRootAreaParent so that its root area can be
                // searched.
                var root = target as IRootAreaParent;

                LinkInfo linkInfo = null;
                IEnumerable<DomainDeviceBase> devicesToAssign = null;
                if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
                {
                    // The link type under test is fixed by the command kind:
                    // QuietSwitch2CommunicationsLink for the QS command and MyRoomPrimeLink for
                    // the other.
                    linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.QuietSwitch2CommunicationsLink);
                    devicesToAssign = (command as AddNewStandaloneQSLinkAndAssignDevicesCommand).DevicesToAssignOnLink;
                }
                else
                {
                    linkInfo = ModelInfoController.GetController().GetLinkInfo(LinkType.MyRoomPrimeLink);
                    devicesToAssign = (command as AddNewMyRoomPrimeLinkAndAssignDevicesCommand).DevicesToAssignOnLink;
                }

                // With no explicit device list, every device in the root area that has a link node
                // but no link is tested instead.
                if (devicesToAssign == null || devicesToAssign.Count() == 0)
                {
                    devicesToAssign = root.RootArea.GetAllDevices().Where(device => device.LinkNodeToCommunicationsMasterDevice != null && device.LinkToCommunicationsMasterDevice == null).ToList();
                }

                // Devices whose model lists any sensor info are skipped; an empty remaining set
                // passes.
                return devicesToAssign.Where(d=>d.ModelInfo.SensorInfoList.Count==0).All(device => this.IsLinkTypeNonRestricted(device.LinkNodeToCommunicationsMasterDevice, linkInfo.LinkType));
            }
            else if (command is SplitLinksCommand)
            {
                var currentCommand = command as SplitLinksCommand;
                // The check runs only when the source link type does not support splitting. A
                // device being unassigned that has no link node fails outright.
                if (!currentCommand.SourceLink.LinkInfo.LinkType.IsLinkSplittingSupported())
                {
                    return currentCommand.DevicesToUnassignFromSourceLink.All(device => device.LinkNodeToCommunicationsMasterDevice != null && IsLinkTypeNonRestricted(device.LinkNodeToCommunicationsMasterDevice, currentCommand.TargetLinkInfo.LinkType));
                }
            }

            // Commands not handled above, and branches that set no node or link, end here and
            // pass.
            return link == null || linkNode == null || this.IsLinkTypeNonRestricted(linkNode, link.LinkInfo.LinkType);
        }

        /// <summary>
        /// Returns false when linkType belongs to a platform unavailable at the location, or to a
        /// platform the node's device model has that the location excludes for that model.
        /// </summary>
        private bool IsLinkTypeNonRestricted(LinkNode linkNode, LinkType linkType)
        {
            DomainDeviceBase linkNodeBelridorParent;

            // This location-wide check runs first and applies even when linkNode is null.
            var platformNotAvaiable = ProductInfoHelper.GetNotAvailableToolboxPlatformTypesForLocation().GetSupportedLinkTypes();
            if (platformNotAvaiable.Any(lt => lt == linkType))
                return false;

            // A null node skips the per-model check, so only the location-wide restriction
            // applies.
            if (linkNode != null)
            {
                linkNodeBelridorParent = linkNode.BelridorParent as DomainDeviceBase;
                // Removes the location-based platform flags from the model's ToolboxPlatformTypes.
                // Example: if the model has platforms A and B and the location allows A for it, B
                // remains and B's link types are refused.
                var platformSupportyed = linkNodeBelridorParent.ModelInfo.ToolboxPlatformTypes & ~ProductInfoHelper.GetLocationBasedToolboxPlatformTypesForModel(linkNodeBelridorParent.ModelInfo);
                if (platformSupportyed.GetSupportedLinkTypes().Any(lt => lt == linkType))
                    return false;
            }

            return true;
        }
    }
}
