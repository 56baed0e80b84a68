/*
 * Keeps zones that are controlled remotely over a quantum link from being split across
 * controllers. Every switch leg of such a zone that is assigned to a controller must share one
 * communications master device. ValidateRule picks, for each command kind, which switch legs and
 * which zone control UI or device to test. It hands them to CanAssignZoneOnZcui or
 * CanAssignDeviceOnLink, which take the first assigned switch leg as the reference and call
 * IsSwlOfZoneAssignedOnDifferentDevices. Some switch-leg cases defer to the zone's
 * CanAssignControllerDeviceOfSwitchlegOnZone instead. Any command and target pair not matched
 * passes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to allow to connect multi controlled zone on any link.
    /// </summary>
    internal class CanConnectMultiControlledZoneRemotely : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Create an instance and set error message.
        /// Constructor is private. Use "Create" static method to get an instance.
        /// </summary>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="commandType">Command to which this rule belongs.</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        private CanConnectMultiControlledZoneRemotely(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Failures report the ZoneCannotBeControledRemotly error code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ZoneCannotBeControledRemotly;
        }
        #endregion

        #region Create Method

        /// <summary>
        /// Create an instance and set error message.
        /// </summary>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="commandType">Command to which this rule belongs.</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        /// <returns>An instance of CanConnectMultiControlledZoneRemotely business rule.</returns>
        public static CanConnectMultiControlledZoneRemotely Create(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            // Create takes the domain object type before the command type, and the constructor
            // hands them to the base in the opposite order. Callers must keep this order, even
            // though the other rules here take the command type first.
            return new CanConnectMultiControlledZoneRemotely(domainObjectType, commandType, errorMessageStringKey);
        }
        #endregion

        #region Validation Methods

        /// <summary>
        /// True if zone can be assigned to link.
        /// </summary>
        /// <param name="command">Command under validation.</param>
        /// <param name="target">Object under validation.</param>
        /// <returns>True if zone can be assigned to link.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool result = true;
            if (command is AssignItemCommand)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                if (target is Zone zone)
                {
                    if (assignItemCommand.Child is ZoneControlUI zcui)
                    {
                        // Assigning a ZCUI to the zone tests the zone's current switch legs
                        // against that ZCUI.
                        return CanAssignZoneOnZcui(zone.GetAssignedSwitchLegs(), zcui);
                    }
                    else if (assignItemCommand.Child is SwitchLeg switchLeg)
                    {
                        // The incoming switch leg is added to a copy of the zone's legs, so its
                        // existing controller counts too. The ZCUI tested is the first remote one
                        // whose parent device sits on a quantum link; if none is found, the check
                        // passes.
                        var listSwitchLegs = zone.GetAssignedSwitchLegs().ToList();
                        listSwitchLegs.Add(switchLeg);
                        return CanAssignZoneOnZcui(listSwitchLegs,
                            zone.GetRemotelyAssignedZoneControlUIs()
                            .FirstOrDefault(zcUi => ((DomainDeviceBase)zcUi.BelridorParent).GetLinksAssignedTo()
                            .Any(link => link.LinkInfo.LinkType == LinkType.QuantumLink)));
                    }
                }
                else if (target is SwitchLegController switchLegController && assignItemCommand.Child is SwitchLeg switchLeg)
                {
                    // When a switch leg moves to a controller, a leg with no zone passes.
                    // Otherwise the zone judges the controller's communications master device.
                    var switchLegZone = switchLeg.AssociatedZone;
                    if (switchLegZone != null)
                    {
                        return switchLegZone.CanAssignControllerDeviceOfSwitchlegOnZone(switchLegController.CommunicationsMasterDevice);
                    }
                }
            }
            else if (command is MoveZonablesToZoneCommand moveZonablesToZoneCommand)
            {
                if (moveZonablesToZoneCommand.Zone != null)
                {
                    // The moved switch legs are added to the zone's current ones and tested as in
                    // the single switch-leg case. A null zone passes.
                    var listSwitchLegs = moveZonablesToZoneCommand.Zone.GetAssignedSwitchLegs().ToList();
                    listSwitchLegs.AddRange(moveZonablesToZoneCommand.ListOfZonables.OfType<SwitchLeg>());
                    return CanAssignZoneOnZcui(listSwitchLegs, moveZonablesToZoneCommand.Zone.GetRemotelyAssignedZoneControlUIs()
                            .FirstOrDefault(zcUi => ((DomainDeviceBase)zcUi.BelridorParent).GetLinksAssignedTo()
                            .Any(link => link.LinkInfo.LinkType == LinkType.QuantumLink)));
                }
            }
            else if (command is AssignToLinkCommand assignToLinkCommand)
            {
                if (target is SwitchLeg switchLeg)
                {
                    var zone = switchLeg.AssociatedZone;
                    if (zone != null)
                    {
                        // For a switch leg assigned to a link, its zone judges the device that
                        // owns the link's owner node.
                        return zone.CanAssignControllerDeviceOfSwitchlegOnZone(assignToLinkCommand.Link.GetOwnerLinkNode().BelridorParent as DomainDeviceBase);
                    }
                }
                else if (target is LinkNode linkNode && assignToLinkCommand.Link.LinkInfo.LinkType == LinkType.QuantumLink)
                {
                    // A device joining a quantum link has each remote zone it controls checked.
                    return CanAssignDeviceOnLink((DomainDeviceBase)linkNode.BelridorParent);
                }
            }
            else if (command is AssignAndReArrangeDevicesOnLink assignAndReArrangeDevicesOnLinkCommand
                                && target is LinkNode linkNode2
                                && assignAndReArrangeDevicesOnLinkCommand.Link.LinkInfo.LinkType == LinkType.QuantumLink)
            {
                return CanAssignDeviceOnLink(assignAndReArrangeDevicesOnLinkCommand.DeviceToMove);
            }
            else if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand addNewStandaloneQSLinkAndAssignDevicesCommand && target is Domain domain)
            {
                // Uses the devices listed on the command when there are any, and otherwise every
                // device under the root area. All on an empty set is true.
                var devicesToValidate = addNewStandaloneQSLinkAndAssignDevicesCommand.DevicesToAssignOnLink != null && addNewStandaloneQSLinkAndAssignDevicesCommand.DevicesToAssignOnLink.Any()
                    ? addNewStandaloneQSLinkAndAssignDevicesCommand.DevicesToAssignOnLink : domain.RootArea.GetAllDevices();
                return devicesToValidate.All(device => CanAssignDeviceOnLink(device));
            }
            else if (command is SplitLinksCommand splitLinksCommand && target is Link)
            {
                // Only splits into a quantum link are checked. Each device taken off the source
                // link is tested, and items that are not DomainDeviceBase are skipped by OfType.
                if (splitLinksCommand.TargetLinkInfo.LinkType == LinkType.QuantumLink)
                {
                    return splitLinksCommand.DevicesToUnassignFromSourceLink.OfType<DomainDeviceBase>().All(device => CanAssignDeviceOnLink(device));
                }
            }

            return result;
        }

        /// <summary>
        /// True if switch leg/s of a zone can be assigned to ZCUI on a link.
        /// </summary>
        /// <param name="listOfSwitchleg">Switch legs under validation.</param>
        /// <param name="targetZoneControlUI">ZCUI on which switch leg/s to be assigned.</param>
        /// <returns>True if switch leg/s can be assigned to target ZCUI on a link.</returns>
        private bool CanAssignZoneOnZcui(IEnumerable<SwitchLeg> listOfSwitchleg, ZoneControlUI targetZoneControlUI)
        {
            // Check if it is a remote zone
            if (targetZoneControlUI != null && targetZoneControlUI.IsRemoteZone)
            {
                // Check if that ZCUI is connected to a quantum link
                if (((DomainDeviceBase)targetZoneControlUI.BelridorParent).GetLinksAssignedTo().Any(link => link.LinkInfo.LinkType == LinkType.QuantumLink))
                {
                    // Check if any of the switch leg of that zone is already assigned on any of the controller.
                    var switchLegAlreadyAssigned = listOfSwitchleg.FirstOrDefault(swl => (swl.ZonableControllerAssignedTo != null));
                    // Legs without a controller are ignored; if none has one, there is nothing to
                    // conflict with.
                    if (switchLegAlreadyAssigned != null)
                    {
                        // Now check its switch leg is assigned on any other different device
                        if (IsSwlOfZoneAssignedOnDifferentDevices(listOfSwitchleg, switchLegAlreadyAssigned.ZonableControllerAssignedTo.CommunicationsMasterDevice))
                        {
                            // For example, legs on masters D1, none and D2 make D1 the reference;
                            // D2 differs, so the assignment fails.
                            return false;
                        }
                    }
                }
            }

            // Passes when the ZCUI is null, is not a remote zone, or its parent device is on no
            // quantum link.
            return true;
        }

        /// <summary>
        /// True if switch leg/s of a zone can be assigned to device on a link.
        /// </summary>
        /// <param name="deviceToAssign">DomainDeviceBase under validation.</param>
        /// <returns>True if switch leg/s can be assigned to device on link.</returns>
        private bool CanAssignDeviceOnLink(DomainDeviceBase deviceToAssign)
        {
            // A null device passes.
            if (deviceToAssign != null)
            {
                // Only remote ZCUIs with an assigned zone matter. The link type is not tested
                // here; the callers that need it test it.
                var zcUis = deviceToAssign.ObservableZoneControlUIs.Where(zcUI => zcUI.IsRemoteZone && zcUI.AssignedZone != null).ToList();
                foreach (var zcUi in zcUis)
                {
                    var switchLegAlreadyAssigned = zcUi.AssignedZone.GetAssignedSwitchLegs().FirstOrDefault(swl => (swl.ZonableControllerAssignedTo != null));
                    if (switchLegAlreadyAssigned != null)
                    {
                        if (IsSwlOfZoneAssignedOnDifferentDevices(zcUi.AssignedZone.GetAssignedSwitchLegs(), switchLegAlreadyAssigned.ZonableControllerAssignedTo.CommunicationsMasterDevice))
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True if switch leg/s is assigned to different device than provided one.
        /// </summary>
        /// <param name="swls">Switch leg/s under validation</param>
        /// <param name="device">DomainDeviceBase device</param>
        /// <returns>True if switch leg/s is assigned to different device than provided one.</returns>
        private bool IsSwlOfZoneAssignedOnDifferentDevices(IEnumerable<SwitchLeg> swls, DomainDeviceBase device)
        {
            // True when any assigned leg's controller reports a different communications master.
            // Unassigned legs never count, so a zone whose legs all share one master, or have
            // none, gives false.
            return swls.Any(swl => swl.ZonableControllerAssignedTo != null && swl.ZonableControllerAssignedTo.CommunicationsMasterDevice != device);
        }
        #endregion

    }
}
