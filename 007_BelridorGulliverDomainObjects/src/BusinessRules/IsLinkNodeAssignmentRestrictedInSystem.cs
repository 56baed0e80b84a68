/*
 * Validates commands that attach devices, enclosures or link nodes to a communication link, and
 * fails when the receiving link's processor platform cannot host them. ValidateRule works out, for
 * each command type, which link is the destination and which nodes or objects are joining it. It
 * passes each pair to the overloaded IsLinkNodeAssignmentRestricted methods, which end in a
 * model-level platform comparison. A separate early check fails universal DALI devices that carry
 * DALI Type 8 emitters on processors for which IsMyRoomGCU or IsQuantumHub holds. Before returning
 * false, the rule may overwrite its inherited error message key and token values so that the
 * message names the failing case.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;
using System.Linq;
using AssignToLinkCommand = Belridor.Gulliver.DomainObjects.Commands.AssignToLinkCommand;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Determine whether a linknode is restricted from being assigned to a link within a system
    /// </summary>
    internal class IsLinkNodeAssignmentRestrictedInSystem : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandType">Type of command being validated</param>
        /// <param name="domainObjectType">Type of domain object holding the property to be validated</param>
        /// <param name="errorMessageStringKey">i18n key to error message to display if rule fails</param>
        private IsLinkNodeAssignmentRestrictedInSystem(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code the framework reports when this rule fails; the platform failures and the
            // DALI failures share it.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.RULE_ASSIGNMENT_RESTRICTED_TO_SYSTEM;
        }

        /// <summary>
        /// Factory method - instantiates a IsLinkNodeAssignmentRestrictedInSystem.
        /// </summary>
        /// <param name="commandType">Type of command being validated</param>
        /// <param name="domainObjectType">Type of domain object holding the property to be validated</param>
        /// <param name="errorMessageStringKey">I18N key for the error message associated with this business rule</param>
        /// <returns>A new instance of a IsLinkNodeAssignmentRestrictedInSystem instance</returns>
        public static IsLinkNodeAssignmentRestrictedInSystem Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new IsLinkNodeAssignmentRestrictedInSystem(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Core method containing the implementation of this business rule        
        /// </summary>
        /// <param name="command">The command that triggered the business rule</param>
        /// <param name="target">The IDomainObject which owns the property being validated</param>
        /// <returns>A bool, indicating whether the property value passes this business rule</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Despite its name, this holds the pass result: true means the assignment is allowed.
            // Starting at true lets any command that matches no branch, or any branch that finds
            // nothing to check, pass.
            bool restricted = true;
            
            // For these three commands the destination link is taken from the second command
            // parameter.
            if (command is AssignToLinkCommand || command is 
                AssignAndReArrangeDevicesOnLink || command is AssignWirelessSensorToRFLinkCommand)                          
            {
                //Cast IDomainObject to LinkNode
                Link link = (Link)command.CommandParameters[1];
                // Targets that are neither a LinkNode nor an Enclosure keep the default pass.
                if(target is LinkNode)
                {
                    LinkNode linkNode = (LinkNode)target;
                    // The DALI check runs before the platform check. The rule fails at once,
                    // whatever the platforms say, when three things hold: the moved device is a
                    // universal DALI enclosure device, the link belongs to a GCU or Quantum hub
                    // processor, and any zonable assigned to the device is a DALI Type 8 emitter.
                    if(command is AssignAndReArrangeDevicesOnLink assignAndReArrangeDevicesOnLinkCommand && IsDaliAssigningOnQuantumHubOrGCU(assignAndReArrangeDevicesOnLinkCommand, link) && DoesDeviceContainDaliType8Loads(assignAndReArrangeDevicesOnLinkCommand.DeviceToMove as EnclosureDevice))
                    {
                        // The message key depends on the processor kind. The cast to Processor
                        // holds because IsDaliAssigningOnQuantumHubOrGCU returns true only when
                        // ConnectionOwner is a Processor.
                        errorMessageStringKey = ((Processor)link.ConnectionOwner).IsMyRoomGCU() ?  I18NStringKey.GCUDaliPowerSupplyAssignmentRestricted : I18NStringKey.QuantumHubDaliPowerSupplyAssignmentRestricted;
                        return false;
                    }
                    // The result is negated so that a restricted node gives a failing (false)
                    // result.
                    restricted = !IsLinkNodeAssignmentRestricted(link, linkNode);
                }
                else if(target is Enclosure)
                {
                    Enclosure enclosure = (Enclosure)target;
                    // Whole enclosures go through the Enclosure overload, which adds the door unit
                    // case before the model check.
                    restricted = !IsLinkNodeAssignmentRestricted(link, enclosure);
                }
            }
            else if(command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                //device that is getting assigned
                var powerSupplyOutputCommand = (AssignAndReArrangeDevicesOnPowerSupplyOutput)command;
                // The power supply output is not itself on a link; its parent device's link
                // assignment decides which side gets checked.
                DomainDeviceBase powerSupplyOutput = (DomainDeviceBase)powerSupplyOutputCommand.PowerSupplyOutput.BelridorParent;

                // Only the first link the power supply device is assigned to is considered.
                var linkAssignedToPowerSupplyOutput = powerSupplyOutput.GetLinksAssignedTo().FirstOrDefault();
                var linkNodeToAssign = linkAssignedToPowerSupplyOutput != null ? powerSupplyOutputCommand.DeviceToMove.LinkNodeToCommunicationsMasterDevice : null;
                // The check runs in one of two directions. If the power supply device already has
                // a link, the moved device's communication node is checked against that link. If
                // not, the supply's own node is checked against the link the moved device already
                // uses. For example, a supply on no link joining a device that sits on a processor
                // link is judged as the supply joining that processor link.
                if (linkAssignedToPowerSupplyOutput == null)
                {
                    linkNodeToAssign = powerSupplyOutput.LinkNodeToCommunicationsMasterDevice;
                    linkAssignedToPowerSupplyOutput = powerSupplyOutputCommand.DeviceToMove.LinkToCommunicationsMasterDevice;
                }

                //check for restriction
                if (linkAssignedToPowerSupplyOutput != null && linkNodeToAssign != null)
                {
                    // If either the link or the node is missing, nothing is checked and the
                    // command passes.
                    restricted = !IsLinkNodeAssignmentRestricted(linkAssignedToPowerSupplyOutput, linkNodeToAssign);
                }
            }
            else if (command is AddNewGraphicalTTapLinkCommand)
            {
             AddNewGraphicalTTapLinkCommand newGraphicalCommand = (AddNewGraphicalTTapLinkCommand)command;
                // T-tap creation checks the domain object behind the tapped device against the new
                // link.
                restricted = !IsLinkNodeAssignmentRestricted(newGraphicalCommand.Link, newGraphicalCommand.DeviceToTTap.GetAssociatedDomainObject());
            }
            else
            {
                // Move, merge and merge-as-T-tap commands are checked below only when their third
                // parameter is true; reconnect commands are always checked. When neither applies,
                // both links stay null and the command passes unchecked.
                Link linkToMoveAssignmentsTo = null;
                Link linkToMoveAssignmentsFrom = null;

                //Check if we are moving or merging Assignments (which would require the assignments target link node to be part of the old link node keypads)
				if(((command is MoveAssignmentsOnLinkCommand || command is MergeLinksCommand || command is MergeLinkAsTTapCommand) && (bool)command.CommandParameters[2]) || command is ReconnectAssignmentsFromLinkCommand) 
                {
					// Reconnect commands expose both links as properties. The other commands carry
					// the destination in the first parameter and the source in the second.
					if(command is ReconnectAssignmentsFromLinkCommand reconnectAssignmentsFromLinkCommand)
					{
						linkToMoveAssignmentsTo = reconnectAssignmentsFromLinkCommand.LinkToMoveAssignmentsTo;
						linkToMoveAssignmentsFrom = reconnectAssignmentsFromLinkCommand.LinkToMoveAssignmentsFrom;
					}
					else
					{
						linkToMoveAssignmentsTo = command.CommandParameters[0] as Link;
						linkToMoveAssignmentsFrom = command.CommandParameters[1] as Link;
					}
					// Only moves and reconnects get the DALI check; merges go straight to the
					// platform check below.
					if(command is MoveAssignmentsOnLinkCommand || command is ReconnectAssignmentsFromLinkCommand)
					{
						// Fails when the destination belongs to a GCU or Quantum hub processor and
						// any universal DALI enclosure device on the source link drives a DALI
						// Type 8 emitter.
						if(linkToMoveAssignmentsTo.ConnectionOwner is Processor processor && (processor.IsMyRoomGCU() || processor.ParentEnclosureType.IsQuantumHub()) && linkToMoveAssignmentsFrom.DevicesOnLink.Any(d => d is EnclosureDevice device && device.DeviceClassType.IsUniversalDali() && DoesDeviceContainDaliType8Loads(device)))
						{
							errorMessageStringKey = processor.IsMyRoomGCU() ?  I18NStringKey.GCUDaliPowerSupplyAssignmentRestricted : I18NStringKey.QuantumHubDaliPowerSupplyAssignmentRestricted;
							return false;
						}
					}
				}

                if (linkToMoveAssignmentsTo != null && linkToMoveAssignmentsFrom != null)
                {
                    // The source link's owner node is left out, so only the nodes assigned to that
                    // link are judged against the destination.
                    var observableAssignedLinkNodes = linkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.Where(ln => !ln.LinkNodeInfo.IsLinkOwner);

                    // Passes only when no remaining node is restricted; a source link with no
                    // assigned nodes passes.
                    restricted = observableAssignedLinkNodes.All(linknode => !IsLinkNodeAssignmentRestricted(linkToMoveAssignmentsTo, linknode));
                }
            }
            return restricted;
        }
        /// <summary>
        /// Determine if assignment has to be restricted to target enclosure based on its link
        /// </summary>
        /// <param name="link"></param>
        /// <param name="enclosure"></param>
        /// <returns></returns>
        private bool IsLinkNodeAssignmentRestricted(Link link, Enclosure enclosure)
        {
            // Not restricted when the link has no owner node.
            bool restircted = false;
            LinkNode linkNode = link.GetOwnerLinkNode();
            if(linkNode != null)
            {
                // ownerEnclosure is the enclosure holding the link's owner node; its platform
                // flags decide the outcome below.
                Enclosure ownerEnclosure = linkNode.GetAncestorObject(ObjectType.Enclosure) as Enclosure;
                //An enclosure holding a door unit may only be assigned to a HomeWorks processor link whose
                //owner is a HomeWorks processor, which forces the project to be restricted
                //to HomeWorks platform
                if(enclosure.ObservableEnclosureDevices.FirstOrDefault(x => x.EnclosureDeviceType == EnclosureDeviceType.DoorUnit) != null
                    && linkNode.LinkType == LinkType.HomeWorksAthenaProcessorLink)
                {
                   // The comparison tests equality, so an owner whose flags combine HWProcessors
                   // with another platform also counts as restricted here.
                   if(ownerEnclosure.ModelInfo.ToolboxPlatformTypes != ToolboxPlatformTypes.HWProcessors)
                   {
                        restircted = true; 
                        UpdateTokenReplacementValues(ownerEnclosure);
                   }
                }
                else
                {
                    // Enclosures without a door unit, or on another link type, are judged by the
                    // enclosure's own model.
                    restircted = IsLinkNodeAssignmentRestricted(link, enclosure.ModelInfo);
                }
            }
            
            return restircted;
        }
        /// <summary>
        /// Determin if the assignment has to be restricted to target device based on its link
        /// restriction will occur if all of the devices' communication
        /// linkNodes are restricted
        /// </summary>
        /// <param name="link"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool IsLinkNodeAssignmentRestricted(Link link, ProjectDomainObjectBase device)
        {
            // An object counts as restricted only when every communicating device inside it is
            // restricted; one allowed device lets the whole object pass. This overload never
            // restricts anything on a non-processor link.
            bool restircted = false;
            if (link.LinkInfo.LinkType.IsProcessorLink())
            {
                var controlStation = device as ControlStation;
                if(controlStation != null)
                {
                    // All over an empty sequence is true, so a control station with no devices
                    // counts as restricted.
                    restircted = controlStation.GetControlStationDevices().All(csd => IsLinkNodeAssignmentRestricted(link, csd.LinkNodeToCommunicationsMasterDevice));
                }
                else
                {
                    var enclosure = device as Enclosure;
                    // Only enclosure devices that match the link's type are judged, each by its
                    // own communication node.
                    if (enclosure != null)
                        restircted = enclosure.GetEnclosureDevicesForLink(link.LinkInfo.LinkType).All(csd => IsLinkNodeAssignmentRestricted(link, csd.LinkNodeToCommunicationsMasterDevice));
                }
            }

            return restircted;
        }

        ///<summary>
        /// Checks if the device contains one or more D8 type loads 
        ///</summary>
        ///<param name="device">EnclosureDevice</param>
        ///<returns>bool</returns>
        private bool DoesDeviceContainDaliType8Loads(EnclosureDevice device)
        {
            // Any assigned zonable that is an emitter with control type DALIType8 is enough.
            return device.GetAssignedZonables().ToList().Any(zone => zone is Emitter emitter && emitter.ControlType == ControlType.DALIType8);
        }

        ///<summary>
        /// Checks if the device to assign is a Dali device and the assignment is happening on a QuantumHub or MyRoom GCU scope
        ///</summary>
        ///<param name="link">Link</param>
        ///<param name="assignAndReArrangeDevicesOnLink">AssignAndReArrangeDevicesOnLink</param>
        ///<returns>bool</returns>
        private bool IsDaliAssigningOnQuantumHubOrGCU(AssignAndReArrangeDevicesOnLink assignAndReArrangeDevicesOnLink, Link link)
        {
            // Returns true only for a universal DALI enclosure device moved onto a link owned by a
            // Processor for which IsMyRoomGCU is true or whose parent enclosure type is a Quantum
            // hub.
            if (assignAndReArrangeDevicesOnLink.DeviceToMove is EnclosureDevice device)
            {
                if(device.DeviceClassType.IsUniversalDali())
                {
                    if(link.ConnectionOwner is Processor processor)
                    {
                        return processor.IsMyRoomGCU() || processor.ParentEnclosureType.IsQuantumHub();
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Determine if the  assignment will be restricted to a specific modelInfo  based on link platform type and modelInfo platform type
        /// if link is on processor the platform need to be compared to modelInfo platform. Otherwise QSE-ITC or QSE-ITCL only  is not allowed to use 
        /// commercial link type
        /// </summary>
        /// <param name="link"></param>
        /// <param name="modelInfo"></param>
        /// <returns></returns>
        private bool IsLinkNodeAssignmentRestricted(Link link, ModelInfo modelInfo)
        {
            // Not restricted when the link has no owner node.
            bool restircted = false;
            LinkNode linkNode = link.GetOwnerLinkNode();
            if(linkNode != null)
            {   
                Enclosure ownerEnclosure = linkNode.GetAncestorObject(ObjectType.Enclosure) as Enclosure;
                // On processor links, platform flags decide, and only when the owner node sits
                // inside a processor enclosure.
                if(link.LinkInfo.LinkType.IsProcessorLink())
                {
                    if(ownerEnclosure != null && ownerEnclosure.IsProcessor)
                    {                       
                            // Restricted when the model and the owning processor share no platform
                            // bit. For example, a model flagged HWProcessors under a QSProcessors
                            // owner gives None and is restricted; a model flagged with both
                            // passes.
                            restircted = (modelInfo.ToolboxPlatformTypes & ownerEnclosure.ModelInfo.ToolboxPlatformTypes) == ToolboxPlatformTypes.None;
                    }
                }
                else if (link.ConnectionOwner is Processor processor && processor.DeviceClassType.IsJanusProcessorCommercial() && modelInfo.ControlStationDeviceInfo != null 
                    && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsQsg())
                {
                  // Off processor links, a control station device whose type satisfies IsQsg is
                  // always restricted on a link owned by a processor for which
                  // IsJanusProcessorCommercial holds.
                  restircted = true;
                }
                // Token values are filled only on failure, so that the message can name the
                // owner's platform.
                if ( restircted)
                    UpdateTokenReplacementValues(ownerEnclosure);
                
            }
            return restircted;
        }
        private bool IsLinkNodeAssignmentRestricted(Link link, LinkNode linkNodeToBeAssigned)
        {
            // A null node is never restricted.
            bool restircted = false;
            if (linkNodeToBeAssigned != null)
            {
                DomainDeviceBase commsDevice = linkNodeToBeAssigned.BelridorParent as DomainDeviceBase;
                // Node-level checks apply only to HomeWorks Athena processor links; nodes on other
                // link types pass.
                if(commsDevice != null && link.LinkInfo.LinkType.IsHomeWorksAthenaProcessorLink())
                {
                    var modelInfo = commsDevice.ModelInfo;
                    
                    var enclosure = commsDevice.BelridorParent as Enclosure;
                    // A device whose parent enclosure must be assigned as a single unit is judged
                    // by the enclosure's model instead of its own.
                    if (enclosure != null && enclosure.ShouldBeAssignedAsSingleUnit())
                    {
                        modelInfo = enclosure.ModelInfo;
                    }
                    restircted = IsLinkNodeAssignmentRestricted(link, modelInfo);
                }
            }
            return restircted;
        }

        /// <summary>
        /// Updates the token values used in replacement of the dynamic parts in the Business Rule error messages
        /// The dynamic parts here are the platform the link is to be restricted to
        /// </summary>
        /// <param name="ownerEnclosure">The restricted enclosure about which the error message is to be displayed</param>
        private void UpdateTokenReplacementValues(Enclosure ownerEnclosure)
        {
            string result = string.Empty;
            // HWProcessors takes precedence when the owner has both flags; with neither flag the
            // token stays an empty string.
            if (ownerEnclosure.ModelInfo.ToolboxPlatformTypes.HasFlag(ToolboxPlatformTypes.HWProcessors))
            {
                result = VisualIdManager.GetManager().GetString(I18NStringKey.PLATFORM_HOMEWORKS);
            }
            else if (ownerEnclosure.ModelInfo.ToolboxPlatformTypes.HasFlag(ToolboxPlatformTypes.QSProcessors))
            {
                result = VisualIdManager.GetManager().GetString(I18NStringKey.PLATFORM_QS_STANDARD);
            }
            // Replaces the whole token array with a single value, the platform name shown in the
            // message.
            tokenReplacementValues = new object[] { result };
        }
    }
}
