/*
 * Checks whether a command or a property change would push a control link past its limit of link
 * nodes when loads, zones, fixtures or fixture groups are assigned. Both ValidateRule overrides
 * work out the link the change lands on and how many loads it adds, and sometimes removes. They
 * then hand these to IsZonablesCountOnLinkExceededMaxLimit, which compares the result with the
 * link's maximum plus one and, on failure, fills in the error code, message key and localized
 * message on the rule instance. The link comes from the zone's switchleg controller through
 * GetLinkAssignedTo, or else from the first digital link of the control station behind the zone's
 * first ZoneControlUI. A missing link or an unhandled command and target pair validates as true,
 * and several paths run only when the configured product type is CCOProPlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Every check returns true when the link stays within its limit and false when it would not;
    /// the error code, message key, tokens and message it sets are held on the instance and are
    /// replaced by each check that reaches a link owner node.
    /// </summary>
    internal class MaxNumOfLoadsPerLinkRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Localized string id used as the message key when the link's owner device is not one of
        /// the EnclosureDeviceType values PowPakControllers, PowPakSwitches or NetworkInterfaces;
        /// that message takes no tokens.
        /// </summary>
        private const int errorMessageStringId = 13676;
        /// <summary>
        /// Localized string id used when the link's owner device is a PowPakControllers,
        /// PowPakSwitches or NetworkInterfaces enclosure device; that message gets the link's
        /// maximum node count as its one token.
        /// </summary>
        private const int errorMessageStringIdForPowPak = 30999;
        /// <summary>
        /// 1.Ensures that move zonables to a zone or,
        /// 2.Assign Item to a model with trigger type as "Assign Item to a Model "
        /// doesn't exceed the max limit of switchlegs for a link.
        /// </summary>
        /// <param name="commandType"></param>
        /// <param name="domainObjectType"></param>
        /// <param name="errorMessageStringKey"></param>
        private MaxNumOfLoadsPerLinkRule(Type commandType,Type domainObjectType, I18NStringKey errorMessageStringKey) 
            : base(commandType,domainObjectType,errorMessageStringKey)
        {
        }
        /// <summary>
        /// Ensure that  assign a smartload fixture onto a zone  doesn't exceed the max limit of switchlegs for a link/linknodes 
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        private MaxNumOfLoadsPerLinkRule(Type domainObjectType,string propertyName, I18NStringKey errorMessageStringKey) :
            base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Command path. Branches are tried in order, so a Zone target is handled by the Zone
        /// branch whatever the command is, and later command-only branches such as
        /// MoveZonablesToZoneCommand only see other targets. A true result means the command may
        /// run.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Stays null unless a branch finds a link; a null link makes the final check pass.
            Link link = null;
            int switchlegsToAssign = 0;
            AssignItemCommand assignItemCommand = command as AssignItemCommand;
            // Adding one switchleg to a zone, either by assigning an existing SwitchLeg or by
            // creating a new one in the zone.
            if ((assignItemCommand != null && assignItemCommand.Child is SwitchLeg) ||
                    command is AddNewSwitchLegAndAssignToZoneCommand)
            {
                // The zone is taken from the first command parameter; when it is not a Zone, or
                // its switchlegs are not meant to sit on a link, control falls through to the
                // final return true.
                Zone zone = ((object[])command.CommandParameters)[0] as Zone;
                if(zone != null && zone.ShouldSwitchLegsBeAssignedOnLink())
                {
                    // The link comes from the enclosure device that owns the controller of the
                    // zone's first switchleg, so that switchleg decides the link for the whole
                    // zone.
                    link = ((EnclosureDevice)zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent).LinkToCommunicationsMasterDevice;
                    // Exactly one new load is counted. Example: with a limit of 64 and 63 nodes on
                    // the link, 63 + 1 is not above 64, so the assignment passes.
                    switchlegsToAssign = 1;
                    return IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(link, switchlegsToAssign);
                }
            }
            else if (target is Zone)
            {
                Zone zone = (Zone)target;
                // Loads that leave the link because of the change; they are subtracted so a
                // replacement is not counted twice.
                int switchlegsToUnassign = 0;
                
                AssignToLinkCommand assignZoneToLinkCommand = command as AssignToLinkCommand;
                if (assignZoneToLinkCommand != null)
                {
                    link = assignZoneToLinkCommand.Link;
                    // A zone already sitting at the requested address gives up its place, so its
                    // switchleg count is subtracted. Example: 60 nodes, an address held by a zone
                    // with 2 switchlegs and a new zone with 5 give 60 + 5 - 2 = 63.
                    foreach(Zone assignedZone in link.GetAssignedZones())
                    {
                        if(assignedZone.AddressOnLink == assignZoneToLinkCommand.AddressOnLink)
                        {
                            switchlegsToUnassign = assignedZone.GetAssignedSwitchLegs().Count();
                            break;
                        }
                    }
                    // A zone that is already on the link adds nothing, so re-assigning it is not
                    // counted twice.
                    if (link != null && !link.GetAssignedZones().Contains(zone))
                    {
                        switchlegsToAssign = zone.GetAssignedSwitchLegs().Count();
                    }
                }
                else if (command is UpdateAssignedFixtureCommand)
                {
                    UpdateAssignedFixtureCommand updateAssignedFixtureCommand = command as UpdateAssignedFixtureCommand;
                    // The change is checked only when the fixture replacement keeps the zone for
                    // both the fixture assignments and the graphical objects; if a new zone would
                    // be created, link stays null and the final check passes.
                    if(!zone.ShouldCreateNewZoneWhileReplaceFixture(updateAssignedFixtureCommand.FixtureAssignmentsToUpdate,updateAssignedFixtureCommand.NewFixtureObject) 
                               && !zone.ShouldCreateNewZoneWhileReplaceFixture(updateAssignedFixtureCommand.GraphicalObjectsToUpdate, updateAssignedFixtureCommand.NewFixtureObject))
                    {
                        return ValidateAssigningFixtureOnSwitchLegs(updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.ToList(), updateAssignedFixtureCommand.NewFixtureObject);
                    }
                }
                else if (command is UpdateMultiZoneFixtureAssignmentCommand)
                {
                    UpdateMultiZoneFixtureAssignmentCommand updateMultiZoneFixtureAssignmentCommand = command as UpdateMultiZoneFixtureAssignmentCommand;
                    // Each zone is checked on its own link together with its affected switchlegs,
                    // and the first zone that fails makes the command fail.
                    foreach (IGrouping<Zone, SwitchLeg> zoneTOSwitchLegsMapping in updateMultiZoneFixtureAssignmentCommand.ZoneToSwitchLegsMapping)
                    {
                        zone = zoneTOSwitchLegsMapping.Key;
                        // Zones that the replacement would move to a new zone are skipped.
                        if (!updateMultiZoneFixtureAssignmentCommand.ShouldCreateNewZoneWhileReplaceFixture(zoneTOSwitchLegsMapping, zone))
                        {
                            Link assignedLink = GetLinkAssignedTo(zone);
                            // When the switchleg controller gives no link, the ballast link of the
                            // control station that holds the zone's first ZoneControlUI is used
                            // instead.
                            if (assignedLink == null && zone.GetAssignedZoneControlUIs().Count > 0)
                            {
                                assignedLink = GetDeviceBallastLink((ControlStationDevice)zone.GetAssignedZoneControlUIs()[0].BelridorParent);
                            }
                            // The loads added are the number GetNumbeOfSwitchLegInZone reports for
                            // the zone minus the switchlegs mapped to it. Example: 6 and 4 give 2
                            // extra loads.
                            if (!IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(assignedLink, updateMultiZoneFixtureAssignmentCommand.GetNumbeOfSwitchLegInZone(zone) - zoneTOSwitchLegsMapping.Count()))
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (assignItemCommand != null && assignItemCommand.Child is ZoneControlUI)
                {
                    ZoneControlUI zoneControlUI = (ZoneControlUI)assignItemCommand.Child;
                    // Assigning a zone control UI is checked only for CCOProPlay and only for UIs
                    // that are not remote zones.
                    if(GulliverConfiguration.Instance.ProductType == ProductType.CCOProPlay && !zoneControlUI.IsRemoteZone)
                    {
                            // If the UI currently controls a smart-load zone, judged by that
                            // zone's first switchleg, that zone's switchlegs leave the link and
                            // are subtracted.
                            if ((zoneControlUI.AssignedZone != null) && zoneControlUI.AssignedZone.GetAssignedSwitchLegs().Any() && (zoneControlUI.AssignedZone.GetAssignedSwitchLegs().First().IsSmartLoad))
                            {
                                switchlegsToUnassign = zoneControlUI.AssignedZone.GetAssignedSwitchLegs().Count();
                            }
                            // The zone's loads go on the link when the UI says so, or when the
                            // UI's switchleg controller is not a triac controller and every
                            // switchleg's load type supports ballast interfaces.
                            if (zoneControlUI.ShouldZoneBeAssignedOnLink(zone) || (!zoneControlUI.AssociatedSwitchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController && zone.GetAssignedSwitchLegs().All(swl => swl.LoadType.SupportsBallastInterfaces())))
                            {
                                // Only link nodes that own their link supply the target link; if
                                // the UI's device has several such nodes, the last one visited
                                // wins.
                                foreach (var item in (zoneControlUI.BelridorParent as DomainDeviceBase).GetLinkNodes())
                                {
                                    if (item.LinkNodeInfo.IsLinkOwner)
                                    {
                                        link = item.LinkAssignedTo;
                                        if (link != null && !link.GetAssignedZones().Contains(zone))
                                        {
                                            switchlegsToAssign = zone.GetAssignedSwitchLegs().Count();
                                        }
                                    }
                                }
                            }
                    }
                }
                // Every Zone sub-branch that did not return ends here; while link is still null,
                // as it always is after the multi-zone loop, the check passes.
                if (zone != null)
                {
                    return IsZonablesCountOnLinkExceededMaxLimit(link, switchlegsToAssign, switchlegsToUnassign);
                }

            } 
            else if (target is IZonable && command is AssignToLinkCommand)
            {
                AssignToLinkCommand assignToLinkCommand = (AssignToLinkCommand)command;

                // Checked only when the command asks for all rules to be pre-validated; one
                // zonable takes one link node.
                if(assignToLinkCommand.PreValidateAllRules)
                {
                    link = assignToLinkCommand.Link;
                    int zonablesToAssign = 1;  
                    return IsZonablesCountOnLinkExceededMaxLimit(link, zonablesToAssign, 0);
                }
            }
            else if (target is Project && command is AddNewFixtureGroupAndAssignFixtureCommand)
            {
                AddNewFixtureGroupAndAssignFixtureCommand addNewFixtureGroupAndAssignFixtureCommand = (AddNewFixtureGroupAndAssignFixtureCommand)command;

                if (addNewFixtureGroupAndAssignFixtureCommand.Fixture != null)
                {
                    var fixture = addNewFixtureGroupAndAssignFixtureCommand.Fixture;
                    // A fixture that allows multiple fixtures adds no loads, so only
                    // single-quantity fixtures are checked.
                    if (!fixture.CanAllowMultipleFixtures)
                    {
                        // Every distinct link that holds a zone using this fixture is checked
                        // separately; zones without a link are dropped.
                        var linksToValidate = fixture.GetAllFixtureAssignments().Select(fa => GetLinkAssignedTo(((SwitchLeg)fa.BelridorParent).AssociatedZone)).Where(lk => lk != null).Distinct();

                        foreach(var link1 in linksToValidate)
                        { 
                            // The extra loads are the link switchlegs returned by
                            // GetAssignedNonShadeSwithLegs whose first fixture assignment uses
                            // this fixture; the first link over its limit fails the command.
                            switchlegsToAssign = link1.GetAssignedNonShadeSwithLegs(true).Count(swl => swl.GetFixtureAssignments()[0].AssignedFixture.Equals(fixture));
                            if (!IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(link1, switchlegsToAssign))
                            { 
                                return false;
                            }
                        }
                    }
                }
                else if (addNewFixtureGroupAndAssignFixtureCommand.FixtureGroup != null)
                {
                    var fixtureGroup = addNewFixtureGroupAndAssignFixtureCommand.FixtureGroup;
                    
                    // Links are gathered from the zone of the first switchleg in each switchleg
                    // group of the fixture group.
                    var linksToValidate = fixtureGroup.GetAssignedSwitchLegGroups().Select(switchLegGroup => GetLinkAssignedTo(switchLegGroup.GetAssociatedSwitchLegs().First().AssociatedZone)).Where(lk => lk != null).Distinct();

                    foreach (var link1 in linksToValidate)
                    {
                        // The extra loads on each link are the switchleg groups in its zones that
                        // belong to this fixture group; the first link over its limit fails the
                        // command.
                        switchlegsToAssign = link1.GetAssignedZones().SelectMany(zone => zone.GetAssignedSwitchLegGroups()).
                            Count(swlg => swlg.AssociatedFixtureGroup.Equals(fixtureGroup));
                        if (!IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(link1, switchlegsToAssign))
                        {
                            return false;
                        }
                    }
                }
            }
            else if (target is SwitchLegGroup && command is AssignFixtureGroupCommand)
            {
                // If the fixtures within a switchleg group is getting increased, then validate the ones assigned in the switch leg
                // are exceeded or not
                var switchLegGroup = (SwitchLegGroup)target;
                
                var assignFixtureGroupCommand = (AssignFixtureGroupCommand)command;
                if (assignFixtureGroupCommand.Child is FixtureGroup)
                {
                    // Only a change from a physical group to a larger physical group adds loads.
                    // Otherwise switchlegsToAssign stays 0, so only the link's current count is
                    // checked, or the check passes when no link is found.
                    var fixtureGroup = (FixtureGroup)assignFixtureGroupCommand.Child;

                    // Need to ensure increase in the number of fixtures being assigned
                    if (fixtureGroup.FixtureGroupType == FixtureGroupType.Physical && switchLegGroup.AssociatedFixtureGroup.FixtureGroupType == FixtureGroupType.Physical
                        && fixtureGroup.GetAssignedFixtures().Count > switchLegGroup.AssociatedFixtureGroup.GetAssignedFixtures().Count)
                    {
                        // Calculate how many assignment increase is needed
                        var zone = switchLegGroup.GetAssociatedSwitchLegs().First().AssociatedZone;
                        // The zone of the group's first switchleg decides the link.
                        link = GetLinkAssignedTo(zone);

                        if (link!=null && link.GetAssignedZones().Contains(zone))
                        {
                            // Each extra fixture is one extra load. Example: replacing a 3-fixture
                            // group with a 5-fixture group adds 2.
                            switchlegsToAssign = fixtureGroup.GetAssignedFixtures().Count - switchLegGroup.AssociatedFixtureGroup.GetAssignedFixtures().Count;

                        }
                    }
                    return IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(link, switchlegsToAssign);
                }
            }
            else if (target is SwitchLeg && command is AssignFixtureGroupCommand)
            {
                // If fixture assignments within a switch leg is increased by assigning fixturegroup, then validate
                var switchLeg = (SwitchLeg)target;
                // Loads that the switchleg already has are subtracted from the new group's fixture
                // count.
                var fixtureGroupAssigned = (FixtureGroup)((AssignFixtureGroupCommand)command).Child;

                // Need to ensure increase in the number of fixtures being assigned
                if (switchLeg.AssociatedZone != null && fixtureGroupAssigned.FixtureGroupType == FixtureGroupType.Physical)
                {
                    // The switchleg's first assigned fixture decides which group it has now.
                    var existingFixtureGroup = switchLeg.AssignedFixture.First().AssociatedFixtureGroup;
                    // The existing loads are the old group's fixture count, or, without a group, 1
                    // when the switchleg is on a link and 0 when it is not.
                    var existingAssignedFixturesOnLeg = existingFixtureGroup != null ? existingFixtureGroup.GetAssignedFixtures().Count : switchLeg.IsAssignedToLink ? 1 : 0;

                    // Calculate how many assignment increase is needed
                    link = GetLinkAssignedTo(switchLeg.AssociatedZone);
                    // Same fallback to the control station's ballast link as for zones without a
                    // controller link.
                    if (link == null && switchLeg.AssociatedZone.GetAssignedZoneControlUIs().Count > 0)
                    {
                        link = GetDeviceBallastLink((ControlStationDevice)switchLeg.AssociatedZone.GetAssignedZoneControlUIs()[0].BelridorParent);
                    }
                    if (link!=null && link.GetAssignedZones().Contains(switchLeg.AssociatedZone))
                    {
                        // This can be negative when the new group is smaller, which lowers the
                        // total. Example: a linked switchleg without a group that gets a 4-fixture
                        // group gives 4 - 1 = 3.
                        switchlegsToAssign = fixtureGroupAssigned.GetAssignedFixtures().Count - existingAssignedFixturesOnLeg;
                    }
                }

                return IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(link, switchlegsToAssign);
            }
            else if (target is Fixture && assignItemCommand != null)
            {
                FixtureAssignment fa = assignItemCommand.Child as FixtureAssignment;
                if (fa != null)
                {
                    // The fixture's smart-load flag decides whether this assignment creates new
                    // loads.
                    return ValidateMax64SwitchLegsPerLinkRule(((Fixture)target).IsSmartLoadFixture, fa);
                }
            }
            else if (command is MoveZonablesToZoneCommand)
                {
                    MoveZonablesToZoneCommand moveSwitchlegsToZoneCommand = (MoveZonablesToZoneCommand)command;

                    // Only CCOProPlay moves with a destination zone are checked, and a shade zone
                    // gets no link.
                    if (GulliverConfiguration.Instance.ProductType == ProductType.CCOProPlay && moveSwitchlegsToZoneCommand.Zone != null)
                    {
                        link = (moveSwitchlegsToZoneCommand.Zone != null) && (moveSwitchlegsToZoneCommand.Zone.ObjectType != ObjectType.ShadeZone) ? GetLinkAssignedTo(moveSwitchlegsToZoneCommand.Zone) : null;
                        if (link != null)
                        {
                            // Counts switchlegs that come from another zone and are not already on
                            // the destination link; switchlegs already in that zone or on that
                            // link add nothing.
                            switchlegsToAssign = moveSwitchlegsToZoneCommand.ListOfZonables.OfType<SwitchLeg>().Count(swl => swl.AssociatedZone != moveSwitchlegsToZoneCommand.Zone && swl.AssociatedBallastLink != link); 
                        }
                    }
                    // With no link, as for other product types or shade zones, the check passes.
                    return IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(link, switchlegsToAssign);
                }
                else if(target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
                {
					UpdateWhiteTuningFixtureGroupDataCommand updateWhiteTuningFixtureGroupDataCommand = (UpdateWhiteTuningFixtureGroupDataCommand)command;
                    WhiteTuningFixtureGroupData whiteTuningFixtureGroupData = updateWhiteTuningFixtureGroupDataCommand.WhiteTuningFixtureGroupData;
                    foreach (var assignedFixture in ((FixtureGroup)target).GetAssignedFixtures())
                    {
                        // The new white-tuning load type for each fixture's white-tune type
                        // decides the flag handed to ValidateFixture.
                        bool newLoadsWillCreate = !Fixture.CanAllowMultipleFixtureQuantity(whiteTuningFixtureGroupData[assignedFixture.GetWhiteTuneFixtureType()].LoadType);
                        if(!ValidateFixture(assignedFixture, newLoadsWillCreate))
                        {
                            // The command fails at the first fixture for which ValidateFixture
                            // returns false.
                            return false;
                        }
                    }
                }
            return true;
        }

        /// <summary>
        /// Works out how many loads a fixture or a physical fixture group adds to the switchlegs of
        /// the given assignments and checks them against the zone's link. hasErrorOccured holds the
        /// check's result, so true means valid; an empty list or a zone without a link also gives
        /// true.
        /// </summary>
        private bool ValidateAssigningFixtureOnSwitchLegs(List<FixtureAssignment> fixtureAssignmentsToUpdate, DomainObjectBase fixtureObject)
        {
            bool hasErrorOccured = true;
            int switchlegsToAssign = 0;

            if (fixtureAssignmentsToUpdate.Count > 0)
            {
                // All assignments are taken to share the zone of the first assignment's switchleg.
                var zone = ((SwitchLeg)fixtureAssignmentsToUpdate[0].BelridorParent).AssociatedZone;
                Link assignedLink = GetLinkAssignedTo(zone);
                if (assignedLink == null && zone.GetAssignedZoneControlUIs().Count > 0)
                {
                    assignedLink = GetDeviceBallastLink((ControlStationDevice)zone.GetAssignedZoneControlUIs()[0].BelridorParent);
                }
                // Validate only when it is assigned to link
                if (assignedLink != null)
                {
                    // Calculate the number of assignments are increasing
                    if (fixtureObject is Fixture)
                    {
                        // Assign Fixture - logical/physical fixture
                        if (!((Fixture)fixtureObject).CanAllowMultipleFixtures)
                        {
                            // With a single-quantity fixture each fixture is its own load;
                            // switchlegs already on the link keep their node, so each is
                            // subtracted once. Example: two linked switchlegs with 3 and 2
                            // fixtures and no switchleg groups give 5 - 2 = 3.
                            switchlegsToAssign = GetTotalFixtureQuantity(fixtureAssignmentsToUpdate);
                            switchlegsToAssign -= fixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent).Distinct().Count(swl => swl.IsAssignedToLink);
                        }
                    }
                    else if (fixtureObject is FixtureGroup)
                    {
                        // Assign Fixture Group - physical fixture group
                        FixtureGroup fixtureGroup = (FixtureGroup)fixtureObject;
                        if (fixtureGroup.FixtureGroupType == FixtureGroupType.Physical)
                        {
                            // A physical group multiplies the quantity by the group's fixture
                            // count. Example: a quantity of 3 with a 2-fixture group on one linked
                            // switchleg gives 3 * 2 - 1 = 5.
                            switchlegsToAssign = GetTotalFixtureQuantity(fixtureAssignmentsToUpdate) * fixtureGroup.GetAssignedFixtures().Count;
                            switchlegsToAssign -= fixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent).Distinct().Count(swl => swl.IsAssignedToLink);
                        }
                    }

                    // When neither case applies, switchlegsToAssign stays 0 and only the link's
                    // current node count is checked.
                    hasErrorOccured = IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(assignedLink, switchlegsToAssign);
                }
            }

            return hasErrorOccured;
        }

        /// <summary>
        /// Returns the control station's first digital link, or null when it has none.
        /// </summary>
        private Link GetDeviceBallastLink(ControlStationDevice controlStationDevice)
        {
            return controlStationDevice.GetDigitalLinks().FirstOrDefault();
        }

        /// <summary>
        /// Gets the total assigned fixture quantity from the list of fixture assignments, minding the switch leg groups
        /// </summary>
        /// <param name="fixtureAssignments">Fixture assignments to be validated</param>
        /// <returns></returns>
        private int GetTotalFixtureQuantity(IEnumerable<FixtureAssignment> fixtureAssignments)
        {
            // Assignments outside any switchleg group add their NumberOfFixtures, and assignments
            // in switchleg groups add one per distinct group however many of them share it.
            // Example: A with 3 and B with 2, both ungrouped, plus C and D both in group G give 3
            // + 2 + 1 = 6.
            return (int)(fixtureAssignments.Where(fa => !fa.AssociatedSwitchLegGroups.Any()).Sum(fa => fa.NumberOfFixtures)
                            + fixtureAssignments.SelectMany(fa => fa.AssociatedSwitchLegGroups).Distinct().Count());
        }

        private Link GetLinkAssignedTo(Zone associatedZone)
        {
            // Returns null for a missing zone or for a zone whose switchlegs are not placed on a
            // link.
            if (associatedZone != null && associatedZone.ShouldSwitchLegsBeAssignedOnLink())
            {
                // Follows the zone's first switchleg to its controller's parent device, then to
                // that device's communications master, and returns the link of the master's first
                // link-owner node.
                return ((DomainDeviceBase)associatedZone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent).CommunicationsMasterDevice.GetLinkNodes().First(ln => ln.LinkNodeInfo.IsLinkOwner).LinkAssignedTo;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Core check shared by all paths. It returns true when the link's current node count plus
        /// the loads to assign minus those to unassign stays at or below the limit, and false after
        /// setting the error message otherwise. A null link, or a link with no owner node, returns
        /// true.
        /// </summary>
        private bool IsZonablesCountOnLinkExceededMaxLimit(Link link, int noOfZonablesToAssign, int noOfZonablesToUnassign)
        {
            if (link != null)
            {
                var linkNode = link.GetOwnerLinkNode();

                // Cleared first so that a token from an earlier check is not reused for this
                // link's message.
                tokenReplacementValues = null;
                if (linkNode != null)
                {
                    DomainDeviceBase selectedDevice = linkNode.BelridorParent as DomainDeviceBase;
                    // The limit is one more than the link's maximum number of link nodes. Example:
                    // a maximum of 32 gives a limit of 33.
                    var maximumZonablesCountForLink = (int)link.GetMaximumNumberOfLinkNodes() + 1;
                    if (selectedDevice.ModelInfo.EnclosureDeviceInfo != null)
                    {
                        // The owner device's enclosure type decides both the error code and which
                        // message is shown.
                        if (selectedDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowPakControllers ||
                            selectedDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowPakSwitches ||
                            selectedDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.NetworkInterfaces)
                        {
                            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ErrMaxNoOfZablesPerLinkForPowPakExceeded;
                            this.errorMessageStringKey = (I18NStringKey)errorMessageStringIdForPowPak;
                            // The token is the link's maximum node count, which is the limit minus
                            // one. Example: a limit of 33 shows 32.
                            tokenReplacementValues = new object[] { maximumZonablesCountForLink - 1 };
                        }
                        else
                        {
                            // Other enclosure devices, and owners without enclosure info, get the
                            // untokenized message.
                            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ErrMaxNoOfZablesPerLinkExceeded;
                            this.errorMessageStringKey = (I18NStringKey)errorMessageStringId;
                        }
                    }
                    else
                    {
                        this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ErrMaxNoOfZablesPerLinkExceeded;
                        this.errorMessageStringKey = (I18NStringKey)errorMessageStringId;
                    }

                    // Example: 30 nodes, 4 to assign, 1 to unassign and a limit of 33 give 33,
                    // which passes; 5 to assign would give 34, which fails.
                    if (link.ObservableAssignedLinkNodes.Count + noOfZonablesToAssign - noOfZonablesToUnassign > maximumZonablesCountForLink)
                    {
                        // The tokenized message is formatted with its token, and the other one is
                        // read as a plain string.
                        this.errorMessage = (tokenReplacementValues != null) ?
                           BelridorI18NReader.GetReader().GetInstance().GetString(this.errorMessageStringKey, tokenReplacementValues) :
                           BelridorI18NReader.GetReader().GetInstance().GetString(this.errorMessageStringKey);
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Shorthand for checks that only add loads.
        /// </summary>
        private bool IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(Link link, int noOfSwitchlegsToAssign)
        {
            return IsZonablesCountOnLinkExceededMaxLimit(link, noOfSwitchlegsToAssign, 0);
        }

        /// <summary>
        /// The constructors are private, so instances come from these factories; this one builds a
        /// rule that is run for a command type on a domain object type.
        /// </summary>
        public static MaxNumOfLoadsPerLinkRule Create(Type commandType,Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumOfLoadsPerLinkRule(commandType,domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Builds a rule that is run when the named property of the domain object type changes; the
        /// property overload of ValidateRule switches on that property name.
        /// </summary>
        public static MaxNumOfLoadsPerLinkRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumOfLoadsPerLinkRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Property path: propertyValue is the new value of the property the rule was created for.
        /// Each target type maps the change to whether new loads will be created and hands it to
        /// the helpers; a null value or an unhandled target passes.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            if (propertyValue == null)
                return true;

            // NotApplicable means no load type was worked out, and then no check is done.
            LoadType loadType = LoadType.NotApplicable;
            ModelInfo fixtureBallastModelInfo = null;

            if (target is FixtureAssignment)
            {
                FixtureAssignment fixtureAssignment = target as FixtureAssignment;

                if (propertyValue is Fixture)
                {
                    Fixture fixture = (Fixture)propertyValue;
                    // Assigning a fixture to a fixture assignment: a smart-load fixture counts as
                    // creating new loads.
                    return ValidateMax64SwitchLegsPerLinkRule(fixture.IsSmartLoadFixture, fixtureAssignment);
                }
            }
            else if (target is Fixture)
            {
                Fixture fixture = target as Fixture;

                //The loadtype might not be assigned properly in that case we need to find out the loadtype.
                switch (base.PropertyName)
                {
                    // LoadType gives the load type directly. The dimension properties below make
                    // the fixture work out the load type their new value would give, and any other
                    // property leaves the load type NotApplicable, so the check passes.
                    case "LoadType": loadType = (LoadType)propertyValue;
                        break;

                    case "LampType":
                    case "Size":
                    case "Lens":
                    case "Family":
                    case "DefaultControls":
                    case "FixtureLoadType":
                    case "MountingType":
                    case "Options":
                    case "Wattage":
                    case "Lamps":
                    case "FixtureType":
                        // Every dimension property carries a FixtureDimension as its new value.
                        loadType = fixture.GetLoadTypeFromUpdatedFixtureDimension((FixtureDimension)propertyValue);
                        break;
                    case "BallastInfo":
                        // A ballast change keeps the fixture's current load type but records the
                        // new ballast model.
                        fixtureBallastModelInfo = (ModelInfo)propertyValue;
                        loadType = fixture.LoadType;
                        break;
                }

                if (loadType != LoadType.NotApplicable)
                {
                    // With a new ballast, loads are created for a smart load type whose ballast
                    // model has enclosure device info; otherwise they are created when the load
                    // type does not allow multiple fixture quantity.
                    bool newLoadsWillCreate = fixtureBallastModelInfo != null ?
                            (loadType.IsSmartLoadType() && fixtureBallastModelInfo.EnclosureDeviceInfo != null)
                            : !Fixture.CanAllowMultipleFixtureQuantity(loadType);
                    // A fixture inside an assignment is checked through its zone's UI link, while
                    // a fixture whose parent is the Project is checked across all its switchlegs
                    // by ValidateFixture.
                    if ((fixture.BelridorParent) is FixtureAssignment)
                    {
                        FixtureAssignment fixtureAssignment = (FixtureAssignment)fixture.BelridorParent;
                        return ValidateMax64SwitchLegsPerLinkRule(newLoadsWillCreate, fixtureAssignment);
                    }
                    else if ((fixture.BelridorParent) is Project)
                    {
                        return ValidateFixture(fixture, newLoadsWillCreate);
                    }
                }
            }
            else if (target is FixtureGroup)
            {
                // Only a LoadType change on a fixture group that is not white-tunable is checked
                // here.
                if (base.PropertyName == "LoadType")
                {
                    FixtureGroup fixtureGroup = target as FixtureGroup;
                    if(!((FixtureGroup)target).IsWhiteTunableFixtureGroup)
                    { 
                        // True when the new load type does not allow multiple fixture quantity, so
                        // each fixture becomes its own load; the first fixture that fails makes
                        // the change fail.
                        var canAllowMultipleFixtures = !Fixture.CanAllowMultipleFixtureQuantity((LoadType)propertyValue);
                        foreach (Fixture fixture in fixtureGroup.ObservableAssignedFixtures)
                        {
                            if(!ValidateFixture(fixture, canAllowMultipleFixtures))
                            { 
                                return false;
                            }
                        }
                    }
                }
            }
            else if (target is Zone)
            {
                //get load type and fixture to validate
                Zone zone = (Zone)target;
                LoadType newLoadType;
                Fixture assignableFixture = null;
                // Only LoadType and AssignedFixture changes are checked on a zone.
                switch (base.PropertyName)
                {
                    case "LoadType":
                        newLoadType = (LoadType)propertyValue;
                        break;
                    case "AssignedFixture":
                        assignableFixture = (Fixture)propertyValue;
                        newLoadType = assignableFixture.LoadType;
                        break;
                    default:
                        return true;
                }
                
                // Zone changes are checked only for CCOProPlay.
                if (GulliverConfiguration.Instance.ProductType == ProductType.CCOProPlay && zone != null)
                {
                    int switchlegsToAssign = 0;
                    Link assignedLink = GetLinkAssignedTo(zone);
                    if (assignedLink == null && zone.GetAssignedZoneControlUIs().Count > 0)
                    {
                        assignedLink = GetDeviceBallastLink((ControlStationDevice)zone.GetAssignedZoneControlUIs()[0].BelridorParent);
                    }
                    // Validate only when it is assigned to link
                    if (assignedLink != null)
                    {
                        if (assignableFixture != null)
                        {
                            // A fixture in a physical group is checked as the whole group across
                            // all fixture assignments of the zone's switchlegs, and a
                            // single-quantity fixture is checked on its own; a fixture that allows
                            // multiple fixtures passes.
                            if (assignableFixture.AssociatedFixtureGroup != null && assignableFixture.AssociatedFixtureGroup.FixtureGroupType == FixtureGroupType.Physical)
                            {
                                return ValidateAssigningFixtureOnSwitchLegs(zone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments()).ToList(), assignableFixture.AssociatedFixtureGroup);
                            }
                            else if (!assignableFixture.CanAllowMultipleFixtures)
                            {
                                return ValidateAssigningFixtureOnSwitchLegs(zone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments()).ToList(), assignableFixture);
                            }
                        }
                        else if (!Fixture.CanAllowMultipleFixtureQuantity(newLoadType) && !zone.IsSmartLoadZone())
                        {
                            // A new single-quantity load type on a zone that is not a smart-load
                            // zone puts the zone's switchlegs on the link, unless the zone is
                            // already there.
                            if (!assignedLink.GetAssignedZones().Contains(zone))
                            {
                                switchlegsToAssign = zone.GetAssignedSwitchLegs().Count();
                            }
                            return IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(assignedLink, switchlegsToAssign);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the communications master devices whose controllers drive this fixture's
        /// switchlegs; when the product type is not CCOProPlay or no new loads are created, it
        /// returns true.
        /// </summary>
        private bool ValidateFixture(Fixture fixture, bool newLoadsWillCreate)
        {
            if (GulliverConfiguration.Instance.ProductType == ProductType.CCOProPlay & newLoadsWillCreate)
            { 
                // Distinct switchlegs of the fixture's assignments that can hold more than one
                // fixture and have a controller, grouped by their controller's communications
                // master device.
                foreach (var nGroup in fixture.GetAllFixtureAssignments().Select(fa => (SwitchLeg)fa.BelridorParent).
                                        Distinct().Where(swl => !swl.CanAllowSingleFixtureOnly && swl.ZonableControllerAssignedTo != null).
                                        GroupBy(swl => swl.ZonableControllerAssignedTo.CommunicationsMasterDevice))
                {
                    // Only switchlegs whose zone has an address on a link or a zone control UI are
                    // counted.
                    var switchlegsOfNetwork = nGroup.Where(swl => swl.AssociatedZone != null && (swl.AssociatedZone.AddressOnLink.HasValue || swl.AssociatedZone.GetAssignedZoneControlUIs().Count > 0));
                    if (switchlegsOfNetwork.Any())
                    {
                        // The master device's first digital link receives the loads; a device
                        // without one is skipped.
                        Link ballastLink = nGroup.Key.GetDigitalLinks().FirstOrDefault();
                        if (ballastLink != null)
                        {
                            // Each fixture on these switchlegs becomes a load, minus the
                            // switchlegs already on the link. Example: quantities 4, 4 and 2 with
                            // one switchleg already on the link give 10 - 1 = 9.
                            int switchlegsToAssign = (int)switchlegsOfNetwork.Sum(swl => swl.TotalFixtureQuantity) - switchlegsOfNetwork.Count(swl => ballastLink.GetAssignedSwitchLegsOnLink(true).Contains(swl));
                            // The result for the first master device that has such switchlegs and
                            // a digital link is returned at once.
                            return IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(ballastLink, switchlegsToAssign);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// As a part of validating the number of smartloads being assigned for a link should not exceed the maximum,
        /// this method takes into account the smartload currently associated to the selected zone for which the link is being considered for.
        /// </summary>
        /// <param name="newLoadsWillCreate"></param>
        /// <param name="fixtureAssignment"></param>
        /// <returns></returns>
        private bool ValidateMax64SwitchLegsPerLinkRule(bool newLoadsWillCreate, FixtureAssignment fixtureAssignment)
        {
            // Only CCOProPlay zones with at least one zone control UI are checked, and anything
            // else returns true; the link is the ballast link of the control station that holds
            // the zone's first UI.
            int switchlegsToAssign = 0;
            Link ballastLink = null;
            Zone associatedZone = ((IZonable)fixtureAssignment.BelridorParent).AssociatedZone;
            if (GulliverConfiguration.Instance.ProductType == ProductType.CCOProPlay && associatedZone != null && associatedZone.GetAssignedZoneControlUIs().Count > 0 )
            {
                ZoneControlUI zoneControlUI = associatedZone.GetAssignedZoneControlUIs()[0];
                // Loads are added only when new loads will be created and the zone is not already
                // a smart-load zone; otherwise ballastLink stays null and the check passes.
                if (newLoadsWillCreate && !associatedZone.IsSmartLoadZone())
                {
                    ballastLink = GetDeviceBallastLink(zoneControlUI.BelridorParent as ControlStationDevice);
                    // A zone already on that link adds nothing, and otherwise all its switchlegs
                    // are added. Example: a zone with 3 switchlegs, a limit of 65 and 63 nodes
                    // give 66, which fails.
                    if (ballastLink != null && !ballastLink.GetAssignedZones().Contains(associatedZone))
                    {
                        switchlegsToAssign = associatedZone.GetAssignedSwitchLegs().Count();
                    }
                }
                return IsSwitchlegsCountForZoneOnLinkExceededMaxLimit(ballastLink, switchlegsToAssign);
            }
            return true;
        }
    }
}
