/*
 * Blocks edits in the design tool product that would put more zones on a link of a type for which
 * IsDaliLink is true than the owning enclosure device allows per loop. The command-based
 * ValidateRule picks a check by command type and target, and passes the switch legs involved to
 * private helpers. Each helper works out how many zones the edit would add to each link, adds that
 * to link.GetAssignedZones().Count, and compares the total with GetMaximumZoneCountOnEachLoop() of
 * the EnclosureDevice that owns the link. The property-based ValidateRule applies the same
 * comparison when a load type or an assigned fixture changes. On a failure,
 * SetTokenReplacementValues writes the link type into the shared tokenReplacementValues field so
 * that the error message can name it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Max 16 zones per link where System controller has a capability to control 16 zones on a given MAX
    /// </summary>
    internal class MaxZonesPerLoopRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Validate the maximum allowable number of zone (16) per loop on a given device.
        /// This validation occurs when assigning switchlegs to link.
        /// SwitchLegs will be assigned to same link if it is in same zone, else a new zone will be created while assigning other zone's switchleg to link.
        /// This validation ensures there will be only 16 new zones created.
        /// </summary>
        private MaxZonesPerLoopRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            (this as BusinessRuleBase).businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxZonesPerLoopRuleViolated;
            // The token array starts with one empty entry, so it already has the single slot that
            // SetTokenReplacementValues later fills with the link type of a link that fails.
            tokenReplacementValues = new object[] { string.Empty };
        }

        /// <summary>
        /// Validate the maximum allowable number of zone (16) per loop on a given device.
        /// This validation occurs when property for Zones changes
        /// </summary>
        private MaxZonesPerLoopRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            (this as BusinessRuleBase).businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxZonesPerLoopRuleViolated;
            // Property-based rules start with the same one-slot token array as command-based
            // rules, and report a failure through it in the same way.
            tokenReplacementValues = new object[] { string.Empty };
        }

        /// <summary>
        /// To validate the rule
        /// Will check the limit of the zones observable collection as per the command.
        /// </summary>
        /// <param name="command">incoming command</param>
        /// <param name="target">target domain object</param>
        /// <returns>returns true if validation passed, false otherwise</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Starts as true, so any pairing of command and target that no branch below matches
            // passes.
            bool valid = true;

            // The rule applies only to the design tool product type. For every other product type,
            // both ValidateRule overloads return true.
            if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
            {
                // A missing command or target makes the check pass rather than fail.
                if (command == null || target == null)
                {
                    valid = true;
                }
                else if (command is AssignToLinkCommand)
                {
                    AssignToLinkCommand asCommand = command as AssignToLinkCommand;  //Asssignment Command
                    // When PreValidateAllRules is false, nothing is checked and valid stays true.
                    if (asCommand.PreValidateAllRules)
                    {
                        if (target is Zone) // If Zone is selected to assign to link
                        {
                            // A zone being assigned is counted by its AddressOnLink, not by its
                            // switch legs.
                            valid = ValidateRuleForLinkAssignmentOfZone(asCommand);
                        }
                        else if (target is SwitchLeg) //If board is selected to assign to link
                        {
                            SwitchLeg zonableNeedAssignment = (SwitchLeg)target;
                            Link link = asCommand.Link;
                            // Passing a null zone makes Validate16ZonesPerLink work out for itself
                            // which zones the switch leg would bring to the link.
                            valid = Validate16ZonesPerLink(link, zonableNeedAssignment, null);
                        }
                    }
                }
                else if (command is MoveGraphicalShapeCommand && target is Area) //SWL or SWLG Movement
                {
                    // The moved Child is tried as a switch leg, a switch leg group and a zone with
                    // as-casts. The first of these that is not null, in the order below, decides
                    // which check runs.
                    MoveGraphicalShapeCommand moveGraphicalShapeCommand = (MoveGraphicalShapeCommand)command;
                    Area targetArea = (Area)target;
                    SwitchLeg singleSWLToMove = moveGraphicalShapeCommand.Child as SwitchLeg;
                    SwitchLegGroup SWLGToMove = moveGraphicalShapeCommand.Child as SwitchLegGroup;
                    Zone zoneToMove = moveGraphicalShapeCommand.Child as Zone;

                    // A single switch leg is checked only when it is already assigned to a link.
                    // Otherwise there is no link whose count could grow, and valid stays true.
                    if (singleSWLToMove != null && singleSWLToMove.IsAssignedToLink)
                    {
                        valid = ValidateForSWLMovement(targetArea, singleSWLToMove);
                    }
                    else if (SWLGToMove != null)
                    {
                        // Moving a switch leg group or a zone both reduce to the list of their
                        // switch legs, and use the same count as a multi-item move.
                        valid = ValidateForMultiSWLMovement(targetArea, SWLGToMove.GetAssociatedSwitchLegs());
                    }
                    else if (zoneToMove != null)
                    {
                        valid = ValidateForMultiSWLMovement(targetArea, zoneToMove.GetAssignedSwitchLegs());
                    }
                }
                else if (command is DeleteAreaGraphicalObjectCommand && target is GraphicalArea)
                {
                    // The sheet of the deleted area is read to find out whether it has a warehouse
                    // area to receive the deleted items.
                    GraphicalSheet sheet = ((GraphicalArea)target).DefaultParentFloor;
                    // Deleted fixture assignments are mapped to their distinct parent switch legs.
                    // Every switch leg of each deleted switch leg group is then added, so a group
                    // counts even when only part of it leaves the area.
                    DeleteAreaGraphicalObjectCommand deleteAreaCommand = (DeleteAreaGraphicalObjectCommand)command;

                    //Delete ONLY SWL's 
                    List<SwitchLeg> swl = deleteAreaCommand.ChildObjects.OfType<GraphicalFixtureAssignment>().Select(gs => gs.AssociatedDomainObject.BelridorParent).Distinct().OfType<SwitchLeg>().
                        ToList();

                    //For SWLG even if only one of the SWL is going out of area
                    swl.AddRange(
                        deleteAreaCommand.ChildObjects.OfType<GraphicalSwitchLegGroup>().Select(gs => gs.AssociatedDomainObject).
                        SelectMany(swlg => swlg.GetAssociatedSwitchLegs()));

                    // When the sheet has a warehouse area, the deleted switch legs are counted as
                    // moving into that area, where existing zones with the same fixture can take
                    // them in.
                    if (sheet.IsWareHouseAreaExist)
                    {
                        valid = ValidateForMultiSWLMovement(sheet.GetWarehouseArea(), swl);
                    }
                    else
                    {
                        // When the area is null, GetZoneWithSameFixture is never reached, so every
                        // switch leg is treated as needing a new zone on its link.
                        valid = ValidateForMultiSWLMovement(null, swl);
                    }

                }
                else if (command is MoveGraphicalShapesCommand)
                {
                    MoveGraphicalShapesCommandParameter moveGraphicalShapesCommandParameter = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;
                    foreach (GraphicalDomainObjectParameter usdParameter in moveGraphicalShapesCommandParameter.GetAllAffectedAreas())
                    {
                        // An affected item is either an Area itself or a GraphicalArea whose
                        // associated domain object is the Area. The cast assumes anything that is
                        // not an Area is a GraphicalArea.
                        Area targetArea = usdParameter.GraphicalDomainObject as Area ?? ((GraphicalArea)usdParameter.GraphicalDomainObject).AssociatedDomainObject;
                        valid = ValidateMultipleGDOsMoveRule(targetArea, moveGraphicalShapesCommandParameter.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(targetArea).ToList());
                        // Every affected area is checked, and the first area that fails ends the loop.
                        if (!valid)
                        {
                            break;
                        }
                    }
                }
                else if (command is PasteAreaCommand)
                {
                    PasteAreaCommand pasteAreaCommand = (PasteAreaCommand)command;
                    // The paste target is taken to be the first object being pasted, when that
                    // object is a GraphicalArea. When it is not, the paste passes unchecked.
                    GraphicalArea targetArea = pasteAreaCommand.PasteParameter.ObjectsToPaste.Select(pasteParameter => pasteParameter.GraphicalObjectToPaste).FirstOrDefault() as GraphicalArea;

                    if (targetArea != null)
                    {
                        // The objects pasted into the area are counted as if they were moving into
                        // it.
                        valid = ValidateMultipleGDOsMoveRule((Area)targetArea.GetAssociatedDomainObject(),
                            pasteAreaCommand.ObjectsToMoveInArea.OfType<GraphicalDomainObjectBase>().ToList());
                    }
                }
                else if (command is AssignItemCommand && target is Zone) //Assigning switchleg to zone command
                {
                    // The switch leg is read from CommandParameters[1]. If that entry is not a
                    // SwitchLeg, the as-cast gives null and
                    // ValidateRuleForSwitchLegAssignmentToZone passes.
                    valid = ValidateRuleForSwitchLegAssignmentToZone(((AssignItemCommand)command).CommandParameters[1] as SwitchLeg, target as Zone);
                }
                else if (command is MoveZonablesToZoneCommand)
                {
                    MoveZonablesToZoneCommand moveZonablesCommand = (MoveZonablesToZoneCommand)command;
                    // Only switch legs among the zonables can add zones. This query is lazy, so it
                    // is evaluated once by Any and again inside ValidateForMultiSWL.
                    IEnumerable<SwitchLeg> switchLegsToMove = moveZonablesCommand.ListOfZonables.OfType<SwitchLeg>();

                    if (switchLegsToMove.Any())
                    {
                        valid = ValidateForMultiSWL(switchLegsToMove, moveZonablesCommand.Zone);
                    }
                }
                else if (command is MoveSwitchlegGroupCommand)
                {
                    // Every moving switch leg that has a link is checked. The loop stops at the
                    // first failure, so valid keeps that false result.
                    foreach (SwitchLeg switchLeg in ((MoveSwitchlegGroupCommand)command).MovingSwitchLegs)
                    {
                        Link link = switchLeg.AssociatedBallastLink;
                        if (link != null)
                        {
                            valid = ValidateIfNewZoneCanBeCreated(link, switchLeg);
                            if (!valid)
                                break;
                        }
                    }
                }
                else if (command is UpdateAssignedFixtureCommand)
                {
                    UpdateAssignedFixtureCommand cmd = command as UpdateAssignedFixtureCommand;
                    // The target is cast to Zone with no type test, so this branch expects the
                    // fixture update to target a zone.
                    Zone zone = (Zone)target;
                    // When a new zone is set for the updated switch legs and the zone reports that
                    // the new loads can join an existing zone, no zone is added and the edit
                    // passes at once.
                    if (cmd.NewZoneForSwitchLegsToUpdate != null && zone.CanAddLoadsToExistingZone(cmd.FixtureAssignmentsToUpdate, cmd.NewFixtureObject))
                    {
                        return true;
                    }

                    List<FixtureAssignment> switchLegs = cmd.FixtureAssignmentsToUpdate.ToList();

                    // Zones are counted only when replacing the fixture would split the updated
                    // switch legs off into a new zone.
                    if (zone.ShouldCreateNewZoneWhileReplaceFixture(switchLegs, cmd.NewFixtureObject))
                    {
                        // Only a new fixture whose load type IsDaliOrTSeries, or a fixture group
                        // in which at least one fixture has such a load type, is checked. Any
                        // other replacement passes.
                        if ((cmd.NewFixtureObject is Fixture && ((Fixture)cmd.NewFixtureObject).LoadType.IsDaliOrTSeries()) ||
                            (cmd.NewFixtureObject is FixtureGroup && ((FixtureGroup)cmd.NewFixtureObject).GetAssignedFixtures().Any(f => f.LoadType.IsDaliOrTSeries())))
                        {
                            //check if the link will have available zone or not
                            //switch legs are assigned to different link , group them physically
                            foreach (var item in switchLegs.Select(fa => (SwitchLeg)fa.BelridorParent).Distinct().Where(swl => !swl.HasIntegratedController).GroupBy(swl => swl.AssociatedBallastLink))
                            {
                                // Each group holds the distinct parent switch legs being updated
                                // that have no integrated controller and share one ballast link. A
                                // null link is skipped.
                                Link link = item.Key;
                                // A new zone appears on this link only when the zone keeps some
                                // switch legs on the link that are not being updated. For example,
                                // if the zone has 3 switch legs on link L and 2 are updated, 3
                                // differs from 2, so the 2 need a new zone on L. If all 3 are
                                // updated, the counts match and the check is skipped.
                                if (link != null && link.LinkInfo.LinkType.IsDaliLink() && zone.GetAssignedSwitchLegs().Count(swl => link.Equals(swl.AssociatedBallastLink)) != item.Count())
                                {
                                    EnclosureDevice device = link.GetOwnerLinkNode().BelridorParent as EnclosureDevice;

                                    // The test is for equality: with a maximum of 16, a link
                                    // already holding 16 zones blocks the one extra zone, while a
                                    // link with 15 passes.
                                    if (device != null && link.GetAssignedZones().Count == device.GetMaximumZoneCountOnEachLoop())
                                    {
                                        SetTokenReplacementValues(link.LinkInfo.LinkType);
                                        valid = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (command is UpdateMultiZoneFixtureAssignmentCommand)
                {
                    UpdateMultiZoneFixtureAssignmentCommand cmd = command as UpdateMultiZoneFixtureAssignmentCommand;

                    // This uses the same load type test as the single-zone fixture update: the new
                    // fixture, or one fixture in the new group, must be DALI or T-series.
                    if ((cmd.NewFixtureObject is Fixture && ((Fixture)cmd.NewFixtureObject).LoadType.IsDaliOrTSeries()) ||
                            (cmd.NewFixtureObject is FixtureGroup && ((FixtureGroup)cmd.NewFixtureObject).GetAssignedFixtures().Any(f => f.LoadType.IsDaliOrTSeries())))
                    {
                        // Fixture assignments are reduced to their distinct parent switch legs,
                        // leaving out integrated control switch legs, which add no zones here.
                        List<SwitchLeg> fas = cmd.FixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent).Distinct().Where(swl => !swl.IsIntegratedControlSwitchleg).ToList();
                        // A Dictionary cannot have a null key, so switch legs with a zone are
                        // grouped into the dictionary and those with no zone are kept in a
                        // separate sequence. Both span every link, not one.
                        Dictionary<Zone, List<SwitchLeg>> switchLegsAssignedToNonNullZones = fas.Where(swl => swl.AssociatedZone != null).GroupBy(swl => swl.AssociatedZone).ToDictionary(group => group.Key, group => group.ToList());
                        IEnumerable<SwitchLeg> switchLegsAssignedToZoneNull = fas.Where(swl => swl.AssociatedZone == null);

                        // Switch legs are grouped by link. The group with a null link has nowhere
                        // to add zones, so it is skipped below.
                        foreach (var switchLegsGroupedByLink in fas.GroupBy(swl => swl.AssociatedBallastLink))
                        {
                            //Check for 16 link
                            if (switchLegsGroupedByLink.Key != null)
                            {
                                Link link = switchLegsGroupedByLink.Key;

                                if (link.LinkInfo.LinkType.IsDaliLink())
                                {
                                    // Despite its name, availableZones is the running count of new
                                    // zones this update adds to the current link.
                                    int availableZones = 0;
                                    foreach (var swlsGroupedByZone in switchLegsGroupedByLink.GroupBy(swl => swl.AssociatedZone))
                                    {
                                        IEnumerable<SwitchLeg> switchLegs;

                                        // The switch legs passed on are the full set for that
                                        // zone, or for no zone, across all links, not just those
                                        // on the current link.
                                        if (swlsGroupedByZone.Key != null)
                                            switchLegs = switchLegsAssignedToNonNullZones[swlsGroupedByZone.Key];
                                        else
                                            switchLegs = switchLegsAssignedToZoneNull;

                                        //Calculate zones that will be assigned to these switchlegs
                                        availableZones += cmd.GetNumberOfNewZonesWillBeAssignedToSwitchlegs(switchLegs);
                                    }

                                    // For example, a link with 14 assigned zones that gains 3 new
                                    // ones reaches 17. That is over a maximum of 16, so the update
                                    // is blocked and the loop stops.
                                    EnclosureDevice device = link.GetOwnerLinkNode().BelridorParent as EnclosureDevice;
                                    //Check if the available zones on the link go over the max count
                                    if (device != null && link.GetAssignedZones().Count + availableZones > device.GetMaximumZoneCountOnEachLoop())
                                    {
                                        SetTokenReplacementValues(link.LinkInfo.LinkType);
                                        valid = false;
                                        break;
                                    }
                                }

                            }
                        }
                    }

                }
            }
            return valid;
        }

        /// <summary>
        /// Turns graphical objects into switch legs: fixture assignments become their distinct
        /// parent switch legs, and switch leg groups become all their member switch legs. These are
        /// then counted as moving into the area. An empty list, or one with no switch legs, passes.
        /// </summary>
        private bool ValidateMultipleGDOsMoveRule(Area area, IList<GraphicalDomainObjectBase> allGraphicalObjectsToMove)
        {
            bool valid = true;
            if (allGraphicalObjectsToMove.Any())
            {
                var listOfSwitchLegs = allGraphicalObjectsToMove.OfType<GraphicalFixtureAssignment>().Select(gSWL => gSWL.AssociatedDomainObject.BelridorParent).Distinct().OfType<SwitchLeg>().ToList();
                //check if any SWLG is being copied, Only SWLG will not work with warehouse operations
                listOfSwitchLegs.AddRange(
                    allGraphicalObjectsToMove.OfType<GraphicalSwitchLegGroup>().Select(gSWLG => gSWLG.AssociatedDomainObject).SelectMany(gSWLG => gSWLG.GetAssociatedSwitchLegs()));

                if (listOfSwitchLegs.Count > 0)
                {
                    valid = ValidateForMultiSWLMovement(area, listOfSwitchLegs);
                }
            }

            return valid;
        }

        /// <summary>
        /// propertyValue is the proposed new value, while the target still holds its current value.
        /// The two are compared to decide whether zones would be added.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool valid = true;
            if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct())
            {
                if (target is Fixture && PropertyName == "LoadType")
                {
                    // For a LoadType property, the value is cast straight to LoadType.
                    LoadType loadType = (LoadType)propertyValue;
                    Fixture fix = (Fixture)target;

                    // Only a change from a load type without zoning support to one with it can add
                    // zones. Every other load type change passes.
                    if (!fix.LoadType.DoesLoadTypeSupportZoning() && loadType.DoesLoadTypeSupportZoning())
                    {
                        // All switch legs that use this fixture are grouped by their ballast link,
                        // so each link is checked once against its own total.
                        foreach (var item in fix.GetAllFixtureAssignments().Select(fa => (SwitchLeg)fa.BelridorParent).GroupBy(swl => swl.AssociatedBallastLink))
                        {
                            Link link = item.Key;

                            if (link != null && link.LinkInfo.LinkType.IsDaliLink())
                            {
                                EnclosureDevice device = link.GetOwnerLinkNode().BelridorParent as EnclosureDevice;
                                // Each switch leg on the link that has no zone yet is counted as
                                // one new zone. For example, 15 zones plus 2 unzoned switch legs
                                // gives 17, which is over a maximum of 16, so the change fails.
                                int numberOfSwitchLegsNeedZoneAssignment = item.Count(swl => swl.AssociatedZone == null);

                                if (numberOfSwitchLegsNeedZoneAssignment > 0 &&
                                    link.GetAssignedZones().Count + numberOfSwitchLegsNeedZoneAssignment > device.GetMaximumZoneCountOnEachLoop())
                                {
                                    SetTokenReplacementValues(link.LinkInfo.LinkType);
                                    valid = false;
                                    break;
                                }
                            }
                        }
                    }

                }
                else if (target is FixtureGroup && PropertyName == "LoadType")
                {
                    // White tunable fixture groups are skipped. For any other group, each fixture
                    // is checked by calling this method again with the same proposed load type.
                    if (!((FixtureGroup)target).IsWhiteTunableFixtureGroup)
                    {
                        foreach (Fixture f in ((FixtureGroup)target).ObservableAssignedFixtures)
                        {
                            // The first failing fixture ends the check, and the token values it
                            // set stay in place for the message.
                            if (!ValidateRule(f, propertyValue))
                                return false;
                        }
                    }
                }
                else if (target is FixtureAssignment && PropertyName == "AssignedFixture")
                {
                    // A value that is not a Fixture, or a null value, makes the property change
                    // pass.
                    Fixture fix = propertyValue as Fixture;
                    if (fix != null)
                    {
                        FixtureAssignment fa = (FixtureAssignment)target;
                        // This is the same zoning test as for a load type change. Only one switch
                        // leg is involved, so the change can add at most one zone.
                        if (!fa.AssignedFixture.LoadType.DoesLoadTypeSupportZoning() && fix.LoadType.DoesLoadTypeSupportZoning())
                        {
                            Link link = ((SwitchLeg)fa.BelridorParent).AssociatedBallastLink;
                            if (link != null && link.LinkInfo.LinkType.IsDaliLink())
                            {
                                EnclosureDevice device = link.GetOwnerLinkNode().BelridorParent as EnclosureDevice;
                                // For example, with 16 zones already on the link and a maximum of
                                // 16, adding 1 gives 17, which is over the maximum, so the change
                                // fails. With 15 zones it passes.
                                if (link.GetAssignedZones().Count + 1 > device.GetMaximumZoneCountOnEachLoop())
                                {
                                    SetTokenReplacementValues(link.LinkInfo.LinkType);
                                    valid = false;
                                }
                            }
                        }
                    }
                }
            }

            return valid;
        }

        #region Private Methods
        /// <summary>
        /// The constructors are private, so every rule instance is built through these factories.
        /// This one builds a rule that is checked against a command on a domain object type.
        /// </summary>
        internal static MaxZonesPerLoopRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxZonesPerLoopRule(commandType, domainObjectType, errorMessageStringKey);
        }
        /// <summary>
        /// Builds a rule that is checked when the named property of the domain object type changes.
        /// </summary>
        internal static MaxZonesPerLoopRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MaxZonesPerLoopRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Validate MaxZonesPerLoop rule for SWL Movement from one are to another.
        /// </summary>
        /// <param name="targetArea"></param>
        /// <param name="switchLeg"></param>
        /// <returns></returns>
        private bool ValidateForSWLMovement(Area targetArea, SwitchLeg switchLeg)
        {
            // true if switch leg can be assigned to the zone of same fixture, false otherwise.
            //Check if there's a zone before. If so, check the link limit, else create a new zone and check the link limit again.
            Zone zoneWithSameFixture = targetArea.GetZoneWithSameFixture(switchLeg);
            // When the target area already has a zone with the same fixture, the switch leg would
            // join that zone, so the count is checked with that zone as the target.
            if (zoneWithSameFixture != null)
            {
                return Validate16ZonesPerLink(switchLeg.AssociatedBallastLink, switchLeg, zoneWithSameFixture);
            }
            else
            {
                // With no matching zone in the target area, the switch leg might need a new zone
                // on its current link.
                return ValidateIfNewZoneCanBeCreated(switchLeg.AssociatedBallastLink, switchLeg);
            }
        }

        /// <summary>
        /// Validate MaxZonesPerLoop rule for SWL Movement from one are to another.
        /// </summary>
        /// <param name="targetArea"></param>
        /// <param name="switchLegs"></param>
        /// <returns></returns>
        private bool ValidateForMultiSWLMovement(Area targetArea, IEnumerable<SwitchLeg> switchLegs)
        {
            // Switch legs whose load type does not support zoning are removed first. The result is
            // fixed in a list, so the later Contains checks all see the same set.
            switchLegs = switchLegs.Where(swl => swl.LoadType.DoesLoadTypeSupportZoning()).ToList();
            foreach (var switchLegsGroupedByLink in switchLegs.GroupBy(swl => swl.AssociatedBallastLink))
            {
                //Check for 16 link
                if (switchLegsGroupedByLink.Key != null && switchLegsGroupedByLink.Key.LinkInfo.LinkType.IsDaliLink())
                {
                    Link link = switchLegsGroupedByLink.Key;
                    //availableZones will store all the new zones after movement that are not yet added into the target area.
                    List<Zone> availableZones = new List<Zone>();
                    // Holds the fixture groups and single fixtures already counted, so several
                    // moving switch legs that share one group or fixture add only one new zone.
                    List<ProjectDomainObjectBase> fixturesAlreadyProcessed = new List<ProjectDomainObjectBase>();
                    int countForZonesWillBeAdded = 0;

                    // Switch legs are grouped by their current zone. Unzoned switch legs form one
                    // group with a null key.
                    foreach (var swlsGroupedByZone in switchLegsGroupedByLink.GroupBy(swl => swl.AssociatedZone))
                    {
                        int count = 0;
                        // True when the zone is not null and every switch leg in it, on any link,
                        // is among those moving. In that case the whole zone moves with them.
                        bool allUngroupedSwitchLegsInSameZone = swlsGroupedByZone.Key != null && swlsGroupedByZone.Key.GetAssignedSwitchLegs().All(s => switchLegs.Contains(s));
                        foreach (var swl in swlsGroupedByZone)
                        {
                            // When the area is null, targetZone is null for every switch leg, so
                            // each one goes down the new-zone path.
                            Zone targetZone = targetArea?.GetZoneWithSameFixture(swl);
                            // An existing zone in the target area is recorded once. Zones already
                            // on the link are removed from this list after the loop.
                            if (targetZone != null && !availableZones.Contains(targetZone))                            //target area already contain 
                            {
                                availableZones.Add(targetZone);
                            }
                            else if (targetZone == null)      //if zone with same fixture doesn't exist in area, this will be new zone to add in area
                            {
                                ControlType controlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(swl.LoadType);
                                // When every fixture of the switch leg belongs to a fixture group
                                // whose fixtures all share its control type, each group not yet
                                // counted adds one zone. Otherwise the switch leg adds one zone,
                                // unless one of its fixtures was already counted.
                                if (swl.AssignedFixture.All(fix => fix.AssociatedFixtureGroup != null && fix.AssociatedFixtureGroup.ObservableAssignedFixtures.All(fixtures => LoadTypeReference.Instance.GetControlTypeForGivenLoadType(fixtures.LoadType) == controlType)))
                                {
                                    foreach (FixtureGroup fixtureGroup in swl.AssignedFixture.Select(fix => fix.AssociatedFixtureGroup))
                                    {
                                        if (!fixturesAlreadyProcessed.Contains(fixtureGroup))
                                        {
                                            count++;
                                            fixturesAlreadyProcessed.Add(fixtureGroup);
                                        }
                                    }
                                }
                                else if (!swl.AssignedFixture.Any(fix => fixturesAlreadyProcessed.Contains(fix)))//if it is already processed if it is one fixture, don't process it
                                {
                                    count++;
                                    fixturesAlreadyProcessed.AddRange(swl.AssignedFixture);
                                }
                            }
                        }
                        //now if all switchleg Assigned on the zone are being copied, then that zone will also be copied ,
                        //Since that zone will be copied so it doesn't need to reassigned.
                        if (allUngroupedSwitchLegsInSameZone && count == 0 ||
                            !allUngroupedSwitchLegsInSameZone && swlsGroupedByZone.Key != null && swlsGroupedByZone.Key.GetAssignedSwitchLegs().Where(swl => swl.AssociatedBallastLink == link)
                                                    .All(swl => swlsGroupedByZone.Contains(swl)))
                        {
                            // A zone whose switch legs on this link all move together keeps its
                            // own slot, so that slot is taken off the count. For example, zone Z
                            // has switch legs A and B on link L and C elsewhere, and A and B with
                            // different fixtures move: count goes from 2 to 1. When the whole zone
                            // moves and nothing was counted, count becomes -1.
                            count--;
                        }
                        // When the whole zone moves, its switch legs are taken to stay grouped
                        // together, so any positive count is reset. For example, a whole zone with
                        // 2 counted switch legs adds 0.
                        if (allUngroupedSwitchLegsInSameZone && count > 0)
                            count = 0;//since it's allUngroupedSwitchLegsInSameZone, all fixture inside will be grouped before hand and count is 1 . No action needed
                        countForZonesWillBeAdded += count;
                    }

                    //Get unique zones from new switch legs with different zones
                    availableZones = availableZones.Except(link.GetAssignedZones()).ToList();

                    // Existing target zones that are not yet on the link each add one zone. The
                    // sum can end up at zero or below because of the decrements above.
                    countForZonesWillBeAdded += availableZones.Count;
                    // When the net count is zero or below, the device limit is not looked up at
                    // all for this link.
                    if (countForZonesWillBeAdded > 0)
                    {
                        EnclosureDevice device = link.GetOwnerLinkNode().BelridorParent as EnclosureDevice;
                        // For example, 15 zones on the link plus 2 new ones is 17, which is over a
                        // maximum of 16. The move is blocked, and no further links are checked.
                        if (device != null && link.GetAssignedZones().Count + countForZonesWillBeAdded > device.GetMaximumZoneCountOnEachLoop())
                        {
                            SetTokenReplacementValues(link.LinkInfo.LinkType);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Validate MaxZonesPerLoop rule for SWL Movement with target zone.
        /// </summary>
        /// <param name="switchLegs"></param>
        /// <param name="targetZone"></param>
        /// <returns></returns>
        private bool ValidateForMultiSWL(IEnumerable<SwitchLeg> switchLegs, Zone targetZone)
        {
            switchLegs = switchLegs.Where(swl => swl.LoadType.DoesLoadTypeSupportZoning()).ToList();
            // A link that already carries the target zone is skipped, because joining a zone that
            // is already on the link adds nothing to it.
            foreach (var switchLegsGroupedByLink in switchLegs.GroupBy(swl => swl.AssociatedBallastLink))
            {
                //Check for 16 link
                if (switchLegsGroupedByLink.Key != null && switchLegsGroupedByLink.Key.LinkInfo.LinkType.IsDaliLink()
                    && !switchLegsGroupedByLink.Key.GetAssignedZones().Contains(targetZone))
                {
                    Link link = switchLegsGroupedByLink.Key;

                    EnclosureDevice device = link.GetOwnerLinkNode().BelridorParent as EnclosureDevice;
                    // Counts the distinct zones of the switch legs that stay on the link once the
                    // moving ones leave, with no zone counting as one value, and then adds one for
                    // the target zone. For example, 16 remaining zones plus 1 is 17, which is over
                    // a maximum of 16, so the move fails.
                    if (device != null)
                    {
                        //Number of zones that will be assigned in target zone from these switch legs
                        int countAssignedzones = switchLegsGroupedByLink.Key.GetAssignedSwitchLegsOnLink(true).
                            Except(switchLegs).Select(swl => swl.AssociatedZone).Distinct().Count();

                        //Check if the new zones go over the max count
                        if (countAssignedzones + 1 > device.GetMaximumZoneCountOnEachLoop())
                        {
                            SetTokenReplacementValues(link.LinkInfo.LinkType);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Validate when zone is assigned to link to check if the rule is not broken.
        /// </summary>
        /// <param name="assignToLinkCommand"></param> 
        /// <returns></returns>
        private bool ValidateRuleForLinkAssignmentOfZone(AssignToLinkCommand assignToLinkCommand)
        {
            bool valid = true;
            if (assignToLinkCommand != null)
            {
                Link link = assignToLinkCommand.Link;
                // Starts from every zone on the link, then leaves out those at the command's
                // AddressOnLink, because a zone at that address is taken as already counted.
                int actualZonesCount = link.GetAssignedZones().Count;

                //Subtract zones count those are already assigned in case of load balancing
                foreach (var zone in link.GetAssignedZones())
                {
                    if (zone.AddressOnLink == assignToLinkCommand.AddressOnLink)
                    {
                        actualZonesCount--;
                    }
                }

                // The owner of the link is cast straight to EnclosureDevice here, unlike the other
                // helpers, which use an as-cast with a null check.
                EnclosureDevice ecd = (EnclosureDevice)link.GetOwnerLinkNode().BelridorParent;

                //If we are assigning a new zone to the link, the count should be within the device capability
                if (actualZonesCount == ecd.GetMaximumZoneCountOnEachLoop())
                {
                    // The link type is written into the message only when LinkInfo is present.
                    // Without it, the token array keeps whatever value it already held.
                    if (link.LinkInfo != null)
                    {
                        SetTokenReplacementValues(link.LinkInfo.LinkType);
                    }
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// Validate when 
        /// hen a switch leg is assigned to a zone, or if switch leg is removed from zone, to check if the rule is not broken.
        /// </summary>
        /// <param name="switchLeg"></param>
        /// <param name="zone"></param>
        /// <returns></returns>
        private bool ValidateRuleForSwitchLegAssignmentToZone(SwitchLeg switchLeg, Zone zone)
        {
            bool valid = true;

            // The link is found through the controller the switch leg is assigned to, then the
            // parent device's link node on the communications master device. A switch leg without
            // a controller passes.
            if (switchLeg != null && switchLeg.ZonableControllerAssignedTo != null)
            {
                DomainDeviceBase domainDevice = switchLeg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;

                // When the device has no such link node, or the node is not assigned to a link,
                // there is no link to limit and the assignment passes.
                if (domainDevice.LinkNodeOnCommunicationsMasterDevice != null && domainDevice.LinkNodeOnCommunicationsMasterDevice.LinkAssignedTo != null)
                {
                    Link link = domainDevice.LinkNodeOnCommunicationsMasterDevice.LinkAssignedTo;
                    valid = Validate16ZonesPerLink(link, switchLeg, zone);
                }
            }

            return valid;
        }

        /// <summary>
        /// Validate if switch leg will create new zone or not
        /// </summary>
        /// <param name="link"></param>
        /// <param name="switchLeg"></param>
        /// <returns></returns>
        private bool ValidateIfNewZoneCanBeCreated(Link link, SwitchLeg switchLeg)
        {
            bool valid = true;
            EnclosureDevice device = link.GetOwnerLinkNode().BelridorParent as EnclosureDevice;
            // Counts the switch legs on the link that are in the same zone as this one. When this
            // switch leg has no zone, this counts every unzoned switch leg on the link.
            int countSwitchLegsInSameZone = link.GetAssignedSwitchLegsOnLink(true).Count(swl => swl.AssociatedZone == switchLeg.AssociatedZone);

            if (link.LinkInfo.LinkType.IsDaliLink() && device != null)
            {
                // A new zone is needed when the switch leg shares its zone with other switch legs
                // on the link, or has no zone at all. A switch leg alone in its zone takes that
                // zone along, which adds nothing.
                if (countSwitchLegsInSameZone > 1 || switchLeg.AssociatedZone == null)
                {
                    // This uses >=, so a link already at or above the maximum blocks the new zone.
                    // For example, a link with 16 zones and a maximum of 16 fails.
                    if (link.GetAssignedZones().Count >= device.GetMaximumZoneCountOnEachLoop())
                    {
                        SetTokenReplacementValues(link.LinkInfo.LinkType);
                        valid = false;
                    }
                }
            }
            return valid;
        }

        /// <summary>
        /// Validate if on the link, there are not 16 zones before adding a switch leg to a different zone
        /// </summary>
        /// <param name="link"></param>
        /// <param name="switchLeg"></param>
        /// <param name="zone">assign switchleg to this zone. If this is null, switchleg will be assinged in new zone</param>
        /// <returns></returns>
        private bool Validate16ZonesPerLink(Link link, SwitchLeg switchLeg, Zone zone)
        {
            bool valid = true;
            // This calls the same IsDaliLink extension as the other helpers, written out with its
            // full name.
            if (Belridor.Gulliver.InfoObjects.ModelInfo.LinkTypeExtensionMethods.IsDaliLink(link.LinkInfo.LinkType))
            {
                EnclosureDevice ecd = link.GetOwnerLinkNode().BelridorParent as EnclosureDevice;
                List<Zone> zonesWillBeAdded = new List<Zone>();//common zones of selected switchLeg and link
                // With no zone given, the zones the switch leg would bring are worked out from its
                // own zone or from the groups it belongs to.
                if (zone == null) //if zone is null it means user is pasting angle bracket switchleg which will be assigned to new zone.
                {
                    // Adds up NumberOfSwitchLegControllers across every controller list of every
                    // ballast info on the switch leg.
                    int totalSwitchcontroller = switchLeg.BallastInfo.SelectMany(bi => bi.SwitchLegControllerInfoList).Sum(swlc => (int)swlc.NumberOfSwitchLegControllers);
                    if (totalSwitchcontroller > 1 && switchLeg.GetAssociatedSwitchLegGroups().Any())
                    {
                        // Takes the switch legs of its groups that share its first ballast info
                        // and have no controller yet. The distinct zones of the first
                        // totalSwitchcontroller of them are counted. For example, with a total of
                        // 3 and five matching switch legs, only the first three switch legs' zones
                        // are used.
                        IEnumerable<SwitchLeg> associatedSwitchLegs = switchLeg.GetAssociatedSwitchLegGroups().SelectMany(swlg => swlg.GetAssociatedSwitchLegs()).Where(swl => swl.BallastInfo.Contains(switchLeg.BallastInfo.First()) && swl.ZonableControllerAssignedTo == null);
                        zonesWillBeAdded.AddRange(associatedSwitchLegs.Take(totalSwitchcontroller).Select(swl => swl.AssociatedZone).Distinct());
                    }
                    else if (switchLeg.AssociatedZone != null)  //if switchleg is assigned to any zone then that same zone will be assigned
                        zonesWillBeAdded.Add(switchLeg.AssociatedZone);
                }
                else if (zone != switchLeg.AssociatedZone) //if passed zone and switchleg zone is same no need to check anything.
                {
                    zonesWillBeAdded.Add(zone);
                }

                // Zones already on the link as non-shade zones are removed, since they add
                // nothing. The total below still starts from all zones assigned to the link.
                zonesWillBeAdded = zonesWillBeAdded.Except(link.GetAssignedNonShadeZones()).ToList(); //common zones between, return these zones.
                // For example, 15 assigned zones plus 2 new ones is 17, which is over a maximum of
                // 16. The link type token is set before deciding whether this case fails.
                if (ecd != null && link.GetAssignedZones().Count + zonesWillBeAdded.Count > ecd.GetMaximumZoneCountOnEachLoop())
                {
                    SetTokenReplacementValues(link.LinkInfo.LinkType);
                    // With no zone given, going over the maximum always fails.
                    if (zone == null)
                    {
                        valid = false;
                    }
                    else if (zone != switchLeg.AssociatedZone)
                    {
                        // A switch leg with no zone, moving to a zone that is not already on the
                        // link, adds a zone, so the assignment fails.
                        if (switchLeg.AssociatedZone == null && !link.GetAssignedNonShadeZones().Contains(zone))
                        {
                            valid = false;
                        }
                        else if (link.GetAssignedSwitchLegsOnLink(true).Count(p => p.AssociatedZone == switchLeg.AssociatedZone) > 1 && !link.GetAssignedNonShadeZones().Contains(zone))
                        {
                            // When the current zone of the switch leg keeps other switch legs on
                            // the link, that zone stays, so moving to a zone not on the link adds
                            // one. A switch leg alone in its zone frees that zone as it moves, so
                            // it passes.
                            valid = false;
                        }
                    }
                }
            }

            return valid;
        }

        private void SetTokenReplacementValues(LinkType linkType)
        {
            // Replaces the token array with the string that BelridorEnum.GetValueString gives for
            // the link type. This is the one value the error message receives.
            tokenReplacementValues = new object[] { BelridorEnum.GetValueString(linkType, null) };
        }
        #endregion
    }
}
