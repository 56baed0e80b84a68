/*
 * Keeps switch legs placed in a gain group of sort order 4 or higher off standalone links, and
 * keeps gain groups of sort order 2 or higher off one relay enclosure device type. ValidateRule
 * branches on the command type and target pair to find the switch legs, devices and destination
 * link that each kind of assignment involves. The three private helpers then apply the limits to
 * them. Any command and target pair not matched by a branch passes. IsGainGroupOrderValidForPowPak
 * also rewrites the shared tokenReplacementValues, so the error text names the device kind rather
 * than the default product name.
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
    /// <summary>
    /// This class validates addition of fixture/zone assignment/splitting link to Standalone Link
    /// Switch Leg assignment should follow below rule to Standalone Link
    /// 
    /// Rule 1 : Switch Leg can be assigned to Standalone Link
    /// Rule 2 : If Switch Leg is assigned to Standalone Link , then Gain Group can not be greater than 3
    /// </summary>
    #region Execution flow

    #endregion Execution flow

    internal class CanAssignFixtureOnStandAloneLink : PreValidationBusinessRuleBase
    {
        #region CONSTRUCTOR

        private CanAssignFixtureOnStandAloneLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            :base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Default token for the error message, a lower-cased localized string;
            // IsGainGroupOrderValidForPowPak may replace it.
            this.tokenReplacementValues = new object[] { BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RadioRA2, null).ToLower() };
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanAssignFixtureOnStandAloneLink;
        }

        #endregion CONSTRUCTOR

        #region FACTORY METHODS

        public static CanAssignFixtureOnStandAloneLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CanAssignFixtureOnStandAloneLink(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion FACTORY METHODS

        #region INTERNAL BEHAVIOR

        /// <summary>
        /// Branches are tried in order and only the first match applies. Early returns skip the
        /// shared blnRetVal.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool blnRetVal = true;

            if (command is AssignToLinkCommand && target is SwitchLeg)
            {
                SwitchLeg switchLeg = (SwitchLeg)target;
                if (switchLeg.GainGroupAssignedTo != null)
                {
                    AssignToLinkCommand assignToLinkCommand = (AssignToLinkCommand)command;                    
                    // Moving an already grouped switch leg onto a link must satisfy both limits
                    // against the link's owner. The relay check receives null, and so passes, when
                    // the owner is not an EnclosureDevice.
                    return IsGainGroupOrderValidForPowPak(switchLeg.GainGroupAssignedTo, assignToLinkCommand.Link.ConnectionOwner as EnclosureDevice) &&
                        IsGainGroupOrderValidForStandAlone(((DomainDeviceBase)assignToLinkCommand.Link.ConnectionOwner), switchLeg);
                }
            }
            else if (command is AssignItemCommand && target is SwitchLegController)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                if (assignItemCommand.Child is SwitchLeg)
                {
                    // The device checked is the communications master of the controller's parent,
                    // since that is the device whose links decide whether the switch leg sits on a
                    // standalone link.
                    DomainDeviceBase device = ((DomainDeviceBase)((SwitchLegController)target).BelridorParent).CommunicationsMasterDevice;

                    SwitchLeg switchLeg = (SwitchLeg) assignItemCommand.Child;

                    blnRetVal = IsGainGroupOrderValidForStandAlone(device, switchLeg);

                }
            }
            else if (command is AssignItemCommand && target is GainGroup)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                GainGroup gainGroup = (GainGroup) target;

                if (assignItemCommand.Child is SwitchLeg)
                {
                    SwitchLeg switchLeg = (SwitchLeg)assignItemCommand.Child;

                    // Here the gain group is the new one, so its sort order is checked directly.
                    // Sort orders 0 through 3 pass, while 4 or more fails if the switch leg is on
                    // any standalone link.
                    if (gainGroup.SortOrder >= 4)
                    {
                        if (switchLeg.GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType == LinkType.StandaloneLink) == true)
                        {
                            blnRetVal = false;
                        }
                    }

                    // The relay check only sees a device when the switch leg's zonable controller
                    // has an EnclosureDevice as communications master; otherwise null is passed
                    // and the check passes.
                    blnRetVal = blnRetVal && IsGainGroupOrderValidForPowPak(gainGroup, (switchLeg.ZonableControllerAssignedTo != null && switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice is EnclosureDevice)
                        ? (EnclosureDevice)switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice : null);
                }
            }
            else if ((command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)  //Quantum Initial CETI Changes
                && target is LinkNode)
            {
                LinkNode linkNode = (target as LinkNode);
                // Slot 1 of the command parameters must be the destination Link. The device tested
                // is the link node's parent, wrapped in a one-item list for the shared helper.
                Link linkToAssigDevicesTo = ((object[])(command.CommandParameters))[1] as Link;
                var deviceTobeAssigned = linkNode.BelridorParent as DomainDeviceBase;
                if (deviceTobeAssigned != null && HasSwitchlegAssignedOnFifthOrHigherDaylightingRow(linkToAssigDevicesTo.LinkInfo.LinkType, new List<DomainDeviceBase>{deviceTobeAssigned }))
                {
                    return false;
                }
            }
            
            else if(command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
            {
                var addstandaloneCommand = (AddNewStandaloneQSLinkAndAssignDevicesCommand)command;
                var area = target as IRootAreaParent;
                var devices = addstandaloneCommand.DevicesToAssignOnLink;

                // With no explicit device list, the check falls back to every device under the
                // root area that has a link node to its communications master but no link to it
                // yet.
                if(devices == null || devices.Count() == 0)
                    devices = area.RootArea.GetAllDevices().
                        Where(device => device.LinkNodeToCommunicationsMasterDevice != null && device.LinkToCommunicationsMasterDevice == null).ToList();

                if (devices != null && HasSwitchlegAssignedOnFifthOrHigherDaylightingRow(LinkType.StandaloneLink, devices))
                {
                    return false;
                }
            }
            else if(command is SplitLinksCommand) //Quantum Initial CETI 10-may changes
            {

                var splitLinkscommand = (SplitLinksCommand)command;
                // A missing target link info is treated as a failure, as is any device leaving the
                // source link that carries a switch leg in gain group 4 or higher, since those
                // devices move to a standalone target.
                if(splitLinkscommand.TargetLinkInfo == null || HasSwitchlegAssignedOnFifthOrHigherDaylightingRow(splitLinkscommand.TargetLinkInfo.LinkType, splitLinkscommand.DevicesToUnassignFromSourceLink))
                {
                    return false;//return false if SL is going to be assigned to target link with sortorder >=4
                }
            }
            else if(command is MoveAssignmentsOnLinkCommand && target is Link)
            {
                var moveAssignmentsCommand = (MoveAssignmentsOnLinkCommand)command;
                var destLink = (Link)target;
                // Every device on the source link is tested against the type of the destination
                // link, the target.
                if(HasSwitchlegAssignedOnFifthOrHigherDaylightingRow(destLink.LinkInfo.LinkType, moveAssignmentsCommand.LinkToMoveAssignmentsFrom.DevicesOnLink))
                {
                    blnRetVal = false;
                }
            }
            return blnRetVal;
        }

        /// <summary>
        /// Sort orders 0 and 1 pass; from 2 upward the assignment fails only for the PowPakRelay6
        /// enclosure type. On failure the message token is switched to the localized device name
        /// before returning.
        /// </summary>
        private bool IsGainGroupOrderValidForPowPak(GainGroup gainGroup, EnclosureDevice device)
        {
            if (gainGroup.SortOrder >= 2 && device != null && device.EnclosureDeviceType == EnclosureDeviceType.PowPakRelay6)
            {
                tokenReplacementValues = new object[] { BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PowPakDevice, null).ToLower() };
                 return false;
            }
            return true;
        }
        
        /// <summary>
        /// Fails only when the device sits on at least one standalone link and the switch leg's
        /// current gain group has sort order 4 or more. A null device or an ungrouped switch leg
        /// passes.
        /// </summary>
        private bool IsGainGroupOrderValidForStandAlone(DomainDeviceBase device, SwitchLeg switchleg)
        {
            if (device != null)
            {
                if (device.GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType == LinkType.StandaloneLink) == true)
                {
                    if (switchleg.GainGroupAssignedTo != null && switchleg.GainGroupAssignedTo.SortOrder >= 4)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// True when the link type is standalone and any device in the list has an assigned switch
        /// leg whose gain group sort order is at least 4. Items that are not DomainDeviceBase are
        /// ignored.
        /// </summary>
        private bool HasSwitchlegAssignedOnFifthOrHigherDaylightingRow(LinkType linkType, IEnumerable<ILinkAssignable> devices )
        {
            if (linkType == LinkType.StandaloneLink && devices.OfType<DomainDeviceBase>().Any(device => device.GetAssignedSwitchLegs().Any(swl => 
                        swl.GainGroupAssignedTo != null && swl.GainGroupAssignedTo.SortOrder >= 4)))//Re arrange devices
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
