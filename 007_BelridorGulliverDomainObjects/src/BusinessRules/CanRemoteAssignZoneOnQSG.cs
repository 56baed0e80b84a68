/*
 * Refuses commands that would leave a zone remotely controlled from a TableTopSeetouch control
 * station on a standalone link while more than one of its switch legs is driven from ESN devices
 * on that same link. ValidateRule picks a branch by command type and target, works out the zone,
 * link and ESN devices that branch affects, and hands them to VerifySwitchLegAssignment,
 * VerifyDevicesOnLink, CanAssignDeviceOnLink or the two Check methods, which do the counting.
 * Switch legs inside the zone's first switch leg group are tolerated where those checks consult
 * the group. A false result blocks the command and reports the CannotHaveMultipleSwitchLegsOnESN
 * error code.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{

    class CanRemoteAssignZoneOnQSG : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Private, so instances come only from Create; callers pass the domain object type first,
        /// while the base constructor takes the command type first, and the order is swapped here.
        /// </summary>
        private CanRemoteAssignZoneOnQSG(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotHaveMultipleSwitchLegsOnESN;
        }

        public static CanRemoteAssignZoneOnQSG Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new CanRemoteAssignZoneOnQSG(domainObjectType, commandType, errorMessageStringKey);
        }


        /// <summary>
        /// Starts as true, so any command or target combination not matched by a branch below
        /// passes; only the first matching branch runs.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool canExecuteCommand = true;
            if (command is AssignItemCommand)
            {
                AssignItemCommand cmd = (AssignItemCommand)command;

                if (target is Zone)
                {
                    Zone zoneToAssign = (Zone)target;
                    // The child may be a ZoneControlUI or a SwitchLeg; an as-cast gives null for
                    // any other kind, and the ZoneControlUI case is tested first.
                    ZoneControlUI zoneControlUIToAssign = cmd.Child as ZoneControlUI;
                    SwitchLeg switchLeg = cmd.Child as SwitchLeg;
                    if (zoneControlUIToAssign != null)
                    {
                        // The hard cast assumes every zone control UI sits under a
                        // DomainDeviceBase.
                        DomainDeviceBase controlStationDevice = (DomainDeviceBase)zoneControlUIToAssign.BelridorParent;
                        // Only remote zone controls on TableTopSeetouch stations are checked;
                        // local controls and other station types pass.
                        if (zoneControlUIToAssign.IsRemoteZone && controlStationDevice.ModelInfo.ControlStationDeviceInfo != null
                            && controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.TableTopSeetouch)
                        {
                            // Only the station's first standalone link is considered; a station on
                            // no standalone link passes.
                            var linkAssignedToDevice = controlStationDevice.GetLinksAssignedTo().FirstOrDefault(link => link.LinkInfo.LinkType == LinkType.StandaloneLink);
                            if (linkAssignedToDevice != null)
                            {
                                var esnDevices = linkAssignedToDevice.DevicesOnLink.OfType<EnclosureDevice>().Where(d => d.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNDevice());
                                // The check returns true when the zone breaks the rule, so it is
                                // inverted here.
                                canExecuteCommand = !CheckZoneAssignedToMultipleESNs(zoneToAssign, esnDevices);
                            }
                        }
                    }
                    else if (switchLeg != null && switchLeg.ZonableControllerAssignedTo != null)
                    {
                        // The leg is judged against the communications master device of the
                        // controller it is already assigned to; a leg with no controller passes.
                        canExecuteCommand = VerifySwitchLegAssignment(zoneToAssign, switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice, switchLeg);
                    }
                }
                else if (target is SwitchLegController)
                {
                    SwitchLeg switchLeg = cmd.Child as SwitchLeg;
                    if (switchLeg != null && switchLeg.AssociatedZone != null)
                    {
                        // Here the target is the controller receiving the leg, and the zone comes
                        // from the leg's own association.
                        canExecuteCommand = VerifySwitchLegAssignment(switchLeg.AssociatedZone, ((SwitchLegController)target).CommunicationsMasterDevice, switchLeg);
                    }
                }
            }
            else if (command is MoveZonablesToZoneCommand)
            {
                MoveZonablesToZoneCommand cmd = (MoveZonablesToZoneCommand)command;
                if (cmd.Zone != null)
                {
                    // Each switch leg being moved is checked and the first failure stops the loop;
                    // other zonables and legs without a controller are skipped, and a null zone
                    // passes.
                    foreach (var switchLeg in cmd.ListOfZonables.OfType<SwitchLeg>())
                    {
                        if (switchLeg.ZonableControllerAssignedTo != null && !VerifySwitchLegAssignment(cmd.Zone, switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice, switchLeg))
                        {
                            canExecuteCommand = false;
                            break;
                        }
                    }
                }

            }
            else if (command is AssignToLinkCommand)
            {
                AssignToLinkCommand cmd = (AssignToLinkCommand)command;
                SwitchLeg switchLeg = target as SwitchLeg;
                LinkNode targetLinkNode = target as LinkNode;
                if (switchLeg != null && switchLeg.AssociatedZone != null)
                {
                    // The device that owns the link is taken as the parent of the link's owner
                    // node.
                    canExecuteCommand = VerifySwitchLegAssignment(switchLeg.AssociatedZone, cmd.Link.GetOwnerLinkNode().BelridorParent as DomainDeviceBase, switchLeg);
                }
                else if (targetLinkNode != null)
                {
                    // A link node being placed on a link is judged by the device it belongs to.
                    canExecuteCommand = CanAssignDeviceOnLink(targetLinkNode, cmd.Link);
                }
            }
            else if (command is AssignAndReArrangeDevicesOnLink && target is LinkNode)
            {
                AssignAndReArrangeDevicesOnLink reArrangeLinkCmd = (AssignAndReArrangeDevicesOnLink)command;
                canExecuteCommand = CanAssignDeviceOnLink((LinkNode)target, reArrangeLinkCmd.Link);
            }
            else if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
            {
                var cmd = (AddNewStandaloneQSLinkAndAssignDevicesCommand)command;
                IEnumerable<DomainDeviceBase> devicesToValidate;
                // With no explicit device list, every device in the target's root area is
                // validated, which requires the target to implement IRootAreaParent.
                if (cmd.DevicesToAssignOnLink != null && cmd.DevicesToAssignOnLink.Any())
                {
                    devicesToValidate = cmd.DevicesToAssignOnLink;
                }
                else
                {
                    var allDevices = ((IRootAreaParent)target).RootArea.GetAllDevices();
                    devicesToValidate = allDevices;
                }
                canExecuteCommand = VerifyDevicesOnLink(devicesToValidate);
            }
            else if (command is SplitLinksCommand && target is Link)
            {
                SplitLinksCommand cmd = (SplitLinksCommand)command;
                // Only a split into a standalone link is checked, using the devices taken off the
                // source link.
                if (cmd.TargetLinkInfo.LinkType == LinkType.StandaloneLink)
                {
                    canExecuteCommand = VerifyDevicesOnLink(cmd.DevicesToUnassignFromSourceLink);
                }
            }
            else if (command is MoveAssignmentsOnLinkCommand && ((MoveAssignmentsOnLinkCommand)command).CanExecuteBusinessRuleOfTTap)
            {
                MoveAssignmentsOnLinkCommand cmd = (MoveAssignmentsOnLinkCommand)command;
                Link link = target as Link;
                if (link.LinkInfo.LinkType == LinkType.StandaloneLink)
                {
                    // The check runs on the union of the devices already on the link and those
                    // moving onto it.
                    List<ILinkAssignable> devicesTobeAssigned = new List<ILinkAssignable>(link.DevicesOnLink);
                    devicesTobeAssigned.AddRange(cmd.LinkToMoveAssignmentsFrom.DevicesOnLink);
                    canExecuteCommand = VerifyDevicesOnLink(devicesTobeAssigned);
                }
            }
            else if (command is UpdateAssignedFixtureCommand && ((UpdateAssignedFixtureCommand)command).NewFixtureObject == null) // update command is triggered for deleting fixture.
            {
                Zone zoneToAssign = (Zone)target;
                // The hard cast assumes the target is a Zone.
                foreach (var child in zoneToAssign.GetRemotelyAssignedZoneControlUIs())
                {
                    var controlStationDevice = (DomainDeviceBase)child.BelridorParent;
                    if (controlStationDevice != null && controlStationDevice.ModelInfo.ControlStationDeviceInfo != null
                        && controlStationDevice.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.TableTopSeetouch)
                    {
                        var linkAssignedToDevice = controlStationDevice.GetLinksAssignedTo().FirstOrDefault(link => link.LinkInfo.LinkType == LinkType.StandaloneLink);
                        if (linkAssignedToDevice != null)
                        {
                            var esnDevices = linkAssignedToDevice.DevicesOnLink.OfType<EnclosureDevice>().Where(d => d.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNDevice());
                            // With no switch leg group on the zone the check returns true, so the
                            // deletion is blocked whenever such a station sits on a standalone
                            // link.
                            if (CheckMultipleSwitchLegsAssignedToESN(zoneToAssign, esnDevices))
                            {
                                canExecuteCommand = false;
                                break;
                            }
                        }
                    }
                }
            }

            return canExecuteCommand;
        }

        // Stops assigning a switch leg to a zone that is locally assigned to an ESN on the same standalone link as a remote table-top station.
        private bool VerifySwitchLegAssignment(Zone zone, DomainDeviceBase device, SwitchLeg switchLeg)
        {
            bool canExecuteCommand = true;
            // Only ESN devices are checked; any other device, or null, passes.
            if (device != null && device.ModelInfo.EnclosureDeviceInfo != null && device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNDevice())
            {
                Link standaloneLink = device.GetLinksAssignedTo().FirstOrDefault(link => link.LinkInfo.LinkType == LinkType.StandaloneLink);
                // Looks for a leg already on the zone whose controller's master is an ESN on that
                // same standalone link.
                var switchLegAssignedToZone = zone.GetAssignedSwitchLegs()?.FirstOrDefault(swl => swl.ZonableControllerAssignedTo != null && swl.ZonableControllerAssignedTo.CommunicationsMasterDevice.ModelInfo.EnclosureDeviceInfo != null && swl.ZonableControllerAssignedTo.CommunicationsMasterDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNDevice() && swl.ZonableControllerAssignedTo.CommunicationsMasterDevice.GetLinksAssignedTo().Any(link => link.Equals(standaloneLink)));
                if (standaloneLink != null && switchLegAssignedToZone != null)
                {
                    var switchLegAssignedToSwitchLegGroup = switchLegAssignedToZone.GetAssociatedSwitchLegGroups()?.FirstOrDefault();
                    // A new leg in the same switch leg group as that existing leg is allowed; only
                    // the first group of the existing leg is consulted.
                    if (switchLegAssignedToSwitchLegGroup == null || !switchLegAssignedToSwitchLegGroup.GetAssociatedSwitchLegs().Contains(switchLeg))
                    {
                        // Blocked only if a TableTopSeetouch station on the same link remotely
                        // controls the zone. Example: leg A on ESN1 on link L, station T on L
                        // remote to the zone, new leg B on ESN2 on L outside A's group gives
                        // false.
                        canExecuteCommand = !zone.GetRemotelyAssignedZoneControlUIs().Select(zcui => zcui.BelridorParent).OfType<ControlStationDevice>().Any(csd => csd.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.TableTopSeetouch && csd.GetLinksAssignedTo().Any(link => link.Equals(standaloneLink)));
                    }
                }
            }
            return canExecuteCommand;
        }

        /// <summary>
        /// Treats the given devices as one link: distinct zones remotely controlled by its
        /// TableTopSeetouch stations are checked against its ESN devices, failing on the first
        /// offending zone; an empty list or one without such stations passes.
        /// </summary>
        private static bool VerifyDevicesOnLink(IEnumerable<ILinkAssignable> devicesOnLink)
        {
            bool canExecuteCommand = true;
            var qsgDevices = devicesOnLink.OfType<ControlStationDevice>().Where(csd => csd.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.TableTopSeetouch);
            var zonesLinkedWithQSG = qsgDevices.SelectMany(csd => csd.GetRemotelyAssignedZones()).Distinct();
            var esnDevices = devicesOnLink.OfType<EnclosureDevice>().Where(d => d.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNDevice());

            foreach (var zone in zonesLinkedWithQSG)
            {
                if (CheckZoneAssignedToMultipleESNs(zone, esnDevices))
                {
                    canExecuteCommand = false;
                    break;
                }
            }
            return canExecuteCommand;
        }

        /// <summary>
        /// Chooses the check by device kind; any other device, including null from the caller's
        /// as-cast, passes.
        /// </summary>
        private static bool CanAssignDeviceOnLink(DomainDeviceBase device, IEnumerable<DomainDeviceBase> devicesOnLink)
        {
            bool canAssignDevice = true;
            ControlStationDevice qsgToAssign = device as ControlStationDevice;
            EnclosureDevice esnToAssign = device as EnclosureDevice;
            if (qsgToAssign != null && qsgToAssign.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.TableTopSeetouch)
            {
                canAssignDevice = CanAssignQSGOnStandaloneLink(devicesOnLink, qsgToAssign);
            }
            else if (esnToAssign != null && esnToAssign.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNDevice())
            {
                canAssignDevice = CanAssignESNOnStandaloneLink(devicesOnLink, esnToAssign);
            }
            return canAssignDevice;
        }

        /// <summary>
        /// Only standalone links are checked; other link types pass.
        /// </summary>
        private static bool CanAssignDeviceOnLink(LinkNode linkNode, Link link)
        {
            bool canAssignDevice = true;
            if (link.LinkInfo.LinkType == LinkType.StandaloneLink)
            {
                canAssignDevice = CanAssignDeviceOnLink(linkNode.BelridorParent as DomainDeviceBase, link.DevicesOnLink.OfType<DomainDeviceBase>());
            }
            return canAssignDevice;
        }

        /// <summary>
        /// Checks the zones the incoming station remotely controls against ESN devices already on
        /// the link; with no ESN devices it passes at once.
        /// </summary>
        private static bool CanAssignQSGOnStandaloneLink(IEnumerable<DomainDeviceBase> devices, ControlStationDevice qsgToAssign)
        {
            bool canAssignDevice = true;

            var listOfZonesRemotelyAssignedToQSG = qsgToAssign.GetRemotelyAssignedZones();
            var esnDevices = devices.OfType<EnclosureDevice>().Where(d => d.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNDevice());

            if (esnDevices.Any())
            {
                foreach (var zone in listOfZonesRemotelyAssignedToQSG)
                {
                    if (CheckZoneAssignedToMultipleESNs(zone, esnDevices))
                    {
                        canAssignDevice = false;
                        break;
                    }
                }
            }
            return canAssignDevice;
        }

        /// <summary>
        /// Checks zones assigned to the incoming ESN that a TableTopSeetouch station already on the
        /// link remotely controls.
        /// </summary>
        private static bool CanAssignESNOnStandaloneLink(IEnumerable<DomainDeviceBase> devices, EnclosureDevice esnToAssign)
        {
            bool canAssignDevice = true;

            var zonesRemotelyAssignedToESN = esnToAssign.GetAssignedZones().Where(zone => zone.GetRemotelyAssignedZoneControlUIs().Select(zcui => zcui.BelridorParent).OfType<ControlStationDevice>().Any(csd => csd.ModelInfo.ControlStationDeviceInfo.DeviceType == DeviceType.TableTopSeetouch && devices.Contains(csd)));
            var esnAssignedToDevicesList = devices.OfType<EnclosureDevice>().Where(d => d.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNDevice()).ToList();
            // The incoming ESN joins the list so its own switch legs count alongside those already
            // on the link.
            esnAssignedToDevicesList.Add(esnToAssign);
            foreach (var zone in zonesRemotelyAssignedToESN)
            {
                if (CheckZoneAssignedToMultipleESNs(zone, esnAssignedToDevicesList))
                {
                    canAssignDevice = false;
                    break;
                }
            }
            return canAssignDevice;
        }



        /// <summary>
        /// Verifies if zone is locally assigned to two or more enclosure devices assigned on same standalone link as that of remotely assignable zone
        /// </summary>
        /// <param name="zone"></param>
        /// <param name="esnDevices">List of devices that are assigned on same the link as that of zone's remote station</param>
        private static bool CheckZoneAssignedToMultipleESNs(Zone zone, IEnumerable<DomainDeviceBase> esnDevices)
        {
            // Only the zone's first switch leg group is used.
            SwitchLegGroup switchlegGroup = zone.GetAssignedSwitchLegGroups()?.FirstOrDefault();
            if (switchlegGroup != null)
            {
                // With a group, any leg on these ESN devices that lies outside the group is enough
                // to fail.
                return zone.GetAssignedSwitchLegs().Any(swl => swl.ZonableControllerAssignedTo != null && esnDevices.Contains(swl.ZonableControllerAssignedTo.CommunicationsMasterDevice) && !switchlegGroup.GetAssociatedSwitchLegs().Contains(swl));
            }
            else
            {
                // Without a group, two or more legs on these ESN devices fail, including two on
                // the same ESN; one leg passes.
                return zone.GetAssignedSwitchLegs().Count(swl => swl.ZonableControllerAssignedTo != null && esnDevices.Contains(swl.ZonableControllerAssignedTo.CommunicationsMasterDevice)) > 1;
            }
        }

        /// <summary>
        /// Returns true when the zone has no switch leg group, or when every leg of its first group
        /// is on a controller whose master is among the given ESN devices; an empty group also
        /// gives true.
        /// </summary>
        private static bool CheckMultipleSwitchLegsAssignedToESN(Zone zone, IEnumerable<DomainDeviceBase> esnDevices)
        {
            bool isAssignedToSameESN = true;
            SwitchLegGroup switchlegGroup = zone.GetAssignedSwitchLegGroups()?.FirstOrDefault();
            if (switchlegGroup != null)
            {
                return switchlegGroup.GetAssociatedSwitchLegs().All(swl => swl.ZonableControllerAssignedTo != null && esnDevices.Contains(swl.ZonableControllerAssignedTo.CommunicationsMasterDevice));
            }
            return isAssignedToSameESN;
        }
    }
}
