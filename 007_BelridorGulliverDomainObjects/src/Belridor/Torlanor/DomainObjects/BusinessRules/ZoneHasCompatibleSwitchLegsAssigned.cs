/*
 * Pre-validation rule that rejects commands or property edits which would leave a zone holding
 * loads that cannot be controlled together. Both ValidateRule overrides work out which zone is
 * affected and which load type is about to enter it, then call a shared chain of checks.
 * CheckControlTypeCompatibility always runs first. Unlinked zones then get
 * CheckLinearNonLinearLoadTypeCompatibility. Zones addressed on a link, or driven by a local zone
 * control whose first switch leg is on a link, go to CheckLoadTypeCompatibility instead. That
 * method accepts smart zones whose ballast interface still fits and otherwise falls to
 * VerifyLoadTypes, which demands a matching load family. Most rejections are raised by throwing
 * PreValidationException with a toast error code, so a true result often only means that nothing
 * was thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// The constructors are private, so instances come only from the Create factories. Both
    /// factories set the same toast error code; one binds the rule to a command type, the other to
    /// a property name that the property overload later reads back through PropertyName.
    /// </summary>
    internal class ZoneHasCompatibleSwitchLegsAssigned : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The base constructor takes commandType before domainObjectType, the reverse of this
        /// constructor's parameter order, so the arguments are swapped on purpose when passed on.
        /// </summary>
        private ZoneHasCompatibleSwitchLegsAssigned(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Failures reported by the base class through this field use the same toast error code
            // that the exceptions thrown below attach explicitly.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME;
        }

        /// <summary>
        /// A rule built this way is checked by ValidateRule(IDomainObject, object), which compares
        /// PropertyName against "AssignedFixture", "LoadType" and the fixture dimension names.
        /// </summary>
        private ZoneHasCompatibleSwitchLegsAssigned(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
        : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Matches the command-bound constructor, so both kinds of rule report errors the same
            // way.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME;
        }

        /// <summary>
        /// [MR-188844] [2015/11/15] [AS-470]
        /// Replaced static field "ZoneHasCompatibleSwitchLegs" to function, because a static field initialized before <see cref="Belridor.Gulliver.DomainObjects.DomainObjectFactory"/> registers its
        /// reflect assembly, so <see cref="Type"/> argument such as "typeof(AssignItemCommand)" will throw exception "Cannot find type."
        /// </summary>
        /// <returns>ZoneHasCompatibleSwitchLegsAssigned</returns>
        public static ZoneHasCompatibleSwitchLegsAssigned
        Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // The arguments pass straight through to the private command-bound constructor.
            return new ZoneHasCompatibleSwitchLegsAssigned(domainObjectType, commandType, errorMessageStringKey);
        }

        public static ZoneHasCompatibleSwitchLegsAssigned
        Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // The arguments pass straight through to the private property-bound constructor.
            return new ZoneHasCompatibleSwitchLegsAssigned(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Dispatches on the runtime command type, and the first matching branch wins. A command
        /// that matches no branch returns true at the end, as does any branch that finds nothing to
        /// check. Rejections mostly reach the caller as PreValidationException rather than as
        /// false.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Stays null unless the target is a Zone or a branch reads the zone from the command.
            // The AssignToLink and UpdateAssignedFixture branches use the value set here.
            Zone zone = null;
            // Set only on paths that call CheckLoadTypeCompatibility, where it feeds the
            // ballast-interface lookups and the non-dimmed exemption in VerifyLoadTypes.
            Link link = null;

            // For most commands the target is the zone receiving items. Fixture and FixtureGroup
            // targets are handled by their own branches.
            if (target is Zone)
            {
                zone = (Zone)target;
            }
            // Read only in the branch that moves switch legs without a target zone, where it holds
            // each leg's control type for comparison with the first.
            ControlType controlType = ControlType.NotApplicable;

            // *
            // * The following block will compare the existing zone with the zonable getting added in
            // *
            // Assignment on zone with fixture
            if (command is AssignItemCommand)
            {
                // The command's Child is the item being assigned to the target.
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                // Zone targets receive zonables or zone control UIs; Fixture targets receive
                // fixture assignments, handled further down.
                if (target is Zone)
                {
                    // The child is tested as a zonable first, so the control UI branch only runs
                    // when the child is not an IZonable.
                    IZonable zonableObject = assignItemCommand.Child as IZonable;
                    // Used only when the child is not a zonable, to cover assigning a control UI
                    // to a zone that already holds several switch legs.
                    ZoneControlUI zoneControlUIObj = assignItemCommand.Child as ZoneControlUI;
                    // Any zonable, including emitters, enters here and always returns from this
                    // block.
                    if (zonableObject != null)
                    {
                        // A switch leg takes the link path when the zone has a link address, or
                        // when its first control UI is local and its first switch leg is on a
                        // link. Other zonables, and switch legs bound for unlinked zones, fall
                        // through to the control-type check.
                        SwitchLeg switchLeg = zonableObject as SwitchLeg;
                        // If switchleg is assigning to a load controller scenario
                        if (switchLeg != null && (zone.AddressOnLink != null
                            || zone.GetAssignedZoneControlUIs().Count > 0 && !zone.GetAssignedZoneControlUIs()[0].IsRemoteZone && zone.GetAssignedSwitchLegs().Any() && zone.GetAssignedSwitchLegs().First().IsAssignedToLink))
                        {
                            // The link is read from the enclosure device that owns the controller
                            // of the zone's first switch leg, so every switch leg in a linked zone
                            // is treated as sharing that link.
                            link = (zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent as EnclosureDevice).LinkToCommunicationsMasterDevice;
                            // The incoming switch leg is passed so its first fixture's ballast
                            // interface can be compared, and the zone itself is passed as
                            // existingZone for the ballast lookup.
                            return CheckLoadTypeCompatibility(link, zone, switchLeg.LoadType, I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_WITH_NON_DIM_NON_DALI_DT8_TSERIES_EMITTER_OR_INVALID_LINEAR_NONLINEAR_MIXING_SMART_EMITTER, false, switchLeg, zone);
                        }

                        // The load type comes from the zonable's first associated fixture; any
                        // further fixtures on the same zonable are not consulted.
                        LoadType loadTypeToAssign = zonableObject.GetAssociatedFixtures().First().LoadType;
                        // CheckControlTypeCompatibility throws on any mismatch, so when no
                        // exception is raised this value is true.
                        bool controlTypeValid = CheckControlTypeCompatibility(zone, loadTypeToAssign);
                        // If Control type is compatible, verify for linear compatibility
                        if (controlTypeValid)
                        {
                            // This check only throws and returns nothing, so a linear/non-linear
                            // mix reaches the caller as an exception.
                            CheckLinearNonLinearLoadTypeCompatibility(zone, loadTypeToAssign);
                        }
                        // Ends the zonable case. The control UI case below is never reached for a
                        // zonable child.
                        return controlTypeValid;
                    }
                    // Assignment of occupancy group control ui to zone
                    else if (zoneControlUIObj != null
                        && zone.GetAssignedSwitchLegs().Count() > 1
                        && !zoneControlUIObj.IsRemoteZone)
                    {
                        //Allowing zone control ui to be assigned to multiple emitters if the existing SwitchLegs on the Zone are not smart.
                        var ballastLinkNode = ((DomainDeviceBase)zoneControlUIObj.BelridorParent).ChildLinkNodes.FirstOrDefault(ln => ln.LinkNodeInfo.IsLinkOwner && ln.LinkType.IsLinkTypeBallast());
                        // Only a control UI whose parent device owns a ballast link is checked.
                        // Without such a link node this branch falls through to the final return
                        // true.
                        if (ballastLinkNode != null)
                        {
                            // The ballast link assigned to that node becomes the link used for the
                            // ballast lookup and the non-dimmed exemption.
                            link = ballastLinkNode.LinkAssignedTo;
                            //Check to see if any of the SwitchLegs on the Zone are smartSwitchLeg, if true then no BallastInterfaceFixtureADialog needs to be shown
                            var ballastInterfaceResults = Singleton<BallastInterfaceDataManager>.Instance.GetBallastInterfaceResults(zone,zoneControlUIObj);
                            // Any ballast-interface result for this zone and control UI is taken
                            // as enough, and the load types are not compared.
                            if (ballastInterfaceResults!=null && ballastInterfaceResults.Count > 0)
                            {
                                // Accepted on the ballast-interface result alone, without
                                // control-type or load-family checks.
                                return true;
                            }
                            // The first switch leg stands for the zone. VerifyLoadTypes then
                            // compares its load type against every assigned switch leg.
                            SwitchLeg switchLeg = zone.GetAssignedSwitchLegs().First();
                            // newSwitchLeg is null here, so the user-defined fixture test inside
                            // is skipped. The zone the control UI currently serves is passed as
                            // existingZone.
                            return CheckLoadTypeCompatibility(link,zone, switchLeg.LoadType, I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_WITH_NON_DIM_NON_DALI_DT8_TSERIES_EMITTER_OR_INVALID_LINEAR_NONLINEAR_MIXING, false, null, zoneControlUIObj.AssignedZone);
                        }
                    }
                }

                // Assignment of Fixture to Switchleg
                else if (target is Fixture)
                {
                    // Assigning a fixture into a switch leg: the fixture is the target and the
                    // child's parent is the receiving switch leg.
                    Fixture fixture = (Fixture)target;
                    // The as-cast yields null when the child's parent is not a switch leg, and the
                    // branch then does nothing.
                    SwitchLeg addedSwitchLeg = assignItemCommand.Child.BelridorParent as SwitchLeg;

                    // A switch leg alone in its zone has nothing to conflict with, so only zones
                    // with two or more switch legs are checked.
                    if (addedSwitchLeg != null && addedSwitchLeg.AssociatedZone != null && addedSwitchLeg.AssociatedZone.GetAssignedSwitchLegs().Count() > 1)
                    {
                        // The fixture's own load type is what would enter the zone through the
                        // receiving switch leg.
                        var loadTypeToAssign = fixture.LoadType;

                        // Same link test as for a switch leg assigned to a zone, applied to the
                        // receiving switch leg's zone. Unlinked zones fall through to return true.
                        if (addedSwitchLeg.AssociatedZone.AddressOnLink != null || (addedSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs().Count > 0 && !addedSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs()[0].IsRemoteZone && addedSwitchLeg.AssociatedZone.GetAssignedSwitchLegs().First().IsAssignedToLink))
                        {
                            // The link comes from the enclosure of the controller of the zone's
                            // first switch leg, not from the receiving switch leg.
                            link = ((EnclosureDevice)(addedSwitchLeg.AssociatedZone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent)).LinkToCommunicationsMasterDevice;

                            /*
                            * Last parameter is true always coz of below scenario
                            * For Ex: More than 1 switchleg, Zone has a switchleg with fixture assigned , when we assign another fixture to 2nd switchleg
                            * We dont know if its smartEmitter or an Emitter as each fixture has 3 versions of 1 smart, 1 dumb and 1 dumb hand off smartEmitter
                            * we cannot deduce if it’s a smart one if there is one switchleg with a fixture in the zone. 
                            * we default here as upgrade from dumb to smart. If the fixture which gets assigned is smart Smart Dumb, LinkCapable... The new switchleg
                            * alone is assigned to assigned to the zone together without the rest of the switchlegs.
                            */

                            return CheckLoadTypeCompatibility(link, addedSwitchLeg.AssociatedZone, loadTypeToAssign, this.errorMessageStringKey, true, fixture);
                        }
                    }
                }
            }

            // Assignment of Link
            else if (command is AssignToLinkCommand)
            {
                // A zone without switch legs can take any link address without checks.
                if (zone.GetAssignedSwitchLegs().Any())
                {
                    // The command supplies the target link and the address on it.
                    AssignToLinkCommand assignToLinkCommand = command as AssignToLinkCommand;
                    // Address 0, or one higher than the count of non-shade zones on the link,
                    // leaves existingZone null. For example, address 3 on a link with five such
                    // zones selects index 2, the third zone.
                    int addressOnLink = Convert.ToInt32(assignToLinkCommand.AddressOnLink);
                    // Null here means no zone already occupies the requested address.
                    Zone existingZone = null;
                    // Shade zones are excluded, so the address is matched against the non-shade
                    // zones only.
                    var zonesOfLink = assignToLinkCommand.Link.GetAssignedNonShadeZones();
                    // The guard keeps the index within range. Converting the address is 1-based,
                    // so the list index is one lower.
                    if (addressOnLink > 0 && zonesOfLink != null && zonesOfLink.Count >= addressOnLink)
                        existingZone = zonesOfLink[addressOnLink - 1];
                    //If BallastInterface can be for a smartEmitter. Then no need to check for the LoadType compatibility as they are already BallastInterface compatible 
                    var ballastInterfaceResults = Singleton<BallastInterfaceDataManager>.Instance.GetBallastInterfaceResults(zone,existingZone,assignToLinkCommand.Link, true);
                    // The trailing true is passed through to the manager's lookup. Any result
                    // means the two zones' loads share a ballast interface on this link, and the
                    // move is accepted without load-type checks.
                    if (ballastInterfaceResults!=null && ballastInterfaceResults.Count > 0)
                    {
                        // Accepted without control-type or load-family checks, because a
                        // ballast-interface result was found.
                        return true;
                    }
                    // The first switch leg's load type represents the zone being moved onto the
                    // link.
                    SwitchLeg switchLeg = zone.GetAssignedSwitchLegs().First();
                    // The possibly null existingZone is passed so the ballast lookup inside
                    // considers the zone already at the target address.
                    return CheckLoadTypeCompatibility(((AssignToLinkCommand)command).Link, zone, switchLeg.LoadType, I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_WITH_NON_DIM_NON_DALI_DT8_TSERIES_EMITTER_OR_INVALID_LINEAR_NONLINEAR_MIXING, false, switchLeg, existingZone);
                }
            }


            // *
            // * The following block will compare the new zonable to be added to a zone with the existing zone
            // *
            else if (command is AddNewSwitchLegAndAssignToZoneCommand)
            {
                // command.CommandParameters[0] is zone
                zone = ((object[])command.CommandParameters)[0] as Zone;
                // The switch leg does not exist yet, so its load type comes from the command
                // instead of from a fixture.
                var loadType = ((AddNewSwitchLegAndAssignToZoneCommand)command).LoadType;
                // Same link test as the other branches, evaluated on the zone from the command
                // parameters.
                if (zone.AddressOnLink != null || (zone.GetAssignedZoneControlUIs().Count > 0 && !zone.GetAssignedZoneControlUIs()[0].IsRemoteZone && zone.GetAssignedSwitchLegs().First().IsAssignedToLink))
                {
                    // The link is taken from the enclosure of the controller of the zone's first
                    // existing switch leg, which the new switch leg will join.
                    link = (zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent as EnclosureDevice).LinkToCommunicationsMasterDevice;
                    /*
                    * Last parameter is true always coz of below scenario
                    * For Ex: More than 1 switchleg, Zone has a switchleg with fixture assigned , when we assign another fixture to 2nd switchleg
                    * We dont know if its smartEmitter or an Emitter as each fixture has 3 versions of 1 smart, 1 dumb and 1 dumb hand off smartEmitter
                    * we cannot deduce if it’s a smart one if there is one switchleg with a fixture in the zone. 
                    * we default here as upgrade from dumb to smart. If the fixture which gets assigned is smart Smart Dumb, LinkCapable... The new switchleg
                    * alone is assigned to assigned to the zone together without the rest of the switchlegs.
                    */
                    return CheckLoadTypeCompatibility(link, zone, loadType, I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_WITH_NON_DIM_NON_DALI_DT8_TSERIES_EMITTER_OR_INVALID_LINEAR_NONLINEAR_MIXING_SMART_EMITTER, false, null);
                }

                // An unlinked zone follows the same two-step check as an assignment of a zonable.
                bool controlTypeValid = CheckControlTypeCompatibility(zone, loadType);
                // If Control type is compatible, verify for linear compatibility
                if (controlTypeValid)
                {
                    // Throws on a linear/non-linear mix; the result of the control-type check is
                    // returned unchanged.
                    CheckLinearNonLinearLoadTypeCompatibility(zone, loadType);
                }
                // Control-type failures throw, so this returns true whenever nothing was thrown.
                return controlTypeValid;
            }

            // *
            // * The following block will compare the zonable to be moved to different zone with the target zone
            // *
            else if (command is MoveZonablesToZoneCommand)
            {
                // A null zone means the zonables are being moved without a target zone; that case
                // is handled in the else branch.
                zone = (command as MoveZonablesToZoneCommand).Zone;
                // OfType is lazy, so this sequence is re-evaluated each time it is iterated or
                // tested with Any.
                var switchLegs = (command as MoveZonablesToZoneCommand).ListOfZonables.OfType<SwitchLeg>();
                // Moving of Fixture to zone
                if (zone != null)
                {
                    // A linked target zone checks each moved switch leg with the full load-type
                    // rules. Emitters in the list are not checked on this path.
                    if (zone.AddressOnLink != null || (zone.GetAssignedZoneControlUIs().Count > 0 && !zone.GetAssignedZoneControlUIs()[0].IsRemoteZone && zone.GetAssignedSwitchLegs().First().IsAssignedToLink))
                    {
                        // All moved switch legs are compared against the link of the target zone's
                        // first switch leg.
                        link = (zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent as EnclosureDevice).LinkToCommunicationsMasterDevice;
                        // Each switch leg is tested on its own against the zone as it stands, not
                        // against the other moved legs.
                        foreach (var switchleg in switchLegs)
                        {
                            // newAssignedFixture is null, so only control type, the smart ballast
                            // probe and the load family decide.
                            if (!CheckLoadTypeCompatibility(link, zone, switchleg.LoadType, I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_WITH_NON_DIM_NON_DALI_DT8_TSERIES_EMITTER_OR_INVALID_LINEAR_NONLINEAR_MIXING_SMART_EMITTER, false, null))
                            {
                                // Stops at the first incompatible switch leg, although most
                                // failures throw inside the call first.
                                return false;
                            }
                        }
                        // Reached when every moved switch leg passed, or when the list held none.
                        return true;
                    }


                    // When the list holds neither switch legs nor emitters, both loops are skipped
                    // and this false is returned.
                    bool controlTypeValid = false;
                    // Validate switchlegs in the zonables list
                    foreach (var switchleg in switchLegs)
                    {
                        // Each moved switch leg is compared with the zone's existing contents, not
                        // with the other moved items.
                        controlTypeValid = CheckControlTypeCompatibility(zone, switchleg.LoadType);
                        // If Control type is not valid then return it
                        if (!controlTypeValid)
                        {
                            // Leaves the switch-leg loop with false. The emitter loop below still
                            // runs afterwards.
                            break;
                        }
                        // Verify for linear compatibility
                        CheckLinearNonLinearLoadTypeCompatibility(zone, switchleg.LoadType);
                    }

                    // The result is the value left by the last check that ran, across both loops.
                    foreach (var emitter in (command as MoveZonablesToZoneCommand).ListOfZonables.OfType<Emitter>())
                    {
                        // An emitter is judged by its first associated fixture's load type.
                        controlTypeValid = CheckControlTypeCompatibility(zone, emitter.GetAssociatedFixtures().First().LoadType);

                        // If Control type is not valid, then return it.
                        if (!controlTypeValid)
                        {
                            // Stops the emitter loop at the first incompatible emitter.
                            break;
                        }
                        // NOTE :Dont have to check linear compatibility for emitters
                    }
                    // Control-type mismatches throw, so a false here comes only from an empty
                    // list.
                    return controlTypeValid;
                }
                else
                {
                    // With no target zone, the moved switch legs are checked against each other
                    // only.
                    if (switchLegs.Any())
                    {
                        // A list that mixes emitters and switch legs is rejected outright, before
                        // any load type is read.
                        if ((command as MoveZonablesToZoneCommand).ListOfZonables.OfType<Emitter>().Any())
                        {
                            // Emitter and SwitchLeg cannot be part of zonables list to move to another zone
                            throw new PreValidationException(I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_CANNOT_HAVE_SWITCHLEG_EMITTER_MIXED_CONTROLS, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                        }
                        // Materialised so the first element can be indexed and the same list
                        // reused for the linear check.
                        var switchLegList = switchLegs.ToList();
                        // The first switch leg's control type is the reference. For example, legs
                        // with control types A, A, B return false at the third leg.
                        ControlType existingZoneControlType = Belridor.Gulliver.InfoObjects.ReferenceInfo.LoadTypeReference.Instance.GetControlTypeForGivenLoadType(switchLegList[0].LoadType);
                        // The first leg is compared with itself, which always matches.
                        foreach (var item in switchLegList)
                        {
                            // The control type is looked up from the leg's load type through the
                            // reference table.
                            controlType = Belridor.Gulliver.InfoObjects.ReferenceInfo.LoadTypeReference.Instance.GetControlTypeForGivenLoadType(item.LoadType);
                            // Any leg whose control type differs from the first leg's ends the
                            // check.
                            if (existingZoneControlType != controlType)
                            {
                                // This mismatch returns false without throwing, unlike
                                // control-type failures inside CheckControlTypeCompatibility.
                                return false;
                            }
                        }
                        // Verify for linear compatibility
                        CheckSwitchLegsContainLinearNonLinearLoads(switchLegList);
                    }
                }
            }

            /* 
             * In case of replacing an assigned fixture from zone
             * 1) If its a non daliAutomatic Fixture with user selected zone for fixture group replacement
             *      OR
             *    If its a daliAutomatic Fixture replacement then do not show error
             * 2) If in user selected replacement zone when splitting zone: 
             *       a) User selected No, then fixture assignments which need to be updated under same zone
             *             will be checked if they creates LUNET issue. This is handled by passing fixture assignments which are 
             *             ready for update (GetFixtureAssignmentsToUpdateForAssignedFixture()) to same validate method
             *       b) User selected Yes, then creates new zone with fixture assignments and for lunet issue,
             *             GetGraphicalDomainObjectsReadyForUpdate is used and this returns graphical objects 
             *             and there fixture assignments and passer to method ShouldCreateNewZoneWhileReplaceFixture
             */
            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                // Each mapping entry pairs a zone with the switch legs in it whose fixture is
                // being replaced.
                UpdateMultiZoneFixtureAssignmentCommand updateFixtureCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
                // The entry's value enumerates those switch legs directly, so the entry serves
                // both as the key holder and as the list of affected legs.
                foreach (var pair in updateFixtureCommand.ZoneToSwitchLegsMapping)
                {
                    // Assigns the shared zone variable, which only this loop reads in this branch.
                    zone = pair.Key;
                    // Entries without a zone are skipped.
                    if (zone != null)
                    {
                        // Replacements that will split the affected switch legs into a new zone
                        // are not checked against the old zone.
                        if (!updateFixtureCommand.ShouldCreateNewZoneWhileReplaceFixture(pair, zone))
                        {
                            // The switch legs that stay unchanged in the zone. Except compares by
                            // the default equality of SwitchLeg.
                            var otherSwitchLegs = zone.GetAssignedSwitchLegs().Except(pair);
                            // Passes unless a linear remaining leg meets a non-linear new load
                            // type, or a non-linear remaining leg meets a linear one. Legs whose
                            // new load type is null are ignored. For example, remaining legs all
                            // linear and every new load type linear passes; one non-linear new
                            // load type fails the first half and throws.
                            if ((!otherSwitchLegs.Any(swlg => swlg.LoadType.IsLinearLoad())
                                || !pair.Any(switchleg => updateFixtureCommand.GetNewLoadType(switchleg) != null && !updateFixtureCommand.GetNewLoadType(switchleg).Value.IsLinearLoad()))
                                && (!otherSwitchLegs.Any(swlg => !swlg.LoadType.IsLinearLoad())
                                || !pair.Any(switchleg => updateFixtureCommand.GetNewLoadType(switchleg) != null && updateFixtureCommand.GetNewLoadType(switchleg).Value.IsLinearLoad())))
                            {
                                // This zone is compatible; the next mapping entry is checked.
                                continue;
                            }
                            // Any linear/non-linear clash throws; there is no false return in this
                            // branch.
                            throw new PreValidationException(I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_WITH_NON_DIM_NON_DALI_DT8_TSERIES_EMITTER_OR_INVALID_LINEAR_NONLINEAR_MIXING_SAME_LOADTYPE, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                        }
                    }
                }
            }

            else if (command is UpdateAssignedFixtureCommand)
            {
                // The replacement target is the zone set from the target earlier in the method.
                UpdateAssignedFixtureCommand updateFixtureCommand = (UpdateAssignedFixtureCommand)command;
                // Stays null unless one of the assignments being updated sits on a linked switch
                // leg.
                SwitchLeg newSwitchLeg = null;
                // Holds the fixture, or the group's first fixture, whose load type and ballast
                // interface represent the replacement.
                Fixture newAssignedFixture = null;
                // Added condition to always allow if fixture is deleted
                if (updateFixtureCommand.NewFixtureObject == null || zone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments()).Count() == 1)
                {
                    // With only one fixture assignment in the whole zone, the replacement has no
                    // other fixture to clash with.
                    return true;
                }

                // Get new fixture object to check linear type
                // NewFixtureObject may always DomainObjectFramework.Fixture or DomainObjectFramework.FixtureGroup
                if (updateFixtureCommand.NewFixtureObject is Belridor.Gulliver.DomainObjects.Fixture)
                    newAssignedFixture = (Belridor.Gulliver.DomainObjects.Fixture)updateFixtureCommand.NewFixtureObject;
                else
                    newAssignedFixture = ((FixtureGroup)updateFixtureCommand.NewFixtureObject).GetAssignedFixtures().First();

                // If its a non daliAutomatic Fixture with user selected zone for fixture group replacement
                // OR if its a daliAutomatic Fixture replacement then do not show error
                if (!updateFixtureCommand.IsCompleteZoneSelectedForReplacement &&
                    !zone.ShouldCreateNewZoneWhileReplaceFixture(updateFixtureCommand.FixtureAssignmentsToUpdate, updateFixtureCommand.NewFixtureObject) &&
                    !zone.ShouldCreateNewZoneWhileReplaceFixture(updateFixtureCommand.GraphicalObjectsToUpdate, updateFixtureCommand.NewFixtureObject))
                {
                    // Takes the first updated assignment whose parent switch leg is on a link.
                    // FirstOrDefault yields null when none is linked, and the branch then returns
                    // true.
                    newSwitchLeg = updateFixtureCommand.FixtureAssignmentsToUpdate.Select(fa => (SwitchLeg)fa.BelridorParent)
                                     .FirstOrDefault(swl => swl.IsAssignedToLink);
                    // This check is needed to check whether the switchleg is assigned to a zone.
                    if (newSwitchLeg != null && (zone.AddressOnLink != null || (zone.GetAssignedZoneControlUIs().Count > 0)))
                    {
                        // The link comes from the updated switch leg's own controller, not from
                        // the zone's first switch leg.
                        link = ((EnclosureDevice)newSwitchLeg.ZonableControllerAssignedTo.BelridorParent).LinkToCommunicationsMasterDevice;
                        /*
                        * Last parameter is true always coz of below scenario
                        * For Ex: More than 1 switchleg, Zone has a switchleg with fixture assigned , when we assign another fixture to 2nd switchleg
                        * We dont know if its smartEmitter or an Emitter as each fixture has 3 versions of 1 smart, 1 dumb and 1 dumb hand off smartEmitter
                        * we cannot deduce if it’s a smart one if there is one switchleg with a fixture in the zone. 
                        * we default here as upgrade from dumb to smart. If the fixture which gets assigned is smart Smart Dumb, LinkCapable... The new switchleg
                        * alone is assigned to assigned to the zone together without the rest of the switchlegs.
                        */
                        //Last parameter here is base fixture on which we can make decisions

                        return CheckLoadTypeCompatibility(link, zone, newAssignedFixture.LoadType, this.errorMessageStringKey, true, newAssignedFixture);
                    }
                }
            }

            else if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                // Per-role load types for the group; each fixture's white-tune type selects its
                // entry.
                WhiteTuningFixtureGroupData whiteTuningFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;

                // Every fixture currently in the group is checked with the load type its role
                // would receive.
                foreach (var fixture in ((FixtureGroup)target).GetAssignedFixtures())
                {
                    // ValidateFixture throws on incompatibility; a false result only stops the
                    // loop.
                    if (!ValidateFixture(fixture, whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()].LoadType))
                    {
                        // After this break the method still returns true below.
                        break;
                    }
                }
            }

            // Commands with no matching branch, and branches that found nothing to reject, end
            // here.
            return true;
        }

        /// <summary>
        /// Runs before a property value is applied. It is also re-entered for fixtures of a group
        /// with the group's new load type, keeping the same PropertyName. A null value, or a
        /// product type outside the configured set, passes at once.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            //The validations of this method are applicable only for Quantum and standAlone Products
            if (propertyValue == null || !TorlanorConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                return true;

            // Set in whichever branch applies and read only there.
            LoadType loadType;
            // Changing which fixture a fixture assignment points to.
            if (target is FixtureAssignment)
            {
                // The assignment's parent is cast directly to IZonable, and its zone may be null
                // when the zonable is unassigned.
                Zone zone = ((IZonable)((FixtureAssignment)target).BelridorParent).AssociatedZone;
                if (zone != null && zone.GetAssignedSwitchLegs().Count() > 1
                    && PropertyName == "AssignedFixture")
                {
                    // A non-Fixture value throws InvalidCastException here rather than reaching
                    // the null test.
                    Belridor.Gulliver.DomainObjects.Fixture fixture = (Belridor.Gulliver.DomainObjects.Fixture)propertyValue;
                    // Clearing the assigned fixture passes without checks.
                    if (fixture != null)
                    {
                        // The new fixture's load type is what would enter the zone.
                        loadType = fixture.LoadType;
                        // Same link test as the command overload; unlinked zones pass this
                        // property check.
                        if (zone.AddressOnLink != null || (zone.GetAssignedZoneControlUIs().Count > 0 && !zone.GetAssignedZoneControlUIs()[0].IsRemoteZone &&
                            zone.GetAssignedSwitchLegs().First().IsAssignedToLink))
                        {
                            // The link comes from the enclosure of the controller of the zone's
                            // first switch leg.
                            var link = ((EnclosureDevice)zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent).LinkToCommunicationsMasterDevice;
                            /*
                             * Last parameter is true always coz of below scenario
                             * For Ex: More than 1 switchleg, Zone has a switchleg with fixture assigned , when we assign another fixture to 2nd switchleg
                             * We dont know if its smartEmitter or an Emitter as each fixture has 3 versions of 1 smart, 1 dumb and 1 dumb hand off smartEmitter
                             * we cannot deduce if it’s a smart one if there is one switchleg with a fixture in the zone. 
                             * we default here as upgrade from dumb to smart. If the fixture which gets assigned is smart Smart Dumb, LinkCapable... The new switchleg
                             * alone is assigned to assigned to the zone together without the rest of the switchlegs.
                             */
                            return CheckLoadTypeCompatibility(link, zone, loadType, this.errorMessageStringKey, true, fixture);
                        }
                    }
                }
            }
            else if (target is FixtureGroup && PropertyName == "LoadType")
            {
                // White-tunable groups split the new load type into a colour-temperature part and
                // an intensity part before checking.
                if (((FixtureGroup)target).IsWhiteTunableFixtureGroup)
                {
                    // Fails at the first fixture whose role-specific load type is rejected.
                    if (!ValidateWhiteTuningFixtureGroup((FixtureGroup)target, (LoadType)propertyValue))
                    {
                        // Returns false when any fixture in the white-tunable group fails its role
                        // check.
                        return false;
                    }
                }
                else
                {
                    // Plain groups apply the same new load type to every fixture in the group.
                    foreach (Fixture fixture in ((FixtureGroup)target).ObservableAssignedFixtures)
                    {
                        // Re-enters this method with a Fixture target. Because PropertyName is
                        // still "LoadType", the "LoadType" case below handles it.
                        if (!this.ValidateRule(fixture, propertyValue))
                        {
                            // The first failing fixture ends the group check.
                            return false;
                        }
                    }
                }
            }
            else if (target is Fixture)
            {
                // A fixture may sit in several zones through its assignments; each zone is checked
                // once.
                Fixture fixture = (Fixture)target;
                // Assignments are grouped by their parent zonable's zone, so several assignments
                // of the fixture in one zone give a single check.
                foreach (var fixtureAssigmentGroup in fixture.GetAllFixtureAssignments()
                    .Select(fa => (IZonable)fa.BelridorParent).GroupBy(z => z.AssociatedZone))
                {
                    // The key is null for assignments whose zonable has no zone, and that group is
                    // skipped.
                    var zone = fixtureAssigmentGroup.Key;
                    // Zones with a single switch leg have nothing to conflict with.
                    if (zone != null && zone.GetAssignedSwitchLegs().Count() > 1)
                    {
                        // PropertyName decides where the prospective load type comes from:
                        // directly for "LoadType", or derived from a changed dimension for the
                        // others.
                        switch (this.PropertyName)
                        {
                            case "LoadType":
                                // The new value is itself the load type.
                                loadType = (LoadType)propertyValue;
                                // Verify for linear compatibility
                                if (zone.GetAssignedSwitchLegs().Any(swl => swl.AssignedFixture.Any(fx => fx != fixture)))
                                    CheckLinearNonLinearLoadTypeCompatibility(zone, loadType);
                                // The linear check runs only when another fixture shares the zone.
                                // This link path uses the first switch leg's AssociatedBallastLink
                                // instead of the enclosure's link.
                                if (zone.AddressOnLink != null || (zone.GetAssignedZoneControlUIs().Count > 0 && !zone.GetAssignedZoneControlUIs()[0].IsRemoteZone &&
                                    zone.GetAssignedSwitchLegs().First().IsAssignedToLink))
                                    return CheckLoadTypeCompatibility(zone.GetAssignedSwitchLegs().First().AssociatedBallastLink, zone, loadType, this.errorMessageStringKey, true, fixture);
                                // Leaves the switch for this zone; the loop moves on to the
                                // fixture's next zone.
                                break;
                            // A dimension change can force the fixture's load type to change; only
                            // then is the zone re-checked.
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
                                // Holds the incoming dimension value when it is one.
                                FixtureDimension propertyValueFixtureDimension;

                                // A value that is not a FixtureDimension skips the check for this
                                // zone.
                                propertyValueFixtureDimension = propertyValue as FixtureDimension;
                                // Only FixtureDimension values can force a change of load type.
                                if (propertyValueFixtureDimension != null)
                                {
                                    // GetDependentDimensionsThatNeedChange lists the dimensions
                                    // the new selection forces to change; only a forced load-type
                                    // dimension matters here.
                                    FixtureDimension fixtureLoadTypeObj = fixture.GetDependentDimensionsThatNeedChange(propertyValueFixtureDimension).FirstOrDefault(dim => dim.GetDimensionType() == FixtureDimensionType.FixtureLoadType);
                                    // Without a forced load-type change the fixture's load type
                                    // stays the same, and nothing is checked.
                                    if (fixtureLoadTypeObj != null)
                                    {
                                        // Get loadType from newly selected dimension
                                        loadType = (LoadType)((FixtureLoadType)fixtureLoadTypeObj).ID;
                                        // Same link test as elsewhere; unlinked zones are not
                                        // checked for dimension changes.
                                        if (zone.AddressOnLink != null || (zone.GetAssignedZoneControlUIs().Count > 0 && !zone.GetAssignedZoneControlUIs()[0].IsRemoteZone &&
                                            zone.GetAssignedSwitchLegs().First().IsAssignedToLink))
                                        {
                                            // Here the link comes from the enclosure, unlike the
                                            // "LoadType" case, which uses AssociatedBallastLink.
                                            var link = ((EnclosureDevice)zone.GetAssignedSwitchLegs().First().ZonableControllerAssignedTo.BelridorParent).LinkToCommunicationsMasterDevice;
                                            // The first linked zone with a forced load-type change
                                            // decides the result for the whole fixture.
                                            return CheckLoadTypeCompatibility(link, zone, loadType, this.errorMessageStringKey, true, fixture);
                                        }
                                    }
                                }
                                // Ends this case and moves on to the fixture's next zone.
                                break;
                        }
                    }
                }
            }
            // Reached when no zone produced a decision, or when the target is of an unchecked
            // type.
            return true;
        }

        /// <summary>
        /// Splits loadTypeToSet into colour-temperature and intensity load types and validates each
        /// fixture with the part that matches its current role. Fixtures in neither role are not
        /// checked.
        /// </summary>
        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
        {
            // The colour-temperature part of the split, given to fixtures whose current load type
            // is a colour-temperature load.
            LoadType colorTuningLoadType;
            // The intensity part of the split, given to fixtures whose current load type is an
            // intensity load.
            LoadType intensityLoadType;

            // The initial true is overwritten by the first check below.
            bool isValid = true;

            // Derives both role load types from the single value being set on the group.
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType, out intensityLoadType);

            // Each call re-enters ValidateRule as if that fixture's LoadType were being set; All
            // stops at the first false.
            isValid = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad()).All(fixture => this.ValidateRule(fixture, colorTuningLoadType));

            // The intensity fixtures are checked only after every colour fixture passed.
            if (isValid)
            {
                // Same check for intensity-role fixtures, using the intensity part of the split.
                isValid = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune()).All(fixture => this.ValidateRule(fixture, intensityLoadType));
            }
            // False when either role's check failed; rejections that throw never reach this line.
            return isValid;
        }

        /// <summary>
        /// Checks one fixture of a white-tuning group against the load type its role would receive.
        /// The first zone that decides returns at once.
        /// </summary>
        private bool ValidateFixture(Fixture fixture, LoadType loadType)
        {
            // A fixture without assignments belongs to no zone and passes.
            if (fixture.GetAllFixtureAssignments().Count > 0)
            {
                // Get Existing zone
                foreach (var fixtureAssignment in fixture.GetAllFixtureAssignments())
                {
                    // The assignment's parent is cast directly to SwitchLeg.
                    Zone zone = ((SwitchLeg)fixtureAssignment.BelridorParent).AssociatedZone;
                    // Assignments whose switch leg has no zone are skipped.
                    if (zone != null)
                    {
                        // A zone with a single switch leg returns true for the whole fixture,
                        // without looking at its remaining assignments.
                        if (zone.GetAssignedSwitchLegs().Count() == 1)
                        {
                            // Ends the check for the whole fixture, including any remaining
                            // assignments in other zones.
                            return true;
                        }

                        // Unlinked zones are passed over and the loop tries the next assignment.
                        if (zone.AddressOnLink != null || (zone.GetAssignedZoneControlUIs().Count > 0 && !zone.GetAssignedZoneControlUIs()[0].IsRemoteZone &&
                            zone.GetAssignedSwitchLegs().First().IsAssignedToLink))
                        {
                            // Uses the first switch leg's ballast link, as the "LoadType" property
                            // case does.
                            return CheckLoadTypeCompatibility(zone.GetAssignedSwitchLegs().First().AssociatedBallastLink, zone, loadType, this.errorMessageStringKey, true, fixture);
                        }
                    }
                }
            }
            // No assignment led to a linked, multi-leg zone.
            return true;
        }

        /// <summary>
        /// Checks if <paramref name="loadType"/> compatible with <paramref name="zone"/> based on 4 load rules.
        /// </summary>
        /// <param name="link">Link instance</param>
        /// <param name="zone">Zone instance which already contains assigned smart phase load types <see cref="SwitchLeg"/></param>
        /// <param name="loadType">load type to be assigned/modified for <paramref name="zone"/></param>
        /// <param name="errorStringKey">error string key to throw incompatibility exception</param>
        /// <param name="useErrorCodeEnum">flag to specify if <paramref name="errorStringKey"/> needs to included with an Error code ENUM</param>
        /// <param name="newAssignedFixture">fixture which is newly assigned/modified for <paramref name="zone"/></param>
        /// <returns>Returns true always</returns>
        /// <exception cref="PreValidationException">load type(s) are incompatable</exception>
        private static bool CheckLoadTypeCompatibility(Link link, Zone zone, LoadType loadType, I18NStringKey errorStringKey, bool useErrorCodeEnum, Fixture newAssignedFixture)
        {
            // CheckControlTypeCompatibility either throws or returns true, so this guard passes
            // whenever no exception is raised.
            if (!CheckControlTypeCompatibility(zone, loadType))
            {
                // Returns false only if the control-type check returns false.
                return false;
            }

            // If all switchlegs in the zone are smartEmitter.
            if (zone.GetAssignedSwitchLegs().All(swl => swl.IsSmartLoad))
            {
                // Get first switchleg's ballast
                ModelInfo ballastInterface = zone.GetAssignedSwitchLegs().First().BallastInterface;

                // Added below check to ensure that old backup versions are not affected. 
                if (ballastInterface == null)
                {
                    // Takes the ballast interface from the first fixture of the first switch leg
                    // when the switch leg itself carries none. Indexing [0] throws if that switch
                    // leg has no fixture assignments.
                    ballastInterface = zone.GetAssignedSwitchLegs().First().ObservableFixtureAssignments[0].AssignedFixture.BallastInterface;
                }

                // The first switch leg's zone parameters act as a probe for the ballast lookup.
                // When the incoming load type differs, the probe's load type and ballast are
                // replaced below.
                var switchLegToAdd = zone.GetAssignedSwitchLegs().First().GetZoneParameters();
                
                // Changes are being made to support cases like:
                // 1. If there are 2 switchlegs with same smart loads, if user modified zone by selecting other load types, should not allow to save it.
                // 2. If User selects any dim only fixture, their associated load type should set as switchlegs load types.
                if (switchLegToAdd.LoadType != loadType)
                {
                    // The probe takes the incoming load type so the lookup answers for the new
                    // loads.
                    switchLegToAdd.LoadType = loadType;
                    // Default ballast model for the new load type, or null when the calculator
                    // returns none.
                    switchLegToAdd.BallastInfo = BallastCalculator.GetDefaultBallastForLoadType(loadType)?.ModelInfo;
                }
                // With no interface from either source, the smart shortcut is skipped and the
                // family rules decide.
                if (ballastInterface != null)
                {
                    /* Check here if the zone contains and smart switchleg. if yes, check to see if newly modified fixture can be assigned
                     * to the existing zone.First validation is to check if it is user defined fixture or not, then check further if the 
                     * fixture  ballast interface is valid for that zone. Last validation will only happen when user changes
                     * user defined fixture ballast interface with completely new ballast interface. This validation is to ensure  that
                     * the newly assigned smart fixture in the zone will follow the link, if else further down the validation is same as 
                     * other existing validations - List of available smart emitters in dropdown are the once that follow the DIP switch addressing.
                     * Adding zone parameter default to the method. Not sure why it was not already there.
                     */
                    if (newAssignedFixture != null && newAssignedFixture.IsUserDefined && newAssignedFixture.BallastInterface != null && newAssignedFixture.BallastInterface != ballastInterface)
                    {
                        // A user-defined fixture bringing a different ballast interface passes
                        // only if the zone's ballast results on this link include that interface;
                        // otherwise it throws, without the load-family checks.
                        var ballastResult = zone.GetBallastInterfaceResults(zone, link);
                        // Compares with Equals against each result's load interface model.
                        if (ballastResult.Any(result => result.LoadInterfaceModelInfo.Equals(newAssignedFixture.BallastInterface)))
                        {
                            // Accepted because the link offers the fixture's own interface.
                            return true;
                        }
                        // Uses the caller's key with a toast code, whatever useErrorCodeEnum says.
                        throw new PreValidationException(errorStringKey, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                    }
                    //If BallastInterface can be for a smartEmitter. Then no need to check for the LoadType compatibility as they are already BallastInterface compatible
                    if (Singleton<BallastInterfaceDataManager>.Instance.GetBallastInterfaceResults(switchLegToAdd).Any(result => result.LoadInterfaceModelInfo.Equals(ballastInterface)))
                    {
                        // When the probe with the incoming load type still lists the zone's
                        // interface, the load can join. For example, zone interface X and probe
                        // results {X, Y} return true without VerifyLoadTypes.
                        return true;
                    }
                }
            }
            // Non-smart zones, smart zones without an interface, and smart zones whose interface
            // did not match all end here. VerifyLoadTypes throws unless the family rule holds.
            VerifyLoadTypes(link, zone, loadType, errorStringKey, useErrorCodeEnum);

            // Reaching here means VerifyLoadTypes did not throw.
            return true;
        }

        /// <summary>
        /// Checks if <paramref name="loadType"/> compatible with <paramref name="zone"/> based on 4 load rules.
        /// This is an modified version of <see cref="CheckLoadTypeCompatibility(Link, Zone, LoadType, I18NStringKey, bool, Fixture)"/>
        /// to handle new smartswitchleg/zone creation based on its ballast interface data (Ref: BallastInterfaceDataManager)
        /// </summary>
        /// <param name="link">Link instance</param>
        /// <param name="zone">Zone instance which already contains assigned smart phase load types <see cref="SwitchLeg"/></param>
        /// <param name="loadType">load type to be assigned/modified for <paramref name="zone"/></param>
        /// <param name="messageStringKey">error string key to throw incompatibility exception</param>
        /// <param name="useErrorCodeEnum">flag to specify if <paramref name="messageStringKey"/> needs to included with an Error code ENUM</param>
        /// <param name="newSwitchLeg">switchleg which is newly assigned/modified for <paramref name="zone"/></param>
        /// <param name="existingZone">zone which already exists at the target address</param>
        /// <returns>Returns true always</returns>
        /// <exception cref="PreValidationException">load type(s) are incompatable</exception>
        private static bool CheckLoadTypeCompatibility(Link link, Zone zone, LoadType loadType, I18NStringKey messageStringKey, bool useErrorCodeEnum, SwitchLeg newSwitchLeg, Zone existingZone)
        {
            // Same control-type gate as the fixture overload.
            if (!CheckControlTypeCompatibility(zone, loadType))
            {
                // Returns false only if the control-type check returns false.
                return false;
            }

            // Stays null when no switch leg is given, which skips the user-defined fixture test.
            Fixture newAssignedFixture = null;
            // Only a concrete switch leg supplies a fixture to compare.
            if(newSwitchLeg != null)
            {
                // The new switch leg's first fixture represents it. Indexing [0] throws if the
                // switch leg has no fixture assignments.
                newAssignedFixture = newSwitchLeg.ObservableFixtureAssignments[0].AssignedFixture;
            }

            // If all switchlegs in the zone are smartEmitter.
            if (zone.GetAssignedSwitchLegs().All(swl => swl.IsSmartLoad))
            {
                // Get first switchleg's ballast
                ModelInfo ballastInterface = zone.GetAssignedSwitchLegs().First().BallastInterface;

                // Added below check to ensure that old backup versions are not affected. 
                if (ballastInterface == null)
                {
                    // Falls back to the first fixture of the first switch leg when the switch leg
                    // itself carries no interface.
                    ballastInterface = zone.GetAssignedSwitchLegs().First().ObservableFixtureAssignments[0].AssignedFixture.BallastInterface;
                }

                // With no interface from either source, the family rules decide.
                if (ballastInterface != null)
                {
                    /* Check here if the zone contains and smart switchleg. if yes, check to see if newly modified fixture can be assigned
                    * to the existing zone.First validation is to check if it is user defined fixture or not, then check further if the 
                    * fixture  ballast interface is valid for that zone. Last validation will only happen when user changes
                    * user defined fixture ballast interface with completely new ballast interface. This validation is to ensure  that
                    * the newly assigned smart fixture in the zone will follow the link, if else further down the validation is same as 
                    * other existing validations - List of available smart emitters in dropdown are the once that follow the DIP switch addressing.
                    * Adding zone parameter default to the method. Not sure why it was not already there.
                    */
                    if (newAssignedFixture != null && newAssignedFixture.IsUserDefined && newAssignedFixture.BallastInterface != null && newAssignedFixture.BallastInterface != ballastInterface)
                    {
                        // The zone's own ballast results on this link decide whether a
                        // user-defined fixture's different interface is allowed.
                        var ballastResult = zone.GetBallastInterfaceResults(zone, link);
                        // Accepted when any result's load interface equals the fixture's
                        // interface.
                        if (ballastResult.Any(result => result.LoadInterfaceModelInfo.Equals(newAssignedFixture.BallastInterface)))
                        {
                            // Accepted because the link offers the fixture's own interface.
                            return true;
                        }
                        // Rejected with the caller's key and a toast code, without the load-family
                        // checks.
                        throw new PreValidationException(messageStringKey, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                    }
                    //If BallastInterface can be for a smartEmitter. Then no need to check for the LoadType compatibility as they are already BallastInterface compatible
                    else if (Singleton<BallastInterfaceDataManager>.Instance.GetBallastInterfaceResults(zone,existingZone,link).Count > 0)
                    {
                        // A ballast result for the zone, the zone at the target address and the
                        // link lets the change through. A concrete switch leg must also list the
                        // zone's interface once its load type is set to the incoming one.
                        if (newSwitchLeg != null)
                        {
                            // Probe built from the new switch leg's zone parameters.
                            var switchLegToAdd = newSwitchLeg.GetZoneParameters();
                            // The probe takes the incoming load type before the lookup.
                            switchLegToAdd.LoadType = loadType;
                            // The probe must still offer the zone's current ballast interface.
                            if (!Singleton<BallastInterfaceDataManager>.Instance.GetBallastInterfaceResults(switchLegToAdd).Any(result => result.LoadInterfaceModelInfo.Equals(ballastInterface)))
                            {
                                // A fixed smart-emitter message is used here instead of
                                // messageStringKey.
                                throw new PreValidationException(I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_WITH_NON_DIM_NON_DALI_DT8_TSERIES_EMITTER_OR_INVALID_LINEAR_NONLINEAR_MIXING_SMART_EMITTER, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                            }
                        }
                        // Returns true without VerifyLoadTypes once any ballast result exists for
                        // the zone, the zone at the target address and the link.
                        return true;
                    }
                }
            }
            // Same family rules as the fixture overload.
            VerifyLoadTypes(link,zone, loadType, messageStringKey, useErrorCodeEnum);

            // Reaching here means VerifyLoadTypes did not throw.
            return true;
        }

        /*
         * Verify LoadType for the following scenarios.
         * 1) If loadType belongs to Dali or TSeries, then all switchlegs should belong to Dali or TSeries
         * 2) If loadType belongs to EcoSystem (except a non dimmed load on a PowPak EC device), then all switchlegs should belong to EcoSystem
         * 3) Otherwise throw error with errorStringKey
         */
        private static void VerifyLoadTypes(Link link,Zone zone, LoadType loadType, I18NStringKey errorStringKey, bool useErrorCodeEnum)
        {           
            // An incoming load in the IsDaliOrTSeries group needs every existing switch leg to be
            // in that group too.
            if (loadType.IsDaliOrTSeries())
            {
                // Every switch leg in the zone must pass, not only the first.
                foreach (var switchleg in zone.GetAssignedSwitchLegs())
                {
                    // A single switch leg outside the group rejects the whole zone.
                    if (!switchleg.LoadType.IsDaliOrTSeries())
                        throw new PreValidationException(errorStringKey, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                }
            }
            else if (loadType.IsEcoSystem() && !IsEcoSystemNonDimmedAssigningOnPowPakEcoDevice(link, loadType))
            {
                // IsEcoSystem loads need every existing switch leg to be IsEcoSystem as well. The
                // exempted non-dimmed case skips this branch and lands in the else below.
                foreach (var switchleg in zone.GetAssignedSwitchLegs())
                {
                    // A single switch leg outside the group rejects the whole zone.
                    if (!switchleg.LoadType.IsEcoSystem())
                        throw new PreValidationException(errorStringKey, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                }
            }
            else
            {
                // Any other load type is always rejected, even when every switch leg in the zone
                // shares it. useErrorCodeEnum only decides whether the toast code is attached.
                if (useErrorCodeEnum)
                    throw new PreValidationException(errorStringKey, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                else
                    throw new PreValidationException(errorStringKey);
            }
        }

        /// <summary>
        /// Validates whether <paramref name="newLoadTypeToAdd"/> control type is compatible with the assigned switchlegs of <paramref name="zone"/>.
        /// </summary>
        /// <param name="zone">zone instance</param>
        /// <param name="newLoadTypeToAdd">load type which needs to be added to the zone</param>
        /// <returns>Returns true always</returns>
        /// <exception cref="PreValidationException">existing load type(s) are incompatable with <paramref name="newLoadTypeToAdd"/></exception>
        private static bool CheckControlTypeCompatibility(Zone zone, LoadType newLoadTypeToAdd)
        {
            // An empty zone accepts any load type.
            if (!zone.GetAssignedZonables().Any())
                return true;

            // The incoming control type is looked up once and compared against every zonable.
            ControlType newLoadTypeToAddControlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(newLoadTypeToAdd);
            // Reassigned for each zonable in the loop.
            ControlType existingLoadTypeControlType;
            // Every assigned zonable is compared, not only switch legs, and the first failing pair
            // throws.
            foreach (IZonable zoneAssignedZonableItem in zone.GetAssignedZonables())
            {
                // The first fixture of each zonable supplies that zonable's load type.
                LoadType existingLoadType = zoneAssignedZonableItem.GetAssociatedFixtures().First().LoadType;
                // Control type of the existing zonable, from the same reference table.
                existingLoadTypeControlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(existingLoadType);
                // Checked first, so a control-type mismatch hides any smart-lamp or tape-light
                // mismatch.
                if (existingLoadTypeControlType != newLoadTypeToAddControlType)
                {
                    // The message receives the new and the existing control type names, in that
                    // order.
                    throw new PreValidationException(I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_WITH_DIFFERENT_CONTROL_TYPES, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME,
                        new object[2] { BelridorEnum.GetValueString(newLoadTypeToAddControlType), BelridorEnum.GetValueString(existingLoadTypeControlType) });
                }

                //This if block is a fix for validating user from creating zone with switchlegs which support different Smart Lamps. Eg: One switchleg as Nesys and another one as LumulxSmart.

                //Check if any one of the switchlegs in zone support smart lamp or not. If yes, check if the newly added switchleg is also smart Lamp.
                //If not throw an exception.
                if (existingLoadType.SupportsSmartLamp() != newLoadTypeToAdd.SupportsSmartLamp())
                {
                    // A smart-lamp mismatch picks between two messages, depending on whether
                    // either side is IsLegacyKNET.
                    if (newLoadTypeToAdd.IsLegacyKNET() || existingLoadType.IsLegacyKNET())
                    {
                        // Message used when either side of the smart-lamp mismatch is a legacy
                        // load.
                        throw new PreValidationException(I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_WITH_KNET_AND_KNETPLUS_EMITTER_MIXED_CONTROLS, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                    }
                    else
                    {
                        // Message used for any other smart-lamp mismatch.
                        throw new PreValidationException(I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_CANNOT_HAVE_SWITCHLEG_EMITTER_MIXED_CONTROLS, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                    }
                }

                // A true result here means the two load types may not share a zone.
                if (CheckRaniaLumarisCompatibility(existingLoadType, newLoadTypeToAdd))
                {
                    // Checked for each existing zonable, after its control-type and smart-lamp
                    // checks.
                    throw new PreValidationException(I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_SWITCHLEGS_CANNOT_HAVE_RANIA_AND_LUMARIS, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true for a conflicting pair: two different tape-light load types. For example,
        /// tape-light A existing and tape-light B incoming, neither IsRania, returns true; the same
        /// tape-light type twice returns false.
        /// </summary>
        private static bool CheckRaniaLumarisCompatibility(LoadType existingLoadType, LoadType newLoadTypeToAdd)
        {
            // Rania <--> Lumaris Not Interchangeable
            if (existingLoadType.IsRania() && newLoadTypeToAdd.IsRania())
            {
                // Two IsRania loads are always compatible here, even when both are tape-light.
                return false;
            }
            // If newLoadTypeToAdd is Lumaris and existing load type is not compatible with it. Raise error
            return (existingLoadType != newLoadTypeToAdd && existingLoadType.IsTapeLightLoad() && newLoadTypeToAdd.IsTapeLightLoad());
        }

        /// <summary>
        /// Check if <paramref name="loadType"/> compatible with the assigned switchlegs in <paramref name="zone"/>.    
        /// </summary>
        /// <param name="zone">Zone object instance which contains assigned switchlegs.</param>
        /// <param name="loadType">load type</param>
        /// <exception cref="PreValidationException">throws if <paramref name="loadType"/> is invalid linear/nonlinear with the assigned switchlegs of <paramref name="zone"/></exception>
        private static void CheckLinearNonLinearLoadTypeCompatibility(Zone zone, LoadType loadType)
        {
            // A zone without switch legs has nothing to compare.
            if(zone.GetAssignedSwitchLegs().Any())
            {
                // One linear switch leg makes the zone count as linear, so a zone with mixed
                // switch legs counts as linear.
                bool switchLegLoadIsLinear = zone.GetAssignedSwitchLegs().Any(swl => swl.LoadType.IsLinearLoad());
                // The incoming load's linearity is compared with the zone's.
                bool newLTypeIsLinear = loadType.IsLinearLoad();
                // For example, a zone with one linear leg and an incoming non-linear load gives
                // true != false and throws.
                if (switchLegLoadIsLinear != newLTypeIsLinear)
                {
                    // Rejects the mix with a toast error.
                    throw new PreValidationException(I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_WITH_NON_DIM_NON_DALI_DT8_TSERIES_EMITTER_OR_INVALID_LINEAR_NONLINEAR_MIXING_SAME_LOADTYPE, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                }
            }
        }

        /// <summary>
        /// Check <paramref name="switchlegs"/> are consists either linear or nonlinear loadtype(s).
        /// </summary>
        /// <param name="switchlegs">list of switchlegs which needs to be validated</param>
        /// <exception cref="PreValidationException">thrown if <paramref name="switchlegs"/> contains both linear and nonlinear load types.</exception>
        private static void CheckSwitchLegsContainLinearNonLinearLoads(IList<SwitchLeg> switchlegs)
        {
            /* Check for Linear and Non Linear Load. If none of the switchlegs belonging to a zone have linear/nonlinear loads assigned, Any(swl => swl.LoadType.IsLinearLoad()) will return false.
             * In this case, as the existing zone does not have a switchleg with linear load, the new switchleg which is getting assigned should not have
             * a linear load too. 
             */

            if (switchlegs.Any(swl => swl.LoadType.IsLinearLoad()))
            {
                // Throws only when the list holds both kinds. An all-linear or all-non-linear
                // list, or an empty one, passes.
                if (switchlegs.Any(swl => !(swl.LoadType.IsLinearLoad())))
                {
                    // Same message used for linear/non-linear mixing elsewhere in this rule.
                    throw new PreValidationException(I18NStringKey.ZONE_CONFIGURATION_MSG_ZONE_WITH_NON_DIM_NON_DALI_DT8_TSERIES_EMITTER_OR_INVALID_LINEAR_NONLINEAR_MIXING_SAME_LOADTYPE, BusinessRulesErrorCodeEnum.SHOW_TOAST_ERROR_FOR_ME);
                }
            }
        }

        /*
        * Check if a non dimmable EcoSystem load is being assigned to a PowPak EC device
        */
        private static bool IsEcoSystemNonDimmedAssigningOnPowPakEcoDevice(Link link, LoadType loadType)
        {
            // The exemption applies only to the SystemNonDimmed000Watt load type, and only when a
            // link is known.
            if (loadType == LoadType.SystemNonDimmed000Watt && link != null)
            {
                // The device that owns the link decides the exemption.
                DomainDeviceBase deviceBase = link.GetOwnerLinkNode().BelridorParent as DomainDeviceBase;
                // Devices without enclosure device info are not exempt.
                if (deviceBase.ModelInfo.EnclosureDeviceInfo != null &&
                    deviceBase.ModelInfo.EnclosureDeviceInfo.DeviceType == InfoObjects.ModelInfo.DeviceType.ECOHUSAENCLOSEDNONDIMMING)
                {
                    // True only for the single enclosure device type named in the condition.
                    return true;
                }
            }
            // Any other load type, a missing link or a different device means no exemption.
            return false;
        }
    }
}
